using ArchestrA.AlarmGrid.Common.Constants;

namespace ArchestrA.AlarmGrid.UI.Grid.Properties
{
    /// <summary>The colours of one part of the grid changed.</summary>
    public delegate void ColorEventHandler(ColorProperties colorProperty);
}
