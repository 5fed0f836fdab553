using System.Drawing;

namespace ArchestrA.AlarmGrid.Common.Constants
{
    public class ConstValues
    {
        public ConstValues() { }

        /// <summary>
        /// Three colour ranges, each with four colours.
        /// </summary>
        public const int COLOR_RANGE_COUNT = 3;
        public const int COLOR_RANGE_COLOR_COUNT = 4;

        public const string DEFAULT_FILTER_NAME = "Default";
        public const string NONE_ITEM_NAME = "None";
        public const string ICON_ENABLED = "FENTEVEX.Enabled.Icon";
        public const string ICON_DISABLED = "FENTEVEX.Disabled.Icon";

        public const string DEFAULT_DATABASE_NAME = "WWAlmDb";

        /// <summary>
        /// Upper bound for a column width. Three digits of width input give at most 999.
        /// </summary>
        public const int MAX_COLUMN_WIDTH = 1000;
        public const int MAX_DISPLAY_COLUMN_LENGTH = 32;
        /// <summary>
        /// Largest number of digits accepted for a column width entry.
        /// </summary>
        public const int MAX_COLUMN_WIDTH_LENGHT = 3;

        /// <summary>
        /// Built from the enum name at type initialisation, so renaming GridColumnName.TimeLCT
        /// changes the default sort column.
        /// </summary>
        public static string FIRST_SORT_COLUMN_DEFAULT = GridColumnName.TimeLCT.ToString();


        // The user names and their passwords used to log in to the alarm database
        // with existing credentials, without asking the user for them.
        public const string WWALMDB_ADMIN_USER = "wwAdmin";
        public const string WWALMDB_ADMIN_PASSWORD = "<ADMIN_PASSWORD>";
        public const string WWALMDB_USER_USER = "wwuser";
        public const string WWALMDB_USER_PASSWORD = "<USER_PASSWORD>";

        // The field names in dataset
        public const string PROPERTY_NAME_QUERYFILTERS = "QueryFilters";
        public const string PROPERTY_NAME_COLORS = "Colors";
        public const string PROPERTY_NAME_RUNTIMEBEHAVIOR = "RuntimeBehavior";
        public const string PROPERTY_NAME_TIMEFORMATANDZONE = "TimeFormatAndZone";
        public const string PROPERTY_NAME_ALARMMODE = "AlarmMode";
        public const string PROPERTY_NAME_COLUMNSDETAIL = "ColumnsDetail";

        // Strings for authentication types for Security Configuration Wizard to use
        public const string WINDOWS_INTEGRATED_AUTHENTICATION = "Windows Integrated";
        public const string WINDOWS_ACCOUNT_AUTHENTICATION = "Windows Account";
        public const string SQL_SERVER_AUTHENTICATION = "SQL Server";

        /// <summary>
        /// Longest alarm comment that is accepted, in characters.
        /// </summary>
        public const int MAX_LENGTH_COMMENT = 131;

        // These subscription items are used for sign ack operation. We use tag "Intouch:$Operator" to get user account name;
        // and tag "Intouch:$OperatorName and "Intouch:$OperatorDomain" to get user domain
        public const string SUBSCRIBE_OPERATOR = "Intouch:$Operator";
        public const string SUBSCRIBE_OPERATOR_NAME = "Intouch:$OperatorName";
        public const string SUBSCRIBE_OPERATOR_DOMAIN = "Intouch:$OperatorDomain";

        // a symbol used in Intouch tag, so as to fetch real value
        public const string REF_PRE = "<";
        /// <summary>
        /// A tag name wrapped in these, for example "&lt;Tank1&gt;", is treated as a reference
        /// whose live value is fetched.
        /// </summary>
        public const string REF_POST = ">";

        public const int LIMIT_HIDDEN_ALARMS = 300;
        /// <summary>
        /// Longest filter text that is accepted, in characters.
        /// </summary>
        public const int LIMIT_MAX_LEN_FILTER = 8000;

        public const string RESTENDPOINT_DEFAULTPORT = "32569";

        public const string SHELVE = "SHELVE";
    }
}
