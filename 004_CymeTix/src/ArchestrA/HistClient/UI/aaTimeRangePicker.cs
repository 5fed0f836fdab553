using System;
using System.Windows.Forms;

namespace ArchestrA.HistClient.UI
{
    /// <summary>Time ranges the picker offers: a custom range, fixed lengths before the end time, and calendar ranges;
    /// the trend's options (025) also keep a history or replay range.</summary>
    public enum aaTimeRangeEnumeration
    {
        CustomTimeRange = 0,
        aaTimeRangeLast5Minutes,
        e_Last_08_Hours,
        e_Last_12_Hours,
        e_Today,
        e_This_Weeke,
        aaTimeRangeLast1Hour,
        e_This_Month,
        TimeRange_Last_Hour_Sliding,
        TimeRange_Last_24_Hrs_Sliding,
        TimeRange_Yesterday_Sliding,
        TimeRange_MinutesSinceMidnight_Sliding,
        TimeRange_Last_7_Days_Sliding,
        History,
        Replay,
        Last5Min = aaTimeRangeLast5Minutes
    }

    public enum aaTrendMode
    {
        aaNoTrend
    }

    /// <summary>Whether the end of the range follows the current time.</summary>
    public enum aaUpdateToCurrentTimeState
    {
        aaUpdateToCurrentTimeInitialize,
        UpdateToCurrentTime_On
    }

    /// <summary>
    /// Picks a time range: start and end time, and the range that sets them (a custom range keeps both as given,
    /// the others compute the start from the end, or both from the current time when the end follows it).
    /// Its panel holds the start picker, the range list and the end picker, in that order.
    /// </summary>
    public class aaTimeRangePicker : UserControl
    {
        private readonly DateTimePicker m_Start = new DateTimePicker();
        private readonly ComboBox m_Range = new ComboBox();
        private readonly DateTimePicker m_End = new DateTimePicker();
        private aaTimeRangeEnumeration m_TimeDuration = aaTimeRangeEnumeration.CustomTimeRange;
        private aaUpdateToCurrentTimeState m_UpdateState = aaUpdateToCurrentTimeState.aaUpdateToCurrentTimeInitialize;
        private long m_DurationMS;

        public aaTimeRangePicker()
        {
            const string format = "yyyy-MM-dd HH:mm:ss";
            FlowLayoutPanel panel = new FlowLayoutPanel();
            panel.Dock = DockStyle.Fill;
            m_Start.Format = m_End.Format = DateTimePickerFormat.Custom;
            m_Start.CustomFormat = m_End.CustomFormat = format;
            m_Start.Width = m_End.Width = 150;
            m_Range.DropDownStyle = ComboBoxStyle.DropDownList;
            m_Range.Width = 220;
            foreach (aaTimeRangeEnumeration range in Enum.GetValues(typeof(aaTimeRangeEnumeration)))
                m_Range.Items.Add(range);
            m_Range.SelectedItem = m_TimeDuration;
            m_Range.SelectedIndexChanged += delegate { TimeDuration = (aaTimeRangeEnumeration)m_Range.SelectedItem; };
            m_Start.ValueChanged += delegate { if (m_TimeDuration == aaTimeRangeEnumeration.CustomTimeRange) m_DurationMS = Length(); };
            m_End.ValueChanged += delegate { if (m_TimeDuration == aaTimeRangeEnumeration.CustomTimeRange) m_DurationMS = Length(); };
            panel.Controls.Add(m_Start);
            panel.Controls.Add(m_Range);
            panel.Controls.Add(m_End);
            Controls.Add(panel);
            Height = 60;
            Width = 540;
        }

        public DateTime StartDate
        {
            get { return m_Start.Value; }
            set { m_Start.Value = value; }
        }

        public DateTime EndDate
        {
            get { return m_End.Value; }
            set { m_End.Value = value; }
        }

        /// <summary>Length of the range in milliseconds; setting it on a custom range moves the start.</summary>
        public long DurationMS
        {
            get { return m_DurationMS; }
            set
            {
                m_DurationMS = value;
                m_Start.Value = m_End.Value.AddMilliseconds(-value);
            }
        }

        public aaTimeRangeEnumeration TimeDuration
        {
            get { return m_TimeDuration; }
            set
            {
                m_TimeDuration = value;
                if (!Equals(m_Range.SelectedItem, value))
                    m_Range.SelectedItem = value;
                Apply();
            }
        }

        public aaUpdateToCurrentTimeState UpdateToCurrentTimeState
        {
            get { return m_UpdateState; }
            set
            {
                m_UpdateState = value;
                Apply();
            }
        }

        public aaTrendMode TrendMode { get; set; }

        public bool WebPanelOrientation { get; set; }

        /// <summary>Start and end are absolute times (not relative to the current time).</summary>
        public void SetAbsoluteDateMode()
        {
        }

        public void SetStartAndEndTimes(DateTime startTime, DateTime endTime, aaTimeRangeEnumeration range)
        {
            m_Start.Value = startTime;
            m_End.Value = endTime;
            TimeDuration = range;
        }

        public void SetStartAndEndTimes(DateTime startTime, DateTime endTime, int range)
        {
            SetStartAndEndTimes(startTime, endTime, (aaTimeRangeEnumeration)range);
        }

        public void GetStartAndEndTimes(out DateTime startTime, out DateTime endTime)
        {
            startTime = m_Start.Value;
            endTime = m_End.Value;
        }

        private long Length()
        {
            return (long)(m_End.Value - m_Start.Value).TotalMilliseconds;
        }

        /// <summary>Sets start (and, when the end follows the current time or the range is a calendar range, the end) from the range.</summary>
        private void Apply()
        {
            DateTime now = DateTime.Now;
            DateTime today = now.Date;
            DateTime end = m_UpdateState == aaUpdateToCurrentTimeState.UpdateToCurrentTime_On ? now : m_End.Value;
            DateTime start;
            switch (m_TimeDuration)
            {
                case aaTimeRangeEnumeration.aaTimeRangeLast5Minutes: start = end.AddMinutes(-5); break;
                case aaTimeRangeEnumeration.aaTimeRangeLast1Hour:
                case aaTimeRangeEnumeration.TimeRange_Last_Hour_Sliding: start = end.AddHours(-1); break;
                case aaTimeRangeEnumeration.e_Last_08_Hours: start = end.AddHours(-8); break;
                case aaTimeRangeEnumeration.e_Last_12_Hours: start = end.AddHours(-12); break;
                case aaTimeRangeEnumeration.TimeRange_Last_24_Hrs_Sliding: start = end.AddHours(-24); break;
                case aaTimeRangeEnumeration.TimeRange_Last_7_Days_Sliding: start = end.AddDays(-7); break;
                case aaTimeRangeEnumeration.e_Today:
                case aaTimeRangeEnumeration.TimeRange_MinutesSinceMidnight_Sliding: end = now; start = today; break;
                case aaTimeRangeEnumeration.e_This_Weeke: end = now; start = today.AddDays(-(int)today.DayOfWeek); break;
                case aaTimeRangeEnumeration.e_This_Month: end = now; start = new DateTime(today.Year, today.Month, 1); break;
                case aaTimeRangeEnumeration.TimeRange_Yesterday_Sliding: end = today; start = today.AddDays(-1); break;
                default:
                    m_DurationMS = Length();
                    return;
            }
            m_End.Value = end;
            m_Start.Value = start;
            m_DurationMS = Length();
        }
    }
}
