namespace ArchestrA.AlarmGrid.UI {
    using System;

    /// <summary>
    /// The grid's error and warning messages (table FENTEVEX_Error.resx), read by name here and by key
    /// through StringUtil.GetErrorMessage.
    /// </summary>
    internal class FENTEVEX_Error {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("ArchestrA.AlarmGrid.UI.FENTEVEX_Error", typeof(FENTEVEX_Error).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string Error_HideAlarm { get { return ResourceManager.GetString("Error_HideAlarm", resourceCulture); } }
        internal static string Error_HidingLimitExceed { get { return ResourceManager.GetString("Error_HidingLimitExceed", resourceCulture); } }
        internal static string Error_HistoryBlocksConnection { get { return ResourceManager.GetString("Error_HistoryBlocksConnection", resourceCulture); } }
        internal static string Error_InvalidColumnSet { get { return ResourceManager.GetString("Error_InvalidColumnSet", resourceCulture); } }
        internal static string Error_InvalidSortSet { get { return ResourceManager.GetString("Error_InvalidSortSet", resourceCulture); } }
        internal static string Error_NoDBName { get { return ResourceManager.GetString("Error_NoDBName", resourceCulture); } }
        internal static string Error_NoDomain { get { return ResourceManager.GetString("Error_NoDomain", resourceCulture); } }
        internal static string Error_NoServerName { get { return ResourceManager.GetString("Error_NoServerName", resourceCulture); } }
        internal static string Error_NoUserName { get { return ResourceManager.GetString("Error_NoUserName", resourceCulture); } }
        internal static string Warning_FilterLimitExceed { get { return ResourceManager.GetString("Warning_FilterLimitExceed", resourceCulture); } }
        internal static string Warning_ReSubscribe { get { return ResourceManager.GetString("Warning_ReSubscribe", resourceCulture); } }
    }
}
