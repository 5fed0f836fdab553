/*
 * Converts alarm records from the alarm data provider into Alarm entities for the grid. The
 * single-record overload fills times, node and provider, state, operator details, comment, value
 * and limit, user fields and durations in a fixed order, because later steps read the class and
 * state set earlier. The array overload drops INVALID records and any record whose conversion
 * throws a system exception. State names and the local host name are cached in static fields used
 * by the conversion.
 */
using System;
using System.Collections.Generic;
using AlarmMgrDataProviderCOM;
using ArchestrA.AlarmGrid.Entity.Alarm;
using System.Net;
using System.Globalization;
using ArchestrA.AlarmGrid.Common.Util;
using ElleLix.Common.Util;
using ArchestrA.AlarmGrid.Common.Exception;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.UI.Shared.Util;
using Constants = ArchestrA.AlarmGrid.Common.Constants;

namespace ArchestrA.AlarmGrid.Logic.AlarmManager
{
    public static class AlarmDataHelper
    {

        /// <summary>
        /// Read once when the class is first used. Alarms whose provider carries no node prefix are
        /// assigned this host.
        /// </summary>
        private static string m_HostName = Dns.GetHostName();

        /// <summary>
        /// The event class name is lower-cased so it can be compared with the lower-cased record
        /// class.
        /// </summary>
        private static string m_Event = Constants.AlarmClass.Event.ToString().ToLower();
        private static string m_ACK_ALM = Constants.AlarmState.ACK_ALM.ToString();
        private static string m_ACK = Constants.AlarmState.ACK.ToString();
        private static string m_UNACK_ALM = Constants.AlarmState.UNACK_ALM.ToString();
        private static string m_UNACK = Constants.AlarmState.UNACK.ToString();
        private static string m_UNACK_RTN = Constants.AlarmState.UNACK_RTN.ToString();
        private static string m_ACK_RTN = Constants.AlarmState.ACK_RTN.ToString();
        private static string m_SHELVE_ACK = Constants.AlarmState.SHELVE_ACK.ToString();
        private static string m_SHELVE_UNACK = Constants.AlarmState.SHELVE_UNACK.ToString();
        private static string m_SHELVE_ACK_RTN = Constants.AlarmState.SHELVE_ACK_RTN.ToString();
        private static string m_SHELVE_UNACK_RTN = Constants.AlarmState.SHELVE_UNACK_RTN.ToString();
        /// <summary>
        /// Convert AlarmRecordToAlarm
        /// Node Limitation
        /// </summary>
        /// <param name="alarmRecord"></param>
        /// <returns></returns>
        public static Alarm ConvertAlarmRecordToAlarm(AlarmRecord alarmRecord)
        {
            Alarm alarm = new Alarm();
            
            string aClass= string.Empty;

            
            alarm.Time = alarmRecord.ar_Time;
            alarm.LastChangedTime = alarmRecord.ar_SubTime;
            alarm.TagComment = alarmRecord.TagComment;
            // Upper-casing lets the state tests below compare against the upper-case enum names.
            alarm.State = alarmRecord.ar_State.ToString().ToUpper();

            // An ACK_ALM alarm takes its change time from the ack time and its start time from the
            // original time. Any state containing RTN takes its change time from the return time
            // instead.
            if (alarm.m_State.Equals("ACK_ALM"))
            {
                alarm.LastChangedTime = alarmRecord.ar_AckTime;
                alarm.Time = alarmRecord.ar_OrigTime;
            }
            else if (alarm.m_State.IndexOf("RTN") >= 0)
            {
                alarm.LastChangedTime = alarmRecord.ar_RtnTime;
            }
            
            // A change time whose year is below 2000 is treated as unset and replaced by the
            // original alarm time, so the duration below is measured from a real value.
            if (int.Parse(alarm.LastChangedTime.ToString("yyyy")) < (2000))
            {
                alarm.LastChangedTime = alarmRecord.ar_OrigTime;
            }
            alarm.OriginalAlarmTime = alarmRecord.ar_OrigTime;

            alarm.TagName = alarmRecord.AlarmName;
            alarm.Class = alarmRecord.ar_Class.ToString();
            alarm.Provider = alarmRecord.ProviderName;
            aClass = alarm.m_Class.ToLower();
            // set Node and Provider
            try
            {
                // "\\\\" in code is two backslashes. Example: "\\NodeA\ProvB" loses its prefix and
                // splits into NodeA and ProvB, which become Node and Provider. With fewer than two
                // parts, Provider stays unchanged and Node is not set.
                if (alarm.Provider.IndexOf("\\\\") == 0)
                {
                    // Our provider always start with 2 '\''
                    // Node\Provider
                    string P = alarm.Provider;
                    P = P.Substring(2);
                    string[] Items = P.Split(new string[] { "\\" }, StringSplitOptions.None);
                    if (Items.Length >= 2)
                    {
                        alarm.Node = Items[0];
                        alarm.Provider = Items[1];
                    }
                }
                else
                {
                    // Provider
                    if (alarm.Provider.IndexOf("\\") == 0)
                    {
                        alarm.Provider = alarm.Provider.Substring(1);
                    }
                    alarm.Node = m_HostName;
                }
            }
            catch(Exception ex)
            {
                MessageUtil.LogTraceMessage("Get Alarm Node and Provider Error, the reason is:" + ex.Message);
            }


            alarm.Type = alarmRecord.ar_Type;
            alarm.AlarmID = alarmRecord.ar_AlarmID.ToString();

            bool eventData = false;
            // Events have no state, so State is cleared. For other classes, ACK_ALM is shortened
            // to ACK and UNACK_ALM to UNACK.
            if (aClass.Equals(m_Event))
            {
                alarm.State = string.Empty;
                eventData = true;
            }
            else
            {
                if (alarm.State.Equals(m_ACK_ALM))
                {
                    alarm.State = m_ACK;
                }
                else if (alarm.State.Equals(m_UNACK_ALM))
                {
                    alarm.State = m_UNACK;
                }
            }
            bool unackInCondition = false;
            if (alarm.m_State.Equals(m_UNACK_ALM) || alarm.m_State.Equals(m_UNACK) || alarm.m_State.Equals(m_UNACK_RTN))
            {
                unackInCondition = true;
            }

            // Unacknowledged alarms and events take operator details from the record's own
            // operator fields. All others take them from the Ack fields, with OperatorNode set
            // from AckNode.
            if (unackInCondition || eventData)
            {
                // Unacknolwedge in condition
                alarm.OperatorNode = alarm.Node;
                alarm.Operator = alarmRecord.OperatorName;
                alarm.OperatorDomain = alarmRecord.OperatorDomain;
                alarm.OperatorFullName = alarmRecord.OperatorFullName;
            }
            else
            {
                // Acknoledged out condition
                alarm.OperatorNode = alarmRecord.AckNode;
                alarm.Operator = alarmRecord.AckOperatorName;
                alarm.OperatorDomain = alarmRecord.AckOperatorDomain;
                alarm.OperatorFullName = alarmRecord.AckOperatorFullName;
            }

            alarm.Group = alarmRecord.GroupName;
            alarm.Priority = alarmRecord.ar_wPri;

            if (eventData)
            {
               
                alarm.AlarmComment = alarmRecord.AlarmDescription;
                // For an event whose raw data value reads "9999", value and limit come from the
                // raw ar_ fields. Otherwise the text Value and Limit are preferred, and the raw
                // fields only fill in when they are empty.
                if (StringUtil.ConvertObjToString(alarmRecord.ar_DataValue) == "9999")
                {
                    alarm.Value = StringUtil.ConvertObjToString(alarmRecord.ar_DataValue);
                    alarm.Limit = StringUtil.ConvertObjToString(alarmRecord.ar_Limit);
                }
                else
                {
                    alarm.Value = alarmRecord.Value;
                    if (string.IsNullOrEmpty(alarm.Value))
                    {
                        alarm.Value = StringUtil.ConvertObjToString(alarmRecord.ar_DataValue);
                    }
                    alarm.Limit = alarmRecord.Limit;
                    if (string.IsNullOrEmpty(alarm.Limit))
                    {
                        alarm.Limit = StringUtil.ConvertObjToString(alarmRecord.ar_Limit);
                    }
                }

            }
            else
            {
                // The comment is the alarm description while the alarm is unacknowledged and the
                // ack comment otherwise. SPC class alarms, and any alarm left with an empty
                // comment, fall back to the description.
                if (unackInCondition)
                {
                    alarm.AlarmComment = alarmRecord.AlarmDescription;
                }
                else
                {
                    alarm.AlarmComment = alarmRecord.AckComment;
                }
                if (aClass.Equals("spc") || string.IsNullOrEmpty(alarm.AlarmComment))
                {
                    alarm.AlarmComment = alarmRecord.AlarmDescription;
                }

                // Value and limit follow the same rule as for events: text first, raw field as
                // fallback, but with no "9999" special case.
                if (string.IsNullOrEmpty(alarmRecord.Value))
                {
                    alarm.Value = StringUtil.ConvertObjToString(alarmRecord.ar_DataValue);
                }
                else
                {
                    alarm.Value = alarmRecord.Value;
                }

                if (string.IsNullOrEmpty(alarmRecord.Limit))
                {
                    alarm.Limit = StringUtil.ConvertObjToString(alarmRecord.ar_Limit);
                }
                else
                {
                    alarm.Limit = alarmRecord.Limit;
                }
                
            }

            // The user reals are parsed back from their string form as decimals. A value that does
            // not parse throws, and the array overload catches and logs it.
            alarm.User1 = decimal.Parse(alarmRecord.ar_UserReal1.ToString(), NumberStyles.Float);
            alarm.User2 = decimal.Parse(alarmRecord.ar_UserReal2.ToString(), NumberStyles.Float);
            alarm.User3 = alarmRecord.UserString;

            // Example: a change time 90,000 ms after the original time gives millisecond = 90000.
            // A zero or negative span sets no duration.
            TimeSpan spant = alarm.LastChangedTime - alarm.OriginalAlarmTime;
            Int64 millisecond = Convert.ToInt64(spant.TotalMilliseconds);

            if (millisecond > 0)
            {
                // Ack states get an unacknowledged duration and RTN states get an alarm duration,
                // so ACK_RTN receives both from the same span.
                if (alarm.m_State.Equals(m_ACK) || alarm.m_State.Equals(m_ACK_ALM) || alarm.m_State.Equals(m_ACK_RTN))
                {
                    alarm.UnAckDuration = DateUtil.ConvertMSToTimeFormat(millisecond.ToString());
                }
                if (alarm.m_State.Equals(m_ACK_RTN) || alarm.m_State.Equals(m_UNACK_RTN))
                {
                    alarm.AlarmDuration = DateUtil.ConvertMSToTimeFormat(millisecond.ToString());
                }
            }

            return alarm;
        }

        


        /// <summary>
        /// Returns a new list in input order. A record throwing a SystemException is logged and
        /// left out, while other exception types reach the caller.
        /// </summary>
        public static List<Alarm> ConvertAlarmRecordToAlarm(AlarmRecord[] alarmRecords)
        {
            List<Alarm> alarmList = new List<Alarm>();
            
            // INVALID records are skipped before conversion, without being logged.
            foreach (AlarmRecord alarmRecord in alarmRecords)
            {
                //Skip bad alarms
                if (alarmRecord.ar_Type.Equals("INVALID"))
                    continue;
                try
                {
                    Alarm alarm = ConvertAlarmRecordToAlarm(alarmRecord);
                    alarmList.Add(alarm);
                }
                catch (SystemException ex)
                {
                    MessageUtil.LogErrorMessage("ConvertAlarmRecordToAlarm: Could not convert an alarm:" + ex.Message);
                    //do not handle the exception.
                }
            }
            return alarmList;
        }

    }
}
