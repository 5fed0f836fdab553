using System;

namespace ArchestrA.AlarmGrid.UI.Grid.Properties
{
    /// <summary>The time range settings as saved in the graphic (TimeRangePicker itself is not serializable).</summary>
    [Serializable]
    public class TimeRangePicker1
    {
        public string StartDate;
        public string EndDate;
        public double DurationMS;
        public string Format;
        public int TimeDuration;

        public void CloneFromTimeRangePicker(TimeRangePicker timeRangePicker)
        {
            StartDate = timeRangePicker.StartDate;
            EndDate = timeRangePicker.EndDate;
            DurationMS = timeRangePicker.DurationMS;
            Format = timeRangePicker.Format;
            TimeDuration = timeRangePicker.TimeDuration;
        }
    }
}
