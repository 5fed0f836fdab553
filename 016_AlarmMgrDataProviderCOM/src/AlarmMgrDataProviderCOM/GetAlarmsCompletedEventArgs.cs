/*
 * Carries the records and percent-of-query figure to GetActiveAlarmsCompleted handlers, along with
 * the base error and cancel flags; the user state passed to the base is null.
 */
using System;
using System.ComponentModel;

namespace AlarmMgrDataProviderCOM
{
    public class GetAlarmsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private int m_requestId;

        private AlarmRecord[] m_almRec;

        private int m_percentQuery;

        public AsyncOperation m_operation;

        public GetAlarmsCompletedEventArgs(Exception exception, bool canceled, int percentQuery, AlarmRecord[] alarmRecord)
            : base(exception, canceled, (object)null)
        {
            m_percentQuery = percentQuery;
            m_almRec = alarmRecord;
        }

        public AlarmRecord[] almRec => m_almRec;

        public int percentQuery => m_percentQuery;
    }
}
