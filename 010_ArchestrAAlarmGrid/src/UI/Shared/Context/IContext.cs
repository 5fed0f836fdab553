namespace ArchestrA.AlarmGrid.UI.Shared.Context
{
    /// <summary>Values the control's parts share, by key, and the last error.</summary>
    public interface IContext
    {
        void AddParameter(string contextKey, object contextValue);
        object GetParameter(string contextKey);
        void DeleteParameter(string contextKey);
        string GetLastError();
        void SetLastError(string errorMsg);
    }
}
