using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Collections ;
using aaDBClient ;
using ElleLix.Diagnostics;
using ElleLix.Database.ConnectionManager;



/// <summary>
/// This is the main class for this dll. It is a light weight wrapper around the aaDBConnection. It is
/// responsible for creating and destroying aaDB connections. In either case, a user still has to dispose
/// off or close the connection properly. This class should always be used by the end-user to ensure proper
/// lifetime semantics even with respect to connection reuse.
/// </summary>
public class aaDBAccess
{
    // PRAGMA AUTODOC

    ///<summary>This method is used to access the second interface for aaDB which
    ///"RETRIEVES" a database connection for the caller. In this retrieval all connections
    ///from previous calls are searched for a match and if found the state of that connection is checked.
    ///If the state is open then that connection is returned. If closed then a new connection is opened
    ///and attempted to the database based on the new connection string. In either case, a user still has to dispose
    ///off or close the connection properly.</summary>
    ///<param name="ConnectionString">the address or location to which a connection is being established.</param>
    ///<returns>The return result is a reusable version of aaDBConnection.</returns>
    public static aaDBClient.aaDBConnection GetConnection ( String ConnectionString )
    {
        // Shared connections live in one table per connection type, keyed by the exact connection
        // string. Hashtable compares strings ordinally, so strings differing only in case or
        // spacing get separate entries. This overload uses the SQL table, so it and the Sql-typed
        // overload return the same object for one string.
        aaDBClient.aaDBConnection connect = null ;
        // Checking and adding under the table's own lock means only one connection is created per
        // string when callers race. Construction runs inside the lock, so a slow constructor
        // delays every other lookup on this table.
        lock (g_ReusedSQLConnections)
        {
            // A null ConnectionString throws here from Hashtable. A stored connection is handed
            // back as is and skips the assignment below; it got its table reference when it was
            // first created.
            if ( g_ReusedSQLConnections.Contains ( ConnectionString ) )
            {
                return (aaDBClient.aaDBConnection)g_ReusedSQLConnections[ConnectionString] ;
            }
            else
            {
                connect = CreateConnection( ConnectionString );
                // Add cannot collide: the key was just found absent under the same lock.
                g_ReusedSQLConnections.Add ( ConnectionString , connect );
            }
        }
        // remember the reuse hashtable for reference counting
        connect.ReferencedByReuse = g_ReusedSQLConnections ;
        return connect ;
    }

    ///<summary>This method is used to access the second interface for aaDB which
    ///"RETRIEVES" a database connection for the caller. In this retrieval all connections
    ///from previous calls are searched for a match based on the connection string and the connection type
    ///and if found the state of that connection is checked.
    ///If the state is open then that connection is returned. If closed then a new connection is opened
    ///and attempted to the database based on the new connection string. In either case, a user still has to dispose
    ///off or close the connection properly.</summary>
    ///<param name="ConnectionString">the address or location to which a connection is being established.</param>
    ///<param name="ConnectionType">the connection type telling us what kind of database we are talking to.</param>
    ///<returns>The return result is a reusable version of aaDBConnection.</returns>
    public static aaDBClient.aaDBConnection GetConnection ( String ConnectionString , aaDBConnectionType ConnectionType )
    {
        Hashtable container = null ;
        // Each type has its own table, so one string used as Sql and as OleDb yields two distinct
        // connections.
        switch ( ConnectionType )
        {
            case aaDBConnectionType.Sql:
                container = g_ReusedSQLConnections ;
                break;
            case aaDBConnectionType.OleDb:
                container = g_ReusedOLEConnections ;
                break;
            case aaDBConnectionType.Oracle :
                container = g_ReusedOracleConnections ;
                break;
        }

        if ( container != null )
        {
            aaDBClient.aaDBConnection connect = null ;
            lock (container)
            {
                // As above: a stored entry returns here, and only a newly created one reaches the
                // assignment after the lock.
                if ( container.Contains ( ConnectionString ) )
                {
                    return (aaDBClient.aaDBConnection)container[ConnectionString] ;
                }
                else
                {
                    connect = CreateConnection( ConnectionString , ConnectionType ) ;
                    container.Add ( ConnectionString , connect );
                }
            }
            // remember the reuse hashtable for reference counting
            connect.ReferencedByReuse = container ;
            return connect;
        }
        // Any other type value leaves container null, so the caller gets a fresh connection that
        // is not stored or shared.
        Logger.LogWarning ( "GetConnection called with unknown connection type" ) ;

        return CreateConnection( ConnectionString , ConnectionType );
    }

    ///<summary>This method is used to access the first interface for aaDB which "CREATES"
    ///a database connection for the caller. In this creation no connection from previous calls are reused.
    ///This leaves the semantics of closing the connection are exclusively up to the calling program. In either
    ///case, a user still has to dispose off or close the connection properly.</summary>
    ///<param name="ConnectionString">the address or location to which a connection is being established.</param>
    ///<returns>The return result is a non reusable version of aaDBConnection.</returns>
    public static aaDBClient.aaDBConnection CreateConnection ( String ConnectionString )
    {
        // Not stored by this method; GetConnection stores its result, while direct callers alone
        // own theirs.
        return new aaDBClient.aaDBConnection ( ConnectionString );
    }

    ///<summary>This method is used to access the first interface for aaDB which "CREATES"
    ///a database connection for the caller. In this creation no connection from previous calls are reused.
    ///This leaves the semantics of closing the connection are exclusively up to the calling program. In either
    ///case, a user still has to dispose off or close the connection properly.</summary>
    ///<param name="ConnectionString">the address or location to which a connection is being established.</param>
    ///<param name="ConnectionType">the connection type telling us what kind of database we are talking to.</param>
    ///<returns>The return result is a non reusable version of aaDBConnection.</returns>
    public static aaDBClient.aaDBConnection CreateConnection ( String ConnectionString , aaDBConnectionType ConnectionType )
    {
        return new aaDBClient.aaDBConnection ( ConnectionString , ConnectionType ) ;
    }


