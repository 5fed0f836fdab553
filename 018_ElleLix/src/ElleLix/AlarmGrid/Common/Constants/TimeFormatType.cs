namespace ElleLix.AlarmGrid.Common.Constants
{
    /// <summary>
    /// Values are implicit (0 to 3), so reordering the members changes their stored integer values.
    /// </summary>
    public enum TimeFormatType : int
    {
        GalletoFormat, 
        NETFormat,
        Error,
        Empty
    }
}
