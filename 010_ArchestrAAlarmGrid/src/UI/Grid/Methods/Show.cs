namespace ArchestrA.AlarmGrid.UI.Grid.Methods
{
    /// <summary>
    /// This class is responsible for Showing some views.
    /// </summary>
    public class Show : BaseMethod
    {
        /// <summary>
        /// Don't allow this class to construct by no parameters.
        /// </summary>
        private Show() { }

        /// <summary>
        /// This constructor is used by ArchestrA.AlarmGrid.UI.Grid.GridMgr to
        /// get a Show instance and to avoid life cycle issue.
        /// </summary>
        /// <param name="gridMgr">
        /// An instance of ArchestrA.AlarmGrid.UI.Grid.GridMgr.
        /// </param>
        public Show(IGridMgr gridMgr)
        {
            // Each call just opens the matching GridMgr view.
            this.GridMgr = gridMgr;
        }

        /// <summary>
        /// Show Context.
        /// </summary>
        public void Context()
        {
            this.GridMgr.ShowContext();
        }

        /// <summary>
        /// Show Sort.
        /// </summary>
        public void Sort()
        {
            this.GridMgr.ShowSort();
        }

        /// <summary>
        /// Show Statistics.
        /// </summary>
        public void Statistics()
        {
            this.GridMgr.ShowStatistics();
        }

        /// <summary>
        /// Show Hidden.
        /// </summary>
        public void Hidden()
        {
            this.GridMgr.ShowHidden();
        }

        /// <summary>
        /// Show Favorite.
        /// </summary>
        public void Favorite()
        {
            // Favorite opens the query favorites view, not the Favorite method class.
            this.GridMgr.ShowQueryFavorites();
        }


    }
}
