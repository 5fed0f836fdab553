namespace ArchestrA.AlarmGrid.UI.Action
{
    /// <summary>A colour setting changed.</summary>
    public delegate void PropertyEventHandler();
}
