using System;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.Common.Util;
using ArchestrA.AlarmGrid.Common.Log;

namespace ArchestrA.AlarmGrid.UI.Grid.Methods
{
    /// <summary>
    /// This class is responsible for Ack alarms.
    /// </summary>
    public class Ack : BaseMethod
    {
        /// <summary>
        /// Set only when the manager passed in is the concrete GridMgr; stays null for other
        /// IGridMgr implementations, which turns off the signed-ack path in AckAlarmFromScript.
        /// </summary>
        GridMgr grdMgr = null;
        /// <summary>
        /// Created lazily on the first ack call that finds a GridMgr with an alarm client control,
        /// then reused for later calls.
        /// </summary>
        Action.RuntimeAction rtAction = null;
        /// <summary>
        /// Overwritten by each ack method before AckAlarmFromScript runs; the priority-range check
        /// reads this field, not the parameter.
        /// </summary>
        AlarmACKType eAckType = AlarmACKType.AckNone;

        /// <summary>
        /// Don't allow this class to construct by no parameters.
        /// </summary>
        private Ack() { }

        /// <summary>
        /// This constructor is used by ArchestrA.AlarmGrid.UI.Grid.GridMgr to
        /// get a Ack instance and to avoid life cycle issue.
        /// </summary>
        /// <param name="gridMgr">
        /// An instance of ArchestrA.AlarmGrid.UI.Grid.GridMgr.
        /// </param>
        public Ack(IGridMgr gridMgr)
        {
            this.GridMgr = gridMgr;
            if (this.GridMgr is GridMgr)
            {
                grdMgr = this.GridMgr as GridMgr;
            }
        }

        /// <summary>
        /// Acknowledge all records in current query and filters.
        /// </summary>
        /// <param name="comments">Reason to Ack all alarms.</param>
        public void All( string comments)
        {
            eAckType = AlarmACKType.AckAll;
            // When signed ack applies, the runtime action does the ack and the plain GridMgr call
            // below is skipped, so the alarms are never acknowledged twice.
            if (!AckAlarmFromScript(eAckType, comments))
            {
                this.GridMgr.AckAll(
                    this.GetComment(comments)
                    );
            }
        }

        /// <summary>
        /// Acknowledge one alarm group.
        /// </summary>
        /// <param name="providerName">Name of the provider.</param>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="comment">Reason to Ack the group.</param>
        public void Group(string providerName, string groupName, string comment)
        {
            // Group, Priority and Tag never go through the signed-ack check; they always use the
            // plain GridMgr call.
            this.GridMgr.AckGroup(
                providerName,
                groupName,
                this.GetComment(comment)
                );
        }

        /// <summary>
        /// Ack alarms by group and priorities.
        /// </summary>
        /// <param name="providerName">Name of the provider.</param>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="fromPiority">From alarm priority.</param>
        /// <param name="toPiority">To alarm priority.</param>
        /// <param name="comment">Reason to Ack the priorities.</param>
        public void Priority(string providerName, string groupName,
            int fromPiority, int toPiority, string comment)
        {
            this.GridMgr.AckPriority(
                providerName,
                groupName,
                this.GetComment(comment),
                fromPiority,
                toPiority
                );
        }

        /// <summary>
        /// Acknowledge selected alarms.
        /// </summary>
        /// <param name="comment">Reason to Ack selected alarms.</param>
        public void Selected(string comment)
        {
            eAckType = AlarmACKType.AckSelected;
            if (!AckAlarmFromScript(eAckType, comment))
            {
                this.GridMgr.AckSelected(
                    this.GetComment(comment)
                    );
            }
        }

        /// <summary>
        /// Acknowledge alarms in selected groups.
        /// </summary>
        /// <param name="comment">Reason to Ack selected groups.</param>
        public void SelectedGroup(string comment)
        {
            eAckType = AlarmACKType.AckSelectedGroup;
            if (!AckAlarmFromScript(eAckType, comment))
            {
                this.GridMgr.AckSelectedGroup(
                    this.GetComment(comment)
                    );
            }
        }

        /// <summary>
        /// Acknowledge alarms with selected priorities.
        /// </summary>
        /// <param name="comment">Reason to Ack selected priorities.</param>
        public void SelectedPriority(string comment)
        {
            eAckType = AlarmACKType.AckSelectedPriorites;
            if (!AckAlarmFromScript(eAckType, comment))
            {
                this.GridMgr.AckSelectedPriority(
                    this.GetComment(comment)
                    );
            }
        }

