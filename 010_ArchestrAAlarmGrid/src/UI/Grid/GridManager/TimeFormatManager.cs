using System;
using System.Globalization;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.Common.Util;
using ElleLix.HistClient.Database;
using ElleLix.HistClient.Util;

namespace ArchestrA.AlarmGrid.UI.Grid.GridManager
{
    /// <summary>
    /// Times as the grid shows them: in the control's time format (a .NET format, or a user-defined "%"-token
    /// format) and in the control's time zone (blank: the machine's zone).
    /// </summary>
    public class TimeFormatManager : BaseManager
    {
        public TimeFormatManager(AlarmClient controlGrid)
        {
            GridControl = controlGrid;
        }

        /// <summary>The .NET format of a new control: the culture's short date and long time.</summary>
        public static string GetDetaultNetFormat()
        {
            DateTimeFormatInfo format = CultureInfo.CurrentCulture.DateTimeFormat;
            return format.ShortDatePattern + " " + format.LongTimePattern;
        }

        /// <summary>The .NET format of the control's time format (a user-defined "%" format is converted).</summary>
        public string GetShowTimeFormat()
        {
            if (GridControl.m_TimeFormatType == TimeFormatType.UserDefined)
                return DateUtil.ConvertTimeToNETFormatString(GridControl.m_TimeFormat_Format);
            return GridControl.m_TimeFormat_Format;
        }

        public string GetTimeString(DateTime time)
        {
            return time.ToString(GetShowTimeFormat());
        }

        /// <summary>The zone of that name (standard, display or registry name); the machine's zone for a blank name.</summary>
        public aaTimeZone GetTimeZone(aaServers servers, string timeZone)
        {
            if (servers == null)
                servers = new aaServers();
            if (string.IsNullOrEmpty(timeZone) || timeZone.Trim() == "")
                return servers.TimeZones.LocalTimeZone;
            return servers.TimeZones.GetTimeZoneByRegistryName(timeZone.Trim());
        }

        public aaTimeZone GetTimeZoneByDisplayName(aaServers servers, string displayName)
        {
            return GetTimeZone(servers, displayName);
        }

        /// <summary>True for a blank name (the machine's zone) or a zone the machine has.</summary>
        public bool CheckTimeZone(aaServers servers, string timeZone)
        {
            return timeZone == null || timeZone.Trim() == "" || GetTimeZone(servers, timeZone) != null;
        }

        private TimeZoneInfo Zone(string timeZone)
        {
            aaTimeZone zone = GetTimeZone(null, timeZone);
            return zone == null ? TimeZoneInfo.Local : TimeZoneInfo.FindSystemTimeZoneById(zone.RegistryName);
        }

        /// <summary>A time of the machine's zone in the control's zone.</summary>
        public DateTime GetTimeByZone(DateTime localTime)
        {
            return TimeZoneInfo.ConvertTime(DateTime.SpecifyKind(localTime, DateTimeKind.Unspecified), TimeZoneInfo.Local, Zone(GridControl.TimeZone.m_TimeZone));
        }

        /// <summary>A UTC time in the control's zone.</summary>
        public DateTime GetTimeFromUTCByZone(DateTime utcTime)
        {
            return TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utcTime, DateTimeKind.Unspecified), Zone(GridControl.TimeZone.m_TimeZone));
        }

        /// <summary>A time of the control's zone in UTC.</summary>
        public DateTime GetUTCTimeFromLocal(DateTime localTime)
        {
            return TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(localTime, DateTimeKind.Unspecified), Zone(GridControl.TimeZone.m_TimeZone));
        }

        /// <summary>A time shown in the old zone, moved to the new zone.</summary>
        public DateTime GetNewTime(DateTime time, aaServers servers, string newTimeZone, string oldTimeZone)
        {
            return TimeZoneInfo.ConvertTime(DateTime.SpecifyKind(time, DateTimeKind.Unspecified), Zone(oldTimeZone), Zone(newTimeZone));
        }
    }
}
