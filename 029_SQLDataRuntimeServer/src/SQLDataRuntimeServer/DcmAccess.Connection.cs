/*
 * Wraps one pooled database connection from the DCMConnectionMgr singleton and runs asynchronous
 * SQL commands against a single table or view. An Initialize overload stores the server,
 * credentials, table and column definitions; CreateNewConnection then builds the connection from
 * ConnectionString, sets impersonation for the Windows and ArchestrA modes, creates the database
 * and main table when access is writable, and starts the sp_columns query that fills sqlDataTypes.
 * Each Begin method prefixes its SQL with a USE statement, creates a DCMCommand tagged with a
 * Command value, and subscribes Command_ExecuteCompleted to its completion. Appends are held in
 * PendingCommandType and PendingWhereClause until column types are known, and most shared fields
 * are read or changed under lock(this).
 */
using System;
using System.Data.SqlTypes;
using System.Diagnostics;
using ArchestrA;
using ArchestrA.Core;
using ElleLix.Diagnostics;
using ArchestrA.RuntimeServices;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using ElleLix.Database.ConnectionManager;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.InteropServices; 

namespace SQLDataRuntimeServer
{
  public partial class DcmAccess : IDisposable
  {
    /// <summary>
    /// Leaves every setting at its field default, so an Initialize overload has to run first to
    /// give ConnectionString and the Begin methods a server, database and table.
    /// </summary>
    public DcmAccess()
    {
    }

