namespace ArchestrA.AlarmGrid.UI.Grid.GridManager
{
    /// <summary>Base of the grid's managers: the control they work on.</summary>
    public class BaseManager
    {
        private AlarmClient m_GridControl;

        public AlarmClient GridControl
        {
            get { return m_GridControl; }
            set { m_GridControl = value; }
        }

        /// <summary>Shows the message unless the control hides its errors.</summary>
        public void DisplayErrorMessage(string message)
        {
            m_GridControl.RuntimeBehaviorManager.DisplayErrorMessage(message);
        }
    }
}
