namespace ArchestrA.AlarmGrid.UI.Grid.Methods
{
    /// <summary>
    /// This class is responsible for hide alarms.
    /// </summary>
    public class Hide : BaseMethod
    {
        /// <summary>
        /// Don't allow this class to construct by no parameters.
        /// </summary>
        private Hide() { }

        /// <summary>
        /// This constructor is used by ArchestrA.AlarmGrid.UI.Grid.GridMgr to
        /// get a Hide instance and to avoid life cycle issue.
        /// </summary>
        /// <param name="gridMgr">
        /// An instance of ArchestrA.AlarmGrid.UI.Grid.GridMgr.
        /// </param>
        public Hide(IGridMgr gridMgr)
        {
            // Hiding never checks for signed ack, unlike Ack.
            this.GridMgr = gridMgr;
        }

        /// <summary>
        /// Hide all records in current query.
        /// </summary>
        public void All()
        {
            this.GridMgr.HideAll();
        }

        /// <summary>
        /// Hide alarms in one group.
        /// </summary>
        /// <param name="providerName">Name of the provider.</param>
        /// <param name="groupName">Name of the group.</param>
        public void Group(string providerName, string groupName)
        {
            this.GridMgr.HideGroup(providerName, groupName);
        }

        /// <summary>
        /// Hide alarms by group and priorities.
        /// </summary>
        /// <param name="providerName">Name of the provider.</param>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="fromPiority">From alarm priority.</param>
        /// <param name="toPiority">To alarm priority.</param>
        public void Priority(string providerName, string groupName,
            int fromPiority, int toPiority)
        {
            this.GridMgr.HidePriority(
                providerName,
                groupName,
                fromPiority,
                toPiority
                );
        }

        /// <summary>
        /// Hide selected alarms.
        /// </summary>
        public void Selected()
        {
            this.GridMgr.HideSelected();
        }

        /// <summary>
        /// Hide alarms in selected groups.
        /// </summary>
        public void SelectedGroup()
        {
            this.GridMgr.HideSelectedGroup();
        }

        /// <summary>
        /// Hide alarms in selected priorities.
        /// </summary>
        public void SelectedPriority()
        {
            this.GridMgr.HideSelectedPriority();
        }

        /// <summary>
        /// Hides alarms whose tags are selected, like the other Selected* methods.
        /// </summary>
        public void SelectedTag()
        {
            this.GridMgr.HideSelectedTag();
        }

        /// <summary>
        /// Hide alarms on a specified tag by group and priority.
        /// </summary>
        /// <param name="providerName">Name of the provider.</param>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="tag">Name of the tag.</param>
        /// <param name="fromPiority">From alarm priority.</param>
        /// <param name="toPiority">To alarm priority.</param>
        public void Tag(string providerName, string groupName, string tag,
            int fromPiority, int toPiority)
        {
            // Argument order here is tag first, then the priorities; Ack.Tag passes the comment
            // last.
            this.GridMgr.HideTag(
                providerName,
                groupName,
                tag,
                fromPiority,
                toPiority
                );
        }

        /// <summary>
        /// Hide visible alarms.
        /// </summary>
        public void Visible()
        {
            this.GridMgr.HideVisible();
        }
    }
}
