/*
 * Base for script-callable grid methods, holding the grid manager they delegate to.
 */
namespace ArchestrA.AlarmGrid.UI.Grid.Methods
{
	public class BaseMethod
	{
		protected IGridMgr GridMgr
		{
			get { return m_GridMgr; }
			set { m_GridMgr = value; }
		}

		private IGridMgr m_GridMgr = null;

		public BaseMethod()
		{
		}
	}
}
