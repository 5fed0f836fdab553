using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ArchestrA.AlarmGrid.Common.Localization;

namespace ArchestrA.AlarmGrid.Common.Util
{
    /// <summary>Culture of stored times, and the host application's alarm groups.</summary>
    public static class Util
    {
        /// <summary>Alarm group file of the host application: one [group] section, one provider query per line.</summary>
        private const string AlarmGroupFile = "AlarmGroups.ini";

        /// <summary>Stored times are written and read with the invariant culture.</summary>
        public static CultureInfo GetDefaultCultureInfo()
        {
            return CultureInfo.InvariantCulture;
        }

        /// <summary>True when the host application has an alarm group file; path is set to it.</summary>
        public static bool IsAlrmgrpFileExist(ref string path)
        {
            path = Path.Combine(AlmCmtLocalization.InTouchAppPath, AlarmGroupFile);
            return File.Exists(path);
        }

        /// <summary>The provider queries of the alarm group, followed by a null entry; only the null entry when the group is unknown.</summary>
        public static string[] GetProviderStrs(string group, string path)
        {
            List<string> providers = new List<string>();
            foreach (KeyValueItem item in new IniHelper(path).GetSectionValuesAsList(group))
                providers.Add(string.IsNullOrEmpty(item.Value) ? item.Key : item.Value);
            providers.Add(null);
            return providers.ToArray();
        }
    }
}
