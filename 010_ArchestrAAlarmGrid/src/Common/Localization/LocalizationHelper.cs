using System.Globalization;
using System.IO;
using ArchestrA.AlarmGrid.Common.Util;

namespace ArchestrA.AlarmGrid.Common.Localization
{
    /// <summary>
    /// Texts of alarm records in the host's language. The host supplies no translations here, so the record's
    /// own text is shown: the localized state when the caller has one, the grid's string table for classes and types.
    /// </summary>
    public class LocalizationHelper
    {
        public string GetLocalizedState(string state, string localizedState)
        {
            return string.IsNullOrEmpty(localizedState) ? state : localizedState;
        }

        public string GetLocalizedAlarmComment(string tagName, string provider, string group, string comment)
        {
            return comment;
        }

        public string GetLocalizedTagComment(string tagName, string comment)
        {
            return comment;
        }

        public string GetLocalizedClass(string alarmClass)
        {
            return StringUtil.GetLocalizationString(alarmClass);
        }

        public string GetLocalizedType(string alarmType)
        {
            return StringUtil.GetLocalizationString(alarmType);
        }

        /// <summary>The language the texts are shown in.</summary>
        public uint GetCurrentLanguageID()
        {
            return (uint)CultureInfo.CurrentUICulture.LCID;
        }

        /// <summary>True when the host application's folder is there to be watched for a change of language.</summary>
        public bool IsInInTouchPath()
        {
            return Directory.Exists(AlmCmtLocalization.InTouchAppPath);
        }
    }
}
