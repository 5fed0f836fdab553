/*
 * Script-facing shelve methods that forward to an IGridMgr. The bulk operations All, Selected, the
 * SelectedGroup, SelectedPriority, SelectedSeverity and SelectedTag methods, and Visible first go
 * through ShelveAlarmFromScript. When a lazily created RuntimeAction requires a shelve signature,
 * that action handles the request. Otherwise the grid manager shelves directly. Group, Severity,
 * Priority and Tag always call the grid manager directly. Comments passed to the grid manager are
 * shortened by GetComment, while the signature route receives the comment unchanged.
 */
namespace ArchestrA.AlarmGrid.UI.Grid.Methods
{
	using ArchestrA.AlarmGrid.Common.Constants;
	using ArchestrA.AlarmGrid.Common.Log;
	using ArchestrA.AlarmGrid.Common.Util;
	using ArchestrA.AlarmGrid.UI.Action;

	public class Shelve : BaseMethod
	{
		/// <summary>
		/// Set only when the IGridMgr given is the concrete GridMgr. If it stays null, no
		/// RuntimeAction is ever created and every bulk call shelves directly.
		/// </summary>
		private GridMgr grdMgr = null;

        private ArchestrA.AlarmGrid.UI.Action.RuntimeAction rtAction = null;

        // Set the initial shelve type being none until set otherwise.
        private AlarmShelveType eShelveType = AlarmShelveType.ShelveNone;
		
		public Shelve(IGridMgr gridMgr)
		{
			GridMgr = gridMgr;
			
			if(GridMgr is GridMgr)
			{
				grdMgr = GridMgr as GridMgr;
			}
		}

		public void  All(string comments)
		{
		    eShelveType = AlarmShelveType.ShelveAll;
		    if(ShelveAlarmFromScript(eShelveType, comments)==false) 
			GridMgr.ShelveAll(GetComment(comments));
		}

		public void Group(string providerName, string groupName, string comment)
		{
			GridMgr.ShelveGroup(providerName, groupName, GetComment(comment));
		}

		public void Severity(string providerName, string groupName, int severity, string comment)
		{
			GridMgr.ShelveSeverity(providerName, groupName, severity, GetComment(comment));
		}

		public void Priority(string providerName, string groupName, int fromPiority, int toPiority, string comment)
		{
			GridMgr.ShelvePriority(providerName, groupName, GetComment(comment), fromPiority, toPiority);
		}

		public void Selected(string comment)
		{
		    eShelveType = AlarmShelveType.ShelveSelected;
		    if(ShelveAlarmFromScript(eShelveType, comment)==false) 
			GridMgr.ShelveSelected(GetComment(comment));
		}

		public void SelectedGroup(string comment)
		{
		    eShelveType = AlarmShelveType.ShelveSelectedGroup;
		    if(ShelveAlarmFromScript(eShelveType, comment)==false) 
			GridMgr.ShelveSelectedGroup(GetComment(comment));
		}

		public void SelectedPriority(string comment)
		{
		    eShelveType = AlarmShelveType.ShelveSelectedPriorites;
		    if(ShelveAlarmFromScript(eShelveType, comment)==false) 
			GridMgr.ShelveSelectedPriority(GetComment(comment));
		}

		public void SelectedSeverity(string comment)
		{
		    eShelveType = AlarmShelveType.ShelveSelectedSeverities;
		    if(ShelveAlarmFromScript(eShelveType, comment)==false) 
			GridMgr.ShelveSelectedSeverity(GetComment(comment));
		}

		public void SelectedTag(string comment)
		{
		    eShelveType = AlarmShelveType.ShelveSelectedTags;
		    if(ShelveAlarmFromScript(eShelveType, comment)==false) 
			GridMgr.ShelveSelectedTag(GetComment(comment));
		}

		public void Tag(string providerName, string groupName, string tag, int fromPiority, int toPiority, string comment)
		{
			GridMgr.ShelveTag(providerName, groupName, tag, fromPiority, toPiority, GetComment(comment));
		}

		public void Visible(string comment)
		{
		    eShelveType = AlarmShelveType.ShelveVisible;
		    if(ShelveAlarmFromScript(eShelveType, comment)==false) 
			GridMgr.ShelveVisible(GetComment(comment));
		}

		/// <summary>
		/// Null or empty gives "". Otherwise a comment longer than 131 units, as measured by
		/// GetDoubleByteLength, is logged as a warning and cut to its leftmost 131 units by
		/// GetDoubleByteStringLeft. A 131-unit comment is passed through unchanged.
		/// </summary>
		internal static string GetComment(string comment)
		{
			if(string.IsNullOrEmpty(comment))
			{
				return "";
			}

			string re = comment;
			if(StringUtil.GetDoubleByteLength(comment) > 131)
			{
				Logger.GetLog().Warn(StringUtil.GetErrorMessage("Warning_ShelveCommentExceedLimitation"));
				re = StringUtil.GetDoubleByteStringLeft(comment, 131);
			}

			return re;
		}
        // send alarm shelve action from ShelveMethod of script to runtime action to be handled
		// by shelveSignature dialog 
        private bool ShelveAlarmFromScript(AlarmShelveType eShelveType, string comments)
        {
            if (rtAction == null && grdMgr != null && grdMgr.AlarmClientControl != null)
                rtAction = new RuntimeAction(grdMgr.AlarmClientControl);
            if (rtAction != null && rtAction.ShelveSignatureRequired)
            {
                // set standard shelve status flag =true for shelve signature
                // dialog; reset back after done
                rtAction.StandardShelveStatus = true;
                rtAction.StandardShelveComment = comments;
                switch (eShelveType)
                {
                    case AlarmShelveType.ShelveAll:
                        rtAction.ShelveAll();
                        break;
                    case AlarmShelveType.ShelveSelected:
                        rtAction.ShelveSelected();
                        break;
                    case AlarmShelveType.ShelveSelectedGroup:
                        rtAction.ShelveSelectedGroups();
                        break;
                    case AlarmShelveType.ShelveSelectedPriorites:
                        rtAction.ShelveSelectedPriorities();
                        break;
                    case AlarmShelveType.ShelveSelectedSeverities:
                        rtAction.ShelveSelectedSeverities();
                        break;
                    case AlarmShelveType.ShelveSelectedTags:
                        rtAction.ShelveSelectedTags();
                        break;
                    case AlarmShelveType.ShelveVisible:
                        rtAction.ShelveVisible();
                        break;
                }
                rtAction.StandardShelveStatus = false;
                return true;
            }
            return false;
        }
	}
}
