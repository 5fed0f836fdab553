using System;
using System.Runtime.InteropServices;
using ElleLix.HistClient.Database;

namespace ElleLix.HistClient.UI
{
    /// <summary>What a host reads and sets on the tag picker.</summary>
    [ComVisible(true)]
    public interface ITagPickerInterface
    {
        aaServers Servers { get; set; }
        IServerInterface CurrentServer { get; set; }
        aaTag SelectedTag(int index);
    }

    /// <summary>The picker's events as a COM host receives them.</summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ITagPickerEvents
    {
        void OnTagsPicked(object sender, EventArgs e);
        void OnTagsSelected(object sender, EventArgs e);
        void OnServerChanged(object sender, EventArgs e);
        void OnTagNameChanged(object sender, EventArgs e);
        void OnGroupChanged(object sender, EventArgs e);
        void OnFilterChanged(object sender, EventArgs e);
        void OnSelectedTabChanged(object sender, EventArgs e);
        void OnAddReplicatedTag(object sender, EventArgs e);
    }

    /// <summary>The edit commands (copy, paste, delete, select all) of a control.</summary>
    public interface ISupportsEdit
    {
        void Copy();
        void Paste();
        void Delete();
        void SelectAll();
    }
}

namespace ElleLix.HistClient.UI
{
    /// <summary>How the servers tree and the tag list share the picker: side by side or one above the other.</summary>
    public enum aaTagPickerSplitterOrientation
    {
        Vertical,
        Horizontal,
    }
}
