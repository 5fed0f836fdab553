using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.Logic.RestAccessManager;
using ArchestrA.AlarmGrid.UI.Shared.Util;

namespace ArchestrA.AlarmGrid.Common.Util
{
    /// <summary>
    /// Connections to the alarm database (SQL Server) and to the History Blocks REST server.
    /// </summary>
    public static class NetworkUtil
    {
        /// <summary>The view the database modes read.</summary>
        private const string AlarmView = "v_NewAlarmEventHistoryInternal";

        /// <summary>"server[:port]" → server and port; the port defaults to the REST end point's.</summary>
        public static Tuple<string, string> GetServerandPortFromRestServerName(string restServerName)
        {
            string name = (restServerName ?? string.Empty).Trim();
            int colon = name.LastIndexOf(':');
            if (colon > 0 && colon < name.Length - 1)
                return new Tuple<string, string>(name.Substring(0, colon), name.Substring(colon + 1));
            return new Tuple<string, string>(name, ConstValues.RESTENDPOINT_DEFAULTPORT);
        }

        /// <summary>The SQL Server connection string for the database; timeout in seconds.</summary>
        internal static string ConnectionString(string server, string dbName, string userName, string password, SQLServerAuthenticationMode authenticationMode, int timeout)
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = server;
            builder.InitialCatalog = dbName;
            builder.ConnectTimeout = timeout;
            if (authenticationMode == SQLServerAuthenticationMode.SqlServerMode)
            {
                builder.UserID = userName;
                builder.Password = password;
            }
            else
            {
                builder.IntegratedSecurity = true;
            }
            return builder.ConnectionString;
        }

        /// <summary>
        /// Opens the database; true when the server answers. isDbExist: the database is there; sqlMode: Detailed
        /// when the alarm view is there, else Error; historianPartner: none is read from the database, so it
        /// stays empty.
        /// </summary>
        public static bool CheckSQLConnection(string domain, string server, string dbName, string userName, string password, SQLServerAuthenticationMode authenticationMode, out SQLMode sqlMode, out bool isDbExist, out string historianPartner)
        {
            sqlMode = SQLMode.Error;
            isDbExist = false;
            historianPartner = string.Empty;
            try
            {
                using (SqlConnection connection = new SqlConnection(ConnectionString(server, "master", userName, password, authenticationMode, 15)))
                {
                    connection.Open();
                    SqlCommand command = new SqlCommand("select count(*) from sys.databases where name = @name", connection);
                    command.Parameters.AddWithValue("@name", dbName);
                    isDbExist = Convert.ToInt32(command.ExecuteScalar()) > 0;
                    if (!isDbExist)
                        return true;
                    connection.ChangeDatabase(dbName);
                    if (ViewExists(connection))
                        sqlMode = SQLMode.Detailed;
                }
                return true;
            }
            catch (System.Exception ex)
            {
                MessageUtil.LogWarningMessage("CheckSQLConnection: " + ex.Message);
                return false;
            }
        }

        /// <summary>True when the connection's database has the alarm view.</summary>
        private static bool ViewExists(SqlConnection connection)
        {
            SqlCommand command = new SqlCommand("select count(*) from sys.views where name = @name", connection);
            command.Parameters.AddWithValue("@name", AlarmView);
            return Convert.ToInt32(command.ExecuteScalar()) > 0;
        }

        /// <summary>
        /// Opens the database; true when the alarm view is there. The view's definition over the alarm
        /// database's tables is not part of this source, so a view that would have to be created is not:
        /// false is returned with the reason logged.
        /// </summary>
        public static bool CreateInitView(string domain, string server, string dbName, string userName, string password, SQLServerAuthenticationMode authenticationMode, string message)
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(ConnectionString(server, dbName, userName, password, authenticationMode, 15)))
                {
                    connection.Open();
                    if (ViewExists(connection))
                        return true;
                }
                MessageUtil.LogWarningMessage("CreateInitView: the definition of " + AlarmView + " is not available; " + message);
            }
            catch (System.Exception ex)
            {
                MessageUtil.LogWarningMessage("CreateInitView: " + ex.Message);
            }
            return false;
        }

        /// <summary>True when the REST server answers; historianPartner is its partner server.</summary>
        public static bool CheckHistoryBlocksConnection(string domain, string server, string dbName, string userName, string password, SQLServerAuthenticationMode authenticationMode, out string historianPartner)
        {
            historianPartner = string.Empty;
            RestClient client = new RestClient(server);
            if (!client.GetConnectionStatus(authenticationMode, userName, password, domain))
                return false;
            historianPartner = client.GetHistorianPartner(authenticationMode, userName, password, domain);
            return true;
        }

        /// <summary>SQL servers announced on the network.</summary>
        public static List<string> GetSQLServerList()
        {
            List<string> servers = new List<string>();
            try
            {
                DataTable table = SqlClientFactory.Instance.CreateDataSourceEnumerator().GetDataSources();
                foreach (DataRow row in table.Rows)
                {
                    string name = row["ServerName"].ToString();
                    string instance = row["InstanceName"].ToString();
                    servers.Add(string.IsNullOrEmpty(instance) ? name : name + "\\" + instance);
                }
            }
            catch (System.Exception ex)
            {
                MessageUtil.LogWarningMessage("GetSQLServerList: " + ex.Message);
            }
            return servers;
        }

        /// <summary>The databases of the server.</summary>
        public static List<string> GetDBNameList(string domainName, string serverName, string userName, string password, SQLServerAuthenticationMode authenticationMode)
        {
            List<string> names = new List<string>();
            try
            {
                using (SqlConnection connection = new SqlConnection(ConnectionString(serverName, "master", userName, password, authenticationMode, 15)))
                {
                    connection.Open();
                    using (SqlDataReader reader = new SqlCommand("select name from sys.databases order by name", connection).ExecuteReader())
                        while (reader.Read())
                            names.Add(reader.GetString(0));
                }
            }
            catch (System.Exception ex)
            {
                MessageUtil.LogWarningMessage("GetDBNameList: " + ex.Message);
            }
            return names;
        }
    }
}
