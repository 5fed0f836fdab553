using System;

namespace ArchestrA.AlarmGrid.UI.Grid.Properties
{
    /// <summary>
    /// The alarm database of the historical modes: server, database name ("History Blocks": the REST server),
    /// authentication ("Windows Integrated", "Windows Account" or "SQL Server") and the account.
    /// </summary>
    [Serializable]
    public class Database
    {
        private string m_Authentication = "Windows Integrated";
        private string m_Name = "WWAlmDb";
        private string m_ServerName = "";
        private string m_UserID = "";
        private string m_Password = "";

        public Database()
        {
        }

        public Database(AlarmClient controlGrid)
        {
        }

        public string Authentication
        {
            get { return m_Authentication; }
            set { m_Authentication = value; }
        }

        public string Name
        {
            get { return m_Name ?? ""; }
            set { m_Name = value; }
        }

        public string ServerName
        {
            get { return m_ServerName; }
            set { m_ServerName = value; }
        }

        public string UserID
        {
            get { return m_UserID; }
            set { m_UserID = value; }
        }

        public string Password
        {
            get { return m_Password; }
            set { m_Password = value; }
        }

        /// <summary>A copy of these settings (for undo).</summary>
        internal Database MemberwiseCopy()
        {
            return (Database)MemberwiseClone();
        }
    }
}
