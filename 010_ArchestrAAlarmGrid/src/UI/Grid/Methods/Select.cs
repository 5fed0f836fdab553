namespace ArchestrA.AlarmGrid.UI.Grid.Methods
{
    /// <summary>
    /// This class is responsible for handle Selection.
    /// </summary>
    public class Select : BaseMethod
    {
        /// <summary>
        /// Don't allow this class to construct by no parameters.
        /// </summary>
        private Select() { }

        /// <summary>
        /// This constructor is used by ArchestrA.AlarmGrid.UI.Grid.GridMgr to
        /// get a Select instance and to avoid life cycle issue.
        /// </summary>
        /// <param name="gridMgr">
        /// An instance of ArchestrA.AlarmGrid.UI.Grid.GridMgr.
        /// </param>
        public Select(IGridMgr gridMgr)
        {
            // Selection calls go straight to GridMgr, so row and priority range checks are up to
            // it.
            this.GridMgr = gridMgr;
        }

        /// <summary>
        /// Select all records in current query.
        /// </summary>
        public void All()
        {
            this.GridMgr.SelectAll();
        }

        /// <summary>
        /// Select one alarm group.
        /// </summary>
        /// <param name="providerName">Name of the provider.</param>
        /// <param name="groupName">Name of the group.</param>
        public void Group(string providerName, string groupName)
        {
            this.GridMgr.SelectGroup(providerName, groupName);
        }

        /// <summary>
        /// Select one alarm item.
        /// </summary>
        /// <param name="rowNumber">Offset number in total visible alarms.</param>
        public void Item(int rowNumber)
        {
            // rowNumber is an offset among the visible alarms, not a record id.
            this.GridMgr.SelectItem(rowNumber);
        }

        /// <summary>
        /// Select alarms by group and priority.
        /// </summary>
        /// <param name="providerName">Name of the provider.</param>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="fromPiority">From alarm priority.</param>
        /// <param name="toPiority">To alarm priority.</param>
        public void Priority(string providerName, string groupName,
            int fromPiority, int toPiority)
        {
            // The from and to priorities go through as given; this class does not order them.
            this.GridMgr.SelectPriority(
                providerName,
                groupName,
                fromPiority,
                toPiority
                );
        }

        /// <summary>
        /// Select one alarm on a specified tag.
        /// </summary>
        /// <param name="providerName">Name of the provider.</param>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="tag">Specifies the name of the tag.</param>
        /// <param name="fromPiority">From alarm priority.</param>
        /// <param name="toPiority">To alarm priority.</param>
        public void Tag(string providerName, string groupName, string tag,
            int fromPiority, int toPiority)
        {
            this.GridMgr.SelectTag(
                providerName,
                groupName,
                tag,
                fromPiority,
                toPiority
                );
        }
    }
}
