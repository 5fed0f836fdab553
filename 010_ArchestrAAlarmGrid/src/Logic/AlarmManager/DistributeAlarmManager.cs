using System;
using System.Collections.Generic;
using AlarmMgrDataProviderCOM;
using ArchestrA.AlarmGrid.Common.Exception;
using ArchestrA.AlarmGrid.Common.Util;
using ArchestrA.AlarmGrid.Entity.Alarm;
using ArchestrA.AlarmGrid.UI.Shared.Util;


namespace ArchestrA.AlarmGrid.Logic.AlarmManager
{
    /// <summary>
    /// Describe the function: Ack or Shelve alarm from the alarm data provider
    /// Description: Ack one alarm, Ack more alarm, shelve one alarm, shelve more alarms
    /// </summary>
    public class DistributeAlarmManager : AlarmManager, IDistributeAlarmManager
    {
        AlarmMgrDataProvider dataProvider = null;
        
        
        /// <summary>
        /// Initializes a new instance of the <see cref="DistributeAlarmManager"/> class.
        /// </summary>
        /// <param name="alarmMgrDataProvider">The alarm data provider.</param>
        public DistributeAlarmManager(AlarmMgrDataProvider alarmMgrDataProvider)
        {
            dataProvider = alarmMgrDataProvider;
        }
        private DistributeAlarmManager() { }
        /// <summary>
        /// Acks the alarm.
        /// </summary>
        /// <param name="alarm">The alarm.</param>
        public void AckAlarm(Alarm alarm)
        {
            
            if (string.IsNullOrEmpty(alarm.TagName) || string.IsNullOrEmpty(alarm.Group)
                || string.IsNullOrEmpty(alarm.Provider))
            {
                // TagName, Group and Provider must all be set, even though the call uses only the
                // GUID.
                throw new ArgumentException();
            }

            if (!IsUnackAlarm(alarm))
                return;

            // The combined path is not passed on, because the provider acknowledges by GUID.
            string provider = CombineProvider(alarm);
            
            // AlarmID must be a GUID string, otherwise the Guid constructor throws.
            bool result = dataProvider.AlarmAckByGUID(new Guid(alarm.AlarmID), alarm.AlarmComment,
                alarm.Operator, WTSUtil.GetMachineName(), alarm.OperatorDomain, alarm.OperatorFullName);
            
            if (result == false)
                throw new LogicException();
            
        }

        /// <summary>
        /// Shelves the alarm.
        /// </summary>
        /// <param name="alarm">The alarm.</param>
        public void ShelveAlarm(Alarm alarm)
        {
            
            // No state check is made, so acknowledged alarms are shelved too.
            if (string.IsNullOrEmpty(alarm.TagName) || string.IsNullOrEmpty(alarm.Group)
                || string.IsNullOrEmpty(alarm.Provider))
            {
                throw new ArgumentException();
            }

            string provider = CombineProvider(alarm);
            bool result = dataProvider.AlarmShelveByGUID(new Guid(alarm.AlarmID), alarm.AlarmComment,
                alarm.Operator, WTSUtil.GetMachineName(), alarm.OperatorDomain, alarm.OperatorFullName);

            if (result == false)
                throw new LogicException();

        }

        /// <summary>
        /// Unlike GetProviderName, a node that names the local host is still added to the path.
        /// </summary>
        private string CombineProvider(Alarm alarm)
        {
            string provName = "";
            if (!string.IsNullOrEmpty(alarm.Node))
            {
                if (alarm.Node.IndexOf("\\\\") == 0)
                {
                    provName = alarm.Node;
                }
                else
                {
                    provName = "\\\\" + alarm.Node;
                }
                
            }

            if (alarm.Provider.IndexOf("\\") == 0)
            {
                provName += alarm.Provider;
            }
            else
            {
                provName = provName + "\\" + alarm.Provider;
            }
            return provName;      
        }

        /// <summary>
        /// Acks the alarms.
        /// </summary>
        /// <param name="alarmList">The alarm list.</param>
        public void AckAlarms(List<Alarm> alarmList)
        {
            // Each failure is swallowed, so the other alarms are still tried and the caller cannot
            // tell which ones failed.
            foreach (Alarm alm in alarmList)
            {
                try
                {
                    AckAlarm(alm);
                } 
                catch{}
            }
        }

        /// <summary>
        /// Shelves the alarms.
        /// </summary>
        /// <param name="shelveList">The alarm list.</param>
        public void ShelveAlarms(List<Alarm> shelveList)
        {
            // Failures are swallowed one alarm at a time, the same as in AckAlarms.
            foreach (Alarm alm in shelveList)
            {
                try
                {
                    ShelveAlarm(alm);
                }
                catch
                {}
            }
        }


        /// <summary>
        /// Method to HideAlarm by AlarmID
        /// </summary>
        /// <param name="alarmID"></param>
        public void HideAlarmByID(string alarmID)
        {

        }

        /// <summary>
        /// Method to Query alarm and return it as an entity
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public Alarm QueryAlarm(string query)
        {
            return null;
        }
        #region IDistributeAlarmManager Members


        public void HideAlarm(Alarm alarm)
        {

        }

        public void HideAlarms(List<Alarm> alarmList)
        {

        }

        #endregion
    }
}
