using ArchestrA.AlarmGrid.Common.Util;

namespace ArchestrA.AlarmGrid.Common.Constants
{
    /// <summary>
    /// Client modes; the combo box of the mode page shows them in this order, its index is the value minus one.
    /// Modes up to 2 read the alarm manager, the others the alarm database.
    /// </summary>
    public enum AlarmControlType
    {
        CurrentAlarms = 1,
        RecentAlarmsAndEvents = 2,
        HistoricalAlarms = 3,
        HistoricalEvents = 4,
        HistoricalAlarmsAndEvents = 5
    }

    /// <summary>Client mode values that decide which records the database query returns.</summary>
    public enum ClientShowType
    {
        CLIENT_SHOW_RECENT_EVENTS = 2,
        CLIENT_SHOW_ONLY_ALARMS = 3,
        CLIENT_SHOW_ONLY_EVENTS = 4
    }

    /// <summary>Client mode bounds: from Query on the mode reads the database (History Blocks by REST).</summary>
    public enum ClientMode
    {
        Query = 3,
        DeprecatedHistoricalREST = 3
    }

    /// <summary>Client modes up to Connect keep their alarm manager connection.</summary>
    public enum AlarmClientMode
    {
        Connect = 2
    }

    public enum AlarmStatusBarType { Current, Historical }

    public enum AckRuleType { Group, Priority, Tag }

    public enum HideRuleType { Record, Group, Priority, Tag }

    public enum ShelveRuleType { Group, Priority, Severity, Tag }

    public enum AlarmACKType { AckNone, AckAll, AckVisible, AckSelected, AckSelectedGroup, AckSelectedPriorites, AckSelectedTags }

    public enum AlarmShelveType { ShelveNone, ShelveAll, ShelveVisible, ShelveSelected, ShelveSelectedGroup, ShelveSelectedPriorites, ShelveSelectedTags, ShelveSelectedSeverities }

    public enum AlarmUnshelveType { UnshelveNone, UnshelveAll, UnshelveVisible, UnshelveSelected, UnshelveSelectedGroup, UnshelveSelectedPriorites, UnshelveSelectedTags, UnshelveSelectedSeverities }

    public enum AlarmClass { Alarm, Event }

    public enum AlarmType { Hi, HiHi, Lo, LoLo }

    /// <summary>Alarm states as the records name them; the All_* members are the groups a state filter may name.</summary>
    public enum AlarmState
    {
        UNACK_ALM,
        UNACK_RTN,
        UNACK,
        ACK_ALM,
        ACK_RTN,
        ACK,
        SHELVE_UNACK,
        SHELVE_UNACK_RTN,
        SHELVE_ACK,
        SHELVE_ACK_RTN,
        [EnumDescription("All ACK Records")]
        All_ACK_Records,
        [EnumDescription("All ALM Records")]
        All_ALM_Records,
        [EnumDescription("All RTN Records")]
        All_RTN_Records,
        [EnumDescription("All UNACK Records")]
        All_UNACK_Records
    }

    public enum ColorProperties { All, WindowColor, GridColor, HeadingColor, EventColor, AlarmColor }

    public enum RuntimeBehaviorProperties { All, ShowGrid, ShowHeading, ShowGroupByHeader, AllowColumnResize, RowSelection }

    public enum RowSelectionType { None, Single, Multiple }

    public enum NewAlarmEventMode { ContinueTiger, TrigerOnce }

    /// <summary>Kinds of column values; each has its own filter validation.</summary>
    public enum ColumnType { String, Numeric, Time, Duration, Guid, AlarmState, Range }

    public enum ConnectStatus { Normal, InProgress, Connected, NotConnected }

    /// <summary>Keys of the values kept in the control's context.</summary>
    public enum ContextKey
    {
        ConfigInfo,
        ConnectStatus,
        VisibleAlarm,
        Statistics,
        LoginOperator,
        LoginOperatorName,
        LoginOperatorDomain,
        OrigialColumnList,
        TempDefaultFilter,
        TempClientModeEntity,
        TempRuntimeBehaviorsEntity,
        HideRule,
        HiddenAlarm,
        IsFreeze,
        LastError
    }

    public enum FilterImportType { Overwrite, Append, Cancel }

    /// <summary>Filter operators; the description is the operator's SQL text.</summary>
    public enum FilterOperator
    {
        [EnumDescription("")]
        NotSet,
        [EnumDescription("=")]
        EqualTo,
        [EnumDescription("<>")]
        NotEqualTo,
        [EnumDescription(">")]
        LargeThan,
        [EnumDescription(">=")]
        LargeOrEqualTo,
        [EnumDescription("<")]
        SmallThan,
        [EnumDescription("<=")]
        SmallOrEqualTo,
        [EnumDescription("LIKE")]
        Like,
        [EnumDescription("NOT LIKE")]
        NotLike,
        [EnumDescription("IS NULL")]
        IsNull,
        [EnumDescription("AND")]
        And,
        [EnumDescription("OR")]
        Or
    }

    public enum GridColumnName { TimeLCT, AlarmID }

    /// <summary>Hidden columns that keep the untranslated text of translated columns.</summary>
    public enum GridColumnNameBak { ClassBak, TypeBak, StateBak, AlarmCommentBak, TagCommentBak }

    public enum SQLMode { Detailed, Error }

    public enum SQLServerAuthenticationMode { WindowsIntegratedMode, WindowsAccountMode, SqlServerMode }

    public enum SortColumnIndex { First, Second, Third }

    public enum TagType { }
}
