/*
 * Carries the result of an alarm-changes request to GetAlarmChangesCompleted handlers: the
 * records, their AlmTRANSITION codes and the percent-of-query figure, along with the base error
 * and cancel flags and a null user state.
 */
using System;
using System.ComponentModel;

namespace AlarmMgrDataProviderCOM
{
    public class GetAlarmChangesCompletedEventArgs : AsyncCompletedEventArgs
    {
        private int m_requestId;

        private AlarmRecord[] m_almRec;

        private int m_percentQuery;

        public AsyncOperation m_operation;
        /// <summary>
        /// alarmChanges returns this public field, so a handler that reassigns it changes what
        /// later handlers read.
        /// </summary>
        public AlmTRANSITION[] m_alarmChanges;

        public GetAlarmChangesCompletedEventArgs(Exception exception, bool canceled, int percentQuery, AlmTRANSITION[]
                                                 alarmChanges, AlarmRecord[] alarmRecord)
            : base(exception, canceled, (object)null)
        {
            m_percentQuery = percentQuery;
            m_almRec = alarmRecord;
            m_alarmChanges = alarmChanges;
        }

        public AlarmRecord[] almRec => m_almRec;

        public int percentQuery => m_percentQuery;
        public AlmTRANSITION[] alarmChanges => m_alarmChanges;

    }
}
