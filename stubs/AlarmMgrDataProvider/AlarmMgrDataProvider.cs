// Stands in for the alarm manager's data provider (the COM object that serves current alarms and alarm changes
// under the provider contract of part 016). No alarm manager runs on this machine: a subscription fails, the
// provider is not registered, the alarm lists it completes are empty and acknowledge/shelve calls fail.
using System;

namespace AlarmMgrDataProviderCOM
{
    public class AlarmMgrDataProvider
    {
        public event GetActiveAlarmsCompletedEventHandler GetActiveAlarmsCompleted;
        public event GetAlarmChangesCompletedEventHandler GetAlarmChangesCompleted;

        public bool SubscribeAlarm(int hWnd_handle, string ApplicationName, string query, short fromPriority, short toPriority, eQueryType queryType, eSortFlags sortFlags, eAlarmFilterState alarmState, bool retainHiddenAlarms)
        {
            return false;
        }

        public bool UnSubscribeAlarm()
        {
            return true;
        }

        public bool IsRegistered()
        {
            return false;
        }

        public bool IsSubscriptionFailedDueToFailureToLockAlarmList()
        {
            return false;
        }

        public void GetActiveAlarmsAsync()
        {
            GetActiveAlarmsCompletedEventHandler handler = GetActiveAlarmsCompleted;
            if (handler != null)
                handler(this, new GetAlarmsCompletedEventArgs(null, false, 100, new AlarmRecord[0]));
        }

        public void GetAlarmChangesAsync()
        {
            GetAlarmChangesCompletedEventHandler handler = GetAlarmChangesCompleted;
            if (handler != null)
                handler(this, new GetAlarmChangesCompletedEventArgs(null, false, 100, new AlmTRANSITION[0], new AlarmRecord[0]));
        }

        public bool AlarmAckByGUID(Guid almGuid, string ackComment, string ackOprName, string ackOprNode, string ackOprDomain, string ackOprfullName)
        {
            return false;
        }

        public bool AlarmShelveByGUID(Guid almGuid, string shelveComment, string shelveOprName, string shelveOprNode, string shelveOprDomain, string shelveOprfullName)
        {
            return false;
        }
    }
}
