/*
 * An empty configuration type with only a default constructor and no state.
 */
namespace ArchestrA.AlarmGrid.Entity.Configuration
{
    public class DBInfo
    {		
        #region  Public methods

        /// <summary>
        /// Constructor.
        /// </summary>
        public DBInfo()
        {
        }

		#endregion
    }
}
