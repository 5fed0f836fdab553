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
        Empty,
        // The names the alarm grid uses: the user-defined format is the %-token format, DotNet2 the .NET one,
        // CurrentTime the type before either is chosen.
        UserDefined = GalletoFormat,
        DotNet2 = NETFormat,
        CurrentTime = Empty
    }
}
