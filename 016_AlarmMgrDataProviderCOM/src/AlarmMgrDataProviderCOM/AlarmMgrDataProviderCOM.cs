/*
 * Declares the contract a display client uses to subscribe to an alarm source, read its alarm
 * records and act on them by acknowledging, dismissing, suppressing, shelving and selecting,
 * together with the value types and numeric codes those calls exchange. Reads come in two styles:
 * synchronous getters return records and a percent-of-query figure through out parameters, while
 * the Async and Sync pairs hand the same data to the two completed events as the event-args
 * classes. Bulk actions take either a list of AlarmRecord values with a total count and a freeze
 * flag, or provider, group, tag and priority names in the Ex forms. The explicit-layout structs at
 * the end lay GUID and time values over plain integers, so one view can be read after writing the
 * other.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace AlarmMgrDataProviderCOM
{
    /// <summary>
    /// Interop Interface Dll
    /// </summary>

    public interface IAlarmMgrDataProvider : ArchestrA.Visualization.GraphicLibraryPublic.IDataProvider, IDisposable
    {
        /// <summary>
        /// sortFlags and alarmState each have a zero member, eSortPriority and
        /// eFilterDisplayEverything (equal to asNone), that sets no sort flag or state filter;
        /// queryType has no zero member, so default(eQueryType) is not a named value.
        /// </summary>
        bool SubscribeAlarm(int hWnd_handle, string ApplicationName, string query, short fromPriority, short toPriority, eQueryType queryType, eSortFlags sortFlags, eAlarmFilterState alarmState, bool retainHiddenAlarms);
        bool UnSubscribeAlarm();
        /// <summary>
        /// True when the last subscription failed because the alarm list could not be locked.
        /// </summary>
        bool IsSubscriptionFailedDueToFailureToLockAlarmList();
        bool IsRegistered();
        /// <summary>
        /// percQuery is the same kind of figure that GetAlarmsCompletedEventArgs exposes as
        /// percentQuery, so synchronous and event-based callers can treat it alike.
        /// </summary>
        AlarmRecord[] GetActiveAlarms(out int percQuery);
        //Supports asynchronous operation requests get active alarms
        void GetActiveAlarmsAsync();
        // Meant to be called from the background thread
        void GetActiveAlarmsSync(int alarmCount);
        /// <summary>
        /// AlarmRecord is a struct, so the result is a copy, and setting a field on it, such as
        /// ar_AlmSelected, does not reach any record the provider holds.
        /// </summary>
        AlarmRecord GetAlarm(int index); //Index is 1 based
        /// <summary>
        /// Records and changeCodes come back as two separate arrays;
        /// GetAlarmChangesCompletedEventArgs carries the same pair plus percentQuery on the
        /// asynchronous path.
        /// </summary>
        AlarmRecord[] GetAlarmChanges(out int percQuery, out AlmTRANSITION[] changeCodes);
        //Supports asynchronous operation requests get Get AlarmChanges
        void GetAlarmChangesAsync();
        // Meant to be called from the background thread
        void GetAlarmChangesSync(int alarmCount);
        bool DeSelectAll();
        bool SelectByGUID(Guid almGuid);
        /// <summary>
        /// Because from and to are 1-based, the first row is 1, not 0; select is an Int16 rather
        /// than a bool.
        /// </summary>
        bool SelectAlaramEntry(Int16 select, int from, int to);	//Index is 1 base
        int SelectAlarmCount(int from, int to);                 //Index is 1 based
        /// <summary>
        /// The result is a struct, which cannot be null, so a null check cannot tell whether an
        /// alarm was found.
        /// </summary>
        AlarmRecord GetHighPriAlarmRecord();
        bool AlarmAckSelected(string ackComment, string ackOprName, string ackOprNode, string ackOprDomain, string ackOprfullName);
        bool AlarmAckByGUID(Guid almGuid, string ackComment, string ackOprName, string ackOprNode, string ackOprDomain, string ackOprfullName);
        bool AlarmShelveByGUID(Guid almGuid, string shelveComment, string shelveOprName, string shelveOprNode, string shelveOprDomain, string shelveOprfullName);
        /// <summary>
        /// Operator name, domain and full name come before the comment here, while the group, tag
        /// and priority forms below put the count, application and comment first; since all of
        /// these are strings, a call written in the wrong order still compiles, and named arguments
        /// guard against swaps.
        /// </summary>
        bool AckSelectedAlarms(List<AlarmRecord> selectedAlarms, string operatorName, string domainName, string operatorFullName, string comment, int totalAlaramsCount, bool freeze);
        bool AckSelectedGroupAlarms(List<AlarmRecord> selectedAlarms, int totalAlaramsCouont, string application, string comment, string operatorName, string domainName, string operatorFullName, bool freeze);
        bool AckSelectedTagAlarms(List<AlarmRecord> selectedAlarms, int totalAlaramsCouont, string application, string comment, string operatorName, string domainName, string operatorFullName, bool freeze);
        bool AckSelectedPriorityAlarms(List<AlarmRecord> selectedAlarms, int totalAlaramsCouont, string application, string comment, string operatorName, string domainName, string operatorFullName, bool freeze);
        bool AckAllAlarms(List<AlarmRecord> allAlarms, string operatorName, string domainName, string operatorFullName, string comment, int totalAlaramsCount, bool freeze);
        /// <summary>
        /// The visible window is given by topAlaramIndex and bottomIndex ahead of the total count,
        /// and the comment comes fifth, after opertaorFullName.
        /// </summary>
        bool AckVisibleAlarms(List<AlarmRecord> visibleAlarms, string opertaor, string domainName, string opertaorFullName, string ackComment, int topAlaramIndex,
            int bottomIndex, int totalAlaramsCount, bool freeze);

        /// <summary>
        /// The string parameters keep the same order as AlarmAckSelected and AlarmAckByGUID:
        /// comment, name, node, domain, full name.
        /// </summary>
        bool AlarmDismissSelected(string DismissComment, string DismissOprName, string DismissOprNode, string DismissOprDomain, string DismissOprfullName);
        bool AlarmDismissByGUID(Guid almGuid, string DismissComment, string DismissOprName, string DismissOprNode, string DismissOprDomain, string DismissOprfullName);

        /// <summary>
        /// Each list-based dismiss method takes its parameters in the same order as its ack
        /// counterpart above, so the two families can be swapped by name alone.
        /// </summary>
        bool DismissSelectedAlarms(List<AlarmRecord> selectedAlarms, string operatorName, string domainName, string operatorFullName, string comment,
                                        int totalAlaramsCount, bool freeze);
        bool DismissSelectedGroupAlarms(List<AlarmRecord> selectedAlarms, int totalAlaramsCouont, string application, string comment, string operatorName,
                                        string domainName, string operatorFullName, bool freeze);
        bool DismissSelectedTagAlarms(List<AlarmRecord> selectedAlarms, int totalAlaramsCouont, string application, string comment, string operatorName,
                                        string domainName, string operatorFullName, bool freeze);
        bool DismissSelectedPriorityAlarms(List<AlarmRecord> selectedAlarms, int totalAlaramsCouont, string application, string comment,
                                            string operatorName, string domainName, string operatorFullName, bool freeze);
        bool DismissAllAlarms(List<AlarmRecord> allAlarms, string operatorName, string domainName, string operatorFullName, string comment,
                                        int totalAlaramsCount, bool freeze);
        bool DismissVisibleAlarms(List<AlarmRecord> visibleAlarms, string opertaor, string domainName,
                                    string opertaorFullName, string DismissComment, int topAlaramIndex,
            int bottomIndex, int totalAlaramsCount, bool freeze);
        bool SuppressSelected();  //suppress all selected alarms internally using DeSelectAll
        /// <summary>
        /// Suppress calls take no operator or comment strings, only the records, the total count
        /// and the freeze flag.
        /// </summary>
        bool SuppressSelectedAlarms(List<AlarmRecord> selectedAlarms, int totalAlarmCount, bool freeze);
        bool SuppressAllAlarms(List<AlarmRecord> allAlarms, int totalAlarmCount, bool freeze);

        bool SupressSelectedGroupAlarms(List<AlarmRecord> selectedGroupAlarms, int totalAlarmCount, bool freeze);
        bool SupressSelecetdTagAlarms(List<AlarmRecord> selectedTagAlarms, int totalAlarmCount, bool freeze);
        bool SupressSelecetdPriorityAlarms(List<AlarmRecord> selectedPriorityAlarms, int totalAlarmCount, bool freeze);
        bool SupressVisibleAlarms(List<AlarmRecord> visibleAlarms, int topAlarmIndex, int bottomIndex, int totalAlarmCount, bool freeze);

        bool UnsuppressAll();
        /// <summary>
        /// record is passed by ref, so the caller must supply a variable; the int
        /// SupressedAlarmHandle it holds has the same type as the handle UnSupressSupressedAlarm
        /// takes.
        /// </summary>
        bool GetSupressedAlarmRecord(ref SupressAlarmRecord record, int index); //index is 1 based
        bool UnSupressSupressedAlarm(int supressedAlarmHandle);
        /// <summary>
        /// All seven results are out ints, with PercentQuery first, the same kind of figure as the
        /// percQuery of GetActiveAlarms.
        /// </summary>
        bool GetStatistics(out int PercentQuery, out int TotalAlarms, out int ActiveAlarms, out int SuppressedAlarms, out int SuppressedFilters,
                            out int NewAlarms, out int ChangesCount);
        /// <summary>
        /// almRec and percentQuery in the event args do not call the base
        /// RaiseExceptionIfNecessary, so handlers should check Error and Cancelled before reading
        /// them.
        /// </summary>
        event GetActiveAlarmsCompletedEventHandler GetActiveAlarmsCompleted;
        event GetAlarmChangesCompletedEventHandler GetAlarmChangesCompleted;

        bool GetProvidersInfo(out int[] PercentQueries, out string[] Providers);
        //ALM Object apis
        bool SFSetSortA(string sortRules, int localeId);
        bool SFSetFilterA(string filterRules, int localeId);
        /// <summary>
        /// numAlarms is a ref UInt32, so the caller passes in an initialized variable.
        /// </summary>
        bool SFCreateSnapshot(int type, ref UInt32 numAlarms);
        bool SFDeleteSnapshot();
        bool SFRefreshAlarm(int dwIndex);
        bool SFGetStatistics(out int UnackReturns, out int UnackAlarms, out int AckAlarms, out int Others, out int Events, out int idxNewest);
        bool SFGetListCount(int listType, ref UInt32 listCount); //listCount is 1 based
        /// <summary>
        /// Selection is made by names: provider and group, narrowed further by a priority range in
        /// SelectedAlarmsByPriority and by a tag in SelectedAlarmsByTag.
        /// </summary>
        bool SelectedAlarmsByGroup(string ProviderName, string GroupName);
        bool SelectedAlarmsByPriority(string ProviderName, string GroupName, int fromPrio, int ToPrio);
        bool SelectedAlarmsByTag(string ProviderName, string GroupName, string TagName, int fromPrio, int toPrio);

        int OnSelectionClear();

        bool SupressSelectedAlarmsByGroupEx(string ProviderName, string GroupName, bool freeze);   //suppress alarms by group
        bool SupressSelectedAlarmsByPriorityEx(string ProviderName, string GroupName, int fromPrio, int ToPrio, bool freeze);     //suppress alarms by priority
        bool SupressSelectedAlarmsByTagEx(string ProviderName, string GroupName, string TagName, int fromPrio, int toPrio, bool freeze);        //suppress alarms by tag


        /// <summary>
        /// These are the name-based forms of the list-based ack methods: provider, group, an
        /// optional tag and a priority range pick the alarms, and the comment comes before the
        /// operator fields.
        /// </summary>
        bool AckSelectedGroupAlarms_Ex(string ProviderName, string GroupName, string comment, string operatorName,
                                            string domainName, string operatorFullName, bool freeze);
        bool AckSelectedPriorityAlarms_Ex(string ProviderName, string GroupName, int fmPrio, int toPrio, string comment,
                                            string operatorName, string domainName, string operatorFullName, bool freeze);
        bool AckSelectedTagAlarms_Ex(string ProviderName, string GroupName, string Tag, int fmPrio, int toPrio, string comment, string operatorName,
                                    string domainName, string operatorFullName, bool freeze);

        /// <summary>
        /// The shelve forms match the _Ex ack signatures parameter for parameter.
        /// </summary>
        bool ShelveSelectedGroupAlarms_Ex(string ProviderName, string GroupName, string comment, string operatorName,
                                            string domainName, string operatorFullName, bool freeze);
        bool ShelveSelectedPriorityAlarms_Ex(string ProviderName, string GroupName, int fmPrio, int toPrio, string comment,
                                            string operatorName, string domainName, string operatorFullName, bool freeze);
        bool ShelveSelectedTagAlarms_Ex(string ProviderName, string GroupName, string Tag, int fmPrio, int toPrio, string comment, string operatorName,
                                    string domainName, string operatorFullName, bool freeze);
        /// <summary>
        /// Unlike AckAllAlarms, this takes no record list, only the operator fields, the comment,
        /// the total count and the freeze flag.
        /// </summary>
        bool ShelveAllAlarms(string operatorName, string domainName, string operatorFullName, string comment,
                                int totalAlaramsCount, bool freeze);

        /// <summary>
        /// iShelveActionType picks shelving (1 to 11) or unshelving (500 to 510) and its scope;
        /// every other argument, szShelveDuration included, is a string.
        /// </summary>
        bool DoAlarmShelveAction(ShelveAction iShelveActionType,string szAlarmProvider,string szAlarmGroup,string szAlarmName, string szNodeName, string szOperator, string szComment, string szPassword,
										   string szDomainName, string szOperatorFullName, string szShelveReason,
										   string szShelveDuration,  string szValue1, string szValue2, string szValue3, string szValue4)  ;

    }


    /// <summary>
    /// Value type: indexing a List&lt;AlarmRecord&gt; returns a copy, so list[i].ar_AlmSelected = 1
    /// does not compile and a change must be assigned back, whereas array elements can be changed
    /// in place.
    /// </summary>
    public struct AlarmRecord
    {
        public ushort ar_wVersion;
        public Guid ar_AlarmID;      // 128-bit universally-unique ID generated by Alarm Manager
        public DateTime ar_OrigTime;      // Conditon onset timestamp
        public DateTime ar_SubTime;       // First time operator sees alarm.
        public DateTime ar_AckTime;       // Operator/System ack timestamp
        public DateTime ar_RtnTime;       // Condition return timestamp
        public DateTime ar_Time;          // Timestamp orig/ack/rtn
        public string ar_Class;          // Attribute/Algorithm-specific classification (i.e. "Analog" or "Daily log")
        public string ar_Type;           // Attribute/Algorithm-specific type (i.e. "HighHigh" or "12:00 AM" )
        public AlmSTATE ar_State;          // Alarm condition state after alarm event occurred
        public AlmTRANSITION ar_Transition;     // Alarm event (i.e. ALM/ACK/RTN)
        public ushort ar_OutstandingAcks;  // Number of Outstanding Acks for this alarm
        public ushort ar_wWeight;          // Sorted lists are ordered from highest weight to lowest weight.
        public short ar_wPri;             // Priority of alarm
        /// <summary>
        /// A short rather than a bool, the same width as the select argument of SelectAlaramEntry.
        /// </summary>
        public short ar_AlmSelected;
        /// <summary>
        /// Boxed raw values; the Value and Limit fields further down hold their string forms.
        /// </summary>
        public object ar_DataValue;       // Value of data source causing condition.
        public object ar_Limit;           // Limit value.
        public float ar_TimeDelay;       // Time delay until alarm is LATCHED
        public float ar_UserReal1;       // Userlisted spare.
        public float ar_UserReal2;       // Userlisted spare.
        public string UserString;        // Userlisted spare.
        public string AlarmName;          // Friendly Alarm condition name (Provider DOT Alarm Suffix)
        public string AlarmDescription;   // User-entered description text of alarm
        public string AccessName;         // Friendly Alarm AccessName (i.e. MyDDE_Com1_Group1_10) (Item reference)
        public string GroupName;          // Group (subscription) containing Alarm
        public string OperatorName;       // User who originated alarm.
        public string OperatorDomain;     // User domain.
        public string OperatorFullName;   // Gets the full name of the operator
        public string ProviderName;       // Alarm/Event provider name
        public string Value;              //Value to string 
        public string Limit;              //Limit to string 
        public string AckOperatorName;    // User who acknowledged alarm
        public string AckOperatorFullName;//Operator full name who acknowledged alaram  
        public string AckOperatorDomain;  // Acknowledger domain
        public string AckNode;            // Node name operator used to log on
        public string AckComment;         // User-entered comment associated with acknowledge
        public string TagComment;			// User entered comment for respective tags
        /// <summary>
        /// This is a long, while SupressAlarmRecord.SupressedAlarmHandle is an int, so moving one
        /// into the other needs a narrowing cast.
        /// </summary>
        public long AlarmHandle;
        public long UnAckDuration;
        public long AlarmDuration;
        public string OperatorNode;       // Node name operator used to log on while generating alarm


    }

    public enum AlmCLASS
    {
        VALUE = 0,
        DEVIATION,
        ROC,
        EVENT,
        DSC,
        SPC
    }

    /// <summary>
    /// Implicit numbering from ACTIVE = 0 puts Invalid at 17, so a member inserted before it shifts
    /// its value.
    /// </summary>
    public enum AlmTYPE
    {
        ACTIVE = 0,
        HIHI,
        HI,
        LO,
        LOLO,
        MINDEV,
        MAJDEV,
        ROC,
        DSC,
        OPR,
        LGC,
        DDE,
        SYSTEM,
        USER,
        SPC,
        PROT,
        LOGON_FAILED,
        Invalid
    }
    /// <summary>
    /// Bit 0 is the ack flag (ACK_RTN 1, ACK_ALM 3 and SHELVE_ACK 19 are odd) and bit 1 marks the
    /// alarm states; each shelved state adds 16 to a base state, e.g. SHELVE_UNACK 18 = UNACK_ALM 2
    /// + 16 and SHELVE_LATCHED 48 = LATCHED 32 + 16.
    /// </summary>
    public enum AlmSTATE
    {
        UNACK_RTN = 0,
        ACK_RTN = 1,
        UNACK_ALM = 2,
        ACK_ALM = 3,
        SHELVE_UNACK_RTN = 16,
        SHELVE_ACK_RTN = 17,
        SHELVE_UNACK = 18,
        SHELVE_ACK = 19,
        LATCHED = 32,
        SHELVE_LATCHED = 48
    }

    /// <summary>
    /// Apart from SYSTEM (0), every value is a single bit, so transitions can be combined and
    /// tested by mask, while SYSTEM can only be tested by comparing with zero; without a [Flags]
    /// attribute, ALM | ACK (5) prints as 5.
    /// </summary>
    public enum AlmTRANSITION
    {
        SYSTEM = 0,
        ALM = 1,
        RTN = 2,
        ACK = 4,
        SUB = 8,
        ENB = 16,
        DIS = 32,
        SUP = 64,
        REL = 128,
        REMOVE = 256

    }
    /// <summary>
    /// asShelved (3) equals asAlarmActiveNow | asAlarmAcked (1 | 2), so test for it with == rather
    /// than a bit mask; the e-prefixed aliases share values 0 and 3, and Enum.ToString may return
    /// either name.
    /// </summary>
    public enum eAlarmFilterState
    {
        asNone = 0,
        asAlarmActiveNow = 0x1,
        asAlarmAcked = 0x2,
        asShelved = 0x3,
        // The names the alarm grid uses.
        eFilterDisplayEverything = asNone,
        eFilterShowShelvedAlarms = asShelved
    }
    public enum eAlmState
    {
        almRec_state_UNACK_RTN = 0,
        almRec_state_ACK_RTN = 1,
        almRec_state_UNACK_ALM = 2,
        almRec_state_ACK_ALM = 3
    }
    /// <summary>
    /// Values match AlmTRANSITION from ALM to REL one for one; SYSTEM (0) and REMOVE (256) have no
    /// member here.
    /// </summary>
    public enum eAlmTransitions
    {
        almRec_trans_ALM = 1,        //  1
        almRec_trans_RTN = 2,        //  2
        almRec_trans_ACK = 4,        //  4
        almRec_trans_SUB = 8,        //  8
        almRec_trans_ENB = 16,       // 10
        almRec_trans_DIS = 32,       // 20
        almRec_trans_SUP = 64,       // 40
        almRec_trans_REL = 128       // 80
    }

    public enum eQueryType
    {
        qtSummary = 0x1,
        qtHistory = 0x2,
        // The names the alarm grid uses: current alarms (summary), or the event history.
        eQueryActiveAndHistory = qtSummary,
        eQueryEventHistory = qtHistory
    }

    public enum eSortFlags
    {
        sfReturnNewestFirst = 0x1,
        sfUseOriginatedTime = 0X2,
        // No flag set: the provider's own order, by priority.
        eSortPriority = 0x0
    }
    /// <summary>
    /// Sequential layout makes the field order part of the layout, so ToPriority must stay declared
    /// before FromPriority for any marshaled copy.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]

    public struct SupressAlarmRecord
    {
        public SupressType SupressAlarmType;
        public string AlarmName;
        public string AlarmComment;
        public string AlarmType;
        public string AlarmClass;
        public string AlarmGroup;
        public string AlarmProvider;
        public short ToPriority;
        public short FromPriority;
        public int SupressedAlarmHandle;


    }

    /// <summary>
    /// Values 0 to 4 are explicit, so reordering the members does not change them.
    /// </summary>
    public enum SupressType
    {
        SuppressTypeGroup = 0,
        SupressTypeTag = 1,
        SupressTypePriority = 2,
        SupressTypeAll = 3,
        SupressTypeCustom = 4
    }

    public enum ListType
    {
        Unshelved = 70000,
        Shelved = 70001,
        UnAcked = 70100,
        CanHide = 70200,
        Hidden = 70201,
    }

    /// <summary>
    /// Each unshelve value is its shelve partner plus 499, e.g. ShelveActionAll 1 and
    /// UnshelveActionAll 500, ShelveActionSeverity 11 and UnshelveActionSeverity 510;
    /// ShelveActionNone (0) has no unshelve partner.
    /// </summary>
    public enum ShelveAction
    {
        ShelveActionNone = 0,
        ShelveActionAll = 1,
        ShelveActionSelected = 2,
        ShelveActionSelectedGroup = 3,
        ShelveActionSelectedAlarm = 4,
        ShelveActionSelectedPriority = 5,
        ShelveActionSelectedSeverity = 6,
        ShelveActionTag = 7,
        ShelveActionProvider = 8,
        ShelveActionGroup = 9,
        ShelveActionPriority = 10,
        ShelveActionSeverity = 11,
        UnshelveActionAll = (500),
        UnshelveActionSelected = (501),
        UnshelveActionSelectedGroup = (502),
        UnshelveActionSelectedAlarm = (503),
        UnshelveActionSelectedPriority = (504),
        UnshelveActionSelectedSeverity = (505),
        UnshelveActionTag = (506),
        UnshelveActionProvider = (507),
        UnshelveActionGroup = (508),
        UnshelveActionPriority = (509),
        UnshelveActionSeverity = (510),

    }

    /// <summary>
    /// Acknowledge transitions of alarms and of events, as record transitions.
    /// </summary>
    public enum CfgAlarmTransitions
    {
        /// <summary>
        /// Both members equal AlmTRANSITION.ACK (4), so they cannot be separate switch cases, and
        /// Enum.ToString may return either name.
        /// </summary>
        CFG_TRN_ALARMACKED = AlmTRANSITION.ACK,
        CFG_TRN_EVENTACKED = AlmTRANSITION.ACK
    }

    /// <summary>
    /// Signatures of the two completed events: each args class carries the records and
    /// percentQuery, and the changes one adds the transition codes.
    /// </summary>
    public delegate void GetActiveAlarmsCompletedEventHandler(object sender, GetAlarmsCompletedEventArgs e);
    public delegate void GetAlarmChangesCompletedEventHandler(object sender, GetAlarmChangesCompletedEventArgs e);

    //Win 64 structures
    [StructLayout(LayoutKind.Explicit, Size = 16)]
    public struct myGUID  //64 bit architecture specific GUID structure
    {
        /// <summary>
        /// Explicit offsets place every field over the same 16 bytes, so writing sysGuid and then
        /// reading Data1 to Data11 splits the Guid into its parts without a conversion call.
        /// </summary>
        [FieldOffset(0)]
        public System.Guid sysGuid;
        /// <summary>
        /// val covers only bytes 0 to 7, the same bytes as Data1, Data2 and Data3; bytes 8 to 15
        /// are the single bytes Data4 to Data11.
        /// </summary>
        [FieldOffset(0)]
        public System.Int64 val;
        [FieldOffset(0)]
        public System.Int32 Data1;
        [FieldOffset(4)]
        public System.Int16 Data2;
        [FieldOffset(6)]
        public System.Int16 Data3;
        [FieldOffset(8)]
        public System.Byte Data4;
        [FieldOffset(9)]
        public System.Byte Data5;
        [FieldOffset(10)]
        public System.Byte Data6;
        [FieldOffset(11)]
        public System.Byte Data7;
        [FieldOffset(12)]
        public System.Byte Data8;
        [FieldOffset(13)]
        public System.Byte Data9;
        [FieldOffset(14)]
        public System.Byte Data10;
        [FieldOffset(15)]
        public System.Byte Data11;
    };

    [StructLayout(LayoutKind.Sequential)]
    public struct VBFILETIME
    {
        public Int32 HighDateTime;
        public Int32 LowDateTime;
    }

    // WinXP 32-bit specific structure
    [StructLayout(LayoutKind.Explicit, Size = 16)]
    public struct WNGUID //32 bit architecture specific GUID structure
    {
        [FieldOffset(0)]
        public System.Guid sysGuid;
        [FieldOffset(0)]
        public System.Int64 val;
        [FieldOffset(0)]
        public System.Int32 Data1;
        [FieldOffset(4)]
        public System.Int16 Data2;
        [FieldOffset(6)]
        public System.Int16 Data3;
        [FieldOffset(16)]
        public System.Byte[] Data4;
    };

    [StructLayout(LayoutKind.Sequential)]
    public struct VBGUID
    {
        public Int32 Data1;
        public Int16 Data2;
        public Int16 Data3;
        public Byte[] Data4;
    }

    /// <summary>
    /// t1 and t2 share offset 0, so a pair written to t1 reads back as one 64-bit number in t2.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 16)]
    public struct myTime
    {
        [FieldOffset(0)]
        public VBFILETIME t1;
        [FieldOffset(0)]
        public System.Int64 t2;
    }
}
