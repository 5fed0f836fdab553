namespace ArchestrA.AlarmGrid.UI.Grid.Methods
{
	using ArchestrA.AlarmGrid.Common.Log;
	using ArchestrA.AlarmGrid.Common.Util;

	/// <summary>
	/// Script methods for unshelving, in the shape of Shelve.
	/// </summary>
	public class Unshelve : BaseMethod
	{
		public Unshelve(IGridMgr gridMgr)
		{
			GridMgr = gridMgr;
		}

		public void All(string comment) { GridMgr.UnshelveAll(GetComment(comment)); }
		public void Group(string providerName, string groupName, string comment) { GridMgr.UnshelveGroup(providerName, groupName, GetComment(comment)); }
		public void Severity(string providerName, string groupName, int severity, string comment) { GridMgr.UnshelveSeverity(providerName, groupName, severity, GetComment(comment)); }
		public void Priority(string providerName, string groupName, int fromPiority, int toPiority, string comment) { GridMgr.UnshelvePriority(providerName, groupName, GetComment(comment), fromPiority, toPiority); }
		public void Selected(string comment) { GridMgr.UnshelveSelected(GetComment(comment)); }
		public void SelectedGroup(string comment) { GridMgr.UnshelveSelectedGroup(GetComment(comment)); }
		public void SelectedPriority(string comment) { GridMgr.UnshelveSelectedPriority(GetComment(comment)); }
		public void SelectedSeverity(string comment) { GridMgr.UnshelveSelectedSeverity(GetComment(comment)); }
		public void SelectedTag(string comment) { GridMgr.UnshelveSelectedTag(GetComment(comment)); }
		public void Tag(string providerName, string groupName, string tag, int fromPiority, int toPiority, string comment) { GridMgr.UnshelveTag(providerName, groupName, tag, fromPiority, toPiority, GetComment(comment)); }
		public void Visible(string comment) { GridMgr.UnshelveVisible(GetComment(comment)); }

		/// <summary>The comment cut to 131 double-byte units, as for shelving.</summary>
		private string GetComment(string comment)
		{
			if (string.IsNullOrEmpty(comment))
				return "";
			if (StringUtil.GetDoubleByteLength(comment) > 131)
			{
				Logger.GetLog().Warn(StringUtil.GetErrorMessage("Warning_ShelveCommentExceedLimitation"));
				return StringUtil.GetDoubleByteStringLeft(comment, 131);
			}
			return comment;
		}
	}
}