        /// <summary>
        /// Acknowledge alarms with seleced tags.
        /// </summary>
        /// <param name="comment">Reason to Ack selected tags.</param>
        public void SelectedTag(string comment)
        {
            eAckType = AlarmACKType.AckSelectedTags;
            if (!AckAlarmFromScript(eAckType, comment))
            {
                this.GridMgr.AckSelectedTag(
                    this.GetComment(comment)
                    );
            }
        }

        /// <summary>
        /// Acknowledge alarms on a specified tag by group and priority.
        /// </summary>
        /// <param name="providerName">Name of the provider.</param>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="tag">Name of the tag.</param>
        /// <param name="fromPiority">From alarm priority.</param>
        /// <param name="toPiority">To alarm priority.</param>
        /// <param name="comment">Reason to Ack the tags.</param>
        public void Tag(string providerName, string groupName, string tag,
            int fromPiority, int toPiority, string comment)
        {
            this.GridMgr.AckTag(
                providerName,
                groupName,
                tag,
                fromPiority,
                toPiority,
                this.GetComment(comment)
            );
        }

        /// <summary>
        /// Acknowledge visible alarms.
        /// </summary>
        /// <param name="comment">Reason to Ack visible alarms.</param>
        public void Visible(string comment)
        {
            eAckType = AlarmACKType.AckVisible;
            if (!AckAlarmFromScript(eAckType, comment))
            {
                this.GridMgr.AckVisible(
                    this.GetComment(comment)
                    );
            }
        }

        /// <summary>
        /// Returns "" for null or empty input. Longer comments are cut to 131 by the double-byte
        /// length measure and a warning is logged, so a long reason is shortened, never rejected.
        /// </summary>
        private string GetComment(string comment)
        {
            if (string.IsNullOrEmpty(comment))
            {
                return "";
            }
            else
            {
                string comment_shown = comment;
                // Length is measured in double-byte units, so a comment of 70 double-byte
                // characters may count as 140 and be cut even though it has fewer than 131 chars.
                if (StringUtil.GetDoubleByteLength(comment) > 131)
                {
                    Logger.GetLog().Warn(StringUtil.GetErrorMessage("Warning_AckCommentExceedLimitation"));
                    comment_shown = StringUtil.GetDoubleByteStringLeft(comment, 131);
                }
                return comment_shown;
            }
        }

        //If signed Ack is enabled from such a script, and at least one alarm requires
        //secure Ack in this operation, it will return true. Otherwise, it returns false.    
        private bool AckAlarmFromScript(AlarmACKType eAckType, string comments)
        {
            //if it script operation from alarm client control, 
            //"grdMgr" will be null since its implemtation is different.
            if ( rtAction == null && grdMgr != null && grdMgr.AlarmClientControl != null )
                rtAction = new ArchestrA.AlarmGrid.UI.Action.RuntimeAction(grdMgr.AlarmClientControl);

            // All three checks must pass; if any fails the caller falls back to the standard ack.
            if (rtAction != null && rtAction.IsSignedAckEnable() 
                && rtAction.IsAlarmsInSignedAckPriorityRange(this.eAckType))
            {
                // Marks the call as a standard ack for its duration and passes the untrimmed
                // comment; the flag is reset right after the switch.
                rtAction.standardAckStatus = true;
                rtAction.standardAckComment = comments;
                switch (eAckType)
                {
                    case AlarmACKType.AckAll:
                        rtAction.AckAll();
                        break;
                    case AlarmACKType.AckSelected:
                        rtAction.AckSelected();
                        break;
                    case AlarmACKType.AckSelectedGroup:
                        rtAction.AckSelectedGroups();
                        break;
                    case AlarmACKType.AckSelectedPriorites:
                        rtAction.AckSelectedPriorities();
                        break;
                    case AlarmACKType.AckSelectedTags:
                        rtAction.AckSelectedTags();
                        break;
                    case AlarmACKType.AckVisible:
                        rtAction.AckVisible();
                        break;
                }
                // This reset is skipped if an ack call throws, which would leave standardAckStatus
                // true for the next call.
                rtAction.standardAckStatus = false;
                // Returns true even for an ack type the switch does not handle, so the caller then
                // does no ack at all.
                return true;
            }
            return false;  
        }
    }
}
