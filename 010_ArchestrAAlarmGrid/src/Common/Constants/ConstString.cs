/*
 * Holds the string keys the grid uses for alarm columns, alarm states and record fields, split
 * over two classes: ConstStrings has mixed-case values and ConstStringsLowerCase has lowercase
 * copies of many of them. The lowercase copies let code compare against text that has already been
 * lowercased, so a value changed in one class needs the matching change in the other. Being public
 * const, these values are copied into any assembly compiled against them, so changing one also
 * requires rebuilding those assemblies.
 */
using System;

namespace ArchestrA.AlarmGrid.Common.Constants
{
    public class ConstStrings
    {
        /// <summary>
        /// Column keys. Code matches on these values, so renaming a field is harmless, but changing
        /// a value changes which column is meant.
        /// </summary>
        public const string TIME_LCT = "TimeLCT";
        public const string TIME_OAT = "TimeOAT";
        public const string TIME_LCTOAT = "TimeLCTOAT";
        public const string STATE = "State";
        public const string TYPE = "Type";
        public const string CLASS = "Class";
        public const string PRIORITY = "Priority";
        public const string NAME = "Name";
        public const string NODE = "Node";
        public const string GROUP = "Group";
        public const string PROVIDER = "Provider";
        public const string VALUE = "Value";
        public const string LIMIT = "Limit";
        public const string OPERATOR = "Operator";
        public const string OPERATOR_FULLNAME = "OperatorFullName";
        public const string OPERATOR_NODE = "OperatorNode";
        public const string OPERATOR_DOMAIN = "OperatorDomain";
        public const string TAGCOMMENT = "TagComment";
        public const string ALARMCOMMENT = "AlarmComment";
        public const string USER1 = "User1";
        public const string USER2 = "User2";
        public const string USER3 = "User3";
        public const string UNACKDURATION = "UnAckDuration";
        public const string ALARMDURATION = "AlarmDuration";
        public const string UTCTIME = "UTCTime";
        public const string CURRENTVALUE = "CurrentValue";
        public const string QUALITY = "Quality";
        public const string ALARMID = "AlarmID";
        /// <summary>
        /// The Bak keys are separate entries alongside State, Type, Class, TagComment and
        /// AlarmComment, each being the base value with Bak appended.
        /// </summary>
        public const string STATEBAK = "StateBak";
        public const string TYPEBAK = "TypeBak";
        public const string CLASSBAK = "ClassBak";
        public const string TAGCOMMENTBAK = "TagCommentBak";
        public const string ALARMCOMMENTBAK = "AlarmCommentBak";

        /// <summary>
        /// Each alarm state value pairs an acknowledgement part (UNACK or ACK) with ALM or RTN.
        /// UNACK and ACK also stand alone, and the SHELVE_ values below prefix the same pattern.
        /// They are uppercase; their lowercase twins live in ConstStringsLowerCase.
        /// </summary>
        public const string UNACK_RTN = "UNACK_RTN";
        public const string ACK_RTN = "ACK_RTN";
        public const string UNACK_ALM = "UNACK_ALM";
        public const string ACK_ALM = "ACK_ALM";
        public const string UNACK = "UNACK";
        public const string ACK = "ACK";
        /// <summary>
        /// Unlike the state values, these mix case (All_..._Records), so an exact comparison with
        /// their lowercase twins fails unless both sides are lowercased or compared without regard
        /// to case.
        /// </summary>
        public const string ALL_UNACK_RECORDS = "All_UNACK_Records";
        public const string ALL_ACK_RECORDS = "All_ACK_Records";
        public const string ALL_ALM_RECORDS = "All_ALM_Records";
        public const string ALL_RTN_RECORDS = "All_RTN_Records";
        /// <summary>
        /// Both end in a space, a hyphen and a space, so text appended to them is set apart from
        /// the label. Neither has a lowercase counterpart.
        /// </summary>
        public const string STD_ACK = "Std ACK - ";
        public const string SIGNED_ACK = "Signed ACK - ";
        public const string SHELVE_ACK = "SHELVE_ACK";
        public const string SHELVE_UNACK = "SHELVE_UNACK";
        public const string SHELVE_ACK_RTN = "SHELVE_ACK_RTN";
        public const string SHELVE_UNACK_RTN = "SHELVE_UNACK_RTN";

