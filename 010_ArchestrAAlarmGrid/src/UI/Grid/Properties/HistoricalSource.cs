/*
 * Holds the settings for reading historical alarm records: an authentication mode kept as one of
 * three fixed strings, and a Database1 whose name defaults to WWAlmDb. Text that matches no mode
 * is reported through the owning AlarmClient and is not stored. That report needs the public
 * constructor that takes the grid, because the private parameterless one leaves m_ControlGrid
 * null.
 */
using ArchestrA.AlarmGrid.Common.Util;
using System;
using ArchestrA.AlarmGrid.Common.Constants;

namespace ArchestrA.AlarmGrid.UI.Grid.Properties
{
    public class HistoricalSource
    {
        private Database1 m_Database = null;
        private string m_Authentication = "Windows Integrated";
        private AlarmClient m_ControlGrid = null;

        private HistoricalSource()
        { }
        public HistoricalSource(AlarmClient controlGrid)
        {
            m_ControlGrid = controlGrid; 
        }

        /// <summary>
        /// The authentication mode used by database provider to create SqlConnection
        /// </summary>
        public string Authentication
        {
            get
            {
                if (m_Authentication == null)
                    return "Windows Integrated";
                return m_Authentication;
            }
            set
            {
                // Trim throws if value is null. Matching ignores case on the trimmed text, so "
                // sql server " stores "SQL Server". Only an exact "" falls back to Windows
                // Integrated; a whitespace-only value trims to "" and so falls through to the
                // error branch.
                string authMode = value.Trim();
                if (String.Compare(authMode, "Windows Integrated", true) == 0 || value == "")
                {
                    m_Authentication = "Windows Integrated";
                }
                else if (String.Compare(authMode, "Windows Account", true) == 0)
                {
                    m_Authentication = "Windows Account";
                }
                else if (String.Compare(authMode, "SQL Server", true) == 0)
                {
                    m_Authentication = "SQL Server";
                }
                else
                {
                    // When no mode matches, the previously stored mode is kept.
                    m_ControlGrid.RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_InvalidDBAuthMode"));
                }
            }
        }
        /// <summary>
        /// Database for the HistoricalAlarmRecords provider
        /// </summary>
        public Database1 Database
        {
            get
            {
                // Created on first read, so this getter never returns null, even after Database
                // has been set to null.
                if (m_Database == null)
                    m_Database = new Database1();
                return m_Database;
            }
            set { m_Database = value; }
        }
    }
    public class Database1
    {
        string m_Name = "WWAlmDb";
        public string Name
        {
            get
            {
                // A null name assigned through the setter reads back as an empty string.
                if (m_Name == null)
                    return "";
                return m_Name;
            }
            set { m_Name = value; }
        }
    }
}
