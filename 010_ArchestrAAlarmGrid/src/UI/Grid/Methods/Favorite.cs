using System;

namespace ArchestrA.AlarmGrid.UI.Grid.Methods
{
    /// <summary>
    /// This class is responsible for handle Favorite.
    /// </summary>
    public class Favorite : BaseMethod
    {
        /// <summary>
        /// Don't allow this class to construct by no parameters.
        /// </summary>
        private Favorite() { }

        /// <summary>
        /// This constructor is used by ArchestrA.AlarmGrid.UI.Grid.GridMgr to
        /// get a Favorite instance and to avoid life cycle issue.
        /// </summary>
        /// <param name="gridMgr">
        /// An instance of ArchestrA.AlarmGrid.UI.Grid.GridMgr.
        /// </param>
        public Favorite(IGridMgr gridMgr)
        {
            // The five Favorite calls below pass straight to GridMgr, with no checks or signed-ack
            // handling.
            this.GridMgr = gridMgr;
        }

        /// <summary>
        /// Select the default favorite query.
        /// </summary>
        public void Default()
        {
            this.GridMgr.SelectDefaultFilter();
        }

        /// <summary>
        /// Export the favorite file to specified file name and path.
        /// </summary>
        /// <param name="FilePath">File Save Path.</param>
        /// <param name="FileName">Saved File Name.</param>
        public void Export(string FilePath, string FileName)
        {
            // Path and name go through unchanged; any checks on them are left to GridMgr.
            this.GridMgr.ExportFavorites(FilePath, FileName);
        }

        /// <summary>
        /// Import the favorite file.
        /// </summary>
        /// <param name="FilePath">File Save Path.</param>
        /// <param name="FileName">Saved File Name.</param>
        /// <param name="ImportType">Import Type.</param>
        public void Import(string FilePath, string FileName, string ImportType)
        {
            // ImportType goes through as a string; what it accepts is up to GridMgr.
            this.GridMgr.ImportFavorites(FilePath, FileName, ImportType);
        }

        /// <summary>
        /// Select a special favorite.
        /// </summary>
        /// <param name="favoriteName">
        /// Name of the favorite query that will be set to selected.
        /// </param>
        public void Select(string favoriteName)
        {
            this.GridMgr.SelectFilter(favoriteName);
        }
    }
}