        /// <summary>
        /// Type has the same value as TYPE, so the two are interchangeable in any string
        /// comparison.
        /// </summary>
        public const string Type = "Type";
        /// <summary>
        /// Record field keys grouped by an underscore prefix (Provider_, User_, Verifier_, Source_,
        /// SpanEvent_, Event_State_). The prefix is part of the value, so each key is matched as a
        /// whole string.
        /// </summary>
        public const string Provider_NodeName = "Provider_NodeName";
        public const string Provider_System = "Provider_System";
        public const string Provider_ApplicationName = "Provider_ApplicationName";
        public const string Provider_SystemVersion = "Provider_SystemVersion";
        public const string Provider_InstanceName = "Provider_InstanceName";
        public const string User_Account = "User_Account";
        public const string User_Name = "User_Name";
        public const string User_NodeName = "User_NodeName";
        public const string User_Agent = "User_Agent";
        public const string Verifier_Account = "Verifier_Account";
        public const string Verifier_Name = "Verifier_Name";
        public const string Verifier_NodeName = "Verifier_NodeName";
        public const string Verifier_Agent = "Verifier_Agent";
        public const string Source_ProcessVariable = "Source_ProcessVariable";
        public const string Source_Units = "Source_Units";
        public const string Source_ConditionVariable = "Source_ConditionVariable";
        public const string Source_Object = "Source_Object";
        public const string Source_HierarchicalObject = "Source_HierarchicalObject";
        public const string Source_Area = "Source_Area";
        public const string Source_HierarchicalArea = "Source_HierarchicalArea";
        public const string Source_Engine = "Source_Engine";
        public const string Source_Platform = "Source_Platform";
        public const string SpanEvent_SpanID = "SpanEvent_SpanID";
        public const string SpanEvent_SpanStartTimeUTC = "SpanEvent_SpanStartTimeUTC";
        public const string SpanEvent_Scope = "SpanEvent_Scope";
        public const string Event_State_BatchId = "Event_State_BatchId";
        public const string Event_State_BatchStep = "Event_State_BatchStep";
        /// <summary>
        /// Unlike its neighbours, this value drops the Event_ prefix that appears in the field
        /// name.
        /// </summary>
        public const string Event_ValueString = "ValueString";

        /// <summary>
        /// Alarm field keys, all carrying the Alarm_ prefix in their values. Alarm_ID differs from
        /// ALARMID ("AlarmID") above, so the two never match.
        /// </summary>
        public const string Alarm_ID = "Alarm_ID";
        public const string Alarm_State = "Alarm_State";
        public const string Alarm_Class = "Alarm_Class";
        public const string Alarm_Type = "Alarm_Type";
        public const string Alarm_InAlarm = "Alarm_InAlarm";
        public const string Alarm_Acknowledged = "Alarm_Acknowledged";
        public const string Alarm_Condition = "Alarm_Condition";
        public const string Alarm_LimitString = "Alarm_LimitString";
        public const string Alarm_UnAckDurationMs = "Alarm_UnAckDurationMs";
        public const string Alarm_DurationMs = "Alarm_DurationMs";