    // holder for sql connection reuse
    internal static Hashtable g_ReusedSQLConnections = new Hashtable() ;

    // holder for oledb connection reuse
    internal static Hashtable g_ReusedOLEConnections = new Hashtable() ;

    // holder for oracle connection reuse
    internal static Hashtable g_ReusedOracleConnections = new Hashtable() ;

    /// <summary>
    /// sequential diagnostic ids assigned to each connection object for log tracking
    /// </summary>
    internal static int g_ConnectionDiagnosticSequence = 1;


    /// <summary>
    /// This method returns the next sequential unique connection id used in connection / diagnostic logging.
    /// </summary>
    internal static int GetNextConnectionSequence()
    {
        // Post-increment: the first call returns 1, the next 2, and so on.
        int nValue = g_ConnectionDiagnosticSequence++;
        return nValue;
    }


    // PRAGMA AUTODOC

    ///<summary> This method returns the in memory stored command object based on an id.</summary>
    ///<param name="CommandID">the command id provided from a call to a wrapper method.</param>
    ///<returns>The return result is an aaDBCommand object. In this retrieval if the id
    ///is unknown to aaDB then null is returned.</returns>
    public static aaDBCommand GetCommand ( string CommandID )
    {
        return aaDbImplementation.m_dbInternal.GetCommand ( CommandID ) ;
    }

    // PRAGMA AUTODOC

    ///<summary> This method removes the in memory stored command object based on an id.</summary>
    ///<param name="CommandID">the command id provided from a call to a wrapper method.</param>
    public static void RemoveCommand ( string CommandID )
    {
        aaDBClient.aaDBCommand command = aaDbImplementation.m_dbInternal.GetCommand ( CommandID ) ;
        // Unknown ids yield null and are ignored.
        if ( command != null )
        {
            command.Dispose();
        }
    }

    // PRAGMA AUTODOC

    ///<summary> This method returns the in memory stored transaction object based on an id.</summary>
    ///<param name="TransactionID">the transaction id provided from a call to a wrapper method.</param>
    ///<returns>The return result is an aaDBTransaction object. In this retrieval if the id
    ///is unknown to aaDB then null is returned.</returns>
    public static aaDBTransaction GetTransaction ( string TransactionID )
    {
        return aaDbImplementation.m_dbInternal.GetTransaction ( TransactionID ) ;
    }

    // PRAGMA AUTODOC

    ///<summary> This method removes the in memory stored transaction object based on an id.</summary>
    ///<param name="TransactionID">the transaction id provided from a call to a wrapper method.</param>
    public static void RemoveTransaction ( string TransactionID )
    {
        aaDBClient.aaDBTransaction transaction = aaDbImplementation.m_dbInternal.GetTransaction ( TransactionID ) ;
        // Unknown ids yield null and are ignored.
        if ( transaction != null )
        {
            transaction.Dispose();
        }
    }

    // PRAGMA AUTODOC

    ///<summary>A call to this method shuts down remaining clients.</summary>
    public static void Shutdown()
    {
        // if we were called, then delete the connections, commands, and transaction objects we have created.
        aaDBClient.aaDbImplementation.m_dbInternal.Shutdown();
    }


    // PRAGMA AUTODOC
    /// <summary>
    /// diagnostic function that dumps out all connection and object info for aaDB connection pools.
    /// It is useful when diagnosing a customer when they say users can't connect -- typically due to a
    /// resource depletion or handle leakage problem.
    /// </summary>
    public static void LogDiagnostics()
    {
        DCMConnectionMgr dcmManager = DCMConnectionMgr.Instance();
        // Instance() runs outside any try here, so an exception from it reaches the caller.
        // Failures after that are caught and logged by LogAllDiagnostics.
        if (dcmManager != null)
        {
            LogDCMDiagnostics.LogAllDiagnostics(dcmManager);
        }
    }

    // PRAGMA AUTODOC
    /// <summary>
    /// returns the DataSet that contains quaviTro collected diagnostics data.
    /// this allow the caller the ability to create visualizations for the user of the connection
    /// attempts (successful and failures) and other diagnostic related items.
    /// </summary>
    public static DataSet GetDiagnostics()
    {
        try
        {
            DCMConnectionMgr dcmManager = DCMConnectionMgr.Instance();
            if (dcmManager != null)
            {
                // LogAllDiagnostics reads the same set and treats table 0 as the global table.
                return dcmManager.GetAllDiagnostics();
            }
        }
        catch (Exception e)
        {
            // log the exception and continue
            Logger.LogWarning("Failed to retrieve quaviTro diagnostics, exception: " + e.Message);
        }
        // Null both when no manager exists and when retrieval failed, so callers must check for
        // it.
        return null;
    }

    // PRAGMA AUTODOC
    /// <summary>
    /// resets the DCM diagnostic data to initial values (typically called at the beginning 
    /// and end of a test to conglomerate the end users data collection.
    /// </summary>
    public static void ResetDiagnostics()
    {
        try
        {
            DCMConnectionMgr dcmManager = DCMConnectionMgr.Instance();
            if (dcmManager != null)
            {
                // Failures are logged as a warning and not rethrown.
                dcmManager.ResetAllDiagnostics();
            }
        }
        catch (Exception e)
        {
            // log the exception and continue
            Logger.LogWarning("Failed to reset quaviTro diagnostics, exception: " + e.Message);
        }
    }
}
