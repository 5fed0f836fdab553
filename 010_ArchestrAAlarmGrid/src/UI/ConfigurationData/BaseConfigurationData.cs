using System.Drawing;
using ArchestrA.AlarmGrid.UI.Grid;
using ArchestrA.Visualization.GraphicLibraryPublic;

namespace ArchestrA.AlarmGrid.UI.ConfigurationData
{
    /// <summary>A configuration page offered to the host: its control, texts and icons.</summary>
    internal abstract class BaseConfigurationData : ICustomConfigurationData
    {
        protected AlarmClient m_gridcontrol;

        protected BaseConfigurationData(AlarmClient gridControl)
        {
            m_gridcontrol = gridControl;
        }

        public abstract ICustomConfigurationControl Control { get; }
        public abstract string Description { get; }
        public abstract string DisplayName { get; }
        public abstract Image LargeIcon { get; }
        public abstract Image LargeIcon_Error { get; }
        public abstract Image SmallIcon { get; }
        public abstract Image SmallIcon_Error { get; }
    }
}