        public const string Alarm_IsSilenced="Alarm_IsSilenced";
        public const string Alarm_IsShelved="Alarm_IsShelved";
        public const string Alarm_ShelveStartTime = "Alarm_ShelveStartTime";
        public const string Alarm_ShelveDurationMs = "Alarm_ShelveDurationMs";
        /// <summary>
        /// ShelveDuration lacks both the Alarm_ prefix and the Ms suffix of Alarm_ShelveDurationMs,
        /// so it is a separate key.
        /// </summary>
        public const string ShelveDuration = "ShelveDuration";
        public const string Alarm_ShelveReason = "Alarm_ShelveReason";
        public const string Alarm_OriginationTime = "Alarm_OriginationTime";
        public const string Alarm_TagType = "Alarm_TagType";
        
        /// <summary>
        /// Keys without a prefix. IntouchType's value is spelled InTouchType, so matches follow the
        /// value's capital T, not the field name.
        /// </summary>
        public const string Severity = "Severity";
        public const string Comment = "Comment";
        public const string EventTime = "EventTime";
        public const string IntouchType = "InTouchType";
        public const string ID = "ID";
        public const string ReceivedTime = "ReceivedTime";
        public const string IsAlarm = "IsAlarm";
    }

    /// <summary>
    /// Lowercase versions of the column and state keys. Each value equals the lowercase of its
    /// ConstStrings namesake; for example TIME_LCT is "timelct" for "TimeLCT". The record-field
    /// keys have no entries here.
    /// </summary>
    public class ConstStringsLowerCase
    {
        public const string TIME_LCT = "timelct";
        public const string TIME_OAT = "timeoat";
        public const string TIME_LCTOAT = "timelctoat";
        public const string STATE = "state";
        public const string TYPE = "type";
        public const string CLASS = "class";
        public const string PRIORITY = "priority";
        public const string NAME = "name";
        public const string NODE = "node";
        public const string GROUP = "group";
        public const string PROVIDER = "provider";
        public const string VALUE = "value";
        public const string LIMIT = "limit";
        public const string OPERATOR = "operator";
        public const string OPERATOR_FULLNAME = "operatorfullname";
        public const string OPERATOR_NODE = "operatornode";
        public const string OPERATOR_DOMAIN = "operatordomain";
        public const string TAGCOMMENT = "tagcomment";
        public const string ALARMCOMMENT = "alarmcomment";
        public const string USER1 = "user1";
        public const string USER2 = "user2";
        public const string USER3 = "user3";
        public const string UNACKDURATION = "unackduration";
        public const string ALARMDURATION = "alarmduration";
        public const string UTCTIME = "utctime";
        public const string CURRENTVALUE = "currentvalue";
        public const string QUALITY = "quality";
        public const string ALARMID = "alarmid";
        public const string STATEBAK = "statebak";
        public const string TYPEBAK = "typebak";
        public const string CLASSBAK = "classbak";
        public const string TAGCOMMENTBAK = "tagcommentbak";
        public const string ALARMCOMMENTBAK = "alarmcommentbak";

        public const string UNACK_RTN = "unack_rtn";
        public const string ACK_RTN = "ack_rtn";
        public const string UNACK_ALM = "unack_alm";
        public const string ACK_ALM = "ack_alm";
        public const string UNACK = "unack";
        public const string ACK = "ack";
        /// <summary>
        /// Same set of values as in ConstStrings, listed in a different order; order carries no
        /// meaning for constants.
        /// </summary>
        public const string SHELVE_ACK = "shelve_ack";
        public const string SHELVE_UNACK = "shelve_unack";
        public const string SHELVE_ACK_RTN = "shelve_ack_rtn";
        public const string SHELVE_UNACK_RTN = "shelve_unack_rtn";
        public const string ALL_UNACK_RECORDS = "all_unack_records";
        public const string ALL_ACK_RECORDS = "all_ack_records";
        public const string ALL_ALM_RECORDS = "all_alm_records";
        public const string ALL_RTN_RECORDS = "all_rtn_records";
        /// <summary>
        /// ALARM and EVENT have no ConstStrings counterpart.
        /// </summary>
        public const string ALARM = "alarm";
        public const string EVENT = "event";
    }
}
