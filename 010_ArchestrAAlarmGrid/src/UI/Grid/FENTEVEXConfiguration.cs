using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.Common.Util;
using ArchestrA.AlarmGrid.UI.Shared.Util;

namespace ArchestrA.AlarmGrid.UI.Grid
{
    /// <summary>
    /// The historian partner of each server (kept in the user's file "historian partners", one "server=partner"
    /// line each) and the checks of a historian database: reachable, running.
    /// </summary>
    public class FENTEVEXConfiguration
    {
        public enum HistorianNode { Primary, Partner }

        public enum HistorianState { Running, ReadOnly, ShutDown }

        private readonly string m_FilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AlarmGrid", "HistorianPartners.txt");

        private Dictionary<string, string> Read()
        {
            Dictionary<string, string> partners = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (File.Exists(m_FilePath))
                foreach (string line in File.ReadAllLines(m_FilePath))
                {
                    int equal = line.IndexOf('=');
                    if (equal > 0)
                        partners[line.Substring(0, equal).Trim()] = line.Substring(equal + 1).Trim();
                }
            return partners;
        }

        public bool IsServerFileExists()
        {
            return File.Exists(m_FilePath);
        }

        /// <summary>Keeps the partner of the server.</summary>
        public void Add(string server, string partner)
        {
            Dictionary<string, string> partners = Read();
            partners[server] = partner ?? "";
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in partners)
                lines.Add(pair.Key + "=" + pair.Value);
            Directory.CreateDirectory(Path.GetDirectoryName(m_FilePath));
            File.WriteAllLines(m_FilePath, lines.ToArray());
        }

        /// <summary>The partner kept for the server; empty when none.</summary>
        public string GetPartnerServerName(string server)
        {
            string partner;
            return server != null && Read().TryGetValue(server, out partner) ? partner : string.Empty;
        }

        public bool TestConnection(string domain, string server, string dbName, string userName, string password, SQLServerAuthenticationMode authenticationMode)
        {
            return TestConnection(domain, server, dbName, userName, password, authenticationMode, 15);
        }

        /// <summary>True when the database opens within the timeout (seconds).</summary>
        public bool TestConnection(string domain, string server, string dbName, string userName, string password, SQLServerAuthenticationMode authenticationMode, int timeout)
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(NetworkUtil.ConnectionString(server, dbName, userName, password, authenticationMode, timeout)))
                    connection.Open();
                return true;
            }
            catch (Exception ex)
            {
                MessageUtil.LogWarningMessage("TestConnection " + server + ": " + ex.Message);
                return false;
            }
        }

        /// <summary>True when the historian's database answers (state Running); ShutDown when it does not.</summary>
        public bool IsHistorianRunning(string domain, string server, string dbName, string userName, string password, SQLServerAuthenticationMode authenticationMode, out HistorianState state)
        {
            bool running = TestConnection(domain, server, dbName, userName, password, authenticationMode);
            state = running ? HistorianState.Running : HistorianState.ShutDown;
            return running;
        }

        /// <summary>True when the server holds the historian's runtime database beside the alarm database.</summary>
        public bool IsUnifiedHistorian(string domain, string server, string dbName, string userName, string password, SQLServerAuthenticationMode authenticationMode)
        {
            return TestConnection(domain, server, "Runtime", userName, password, authenticationMode);
        }
    }
}
