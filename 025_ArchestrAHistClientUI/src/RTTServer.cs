/*
 * Describes one historian server connection and persists it in two formats: a flat binary stream
 * through Save(IBinaryWriter) and Load(IBinaryReader), and an XML subtree under a Server element,
 * built on the settings held by aaServer. Each writer and its reader mirror each other field by
 * field, so a field added to one side must be added at the same position on the other. LogOn
 * decides whether the server counts as logged on. It combines the base class state, a cached flag
 * guarded by a private lock and, for servers with a Domain, a test connection to SQL Server made
 * by CheckSQLConnection under the stored Windows account.
 */
using System;
using System.IO;

using System.Xml;

using ArchestrA.AlarmGrid.Common.Util;
using ArchestrA.Visualization.GraphicLibraryPublic;

using ArchestrA.HistClient.Database;
using ElleLix.HistClient.Database;

namespace ArchestrA.HistClient.UI
{
    /// <summary>
    /// Defines the properties of an RTTServer object.
    /// </summary>
    public class RTTServer : aaServer
    {
        /// <summary>
        /// Element and attribute names of the XML layout that Save(XmlDocument, XmlNode) writes and
        /// Load(XmlNode) reads; renaming any of them means XML written with the old name is no
        /// longer recognised by Load.
        /// </summary>
        private const string xmlElement_Server = "Server";
        private const string xmlAttribute_Name = "Name";
        private const string xmlAttribute_UNCPath = "UNCPath";

        // Replace <IntouchServer> element & its attributes by <Historian> element
        private const string xmlAttribute_RetainPassword = "RememberPassword";
        private const string xmlAttribute_ConnectionTimeout = "ConnectionTimeout";
        private const string xmlAttribute_QueryTimeout = "QueryTimeout";
        private const string xmlElement_AuthenticationMode = "AuthenticationMode";
        private const string xmlAttribute_Domain = "Domain";
        private const string xmlAttribute_Username = "Username";
        private const string xmlAttribute_Password = "Password";
        private const string xmlAttribute_Encrypt = "PasswordEncrypted";

        /// <summary>
        /// Container element written for non-InTouch servers; InTouch servers get InTouchLog
        /// instead, and Load checks for InTouchLog before Historian.
        /// </summary>
        private const string xmlElement_Historian = "Historian";  
        private const string xmlElement_InTouchLog = "InTouchLog";

        /// <summary>
        /// Username / password based authentication
        /// </summary>
        private const string xmlElement_SQL_Authentication = "SQLServer";
        /// <summary>
        /// Trusted connection
        /// </summary>
        private const string xmlElement_Integrated_Authentication = "WindowsIntegrated"; 
        /// <summary>
        /// Windows user account authentication : Username/password
        /// </summary>
        private const string xmlElement_Windows_Authentication = "WindowsAccount";

        /// <summary>
        /// Set once LogOn succeeds and never cleared in this class, so later LogOn calls return
        /// true without repeating the connection check. Read and written only inside the lock on
        /// m_logonLock.
        /// </summary>
        private bool m_bLoggedOn;
        /// <summary>
        /// Private lock object, so concurrent LogOn calls run one at a time and cannot both run the
        /// connection check and the base log-on together.
        /// </summary>
        private object m_logonLock;

        public RTTServer(string name)
            : base(name)
        {
            m_bLoggedOn = false;
            m_logonLock = new object();
        }

        /// <summary>
        /// core logon method, serialized by m_logonLock
        /// </summary>
        /// <param name="msg">empty if succeed</param>
        /// <returns>true if successful</returns>
        internal bool LogOn(out string msg)
        {
            // The two early returns leave msg empty; the other paths get it from LogOnNoDBCheck or
            // set a failure text.
            msg = string.Empty;
            lock (m_logonLock)
            {
                // server is logged, then we return true
                if (base.LoggedOn)
                {
                    // Mirrors a log-on already made through the base class so the cached flag
                    // agrees with it.
                    m_bLoggedOn = true;
                    return true;
                }

                // server has been logged by this DLL, then we return true
                if (m_bLoggedOn)
                {
                    return true;
                }

                // Server is from  remote domain(different from RTT or IDE), we can not check the server connection within its domain
                if (string.IsNullOrEmpty(Domain))
                {
                    // skip SQL connection check here. all client script or server script will figure out what to do
                    // with the server comes from a remote domain.
                    m_bLoggedOn = base.LogOnNoDBCheck(out msg);
                }
                else
                {
                    // server is in the same domain, then we need figure out if the server can be logged on 
                    // for IO Server and IDAS server, 'Log On' here checks if the server can be connected to.
                    if (CheckSQLConnection())
                    {
                        // The base log-on runs only after the test connection succeeds, and its
                        // result becomes the cached flag.
                        m_bLoggedOn = base.LogOnNoDBCheck(out msg);
                    }
                    else
                    {
                        // Failure text returned to the caller; m_bLoggedOn stays false, so the
                        // next call runs the connection check again.
                        msg = "log on failed";
                        m_bLoggedOn = false;
                    }
                }
                return m_bLoggedOn;
            }// lock (m_logonLock)
        }

