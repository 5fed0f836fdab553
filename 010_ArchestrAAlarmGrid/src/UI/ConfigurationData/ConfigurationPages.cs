using System.Drawing;
using ArchestrA.AlarmGrid.Common.Util;
using ArchestrA.AlarmGrid.UI.Grid;
using ArchestrA.AlarmGrid.UI.PropertyControl;
using ArchestrA.Visualization.GraphicLibraryPublic;

namespace ArchestrA.AlarmGrid.UI.ConfigurationData
{
    /// <summary>Settings page for the alarm mode (source of the alarms and its query).</summary>
    internal class AlarmModeConfigData : BaseConfigurationData
    {
        public AlarmModeConfigData(AlarmClient ControlGrid)
            : base(ControlGrid)
        { }

        public override ICustomConfigurationControl Control
        {
            get { return new AlarmModeControl(m_gridcontrol); }
        }

        public override string Description
        {
            get { return StringUtil.GetDescription("AlarmModeControl_Description"); }
        }

        public override string DisplayName
        {
            get { return StringUtil.GetDescription("AlarmModeControl_Name"); }
        }

        public override Image LargeIcon
        {
            get { return ArchestrA.AlarmGrid.Properties.Resources.Alarm_Grid_48x48; }
        }

        public override Image LargeIcon_Error
        {
            get { return ArchestrA.AlarmGrid.Properties.Resources.Alarm_Grid_Error_48x48; }
        }

        public override Image SmallIcon
        {
            get { return ArchestrA.AlarmGrid.Properties.Resources.Alarm_Grid_16x16; }
        }

        public override Image SmallIcon_Error
        {
            get { return ArchestrA.AlarmGrid.Properties.Resources.Alarm_Grid_Error_16x16; }
        }
    }

    /// <summary>Settings page for the colours.</summary>
    internal class ColorsConfigData : BaseConfigurationData
    {
        public ColorsConfigData(AlarmClient ControlGrid)
            : base(ControlGrid)
        { }

        public override ICustomConfigurationControl Control
        {
            get { return new ColorsControl(m_gridcontrol); }
        }

        public override string Description
        {
            get { return StringUtil.GetDescription("ColorsControl_Description"); }
        }

        public override string DisplayName
        {
            get { return StringUtil.GetDescription("ColorsControl_Name"); }
        }

        public override Image LargeIcon
        {
            get { return ArchestrA.AlarmGrid.Properties.Resources.Color_48x48; }
        }

        public override Image LargeIcon_Error
        {
            get { return ArchestrA.AlarmGrid.Properties.Resources.Color_Error_48x48; }
        }

        public override Image SmallIcon
        {
            get { return ArchestrA.AlarmGrid.Properties.Resources.Color_16x16; }
        }

        public override Image SmallIcon_Error
        {
            get { return ArchestrA.AlarmGrid.Properties.Resources.Color_Error_16x16; }
        }
    }

    /// <summary>Settings page for the columns and their sort.</summary>
    internal class ColumnsDetailConfigData : BaseConfigurationData
    {
        public ColumnsDetailConfigData(AlarmClient ControlGrid)
            : base(ControlGrid)
        { }

        public override ICustomConfigurationControl Control
        {
            get { return new ColumnsDetailControl() { GridControl = m_gridcontrol }; }
        }

        public override string Description
        {
            get { return FENTEVEX_Description.ColumnsDetailControl_DescriptioColumnsDetailControl_Description; }
        }

        public override string DisplayName
        {
            get { return StringUtil.GetDescription("ColumnsDetailControl_Name"); }
        }

        public override Image LargeIcon
        {
            get { return ArchestrA.AlarmGrid.Properties.Resources.Column_Details_48x48; }
        }

        public override Image LargeIcon_Error
        {
            get { return ArchestrA.AlarmGrid.Properties.Resources.Column_Details_Error_48x48; }
        }

        public override Image SmallIcon
        {
            get { return ArchestrA.AlarmGrid.Properties.Resources.Column_Details_16x16; }
        }

        public override Image SmallIcon_Error
        {
            get { return ArchestrA.AlarmGrid.Properties.Resources.Column_Details_Error_16x16; }
        }
    }
}
