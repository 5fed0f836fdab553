/*
 * Holds one alarm or event record as a flat set of fields, plus two subclasses: DBAlarm, which
 * adds nothing, and DistributeAlarm, which adds decimal CurrentValue and Quality. The base
 * constructor, which also runs for both subclasses, gives each new instance an AlarmID from
 * StringUtil.GetGUID. String properties ignore null, so when written through the properties they
 * keep their last value; the DateTime, int and decimal properties store whatever they are given.
 * The backing fields are internal, so code in the same assembly can read and write them directly
 * and bypass these setters.
 */
using System;
using ArchestrA.AlarmGrid.Common.Util;

namespace ArchestrA.AlarmGrid.Entity.Alarm
{
    /// <summary>
    /// Pairs such as Comment and AlarmComment, Value and ValueString, ID and AlarmID, or
    /// UnAckDuration and Alarm_UnAckDuration use separate fields, so writing one never changes the
    /// other.
    /// </summary>
    public class Alarm
    {
        #region Alarm's properties

        /// <summary>
        /// Every string field here starts as string.Empty except m_Alarm_ShelveDurationMs. A
        /// freshly built Alarm therefore returns empty strings rather than null from nearly all its
        /// string properties.
        /// </summary>
        internal string m_State = string.Empty;
        internal string m_Type = string.Empty;
        internal string m_Class = string.Empty;
        /// <summary>
        /// DateTime fields have no initializer, so until they are set they hold DateTime.MinValue;
        /// anything that sorts or formats by time sees that value for an alarm never given one.
        /// </summary>
        internal DateTime m_Time;
        internal DateTime m_OriginalAlarmTime;
        internal DateTime m_LastChangedTime;
        /// <summary>
        /// Starts at 0 until Priority is assigned; the setter accepts any int, negative values
        /// included.
        /// </summary>
        internal int m_Priority;
        internal string m_TagName = string.Empty;
        internal string m_Group = string.Empty;
        internal string m_Provider = string.Empty;
        internal string m_Value = string.Empty;
        internal string m_Limit = string.Empty;
        internal string m_Operator = string.Empty;
        internal string m_OperatorFullName = string.Empty;
        internal string m_OperatorNode = string.Empty;
        internal string m_OperatorDomain = string.Empty;
        internal string m_TagComment = string.Empty;
        internal string m_AlarmComment = string.Empty;
        /// <summary>
        /// m_User1 and m_User2 are decimals starting at 0, unlike m_User3, which is a string
        /// starting empty.
        /// </summary>
        internal decimal m_User1;
        internal decimal m_User2;
        internal string m_User3 = string.Empty;
        /// <summary>
        /// Durations are kept as text; nothing in this class parses them or checks their format.
        /// </summary>
        internal string m_UnAckDuration = string.Empty;
        internal string m_AlarmDuration = string.Empty;
        internal string m_ShelveDuration = string.Empty;
        internal DateTime m_UTCTime;
        internal string m_Node = string.Empty;
        internal string m_AlarmID = string.Empty;
        internal string m_Severity = string.Empty;
        internal string m_Provider_System = string.Empty;
        internal string m_Provider_ApplicationName = string.Empty;
        internal string m_Provider_SystemVersion = string.Empty;
        internal string m_Provider_InstanceNames = string.Empty;
        internal string m_User_Account = string.Empty;
        internal string m_User_Name = string.Empty;
        internal string m_User_NodeName = string.Empty;
        internal string m_User_Agent = string.Empty;
        internal string m_Source_ProcessVariable = string.Empty;
        internal string m_Source_ProcessVariable_Units = string.Empty;
        internal string m_Source_ConditionVariable = string.Empty;
        internal string m_Source_Object = string.Empty;
        internal string m_Source_HierarchicalObject = string.Empty;
        internal string m_Source_Area = string.Empty;
        internal string m_Source_HierarchicalArea = string.Empty;
        internal string m_Source_Engine = string.Empty;
        internal string m_Source_Platform = string.Empty;
        internal string m_Message_Comment = string.Empty;
        internal string m_SpanEvent_SpanID = string.Empty;
        internal string m_SpanEvent_Scope = string.Empty;
        internal string m_Event_State_BatchId = string.Empty;
        internal string m_Event_State_BatchStep = string.Empty;
        internal string m_Alarm_InAlarm = string.Empty;
        internal string m_Alarm_Acknowledged = string.Empty;
        internal string m_Alarm_Condition = string.Empty;
        internal string m_Alarm_Limitstring = string.Empty;
        internal string m_Alarm_UnAckDuration = string.Empty;
        internal string m_Alarm_Duration = string.Empty;
        internal string m_Alarm_IsSilenced = string.Empty;
        internal string m_Alarm_IsShelved = string.Empty;
        internal DateTime m_Alarm_ShelveStartTimeUTC;
        internal string m_Alarm_ShelveReason = string.Empty;
        /// <summary>
        /// Has no initializer, so this is the only string field that starts as null.
        /// </summary>
        internal string m_Alarm_ShelveDurationMs;
        internal string m_Alarm_ShelveNode = string.Empty;
        internal string m_Alarm_ShelveUserLogin = string.Empty;
        internal string m_Alarm_Type = string.Empty;
        internal string m_Alarm_TagType = string.Empty;
        internal string m_IsSilenced = string.Empty;
        internal string m_Comment = string.Empty;
        internal DateTime m_EventTime;
        internal string m_IntouchType = string.Empty;
        internal string m_ID = string.Empty;
        internal DateTime m_ReceivedTime ;
        internal string m_IsAlarm = string.Empty;
        internal string m_ValueString = string.Empty;
        internal string m_Event_LimitString = string.Empty;
        internal string m_Verifier_Account = string.Empty;
        internal string m_Verifier_Name = string.Empty;
        internal string m_Verifier_NodeName = string.Empty;
        internal string m_Verifier_Agent = string.Empty;
        #endregion

