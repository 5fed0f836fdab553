namespace ArchestrA.AlarmGrid.UI.Grid.Methods
{
	/// <summary>
	/// Script methods for unshelving, in the shape of Shelve.
	/// </summary>
	public class Unshelve : BaseMethod
	{
		public Unshelve(IGridMgr gridMgr)
		{
			GridMgr = gridMgr;
		}

		public void All(string comment) { GridMgr.UnshelveAll(Shelve.GetComment(comment)); }
		public void Group(string providerName, string groupName, string comment) { GridMgr.UnshelveGroup(providerName, groupName, Shelve.GetComment(comment)); }
		public void Severity(string providerName, string groupName, int severity, string comment) { GridMgr.UnshelveSeverity(providerName, groupName, severity, Shelve.GetComment(comment)); }
		public void Priority(string providerName, string groupName, int fromPiority, int toPiority, string comment) { GridMgr.UnshelvePriority(providerName, groupName, Shelve.GetComment(comment), fromPiority, toPiority); }
		public void Selected(string comment) { GridMgr.UnshelveSelected(Shelve.GetComment(comment)); }
		public void SelectedGroup(string comment) { GridMgr.UnshelveSelectedGroup(Shelve.GetComment(comment)); }
		public void SelectedPriority(string comment) { GridMgr.UnshelveSelectedPriority(Shelve.GetComment(comment)); }
		public void SelectedSeverity(string comment) { GridMgr.UnshelveSelectedSeverity(Shelve.GetComment(comment)); }
		public void SelectedTag(string comment) { GridMgr.UnshelveSelectedTag(Shelve.GetComment(comment)); }
		public void Tag(string providerName, string groupName, string tag, int fromPiority, int toPiority, string comment) { GridMgr.UnshelveTag(providerName, groupName, tag, fromPiority, toPiority, Shelve.GetComment(comment)); }
		public void Visible(string comment) { GridMgr.UnshelveVisible(Shelve.GetComment(comment)); }
	}
}