    /// <summary>
    /// Native entry point that returns a domain, user name and password as BSTR out parameters; the
    /// ArchestrA overload of Initialize calls it and passes the three strings on.
    /// </summary>
    [DllImport("AdminAccountInfo.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true)]
    private static extern int GetAdminAccountInfoEx(
            [MarshalAs(UnmanagedType.BStr)] out string lpszDomain,
            [MarshalAs(UnmanagedType.BStr)] out string lpszUsername,
            [MarshalAs(UnmanagedType.BStr)] out string lpszPassword);
	

    /// <summary>
    /// Writes outside 0..rowCount-1 are silently ignored: with 5 rows, setting 5 does nothing and
    /// setting 4 calls SelectRow(4). The getter returns -1 until a row has been selected.
    /// </summary>
    public int SelectedIndex
    {
      get
      {
        return selectedIndex;
      }
      set
      {
        if (value >= 0 && value < rowCount)
          SelectRow(value);
      }
    }

    /// <summary>
    /// Read under the same lock that the Begin methods take while they start commands.
    /// </summary>
    public int RowCount
    {
      get
      {
        lock (this)
        {
          return rowCount;
        };
      }
    }

    public bool UpdateSelectionOnAppendReplace
    {
      get
      {
        return updateSelectionOnAppendReplace;
      }
      set
      {
        updateSelectionOnAppendReplace = value;
      }
    }

    public bool LastInsertOrUpdateMetQueryCriterion
    {
      get
      {
        return lastInsertOrUpdateMetQueryCriterion;
      }
    }

    /// <summary>
    /// Read under the lock; each Begin method stamps lastCommandStartTime when it starts a command.
    /// </summary>
    public TimeSpan LastCommandDuration
    {
      get
      {
        lock (this)
        {
          return lastCommandDuration;
        }
      }
    }

    public enum AccessMode
    {
      None,
      ReadOnly,
      ReadWrite
    }

    /// <summary>
    /// Describes one table column and carries its current value and quality; the dcmAccess back
    /// reference lets SqlFormattedValue look up the column's real SQL type.
    /// </summary>
    public class DbColumn
    {
      public string Name;
      public SqlDbType DataType;
      public DcmAccess dcmAccess;
      public bool Unique;
      public bool Nullable;
      public AccessMode AccessMode;
      public object DbValue;
      public aaQuality DbQuality;

      /// <summary>
      /// Formats DbValue when quality is good, or when the column is not nullable even with bad
      /// quality; otherwise yields NULL. It also yields NULL when sqlDataTypes has no entry for
      /// Name, for example before the sp_columns query has completed.
      /// </summary>
      public string SqlFormattedValue
      {
        get
        {
          if (!DbQuality.IsBadOrInitializing() || !Nullable)
          {
            MxDataType t;
            if (dcmAccess.sqlDataTypes.TryGetValue(Name, out t))
              return SQLFormattedValue(DbValue, t);
          }
          return "NULL";
        }
      }

      /// <summary>
      /// Converts the value to the type the SQL table declares, then renders it by CLR type as a
      /// T-SQL literal; types not handled below return a null reference rather than the text NULL.
      /// </summary>
      public static string SQLFormattedValue(object o, MxDataType mxDataTypeInSql)
      {
        IMxValue mxVal = MxAttribute.MxValueFromObject(o);

        // The SQL table is defining the type so we must convert to it
        try
        {
          o = MxAttribute.ObjectFromMxValueWithSpecifiedType(mxVal, mxDataTypeInSql);
        }
        catch
        {
          // o still holds the caller's original object here because the assignment above did not
          // complete, so the message shows the value that failed to convert.
          throw new SQLDataRuntimeServer.DcmAccess.SqlDatatypeConversionException("Datatype Conversion Failure: Type '" + mxDataTypeToString(mxVal.GetDataType()) + "' with value '" + o.ToString() + "' cannot be converted to datatype '" + mxDataTypeToString(mxDataTypeInSql) + "'"); 
        }

        Type t2 = o.GetType();
        if (t2 == typeof(float))
        {
          float fVal = (float)o;
          if (!float.IsNaN(fVal) && !float.IsInfinity(fVal))
          {
            // A fixed "." decimal separator keeps literals valid whatever the thread culture, so
            // 3.5 renders as 3.5 and never as 3,5. NaN and infinities have no SQL literal and
            // become NULL.
            NumberFormatInfo provider = new NumberFormatInfo();
            provider.NumberDecimalSeparator = ".";
            return fVal.ToString(provider);
          }
          else
          {
            return "NULL";
          }
        }
        else if (t2 == typeof(double))
        {
          double dVal = (double)o;
          if (!double.IsNaN(dVal) && !double.IsInfinity(dVal))
          {
            NumberFormatInfo provider = new NumberFormatInfo();
            provider.NumberDecimalSeparator = ".";
            return dVal.ToString(provider);
          }
          else
          {
            return "NULL";
          }
        }
        else if (t2 == typeof(DateTime) || t2 == typeof(string))
          return "'" + o.ToString().Replace("'", "''") + "'";
        else if (t2 == typeof(bool))
        {
          // Booleans map to the bit values 0 and 1.
          if (((bool)o) == false)
            return "0";
          else
            return "1";
        }
        else if (t2 == typeof(decimal))
        {
          NumberFormatInfo provider = new NumberFormatInfo();
          provider.NumberDecimalSeparator = ".";
          decimal val = (decimal)o;
          return val.ToString(provider);
        }
        else if ((t2 == typeof(int)) || (t2 == typeof(short)) || (t2 == typeof(byte)))
        {
          NumberFormatInfo provider = new NumberFormatInfo();
          provider.NumberDecimalSeparator = ".";
          int val = (int)o;
          return val.ToString(provider);
        }
        return null;
      }

      /// <summary>
      /// Maps an ODBC type code from sp_columns to T-SQL column type text, inserting Length for
      /// sized types. Length counts bytes, so the Unicode types halve it: NVarChar with Length 100
      /// becomes [nvarchar](50). Codes not listed come back as [?Name?] with the enum name.
      /// </summary>
      internal static string SqlFormattedType(OdbcType DataType, int Length)
      {
        switch (DataType)
        {
          case OdbcType.Char: return "[char](" + Length + ")";
          case OdbcType.Decimal: return "[decimal](18, 0)";
          case OdbcType.Double: return "[???]";
          case OdbcType.Float: return "[float]";
          case OdbcType.Int: return "[int]";
          case OdbcType.Numeric: return "[numeric](18, 0)";
          case OdbcType.Real: return "[real]";
          case OdbcType.SmallInt: return "[smallint]";
          case OdbcType.VarChar: return "[varchar](" + Length + ")";
          case OdbcType.BigInt: return "[bigint]";
          case OdbcType.Binary: return "[binary](" + Length + ")";
          case OdbcType.Bit: return "[bit]";
          case OdbcType.Date: return "[???]";
          case OdbcType.LongVarBinary: return "[image]";
          case OdbcType.LongVarChar: return "[text]";
          case OdbcType.Time: return "[???]";
          case OdbcType.Sql_Variant: return "[sql_variant]";
          case OdbcType.DateTime: return "[datetime]";
          case OdbcType.TinyInt: return "[tinyint]";
          case OdbcType.VarBinary: return "[varbinary](" + Length + ")";
          case OdbcType.NVarChar: return "[nvarchar](" + Length / 2 + ")";
          case OdbcType.NChar: return "[nchar](" + Length / 2 + ")";
          case OdbcType.NText: return "[ntext]";
          case OdbcType.UID: return "[uniqueidentifier]";
        }
        return "[?" + DataType + "?]";
      }

      /// <summary>
      /// Covers only six SqlDbType values; NVarChar is always sized 1024 and anything else yields
      /// [???].
      /// </summary>
      public static string SqlFormattedType(SqlDbType DataType)
      {
        switch (DataType)
        {
          case SqlDbType.Real: return "[real]";
          case SqlDbType.Bit: return "[bit]";
          case SqlDbType.DateTime: return "[datetime]";
          case SqlDbType.Int: return "[int]";
          case SqlDbType.NVarChar: return "[nvarchar](1024)";
          case SqlDbType.NText: return "[ntext]";
        }
        return "[???]";
      }

      /// <summary>
      /// Readable type names for the conversion error message; values outside the listed members
      /// read as Unknown Datatype.
      /// </summary>
      private static string mxDataTypeToString(MxDataType mxDataTypeInSql)
      {
        switch (mxDataTypeInSql)
        {
          case MxDataType.MxDataTypeUnknown: return "MxDataTypeUnknown";
          case MxDataType.MxNoData: return "MxNoData";
          case MxDataType.MxBoolean: return "MxBoolean";
          case MxDataType.MxInteger: return "MxInteger";
          case MxDataType.MxFloat: return "MxFloat";
          case MxDataType.MxDouble: return "MxDouble";
          case MxDataType.MxString: return "MxString";
          case MxDataType.MxTime: return "MxTime";
          case MxDataType.MxElapsedTime: return "MxElapsedTime";
          case MxDataType.MxReferenceType: return "MxReferenceType";
          case MxDataType.MxStatusType: return "MxStatusType";
          case MxDataType.MxDataTypeEnum: return "MxDataTypeEnum";
          case MxDataType.MxSecurityClassificationEnum: return "MxSecurityClassificationEnum";
          case MxDataType.MxDataQualityType: return "MxDataQualityType";
          case MxDataType.MxQualifiedEnum: return "MxQualifiedEnum";
          case MxDataType.MxQualifiedStruct: return "MxQualifiedStruct";
          case MxDataType.MxInternationalizedString: return "MxInternationalizedString";
          case MxDataType.MxBigString: return "MxBigString";
          case MxDataType.MxDataTypeEND: return "MxDataTypeEND";
          default: return "Unknown Datatype";
        }
      }

      public string SqlFormattedType()
      {
        return SqlFormattedType(DataType);
      }
    }

    /// <summary>
    /// ArchestrA and Windows both connect with integrated security plus impersonation; SQL puts the
    /// user name and password into the connection string instead.
    /// </summary>
    private enum AuthenticationMode
    {
      ArchestrA,
      Windows,
      SQL
    }

    // These must match what Command_ExecuteCompleted expects
    private enum Command
    {
      /// <summary>
      /// Tag values set on each command so one shared completion handler can tell which command
      /// finished.
      /// </summary>
      Query,
      Update,
      Append,
      Delete,
      CreateDB,
      CreateMainTable,
      CreateQualityTable,
      GetSqlDataTypes
    }

    // Odbc data types returned by sp_columns (DATA_TYPE field)
    internal enum OdbcType
    {
      /// <summary>
      /// Values are the ODBC SQL type codes that sp_columns reports in DATA_TYPE; the negative
      /// codes are the extended types.
      /// </summary>
      Char = 1,
      Decimal = 3,
      Double = 8,
      Float = 6,
      Int = 4,
      Numeric = 2,
      Real = 7,
      SmallInt = 5,
      VarChar = 12,
      BigInt = -5,
      Binary = -2,
      Bit = -7,
      Date = 9,
      LongVarBinary = -4,
      LongVarChar = -1,
      Time = 10,
      DateTime = 11,
      TinyInt = -6,
      VarBinary = -3,
      NVarChar = -9,
      NChar = -8,
      NText = -10,
      UID = -11,
      Sql_Variant = -150
    }

    /// <summary>
    /// Process-wide connection manager instance shared by every DcmAccess.
    /// </summary>
    private ElleLix.Database.ConnectionManager.DCMConnectionMgr dcm = ElleLix.Database.ConnectionManager.DCMConnectionMgr.Instance();
    private DCMConnection connection;
    /// <summary>
    /// Shared by update, append and delete, so starting one replaces the reference to the previous
    /// one; CommandInProgress, CommandStatus and CancelOperation look only at this field.
    /// </summary>
    private DCMCommand command;
    /// <summary>
    /// Kept apart from command so a select can be tracked through QueryCommandStatus while a write
    /// is running.
    /// </summary>
    private DCMCommand queryCommand;
    private DCMCommand databaseCreationCommand;
    private DCMCommand mainTableCreationCommand;
    private DCMCommand qualityTableCreationCommand;
    private DCMCommand getSqlDataTypesCommand;
    private DataSet dataSet;
    private int rowCount;
    private bool QualityTableExists = true;
    private bool updateSelectionOnAppendReplace;
    private bool lastInsertOrUpdateMetQueryCriterion;
    public string ConnectionName = "";
    private int DCMConnectionTimeout = 15;
    private int MaxConnections = 100;
    public int CommandTimeout = 30;
    public int MaxRecords = 1000;
    /// <summary>
    /// -1 means no row is selected.
    /// </summary>
    private int selectedIndex = -1;
    private object selectedIdentity;
    private DCMCommandStatus lastCommandStatus;
    /// <summary>
    /// Starts as an exception with an empty message so CommandException has a non-null value before
    /// any failure is recorded.
    /// </summary>
    private Exception lastCommandException = new Exception("");
    private DateTime lastCommandStartTime = DateTime.MinValue;
    private TimeSpan lastCommandDuration = TimeSpan.Zero;
    private string server;
    private string database;
    private AuthenticationMode mode = AuthenticationMode.Windows;
    private string domainName;
    private string username;
    private string password;
    private string table;
    private bool isView;
    private bool readonlyAccess;
    private Dictionary<string, DbColumn> columns;
    private string identityColumnName;
    /// <summary>
    /// Filled from the sp_columns result; while it is empty, SQLDatatypesCommandSuccessful is false
    /// and appends are deferred.
    /// </summary>
    public Dictionary<string, MxDataType> sqlDataTypes = new Dictionary<string, MxDataType>();
    private Dictionary<string, OdbcType> sqlOdbcDataTypes = new Dictionary<string, OdbcType>();
    private Dictionary<string, int> sqlOdbcDataTypesLength = new Dictionary<string, int>();
    /// <summary>
    /// Query doubles as "nothing queued"; CommandQueued tests against it.
    /// </summary>
    private Command PendingCommandType = Command.Query;
    private string PendingWhereClause = "";
    private bool shuttingDown = false;
    public bool initializingCommandsRunning = false;
    public bool ConnectionComplete = false;
    public bool QueryCommandProcessed = false;
    private bool createDBCommandCompleted = false;
    private bool createTablesCommandCompleted = false;
    private bool getSQLDatatypesCommandCompleted = false;
    private bool closeConnection = false;

    public class SqlDatatypeConversionException : Exception
    {
      public SqlDatatypeConversionException(string Message) : base(Message) { }
    }

    /// <summary>
    /// Delegates the SQL-to-Mx type mapping to SQLDataRuntime.
    /// </summary>
    public static MxDataType MxTypeForSqlType(SqlDbType type)
    {
      return SQLDataRuntime.MxTypeForSqlType(type);
    }

    public string IdentityColumnName
    {
      get
      {
        return identityColumnName;
      }
    }

    /// <summary>
    /// Only stores the value; it takes effect when the next connection is created, since
    /// ConnectionString and the impersonation settings read it there.
    /// </summary>
    public void SetPassword(string Password)
    {
      password = Password;
    }

    /// <summary>
    /// The stored timeout is kept even if applying it to the live connection throws; the method
    /// then returns false and the value is used by the next CreateNewConnection.
    /// </summary>
    public bool SetDCMConnectionTimeout(int timeout)
    {
      DCMConnectionTimeout = timeout;
      try
      {
        lock (this)
        {
          if (connection != null)
            connection.ConnectionTimeout = DCMConnectionTimeout;
        }
      }
      catch (Exception ex)
      {
        Logger.LogWarning("SetDCMConnectionTimeout(): Failed to set connection timeout. " + ex.Message + System.Environment.NewLine + ex.StackTrace);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Same pattern as SetDCMConnectionTimeout: always stored, applied to an existing connection
    /// under the lock, false only when that assignment throws.
    /// </summary>
    public bool SetMaxConnections(int maxConnections)
    {
      MaxConnections = maxConnections;
      try
      {
        lock (this)
        {
          if (connection != null)
            connection.MaxConnections = MaxConnections;
        }
      }
      catch (Exception ex)
      {
        Logger.LogWarning("SetMaxConnections(): Failed to set connection timeout. " + ex.Message + System.Environment.NewLine + ex.StackTrace);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Sets mode before delegating, because the full overload stores credentials but never changes
    /// mode; the account comes from the native GetAdminAccountInfoEx call.
    /// </summary>
    public void Initialize(string Server, string Database, bool ReadonlyAccess, string TableOrViewName, bool IsView, Dictionary<string, DbColumn> Columns, string IdentityColumnName, int connectionTimeout, int maxConnections, int maxRecords)
    {
      // Use Windows integrated security
      mode = AuthenticationMode.ArchestrA;
      GetAdminAccountInfoEx(out domainName, out username, out password);
      Initialize(Server, Database, ReadonlyAccess, TableOrViewName, IsView, domainName, username, password, Columns, IdentityColumnName, connectionTimeout, maxConnections, maxRecords);
    }

    /// <summary>
    /// Passes a null domain, since SQL authentication uses only the user name and password placed
    /// in the connection string.
    /// </summary>
    public void Initialize(string Server, string Database, bool ReadonlyAccess, string TableOrViewName, bool IsView, string Username, string Password, Dictionary<string, DbColumn> Columns, string IdentityColumnName, int connectionTimeout, int maxConnections, int maxRecords)
    {
      // Use the login specified in Username and Password for SQL server authentication
      mode = AuthenticationMode.SQL;
      Initialize(Server, Database, ReadonlyAccess, TableOrViewName, IsView, null, Username, Password, Columns, IdentityColumnName, connectionTimeout, maxConnections, maxRecords);
    }

    /// <summary>
    /// Only stores the settings and opens nothing. Called directly, it keeps whatever mode is
    /// current, which is Windows for a new instance.
    /// </summary>
    public void Initialize(string Server, string Database, bool ReadonlyAccess, string TableOrViewName, bool IsView, string DomainName, string Username, string Password, Dictionary<string, DbColumn> Columns, string IdentityColumnName, int connectionTimeout, int maxConnections, int maxRecords)
    {
      server = Server;
      database = Database;
      table = TableOrViewName;
      isView = IsView;
      readonlyAccess = ReadonlyAccess;

      domainName = DomainName;
      username = Username;
      password = Password;

      columns = Columns;
      identityColumnName = IdentityColumnName;
      DCMConnectionTimeout = connectionTimeout;
      MaxConnections = maxConnections;
      MaxRecords = maxRecords;
    }

    /// <summary>
    /// Holds only the data source plus either SQL credentials or Integrated Security=True; the
    /// database is chosen by the USE prefix on every command rather than here.
    /// </summary>
    public string ConnectionString
    {
      get
      {
        SqlConnectionStringBuilder sqlConnString = new SqlConnectionStringBuilder();

        sqlConnString.Add("Data Source", server);
        if (mode == AuthenticationMode.SQL)
        {
          sqlConnString.Add("User ID", username);
          sqlConnString.Add("Password", password);
        }
        else
          sqlConnString.Add("Integrated Security", "True");
        return sqlConnString.ConnectionString;
      }
    }

    /// <summary>
    /// NoPooling stands for "no connection object yet".
    /// </summary>
    public DCMConnectionStatus ConnectionStatus
    {
      get
      {
        lock (this)
        {
          return connection == null ? DCMConnectionStatus.NoPooling : connection.ConnectionStatus;
        }
      }
    }

    /// <summary>
    /// Calls ConnectionStatus, which takes the same lock again; Monitor locks are reentrant, so
    /// this does not deadlock.
    /// </summary>
    public bool ConnectionInProgress
    {
      get
      {
        lock (this)
        {
          return (ConnectionStatus == DCMConnectionStatus.InProgress);
        }
      }
    }

    /// <summary>
    /// Disposes any previous connection and asks the manager for a new one; on failure it keeps the
    /// manager's LastException for CommandException and returns false. Timeout, pool size and
    /// impersonation are set before any command is issued. BeginGetActualSqlDataTypes then finds
    /// connection non-null, so its CreateConnectionIfNull call does not recurse back here.
    /// </summary>
    public bool CreateNewConnection()
    {
      Logger.LogEntryExit("Enter CreateNewConnection()");
      if (connection != null)
        connection.Dispose();
      connection = dcm.CreateConnection(DCMProviderType.ProviderSQLAccess, ConnectionString);
      if (connection == null)
      {
        if (dcm.LastException != null)
          lastCommandException = dcm.LastException;
        return false;
      }

      connection.ConnectionName = this.ConnectionName;
      connection.ConnectionTimeout = DCMConnectionTimeout;
      connection.MaxConnections = this.MaxConnections;

      // Integrated security runs as the impersonated account, so both the Windows and ArchestrA
      // modes hand it the stored domain, user name and password.
      if (mode == AuthenticationMode.Windows || mode == AuthenticationMode.ArchestrA)
      {
        connection.Impersonate = true;
        connection.ImpersonateDomainName = domainName;
        connection.ImpersonateUserName = username;
        connection.ImpersonatePassword = password;
      }

      if (!readonlyAccess)
      {
        // Create the database and main table if needed. The quality table is created once the data types are known.
        CreateDbAndMainTableIfMissing();
      }
      BeginGetActualSqlDataTypes();
      return true;
    }

    /// <summary>
    /// Lazily opens a connection for the Begin methods; each of them returns silently when this
    /// fails.
    /// </summary>
    private bool CreateConnectionIfNull()
    {
      if (connection != null)
        return true;
      return CreateNewConnection();
    }

    /// <summary>
    /// Safe to call twice; setting connection to null makes the next Begin call build a new
    /// connection. It does not take the lock.
    /// </summary>
    public void CloseConnection()
    {
      Logger.LogEntryExit("Enter CloseConnection()");
      try
      {
        if (connection == null)
          return; // Already closed
        connection.Dispose();
        connection = null;
      }
      catch (Exception ex)
      {
        Logger.LogError("CloseConnection() Failed: " + ex.Message + System.Environment.NewLine + ex.StackTrace);
      }
    }

    /// <summary>
    /// splitSchemaAndName separates schema and bare name so sp_columns gets both; quotes are
    /// doubled and the database name is bracket-escaped. The reply arrives through
    /// Command_ExecuteCompleted tagged GetSqlDataTypes.
    /// </summary>
    public void BeginGetActualSqlDataTypes()
    {
      string schemaName;
      string tableNameNoSchema;
      splitSchemaAndName(table, out schemaName, out tableNameNoSchema);
      string sql = "USE [" + EscapeBrackets(database) + "];" + Environment.NewLine + Environment.NewLine +
        "exec sp_columns @table_name = '" + tableNameNoSchema.Replace("'", "''") + "', @table_owner = '" + schemaName.Replace("'", "''") + "'";
      lock (this)
      {
        lastCommandStartTime = DateTime.Now;
        if (!CreateConnectionIfNull())
          return;
        getSqlDataTypesCommand = connection.CreateCommand(DCMExecuteType.ExecuteReader);
        getSqlDataTypesCommand.CommandText = sql;
        getSqlDataTypesCommand.CommandType = DCMCommandType.Text;
        getSqlDataTypesCommand.Tag = Command.GetSqlDataTypes;
        getSqlDataTypesCommand.CommandTimeout = CommandTimeout;
        getSqlDataTypesCommand.ExecuteCompleted += new DCMCommandExecuteCompletedEventHandler(Command_ExecuteCompleted);
        getSqlDataTypesCommand.ExecuteAsync();
      }
    }

    /// <summary>
    /// An empty WhereClause leaves the select unfiltered; any other value is appended after "where
    /// ".
    /// </summary>
    public void BeginSelectRows(string WhereClause)
    {
      string sql = "USE [" + EscapeBrackets(database) + "];" + Environment.NewLine + Environment.NewLine + SelectQuery();
      if (WhereClause != "")
        sql += "where " + WhereClause;
      lock (this)
      {
        lastCommandStartTime = DateTime.Now;
        // Cleared before the command starts so QueryCommandStatus reports Active until the flag is
        // set again.
        QueryCommandProcessed = false;
        if (!CreateConnectionIfNull())
          return;
        queryCommand = connection.CreateCommand(DCMExecuteType.ExecuteReader);
        queryCommand.CommandText = sql;
        queryCommand.CommandType = DCMCommandType.Text;
        queryCommand.Tag = Command.Query;
        queryCommand.CommandTimeout = CommandTimeout;
        queryCommand.ExecuteCompleted += new DCMCommandExecuteCompletedEventHandler(Command_ExecuteCompleted);
        queryCommand.ExecuteAsync();
      }
    }

    /// <summary>
    /// Uses ExecuteReader like the select, and goes through the shared command field, so
    /// CancelOperation can stop it.
    /// </summary>
    public void BeginUpdateRow(string WhereClause)
    {
      string sql =
        "USE [" + EscapeBrackets(database) + "];" +
        Environment.NewLine +
        Environment.NewLine +
        UpdateQuery(WhereClause);
      lock (this)
      {
        lastCommandStartTime = DateTime.Now;
        if (!CreateConnectionIfNull())
          return;
        command = connection.CreateCommand(DCMExecuteType.ExecuteReader);
        command.CommandText = sql;
        command.CommandType = DCMCommandType.Text;
        command.Tag = Command.Update;
        command.CommandTimeout = CommandTimeout;
        command.ExecuteCompleted += new DCMCommandExecuteCompletedEventHandler(Command_ExecuteCompleted);
        command.ExecuteAsync();
      }
    }

    /// <summary>
    /// Runs the append at once when column types are known; otherwise records it as pending. Only
    /// one append can wait, so a second call before types arrive overwrites PendingWhereClause.
    /// </summary>
    public void BeginAppendRow(string WhereClause)
    {
      lock (this)
      {
        lastCommandStartTime = DateTime.Now;
        if (!CreateConnectionIfNull())
          return;

        //we need to know if SQL data types are available, before attempting to run an append
        if (SQLDatatypesCommandSuccessful())
        {
          //ok to proceed
          BeginAppendRowCommand(WhereClause);
        }
        else
        {
          //need to wait for initialization to finish
          PendingCommandType = Command.Append;
          PendingWhereClause = WhereClause;
        }
      }
    }

    /// <summary>
    /// True while an append is waiting, that is, while PendingCommandType is anything but Query.
    /// </summary>
    public bool CommandQueued()
    {
      return (PendingCommandType != Command.Query);
    }

    /// <summary>
    /// Takes no lock and assumes connection is set; BeginAppendRow calls it while holding the lock
    /// after CreateConnectionIfNull has succeeded.
    /// </summary>
    private void BeginAppendRowCommand(string WhereClause)
    {
      string sql =
        "USE [" + EscapeBrackets(database) + "];" +
              Environment.NewLine +
              Environment.NewLine +
              AppendQuery(WhereClause);
      command = connection.CreateCommand(DCMExecuteType.ExecuteReader);
      command.CommandText = sql;
      command.CommandType = DCMCommandType.Text;
      command.Tag = Command.Append;
      command.CommandTimeout = CommandTimeout;
      command.ExecuteCompleted += new DCMCommandExecuteCompletedEventHandler(Command_ExecuteCompleted);
      command.ExecuteAsync();
    }

    /// <summary>
    /// The only command run with ExecuteNonQuery, since a delete returns no rows.
    /// </summary>
    public void BeginDeleteRow()
    {
      string sql =
        "USE [" + EscapeBrackets(database) + "];" +
        Environment.NewLine +
        Environment.NewLine +
        DeleteQuery();
      lock (this)
      {
        lastCommandStartTime = DateTime.Now;
        if (!CreateConnectionIfNull())
          return;
        command = connection.CreateCommand(DCMExecuteType.ExecuteNonQuery);
        command.CommandText = sql;
        command.CommandType = DCMCommandType.Text;
        command.Tag = Command.Delete;
        command.CommandTimeout = CommandTimeout;
        command.ExecuteCompleted += new DCMCommandExecuteCompletedEventHandler(Command_ExecuteCompleted);
        command.ExecuteAsync();
      }
    }

    /// <summary>
    /// Cancels only the shared write command, not queryCommand or the initialization commands; an
    /// exception from Cancel is logged as a warning.
    /// </summary>
    public void CancelOperation()
    {
      lock (this)
      {
        try
        {
          if (command != null)
            command.Cancel();
        }
        catch
        {
          Logger.LogWarning("CancelOperation(): Pending command has already been cancelled");
        }
      }
    }

    /// <summary>
    /// shuttingDown is set before the lock is taken. All six commands share one try, so an
    /// exception skips the remaining ones, while the connection is still disposed in its own try.
    /// </summary>
    public void Dispose()
    {
      shuttingDown = true;
      lock (this)
      {
        if (dataSet != null)
          dataSet.Dispose();
        try
        {
          if ((command != null) && command.isValid)
            command.Dispose();
          if ((queryCommand != null) && queryCommand.isValid)
            queryCommand.Dispose();
          if ((databaseCreationCommand != null) && databaseCreationCommand.isValid)
            databaseCreationCommand.Dispose();
          if ((mainTableCreationCommand != null) && mainTableCreationCommand.isValid)
            mainTableCreationCommand.Dispose();
          if ((qualityTableCreationCommand != null) && qualityTableCreationCommand.isValid)
            qualityTableCreationCommand.Dispose();
          if ((getSqlDataTypesCommand != null) && getSqlDataTypesCommand.isValid)
            getSqlDataTypesCommand.Dispose();
        }
        catch
        {
          Logger.LogWarning("DcmAccess::Dispose(): Command has already been disposed");
        }
        try
        {
          if (connection != null)
            connection.Dispose();
        }
        catch
        {
          Logger.LogWarning("DcmAccess::Dispose(): Connection has already been disposed");
        }
      }
    }

    /// <summary>
    /// True whenever the shared command field holds a command; queryCommand and the initialization
    /// commands are not considered.
    /// </summary>
    public bool CommandInProgress
    {
      get
      {
        return (command != null);
      }
    }

    /// <summary>
    /// Only a non-zero count counts as success, so a table for which sp_columns returned no columns
    /// keeps appends deferred.
    /// </summary>
    public bool SQLDatatypesCommandSuccessful()
    {
      return (sqlDataTypes.Count > 0);
    }

    /// <summary>
    /// Falls back to lastCommandStatus when no write command is held.
    /// </summary>
    public DCMCommandStatus CommandStatus
    {
      get
      {
        lock (this)
        {
          if (command != null)
            return command.CommandStatus;
          else
            return lastCommandStatus;
        }
      }
    }

    /// <summary>
    /// Reports Active until QueryCommandProcessed is set, even if the underlying command has
    /// already finished, so callers do not read results before they are handled.
    /// </summary>
    public DCMCommandStatus QueryCommandStatus
    {
      get
      {
        lock (this)
        {
          if (queryCommand != null && queryCommand.isValid)
          {
            if (QueryCommandProcessed)
              return queryCommand.CommandStatus;
            else
              return DCMCommandStatus.Active;
          }
          else
            return lastCommandStatus;
        }
      }
    }

    public Exception CommandException
    {
      get
      {
        return lastCommandException;
      }
      set
      {
        lastCommandException = value;
      }
    }
  }
}
