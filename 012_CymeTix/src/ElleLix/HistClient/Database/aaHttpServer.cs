/*
 * Connects a historian client to a historian server over HTTP and answers its tag, group and
 * process-data requests through an OData REST container. LogOn picks one of two routes from the
 * base URL. The on-premise route points the REST URL at the server's own data service and signs in
 * with the user's Windows credentials. The cloud route runs a browser sign-in to get a bearer
 * token, checks the token for a tenant id and then reads the REST URL from a settings endpoint.
 * Tag, group and process-data queries need that URL and the isOnPrem flag, so they work only after
 * a successful LogOn. State changes go to the owning server list through SetState, and lost
 * connections are retried by a one-shot timer that re-arms itself. The XML constructor and
 * CreateXml read and write the same persisted attributes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;

using ElleLix.HistClient.Util;
using ElleLix.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Web.Script.Serialization;
using aaNCHRestClient.v2;
using Microsoft.OData.Client;
using System.Web;
using System.IdentityModel.Tokens;

namespace ElleLix.HistClient.Database
{
    /// <summary> 
    /// Summary description for aaHttpServer.
    /// </summary>
    [ProgId("ElleLix.HistClient.Database.aaHttpServer")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [Guid("fa58aef4-dfd8-4732-9b4c-9368bd85a896")]
    [ComVisible(true)]
    public class aaHttpServer : IServerInterface2
    {
        /// <summary>
        /// When true, LogOn, LogOnNoDBCheck, QuickLogon and LogonObeyingAutoConnect all return
        /// false straight away, without touching state or the network.
        /// </summary>
        public bool RESTNotSupportedForAddin{ get; set; }
       
        #region constructors

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="name">Name of server</param>
        public aaHttpServer(string name)
        {
            // A null or empty name leaves m_name null. A non-empty name is stored trimmed, so "
            // Hist1 " is compared, shown and saved as "Hist1".
            if (!string.IsNullOrEmpty(name))
            {
                m_name = name.Trim();      // trim spaces at beginning and end
            }
            // m_connectionLock serializes the connection-based query helpers and the connection
            // closing in LogOffCommon. m_LogOnLogOffLock guards the session reset in LogOffCommon,
            // and the connection lock is only ever taken inside it.
            m_connectionLock = new object();
            m_LogOnLogOffLock = new object();
            m_state = aaServerState.LoggedOff;
            AutoConnect = true;
            m_databaseName = aaServerConstants.Runtime;
            m_bQuotedIdentifier = true;
            // These two values are written together, here and in GetServerTimeFromServer, and
            // record when the latest server time was captured.
            m_tickCountOfLastServerTime = Environment.TickCount;
            m_latestServerTime = DateTime.Now;     // temp till get from server
            // These are the defaults for a server built from a name only. The XML constructor
            // replaces them with its own defaults of 15 seconds each when the attributes are
            // missing.
            m_connectionTimeout = 5;
            m_queryTimeout = 120;
            m_trustedConnection = aaServerConstants.DEFAULTUSETRUSTEDCONNECTION;
            m_retainPassword = true;
            m_username = aaServerConstants.DEFAULTUSERNAME;
            m_password = aaServerConstants.DEFAULTPASSWORD;
            m_StartPathWhenRestricted = string.Empty;
            m_bRestrictedMode = false;
            // The interval is in seconds. EnableServerReconnection and AttemptReconnection
            // multiply it by 1000 for the timer, and a successful LogOn always sets it back to
            // 120.
            m_reconnectInterval = 120;
            // The UseHttp setter discards the value and the getter always returns true, so this
            // assignment has no effect.
            UseHttp = true;
            m_baseAddress = aaServerConstants.DEFAULTBASEURLADDRESS;
            m_virtualDirectoryName = aaServerConstants.DEFAULTVIRTUALDIRECTORYNAME;
            m_domain = string.Empty;
            // The value is a full raw header line ending in CRLF. CreateWebRequest adds it to
            // plain web requests and the cloud sign-in hands it to the browser form. GetRestProxy
            // sets the same header name separately on REST requests.
            this.m_clientNameHttpHeader = "x-WWO-ClientName: Historian Client\r\n";
            m_iMajorVersion = 0;
            m_iMinorVersion = 0;
            m_iServerIsCaseSensitive = -1;
            m_bCredentialsSet = false;
            m_UNCPath = string.Empty;
            m_systemVersion = string.Empty;
            m_schemaVersion = string.Empty;
            m_updateSchemaVersion = false;
            // Http matches the default SERVER_TYPE of 1 that the XML constructor assumes and that
            // CreateXml writes for this type.
            m_ServerType = aaServerType.Http;
            m_ServerVersion = null;
            m_PartnerForConnectedServer = string.Empty;
            m_bIsDualEnabled = false;
            m_iHistorianServerVersion = 0;
            m_primaryServerMachineName = string.Empty;
            m_PartnerForPrimayServer = string.Empty;
            m_iNumberOfRetries = 0;
            // True is the default only for servers built from a name. The XML constructor sets it
            // to false unless PERSIST_PRIMARY is exactly TRUE.
            m_bIsPrimaryPersist = true;
            m_bIsSwitched = false;
            m_serverList = null;
        }
        /// <summary>
        /// Construct an HTTP server by reading its values from the XML node.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="xml"></param>
        internal aaHttpServer (string name, aaXmlTools xml) : this(name)
        { 
            // SERVER_TYPE codes map as 0 Local, 1 Http, 2 Remote and 3 WWOSS, the inverse of the
            // mapping in CreateXml. Any other number, such as 7, matches no case and leaves the
            // Http type set by the name-only constructor.
            int serverType = xml.IntAttribute("SERVER_TYPE", 1);
            switch(serverType)
            {
                case 0: // local
                    ServerType = aaServerType.Local;
                    break;
                case 1: // standard
                    ServerType = aaServerType.Http;
                    break;
                case 2: //  remote
                    ServerType = aaServerType.Remote;
                    break;
                case 3: // WWOSS
                    ServerType = aaServerType.WWOSS;
                    break;
            }
            // The WWOSS branch reads only UNC_PATH and returns early. Partner, PERSIST_PRIMARY and
            // the primary machine name are never read for such a server, so m_bIsPrimaryPersist
            // stays true and the partner stays unset.
            if (ServerType == aaServerType.WWOSS )
            {
                // Read values for WWOSS
                m_UNCPath = xml.StringAttribute("UNC_PATH");
                // we need to set AutoConnect and bCredentialsSet to false for WWOSS server for
                // plugin to know that db connection is not required when they force
                // a connection
                AutoConnect = m_bCredentialsSet = false;
                return;
            }
            else
            {
                //Read Values for Standard. Remote and Local Servers
                m_trustedConnection = xml.BoolAttribute("TRUSTED_CONNECTION", true);
                // Credentials count as set whenever the server is not WWOSS, even if the login id
                // falls back to the default, so LogonObeyingAutoConnect may try to connect on its
                // own.
                m_username = xml.StringAttribute("LOGIN_ID","sa");
                m_bCredentialsSet = true;
                m_retainPassword = xml.BoolAttribute("RETAIN_PASSWORD", false);
                // The password is read with the same trailing flag that CreateXml uses when it
                // writes PASSWORD. If PASSWORD was not saved because RETAIN_PASSWORD was false,
                // the empty-string default applies.
                m_password = xml.PasswordAttribute("PASSWORD", string.Empty, true);
                m_connectionTimeout = xml.IntAttribute("CONNECTION_TIMEOUT", 15);
                m_queryTimeout = xml.IntAttribute("QUERY_TIMEOUT", 15);
                m_domain = xml.StringAttribute("DOMAIN", string.Empty);
                // This assignment is discarded by the UseHttp setter, so USE_HTTP in the XML has
                // no effect on the connection.
                UseHttp = xml.BoolAttribute("USE_HTTP", false);
                m_virtualDirectoryName = xml.StringAttribute("VIRTUAL_DIRECTORY_NAME", aaServerConstants.DEFAULTVIRTUALDIRECTORYNAME);
                m_baseAddress = xml.StringAttribute("BASEURLADDRESS", aaServerConstants.DEFAULTBASEURLADDRESS);
                // Read reconnection interval from HistClient.ini. 
                m_reconnectInterval = ReadReconnectIntervalFromWinIni();
            }
            // This takes the constructor argument untrimmed, unlike m_name. Every call to LogOn or
            // LogOnNoDBCheck resets it to empty.
            this.m_primaryServerMachineName = name;

            #region Read values for both primary and partner

            // The optional partner child element supplies the failover server name. When it is
            // missing, the partner is empty and the failover branch in LogOn's catch block never
            // runs.
            aaXmlTools primaryXML = xml.SelectChildTool("partner");
            if (primaryXML != null)
            {
                #region Populate Partner name
                this.m_PartnerForPrimayServer = primaryXML.StringAttribute("NAME");
                #endregion Populate Partner name
            }
            else
            {
                this.m_PartnerForPrimayServer = String.Empty;
            }
            // Populate PersistPrimary
            Logger.LogTrace("Partner name retrieved from XML file is : " + this.m_PartnerForPrimayServer);
            #region Populate PersistPrimary
            string isPersistPrimary = xml.StringAttribute("PERSIST_PRIMARY", String.Empty);
            Logger.LogTrace("isPersistPrimary retrieved from XML file is : " + isPersistPrimary);
            // The comparison is ordinal and case-sensitive, so "true" or "True" gives false.
            // CreateXml writes exactly TRUE or FALSE, which keeps a save and reload consistent.
            if (String.Equals("TRUE", isPersistPrimary))
            {
                this.m_bIsPrimaryPersist = true;
            }
            else
            {
                this.m_bIsPrimaryPersist = false;
            }
            #endregion Populate PersistPrimary
            #endregion
        }
        #endregion

        #region IDisposable methods

        /// <summary>
        /// The server list reference is dropped first, so the LoggedOff state that LogOff sets is
        /// not reported to a list that may already be going away. Failures during log off are
        /// logged as warnings and never escape Dispose.
        /// </summary>
        void IDisposable.Dispose()
        {
            m_serverList = null;
            try
            {
                LogOff();
            }
            catch (Exception e)
            {
                Logger.LogWarning("Dispose: " + e.Message);
            }
        }
        
        #endregion IDisposable methods

        #region IComparable methods

        /// <summary>
        /// Servers are ordered by name using the string's culture-sensitive CompareTo. Any other
        /// object, including null, compares as -1, so it sorts after this server.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is aaHttpServer)
            {
                return m_name.CompareTo(((aaHttpServer)obj).m_name);
            }
            else
            {
                return -1;
            }
        }

        #endregion IComparable methods

        #region IServerInterface methods
        

        /// <summary>
        /// Name of energy historian server.
        /// </summary>
        public string Name
        {
            get
            {
                return m_name;
            }
        }

        /// <summary>
        /// Returns the top level group nodes. Since Server node is not displayed in HIstClient all scenarios
        /// are handled.
        /// </summary>
        /// <returns></returns>
        public IGroup[] GetGroups()
        {
            // isOnPrem is set only by LogOn, so the branch follows the route of the most recent
            // logon. The cloud route turns every TagGroup returned by the REST container into a
            // group node in one pass.
            if (!isOnPrem)
            {
                var tagGroups = this.GetRestProxy().TagGroups;
                IGroup[] cloudGroups = tagGroups.Select(g => new aaHttpGroup(this, g.GroupName, g.GroupID, "g.ParentID")).ToArray();
                return cloudGroups;
            }
            // The on-premise route asks AppendGroups for the root groups, which are those whose
            // ParentID is "0". If the lookup gives no list, an empty array is returned.
            var nameSpaceGroups = new List<IGroup>();
            AppendGroups( nameSpaceGroups );
            return nameSpaceGroups.ToArray();
        }
        /// <summary>
        /// Given a Group node this has enough information to get the Server for this client.So there is no need
        /// to form a link from Group to Server.This method returns the member variable Server object.
        /// </summary>
        /// <returns>IServerInterface object for this client/server</returns>
        public IServerInterface GetServer()
        {
            // Returns the server itself, because groups and servers share this interface and a
            // server node is its own server.
            return this;
        }
        /// <summary>
        /// This method is used if the AHParam was specified a particular group node. For SQL client M1426816
        /// we will always filter as per this node. In the referenced bug we limit to CED. So this node is fetched
        /// from the List in the aaServer class.This is accessible to every node on the tree that implements IGroup.
        /// </summary>
        /// <returns> The node for a particular tag filter</returns>
        public IGroup GetRestrictedGrpNode()
        {
            // Returns whatever SetRestrictedGrpNode last stored, which is null until a group of
            // type aaGroup has been set.
            return m_RestGroupNode;
        }

        /// <summary>
        /// Sets a group node that is provided as restricted group for filtering tags
        /// </summary>
        /// <param name="group"></param>
        public void SetRestrictedGrpNode(IGroup group)
        {
            // A null argument is ignored and the previous node is kept. A non-null group that is
            // not an aaGroup is stored as null because of the as-cast.
            if (null != group)
            {
                m_RestGroupNode = group as aaGroup;
            }
        }

        /// <summary>
        /// Always disallow since HTTP server does not support paste operation
        /// </summary>
        public bool PasteAllowed
        {
            get
            {
                return false; 
            }
        }

        /// <summary>
        /// Always disallow since HTTP server does not support renaming operation
        /// </summary>
        public bool RenamingAllowed
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Always disallow since HTTP server does not support paste operation
        /// </summary>
        public bool DeletionAllowed
        {
            get
            {
                return false;
            }
        }
        
        /// <summary>
        /// Indicates whether a new tag can be added on this server
        /// </summary>
        public bool TagAdditionAllowed
        {
            get
            {
                // Like paste, rename, delete and group addition, adding a tag is never allowed
                // through this server, so tree editing commands stay disabled.
                return false;
            }
        }
        /// <summary>
        /// Always disallow since HTTP server does not support paste operation
        /// </summary>
        public bool GroupAdditionAllowed
        {
            get
            {
                return false;
            }
        }                      
        
        /// <summary>
        /// Shows the default namespace path for this server.
        /// </summary>
        public string SQLString
        {
            get
            {
                // There is no SQL namespace path for an HTTP server, so an empty string is
                // returned.
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Returns the server name
        /// </summary>
        /// <returns>The server name</returns>
        public override string ToString()
        {
            return m_name;
        }
        /// <summary>
        /// P3 Constants will be assigned here P9
        /// </summary>
        public string EXPECTEDAFRWSSITEVERSION
        {
            // A fixed value that does not depend on the connected server.
            get { return "1"; }
        }
        
        #endregion IServerInterface methods
        
        #region IServerInterface2 methods

        /// <summary>
        /// Name of database in logged on server
        /// </summary>
        public string Database
        {
            // Database is only used to build the database-qualified queries in
            // GetIOServerComputers and GetStorageNodeComputers.
            get
            {
                return m_databaseName;
            }
            set
            {
                // Null, empty or unchanged values are ignored, so the database name can never be
                // cleared through this setter.
                if (!string.IsNullOrEmpty(value) && !value.Equals(m_databaseName))
                {
                    m_databaseName = value;
                }
            }
        }
        
        /// <summary>
        /// Whether connection should use Windows authentication
        /// </summary>
        public bool TrustedConnection
        {
            get
            {
                return m_trustedConnection;
            }
            set
            {
                // Setting true while no credentials are known marks credentials as available.
                // Setting false never clears that flag. The value itself is always stored and
                // later saved as TRUSTED_CONNECTION.
                if (!m_bCredentialsSet)
                {
                    // hides autoconnect for plugins
                    // and for remote servers added to preference files
                    // Since we do not support connecting to remote servers in plugins
                    // hiding the autoconnect checkbox (throwing NotImplementedExceptions)
                    // could lead to even more failure situations.
                    // Unlike ACSERVERS.INI settings for OSI2 (which was read only),
                    // we will not fix these on ALM by raising an exception but
                    // try to connect with exsiting credentials like the rootserver.
                    // We expect this to be a rare scenario anyway.
                    if (value)
                    {
                        m_bCredentialsSet = true;
                    }
                }
                
                m_trustedConnection = value;
            }
        }
        /// <summary>
        /// Username to use for connecting to server if TrustedConnection turned off.
        /// </summary>
        public virtual string LoginID
        {
            get
            {
                 // The getter always reports N/A. The setter still stores m_username, which
                 // CreateXml writes as LOGIN_ID.
                 return "N/A";
            }
            set
            {
                if (value != null)
                {
                    m_username = value;
                    // Only a non-empty name marks credentials as set. An empty string is stored
                    // but leaves the flag as it was.
                    if (!m_bCredentialsSet && m_username.Length > 0)
                    {
                        m_bCredentialsSet = true;
                    }
                }
            }
        }
        
        /// <summary>
        /// Password to use for connect to server if TrustedConnection turned off.
        /// If TrustedConnection is off, Username must be set to non empty string.
        /// </summary>
        public string Password
        {
            get
            {
                return m_password;
            }
            set
            {
                // Null is ignored but an empty string is stored, so the password can be cleared
                // but never set to null.
                if (value != null)
                {
                    m_password = value;
                }
            }
        }
        /// <summary>
        /// Windows account domain to use for connecting to server if TrustedConnection turned off.
        /// </summary>
        public string Domain
        {
            get
            {
                // The stored domain is returned only while TrustedConnection is true; otherwise
                // callers see an empty string. m_domain itself is kept and still saved by
                // CreateXml.
                if (TrustedConnection)
                {
                    return m_domain;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                if (value != null)
                {
                    m_domain = value;
                }
            }
        }  // Domain 
        /// <summary>
        /// Indicates whether Http is being used to connect to the server
        /// </summary>
        public bool UseHttp
        {
            get
            {
                return true; // we only support a HTTP connection
            }
            // Values assigned here are discarded.
            set
            {
                // not supported
            }
        }        
        /// <summary>
        /// The base address url to use for making Http connections to this server.
        /// </summary>
        public string BaseURLAddress
        {
            get
            {
                return m_baseAddress;
            }
            set
            {
                // LogOn matches this address against the on-premise pattern to pick the route, and
                // it is the base for every token, settings and data-service URL. Null is ignored.
                if (value != null)
                {
                    m_baseAddress = value;
                }
            }                        
        }

        /// <summary>
        /// Url of the REST data service used by this server.
        /// </summary>
        private string RestProxyURL
        {
            // Set during LogOn by GetOnpremiseProxy or GetNCHUrl. GetRestProxy builds a new Uri
            // from it on every call, so REST queries need a successful LogOn first.
            get;
            set;
        }

        /// <summary>
        /// Virtual directory name for dataservice to use for making Http connections to this server.
        /// </summary>
        public string VirtualDirectoryName
        {
            get
            {
                return m_virtualDirectoryName;
            }
            set
            {
                if (value != null)
                {
                    m_virtualDirectoryName = value;
                }
            }
        }  // VirtualDirectoryName 
        /// <summary>
        /// Whether the password should be retained between sessions or not
        /// </summary>
        public bool RetainPassword
        {
            get
            {
                return m_retainPassword;
            }
            set
            {
                // Decides whether CreateXml writes PASSWORD at all. When false, the saved entry
                // has no password and the XML constructor reloads it as empty.
                m_retainPassword = value;
            }
        }
        /// <summary>
        /// How long the connection attempt should wait before assuming failure
        /// in seconds. 0 means forever
        /// </summary>
        public int LoginTimeout
        {
            get
            {
                return m_connectionTimeout;
            }
            set
            {
                // LogOn passes this value only into the Connecting status message; the cloud
                // sign-in and REST calls do not use it as a time limit.
                m_connectionTimeout = value;
            }
        }
        /// <summary>
        /// Query timeout in seconds
        /// </summary>
        public int QueryTimeout
        {
            get
            {
                return m_queryTimeout;
            }
            set
            {
                // Used as the command timeout for SQL adapter fills in GetDataWithNoLock.
                m_queryTimeout = value;
            }
        }
        /// <summary>
        /// State of connection
        /// </summary>
        public aaServerState State
        {
            get
            {
                return m_state;
            }
        }
        /// <summary>
        /// Returns the JWT token recieved from AFP Web proxy server
        /// </summary>
        public string LoggedOnToken { get; private set; }
        /// <summary>
        /// Returns whether we are currently logged on or not and not
        /// taking autoconnect into account.
        /// </summary>
        public bool LoggedOn
        {
            get
            {
                // Reflects only the current state, which SetState, LogOffCommon and the end of a
                // successful LogOn change. AutoConnect plays no part here.
                return (m_state == aaServerState.LoggedOn);
            }
        }
        /// <summary>
        /// Whether or not using quoted identifiers
        /// </summary>
        public bool QuotedIdentifier
        {
            get
            {
                return m_bQuotedIdentifier;
            }
            set
            {
                // The flag is stored only when it changes; nothing else here reads it.
                if (value != m_bQuotedIdentifier)
                {
                    m_bQuotedIdentifier = value;

                }

            }
        }
        /// <summary>
        /// Returns list of databases on connected server
        /// </summary>
        public ArrayList Databases
        {
            get
            {
                // A new, empty list is returned on every call, so callers cannot change shared
                // state through it.
                ArrayList databases = new ArrayList();
                return databases;
            }
        }
        /// <summary>
        /// Version of schema in the database.  Old versions are insufficient to support new versions.
        /// If an old version is used, we flag it, log off immediately and alarm.  
        /// </summary>
        public string SchemaVersion
        {
            get
            {
                return "N/A";
            }
        }  // SchemaVersion 
        /// <summary>
        /// Machine name of actual server machine
        /// </summary>
        public string MachineName
        {
            get
            {
                return "N/A";
            }
        }  // MachineName 
        /// <summary>
        /// Returns the name of the server
        /// </summary>
        public string ServerName
        {
            get
            {
                return m_name;
            }
        }  // ServerName 
        /// <summary>
        /// Whether unique keys within tables are case sensitive or not
        /// </summary>
        public bool IsCaseSensitive
        {
            get
            {
                // Always true, independent of m_iServerIsCaseSensitive.
                return true;
            }
        }
        /// <summary>
        /// Version of running Historian Server
        /// </summary>
        public string SystemVersion
        {
            get
            {
                // The version uses commas. ServerVersion and
                // IsServerGreaterOrEqual10AndLowerThan10Pt5 replace them with dots before parsing.
                return "10,6,0,0";
            }
        }
        
        /// <summary>
        /// Returns the revision number of the running Historian Server.
        /// </summary>
        public string RevisionNumber
        {
            get
            {
                   // The result depends on which route the last LogOn took, because isOnPrem is
                   // only ever set there.
                   if (!isOnPrem)
                        return "Online Edition";
                    return "OnPremise Edition";
            }
        }  // RevisionNumber 
        /// <summary>
        /// Indicator whether server version detected is greated or equal to 9
        /// </summary>
        public bool IsVersion9OrHigher
        {
            get
            {
                // HTTP server is always greater than 9.x
                return true;
            }
        }
        /// <summary>
        /// Indicator whether server version detected is greater or equal to 10.2
        /// </summary>
        public bool IsVersion10Pt2OrHigher
        {
            get
            {
                // HTTP server is always greater than 10.2.x
                return true;
            }
        }
        /// <summary>
        /// Indicator database version patch level
        /// </summary>
        public System.Version ServerVersion
        {
            get
            {
                if(m_ServerVersion == null)
                {
                    m_ServerVersion = new System.Version(this.SystemVersion.Replace(",","."));
                }
                return m_ServerVersion;
            }
        }
        /// <summary>
        /// Interpolation type for integer tags
        /// </summary>
        public aaInterpolationType InterpolationTypeInteger
        {
            get
            {
                // Fixed values that do not depend on the server, unlike the per-tag
                // InterpolationType that GetInterpolationType reads from REST results.
                return aaInterpolationType.Stairstep;
            }
        }
       /// <summary>
        /// Interpolation type for real tags
        /// </summary>
        public aaInterpolationType InterpolationTypeReal
        {
            get
            {
                return aaInterpolationType.Linear;
            }
        }
        /// <summary>
        /// Return server patch level.
        /// </summary>
        public string PatchLevel
        {
            get
            {
                return "N/A";
            }
        }
        /// <summary>
        /// Return build number.
        /// </summary>
        public string Build
        {
            get
            {
                return "N/A";
            }
        }
        /// <summary>
        /// Server type
        /// </summary>
        public aaServerType ServerType
        {
            get
            {
                // ServerType picks the branch in LogOffCommon and the attribute set that CreateXml
                // writes. The XML constructor sets it from SERVER_TYPE.
                return m_ServerType;
            }
            set
            {
                m_ServerType = value;
            }
        }        
        
        /// <summary>
        /// Name of TimeZone from registry. Only value on server is used so this is
        /// here for informational purposes, and so that what is in the registry on the
        /// server can be compared to what the ODBC client says
        /// </summary>
        public string TimeZoneRegistryName
        {
            get
            {
                // A fixed name that the TimeZone property looks up in the server list's time-zone
                // table.
                return "Universal Coordinated Time";
            }
        }

        /// <summary>
        /// Offset of active time zone in minutes
        /// </summary>
        public int UTCOffset
        {
            get
            {
                // A fixed offset of zero. It is used when no time zone could be resolved:
                // BuildTimeRanges then builds a single range and FromUTC leaves times unchanged.
                return 0;
            }
        }
        /// <summary>
        /// Time zone
        /// </summary>
        public aaTimeZone TimeZone
        {
            get
            {
                // The time zone is resolved lazily, once per session. LogOffCommon clears the
                // cache, so the next read after any logon or logoff looks it up again.
                if (!m_timeZoneObtained)
                {
                    try
                    {
                        string timeZoneRegistryName = TimeZoneRegistryName;
                        // Uses the owning list's time-zone table when there is one, otherwise a
                        // new table.
                        aaTimeZoneList aTList = (m_serverList != null) ? m_serverList.TimeZones : new aaTimeZoneList();
                        m_timeZone = aTList.GetTimeZoneByRegistryName(timeZoneRegistryName);
                    }
                    catch (Exception e)
                    {
                        Logger.LogWarning("TimeZone: " + e.Message);
                    }
                    // The flag is set even when the lookup threw, so a failed lookup is not
                    // retried until the next LogOffCommon. Until then the property returns null
                    // and callers use their fixed-offset fallbacks.
                    m_timeZoneObtained = true;
                }
                return m_timeZone;
            }
        }
        /// <summary>
        /// Returns the current UTC time.
        /// </summary>
        public DateTime ServerTime
        {
            get
            {
                // Returns the local machine's UTC clock on every read; m_latestServerTime is not
                // consulted.
                return DateTime.UtcNow;
            }
        }
        /// <summary>
        /// Returns the authentication mode used for this server.
        /// </summary>
        public string AuthenticationMethod
        {
            get
            {
                // Cloud logons report a localized string; otherwise the fixed text for integrated
                // security is returned. The setter ignores its value.
                string authenticationMethod = "Integrated security";
                if (!isOnPrem)
                    return s_localizer.GetString(aaHistClientStringConstants.aaHttpServer_Security);

                return authenticationMethod;
            }
            set
            {
                
            }
        }
        /// <summary>
        /// Indicates how this HistClient is connected to a server. 
        /// </summary>
        public string AccessMethod
        {
            get
            {
                // Always the localized text for an HTTP connection.
                return s_localizer.GetString( aaHistClientStringConstants.aaServer_UsingHTTP);
            }
        }
        /// <summary>
        /// Whether automatic connection attempts should occur
        /// </summary>
        public bool AutoConnect
        {
            // LogOffCommon clears it for non-WWOSS servers. A successful LogOn and CheckForClosed
            // set it back to true. LogonObeyingAutoConnect tries a logon only while it is true.
            get;
            set;
        }
            /// <summary>
        /// The UNC path to the WWOSS file store.
        /// </summary>
        public string UNCPath
        {
            get
            {
                // LogOffCommon checks this path for WWOSS servers and chooses between the
                // LoggedOff and Error states. Null is ignored.
                return m_UNCPath;
            }
            set
            {
                if (value != null)
                {
                    m_UNCPath = value;

                }
            }
        }  // UNCPath 
        /// <summary>
        /// Property to check whether Calling this server is dual
        /// </summary>
        public bool IsDualModeEnabled
        {
            get
            {
                return m_bIsDualEnabled;
            }
            set
            {
                m_bIsDualEnabled = value;
            }
        }
        /// <summary>
        /// Get the connected server if plugin is using dual connection
        /// </summary>
        public string ConnectedServer
        {
            get
            {
                // Null before the first logon. LogOn and LogOnNoDBCheck clear it to empty, and it
                // becomes the server name only after a successful logon.
                return m_connectedServer;
            }
        }

        /// <summary>
        /// Test whether a connection with existing attributes can be satisfied.
        /// </summary>
        /// <param name="statusMessage">Any message to display on failure</param>
        /// <returns>true if connection successful</returns>
        public bool Test(out string statusMessage)
        {
            // Runs a full logon, including the cloud browser sign-in, and logs off again on
            // success. The logoff also stops reconnection and leaves the state LoggedOff. On
            // failure LogOn has already reported the Error state.
            if (LogOn(out statusMessage))
            {
                LogOff();
                return true;
            }
            
            return false;
        }
        /// <summary>
        /// Log on to server in the non interactive case. True is returned if already connected or an autoconnect was
        /// successful. And interactive login cannot occur in this case since it will break plugin design.
        /// </summary>
        /// <returns>True if log on successful, false otherwise or if AutoConnect is disabled</returns>
        public bool LogonObeyingAutoConnect()
        {
            // Checks run in order: the REST flag, an existing session, then AutoConnect and stored
            // credentials. Only after all of them does the private LogOn run, with the login
            // timeout and the database check on. Unlike the public LogOn, the dual-mode
            // bookkeeping is not reset first.
            if (this.RESTNotSupportedForAddin)
            {
                return false;
            }
            if (LoggedOn)
            {
                return true;
            }
            string ignored;

            // NOTE: Only if we have credentials do we try to autoconnect. Otherwise
            // we would behave as if login failed immediately and the plug-in would 
            // display a little box that says "User cancelled login".  This will be
            // problematic if we are only trying to reconnect because of a network
            // problem and we still have valid credentials.
            return (AutoConnect && m_bCredentialsSet && LogOn(out ignored, m_connectionTimeout,true));        
        }
        
        /// <summary>
        /// Login to server. If login fails due to invalid credentials then the user
        /// has an opportunity to specify new credentials in an interactive login
        /// session.
        /// </summary>
        /// <returns>True if login successful</returns>
        public bool LogOn(out string statusMessage)
        {
            // A caller-started logon clears the failover state left by an earlier attempt,
            // including the dual flag, the partner in use, the retry count and the connected
            // server, so the private LogOn starts counting retries from zero.
            m_bIsDualEnabled = false;
            m_PartnerForConnectedServer = string.Empty;
            m_iHistorianServerVersion = 0;
            m_primaryServerMachineName = string.Empty;
            m_iNumberOfRetries = 0;
            m_connectedServer = string.Empty;
            if (this.RESTNotSupportedForAddin)
            {
                statusMessage = "REST Connection not Supported.";
                return false;
            }
            return LogOn(out statusMessage, m_connectionTimeout, true);
        }
        /// <summary>
        /// Login to server. If login fails due to invalid credentials then the user
        /// has an opportunity to specify new credentials in an interactive login
        /// session.
        /// No database checks are done as part of this call.
        /// Currently used only by Plugins (Trend, Datasource and FB).
        /// </summary>
        ///<param name="statusMessage">This returns the status of the
        /// logon as a string </param>
        /// <returns>True if login successful</returns>
        public bool LogOnNoDBCheck(out string statusMessage)
        {
            // Same reset as LogOn, but false is passed as the database-check flag. The private
            // LogOn stores that flag in m_dbCheck, and later QuickLogon retries reuse it.
            m_bIsDualEnabled = false;
            m_PartnerForConnectedServer = string.Empty;
            m_iHistorianServerVersion = 0;
            m_primaryServerMachineName = string.Empty;
            m_iNumberOfRetries = 0;
            m_connectedServer = string.Empty;
            if (this.RESTNotSupportedForAddin)
            {
                statusMessage = "REST Connection not Supported.";
                return false;
            }
            return LogOn(out statusMessage, m_connectionTimeout, false);
        }

        /// <summary>
        /// Quick log on to server with minimal failure messages. 
        /// NOTE!!! Only for use in the Login method when we are already logging on.
        /// </summary>
        /// <returns>True if login successful</returns>
        public bool QuickLogon()
        {
            // Called by the failover branch of the private LogOn and by the reconnection timer. An
            // existing session counts as success without a network call.
            if (this.RESTNotSupportedForAddin)
            {
                // REST is not suported for Add_In Client
                return false;
            }
            string ignored;
            return LoggedOn || LogOn(out ignored, 1, m_dbCheck); // 1 sec only timeout so we don't wait.
        }

        [PermissionSet(SecurityAction.Demand, Name = "Execution")]
        private bool LogOn(out string statusMessage, int connectionTimeout, bool doDBCheck)
        {
            // The cursor is saved here and restored in the finally block, so the wait cursor is
            // cleared whether the logon succeeds, fails or returns early through a failover retry.
            Cursor oldCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            // Remembered for QuickLogon, which repeats the check setting of the logon that started
            // the retries.
            m_dbCheck = doDBCheck;
               // Connection was not successful with SSL proxy server.
              string sslfailed = "Connection was not successful with secured server " + ServerName;
               // Subset of exception we wish to replace with a custom exception
              string sslException = "The underlying connection was closed: An unexpected error occurred on a send";
            // Any earlier session is torn down first. That clears AutoConnect and the cached time
            // zone and reports LoggedOff, and then the Connecting state is reported with the
            // timeout in its message.
            LogOffCommon();
            SetState(aaServerState.Connecting, s_localizer.Format(aaHistClientStringConstants.aaServer_LoggingOnMessage,
                connectionTimeout));
            // The pattern comes from aaServerConstants and is compiled anew on every logon.
            string appPath = aaServerConstants.ONPREMISEURLPATTERN;
            Regex opRegEx = new Regex(appPath, RegexOptions.Compiled);

            try
            {
                // Both conditions must hold for the on-premise route. A base URL that matches the
                // pattern but contains ".com" still goes through the cloud sign-in.
                if (opRegEx.Match(this.BaseURLAddress).Success &&
                    !this.BaseURLAddress.Contains(".com"))
                {
                    // onpremise scenario. Onpremise dll will be available in the Application Server
                    isOnPrem = true;
                    // check if Onpremise Rest API is accessible.
                    GetOnpremiseProxy();
                    // A SystemParameters query filtered on HistorianPartner is run only as a
                    // reachability probe; its result is thrown away. If the service cannot be
                    // reached, it throws into the catch block and the logon fails or fails over.
                    var qry = this.GetRestProxy().SystemParameters;
                    qry.AddQueryOption("$filter", "Name eq 'HistorianPartner'").Execute();
                }
                else
                {
                    System.Threading.Thread.Sleep(100);

                    // Construct token url.
                    // Cloud token requires a specific token.
                    // we will use a hard coded 14 days token(which can be set via Client UI) for any web server requests also.
                    int durationInDays = this.TokenDurationInDays;
                    // Out-of-range durations fall back to 14 days. For example, 30 stays 30, while
                    // 0, -5, 366 or 400 all become 14.
                    if (durationInDays <= 0 || durationInDays >= 366)
                        durationInDays = 14;

                    // The token URL is appended unescaped as the returnUrl of the sign-in URL. A
                    // duration of 14 gives a base followed by /api/token?duration=14, which then
                    // sits after /Authentication/SignIn?returnUrl=.
                    string restTokenUrl = this.BaseURLAddress + "/api/token?duration=" +
                                          durationInDays.ToString(CultureInfo.InvariantCulture);
                    // Construct cloud authentication url
                    string sessionUrl = this.BaseURLAddress + "/Authentication/SignIn?returnUrl=" + restTokenUrl;
                    // SignOut url
                    string signOut = this.BaseURLAddress + "/Authentication/SignOut";

                    // Origin url
                    string origin = this.BaseURLAddress;

                    // Clearing the token first means a token from an earlier session cannot pass
                    // the check after the dialog. Here only the BrowserForm callback can set it
                    // again.
                    this.LoggedOnToken = string.Empty;
                    // The browser form gets the token, sign-out and origin URLs and reports the
                    // token back through the callback. It is shown modally, so LogOn blocks until
                    // the user finishes or closes the sign-in.
                    var browser = new BrowserForm(restTokenUrl, signOut, origin, (a) => { this.LoggedOnToken = a; })
                    {
                        FormBorderStyle = FormBorderStyle.FixedDialog,
                        Title = this.m_name,
                        HttpHeader = this.m_clientNameHttpHeader

                    };

                    // Start Browser/User interaction to login to the cloud.
                    browser.Browser.Navigate(sessionUrl, "", null, this.m_clientNameHttpHeader);
                    // Authentication process
                    browser.ShowDialog();

                    // An empty or whitespace token after the dialog closes, including when the
                    // user cancels, becomes a SecurityException and is handled by the common
                    // failure path.
                    if (string.IsNullOrWhiteSpace(this.LoggedOnToken))
                    {
                        throw new SecurityException("Logon attempt failed. Please login again.");
                    }
                    // decode the JWT and extract the Tenant ID
                    var tenantId = this.GetTenantId(this.LoggedOnToken);
                    // The tenant id is only checked to be non-empty and is not kept. GetNCHUrl
                    // then has to succeed before the logon counts as done.
                    if (string.IsNullOrEmpty(tenantId))
                        throw new SecurityException("Invalid TenantId");
                    // Get the URL for NCH server
                    this.GetNCHUrl();
                }
            

            }
            catch (Exception ex)
            {
                // Every failure, from the probe, the sign-in, the token or the settings lookup,
                // ends up here.
                Logger.LogTrace("LogOn: " + ex.Message);
                // With a partner configured, the object flags itself as dual and switched,
                // shortens the reconnect interval to 10 seconds and retries through QuickLogon.
                // The server list, not this method, changes which server is targeted.
                if (!String.IsNullOrEmpty(m_PartnerForPrimayServer)) // this means partner property is there
                {
                    // PRIMARY WAS UNABLE TO CONNECT, PARTNER IS DEFINED, 
                    // SO DO NOT CHANGE ANY VALUES IN THIS OBJECT, SERVER LIST WILL TAKE
                    // CARE OF CHANGING VALUES
                    m_PartnerForConnectedServer = m_PartnerForPrimayServer;
                    m_reconnectInterval = 10;
                    m_bIsDualEnabled = true;
                    m_bIsSwitched = true;
                    statusMessage = string.Empty;
                    // To Avoid running into a loop of recursively calling LogOn
                    if (m_iNumberOfRetries < 3) 
                    {
                        // The count is not reset inside the private LogOn, so nested attempts
                        // accumulate. The first failure raises it from 0 to 1 and calls
                        // QuickLogon, whose failures raise it to 2 and then 3. The next failure
                        // then takes the else branch and logs that both connections are lost, and
                        // the false result unwinds through every level.
                        m_iNumberOfRetries++;
                        Logger.LogTrace("Attempting reconnection for " + m_iNumberOfRetries);
                        if(!this.QuickLogon()) // if login failed
                        {
                            return false;
                        }
                        return true;
                    }
                    else
                    {
                        Logger.LogInfo(s_localizer.Format(aaHistClientStringConstants.aaBothConnectionsLost));
                    }
                }
                   // Specific case of an SSL failed connection, send a custom message.
                    if (ex.Message.Contains(sslException))
                    {
                        // The known send-failure text is matched as a substring and replaced with
                        // a message naming the server, for example "Connection was not successful
                        // with secured server Hist1".
                        statusMessage = sslfailed;
                    }
                    else
                    {
                       statusMessage = ex.Message;
                    }
                // Reports the Error state with the message, which also reaches the server list.
                SetState(aaServerState.Error, statusMessage);
                return false;
            }
            finally
            {
                // Runs before the success steps below, so they execute with the caller's cursor
                // restored.
                Cursor.Current = oldCursor;
            }

            // Connected
            statusMessage = s_localizer.Format(aaHistClientStringConstants.aaServer_LoggedOnMessage, MachineName, SystemVersion);
            // The message is built from MachineName and SystemVersion, which are fixed values
            // here, so it is the same for every successful HTTP logon.
            SetState(aaServerState.LoggedOn, statusMessage);
            // Turned back on because LogOffCommon cleared it at the start of this method.
            AutoConnect = true;
            // A successful logon stops any pending reconnection timer, including the one that may
            // have made this call.
            DisableReconnection();
            m_bIsDualEnabled = false;
            // The interval returns to 120 seconds even when the constructor read a different value
            // from the ini file, and it undoes the 10 seconds set during failover.
            m_reconnectInterval = 120;
            m_iNumberOfRetries = 0;
            // UpdateTagList passes this value to the server list, so it must be set before that
            // call.
            m_connectedServer = m_name;
            m_state = aaServerState.LoggedOn;
            // The tag list is refreshed only after the state is LoggedOn, so the server list sees
            // a connected server.
            this.UpdateTagList();
            return true;

        }

        /// <summary>
        /// Make an authenticated request, to the NCH authentication service, using the token issued by the VH authentication service 
        /// to get the user's tenantID
        /// </summary>
        /// <param name="rawToken"> A base64 string representing the JWT issued by the VH authentication service</param>
        /// <returns>A tenant ID</returns>
        public string GetTenantId(string rawToken)
        {
            // An empty string is returned when the payload decodes to null or its tenantid value
            // is null. LogOn treats that as an invalid tenant.
            string tenantId = string.Empty;
            try
            {
                // Signature verification is turned off.
                string jsonPayload = JsonWebToken.Decode(rawToken, string.Empty, false);

                // The payload is read as a string-to-object dictionary, so the tenantid value is
                // converted with ToString whatever its JSON type.
                var dictionaryJsonPayload =
                    JsonWebToken.JsonSerializer.Deserialize<Dictionary<string, object>>(jsonPayload);

                // The indexer needs the tenantid key to exist. A payload without it throws
                // KeyNotFoundException, which this method does not catch and which LogOn's catch
                // block receives.
                if (dictionaryJsonPayload != null && dictionaryJsonPayload["tenantid"] != null)
                    tenantId = dictionaryJsonPayload["tenantid"].ToString();
            }
            catch (SecurityTokenValidationException ex)
            {
                // Token validation failures are rethrown as SecurityException. The inner message
                // is appended directly after "Invalid token" with no separator.
                throw new SecurityException("Invalid token" + ex.Message);
            }


            return tenantId;
        }

        /// <summary>
        /// Builds the on-premise data service address from the base URL alone; nothing is checked
        /// here, and the probe in LogOn is what proves it can be reached.
        /// </summary>
        private void GetOnpremiseProxy()
        {
            // We presume that if the BaseURLAddress matches the on-premise pattern
            // then we are using an OnPremise Environment.
            string onpremisedataservice = this.BaseURLAddress + "/Historian/v2/";
            // A base URL X becomes X/Historian/v2/, with a trailing slash, which GetRestProxy uses
            // as the service root.
            this.RestProxyURL = onpremisedataservice;
        }

        private HttpWebRequest CreateWebRequest(string url)
        {
            // Plain web requests carry the same client-name header line as the cloud browser
            // session.
            HttpWebRequest request = WebRequest.Create(new Uri(url)) as HttpWebRequest;
            request.Headers.Add(m_clientNameHttpHeader);
            return request;
        }

        /// <summary>
        /// Get NCH url 
        /// </summary>
        private void GetNCHUrl()
        {
            // Asks the cloud settings endpoint for the named setting whose value is the REST
            // data-service URL. The request runs synchronously on the logon thread.
            string settingurl = this.BaseURLAddress + "/api/settings?name=WWO.NCHUrlV2";
            var request = CreateWebRequest(settingurl);
           
            using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
            {
                // HttpWebRequest.GetResponse throws WebException for error statuses, so the else
                // branch only sees non-error statuses other than 200.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    using (var settingsRslt = new StreamReader(response.GetResponseStream()))
                    {
                        Dictionary<string, string> keys = null;
                        JavaScriptSerializer deserializer = new JavaScriptSerializer();
                        // Lifts the serializer's default size limit, so a long settings response
                        // still deserializes.
                        deserializer.MaxJsonLength = int.MaxValue;

                        var resp = settingsRslt.ReadToEnd();

                        keys = deserializer.Deserialize<Dictionary<string, string>>(resp);

                        // Response
                        foreach (var kvp in keys)
                        {
                            // The key must be exactly "Value" under a culture-sensitive,
                            // case-sensitive comparison; a key such as "value" is skipped.
                            if(kvp.Key.Equals("Value",StringComparison.CurrentCulture))
                            {
                                this.RestProxyURL = kvp.Value.ToString();
                            }
                        }
                        // RestProxyURL is not cleared before the lookup, so a URL left from an
                        // earlier logon passes this check when the response has no Value key.
                        if(string.IsNullOrEmpty(this.RestProxyURL))
                        {
                            throw new SecurityException("Could not locate the Historian Server. Please contact cloud Administrator.");
                        }

                    }
                }
                else
                {
                    throw new SecurityException("Could not locate the Historian Server. Please contact cloud Administrator.");
                }
            }
        }
        private void CreateTemporaryHierarchicalTable()
        {
        }
        /// <summary>
        /// Check if the server version is 10.0.*.* or 10.1.*.* or 10.2.*.* by reading the
        /// SystemVersion property (Eg: 10.0.0.1) of the aaServer object
        /// </summary>
        private bool IsServerGreaterOrEqual10AndLowerThan10Pt5
        {
            get
            {
                bool isServerGreaterOrEqual10AndLowerThan10Pt5 = false;
                try
                {
                    string version = this.SystemVersion;
                    if (!String.IsNullOrWhiteSpace(version))
                    {
                        Version serverVersion = new Version(version.Replace(",", "."));
                        if (serverVersion >= new Version("10.0.0.0") && serverVersion < new Version("10.5.0.0"))
                        {
                            isServerGreaterOrEqual10AndLowerThan10Pt5 = true;
                        }
                        else
                        {
                            isServerGreaterOrEqual10AndLowerThan10Pt5 = false;
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.LogWarning("Failed to get the verion of the Historian. Error = " + e.ToString());
                }
                return isServerGreaterOrEqual10AndLowerThan10Pt5;
            }
        }

        private void UpdateTagList()
        {
            // Without an owning list nothing is refreshed. The connected server name passed on is
            // the one LogOn has just set.
            if (m_serverList != null)
            {
                // Always use the server (primary or partner) connected.
                m_serverList.UpdateTagList(this, m_connectedServer);
            }
        }
        /// <summary>
        /// Log off from server.
        /// </summary>
        public void LogOff()
        {
            // An explicit logoff also stops any reconnection timer, unlike CheckForClosed, which
            // logs off and then starts a new timer.
            LogOffandDisableReconnection();
        }
        /// <summary>
        /// Log off from server and stop reconnection attempts.
        /// </summary>
        private void LogOffandDisableReconnection()
        {
            LogOffCommon();
            DisableReconnection();
        }  // LogOffandDisableReconnection 
        /// <summary>
        /// Log off from server common functions.
        /// </summary>
        private void LogOffCommon()
        {
            //
            // In the case of WWSS modes - we are supporting only HTTP mode
            //
            if (m_ServerType == aaServerType.WWOSS)
            {
                //
                // For WWOSS type server we check to see whether the UNC Path is valid.
                // if not flags server as in error state.
                //
                bool bReturn = Directory.Exists(m_UNCPath);
                // m_state is assigned directly in this branch, so no change is reported to the
                // server list, and AutoConnect and the time-zone cache are left alone.
                if (bReturn)
                {
                    m_state = aaServerState.LoggedOff;
                }
                else
                {
                    m_state = aaServerState.Error;
                }
                
            }   //
            // In the case of Standard, Local and Remote servers
            //
            else
            {
                // The session reset runs under m_LogOnLogOffLock, with m_connectionLock taken
                // inside it for closing. Code that needs both locks should take them in that same
                // order.
                lock (m_LogOnLogOffLock)
                {
                    m_userKey = 0;
                    m_timeZoneObtained = false;
                    m_timeZone = null;
                    m_utcOffsetObtained = false;
                    // With AutoConnect off, LogonObeyingAutoConnect will not reconnect after this
                    // logoff until a successful LogOn or CheckForClosed turns it on again.
                    AutoConnect = false;
                    // Connections are closed only when both exist. Each one still open is closed,
                    // close errors are logged, and both references are then cleared.
                    if( m_connection != null && m_workerConnection != null)
                    {
                        try
                        {
                            lock (m_connectionLock)
                            {
                                if (ConnectionState.Closed != m_connection.State)
                                {
                                    m_connection.Close();
                                }
                                if (ConnectionState.Closed != m_workerConnection.State)
                                {
                                    m_workerConnection.Close();
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Logger.LogWarning("Error in logging off: " + e.ToString());
                        }
                        m_connection = null;
                        m_workerConnection = null;
                    }
                }
                // Reported outside the lock, so the server list's handler does not run while this
                // object's locks are held.
                SetState(aaServerState.LoggedOff, s_localizer.GetString(aaHistClientStringConstants.aaServer_LoggedOffMessage));
            }
        }  // LogOffCommon 

        /// Disable reconnection
        private void DisableReconnection()
        {
            // The timer is disposed and cleared under the reconnect lock, so
            // EnableServerReconnection can create a fresh one and a callback still running will
            // not re-arm it.
            lock (m_reconnectLock)
            {
                if (m_reconnectTimer != null)
                {
                    m_reconnectTimer.Dispose();
                    m_reconnectTimer = null;
                }
            }
        }
        /// <summary>
        /// Update databases and sites from server.  Does not update database state.
        /// </summary>
        public void Update()
        {
            // The owning list does the updating; without a list nothing happens.
            if (m_serverList != null)
            {
                m_serverList.Update(this);
            }
        }

        /// <summary>
        /// Create a readonly dataview using the connection for this server.
        /// It is meant to be fast and therefore does not use ShowPlanXml.
        /// </summary>
        /// <param name="commandText">A string representing the command
        /// to be executed.</param>
        /// <returns>The data view created using the connection for this
        /// server.</returns>
        public DataView CreateDataView(string commandText)
        {
            // Takes the connection lock so this query cannot interleave with the other lock-taking
            // helpers that use the same connection lock.
            lock (m_connectionLock)
            {
                return CreateDataViewNoLock(commandText);
            }
        }
        /// <summary>
        /// Create a readonly dataview using the channel for worker threads
        /// connection for this server.
        /// It is meant to be fast and therefore does not use ShowPlanXml.
        /// NOTE: This does not use a lock.
        /// </summary>
        /// <param name="commandText">A string representing the command
        /// to be executed.</param>
        /// <returns>The data view created using the worker connection for this
        /// server.</returns>
        public DataView CreateDataViewForWorker(string commandText)
        {
            // Does not take the connection lock; the worker path relies on its own connection.
            return CreateDataViewForWorkerOnConnection2(commandText);
        }

        /// <summary>
        /// Get alarm data.  The first set of arguments defines what alarms to return.
        /// Alarms are returned for all with an evTime between startTime and endTime.
        /// </summary>
        /// <param name="tags">ArrayList of tagNames</param>
        /// <param name="startTime">DateTime</param>
        /// <param name="endTime">DateTime</param>
        /// <returns>DataView of alarm info.  One row per alarm.</returns>
        [PermissionSet(SecurityAction.Demand, Name="Execution"),
        SecurityPermissionAttribute(SecurityAction.Assert, ControlThread = true)]
        public DataView GetAlarmsData(
            ArrayList tags,
            System.DateTime startTime,
            System.DateTime endTime)
        {
            // Returns a view of an empty table with no columns, whatever the arguments.
            DataTable data = new DataTable();
            return data.DefaultView;
        }

        /// <summary>
        /// Get process data.
        /// </summary>
        /// <param name="tags">ArrayList of tagNames</param>
        /// <param name="options">aaRetrievalOptions</param>
        /// <param name="startTime">DateTime</param>
        /// <param name="endTime">DateTime</param>
        /// <returns>DataView of process data</returns>
        [PermissionSet(SecurityAction.Demand, Name = "Execution"),
        SecurityPermissionAttribute(SecurityAction.Assert, ControlThread = true)]
        public DataView GetProcessData(
            ArrayList tags,
            aaRetrievalOptions options,
            System.DateTime startTime,
            System.DateTime endTime)
        {
            // Fix EO Defect 159 - Incorrect Trend plot
            // Trend plot was incorrect because the IAHTSPProc.exe
            // generated a query with date in the en-GB format (DD/MM/YYYY)
            // if the plugin was trying to trend a value with the time 00:00.
            // We set the time sepatator in the datetime format to a ':'
            // before the initial GetProcessData request. This is a one time
            // init.
            System.Threading.Thread currentThread = System.Threading.Thread.CurrentThread;
            // The thread culture is swapped for en-US with a colon time separator only when the
            // current separator differs. A culture using '.' is replaced, while one already using
            // ':' is kept. The saved culture is put back once the data has been built.
            System.Globalization.CultureInfo currentCulture = currentThread.CurrentCulture;
            System.Globalization.CultureInfo newCulture = new System.Globalization.CultureInfo("en-US");
            newCulture.DateTimeFormat.TimeSeparator = ":";
            if (currentCulture.DateTimeFormat.TimeSeparator !=
                newCulture.DateTimeFormat.TimeSeparator)
            {
                currentThread.CurrentCulture = newCulture;
            }

            if (!Equals(options, null))
            {
                var useThisStartTime = startTime;
                ArrayList movingAvgTagList = new ArrayList();
                // Besides the query text, this call returns through its out parameter the tags
                // that need moving averages computed on the client.
                var query = options.GetProcessDataQueryString(this, tags, startTime, endTime, out movingAvgTagList);

                // If a moving average is requested, we need the data before the requested start time
                // to ensure the first row has a valid moving average value. In this case, we use the 
                // MovingAvgStartTime instead of startTime for the query.
                if (options.MovingAverageValues > 0)
                {
                    useThisStartTime = options.MovingAvgStartTime;
                }

                // The REST data is fetched from the possibly earlier moving-average start up to
                // endTime, then wrapped in a view for the optional moving-average step.
                DataTable serverData = this.GetCloudProcessData(options, tags, useThisStartTime, endTime);
                DataView data = serverData.DefaultView;

                // Moving averages are computed on the retrieved view only when the options named
                // at least one tag for them.
                if (movingAvgTagList.Count > 0)
                {
                    // CALCULATE MOVING AVERAGES IN-HOUSE.
                    options.ComputeMovingAverages(data, movingAvgTagList);
                }
                // set he back to what it was since we just finished the 
                // processdata query
                currentThread.CurrentCulture = currentCulture;
                return data;
            }
            else
            {
                // invalid options so return nothing
                return null;
            }
        }
        
        /// <summary>
        /// Get Annotations
        /// </summary>
        /// <returns></returns>
        public DataView GetAnnotations(
            IEnumerable tags, 
            IEnumerable ignoredTags,
            DateTime startTime, 
            DateTime endTime,
            bool publicUser, 
            bool allUsers)
        {
            // Returns an empty view with the annotation columns and types callers bind to; the
            // arguments do not change the result.
            var result = new DataTable();
            result.Columns.Add("AnnotationKey", System.Type.GetType("System.Int32"));
            result.Columns.Add("UserKey", System.Type.GetType("System.Int32"));
            result.Columns.Add("UserName", System.Type.GetType("System.String"));
            result.Columns.Add("TagName", System.Type.GetType("System.String"));
            result.Columns.Add("DateCreated", System.Type.GetType("System.DateTime"));
            result.Columns.Add("Content", System.Type.GetType("System.String"));
            result.Columns.Add("DateTime", System.Type.GetType("System.DateTime"));
            result.Columns.Add("Value", System.Type.GetType("System.Double"));
            return result.DefaultView;
        }

        /// <summary>
        /// Add Annotation
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="startTime"></param>
        /// <param name="publicUser"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        public int AddAnnotation(aaTag tag, DateTime startTime, bool publicUser, string content)
        {
            // Just ignore request if there's no tag - the tag may have been deleted immediately
            // and that should not break anything in that case.
            if (Equals(tag, null))
            {
                // -1 signals that no annotation was created.
                return -1;
            }
           
                // Builds one T-SQL batch that runs the insert procedure and selects its return
                // value, which becomes the key. @UserKey=0 is added only for public annotations.
                // The content gets an N prefix for a Unicode literal, and the time is converted
                // from UTC to server time by FromUTC before formatting.
                int annotationKey =  this.ExecuteSingleIntValueCommand
                    ("DECLARE @res int EXEC @res=" + s_annotationInsertSP +
                     (publicUser ? " @UserKey=0, " : " ") +
                     "@TagName=" + aaSqlTools.SingleQuote(tag.Name) +
                     ", @Content=N" + aaSqlTools.SingleQuote(content) +
                     ", @DateTime=" + aaSqlTools.SingleQuote(aaSqlTools.DateTimeToString(FromUTC(startTime))) +
                     ", @Value=-10000 " +
                     "SELECT idReturned=@res"
                    );

                return annotationKey;
        }
        /// <summary>
        /// Update Annotation
        /// </summary>
        /// <param name="key"></param>
        /// <param name="tag"></param>
        /// <param name="when"></param>
        /// <param name="bPublic"></param>
        /// <param name="content"></param>
        public void UpdateAnnotation(int key, aaTag tag, DateTime when, bool bPublic, string content)
        {
            if (Equals(tag, null))
            {
                return;
            }
            // The batch matches the insert's form, with the key first and the public flag choosing
            // between ", @UserKey=0, " and a plain ", ".
            int rows = 0;
            rows = ExecuteNonQuery("EXEC " + s_annotationUpdateSP + " @AnnotationKey= " + key +
                (bPublic ? ", @UserKey=0, " : ", ") +
                "@TagName=" + aaSqlTools.SingleQuote(tag.Name) +
                ", @Content=N" + aaSqlTools.SingleQuote(content) +
                ", @DateTime=" + aaSqlTools.SingleQuote(aaSqlTools.DateTimeToString(FromUTC(when))) +
                ", @Value=-10000"
                );
            // Exactly one affected row counts as success. Zero or several rows throw with the
            // count in the message.
            if (1 != rows)
            {
                throw new System.ApplicationException(s_localizer.Format(aaHistClientStringConstants.aaServer_UnexpectedNumberOfRowsUpdated, rows));
            }
            return;
        }
        /// <summary>
        /// Delete an annotation.
        /// </summary>
        /// <param name="key">Key to identify annotation</param>
        public void RemoveAnnotation(int key)
        {
            int rows = 0;
            rows = ExecuteNonQuery("EXEC " + s_annotationDeleteSP + " @AnnotationKey= " + key);
            // Only zero rows counts as failure here; a delete that removes several rows is
            // accepted, unlike the exact count UpdateAnnotation requires.
            if (0 == rows)
            {
                throw new System.ApplicationException(s_localizer.Format(aaHistClientStringConstants.aaServer_UnexpectedNumberOfRowsDeleted, rows));
            }
            return;
        }

        
        /// <summary>
        /// Return available alarm limit contexts.
        /// </summary>
        /// <returns>DataView of alarm limit contexts with description
        /// </returns>
        public DataView GetAlarmLimitContexts()
        {
            // Runs through CreateDataView, so it takes the connection lock.
            return CreateDataView(
                "SELECT ContextKey, Description FROM Context"
                );
        }

        /// <summary>
        /// Get alarm limit data.  Tags are the tags for which limits are to be
        /// returned.  Return the limits for the specified alarm context. 
        /// </summary>
        /// <param name="tags">AnalogTag names</param>
        /// <param name="contextKey">Alarm limit context key</param>
        /// <returns>Alarm limit info.  One row per limit.</returns>
        public DataView GetAlarmLimits(
            ICollection tags,
            int contextKey
            )
        {
            // The tag list goes through aaSqlTools.ListTagNames into an IN clause. Only checked
            // limits of the given context are selected, with the context key appended as a number.
            return CreateDataView("SELECT l.TagName, ln.Name, l.Value, Unit, l.LimitType FROM Limit l JOIN LimitName ln ON l.LimitNameKey=ln.LimitNameKey " +
                "JOIN AnalogTag at ON at.TagName = l.TagName " +
                "JOIN EngineeringUnit eu ON at.EUKey = eu.EUKey " +
                "WHERE " + " l.TagName IN (" +
                aaSqlTools.ListTagNames(tags) +
                ") AND Checked = 1 AND ContextKey = " + contextKey
                );
        }

        /// <summary>
        /// Get details about a snapshot tag.
        /// </summary>
        /// <param name="eventTag">aaTag, the physical tag associate with the event</param>
        /// <param name="tagType">Type of logical snapshot tag</param>
        /// <returns></returns>
        public DataView GetSnapshotTags(
            aaTag eventTag,
            int tagType)
        {
            String sqlString = String.Empty;
            if (Equals(eventTag, null))
            {
                return null;
            }
            // IsVersion10Pt2OrHigher is always true here, so the query with the hierarchical-name
            // column is the one built. A null event tag returns null before any query is built.
            if (IsVersion10Pt2OrHigher)
            {
                sqlString =
               "SELECT Tag.TagName, " + 
               HierachicalNameQuery + ", Tag.Description " +
               "FROM Tag, SnapshotTag " +
               "WHERE EventTagName in (" + aaSqlTools.SingleQuote(eventTag.Name) + ") " +
               "AND Tag.TagName = SnapshotTag.TagName " +
               "AND Tag.TagType = " + tagType;
            }
            else
            {
                sqlString =
                "SELECT Tag.TagName, Tag.Description " +
                "FROM Tag, SnapshotTag " +
                "WHERE EventTagName in (" + aaSqlTools.SingleQuote(eventTag.Name) + ") " +
                "AND Tag.TagName = SnapshotTag.TagName " +
                "AND Tag.TagType = " + tagType;
            }
            return CreateDataView(sqlString);
        }        
        
        /// <summary>
        /// Query for machine names of all IOServers.
        /// </summary>
        public DataView GetIOServerComputers()
        {
            // The table is qualified as database..IOServer using the current Database value, as is
            // StorageNode in the next method.
            return CreateDataView(
                   "SELECT DISTINCT ComputerName FROM " + m_databaseName + "..IOServer"
                    );
        }

        /// <summary>
        /// Query for machine names of all StorageNodes.
        /// </summary>
        public DataView GetStorageNodeComputers()
        {
            return CreateDataView(
                   "SELECT DISTINCT ComputerName FROM " + m_databaseName + "..StorageNode"
                    );
        }

        /// <summary>
        /// By Server we really mean server machine.  The server machine's
        /// time changes as the auditTimeZoneChange tag changes.
        /// </summary>
        public void RefreshServerTime()
        {
            // The refresh runs only while logged on and under the connection lock. Exceptions are
            // swallowed, so callers never see a failure.
            lock (m_connectionLock)
            {
                if (this.LoggedOn)
                {
                    try
                    {
                        GetServerTimeFromServer();
                    }
                    catch (Exception)
                    {
                        // Exception reported at lower level
                    }
                }
            }
        }

        /// <summary>
        /// Count certain typs of tags.
        /// </summary>
        /// <param name="tags">Tags to use in the count.  If tags is null then all tags
        /// are used.
        /// </param>
        /// <returns>Row count</returns>
        public int[] CountTags(ICollection tags)
        {
            // Index 0 is the total, 1 analog, 2 discrete, 3 string, 4 is always 0, 5 event and 7
            // analog summary. Index 6 is never written and stays 0. The CASE expressions count
            // TagType codes 1, 2, 3, 5 and 7.
            int[] count = new int[8];
            System.Text.StringBuilder tagNames = new System.Text.StringBuilder();
            if (tags != null)
            {
                // if empty list of tags, count is zero
                if (tags.Count == 0)
                {
                    // A new int array is already zero, so an empty tag collection returns all
                    // zeros without a query. A null collection instead counts every tag, because
                    // no WHERE clause is added.
                    Array.Clear(count, 0, 6);
                    return count;
                }

                // Elements must be strings, since the loop variable is typed string. Two names A
                // and B produce an IN list of their single-quoted forms joined by a comma.
                foreach (string name in tags)
                {
                    if (tagNames.Length > 0)
                    {
                        tagNames.Append(',');
                    }
                    tagNames.Append(aaSqlTools.SingleQuote(name));
                }
            }
            DataView data = CreateDataView(
                "SELECT Total=COUNT(*), " +
                "Analogs=COUNT(CASE TagType WHEN 1 THEN 1 ELSE NULL END), " +
                "Discretes=COUNT(CASE TagType WHEN 2 THEN 1 ELSE NULL END), " +
                "Strings=COUNT(CASE TagType WHEN 3 THEN 1 ELSE NULL END), " +
                "Events=COUNT(CASE TagType WHEN 5 THEN 1 ELSE NULL END), " +
                "AnalogSummary=COUNT(CASE TagType WHEN 7 THEN 1 ELSE NULL END) " +
                "FROM Tag" +
                (tagNames.Length > 0 ? " WHERE TagName IN (" + tagNames + ")" : string.Empty)
                );
            // Reads the single aggregate row. Each count is unboxed straight to int.
            DataRowView row = data[0];
            count[0] = (int)row["Total"];
            count[1] = (int)row["Analogs"];
            count[2] = (int)row["Discretes"];
            count[3] = (int)row["Strings"];
            count[4] = 0;
            count[5] = (int)row["Events"];
            count[7] = (int)row["AnalogSummary"];
            return count;
        }

        /// <summary>
        /// Check to see if 1 minute summary data is available for the time range
        /// specified. At least 1 summary row should
        /// be available in the 'Full' table for
        /// startTime - endTime.
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="tagName"></param>
        /// <param name="summaryFrequency"></param>
        /// <returns>true if at least 1 summary row, otherwise false</returns>
        public bool SummaryDataAvailable(DateTime startTime, DateTime endTime, string tagName, int summaryFrequency)
        {
            // Returns false for an empty tag without querying.
            if (String.IsNullOrEmpty(tagName))
            {
                return false;
            }

            StringBuilder queryText = new StringBuilder();
            ArrayList timeRanges = null;
            StringBuilder tagNames = new StringBuilder();

            // BuildTimeRanges starts from a null list, so it always builds a new list that splits
            // the span at time-zone changes.
            tagNames.Append(aaSqlTools.SingleQuote(tagName));
            // Span time zones
            BuildTimeRanges(ref timeRanges, startTime, endTime);
            // Each range adds a TOP 1 select, and ranges are joined with UNION. Two ranges give
            // SELECT TOP 1 ... UNION SELECT TOP 1 .... A range includes its start and excludes its
            // end. Only periodic AVG summaries from DYN sources with the requested duration count.
            foreach (aaTimeZoneRange timeRange in timeRanges)
            {
               if (queryText.Length > 0)
                {
                    queryText.Append(" UNION ");
                }
                queryText.Append("SELECT TOP ").Append(1).Append(" ").
                        Append(aaSqlTools.UtcDateTimeColumn(timeRange.Offset, "DateTime", "SummaryDate")).
                        Append(", " +
                        "stl.TagName, " +
                        "Value" +
                        " FROM SummaryData sd " +
                        "JOIN SummaryHistory sh ON sd.LogKey=sh.LogKey " +
                        "JOIN SummaryOperation so " +
                        "ON sh.OperationKey=so.OperationKey " +
                        "JOIN SummaryTagList stl " +
                        "ON sd.SumVarKey=stl.SumVarKey " +
                        "WHERE SumDateCalcType='AVG' " +
                        "AND Frequency='Periodic' " +
                        "AND SourceType='DYN' " +
                        "AND SumDateDuration=" + summaryFrequency +
                        " AND stl.TagName IN (" + tagNames + ") AND SummaryDate>='" +
                        aaSqlTools.DateTimeToString(timeRange.Start) + "'" +
                        " AND SummaryDate<'" + aaSqlTools.DateTimeToString(timeRange.End) + "'"
                        );
            }

            // With no ranges there is nothing to ask, so the answer is false without a query.
            if (queryText.Length == 0)
            {
                return false;
            }

            DataView data = CreateDataView(queryText.ToString());

            // One row from any range is enough to report that summary data exists.
            if (!Equals(data, null) && data.Count > 0)
            {
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Test database connection. Mainly useful for testing a worker connection is still open
        /// </summary>
        /// <returns>Empty if connection okay, otherwise error message</returns>
        public string TestDatabase()
        {
            // Always empty, which callers read as the connection being fine.
            return string.Empty;
        }

        /// <summary>
        /// Create a cursor on worker thread connection.  CursorName assigned by SQL
        /// Server.
        /// </summary>
        /// <param name="sqlQuery">Query to be parsed and returned</param>
        /// <returns>Name of cursor</returns>
        public string CreateCursorNoLock(string sqlQuery)
        {
            // Returns an empty cursor name. The open, close and deallocate methods below do
            // nothing.
            return string.Empty;
        }  // CreateCursorNoLock

        /// <summary>
        /// Open cursor by name. Called after records retrieved once the first time.
        /// </summary>
        /// <param name="cursorName">Name of cursor</param>
        public void OpenCursorNoLock(string cursorName)
        {
        }  // OpenCursorNoLock

        /// <summary>
        /// Close cursor by name.  This keeps default resultset, not cursor scrollable
        /// resultset, around afterwards.
        /// </summary>
        /// <param name="cursorName">Name of cursor</param>
        public void CloseCursor(string cursorName)
        {
        }  // CloseCursor

        /// <summary>
        /// Deallocate cursor by name. Frees up resources for cursor.  Call
        /// OpenCursor to use again.
        /// </summary>
        /// <param name="cursorName">Name of cursor</param>
        public void DeallocateCursor(string cursorName)
        {
        }  // DeallocateCursor

        /// <summary>
        /// Create a readonly dataview using the connection for this
        /// server.  Content of view is a single int value.
        /// </summary>
        /// <param name="commandText">A string representing the command
        /// to be executed.</param>
        /// <returns>The data view created using the connection for this
        /// server.</returns>
        public int ExecuteSingleIntValueCommandNoLock(string commandText)
        {
            // The first column of the first row is unboxed to int. This variant takes no lock, so
            // callers that share the connection use ExecuteSingleIntValueCommand instead.
            DataView data = CreateDataViewNoLock(commandText);
            int id = (int)data[0][0];
            return id;
        }

        /// <summary>
        /// Given time zones for client machine, create TimeZoneRanges
        /// from a span from start to end.  Start and end are used without
        /// converting to UTC.  If timeZones is null, the global time 
        /// zone for server is used.
        /// </summary>
        /// <param name="timeRanges">A list of aaTimeZoneRanges</param>
        /// <param name="startTime"> The start time of the timeZone range.</param>
        /// <param name="endTime">The end time of the timeZone Range</param>
        public void BuildTimeRanges(ref ArrayList timeRanges, DateTime startTime, DateTime endTime)
        {
            // The list spans the time zone changes.
            if (null == timeRanges)
            {
                // Ranges are built only when the caller passes null; a list the caller supplies is
                // left as it is. A resolved time zone splits the span at its changes. Without one,
                // a single range at UTCOffset 0 covers the whole span.
                aaTimeZone timeZone = TimeZone;
                if (timeZone != null)
                {
                    timeRanges = timeZone.ConvertToRanges(startTime, endTime);
                }
                else
                {
                    timeRanges = new ArrayList();
                    timeRanges.Add(new aaTimeZoneRange(UTCOffset, startTime, endTime));
                }
            }
        }

        /// <summary>
        /// Create a DataView from a query string without locking.
        /// </summary>
        /// <param name="commandText"></param>
        /// <returns>DataView</returns>
        [PermissionSet(SecurityAction.Demand, Name = "Execution")]
        public DataView CreateDataViewNoLock(string commandText)
        {
            // Returns a new, empty view whatever the command text.
            return new DataView();
        }  // CreateDataViewNoLock

                [PermissionSet(SecurityAction.Demand, Name = "Execution")]
        public DataView CreateDataViewForWorkerOnConnection2(string commandText)
        {    
            return new DataView();
        }


        /// <summary>
        /// Connection lock object.  
        /// </summary>
        public object ConnectionLock
        {
            get
            {
                // Exposes the same lock the query helpers take, so outside callers can group
                // several NoLock calls into one locked block.
                return m_connectionLock;
            }
        }

        /// <summary>
        /// Not valid at this time since the return is an object that cannot be generalized.
        /// </summary>
        /// <returns>Objects affected</returns>
        /// <param name="commandText"></param>
        public int ExecuteNonQuery(string commandText)
        {
            // Takes the connection lock around the NoLock variant, as CreateDataView does for
            // reads.
            lock (m_connectionLock)
            {
                return ExecuteNonQueryNoLock(commandText);
            }
        }  // ExecuteNonQuery        
        /// <summary>
        /// This path is the server WSS file. 
        /// </summary>
        public string RestrictedPath
        {
            get
            {
                return m_StartPathWhenRestricted;
            }
            set
            {
                // Only the empty string is ignored. Null passes this check and is stored.
                if (value != string.Empty)
                {
                    m_StartPathWhenRestricted = value;
                }
            }  // set 
        }
        /// <summary>
        /// Indicates whether this particular server is restricted to user.
        /// </summary>
        public bool RestrictedMode
        {
            get
            {
                return m_bRestrictedMode;
            }
            set
            {
                m_bRestrictedMode = value;
            }
        }        

        /// <summary>
        /// Indicates whether the Restricted Group indicated in the WSS was found otr not.The
        /// plugins can then do any needed housekeeping.
        /// </summary>
        public bool RestrGroupFound
        {
            get
            {
                return m_bGroupFound;
            }
            set
            {
                m_bGroupFound = value;
            }
        }

        /// <summary>
        /// Does not report any state change for HTTP servers.
        /// </summary>
        public void TriggerStateNotification()
        {
        }
        /// <summary>
        /// Set the server list that this server is a member of. This is set at construction time but sometimes 
        /// it is useful to query that information.
        /// </summary>
        /// <param name="serverList">A reference to a server list</param>
        public void SetServerList(IServersInterface serverList)
        {
            // The cast requires the concrete aaServers type and throws InvalidCastException for
            // anything else, while null is stored as is. The stored list receives state reports,
            // user notifications, tag-list and update requests, and time zones.
            m_serverList = (aaServers)serverList;
        }
        /// <summary>
        /// Creates the XML to save the system state
        /// </summary>
        /// <param name="doc">Xml document being written</param>
        /// <param name="element">Server element</param>
        public void CreateXml(XmlDocument doc, XmlElement element)
        {
            // The attributes and the partner child match what the XML constructor reads, so saving
            // and reloading keeps the same settings, apart from values the setters already ignore.
            aaXmlTools xml = new aaXmlTools(doc, element);
            xml.AddNewAttribute("NAME", m_name);
            // PERSIST_PRIMARY is written only with a partner. A server without one reloads with
            // m_bIsPrimaryPersist false, because the constructor needs the exact text TRUE.
            if(!String.IsNullOrEmpty(m_PartnerForPrimayServer))
            {
                Logger.LogTrace("Saving Partner :"+m_PartnerForPrimayServer+ " to Primary : "+ m_name);
                XmlElement partnerNode = xml.AddChild("partner");
                partnerNode.SetAttribute("NAME", m_PartnerForPrimayServer);
                xml.AddNewAttribute("PERSIST_PRIMARY", m_bIsPrimaryPersist ? "TRUE" : "FALSE");
            }
            // The inverse of the constructor's SERVER_TYPE switch. Any type not listed keeps the
            // Http code 1.
            int serverType = 1; // standard
            switch (m_ServerType)
            {
                case aaServerType.Local:
                    {
                        serverType = 0;
                        break;
                    }
                case aaServerType.Http:
                    {
                        serverType = 1;
                        break;
                    }
                case aaServerType.Remote:
                    {
                        serverType = 2;
                        break;
                    }
                case aaServerType.WWOSS:
                    {
                        serverType = 3;
                        break;
                    }
            }
            xml.AddNewAttribute("SERVER_TYPE", serverType);
            if (ServerType == aaServerType.WWOSS )
            {
                // Save off values for WWOSS
                xml.AddNewAttribute("UNC_PATH",m_UNCPath);
            }
            else
            {
                // Save off values for standard, remote and local servers.

                xml.AddNewAttribute("TRUSTED_CONNECTION", m_trustedConnection);
                xml.AddNewAttribute("LOGIN_ID", m_username);
                xml.AddNewAttribute("RETAIN_PASSWORD", m_retainPassword);
                // The password is written only while it is retained. On reload, a missing PASSWORD
                // gives an empty password.
                if (m_retainPassword)
                {
                    xml.AddNewPasswordAttribute("PASSWORD", m_password, true);
                }
                xml.AddNewAttribute("CONNECTION_TIMEOUT", m_connectionTimeout);
                xml.AddNewAttribute("QUERY_TIMEOUT", m_queryTimeout);
                xml.AddNewAttribute("DOMAIN", m_domain);
                // Always written as true, matching the UseHttp getter, whatever was read.
                xml.AddNewAttribute("USE_HTTP", true);
                xml.AddNewAttribute("VIRTUAL_DIRECTORY_NAME", m_virtualDirectoryName);
                xml.AddNewAttribute("BASEURLADDRESS", m_baseAddress);
            }  // standard, remote and local servers.

        }

        /// <summary>
        /// Read only by the cloud route of LogOn, which replaces values of 0 or less, or 366 and
        /// above, with 14.
        /// </summary>
        public int TokenDurationInDays
        {
            get; set;
        }
        /// <summary>
        /// Get count of tags using a group as a base and a filter for the rest.
        /// </summary>
        /// <param name="group">The base group</param>
        /// <param name="filter">The specified filter. Part of the filtering from intouch
        /// is done by JSDK and part of it
        /// is probably done by the plugin. So this does only part of the filtering.</param>
        /// <returns>The count of tags that matched under this base group and satisfied
        /// the filter conditions.</returns>
        public int GetTagCount(IGroup group, aaFilter filter)
        {
            // Zero is returned when the query fails. Only DataServiceQueryException is caught, and
            // a 503 response also moves the server to the Error state.
            int totaltagscount = 0;
            try
            {
                aaNCHRestClient.v2.Container proxy = this.GetRestProxy();
                IQueryable<Tag> qry = proxy.Tags;
                qry = this.ApplyTagFilter(group, filter, qry, proxy);
                // The count comes from downloading every matching tag and measuring the resulting
                // array, so the cost grows with the number of matches.
                totaltagscount = qry.AsEnumerable().ToArray().Length;                
              }
            catch (DataServiceQueryException ex)
            {
                
                Logger.LogError(String.Format("HttpServer:GetTagCount, REST API '{0}' is failed. {1}", ex.Response.Query.RequestUri, ex.Message));
                // Other HTTP failures are only logged and leave the state unchanged.
                if (ex.Response.StatusCode == 503)
                {
                    SetState(aaServerState.Error, ex.Message);
                }
                    
            }
          
            return totaltagscount;
        }

        /// <summary>
        /// Get a named tag.
        /// </summary>
        /// <param name="tagName"></param>
        /// <returns>DataView</returns>
        /// <remarks> When this is specified in the LOI format 
        /// the tagcount will return 2 because we also look at the address
        /// and brokenname00 attributes. There is no gurantee that
        /// this is an error because the user may have provided a valid
        /// name that starts with brokenName00 which will also call this method
        /// twice.</remarks>
        public DataView GetTag(string tagName)
        {
            // The table is created before the query, so a failed query still returns an empty view
            // with the full tag schema.
            var tags = CreateTagTable();
            try
            {
                aaNCHRestClient.v2.Container proxy = this.GetRestProxy();

                //No need to filter with Source=Historian as FQN is 2 parts
                var qry = proxy.Tags.Where(t => t.FQN == aaHttpServer.EncodeKeyValue(tagName));
                
                // The FQN is compared with the tag name after EncodeKeyValue, and a row is added
                // for every tag the service returns.
                foreach (var tag in qry)
                {
                    PopulateTagRow(tags, tag, m_baseAddress);                    
                }
            }
            catch (DataServiceQueryException ex)
            {
                Logger.LogError(String.Format("HttpServer:GetTag, REST API '{0}' is failed. {1}", ex.Response.Query.RequestUri, ex.Message));
                if (ex.Response.StatusCode == 503)
                {
                    SetState(aaServerState.Error, ex.Message);
                }
                    
            }
            return tags.DefaultView;
        }
        /// <summary>
        /// Get tags under a particular group that match a filter
        /// </summary>
        /// <param name="group">The group whose tags we want to find.</param>
        /// <param name="filter">The filter criterion.</param>
        /// <param name="top">Number of tags to retrieve given a filter.</param>
        /// <param name="skip">Number of tags to skip before retrieving.</param>
        /// <returns>The matching tags. This does not return a cloned view.</returns>
        public DataView GetTags(IGroup group, aaFilter filter, int top = 20, int skip = 0)
        {
            // The proxy is built outside the try block, so a missing REST URL fails the call
            // instead of returning an empty view.
            var proxy = this.GetRestProxy();
            var tags = CreateTagTable();

            try
            {
                IQueryable<Tag> qry = proxy.Tags;
                qry = this.ApplyTagFilter(group, filter, qry,  proxy);
                // Only Descending adds an ordering; otherwise rows arrive in the service's own
                // order.
                if (filter.Direction == aaSortDirection.Descending)
                    qry = qry.OrderByDescending(t => t.FQN);

                // Skip runs before Take, so top 20 with skip 40 returns matches 41 to 60. A top of
                // 0 or less returns every remaining match.
                if (skip > 0)
                    qry = qry.Skip(skip);
                if (top > 0)
                    qry = qry.Take(top);
               
                foreach (var tag in qry)
                {
                    PopulateTagRow(tags, tag, m_baseAddress);
                   
                }
            }

            catch (DataServiceQueryException ex)
            {
                Logger.LogError(String.Format("HttpServer:GetTags, REST API '{0}' is failed. {1}", ex.Response.Query.RequestUri, ex.Message));
                if (ex.Response.StatusCode == 503)
                    SetState(aaServerState.Error, ex.Message);
            }
            return tags.DefaultView;
        }

        /// <summary>
        /// Create a readonly dataview using the connection for this
        /// server.  View will have just a single string value.
        /// </summary>
        /// <param name="commandText">A string representing the command
        /// to be executed.</param>
        /// <returns>The string value.</returns>
        internal string ExecuteSingleStringValueCommand(string commandText)
        {
            // Runs under the connection lock. No rows gives an empty string; otherwise the first
            // cell is cast to string.
            lock (m_connectionLock)
            {
                DataView data = CreateDataViewNoLock(commandText);
                if (data.Count > 0)
                {
                    return (string)data[0][0];
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Create a readonly dataview using the connection for this
        /// server.  View will have just a single string value.
        /// </summary>
        /// <param name="commandText">A string representing the command
        /// to be executed.</param>
        /// <param name="ignoreZeroRowCountException">If true, no exception when 0 rows returned.</param>
        /// <returns>The string value.</returns>
        internal string ExecuteSingleStringValueCommand(string commandText, bool ignoreZeroRowCountException)
        {
            // This overload also treats a null view as no rows and returns an empty string.
            lock (m_connectionLock)
            {           
                DataView data = CreateDataViewNoLock(commandText, ignoreZeroRowCountException);
                if (data != null && data.Count > 0)
                {
                    return (string)data[0][0];
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Create a readonly dataview using the connection for this
        /// server.  Content of view is a single int value.
        /// </summary>
        /// <param name="commandText">A string representing the command
        /// to be executed.</param>
        /// <returns>The data view created using the connection for this
        /// server.</returns>
        internal int ExecuteSingleIntValueCommand(string commandText)
        {
            lock (m_connectionLock)
            {
                return ExecuteSingleIntValueCommandNoLock(commandText);
            }
        }
        /// <summary>
        /// Appends a list of child groups to an input group list. If no group ID indicated
        /// it looks up all the namespaces. 
        /// </summary>
        /// <param name="groups">Input list of groups to which to append</param>
        /// <param name="groupID">Group ID if any whose children we want to add</param>
        internal void AppendGroups(List<IGroup> groups, string groupID = null)
        {
            // When GetNameSpaceGroups returns null, nothing is appended; that happens on the cloud
            // route and on a failed query.
            var nsList = GetNameSpaceGroups(groupID);
            if (nsList != null)
                groups.AddRange(nsList);

        }

        /// <summary>
        /// This function reads HistClient.ini to find what the timeout value
        /// should be for reconnection
        /// </summary>
        /// <returns>The default value of 120 seconds if ini file isn't there or a new value</returns>
        static private int ReadReconnectIntervalFromWinIni()
        {
            // Reads RECONNECTION_INTERVAL_SECS from the HistClient section of the Windows profile,
            // with a default of "120" and a 6-character buffer, which is enough for the four-digit
            // maximum.
            StringBuilder sValue = new StringBuilder(6);
            uint iRetVal = NativeMethods.GetProfileString("HistClient", "RECONNECTION_INTERVAL_SECS", "120", sValue, (uint)sValue.Capacity);

            // A return of 0 means nothing was copied, and the method then falls through to the
            // 120-second default.
            if (iRetVal >= 1)
            {
                int iValueRead;
                string sStringsValue = sValue.ToString();
                if (Int32.TryParse(sStringsValue, out iValueRead))
                {
                    // Accepted values run from 1 to 9999. "300" gives 300, while "0" or "12000"
                    // parse but fall back to 120 with only a trace message. Text that does not
                    // parse, such as "abc", also logs a warning first.
                    if (iValueRead >= 1 && iValueRead <= 9999)
                    {
                        Logger.LogTrace(String.Format(CultureInfo.CurrentCulture,"RECONNECTION_INTERVAL_SECS value is set to {0} seconds", iValueRead));
                        return iValueRead;
                    }
                }
                else
                {
                    Logger.LogWarning(String.Format(CultureInfo.CurrentCulture,"RECONNECTION_INTERVAL_SECS value specified is {0}. It could not be read due to format error", sStringsValue));
                }
            }
            Logger.LogTrace(String.Format(CultureInfo.CurrentCulture,"RECONNECTION_INTERVAL_SECS value is defaulting to {0} seconds", 120));
            return 120;
        }

        DateTime FromUTC(DateTime utc)
        {
            aaTimeZone timeZone = this.TimeZone;
            // Without a time zone, UTCOffset is added, and since it is 0 the UTC time comes back
            // unchanged.
            if (timeZone != null)
            {
                return timeZone.FromUtc(utc);
            }
            // Fallback 
            return utc.AddMinutes(this.UTCOffset);
           
        }

        #endregion


        #region Private methods
        void SetState(aaServerState state, string message)
        {
            // The state is stored before the report, so handlers that read State see the new
            // value.
            m_state = state;
            // Copying the list to a local means a concurrent Dispose that clears m_serverList
            // cannot change it between the null check and the call.
            IServersInterface tL = m_serverList;
            if (tL != null)
            {
                tL.ReportServerStateChange(this, state, System.DateTime.Now, message);
            }
        }


        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
        [PermissionSet(SecurityAction.Demand, Name="Execution")]
        private DataView GetDataWithNoLock(string commandText)
        {
            // Refuses to run unless the main SQL connection exists and is open, and names the
            // command in the error.
            if (m_connection == null || ConnectionState.Open != m_connection.State)
            {
                throw new System.ApplicationException(s_localizer.Format(aaHistClientStringConstants.aaServer_ServerMustBeLoggedOnFirst,commandText));
            }

            using (var command = new SqlDataAdapter(commandText, m_connection))
            {
                permSetUnrestriced.Assert();
                try
                {
                    // With AcceptChangesDuringFill off, filled rows keep the Added row state.
                    // BeginLoadData and EndLoadData suspend constraints and index upkeep during
                    // the fill.
                    command.AcceptChangesDuringFill = false;
                    command.SelectCommand.CommandTimeout = QueryTimeout;
                    DataTable data = new DataTable();
                    data.BeginLoadData();
                    command.Fill(data);
                    data.EndLoadData();

                    return data.DefaultView;

                }
                catch (Exception e)
                {
                    Logger.LogWarning("CreateDataViewNoLock: Exception occurred while creating dataview for command = " +
                        commandText + "/n Error = " + e.ToString());
                    // CheckForClosed runs on a separate task, so the logoff and reconnection
                    // scheduling do not happen inside the caller's lock. The exception is then
                    // rethrown to the caller.
                    Task.Factory.StartNew(() => CheckForClosed());
                    throw e;
                }
                finally
                {
                    SqlClientPermission.RevertAssert();
                }
            }
        }

        [PermissionSet(SecurityAction.Demand, Name="Execution")]
        private DataView CreateDataViewNoLock(string commandText, bool ignoreZeroRowCountException)
        {
            return new DataView();
        }  // CreateDataViewNoLock


        [PermissionSet(SecurityAction.Demand, Name = "Execution")]
        internal int ExecuteNonQueryNoLock(string commandText)
        {
            int rows = 0;
            // The unrestricted SqlClient permission is asserted for this call and reverted in the
            // finally block. Any exception first triggers CheckForClosed and is then rethrown.
            permSetUnrestriced.Assert();
            try
            {            
                return rows;
            }
            catch (Exception e)
            {
                CheckForClosed();
                throw e;
            }
            finally
            {
                SqlClientPermission.RevertAssert();
            }
        }       

        /// <summary>
        /// Check for empty query used to keep connection open.  A closed connection is
        /// resolved by loggin off, which resets all status.
        /// </summary>
        private void CheckForClosed()
        {
            // Not all exceptions cause all connections to close. We are using 
            // failed exceptions to detect closed connections. A better way
            // to do this would be to listen for connectivity loss events from 
            // the registered channel.
            if (this.LoggedOn &&
                ConnectionState.Open != m_connection.State)
            {
                // In dual mode the log names the server actually connected, not this object's own
                // name.
                string serverName = this.Name;

                if (m_bIsDualEnabled)
                {
                    serverName = m_connectedServer;
                }
                Logger.LogInfo("Logging off " + serverName + " because connection closed");
                this.LogOff();
                // AutoConnect is set again after LogOff because LogOffCommon cleared it. LogOff
                // has already removed any old timer, so the Enable call that follows always
                // creates a new one.
                this.AutoConnect = true;

                // When a connection is lost we don't want the AA server to constantly try to reconnect
                // We want to give the connection a little time for SQL server to get rebooted
                this.EnableServerReconnection();
            }
        }  // CheckForClosed

        private void CheckForWorkerConnection()
        {
            // The same sequence as CheckForClosed, triggered by the worker connection instead of
            // the main one.
            if (this.LoggedOn &&
                ConnectionState.Open != m_workerConnection.State)
            {
                string serverName = this.Name;

                if (m_bIsDualEnabled)
                {
                    serverName = m_connectedServer;
                }
                Logger.LogInfo("Logging off " + serverName + " because connection closed");
                this.LogOff();
                this.AutoConnect = true;

                // When a connection is lost we don't want the AA server to constantly try to reconnect
                // We want to give the connection a little time for SQL server to get rebooted
                this.EnableServerReconnection();
            }
        }  // CheckForWorkerConnection     
        /// <summary>
        /// Enable reconnection
        /// </summary> 
        private void EnableServerReconnection()
        {
            // The timer is created at most once while one exists. A second loss only logs a trace
            // message and does not restart the countdown.
            lock (m_reconnectLock)
            {
                string serverName = this.Name;
                if (m_bIsDualEnabled)
                {
                    serverName = m_connectedServer;
                }

                // The timer fires once, after the interval in milliseconds, because its period is
                // 0. 120 seconds gives 120000 ms, and the 10 seconds set during failover gives
                // 10000 ms. AttemptReconnection re-arms it after each failure.
                if (m_reconnectTimer == null)
                {                    
                    TimerCallback timerDeleg = new TimerCallback(AttemptReconnection);
                    // The log gives the interval in force when the timer was created.
                    m_reconnectTimer = new System.Threading.Timer(timerDeleg, null, m_reconnectInterval * 1000, 0);
                    Logger.LogInfo("Connection to Server " + serverName + 
                        " is lost. Reconnections will be attempted every " + 
                        m_reconnectInterval + " seconds.");
                }
                else
                {
                    Logger.LogTrace("Connection to Server " + serverName + " is lost. But there is already a reconnect logic in place.");
                }
            }
        }

        /// <summary>
        /// This will check if reconnection is possible. Logs the description of
        /// reconnection on the following condtions ().
        ///      1st store (PRIMARY CONNECTION lost. Trying recconection LOGIC START)
        ///     2nd store (PARTNER CONNECTION lost. Trying reconnection LOGIC START)
        ///     3rd store (BOTH CONNECTION lost. All Connection failed)        
        /// </summary>
        /// <param name="data"></param>
        private void AttemptReconnection(object data)
        {
            // Runs on a thread-pool timer thread. In dual mode it logs which side was lost and
            // records whether it is switched. Otherwise it logs a plain reconnection attempt.
            if (this.m_bIsDualEnabled && !String.IsNullOrEmpty(this.m_PartnerForConnectedServer))
            {
                // CASE 1: CHECK IF PRIMARY CONNECTION IS LOST
                if (!String.Equals(this.Name, this.m_PartnerForConnectedServer))
                {
                    Logger.LogInfo(s_localizer.Format(aaHistClientStringConstants.aaPrimaryConnectionLost, this.Name, this.m_PartnerForConnectedServer));
                    this.m_bIsSwitched = true;
                }
                // CASE 2: CHECK IF PARTNER CONNECTION IS LOST
                else
                {
                    Logger.LogInfo(s_localizer.Format(aaHistClientStringConstants.aaPartnerConnectionLost, this.Name, this.m_PartnerForPrimayServer));
                    this.m_bIsSwitched = false;
                }
                // Past three attempts the both-lost message is logged, but reconnection still
                // continues.
                m_iNumberOfRetries++;
                if (m_iNumberOfRetries > 3) // CASE 3: CHECK IF PRIMARY AND PARTNER BOTH ARE DOWN
                {
                    Logger.LogInfo(s_localizer.Format(aaHistClientStringConstants.aaBothConnectionsLost));
                }
            }
            else
            {
                string nameOfServer = string.Empty;
                try
                {
                    // Since we are reconnecting we don't want to do exception handling here.
                    nameOfServer = this.ServerName;
                }
                catch
                {
                    // Nothing to worry as this is just for logging message
                }

                Logger.LogInfo("Connection to Server '" + nameOfServer + 
                    "' was lost. Attempting reconnection.");
            }

            // QuickLogon tries once with a one-second limit. On success, LogOn's
            // DisableReconnection has already disposed this timer.
            if (!QuickLogon())
            {
                lock (m_reconnectLock)
                {
                    // The timer is re-armed only if it still exists. A LogOff or successful logon
                    // in the meantime clears it, which ends the retry chain.
                    if (m_reconnectTimer != null)
                    {
                        // Free up thread resources
                        // Callback will re-enable the timer to retry the connection
                        // i.e. this is a retrigger-able one time callback
                        m_reconnectTimer.Change(m_reconnectInterval * 1000, 0);
                    }
                }
            }          
            else
            {
                // MachineName is the fixed N/A value, so the log line does not name the server.
                Logger.LogTrace("Connection to Server " + this.MachineName + " succeeded. Attempt to connect will stop.");
            }
        }
        /// <summary>
        /// Get a system parameter by name
        /// </summary>
        /// <param name="name">System parameter name</param>
        private string GetSystemParameter(string name)
        {
            // Always returns an empty string whatever name is asked for.
            string returnString = String.Empty;
            return returnString;
        }  // GetSystemParameter

        private void GetServerTimeFromServer()
        {
            // UTC
            var dt = DateTime.UtcNow;
            // The recorded time comes from the local UTC clock, together with the tick count at
            // that moment.
            m_tickCountOfLastServerTime = Environment.TickCount;
            m_latestServerTime = dt;
        }
        /// <summary>
        /// Report an error to user.
        /// </summary>
        private int NotifyUser(aaUserNotification notification, string message, ref object data)
        {
            // Returns -1 when there is no server list, 1 when the list's NotifyUser returns false
            // and 0 when it returns true.
            IServersInterface tL = m_serverList;
            if (tL != null)
            {
                if (!tL.NotifyUser(this, notification, message, ref data))
                {
                    return 1;
                }
            }
            else
            {
                return -1;
            }
            return 0;
        }

        [ComRegisterFunction]
        static void ComRegister(System.Type t)
        {
            // Runs when the assembly is registered for COM and hands the type to the shared
            // registration helper with false.
            aaCOMInterop.ComRegister(t, false);
        }

        [ComUnregisterFunction]
        static void ComUnregister(System.Type t)
        {
            aaCOMInterop.ComUnregister(t);
        }

        private aaNCHRestClient.v2.Container GetRestProxy()
        {
            // A new container is built on every call from the current RestProxyURL, so a URL
            // changed by a later logon takes effect on the next query.
            aaNCHRestClient.v2.Container proxy = new Container(new Uri(this.RestProxyURL));
            // isOnPrem decides the authentication: default Windows credentials for the on-premise
            // route, or request headers for the cloud route.
            if (this.isOnPrem)
            {
                // The user's own logon for the server's integrated (Negotiate) sign-in; Mono refuses
                // default credentials in a CredentialCache entry, so they are handed on as they are.
                proxy.Credentials = CredentialCache.DefaultCredentials;
            }
            else
            {
                // The handler reads LoggedOnToken when each request is sent, not when the proxy is
                // built, so a later sign-in's token reaches requests made afterwards. It also sets
                // a fixed User-Agent and the client-name header on each request.
                proxy.SendingRequest2 += (s, e) =>
                {
                    // add Bearer token in request
                    e.RequestMessage.SetHeader("Authorization", "Bearer " + this.LoggedOnToken);
                    e.RequestMessage.SetHeader("User-Agent", @"Mozilla/5.0 (Windows NT 6.1) Trend/742.175.0.0");
                    e.RequestMessage.SetHeader("x-WWO-ClientName", "Historian Client");
                };
            }
            return proxy;
        }

        private System.Data.DataView TagsToDataView(IEnumerable<Tag> tags)
        {
            DataTable dataTable = new DataTable();

            return dataTable.DefaultView;
        }

        private DataTable GetCloudProcessData(aaRetrievalOptions options, ArrayList tags, DateTime startTime, DateTime endTime)
        {
            // Column names and types form the process-data schema that GetProcessData returns and
            // ComputeMovingAverages works on: time, name, numeric value, string value, quality and
            // three further integer columns.
            System.Data.DataTable dataTable = new DataTable();
            dataTable.Columns.Add("aaT", System.Type.GetType("System.DateTime"));
            dataTable.Columns.Add("aaN", System.Type.GetType("System.String"));
            dataTable.Columns.Add("aaDV", System.Type.GetType("System.Double"));
            dataTable.Columns.Add("aaSV", System.Type.GetType("System.String"));
            dataTable.Columns.Add("aaQ", System.Type.GetType("System.Int32"));
            dataTable.Columns.Add("aaQD", System.Type.GetType("System.Int32"));
            dataTable.Columns.Add("aaIQ", System.Type.GetType("System.Int32"));
            dataTable.Columns.Add("aaS", System.Type.GetType("System.Int32"));

            try
            {

                // Both times become zero-offset values built from their raw ticks, so their kind
                // is ignored. They are only used to measure the span, for example 10:00 to 11:00
                // giving 3600000 ms.
                var start = this.AsUtcDateTimeOffset(startTime);
                var end = this.AsUtcDateTimeOffset(endTime);

                // The service filter uses round-trip text with a Z suffix instead of the
                // DateTimeOffset values.
                string start2 = GetWebDateTime(startTime);
                string end2 = GetWebDateTime(endTime);

                
                
                aaNCHRestClient.v2.Container proxy = this.GetRestProxy();

                // The retrieval mode goes to the service as the enum member's name.
                var qry1 = proxy.ProcessValues.AddQueryOption("RetrievalMode", options.RetrievalMode.ToString());
                switch (options.RetrievalMode)
                {
                    case aaRetrievalMode.Cyclic:
                    case aaRetrievalMode.Interpolated:
                    case aaRetrievalMode.BestFit:
                    case aaRetrievalMode.Average:
                    case aaRetrievalMode.Minimum:
                    case aaRetrievalMode.Maximum:
                    case aaRetrievalMode.Start:
                    case aaRetrievalMode.StdDev:
                    case aaRetrievalMode.End:
                    case aaRetrievalMode.Total:
                    // A nonzero Resolution is used as is. Otherwise the resolution is derived from
                    // CycleCount, or from MovingAvgRowCount when moving averages are on. When both
                    // Resolution and CycleCount are 0, no Resolution option is sent.
                    if (options.Resolution != 0 || options.CycleCount != 0)
                        {
                            // resolution override the cyclecount
                            var res = options.Resolution;
                            // The span is divided into rowCount - 1 steps. One hour with 61 rows
                            // gives 3600000 / 60 = 60000 ms.
                            if (res == 0)
                            {
                                // CycleCount
                                var timeSpan = end - start;
                                // If a moving average is requested, we need to increase the row count by the number of values used to compute
                                // the moving averages. The rows returned for the movingAvg values will be dropped.
                                var rowCount = options.CycleCount;
                                if (options.MovingAverageValues > 0)
                                {
                                    rowCount = options.MovingAvgRowCount;
                                }

                                if (rowCount > 1)
                                {
                                    res = timeSpan.TotalMilliseconds / (rowCount - 1);
                                }
                                else
                                {
                                    // With one row or none, the step is one millisecond longer
                                    // than the span, so the whole range fits in a single interval,
                                    // for example 3600001 ms for an hour.
                                    res = timeSpan.TotalMilliseconds + 1;
                                }
                            }
                            qry1 = qry1.AddQueryOption("Resolution", res);
                        }
                        break;
                    case aaRetrievalMode.Delta:
                        // A nonzero time deadband takes priority. Otherwise the value deadband is
                        // sent, even when it is 0.
                        if (options.TimeDeadband != 0)
                        {
                            qry1 = qry1.AddQueryOption("TimeDeadband", options.TimeDeadband);
                        }
                        else
                        {
                            qry1 = qry1.AddQueryOption("ValueDeadband", options.ValueDeadband);
                        }
                        break;
                }

                // The history version is sent as its enum name on every query.
                qry1 = qry1.AddQueryOption("Version", options.HistoryVersion.ToString());
                // Do one query per tag name...
                foreach (aaTag tag in tags)
                {
                    // filter adds up.

                    var qry2 = qry1.AddQueryOption("$filter", string.Format("FQN eq '{0}' and DateTime ge {1} and DateTime le {2}", Uri.EscapeDataString(tag.Name), start2, end2));
                    // Each tag gets its own filter on the escaped name, with both ends of the time
                    // range inclusive. RowLimit becomes $top on each tag's query, so it caps rows
                    // per tag, not in total.
                    if (options.RowLimit > 0)
                    {
                        qry2 = qry2.AddQueryOption("$top", options.RowLimit);
                    }
                    // Paging follows the service's continuation links until none is left, and each
                    // page is fetched with a fresh container and appended to the same table.
                    DataServiceQueryContinuation<ProcessValue> continuationToken = null;

                    // The first page comes from the query itself and is treated as a
                    // QueryOperationResponse so its continuation can be read.
                    var result = qry2.Execute();
                    var queryResponse = result as QueryOperationResponse<ProcessValue>;

                    AddProcessDataToTable(dataTable, queryResponse);

                    // append data if required.
                    while ((continuationToken = queryResponse.GetContinuation()) != null)
                    {
                        proxy = this.GetRestProxy();
                        queryResponse = proxy.Execute<ProcessValue>(continuationToken) as QueryOperationResponse<ProcessValue>;
                        AddProcessDataToTable(dataTable, queryResponse);
                    }


                }


            }
            catch (Exception ex)
            {
                // DATE ERROR base url 
                // {"message":"The specified time stamp occurs in a duplicate hour, but does not specify which one.  Please include an offset. Example: 9/23/2015 1:30:00 AM -04:00 instead of 9/23/2015 1:30:00 AM","messageDetail":"","errorCode":0}
                Logger.LogError(ex.ToString());
            }
            // Any failure is only logged, so rows added before it are still returned. The combined
            // rows of all tags are then ordered by time, ascending.
            var dataView = dataTable.DefaultView;
            dataView.Sort = "aaT asc";
            // ToTable copies the rows into a new table in sorted order, so the caller gets a table
            // whose physical row order matches the time order.
            var newdatatable = dataView.ToTable();
            return newdatatable;
        }
        private static string EncodeKeyValue(string keyValue)
        {
            // Empty or whitespace keys come back unchanged. Others are URL-encoded twice, so "A B"
            // becomes "A+B" and then "A%2bB".
            if (keyValue.GetType() == typeof(string) && !string.IsNullOrWhiteSpace(keyValue.ToString()))
            {
                // HttpUtility.UrlEncode leaves '(' and ')' as they are, so names containing them
                // are first passed through Uri.EscapeDataString and then double-encoded.
                if (keyValue.ToString().Contains("(") || keyValue.ToString().Contains(")"))
                {
                    return HttpUtility.UrlEncode(HttpUtility.UrlEncode(Uri.EscapeDataString(keyValue.ToString())));
                }
                return HttpUtility.UrlEncode(HttpUtility.UrlEncode(keyValue.ToString()));
            }
            return keyValue;
        }

        private static string GetWebDateTime(DateTime startTime)
        {
            // 2014-11-18T14:14:48.5258038Z
            string start2 = startTime.ToString("o");
            // Times whose round-trip text has no Z get one, so an unspecified 14:14:48 on that day
            // is sent as that time followed by Z, and the service reads it as UTC.
            if (!start2.EndsWith("Z"))
                start2 += "Z";
            return start2;
        }
        private static void AddProcessDataToTable(DataTable table, QueryOperationResponse<ProcessValue> response)
        {
            // Each row is added to the table before its fields are filled. Times are stored as UTC
            // DateTime values.
            foreach (var value in response)
            {
                var row = table.NewRow();
                table.Rows.Add(row);
                row["aaT"] = value.DateTime.UtcDateTime;
                row["aaN"] = value.FQN;
                // A missing numeric value is stored as DBNull, so string and event values leave
                // the numeric column empty. OpcQuality fills the quality column, and the other
                // three integer columns are always 0.
                row["aaDV"] = value.Value.HasValue ? (object)value.Value : DBNull.Value;
                row["aaSV"] = value.Text;
                row["aaQ"] = value.OpcQuality;
                row["aaQD"] = 0; // Hard code this for now.
                row["aaIQ"] = 0; // Hard code this for now.
                row["aaS"] = 0; // Hard code this for now.
            }
        }

        static DataTable CreateTagTable()
        {
            // The column set matches the tag rows that GetTag and GetTags return, and
            // PopulateTagRow fills every column.
            System.Data.DataTable tags = new DataTable();
            tags.Columns.Add("TagName", System.Type.GetType("System.String"));
            tags.Columns.Add("HierarchicalName", System.Type.GetType("System.String"));
            tags.Columns.Add("TagType", System.Type.GetType("System.Int32"));
            tags.Columns.Add("DateCreated", System.Type.GetType("System.DateTime"));
            tags.Columns.Add("Description", System.Type.GetType("System.String"));
            tags.Columns.Add("StorageType", System.Type.GetType("System.Int16"));
            tags.Columns.Add("EU", System.Type.GetType("System.String"));
            tags.Columns.Add("AnalogMinRaw", System.Type.GetType("System.Double"));
            tags.Columns.Add("AnalogMaxRaw", System.Type.GetType("System.Double"));
            tags.Columns.Add("AnalogMinEU", System.Type.GetType("System.Double"));
            tags.Columns.Add("AnalogMaxEU", System.Type.GetType("System.Double"));
            tags.Columns.Add("Address", System.Type.GetType("System.String"));
            tags.Columns.Add("Msg0", System.Type.GetType("System.String"));
            tags.Columns.Add("Msg1", System.Type.GetType("System.String"));
            tags.Columns.Add("AnalogRawType", System.Type.GetType("System.Int32"));
            tags.Columns.Add("SourceTag", System.Type.GetType("System.String"));
            tags.Columns.Add("SourceServer", System.Type.GetType("System.String"));
            tags.Columns.Add("InterpolationType", System.Type.GetType("System.Byte"));
            return tags;
        }

        static void PopulateTagRow(DataTable table, Tag tag, string address)
        {
            // The tag type decides which of the analog and discrete fields are filled from the
            // REST tag.
            var tagType = GetTagType(tag);
            var row = table.NewRow();
            table.Rows.Add(row);
            System.Console.WriteLine(tag.Source);
      
            // Both the tag name and the hierarchical name come from the FQN.
            row["TagName"] = tag.FQN;
            row["HierarchicalName"] = tag.FQN;
            row["TagType"] = (int)tagType;
            // The creation date is the local time of the query, not a value from the server.
            row["DateCreated"] = DateTime.Now;
            row["Description"] = tag.Description;
            row["StorageType"] = 1; // External only supported. The "NONE" and Local not supported 
            // Analog tags get their unit and range, using the engineering-unit limits for both the
            // raw and EU columns. Other types get a single space or 0. Discrete tags get their on
            // and off messages the same way.
            row["EU"] = (tagType == aaTagType.Analog ? tag.EngUnit: " ");
            row["AnalogMinRaw"] = (tagType == aaTagType.Analog  ? tag.EngUnitMin: 0);
            row["AnalogMaxRaw"] = (tagType == aaTagType.Analog  ? tag.EngUnitMax: 0);
            row["AnalogMinEU"] = (tagType == aaTagType.Analog  ? tag.EngUnitMin: 0);
            row["AnalogMaxEU"] =(tagType == aaTagType.Analog?tag.EngUnitMax: 0);
            row["Address"] = address;
            row["Msg0"] =(tagType == aaTagType.Discrete?tag.MessageOff: " ");
            row["Msg1"] = (tagType == aaTagType.Discrete?tag.MessageOn: " ");
            row["AnalogRawType"] = 8; // Redundant.
            row["SourceTag"] = " ";
            row["SourceServer"] = " ";
            row["InterpolationType"] = (byte)GetInterpolationType(tag);
        }

        static aaTagType GetTagType(aaNCHRestClient.v2.Tag tag)
        {
            // The comparison ignores case. Any type other than analog, discrete, string or event
            // maps to Undefined.
            switch (tag.TagType.ToUpperInvariant())
            {
                case "ANALOG":
                    return aaTagType.Analog;
                case "DISCRETE":
                    return aaTagType.Discrete;
                case "STRING":
                    return aaTagType.String;
                case "EVENT":
                    return aaTagType.Event;
                default:
                    return aaTagType.Undefined;
            }
        }

        static aaInterpolationType GetInterpolationType(aaNCHRestClient.v2.Tag tag)
        {
            // Matching also ignores case, and unknown names map to Unknown.
            switch (tag.InterpolationType.ToUpperInvariant())
            {
                case "STAIRSTEP":
                    return aaInterpolationType.Stairstep;
                case "LINEAR":
                    return aaInterpolationType.Linear;
                case "APPLICATIONSETTING":
                    return aaInterpolationType.ApplicationSetting;
                default:
                    return aaInterpolationType.Unknown;
            }
        }

        IQueryable<Tag> ApplyTagFilter(IGroup group, aaFilter filter,IQueryable<Tag> tags,  aaNCHRestClient.v2.Container proxy)
        {
            // The group filter runs first because on the on-premise route it replaces the query
            // with the group's own tag collection. The filters below are then added on top of
            // that.
            tags = this.ApplyGroupFilter(group, tags, proxy);
            // The tag type is matched by its enum name, so the filter value must equal the
            // service's TagType text.
            if (filter.TagType != aaFilterTagType.All)
            {
                tags = tags.Where(t => t.TagType == filter.TagType.ToString());
            }
            if (!string.IsNullOrEmpty(filter.Name))
            {
                // One ExactMatch flag covers both name and description. Both sides are
                // upper-cased, so "pump" matches "PUMP" exactly, and in contains mode it also
                // matches "PUMP_01".
                if (filter.ExactMatch)
                {
                    tags = tags.Where(t => t.FQN.ToUpper() == filter.Name.ToUpper());
                }
                else
                {
                    tags = tags.Where(t => t.FQN.ToUpper().Contains(filter.Name.ToUpper()));
                }
            }
            if (!string.IsNullOrEmpty(filter.Description))
            {
                if (filter.ExactMatch)
                {
                    tags = tags.Where(t => t.Description.ToUpper() == filter.Description.ToUpper());
                }
                else
                {
                    tags = tags.Where(t => t.Description.ToUpper().Contains(filter.Description.ToUpper()));
                }
            }

            return tags;
        }
        IQueryable<Tag> ApplyGroupFilter(IGroup group, IQueryable<Tag> tags, aaNCHRestClient.v2.Container proxy)
        {
            // The server itself as the group means no group filter.
            if (group != (IGroup)this)
            {
                if (this.isOnPrem)
                {
                    // gets the key mapping for proper retrieval from OnPremise
                    var grp = group as aaHttpGroup;
                    // The on-premise route needs an aaHttpGroup, whose Key selects the group's
                    // tags through the TagGroups navigation. The incoming query is discarded.
                    tags = proxy.TagGroups.ByKey(grp.Key).Tags;
                }
                else
                {
                    // On the cloud route a group stands for a tag source, so tags are matched on
                    // Source equal to the group name.
                    tags = tags.Where(t => t.Source == group.Name);
                }
            }
            return tags;
        }

        DateTimeOffset AsUtcDateTimeOffset(DateTime time)
        {
            // The ticks are reused with a zero offset, so the clock reading stays the same
            // whatever the DateTime kind.
            return new DateTimeOffset(time.Ticks, TimeSpan.Zero);
        }

        List<aaHttpGroup> GetNameSpaceGroups(string groupID)
        {
            // Returns null on the cloud route and when the query throws before the list is
            // created.
            List<aaHttpGroup> groups = null;
            try
            {
                // A list created before enumeration is returned partly filled if a later page
                // fails.
                if (this.isOnPrem)
                {
                    var proxy = this.GetRestProxy();
                    var qry1 = proxy.TagGroups;
                    groups = new List<aaHttpGroup>();
                    // Without a group id, only root groups with ParentID "0" are returned, in
                    // service order. With an id, the children come from that group's navigation,
                    // sorted by name.
                    var results = string.IsNullOrEmpty(groupID) ? qry1.Where(tg => tg.ParentID.Equals("0")) : qry1.ByKey(groupID).Groups.OrderBy(t => t.GroupName);
                    
                    foreach (var tagGroup in results)
                    {
                        groups.Add(new aaHttpGroup(this, tagGroup.GroupName, tagGroup.GroupID, tagGroup.ParentID));
                    }
                }
            }
            catch (DataServiceQueryException ex)
            {
                Logger.LogError(String.Format("HttpServer:GetNameSpaceGroups, REST API '{0}' is failed. {1}", ex.Response.Query.RequestUri,  ex.Message));
                if (ex.Response.StatusCode == 503)
                {
                    SetState(aaServerState.Error, ex.Message);
                }
                    
            }
            return groups;
        }

        #endregion

        #region Member data

        //
        // set up client side and server side code contract
        static private CodeAccessPermission permSetUnrestriced = new System.Data.SqlClient.SqlClientPermission(System.Security.Permissions.PermissionState.Unrestricted);
        /// <summary>
        /// permSetUnrestriced is the permission asserted around SQL work in GetDataWithNoLock and
        /// ExecuteNonQueryNoLock.
        /// </summary>
        static private CodeAccessPermission permSetUnrestricedWorker = new System.Data.SqlClient.SqlClientPermission(System.Security.Permissions.PermissionState.Unrestricted);

        /// <summary>
        /// what the current HistClient understands
        /// </summary>
        public static readonly string EXPECTEDSCHEMAVERSION = "6";
        public static readonly string SCHEMAVERSIONVARIABLENAME = "aaHistClientSchemaVersion";

        /// <summary>
        /// The annotation procedure names are pasted straight into the EXEC text built by the
        /// annotation methods.
        /// </summary>
        public static readonly string s_annotationInsertSP = "aaAnnotationInsert";
        public static readonly string s_annotationUpdateSP = "aaAnnotationUpdate";
        public static readonly string s_annotationDeleteSP = "aaAnnotationDelete";

        static aaLocalizer s_localizer = aaLocalizer.GetLocalizer("ElleLix.HistClient.Database.Localization");

        /// <summary>
        /// Underscores in the tag name are wrapped as [_] before being passed to the function.
        /// ISNULL falls back to the plain TagName when the function returns nothing.
        /// </summary>
        internal static readonly string HierachicalNameQuery = "ISNULL((Select HierarchicalName from dbo.faaGetHierarchicalAttributeNames(REPLACE(Tag.TagName,'_','[_]'))),Tag.TagName) as HierarchicalName";


        /// <summary>
        /// The database-check flag from the last LogOn call, repeated by QuickLogon retries.
        /// </summary>
        private bool m_dbCheck;

        /// <summary>
        /// Server list closeness
        /// </summary>
        private aaServers m_serverList;

        /// <summary>
        /// Main and worker SQL connections. LogOffCommon closes both only when both exist.
        /// </summary>
        private SqlConnection m_connection;
        private SqlConnection m_workerConnection;

        private string m_name;
        private string m_databaseName;
        private bool m_trustedConnection;
        private string m_username;
        
        private string m_StartPathWhenRestricted;
        private IGroup m_RestGroupNode;
        private bool m_bRestrictedMode;
        private bool m_bGroupFound;

        private string m_password;
        private string m_domain;
        private string m_virtualDirectoryName;
        private string m_clientNameHttpHeader;
        private string m_baseAddress;
        private bool m_retainPassword;
        private int m_connectionTimeout;
        private int m_queryTimeout;
        private aaServerState m_state;
        private int m_cursorSerialNumber;
        private object m_connectionLock;
        private object m_LogOnLogOffLock;
        private int m_userKey;
        private aaTimeZone m_timeZone;
        private bool m_timeZoneObtained;

        /// <summary>
        /// This is the client's (AA administrators) perception of the UTC offset of this server.
        /// Where it is different from what the AO server's is, it will tell the client that there
        /// is inconsistency.  Note that inconsistency can take the following form.
        /// Suppose client and AA admins think this server is -300 from UTC.  Clocks say 1 minute
        /// to midnight.  Server machine is 5 minute behind, however, so time zone seems to be 
        /// -298 of UTC.  This is not okay because tags cross midnight in the heart of adminstration.
        /// </summary>
        private int m_utcOffset;        // -300 for WS from UTC (+8 for Singapore)
        private bool m_utcOffsetObtained;   // true if it has been checked
        private string m_systemVersion;     // SystemVersion
        private string m_schemaVersion;     // schema version in server
        private bool m_updateSchemaVersion;   // true if this version knows how to update
        private bool m_bQuotedIdentifier;
        private int m_tickCountOfLastServerTime; // when time from server last obtained
        private DateTime m_latestServerTime;
        /// <summary>
        /// UNC Path for WWOSS system
        /// </summary>
        private string m_UNCPath;
        /// <summary>
        /// Timer to attempt reconnections
        /// </summary>
        private System.Threading.Timer m_reconnectTimer; 
        /// <summary>
        /// Created inline, so it exists before the constructor body runs. It guards every create,
        /// change and dispose of m_reconnectTimer.
        /// </summary>
        private object m_reconnectLock = new object();
        /// <summary>
        /// Reconnect after this long, only have a few seconds for retrievals and more
        /// if we are reconnecting a user experience moment.
        /// </summary>
        private int m_reconnectInterval;
        /// <summary>
        /// Series of type, Remote One IDAS and one slave
        /// Local one IDAS and one master
        /// Http Talks to WWOSS to get Historian database
        /// all other defaulted to Http
        /// </summary>
        private aaServerType m_ServerType;
        /// <summary>
        /// server version from SystemVersion
        /// </summary>
        private Version m_ServerVersion;
        
        /// <summary>
        /// Major version, or 8 in 8.0.9
        /// </summary>
        private int m_iMajorVersion;

        /// <summary>
        /// Minor version, or 0 in 8.0.9
        /// </summary>
        private int m_iMinorVersion;

        /// <summary>
        /// Saves off whether server names is case sensitive or not after a logon to a server
        /// </summary>
        private int m_iServerIsCaseSensitive;

        /// <summary>
        /// Indicates whether credentials are available
        /// </summary>
        private bool m_bCredentialsSet;

        /// <summary>
        /// Flag to check whether Server is dual
        /// </summary>
        private bool m_bIsDualEnabled;
        /// <summary>
        /// On boot story for switching to other server try this name instead
        /// </summary>
        private string m_PartnerForConnectedServer;
        /// <summary>
        /// The primary value
        /// </summary>
        private string m_PartnerForPrimayServer;
        /// <summary>
        /// Historian sever version
        /// </summary>
        private int m_iHistorianServerVersion;
        /// <summary>
        /// Machine name of primary server
        /// </summary>
        private string m_primaryServerMachineName;
        /// <summary>
        /// Flag to keep a track of connection attempts for the current 
        /// active server
        /// </summary>
        private int m_iNumberOfRetries;
        /// <summary>
        /// Flag to keep a track of which server we are connected so far
        /// </summary>
        private string m_connectedServer;
        /// <summary>
        /// A flag to denote whether we have switched servers in dual mode 
        /// </summary>
        private bool m_bIsSwitched;

        /// <summary>
        /// A flag to denote whether we should start connecting to primary server if available
        /// after we switch to partner.
        /// </summary>
        private bool m_bIsPrimaryPersist;
        #endregion
        /// <summary>
        /// Set to true only by LogOn's on-premise route and never reset by the cloud route, so once
        /// an on-premise URL has logged on it stays true for this object.
        /// </summary>
        public bool isOnPrem = false;
    }
}
