// Stands in for the outside grid component's event handlers and arguments (namespace Infragistics.Win.UltraWinGrid)
// and the grid actions that PerformAction takes.
using System;

namespace Infragistics.Win.UltraWinGrid
{
    public enum UltraGridAction { EnterEditMode, ExitEditMode }

    /// <summary>A column was moved to another position or resized by the user.</summary>
    public class AfterColPosChangedEventArgs : EventArgs { }
    public delegate void AfterColPosChangedEventHandler(object sender, AfterColPosChangedEventArgs e);

    /// <summary>The user changed which rows are selected.</summary>
    public class AfterSelectChangeEventArgs : EventArgs { }
    public delegate void AfterSelectChangeEventHandler(object sender, AfterSelectChangeEventArgs e);

    /// <summary>Something of a band changed (its sorted columns).</summary>
    public class BandEventArgs : EventArgs
    {
        public BandEventArgs(UltraGridBand band) { Band = band; }

        public UltraGridBand Band { get; private set; }
    }
    public delegate void BandEventHandler(object sender, BandEventArgs e);

    /// <summary>A row scroll region was scrolled.</summary>
    public class RowScrollRegionEventArgs : EventArgs { }
    public delegate void RowScrollRegionEventHandler(object sender, RowScrollRegionEventArgs e);

    /// <summary>A row scroll region is about to scroll.</summary>
    public class BeforeRowRegionScrollEventArgs : EventArgs { }
    public delegate void BeforeRowRegionScrollEventHandler(object sender, BeforeRowRegionScrollEventArgs e);
}
