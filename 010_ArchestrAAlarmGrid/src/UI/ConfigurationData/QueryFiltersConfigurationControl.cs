/*
 * Describes three configuration pages of the alarm grid (query filters, runtime behavior, and time
 * format and zone) to a host that lists pages by name, description and icon. Each class takes the
 * AlarmClient in its constructor and hands it to BaseConfigurationData, and later passes
 * base.m_gridcontrol to the page control it builds. Display text comes from
 * StringUtil.GetDescription with a fixed key per page. Each page offers a normal and an error icon
 * in 48x48 and 16x16 sizes.
 */
using ArchestrA.AlarmGrid.UI.Grid;
using ArchestrA.AlarmGrid.UI.PropertyControl;
using ArchestrA.Visualization.GraphicLibraryPublic;
using System.Drawing;
using ArchestrA.AlarmGrid.Common.Util;

namespace ArchestrA.AlarmGrid.UI.ConfigurationData
{
    /// <summary>
    /// Query filters page. Every member is a fixed lookup except Control, which builds the editing
    /// control.
    /// </summary>
    internal class QueryFiltersConfigData : BaseConfigurationData
    {
        /// <summary>
        /// The grid passed here goes to the base constructor, and Control later reads it back as
        /// base.m_gridcontrol.
        /// </summary>
        public QueryFiltersConfigData(AlarmClient ControlGrid)
            : base(ControlGrid)
        { }

        public override ICustomConfigurationControl Control
        {
            get
            {
                // A new QueryFiltersControl is created on every read of this property, so a caller
                // that needs one shared instance must keep the returned object. The grid is
                // assigned through the GridControl property after construction.
                return new QueryFiltersControl() { GridControl = base.m_gridcontrol };

            }

        }

        public override string Description
        {
            get
            {
                return StringUtil.GetDescription("QueryFilterControl_Description");
            }


        }

        public override string DisplayName
        {
            get
            {
                return StringUtil.GetDescription("QueryFilterControl_Name");
            }
        }

        public override Image LargeIcon
        {
            get
            {
                return ArchestrA.AlarmGrid.Properties.Resources.Query_Filters_48x48;
            }
        }

        /// <summary>
        /// The error variants sit beside the normal icons. This class only supplies the images and
        /// holds no error state of its own.
        /// </summary>
        public override Image LargeIcon_Error
        {
            get
            {
                return ArchestrA.AlarmGrid.Properties.Resources.Query_Filters_Error_48x48;
            }
        }

        public override Image SmallIcon
        {
            get
            {
                return ArchestrA.AlarmGrid.Properties.Resources.Query_Filters_16x16;
            }
        }

        public override Image SmallIcon_Error
        {
            get
            {
                return ArchestrA.AlarmGrid.Properties.Resources.Query_Filters_Error_16x16;
            }
        }
    }

    /// <summary>
    /// Runtime behavior page, built the same way as the query filters page but with its own
    /// resource keys and icons.
    /// </summary>
    internal class RuntimeBehaviorConfigData : BaseConfigurationData
    {
        public RuntimeBehaviorConfigData(AlarmClient ControlGrid)
            : base(ControlGrid)
        { }

        public override ICustomConfigurationControl Control
        {
            get
            {
                // As with the query filters page, each read builds a fresh RuntimeBehaviorControl
                // bound to the same grid.
                return new RuntimeBehaviorControl() { GridControl = base.m_gridcontrol };
            }

        }

        public override string Description
        {
            get
            {
                return StringUtil.GetDescription("RuntimeBehaviorControl_Description");
            }


        }

        public override string DisplayName
        {
            get
            {
                return StringUtil.GetDescription("RuntimeBehaviorControl_Name");
            }
        }

        public override Image LargeIcon
        {
            get
            {
                return ArchestrA.AlarmGrid.Properties.Resources.Run_Time_Behavior_48x48;
            }
        }

        public override Image LargeIcon_Error
        {
            get
            {
                return ArchestrA.AlarmGrid.Properties.Resources.Run_TimeBehaviorError_48x48;

            }
        }


        public override Image SmallIcon
        {
            get
            {
                return ArchestrA.AlarmGrid.Properties.Resources.Run_Time_Behavior_16x16;

            }
        }

        public override Image SmallIcon_Error
        {
            get
            {
                return ArchestrA.AlarmGrid.Properties.Resources.Run_TimeBehaviorError_16x16;
            }
        }
    }

    /// <summary>
    /// Time format and zone page.
    /// </summary>
    internal class TimeFormatAndZoneConfigData : BaseConfigurationData
    {
        public TimeFormatAndZoneConfigData(AlarmClient ControlGrid)
            : base(ControlGrid)
        { }

        public override ICustomConfigurationControl Control
        {
            get
            {
                // Unlike the other two pages, this control receives the grid through its
                // constructor rather than through a property. A new instance is still built on
                // each read.
                TimeFormatAndZoneControl formatControl = new TimeFormatAndZoneControl(m_gridcontrol);
                return formatControl;
            }

        }

        public override string Description
        {
            get
            {
                return StringUtil.GetDescription("TimeFormatAndZoneControl_Description");
            }


        }

        public override string DisplayName
        {
            get
            {
                return StringUtil.GetDescription("TimeFormatAndZoneControl_Name");
            }
        }

        public override Image LargeIcon
        {
            get
            {
                return ArchestrA.AlarmGrid.Properties.Resources.Time_Settings_48x48;
            }
        }

        public override Image LargeIcon_Error
        {
            get
            {
                return ArchestrA.AlarmGrid.Properties.Resources.Time_Settings_Error_48x48;
            }
        }

        public override Image SmallIcon
        {
            get
            {
                return ArchestrA.AlarmGrid.Properties.Resources.Time_Settings_16x16;
            }
        }

        public override Image SmallIcon_Error
        {
            get
            {
                return ArchestrA.AlarmGrid.Properties.Resources.Time_Settings_Error_16x16;
            }
        }
    }


}
