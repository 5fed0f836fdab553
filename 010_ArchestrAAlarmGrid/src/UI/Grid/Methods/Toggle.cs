namespace ArchestrA.AlarmGrid.UI.Grid.Methods
{
    /// <summary>
    /// This class is responsible for toggle alarms.
    /// </summary>
    public class Toggle : BaseMethod
    {
        /// <summary>
        /// Don't allow this class to construct by no parameters.
        /// </summary>
        private Toggle() { }

        /// <summary>
        /// This constructor is used by ArchestrA.AlarmGrid.UI.Grid.GridMgr to
        /// get a Toggle instance and to avoid life cycle issue.
        /// </summary>
        /// <param name="gridMgr">
        /// An instance of ArchestrA.AlarmGrid.UI.Grid.GridMgr.
        /// </param>
        public Toggle(IGridMgr gridMgr)
        {
            // Toggle flips selection; it never acknowledges or hides.
            this.GridMgr = gridMgr;
        }

        /// <summary>
        /// Toggle the selection state of the current alarm records.
        /// </summary>
        public void All()
        {
            this.GridMgr.ToggleAll();
        }

        /// <summary>
        /// Toggle the selection state of an alarm item.
        /// </summary>
        /// <param name="rowNumber">Offset number in total visible alarms.</param>
        public void Item(int rowNumber)
        {
            // rowNumber counts visible alarms, the same as Select.Item.
            this.GridMgr.ToggleItem(rowNumber);
        }
    }
}
