/*
 * Holds the criteria of a hide rule: text fields for item, provider, group, name, class, type,
 * alarm ID and node, an integer priority range and a severity. Each property reads and writes its
 * backing field directly with no checks. From and To priorities may therefore be set in either
 * order, and strings may be set to null. ShelveRule inherits every field and property unchanged,
 * so both rule kinds share one shape.
 */
using System;
using ArchestrA.AlarmGrid.Common.Log;

namespace ArchestrA.AlarmGrid.Entity.Configuration
{
    public class HideRule
    {
        /// <summary>
        /// Strings start empty rather than null, so an unset criterion reads as an empty string.
        /// </summary>
        private string m_item = "";
        private string m_provider = "";
        private string m_group = "";
        /// <summary>
        /// The priority bounds and the severity start at 0 when never assigned.
        /// </summary>
        private int m_fromPriority = 0;
        private int m_toPriority = 0;
        private string m_name = "";
        private string m_class = "";
        private string m_type = "";
        private string m_alarmID = "";
        private string m_Node = "";
        private int m_Severity = 0;
        public string Item
        {
            get
            {
                return m_item;
            }
            set
            {
                m_item = value;
            }
        }
        public string Provider
        {
            get
            {
                return m_provider;
            }
            set
            {
                m_provider = value;
            }
        }
        public string Group
        {
            get
            {
                return m_group;
            }
            set
            {
                m_group = value;
            }
        }
        public int FromPriority
        {
            get
            {
                return m_fromPriority;
            }
            set
            {
                m_fromPriority = value;
            }
        }

        public int ToPriority
        {
            get
            {
                return m_toPriority;
            }
            set
            {
                m_toPriority = value;
            }
        }
        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
            }
        }

        public string Class
        {
            get
            {
                return m_class;
            }
            set
            {
                m_class = value;
            }
        }

        public string Type
        {
            get
            {
                return m_type;
            }
            set
            {
                m_type = value;
            }
        }

        public string AlarmID
        {
            get
            {
                return m_alarmID;
            }
            set
            {
                m_alarmID = value;
            }
        }

        public string Node
        {
            get
            {
                return m_Node;
            }
            set
            {
                m_Node = value;
            }
        }

        public int Severity
        {
            get
            {
                return m_Severity;
            }
            set
            {
                m_Severity = value;
            }
        }
    }

    /// <summary>
    /// Adds no members, so a shelve rule carries exactly the same criteria as a hide rule.
    /// </summary>
    public class ShelveRule : HideRule
    {

    }
}
