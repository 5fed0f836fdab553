namespace ArchestrA.HistClient.UI
{
    // The trend's value kinds that its pens, options and appearance keep as numbers and save by name. Only the
    // member names the source uses are known; other stored numbers are saved as their number.

    public enum penFormat
    {
        penFormatNone,
    }

    public enum penType
    {
        TrendPoint,
    }

    public enum penRetrievalMode
    {
        penNoRetrievalMode,
    }

    public enum aaTrendGradientType
    {
        GradientTypeHorizontalCenter,
        GradientTypeVerticalCenter,
        GradientTypeBackwardDiagonal,
        GradientTypeForwardDiagonal,
        GradientTypeLeftRight,
        GradientTypeRightLeft,
        GradientTypeTopBottom,
        GradientTypeBottomTop,
    }

    public enum aaValueAxisLabelEnumeration
    {
    }
}