        #region Constructors
        /// <summary>
        /// The GUID assignment is the only work done at construction; the DBAlarm and
        /// DistributeAlarm constructors run it through the implicit base call.
        /// </summary>
        public Alarm()
        {
            // Gives every instance an identifier before any property is set; a later non-null
            // AlarmID assignment replaces it.
            this.m_AlarmID = StringUtil.GetGUID();
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Time, OriginalAlarmTime and LastChangedTime pass values straight through with no guard,
        /// since a DateTime cannot be null; assigning default(DateTime) stores MinValue.
        /// </summary>
        public DateTime Time
        {
            get { return this.m_Time; }
            set { this.m_Time = value; }
        }             
      
        public DateTime OriginalAlarmTime
        {
            get { return this.m_OriginalAlarmTime; }
            set { this.m_OriginalAlarmTime = value; }
        }
        
        public DateTime LastChangedTime
        {
            get { return this.m_LastChangedTime; }
            set { this.m_LastChangedTime = value; }
        }
             
        public string State
        {
            get { return this.m_State; }
            set
            {
                // Only null is rejected. For example, after State = "UNACK", an assignment State =
                // null is dropped and State still returns "UNACK", but State = "" does clear it.
                // The same rule applies to every guarded string setter below.
                if (value != null)
                    this.m_State = value;
            }
        }
        
        public string Type
        {
            get { return this.m_Type; }
            set
            {
                if (value != null)
                    this.m_Type = value;
            }
        }
             
        public string Class
        {
            get { return this.m_Class; }
            set
            {
                if (value != null)
                    this.m_Class = value;
            }
        }
        
        /// <summary>
        /// Priority is unguarded and unbounded; nothing here clamps it to a range.
        /// </summary>
        public int Priority
        {
            get { return this.m_Priority; }
            set { this.m_Priority = value; }
        }
             
        public string TagName
        {
            get { return this.m_TagName; }
            set
            {
                if (value != null)
                    this.m_TagName = value;
            }
        }
        
        public string Group
        {
            get { return this.m_Group; }
            set
            {
                if (value != null)
                    this.m_Group = value;
            }
        }
             
        /// <summary>
        /// A single string, separate from the Provider_System, Provider_ApplicationName,
        /// Provider_SystemVersion and Provider_InstanceNames properties further down.
        /// </summary>
        public string Provider
        {
            get { return this.m_Provider; }
            set
            {
                if (value != null)
                    this.m_Provider = value;
            }
        }
        
        /// <summary>
        /// Value is stored as text and is independent of ValueString and of the decimal
        /// DistributeAlarm.CurrentValue; setting one never updates the others.
        /// </summary>
        public string Value
        {
            get { return this.m_Value; }
            set
            {
                if (value != null)
                    this.m_Value = value;
            }
        }
             
        public string Limit
        {
            get { return this.m_Limit; }
            set
            {
                if (value != null)
                    this.m_Limit = value;
            }
        }
        
        /// <summary>
        /// Operator, OperatorFullName, OperatorNode and OperatorDomain each have their own field
        /// and none is derived from another, so callers must set every one they need.
        /// </summary>
        public string Operator
        {
            get { return this.m_Operator; }
            set
            {
                if (value != null)
                    this.m_Operator = value;
            }
        }

        public string OperatorFullName
        {
            get { return this.m_OperatorFullName; }
            set
            {
                if (value != null)
                    this.m_OperatorFullName = value;
            }
        }
       
        public string OperatorNode
        {
            get { return this.m_OperatorNode; }
            set
            {
                if (value != null)
                    this.m_OperatorNode = value;
            }
        }
      
        public string OperatorDomain
        {
            get { return this.m_OperatorDomain; }
            set
            {
                if (value != null)
                    this.m_OperatorDomain = value;
            }
        }
        
        public string TagComment
        {
            get { return this.m_TagComment; }
            set
            {
                if (value != null)
                    this.m_TagComment = value;
            }
        }
        
        public string AlarmComment
        {
            get { return this.m_AlarmComment; }
            set
            {
                if (value != null)
                    this.m_AlarmComment = value;
            }
        }
          
        /// <summary>
        /// User1 and User2 accept any decimal and have no null case; User3 below is text with the
        /// usual null guard.
        /// </summary>
        public decimal User1
        {
            get { return this.m_User1; }
            set { this.m_User1 = value; }
        }      
       
        public decimal User2
        {
            get { return this.m_User2; }
            set { this.m_User2 = value; }
        }
       
        public string User3
        {
            get { return this.m_User3; }
            set
            {
                if (value != null)
                    this.m_User3 = value;
            }
        }
        
        /// <summary>
        /// UnAckDuration, AlarmDuration and ShelveDuration are stored as given; nothing here
        /// computes them from Time, LastChangedTime or the shelve start time.
        /// </summary>
        public string UnAckDuration
        {
            get { return this.m_UnAckDuration; }
            set
            {
                if (value != null)
                    this.m_UnAckDuration = value;
            }
        }
      
        public string AlarmDuration
        {
            get { return this.m_AlarmDuration; }
            set
            {
                if (value != null)
                    this.m_AlarmDuration = value;
            }
        }
      
        public string ShelveDuration
        {
            get { return this.m_ShelveDuration; }
            set
            {
                if (value != null)
                    this.m_ShelveDuration = value;
            }
        }      
      
        /// <summary>
        /// UTCTime is a field separate from Time. Nothing here converts between them or sets a
        /// DateTimeKind, so the two can disagree.
        /// </summary>
        public DateTime UTCTime
        {
            get { return this.m_UTCTime; }
            set { this.m_UTCTime = value; }
        }
       
        public string Node
        {
            get { return this.m_Node; }
            set
            {
                if (value != null)
                    this.m_Node = value;
            }
        }   
        
        public string AlarmID
        {
            get { return this.m_AlarmID; }
            set
            {
                // Because null is ignored, AlarmID can be replaced but not cleared: AlarmID = null
                // leaves the GUID from the constructor in place.
                if (value != null)
                    this.m_AlarmID = value;
            }
        }

        #region new 
        /// <summary>
        /// Severity is text and independent of the int Priority; nothing maps one to the other.
        /// </summary>
        public string Severity
        {
            get { return this.m_Severity; }
            set
            {
                if(value != null)
                    this.m_Severity = value;
            }
        }


        /// <summary>
        /// The Provider_, User_, Verifier_, Source_ and Alarm_ properties below all follow one
        /// pattern: a getter over an internal field and a setter that drops null.
        /// </summary>
        public string Provider_System
        {
            get { return this.m_Provider_System; }
            set
            {
                if (value != null)
                    this.m_Provider_System = value;
            }
        }


        public string Provider_ApplicationName
        {
            get { return this.m_Provider_ApplicationName; }
            set
            {
                if (value != null)
                    this.m_Provider_ApplicationName = value;
            }
        }


        public string Provider_SystemVersion
        {
            get { return this.m_Provider_SystemVersion; }
            set
            {
                if (value != null)
                    this.m_Provider_SystemVersion = value;
            }
        }


        public string Provider_InstanceNames
        {
            get { return this.m_Provider_InstanceNames; }
            set
            {
                if (value != null)
                    this.m_Provider_InstanceNames = value;
            }
        }


        /// <summary>
        /// User_Account, User_Name, User_NodeName and User_Agent are separate from the Operator
        /// properties above; filling one set leaves the other empty.
        /// </summary>
        public string User_Account
        {
            get { return this.m_User_Account; }
            set
            {
                if (value != null)
                    this.m_User_Account = value;
            }
        }


        public string User_Name
        {
            get { return this.m_User_Name; }
            set
            {
                if (value != null)
                    this.m_User_Name = value;
            }
        }


        public string User_NodeName
        {
            get { return this.m_User_NodeName; }
            set
            {
                if (value != null)
                    this.m_User_NodeName = value;
            }
        }


        public string User_Agent
        {
            get { return this.m_User_Agent; }
            set
            {
                if (value != null)
                    this.m_User_Agent = value;
            }
        }

        /// <summary>
        /// Verifier fields start empty and change only through these setters or through direct
        /// writes to the internal fields.
        /// </summary>
        public string Verifier_Account
        {
            get { return this.m_Verifier_Account; }
            set
            {
                if (value != null)
                    this.m_Verifier_Account = value;
            }
        }

        public string Verifier_Name
        {
            get { return this.m_Verifier_Name; }
            set
            {
                if (value != null)
                    this.m_Verifier_Name = value;
            }
        }

        public string Verifier_NodeName
        {
            get { return this.m_Verifier_NodeName; }
            set
            {
                if (value != null)
                    this.m_Verifier_NodeName = value;
            }
        }

        public string Verifier_Agent
        {
            get { return this.m_Verifier_Agent; }
            set
            {
                if (value != null)
                    this.m_Verifier_Agent = value;
            }
        }

        public string Source_ProcessVariable
        {
            get { return this.m_Source_ProcessVariable; }
            set
            {
                if (value != null)
                    this.m_Source_ProcessVariable = value;
            }
        }


        /// <summary>
        /// Units has its own field, so setting Source_ProcessVariable does not fill it.
        /// </summary>
        public string Source_ProcessVariable_Units
        {
            get { return this.m_Source_ProcessVariable_Units; }
            set
            {
                if (value != null)
                    this.m_Source_ProcessVariable_Units = value;
            }
        }


        public string Source_ConditionVariable
        {
            get { return this.m_Source_ConditionVariable; }
            set
            {
                if (value != null)
                    this.m_Source_ConditionVariable = value;
            }
        }


        public string Source_Object
        {
            get { return this.m_Source_Object; }
            set
            {
                if (value != null)
                    this.m_Source_Object = value;
            }
        }


        /// <summary>
        /// Source_HierarchicalObject and Source_Object are independent, as are
        /// Source_HierarchicalArea and Source_Area; setting one leaves its partner empty.
        /// </summary>
        public string Source_HierarchicalObject
        {
            get { return this.m_Source_HierarchicalObject; }
            set
            {
                if (value != null)
                    this.m_Source_HierarchicalObject = value;
            }
        }


        public string Source_Area
        {
            get { return this.m_Source_Area; }
            set
            {
                if (value != null)
                    this.m_Source_Area = value;
            }
        }


        public string Source_HierarchicalArea
        {
            get { return this.m_Source_HierarchicalArea; }
            set
            {
                if (value != null)
                    this.m_Source_HierarchicalArea = value;
            }
        }


        public string Source_Platform
        {
            get { return this.m_Source_Platform; }
            set
            {
                if (value != null)
                    this.m_Source_Platform = value;
            }
        }


        public string Source_Engine
        {
            get { return this.m_Source_Engine; }
            set
            {
                if (value != null)
                    this.m_Source_Engine = value;
            }
        }


        /// <summary>
        /// Acknowledged and in-alarm state are held as text, not bool, so any string is accepted,
        /// including an empty one.
        /// </summary>
        public string Alarm_Acknowledged
        {
            get { return this.m_Alarm_Acknowledged; }
            set
            {
                if (value != null)
                    this.m_Alarm_Acknowledged = value;
            }
        }


        public string Alarm_InAlarm
        {
            get { return this.m_Alarm_InAlarm; }
            set
            {
                if (value != null)
                    this.m_Alarm_InAlarm = value;
            }
        }


        public string Alarm_Condition
        {
            get { return this.m_Alarm_Condition; }
            set
            {
                if (value != null)
                    this.m_Alarm_Condition = value;
            }
        }


        public string Alarm_UnAckDuration
        {
            get { return this.m_Alarm_UnAckDuration; }
            set
            {
                if (value != null)
                    this.m_Alarm_UnAckDuration = value;
            }
        }

        /// <summary>
        /// The property is named Alarm_LimitString but its backing field is m_Alarm_Limitstring,
        /// with a lower-case s. It is also separate from Limit.
        /// </summary>
        public string Alarm_LimitString
        {
            get { return this.m_Alarm_Limitstring; }
            set
            {
                if (value != null)
                    this.m_Alarm_Limitstring = value;
            }
        }


        public string Alarm_Duration
        {
            get { return this.m_Alarm_Duration; }
            set
            {
                if (value != null)
                    this.m_Alarm_Duration = value;
            }
        }


        /// <summary>
        /// Alarm_IsSilenced and Alarm_IsShelved are text flags with the null guard, so a flag once
        /// set cannot return to null through these properties.
        /// </summary>
        public string Alarm_IsSilenced
        {
            get { return this.m_Alarm_IsSilenced; }
            set
            {
                if (value != null)
                    this.m_Alarm_IsSilenced = value;
            }
        }


        public string Alarm_IsShelved
        {
            get { return this.m_Alarm_IsShelved; }
            set
            {
                if (value != null)
                    this.m_Alarm_IsShelved = value;
            }
        }


        /// <summary>
        /// Unlike the string properties around it, this setter has no null check, because DateTime
        /// is a value type; it holds MinValue until assigned.
        /// </summary>
        public DateTime Alarm_ShelveStartTimeUTC
        {
            get { return this.m_Alarm_ShelveStartTimeUTC; }
            set
            {
                this.m_Alarm_ShelveStartTimeUTC = value;
            }
        }


        public string Alarm_ShelveReason
        {
            get { return this.m_Alarm_ShelveReason; }
            set
            {
                if (value != null)
                    this.m_Alarm_ShelveReason = value;
            }
        }


        /// <summary>
        /// Reading this before any assignment returns null, unlike the other string properties.
        /// Once a non-null value is stored, the guard keeps it non-null through this property.
        /// </summary>
        public string Alarm_ShelveDurationMs
        {
            get { return this.m_Alarm_ShelveDurationMs; }
            set
            {
                if (value != null)
                    this.m_Alarm_ShelveDurationMs = value;
            }
        }


        public string Alarm_ShelveNode
        {
            get { return this.m_Alarm_ShelveNode; }
            set
            {
                if (value != null)
                    this.m_Alarm_ShelveNode = value;
            }
        }


        public string Alarm_ShelveUserLogin
        {
            get { return this.m_Alarm_ShelveUserLogin; }
            set
            {
                if (value != null)
                    this.m_Alarm_ShelveUserLogin = value;
            }
        }


        public string Alarm_TagType
        {
            get { return this.m_Alarm_TagType; }
            set
            {
                if (value != null)
                    this.m_Alarm_TagType = value;
            }
        }


        public string Alarm_Type
        {
            get { return this.m_Alarm_Type; }
            set
            {
                if (value != null)
                    this.m_Alarm_Type = value;
            }
        }


        /// <summary>
        /// Backed by m_Comment, which is distinct from AlarmComment and TagComment.
        /// </summary>
        public string Comment
        {
            get { return this.m_Comment; }
            set
            {
                if (value != null)
                    this.m_Comment = value;
            }
        }


        /// <summary>
        /// Plain DateTime pass-through with no guard, like Time and ReceivedTime.
        /// </summary>
        public DateTime EventTime
        {
            get { return this.m_EventTime; }
            set
            {
                this.m_EventTime = value;
            }
        }


        public string IntouchType
        {
            get { return this.m_IntouchType; }
            set
            {
                if (value != null)
                    this.m_IntouchType = value;
            }
        }


        /// <summary>
        /// ID and AlarmID are separate: ID starts empty, while AlarmID receives a GUID in the
        /// constructor.
        /// </summary>
        public string ID
        {
            get { return this.m_ID; }
            set
            {
                if (value != null)
                    this.m_ID = value;
            }
        }

        /// <summary>
        /// Starts at MinValue until set; this class never fills it.
        /// </summary>
        public DateTime ReceivedTime
        {
            get { return this.m_ReceivedTime; }
            set
            {
                this.m_ReceivedTime = value;
            }
        }


        /// <summary>
        /// Held as text rather than bool, so any string, including an empty one, is accepted.
        /// </summary>
        public string IsAlarm
        {
            get { return this.m_IsAlarm; }
            set
            {
                if (value != null)
                    this.m_IsAlarm = value;
            }
        }

        /// <summary>
        /// ValueString and Value are independent fields; storing into one leaves the other as it
        /// was.
        /// </summary>
        public string ValueString
        {
            get { return this.m_ValueString; }
            set
            {
                if (value != null)
                {
                    this.m_ValueString = value;
                }
            }
        }

        #endregion
        #endregion

    }

