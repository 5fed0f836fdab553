using ArchestrA.AlarmGrid.UI.Grid;

namespace ArchestrA.AlarmGrid.UI.PropertyControl
{
    /// <summary>A configuration page: loads the control's settings and saves them back.</summary>
    internal interface IBaseControl
    {
        AlarmClient GridControl { get; set; }
        void LoadData();
        void SaveData();
    }
}
