/*
 * Declares, within the partial AlarmClient control, a private delegate type for methods taking an
 * array of alarm records and an int percent.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using AlarmMgrDataProviderCOM;
using ArchestrA.Visualization.GraphicLibraryPublic;

namespace ArchestrA.AlarmGrid.UI.Grid
{
    public partial class AlarmClient : UserControl, INotifyPropertyChanged, IWellKnownClientControl, IRuntimeEvents, IExpressionDataChangeCallback, IUndoRedo
    {
        private delegate void WatcherChangedEventHandler2(AlarmRecord[] alarms, int percent);
    }
}
