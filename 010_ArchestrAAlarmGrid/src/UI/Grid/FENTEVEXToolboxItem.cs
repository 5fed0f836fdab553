/*
 * Supplies the toolbox entry for the alarm grid control: a display name from the FENTEVEX_Name
 * resource and enabled and disabled 24x24 images, all taken from the project's resources.
 */
using ArchestrA.AlarmGrid.Properties;
using ArchestrA.Visualization.GraphicLibraryPublic;
using System.Drawing;

namespace ArchestrA.AlarmGrid.UI.Grid
{
    public class FENTEVEXToolboxItem : IaaToolBoxItem
    {
        #region IaaToolBoxItem members

        public string DisplayName
        {
            get
            {
                return Resources.FENTEVEX_Name;
            }
        }

        public Image DisabledImage
        {
            get
            {
                return Resources.Alarm_Grid_Disabled_24x24; 
            }
        }

        public Image EnabledImage
        {
            get
            {
                return Resources.Alarm_Grid_24x24;
            }
        }

        #endregion
    }
}
