/*
 * Static date and time helpers with no mutable state. Two index-aligned token tables translate
 * format strings between a %-token style and .NET custom format strings by repeated string
 * replacement. Three parsers read time zone display strings shaped like "(GMT+05:30) Name",
 * returning the offset in minutes, the bracketed part, or the trailing description. The rest wraps
 * the current time, UTC-to-local conversion, millisecond durations and millisecond-precision
 * equality.
 */
using System;

namespace ElleLix.Common.Util
{
    public class DateUtil
    {
        /// <summary>
        /// Entry i here pairs with entry i of NETTimeFormat, and both converters rely on that
        /// alignment and on the two tables having equal length.
        /// </summary>
        private static string[] GalletoTimeFormat = 
        {
            "%#x",
            "%B",
            "%b",
            "%m",
            "%d",
            "%Y",
            "%y",
            "%H",
            "%I",
            "%M",
            "%S",
            "%s",
            "%p"
        };

        /// <summary>
        /// Longer tokens come before their prefixes ("MMMM" before "MMM" before "MM", "yyyy" before
        /// "yy"), so the reverse replacement consumes the long form whole instead of splitting it.
        /// </summary>
        private static string[] NETTimeFormat = 
        {
            "dddd, MMMM dd, yyyy", 
            "MMMM",
            "MMM",
            "MM",
            "dd",
            "yyyy",
            "yy",
            "HH",
            "hh",
            "mm",
            "ss",
            "fff",
            "tt"
        };
       
        /// <summary>
        /// Uses DateTime.Parse with the current culture; any exception from it counts as "not a
        /// date".
        /// </summary>
        public static bool IsDate(string source)
        {
            try
            {
                DateTime.Parse(source);
            }
            catch
            {
                return false;
            }

            return true;
        }


        public static DateTime GetLocalCurrentTime()
        {
            return DateTime.Now;
        }


        public static DateTime GetUTCCurrentTime()
        {
            return DateTime.UtcNow;
        }

        
        public static DateTime ConvertUTCTimeToLocalTime(DateTime utcTime)
        {
            return utcTime.ToLocalTime();
        }

        /// <summary>
        /// Each replacement runs over the output of the previous one, in table order, so a token's
        /// position in the arrays decides which match wins.
        /// </summary>
        public static string ConvertTimeToNETFormatString(string galletoFormatString)
        {
            string nettimestring = galletoFormatString;

            for (int i = 0; i < GalletoTimeFormat.Length; ++i)
            {
                nettimestring = nettimestring.Replace(GalletoTimeFormat[i], NETTimeFormat[i]);
            }
            
            return nettimestring;
        }

        public static string ConvertTimeToWWFormatString(string netFormatString)
        {
            string wwTimeString = netFormatString;

            // The loop bound comes from the other table, which works because both hold the same
            // number of entries.
            for (int i = 0; i < GalletoTimeFormat.Length; ++i)
            {
                wwTimeString = wwTimeString.Replace(NETTimeFormat[i], GalletoTimeFormat[i]);
            }

            return wwTimeString;
        }


        /// <summary>
        /// For "(GMT+05:30) Name", ')' is at 10, so minutes come from Substring(8,2) = "30" and
        /// hours from Substring(4,3) = "+05", giving 5*60+30 = 330; "(GMT-03:30)" gives -180-30 =
        /// -210.
        /// </summary>
        public static int GetTimeGap(string timeZone)
        {
            if (timeZone == null || timeZone.Length == 0)
                return 0;

            int startpos = 0;

            timeZone = timeZone.Trim();

            startpos = timeZone.IndexOf(')');

            // if the first word not digits it represents the GMT, return zero
            if (startpos == 4)
                return 0;

            // the minutes take the sign of the hours
            int minutes = Int32.Parse(timeZone.Substring(startpos - 2, 2));
            if (timeZone[4] == '-')
                minutes = -minutes;

            return int.Parse(timeZone.Substring(4, 3)) * 60 + minutes;
        }

        /// <summary>
        /// Returns the text between the leading '(' and the first ')', e.g. "GMT+05:30".
        /// </summary>
        public static string GetShortTimeZone(string timeZone)
        {
            if (timeZone == null || timeZone.Length == 0)
                return "";

            int startpos = 0;

            timeZone = timeZone.Trim();

            startpos = timeZone.IndexOf(')');

            // if the first word not digits it represents the GMT, return GMT
            if (startpos == 4)
                return "GMT";

            return timeZone.Substring(1, startpos - 1); 
        }
 
        public static string GetTimeZoneString(string timeZone)
        {
            if (timeZone == null || timeZone.Length == 0)
                return "";

            int startpos = 0;

            timeZone = timeZone.Trim();

            startpos = timeZone.IndexOf(')');

            // Nothing follows ')', so there is no description. With no ')' at all, startpos is -1
            // and the whole trimmed string is returned.
            if (timeZone.Length <= startpos + 1)
                return "";

            return timeZone.Substring(startpos+1, timeZone.Length - startpos - 1).Trim();
        }

     
        public static string GetCurrentTimeZone()
        {
            // Always the standard-time name, even while daylight saving is in effect.
            return TimeZone.CurrentTimeZone.StandardName;
        }

        /// <summary>
        /// Convert time in milliseconds to a "ddd HH:mm:ss.fff" string
        /// </summary>
        public static string ConvertMSToTimeFormat(string ms)
        {
            int val;

            if (!int.TryParse(ms, out val))
                return "";

            int MSInOneDay = 60 * 60 * 1000 * 24;
            int MSInOneHour = 60 * 60 * 1000;
            int MSInOneMinute = 60 * 1000;
            int MSInOneSecond = 1000;

            int time = int.Parse(ms);

            // Example: 90061001 ms splits into 1 day, 1 hour, 1 minute, 1 second and 1 ms, giving
            // "001 01:01:01.001".
            int day = time / MSInOneDay;
            int hour = (time - day * MSInOneDay) / MSInOneHour;
            int minute = (time - day * MSInOneDay - hour * MSInOneHour) / MSInOneMinute;
            int second = (time - day * MSInOneDay - hour * MSInOneHour - minute * MSInOneMinute) / MSInOneSecond;
            int mssecond = (time - day * MSInOneDay - hour * MSInOneHour - minute * MSInOneMinute - second * MSInOneSecond);
            
            return day.ToString("D3") + ' ' + hour.ToString("D2") + ':' + minute.ToString("D2") + ':' + second.ToString("D2") + '.' + mssecond.ToString("D3");
        }

        public static bool IsDateEqual(DateTime dt1, DateTime dt2)
        {
            // Comparing formatted text ignores ticks below one millisecond and the DateTime Kind.
            string format = "yyyy-MM-dd HH:mm:ss.fff";

            if ( dt1.ToString(format).ToLower() == dt2.ToString(format).ToLower())
            {
                return true;
            }

            return false;
        }
    }
}