        /// <summary>
        /// Checks if can connection to the SQL Server specified by this RTT Server.
        /// 
        /// <remarks>Has to impersonate to do this.</remarks>
        /// </summary>
        /// <returns>true if can connection to SQL Server, false if a connection could not
        /// be established.</returns>
        public bool CheckSQLConnection()
        {
            // Any exception from creating or configuring the provider, or from TestConnection, is
            // caught below and turned into false, so callers only ever see true or false.
            try
            {
                // The provider targets the Runtime database on ServerName with integrated
                // security, runs under the Windows account made of Domain, LoginID and Password,
                // and uses the server's login and query timeouts.
                ISQLDataProvider sqlProvider = new aaSQLDataProvider();
                sqlProvider.LoginTimeout = base.LoginTimeout;
                sqlProvider.QueryTimeout = base.QueryTimeout;
                sqlProvider.ServerName = base.ServerName;
                sqlProvider.DBName = "Runtime";
                sqlProvider.IntegratedSecurity = true;

                sqlProvider.ImpersonateDomainName = base.Domain;
                sqlProvider.ImpersonateUserName = base.LoginID;
                sqlProvider.ImpersonatePassword = base.Password;

                // All three account parts must be present; otherwise the method returns false
                // without calling TestConnection. Example: Domain and LoginID set but Password
                // empty gives false.
                if (string.IsNullOrEmpty(base.Domain) ||
                    string.IsNullOrEmpty(base.LoginID) ||
                    string.IsNullOrEmpty(base.Password))
                {
                    return false;
                }

                return sqlProvider.TestConnection();
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Loads an RTTServer object from a previously persisted binary stream.
        /// </summary>
        /// <param name="reader">stream to read data from</param>
        /// <exception cref="System.IO.EndOfStreamException">If the end of the
        /// stream is reached before reading data</exception>
        public void Load(IBinaryReader reader)
        {
            // Reads exactly the fields Save(IBinaryWriter) writes after the name, in the same
            // order. Save writes Name first but this method starts at the type, so the caller must
            // already have read the name. The type chooses the layout: InTouch servers carry only
            // a UNC path, all others the ten connection fields below.
            ServerType = (aaServerType)reader.ReadInt32();

            if (ServerType == aaServerType.aaInTouchServer)
            {
                UNCPath = reader.ReadString();
                // AutoConnect is not in the stream; InTouch servers loaded here always come back
                // with it off.
                AutoConnect = false;
            }
            else
            {
                // Order must match Save field for field; reading one field out of place shifts
                // every later one and can run past the end of the stream.
                TrustedConnection = reader.ReadBoolean();
                LoginID = reader.ReadString();
                RetainPassword = reader.ReadBoolean();
                Password = reader.ReadString();
                LoginTimeout = reader.ReadInt32();
                QueryTimeout = reader.ReadInt32();
                Domain = reader.ReadString();
                UseHttp = reader.ReadBoolean();
                VirtualDirectoryName = reader.ReadString();
                BaseURLAddress = reader.ReadString();
            }
        }//Load

        /// <summary>
        /// Saves a RTTServer persistently.
        /// </summary>
        /// <param name="writer">stream to write data into</param>
        public void Save(IBinaryWriter writer)
        {
            writer.Write(Name);
            // The enum is written as a 32-bit integer so Load can read it back with ReadInt32 and
            // cast it.
            writer.Write(System.Convert.ToInt32(ServerType));

            if (ServerType == aaServerType.aaInTouchServer)
            {
                writer.Write(UNCPath);
            }
            else
            {
                writer.Write(TrustedConnection);
                writer.Write(LoginID);
                writer.Write(RetainPassword);
                writer.Write(Password);
                writer.Write(LoginTimeout);
                writer.Write(QueryTimeout);
                writer.Write(Domain);
                writer.Write(UseHttp);
                writer.Write(VirtualDirectoryName);
                writer.Write(BaseURLAddress);
            }
        }//Save

        /// <summary>
        /// Saves an RTTServer object into XML DOM structure.
        /// </summary>
        /// <param name="document">document that contains xml node</param>
        /// <param name="nodeIn">xml node that will be added into</param>
        public void Save(XmlDocument document, XmlNode nodeIn)
        {
            // Writes nothing when either argument is null.
            if (nodeIn != null && document != null)
            {
                // Builds a Server element with a Name attribute under nodeIn; the name comes from
                // ServerName, and Load(XmlNode) does not read it back.
                XmlNode server = nodeIn.AppendChild(document.CreateElement(xmlElement_Server));
                XmlAttribute name = document.CreateAttribute(xmlAttribute_Name);
                name.Value = ServerName;
                server.Attributes.SetNamedItem(name);

                // Historian element
                // Replace InTouchLog element by Historian element
                XmlElement elementHist = document.CreateElement(xmlElement_Historian);
                // InTouch servers replace the Historian element with an InTouchLog element that
                // carries only UNCPath.
                if (ServerType == aaServerType.aaInTouchServer)
                {
                    elementHist = document.CreateElement(xmlElement_InTouchLog);

                    XmlAttribute attrUNCPath = document.CreateAttribute(xmlAttribute_UNCPath);
                    attrUNCPath.Value = UNCPath;
                    elementHist.Attributes.SetNamedItem(attrUNCPath);
                }
                else
                {
                    // Timeouts and RememberPassword are written with ToString, giving integer text
                    // and True/False, which Load parses back with int.Parse and bool.Parse.
                    XmlAttribute attrTimeout = document.CreateAttribute(xmlAttribute_QueryTimeout);
                    attrTimeout.Value = QueryTimeout.ToString();
                    elementHist.Attributes.SetNamedItem(attrTimeout);

                    attrTimeout = document.CreateAttribute(xmlAttribute_ConnectionTimeout);
                    attrTimeout.Value = LoginTimeout.ToString();
                    elementHist.Attributes.SetNamedItem(attrTimeout);

                    XmlAttribute attrRetainWord = document.CreateAttribute(xmlAttribute_RetainPassword);
                    attrRetainWord.Value = RetainPassword.ToString();
                    elementHist.Attributes.SetNamedItem(attrRetainWord);

                    // Authentication mode branch
                    XmlElement elementAuthenMode = document.CreateElement(xmlElement_AuthenticationMode);

                    // The authentication child defaults to WindowsIntegrated with no attributes
                    // and is replaced when Domain is set or the connection is not trusted.
                    // Example: Domain empty and TrustedConnection false gives SQLServer with
                    // Username, Password and PasswordEncrypted="False"; a non-empty Domain gives
                    // WindowsAccount with an extra Domain attribute.
                    XmlElement elementAuthenSubnode = document.CreateElement(xmlElement_Integrated_Authentication);
                    if (!string.IsNullOrEmpty(Domain) || !TrustedConnection)
                    {
                        // Credentials are written empty
                        XmlAttribute attrUserName = document.CreateAttribute(xmlAttribute_Username);
                        attrUserName.Value = "";

                        XmlAttribute attrPassword = document.CreateAttribute(xmlAttribute_Password);
                        attrPassword.Value = "";

                        XmlAttribute attrEncrypt = document.CreateAttribute(xmlAttribute_Encrypt);
                        attrEncrypt.Value = "False";

                        // Domain takes priority over TrustedConnection: a server with a Domain is
                        // written as WindowsAccount whatever TrustedConnection holds.
                        if (!string.IsNullOrEmpty(Domain))
                        {
                            // Windows account (need User name/pwd)
                            elementAuthenSubnode = document.CreateElement(xmlElement_Windows_Authentication);

                            XmlAttribute attrDomain = document.CreateAttribute(xmlAttribute_Domain);
                            attrDomain.Value = "";

                            elementAuthenSubnode.Attributes.SetNamedItem(attrDomain); 
                        }
                        else if (!TrustedConnection)
                        {
                            // SQL server account (User name/password)
                            elementAuthenSubnode = document.CreateElement(xmlElement_SQL_Authentication);
                        }

                        elementAuthenSubnode.Attributes.SetNamedItem(attrUserName);
                        elementAuthenSubnode.Attributes.SetNamedItem(attrPassword);
                        elementAuthenSubnode.Attributes.SetNamedItem(attrEncrypt);
                    }

                    // Resulting nesting is Historian, then AuthenticationMode, then exactly one
                    // authentication element.
                    elementAuthenMode.AppendChild(elementAuthenSubnode);
                    elementHist.AppendChild(elementAuthenMode);
                }

                server.AppendChild(elementHist);
            }
        }//Save

        /// <summary>
        /// Loads an RTTServer object from an XML DOM structure.
        /// </summary>
        /// <param name="nodeIn">XML node to load from</param>
        public void Load(XmlNode nodeIn)
        {
            // Null input leaves the object unchanged. A missing element or attribute leaves the
            // matching property at its current value, while a present but badly formatted number
            // or boolean throws from int.Parse or bool.Parse.
            if (nodeIn != null)
            {
                // Historian element
                // Replace InTouchLog element by Historian element
                XmlNode element = nodeIn.SelectSingleNode(xmlElement_InTouchLog);
                // A child InTouchLog element takes priority: when it is present the server is
                // InTouch and any Historian element is ignored.
                if (element != null)
                {
                    ServerType = aaServerType.aaInTouchServer;

                    XmlNode attrUNCPath = element.Attributes.GetNamedItem(xmlAttribute_UNCPath);
                    if (attrUNCPath != null)
                    {
                        UNCPath = attrUNCPath.Value;
                    }
                }
                else
                {
                    // Historian element
                    element = nodeIn.SelectSingleNode(xmlElement_Historian);
                    if (element != null)
                    {
                        // Any Historian element makes this an SQL Server type, whatever
                        // authentication was saved.
                        ServerType = aaServerType.aaSQLServer;

                        XmlNode attrTimeout = element.Attributes.GetNamedItem(xmlAttribute_QueryTimeout);
                        if (attrTimeout != null)
                        {
                            QueryTimeout = int.Parse(attrTimeout.Value);
                        }

                        attrTimeout = element.Attributes.GetNamedItem(xmlAttribute_ConnectionTimeout);
                        if (attrTimeout != null)
                        {
                            LoginTimeout = int.Parse(attrTimeout.Value);
                        }

                        XmlNode attrSaveWord = element.Attributes.GetNamedItem(xmlAttribute_RetainPassword);
                        if (attrSaveWord != null)
                        {
                            RetainPassword = bool.Parse(attrSaveWord.Value);
                        }

                        XmlNode authenMode = element.SelectSingleNode(xmlElement_AuthenticationMode);
                        if (authenMode != null)
                        {
                            // Only the first child node of AuthenticationMode is examined;
                            // XmlNodeList returns null for index 0 of an empty list, which leaves
                            // the authentication settings unchanged.
                            XmlNode elementSub = authenMode.ChildNodes[0];
                            if (elementSub != null)
                            {
                                string authenmode = elementSub.Name;
                                // string.Compare here is case-sensitive, so the element name must
                                // match the constants exactly.
                                if (0 == string.Compare(authenmode, xmlElement_Windows_Authentication) ||
                                    0 == string.Compare(authenmode, xmlElement_SQL_Authentication))
                                {
                                    TrustedConnection = false;

                                    // load user name/ password
                                    XmlNode userName = elementSub.Attributes.GetNamedItem(xmlAttribute_Username);
                                    if (userName != null)
                                    {
                                        LoginID = userName.Value;
                                    }

                                    XmlNode userPassword = elementSub.Attributes.GetNamedItem(xmlAttribute_Password);
                                    if (userPassword != null)
                                    {
                                        // decrypt password when need it
                                        XmlNode encryptFlag = elementSub.Attributes.GetNamedItem(xmlAttribute_Encrypt);
                                        // When PasswordEncrypted parses as true, the stored text
                                        // is decrypted with DesCryptogram and converted back to
                                        // text; otherwise the attribute value is used as is.
                                        if (encryptFlag != null && bool.Parse(encryptFlag.Value))
                                        {
                                            Password = DesCryptogram.FromBinaryToText(
                                                        DesCryptogram.Decryption(
                                                        userPassword.Value,
                                                        DesCryptogram.DesKeyValue, true));
                                        }
                                        else
                                        {
                                            Password = userPassword.Value;
                                        }
                                        // Trailing NUL characters are trimmed from the password
                                        // whichever branch produced it.
                                        Password = Password.TrimEnd(new char[] { '\0' });
                                    }

                                    // For WindowsAccount the Domain attribute is also read and
                                    // TrustedConnection ends up true, so only an SQLServer element
                                    // leaves it false.
                                    if (0 == string.Compare(authenmode, xmlElement_Windows_Authentication))
                                    {
                                        // Windows account
                                        XmlNode domain = elementSub.Attributes.GetNamedItem(xmlAttribute_Domain);
                                        if (domain != null)
                                        {
                                            Domain = domain.Value;
                                        }
                                        TrustedConnection = true;
                                    }
                                }
                                else if (0 == string.Compare(authenmode, xmlElement_Integrated_Authentication))
                                {
                                    // WindowsIntegrated carries no credentials, so LoginID,
                                    // Password and Domain keep the values they had before.
                                    TrustedConnection = true;
                                }
                            }
                        }
                    }
                }
            }
        }//Load
    }//class RTTServer
}//namespace ArchestrA.HistClient.UI