    /// <summary>
    /// description: DBAlarm class
    /// </summary>
    public class DBAlarm : Alarm
    {
        #region Constructors
        /// <summary>
        /// Adds nothing, but the implicit base constructor call still assigns the GUID AlarmID.
        /// </summary>
        public DBAlarm()
        {
        }


        #endregion
    }

    /// <summary>
    /// description: DistributeAlarm class
    /// </summary>
    public class DistributeAlarm : Alarm
    {
        #region Member variables

        /// <summary>
        /// Both start at 0 and are not linked to the base class's string Value field.
        /// </summary>
        private decimal m_CurrentValue;
		private decimal m_Quality;
        #endregion

        #region Constructors
        /// <summary>
        /// The implicit base call assigns AlarmID; CurrentValue and Quality stay 0 until set.
        /// </summary>
        public DistributeAlarm()
        {
        }


        #endregion

        #region Public methods

        /// <summary>
        /// Accepts any decimal without checks; no conversion to or from Value takes place.
        /// </summary>
        public decimal CurrentValue
        {
            get { return this.m_CurrentValue; }
            set { this.m_CurrentValue = value; }
        }
    
        /// <summary>
        /// Stored as a decimal with no range check; nothing here interprets its value.
        /// </summary>
        public decimal Quality
        {
            get { return this.m_Quality; }
            set { this.m_Quality = value; }
        }
        #endregion
    }
}
