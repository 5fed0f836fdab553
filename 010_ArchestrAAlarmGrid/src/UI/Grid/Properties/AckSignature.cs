namespace ArchestrA.AlarmGrid.UI.Grid.Properties
{
    /// <summary>Whether acknowledging alarms of the priority range MinPriority..MaxPriority needs a signature.</summary>
    public class AckSignature
    {
        private bool m_Required = false;
        private int m_MinPriority = 1;
        private int m_MaxPriority = 999;

        public bool Required
        {
            get { return m_Required; }
            set { m_Required = value; }
        }

        public int MinPriority
        {
            get { return m_MinPriority; }
            set { m_MinPriority = value; }
        }

        public int MaxPriority
        {
            get { return m_MaxPriority; }
            set { m_MaxPriority = value; }
        }
    }
}
