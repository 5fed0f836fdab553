/*
 * Keeps the start, end and length of the time range the alarm grid queries, plus the
 * aaTimeRangeEnumeration value that chose it, stored as an int. Lengths are measured by
 * short-lived aaTimeRangePicker instances built from the stored start and end. For the five
 * sliding range values, or when the grid runs in UpdateToCurrentTime mode, the StartDate and
 * EndDate getters recompute against the current time on every read, so reading them changes state.
 * SetStartAndEndTimes accepts two or three of start, end and duration and reports bad combinations
 * through the grid's error display.
 */
namespace ArchestrA.AlarmGrid.UI.Grid.Properties
{
    using System;
    using ArchestrA.AlarmGrid.Common.Constants;
    using ArchestrA.AlarmGrid.Common.Util;
    using ElleLix.Common.Util;
    using ArchestrA.HistClient.UI;
    using ArchestrA.HistClient.Database;
    using ArchestrA.AlarmGrid.UI.Grid;
    using System.Globalization;

    [Serializable]
    public class TimeRangePicker : IDisposable, ICloneable
    {
        /// <summary>
        /// Range length in milliseconds. DurationMS, SetDuration and SetStartAndEndTimes update it;
        /// SetStartTime and SetEndTime leave it alone.
        /// </summary>
        internal double m_DurationMS;
        private IGridMgr m_GridMgr =null;
        private AlarmClient m_ControlGrid = null;
        /// <summary>
        /// The initial range is the hour before construction.
        /// </summary>
        internal DateTime m_StartDate = DateUtil.GetLocalCurrentTime().AddHours(-1);
        internal DateTime m_EndDate = DateUtil.GetLocalCurrentTime();
        string m_Format = "";
        /// <summary>
        /// Holds an aaTimeRangeEnumeration value as its integer; the getters and SetDuration
        /// compare it with the enumeration's values.
        /// </summary>
        internal int m_TimeDuration = 6;

