/*
 * Provides shared alarm-manager helpers. One is a case-insensitive test for unacknowledged states.
 * The other builds a provider path that puts the alarm's node in front unless the node is the
 * local host.
 */
using System;
using System.Net;
using ArchestrA.AlarmGrid.Common.Exception;
using ArchestrA.AlarmGrid.Entity.Alarm;
using ArchestrA.SmartCardAL;
using System.Security.Principal;
using System.Data.SqlClient;
using ArchestrA.AlarmGrid.Common.Util;

namespace ArchestrA.AlarmGrid.Logic.AlarmManager
{
    /// <summary>
    /// Base class for different alarm manager
    /// </summary>
    public class AlarmManager : IAlarmManager
    {
        /// <summary>
        /// is unack alarm
        /// </summary>
        /// <param name="alarm">alarm</param>
        /// <returns>bool</returns>
        public bool IsUnackAlarm(Alarm alarm)
        {
            // Lower-casing makes the test case-insensitive. Five states count, including the
            // shelved unacknowledged ones.
            string state = alarm.State.ToLower();
            if (state.Equals("unack_alm") || state.Equals("unack") ||
                state.Equals("unack_rtn") || state.Equals("shelve_unack_rtn") || state.Equals("shelve_unack"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the provider name.
        /// </summary>
        /// <param name="alarm">The alarm.</param>
        /// <returns>provider name</returns>
        public string GetProviderName(Alarm alarm)
        {
            string providerName = "";
            if (!string.IsNullOrEmpty(alarm.Node))
            {
                // Example: Node "NodeA" with Provider "ProvB" gives "\\NodeA\ProvB". When the node
                // matches the local host name, the result is just "\ProvB".
                if (alarm.Node.ToLower() != Dns.GetHostName().ToLower())
                {
                    if (alarm.Node.IndexOf("\\\\") == 0)
                    {
                        providerName = alarm.Node;
                    }
                    else
                    {
                        providerName = "\\\\" + alarm.Node;
                    }
                }
            }

            // A provider that already starts with a backslash is appended as is, so the separator
            // is not doubled.
            if (alarm.Provider.IndexOf("\\") == 0)
            {
                providerName += alarm.Provider;
            }
            else
            {
                providerName = providerName + "\\" + alarm.Provider;
            }
            return providerName;

        }
    }
}
