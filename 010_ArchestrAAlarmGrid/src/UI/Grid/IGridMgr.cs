namespace ArchestrA.AlarmGrid.UI.Grid
{
    /// <summary>
    /// The grid's script object model: the actions the method objects (Ack, Shelve, Hide, Select, Show, ...),
    /// the run-time menu and the time range call on the grid.
    /// </summary>
    public interface IGridMgr
    {
        void AckAll(string comment);
        void AckVisible(string comment);
        void AckSelected(string comment);
        void AckSelectedGroup(string comment);
        void AckSelectedPriority(string comment);
        void AckSelectedTag(string comment);
        void AckGroup(string providerName, string groupName, string comment);
        void AckPriority(string providerName, string groupName, string comment, int fromPiority, int toPiority);
        void AckTag(string providerName, string groupName, string tag, int fromPiority, int toPiority, string comment);
        void ShelveAll(string comment);
        void ShelveVisible(string comment);
        void ShelveSelected(string comment);
        void ShelveSelectedGroup(string comment);
        void ShelveSelectedPriority(string comment);
        void ShelveSelectedSeverity(string comment);
        void ShelveSelectedTag(string comment);
        void ShelveGroup(string providerName, string groupName, string comment);
        void ShelvePriority(string providerName, string groupName, string comment, int fromPiority, int toPiority);
        void ShelveSeverity(string providerName, string groupName, int severity, string comment);
        void ShelveTag(string providerName, string groupName, string tag, int fromPiority, int toPiority, string comment);
        void UnshelveAll(string comment);
        void UnshelveVisible(string comment);
        void UnshelveSelected(string comment);
        void UnshelveSelectedGroup(string comment);
        void UnshelveSelectedPriority(string comment);
        void UnshelveSelectedSeverity(string comment);
        void UnshelveSelectedTag(string comment);
        void UnshelveGroup(string providerName, string groupName, string comment);
        void UnshelvePriority(string providerName, string groupName, string comment, int fromPiority, int toPiority);
        void UnshelveSeverity(string providerName, string groupName, int severity, string comment);
        void UnshelveTag(string providerName, string groupName, string tag, int fromPiority, int toPiority, string comment);
        void HideAll();
        void HideVisible();
        void HideSelected();
        void HideSelectedGroup();
        void HideSelectedPriority();
        void HideSelectedTag();
        void UnHideAll();
        void HideGroup(string providerName, string groupName);
        void HidePriority(string providerName, string groupName, int fromPiority, int toPiority);
        void HideTag(string providerName, string groupName, string tag, int fromPiority, int toPiority);
        void FreezeDisplay(bool isFreeze);
        void Requery();
        void SelectAll();
        void SelectGroup(string providerName, string groupName);
        void SelectItem(int rowNumber);
        void SelectPriority(string providerName, string groupName, int fromPiority, int toPiority);
        void SelectTag(string providerName, string groupName, string tag, int fromPiority, int toPiority);
        void ShowContext();
        void ShowQueryFavorites();
        void ShowSort();
        void ShowStatistics();
        void ShowHidden();
        void UnSelectAll();
        void Connect();
        void Reset();
        void SelectFilter(string filtername);
        void SelectDefaultFilter();
        void ImportFavorites(string FilePath, string FileName, string ImportType);
        void ExportFavorites(string FilePath, string FileName);
        void GetStartAndEndTimes(ref string StartTime, ref string EndTime);
        void RefreshTimes(bool refreshTimes);
        void ToggleAll();
        void ToggleItem(int rowNumber);
        string GetTimeFormat();
        void SetTimeFormat(string timeformat);
        bool GetTimeType();
        void SetTimeType(bool timetype);
    }
}