        private TimeRangePicker()
        { }
        public TimeRangePicker(IGridMgr gridMgr, AlarmClient controlGrid)
        {
            m_GridMgr = gridMgr;
            m_ControlGrid = controlGrid;
        }
        public double DurationMS
        {
            get { return m_DurationMS; }
            set 
            {
                // Negative lengths are ignored. A valid length switches to the custom range and
                // moves the start back from the current end; for example, end 10:00 with 1,800,000
                // ms gives start 09:30.
                if (value >= 0)
                {
                    m_DurationMS = value;
                    // ToString("d") prints the enum's underlying number, so int.Parse yields its
                    // integer value. The same pattern is used everywhere m_TimeDuration is
                    // compared.
                    m_TimeDuration = int.Parse(aaTimeRangeEnumeration.CustomTimeRange.ToString("d"));
                    m_StartDate = m_EndDate.AddMilliseconds(-1 * value); 
                }
            }
        }
        public string StartDate
        {
            get 
            {
                IFormatProvider dtfi = CultureInfo.CurrentUICulture;
                // For a sliding range, SetDuration recomputes both start and end from the current
                // time before formatting. Otherwise, in UpdateToCurrentTime mode, only the start
                // moves, to now minus the stored length.
                if (m_TimeDuration == int.Parse(aaTimeRangeEnumeration.TimeRange_Last_Hour_Sliding.ToString("d"))
                    || m_TimeDuration == int.Parse(aaTimeRangeEnumeration.TimeRange_Yesterday_Sliding.ToString("d"))
                    || m_TimeDuration == int.Parse(aaTimeRangeEnumeration.TimeRange_Last_24_Hrs_Sliding.ToString("d"))
                    || m_TimeDuration == int.Parse(aaTimeRangeEnumeration.TimeRange_MinutesSinceMidnight_Sliding.ToString("d"))
                    || m_TimeDuration == int.Parse(aaTimeRangeEnumeration.TimeRange_Last_7_Days_Sliding.ToString("d")))
                {
                    SetDuration(m_TimeDuration);
                }
                else if (m_ControlGrid.UpdateToCurrentTime)
                {
                    m_StartDate = DateUtil.GetLocalCurrentTime().AddMilliseconds(-1 * m_DurationMS); 
                }
                else if (m_StartDate.ToString(dtfi) == "")
                    m_StartDate = DateUtil.GetLocalCurrentTime().AddHours(-1);
                // Formats with the current UI culture, the culture SetStartAndEndTimes and
                // SetStartTime parse with, so a value read here can be written back.
                return m_StartDate.ToString(dtfi);   
            }
        }
        public string EndDate
        {
            get 
            {
                IFormatProvider dtfi = CultureInfo.CurrentUICulture;
                if (m_TimeDuration == int.Parse(aaTimeRangeEnumeration.TimeRange_Last_Hour_Sliding.ToString("d"))
                    || m_TimeDuration == int.Parse(aaTimeRangeEnumeration.TimeRange_Yesterday_Sliding.ToString("d"))
                    || m_TimeDuration == int.Parse(aaTimeRangeEnumeration.TimeRange_Last_24_Hrs_Sliding.ToString("d"))
                    || m_TimeDuration == int.Parse(aaTimeRangeEnumeration.TimeRange_MinutesSinceMidnight_Sliding.ToString("d"))
                    || m_TimeDuration == int.Parse(aaTimeRangeEnumeration.TimeRange_Last_7_Days_Sliding.ToString("d")))
                {
                    SetDuration(m_TimeDuration);
                }
                else if (m_ControlGrid.UpdateToCurrentTime)
                {
                    // In UpdateToCurrentTime mode the end is pinned to now. The start follows on
                    // the next StartDate read, as now minus m_DurationMS.
                    m_EndDate = DateUtil.GetLocalCurrentTime(); 
                }
                else if (m_EndDate.ToString(dtfi) == "")
                {
                    m_EndDate = DateUtil.GetLocalCurrentTime();
                }
                return m_EndDate.ToString(dtfi);   
            }
        }
        public string Format
        {
            get { return m_Format; }
            set 
            {
                // Null or empty is ignored and the previous format is kept.
                if (!string.IsNullOrEmpty(value))
                {
                    m_Format = value;
                }
            }
        }
        public int TimeDuration
        {
            get { return m_TimeDuration; }
            set 
            {
                // Routed through SetDuration, so out-of-range values show an error and leave the
                // range unchanged.
                SetDuration(value);
            }
        }
        #region methods
        public void GetStartAndEndTimes(ref string string1, ref string string2)
        {
            // Forwarded to the grid manager given to the constructor; RefreshTimes below is
            // forwarded the same way.
            m_GridMgr.GetStartAndEndTimes(ref string1, ref string2);
        }
        public void RefreshTimes(bool isRefresh)
        {
            m_GridMgr.RefreshTimes(isRefresh);
        }
        public void SetStartAndEndTimes(string startTime, string endTime, int duration)
        {
            // nParams counts how many of the three inputs are usable. The branches below then pick
            // one case in a fixed order.
            int nParams = 0;
            bool bStartTime = false;
            bool bEndTime = false;
            bool bDuration = false;
            DateTime start;
            DateTime end;
            IFormatProvider dtfi = CultureInfo.CurrentUICulture;
            // An empty or unparsable string only leaves its flag false; it raises no error by
            // itself.
            if (DateTime.TryParse(startTime, dtfi, DateTimeStyles.None, out start))
            {
                nParams++;
                bStartTime = true;
                start = DateTime.Parse(startTime, dtfi);
            }
            if (DateTime.TryParse(endTime, dtfi, DateTimeStyles.None, out end))
            {
                nParams++;
                bEndTime = true;
                end = DateTime.Parse(endTime, dtfi);
            }
            // A duration counts only when strictly above CustomTimeRange and not above
            // Last_7_Days_Sliding, so passing CustomTimeRange itself counts as no duration.
            if (duration > int.Parse(aaTimeRangeEnumeration.CustomTimeRange.ToString("d")) &&
                duration <= int.Parse(aaTimeRangeEnumeration.TimeRange_Last_7_Days_Sliding.ToString("d")))
            {
                nParams++;
                bDuration = true;
            }

            // A sliding duration wins over everything else. Only the range type is stored, and any
            // parsed start or end is ignored. SetDuration produces the actual times on the next
            // StartDate or EndDate read.
            if ((bDuration && ((duration == int.Parse(aaTimeRangeEnumeration.TimeRange_Last_Hour_Sliding.ToString("d")))
                || duration == int.Parse(aaTimeRangeEnumeration.TimeRange_Yesterday_Sliding.ToString("d"))
                || duration == int.Parse(aaTimeRangeEnumeration.TimeRange_Last_24_Hrs_Sliding.ToString("d"))
                || duration == int.Parse(aaTimeRangeEnumeration.TimeRange_MinutesSinceMidnight_Sliding.ToString("d"))
                || duration == int.Parse(aaTimeRangeEnumeration.TimeRange_Last_7_Days_Sliding.ToString("d"))
                )))
            {
                m_TimeDuration = duration;
                GetDurationMS(duration);
            }
            else if (m_ControlGrid.UpdateToCurrentTime)
            {
                // In UpdateToCurrentTime mode the times are ignored and a valid duration is
                // required.
                if (bDuration)
                {
                    m_DurationMS = GetDurationMS(duration);
                    m_TimeDuration = duration;
                }
                else
                {
                    m_ControlGrid.RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_InvalidDuration"));
                }
            }
            else if (nParams < 2)
            {
                m_ControlGrid.RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_NoEnoughParameters"));
            }
            else if (nParams == 3)
            {
                // With all three given they must agree exactly: end has to equal start plus the
                // length that GetDurationMS returns.
                if (end == start.AddMilliseconds(GetDurationMS(duration)))
                {
                    m_StartDate = start;
                    m_EndDate = end;
                    m_DurationMS = GetDurationMS(duration);
                    m_TimeDuration = duration;
                }
                else
                {
                    m_ControlGrid.RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_DateAndDurationNotMatch"));
                }
            }
            else if (nParams == 2)
            {
                // With two inputs: start and end make a custom range (08:00 to 09:00 stores
                // 3,600,000 ms); start with duration derives the end; otherwise the pair is end
                // with duration, and the start is derived backwards.
                if (bStartTime && bEndTime)
                {
                    if (start > end)
                    {
                        m_ControlGrid.RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_StartLargeThanEnd"));
                    }
                    else
                    {
                        m_StartDate = start;
                        m_EndDate = end;
                        m_DurationMS = end.Subtract(start).TotalMilliseconds;
                        m_TimeDuration = int.Parse(aaTimeRangeEnumeration.CustomTimeRange.ToString("d"));
                    }
                }
                else if (bStartTime && bDuration)
                {
                    m_StartDate = start;
                    // GetDurationMS measures against the currently stored start and end, not
                    // against the parsed start.
                    m_EndDate = start.AddMilliseconds(GetDurationMS(duration));
                    m_DurationMS = GetDurationMS(duration);
                    m_TimeDuration = duration;
                }
                else
                {
                    m_StartDate = end.AddMilliseconds(GetDurationMS(duration) * (-1));
                    m_EndDate = end;
                    m_DurationMS = GetDurationMS(duration);
                    m_TimeDuration = duration;
                }
            }
        }
        /// <summary>
        /// Builds a throwaway picker from the stored start, end and range type and returns its
        /// length. No fields are changed.
        /// </summary>
        private double GetDurationMS(int duration)
        {
            aaTimeRangePicker timeRange = new aaTimeRangePicker();
            timeRange.SetAbsoluteDateMode();
            timeRange.SetStartAndEndTimes(m_StartDate, m_EndDate, (aaTimeRangeEnumeration)duration);
            if (m_ControlGrid.UpdateToCurrentTime)
                timeRange.UpdateToCurrentTimeState = aaUpdateToCurrentTimeState.UpdateToCurrentTime_On;
            return timeRange.DurationMS;
        }
        #endregion
        #region property
        internal void SetStartTime(string starttime)
        {
            try
            {
                IFormatProvider dtfi = CultureInfo.CurrentUICulture;
                // Parses with the current UI culture. On failure it shows the exception text and
                // resets the start; the duration fields are untouched either way.
                DateTime st = DateTime.Parse(starttime, dtfi);
                m_StartDate = st;
            }
            catch (Exception exp)
            {
                m_ControlGrid.RuntimeBehaviorManager.DisplayErrorMessage(exp.Message);
                m_StartDate = DateUtil.GetLocalCurrentTime().AddHours(-1);//to one hour before.
            }
        }
        internal void SetEndTime(string endtime)
        {
            try
            {
                IFormatProvider dtfi = CultureInfo.CurrentUICulture;
                DateTime et = DateTime.Parse(endtime, dtfi);
                m_EndDate = et;
            }
            catch (Exception exp)
            {
                m_ControlGrid.RuntimeBehaviorManager.DisplayErrorMessage(exp.Message);
                // Falls back to the current time when endtime cannot be parsed.
                m_EndDate = DateUtil.GetLocalCurrentTime();
            }
        }
        internal void SetDuration(int duration)
        {
            // Accepts CustomTimeRange through Last_7_Days_Sliding inclusive, by comparing integer
            // values.
            if (duration >= int.Parse(aaTimeRangeEnumeration.CustomTimeRange.ToString("d")) &&
                duration <= int.Parse(aaTimeRangeEnumeration.TimeRange_Last_7_Days_Sliding.ToString("d")))
            {
                aaTimeRangePicker timeRange = new aaTimeRangePicker();
                timeRange.SetAbsoluteDateMode();
                timeRange.SetStartAndEndTimes(m_StartDate, m_EndDate, (aaTimeRangeEnumeration)duration);

                // For sliding ranges, or when the grid follows the current time, the picker
                // supplies both times relative to now. Otherwise the end stays fixed and the start
                // moves back by the picker's length.
                if (m_ControlGrid.UpdateToCurrentTime ||
                    duration == int.Parse(aaTimeRangeEnumeration.TimeRange_Last_Hour_Sliding.ToString("d"))
                    || duration == int.Parse(aaTimeRangeEnumeration.TimeRange_Yesterday_Sliding.ToString("d"))
                    || duration == int.Parse(aaTimeRangeEnumeration.TimeRange_Last_24_Hrs_Sliding.ToString("d"))
                    || duration == int.Parse(aaTimeRangeEnumeration.TimeRange_MinutesSinceMidnight_Sliding.ToString("d"))
                    || duration == int.Parse(aaTimeRangeEnumeration.TimeRange_Last_7_Days_Sliding.ToString("d")))
                {
                    timeRange.UpdateToCurrentTimeState = aaUpdateToCurrentTimeState.UpdateToCurrentTime_On;
                    timeRange.GetStartAndEndTimes(out m_StartDate, out m_EndDate);
                }
                else
                {
                    m_StartDate = m_EndDate.AddMilliseconds((double)-1 * timeRange.DurationMS);
                }
                m_TimeDuration = duration;
                m_DurationMS = timeRange.DurationMS;
            }
            else
            {
                m_ControlGrid.RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_InvalidDuration"));
            }
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // The grid manager and grid references are shared with the original. Format goes
            // through its setter, which skips an empty value, so the clone keeps its own empty
            // default in that case.
            return new TimeRangePicker(m_GridMgr, m_ControlGrid){m_DurationMS = this.DurationMS, m_StartDate = this.m_StartDate, m_EndDate = this.m_EndDate, Format = this.Format, m_TimeDuration = this.m_TimeDuration};
        }

        #endregion  
    }
}
