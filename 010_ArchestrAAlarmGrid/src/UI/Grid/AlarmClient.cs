/*
 * Builds the alarm grid user control from an Infragistics grid, a status bar and a no-records
 * label, and declares the state that the rest of the partial class works on. The constructor runs
 * InitializeComponent and then Initial, which sets up the shared UI context, the managers that
 * each hold a reference back to this control, the grid manager and the settings objects built on
 * it, and the context menu. At runtime inside an InTouch path, a FileSystemWatcher on InTouch.ini
 * reloads localized text when the language ID changes. Color properties send each change through
 * ColorChanged to the ColorManager and then repaint. The isLoading flag set in Initial makes
 * FlashUnAckAlarms store its value without starting or stopping any timer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Data;
using System.Windows.Forms;
using System.Threading;
using ArchestrA.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.Common.Util;
using ArchestrA.AlarmGrid.UI.Action;
using ArchestrA.AlarmGrid.UI.PropertyControl;
using ArchestrA.AlarmGrid.UI.Grid.GridManager;
using ArchestrA.AlarmGrid.UI.Grid.Properties;
using ArchestrA.AlarmGrid.UI.Shared.Context;
using ArchestrA.AlarmGrid.Entity.Configuration;
using ArchestrA.AlarmGrid.UI.Shared.Util;
using ArchestrA.AlarmGrid.Common.Log;
using ArchestrA.AlarmGrid.UI.Grid.Methods;
using ArchestrA.AlarmGrid.Entity.Alarm;
using ArchestrA.AlarmGrid.Common.Localization;
using ArchestrA.HistClient.Database;
using ElleLix.HistClient.Util;
using AlarmMgrDataProviderCOM;
using ArchestrA.Visualization.GraphicLibraryPublic;
using ArchestrA.AlarmGrid.UI.UnredoEntity;
using System.Drawing;
using System.Linq;
using Infragistics.Win.UltraWinGrid;

namespace ArchestrA.AlarmGrid.UI.Grid
{
    /// <summary>
    /// Alarm Client is a large grid control that display alarm and event records from Alarm Server and Runtime Database.
    /// </summary>
    [System.ComponentModel.ToolboxItem(typeof (FENTEVEXToolboxItem))]
    public partial class AlarmClient : UserControl, INotifyPropertyChanged, IWellKnownClientControl, IRuntimeEvents, IExpressionDataChangeCallback, IUndoRedo
    {
        #region XML Constants
        /// <summary>
        /// XML element and attribute names kept as literal strings; any saved configuration written
        /// with one of these names can only be read back while the string stays the same.
        /// </summary>
        private const string m_xmlAttr_AuthenticationType = "AuthenticationType";
        private const string m_xmlAtt_DatabseName = "DatabaseName";
        private const string m_xmlAtt_ServerName = "ServerName";
        private const string m_xmlAtt_UserName = "UserName";
        private const string m_xmlAtt_Password = "Password";
        private const string m_xmlAtt_Encrypted = "Encrypted";
        private const string m_xmlAtt_Domain = "Domain";
        private const string m_xmlAtt_usingREST = "UsingREST";
        private const string m_xmlElm_Duration = "Duration";
        private const string m_xmlElm_CustomDuration = "CustomDuration";
        private const string m_xmlElm_EndTime = "EndTime";
        private const string XMLElementColumns = "Columns";
        private const string XMLElementDisplayName = "DisplayName";
        private const string XMLElementIsVisible = "IsVisible";
        private const string XMLElementWidth = "Width";
        private const string XMLElementFirstSort = "FirstSortColumn";
        private const string XMLElementSecondSort = "SecondSortColumn";
        private const string XMLElementThirdSort = "ThirdSortColumn";
        private const string XMLAttributeSort = "Sort";
        private const string XMLAttributeOriginalName = "OriginalName";
        private const string XMLColumn = "Column";
        private const string XMLElementSorting = "Sorting";
        private const string SortOrderAscending = "Ascending";
        private const string SortOrderDescending = "Descending";
        private const string XMLNodeName = "AlarmClient";
        private const string XMLAlarmMode = "AlarmMode";
        private const string XMLClientMode = "ClientMode";
        private const string XMLAlarmQuery = "AlarmQuery";
        private const string XMLColumnDetails = "ColumnDetails";
        private const string XMLRuntimeBehavior = "RuntimeBehavior";
        private const string XMLQueryFilter = "QueryFilters";
        private const string XMLTimeSettings = "TimeSettings";
        private const string XmlTimeZone = "TimeZone";
        private const string XmlTimeFormat = "TimeFormat";
        private const string XmlUseNETFormat = "UseNETFormat";
        private const string XMLShowHeading = "ShowHeading";
        private const string XMLShowGrid = "ShowGrid";
        private const string XMLShowStatusBar = "ShowStatusBar";
        private const string XMLQueryOnStartup = "QueryOnStartup";
        private const string XMLAutoscrollToNewAlarms = "AutoscrollToNewAlarms";
        private const string XMLHideErrorsWarnings = "HideErrorsWarnings";
        private const string XMLAllowColumnResizing = "AllowColumnResizing";
        private const string XMLRetainHidden = "RetainHidden";
        private const string XMLAutoResume = "AutoResume";
        private const string XMLCustomNoRecordsMsg = "CustomNoRecordsMessage";
        private const string XMLRowSelection = "RowSelection";
        private const string XMLRequiresAckSignature = "RequiresAckSignature";
        private const string XMLRequiresShelveSignature = "RequiresShelveSignature";
        private const string XMLContextMenu = "ContextMenu";
        private const string XMLShowMenu = "ShowMenu";
        private const string XMLMinPriority = "MinPriority";
        private const string XMLMaxPriority = "MaxPriority";
        private const string XMLMessage = "Message";
        private const string XMLDefaultAckCommnet = "DefaultAckComment";
        private const string XMLUseDefaultAckCommnet = "UseDefaultAckComment";
        private const string XMLDatabaseConnectivity = "DatabaseConnectivity";
        private const string XMLOtherSettings = "OtherSetting";
        private const string XMLMaximumRecords = "MaximumRecords";
        private const string XMLTimeRange = "TimeRange";
        #endregion

        #region Property Changed Event

        /// <summary>
        /// Raised through OnPropertyChanged to meet INotifyPropertyChanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given property name and does nothing when no handler is
        /// subscribed.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region Private Property
        /// <summary>
        /// Null until Initial creates a GridMgr; the time format and time range settings objects
        /// get this instance, so they have to be built after it.
        /// </summary>
        private IGridMgr gridMgr = null;
        private Object lockobj = new Object();
        private bool isLoading = false;

        /// <summary>
        /// The priority bounds start at 1 and 999 on a new control.
        /// </summary>
        private int m_nFromPriority = 1;
        private int m_nToPriority = 999;

        /// <summary>
        /// Set to true in Initial along with isLoading.
        /// </summary>
        private bool isStarting = false;

        /// <summary>
        /// Browsable(false) keeps these internal flags out of the designer's property grid.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        internal bool isBinding = false;

        [System.ComponentModel.Browsable(false)]
        internal bool bConnect = true;

        /// <summary>
        /// DesignTimeMode falls back to this value, true by default, until a graphic site is
        /// assigned.
        /// </summary>
        private bool m_DesignTimeMode = true;
        /// <summary>
        /// Last language ID seen by InTouchIni_OnChanged; it starts at 0, so the first change to
        /// any nonzero ID triggers a refresh.
        /// </summary>
        private UInt32 m_PreLangID = 0;
        /// <summary>
        /// Holds the ID returned when the constructor registers the "Alarm Query" custom log flag.
        /// </summary>
        private int m_logFlagAlarmQuery = 0;
        private ColumnsDetailControl columnsDetailsControl = null;

        /// <summary>
        /// Created by a field initializer, so it already exists when Initial calls
        /// MonitorInTouchIni.
        /// </summary>
        private LocalizationHelper m_LocHelper = new LocalizationHelper();
        #endregion

        #region Controls
        private FENTEVEXGrid grdFENTEVEX;
        private AlarmStatusBar staAlarmStatusBar;
        private Label lblNoRecordMessage;
        /// <summary>
        /// Internal so that other classes in the assembly can reach the binding source directly.
        /// </summary>
        internal BindingSource bindingSource1;
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Constructor
        /// <summary>
        /// Creates the alarm client control.
        /// </summary>
        public AlarmClient()
        {
            // Initial works on grdFENTEVEX, so the designer-created child controls have to exist
            // before it runs.
            InitializeComponent();
            Initial();
            // Registers a custom log flag under the name "Alarm Query" and stores its ID for later
            // logging calls.
            m_logFlagAlarmQuery = Logger.GetLog().LogRegisterCustomFlag("Alarm Query");
            // Routes the status bar's requery request to this control's StatusBar_Requary handler.
            staAlarmStatusBar.StatusBar_RequaryEvent += new EventHandler(StatusBar_Requary);
            // If the localized group-by prompt cannot be read, the error is only traced, so
            // construction still finishes with the grid's default prompt.
            try
            {
                ((UltraGridBase)grdFENTEVEX).DisplayLayout.GroupByBox.Prompt = StringUtil.GetLocalizationString("GroupByPromt");
            }
            catch (Exception ex)
            {
                MessageUtil.LogTraceMessage("Get group by promt error: " + ex.Message);
            }
            // Created after Initial() and the status bar wiring, so nothing in Initial() can read
            // fentevexConfiguration; any code moved into Initial() that needs it would see null.
            fentevexConfiguration = new FENTEVEXConfiguration();
        }

        /// <summary>
        /// Creates the managers and sets the initial grid state.
        /// </summary>
        private void Initial()
        {
            // While isLoading is true, the FlashUnAckAlarms setter stores its value and returns
            // before it touches the flash timer.
            isLoading = true;
            isStarting = true;
            // The managers created below each receive this control, so they can reach its fields
            // and child controls through that reference.
            m_UIContext = new ArchestrA.AlarmGrid.UI.Shared.Context.UIContext();
            m_ColorManager = new ArchestrA.AlarmGrid.UI.Grid.GridManager.ColorManager(this);
            m_ColumnsManager = new ArchestrA.AlarmGrid.UI.Grid.GridManager.ColumnsManager(this);
            m_SortingManager = new ArchestrA.AlarmGrid.UI.Grid.GridManager.SortingManager(this);
            m_TimeFormatManager = new ArchestrA.AlarmGrid.UI.Grid.GridManager.TimeFormatManager(this);
            m_RuntimeBehaviorManager = new ArchestrA.AlarmGrid.UI.Grid.GridManager.RuntimeBehaviorManager(this);
            m_AlarmStatusManager = new ArchestrA.AlarmGrid.UI.Grid.GridManager.AlarmStatusManager(this);
            m_TimerManager = new TimerManager(this);
            // A reference to the control itself, kept next to the managers.
            m_AlarmControlGrid = this;
            m_HideRuleManager = new ArchestrA.AlarmGrid.UI.Grid.GridManager.HideRuleManager(this);
            m_SortColumn_Internal = new ArchestrA.AlarmGrid.UI.Grid.Properties.SortColumn(this);
            m_SortOrder = new ArchestrA.AlarmGrid.UI.Grid.Properties.SortOrder(this);
            m_TimeZone = new ArchestrA.AlarmGrid.UI.Grid.Properties.TimeZone1(this);

            // Registers the configuration object in the UI context under the ConfigInfo key's
            // string name, where other code can look it up by that key.
            ConfigInformation configInfo = new ConfigInformation();
            UIContext.AddParameter(ContextKey.ConfigInfo.ToString(), configInfo);

            ((UltraGridBase)grdFENTEVEX).DisplayLayout.Override.CellClickAction = CellClickAction.RowSelect;
            // Created after the cell click action is set and before the settings objects that take
            // it as an argument.
            gridMgr = new GridMgr(this);
            // The settings objects that the load, save and query routines use directly.
            m_TimeFormat = new ArchestrA.AlarmGrid.UI.Grid.Methods.TimeFormat(gridMgr);
            m_TimeRangePicker = new ArchestrA.AlarmGrid.UI.Grid.Properties.TimeRangePicker(gridMgr, this);
            // m_Database and m_AckSignature are null until these lines run; before this point
            // their fields hold no object.
            m_Database = new ArchestrA.AlarmGrid.UI.Grid.Properties.Database(this);
            m_AckSignature = new AckSignature();
            InitQueryFilter();
            // Built after the query filter is initialized and after the managers it receives
            // through this control.
            contextMenu = new FENTEVEXContextMenu(this);

            // If nothing has cleared m_DesignTimeMode, m_graphicSite is still null here, so
            // DesignTimeMode returns that flag and the default columns are bound.
            if (DesignTimeMode)
            {
                GetDefaultColumnList();
                m_ColumnsManager.BindColumns();
            }

            // The three color objects come from field initializers, which run before the
            // constructor body, so they are non-null here and their changes reach ColorChanged.
            m_AlarmColor.ColorEvent += new ColorEventHandler(ColorChanged);
            m_EventColor.ColorEvent += new ColorEventHandler(ColorChanged);
            m_HeadingColor.ColorEvent += new ColorEventHandler(ColorChanged);

            // Returns at once in design mode, so no file watcher is created in the designer.
            MonitorInTouchIni();
            ((ScrollRegionBase)((UltraGridBase)grdFENTEVEX).DisplayLayout.RowScrollRegions[0]).Scrollbar = Scrollbar.Show;
        }

        /// <summary>
        /// Watches the InTouch.ini file at runtime to pick up language changes.
        /// </summary>
        private void MonitorInTouchIni()
        {
            // Design mode never watches the file, so language changes are picked up only at
            // runtime.
            if (DesignTimeMode)
                return;

            // The watcher is created only when the localization helper reports an InTouch path;
            // otherwise m_InTouchIniWatcher stays null.
            if (m_LocHelper.IsInInTouchPath())
            {
                // Watches only files named InTouch.ini in the InTouch application folder, and
                // raises Changed when that file is written.
                m_InTouchIniWatcher = new FileSystemWatcher();
                m_InTouchIniWatcher.Path = AlmCmtLocalization.InTouchAppPath;
                m_InTouchIniWatcher.Filter = "InTouch.ini";
                m_InTouchIniWatcher.Changed += new FileSystemEventHandler(InTouchIni_OnChanged);
                // Watching starts only when EnableRaisingEvents is set to true after the path,
                // filter and handler are in place.
                m_InTouchIniWatcher.EnableRaisingEvents = true;
            }
        }

        /// <summary>
        /// FileSystemWatcher raises Changed on a thread-pool thread unless SynchronizingObject is
        /// set, and this watcher does not set it.
        /// </summary>
        private void InTouchIni_OnChanged(object source, FileSystemEventArgs e)
        {
            if (DesignTimeMode)
                return;

            // The language ID is read again on every Changed event, because one save of the file
            // can raise several events.
            uint languageID = m_LocHelper.GetCurrentLanguageID();
            // Refreshes only when the ID differs from the last one seen; for example, 0 then 1033
            // refreshes and stores 1033, and a later event with 1033 again does nothing.
            if (m_PreLangID != languageID)
            {
                // The refresh runs before m_PreLangID is updated, so the stored ID changes only
                // once the new text has been applied.
                RefreshLocalizedContent();
                m_PreLangID = languageID;
            }
        }

        /// <summary>
        /// Gets or sets the localization helper.
        /// </summary>
        internal LocalizationHelper LocHelper
        {
            get { return m_LocHelper; }
            set { m_LocHelper = value; }
        }

        /// <summary>
        /// Gets or sets whether the control is in design time.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        internal bool DesignTimeMode
        {
            // Once a graphic site is assigned, its DesignMode decides the result, and whatever was
            // set through this property's setter is ignored.
            get
            {
                if (m_graphicSite == null)
                    return m_DesignTimeMode;

                return m_graphicSite.DesignMode;
            }
            set
            {
                // Affects the getter only while m_graphicSite is null.
                m_DesignTimeMode = value;
            }
        }
        #endregion

        #region Public Property
        /// <summary>
        /// Gets or sets the window color of the grid.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [NeedSerializeAttribute("AlarmControlGrid.WindowColor")]
        public Color WindowColor
        {
            get
            {
                return m_WindowColor;
            }
            // The no-records label takes the window color too, so it matches the grid background
            // behind it.
            set
            {
                m_WindowColor = value;
                lblNoRecordMessage.BackColor = value;
                ColorChanged(ColorProperties.WindowColor);
            }
        }

        /// <summary>
        /// Gets or sets the color of the grid lines.
        /// </summary>
        [NeedSerializeAttribute("AlarmControlGrid.GridColor")]
        [System.ComponentModel.Browsable(false)]
        public Color GridColor
        {
            get
            {
                return m_GridColor;
            }
            // Stores the color and passes GridColor to ColorChanged so the manager applies it and
            // the control repaints.
            set
            {
                m_GridColor = value;
                ColorChanged(ColorProperties.GridColor);
            }
        }
        /// <summary>
        /// Used both by the color property setters and as the ColorEvent handler of the color
        /// objects; the ColorManager applies the named color and Invalidate schedules a repaint.
        /// </summary>
        private void ColorChanged(ColorProperties colorProp)
        {
            ColorManager.SetGridControlColor(colorProp);
            this.Invalidate();
        }

        /// <summary>
        /// Gets or sets color configuration for alarm rows.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [NeedSerializeAttribute("AlarmControlGrid.AlarmColor")]
        public AlarmColor AlarmColor
        {
            // When the field is null, a new default AlarmColor is returned but not stored or
            // subscribed, so changes made to that instance do not reach the grid.
            get
            {
                if (m_AlarmColor == null)
                    return new AlarmColor();

                return m_AlarmColor;
            }
            // The new object is subscribed to ColorChanged and applied at once; a null value would
            // throw on the subscription line.
            set
            {
                m_AlarmColor = value;
                m_AlarmColor.ColorEvent += new ColorEventHandler(ColorChanged);
                ColorChanged(ColorProperties.AlarmColor);
            }
        }

        /// <summary>
        /// Gets or sets color configuration for event rows.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [NeedSerializeAttribute("AlarmControlGrid.EventColor")]
        public EventColor EventColor
        {
            // Same pattern as AlarmColor: a null field gives back an unsaved default object.
            get
            {
                if (m_EventColor == null)
                    return new EventColor();

                return m_EventColor;
            }
            // Subscribes the new event color object and applies it at once.
            set
            {
                m_EventColor = value;
                m_EventColor.ColorEvent += new ColorEventHandler(ColorChanged);
                ColorChanged(ColorProperties.EventColor);
            }
        }

        /// <summary>
        /// Gets or sets color configuration for the heading.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [NeedSerializeAttribute("AlarmControlGrid.HeadingColor")]
        public HeadingColor HeadingColor
        {
            // Same pattern as AlarmColor: a null field gives back an unsaved default object.
            get
            {
                if (m_HeadingColor == null)
                    return new HeadingColor();

                return m_HeadingColor;
            }
            // Subscribes the new heading color object and applies it at once.
            set
            {
                m_HeadingColor = value;
                m_HeadingColor.ColorEvent += new ColorEventHandler(ColorChanged);
                ColorChanged(ColorProperties.HeadingColor);
            }
        }

        /// <summary>
        /// Gets or sets color configuration for shelved alarms.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [NeedSerializeAttribute("AlarmControlGrid.ShelveColor")]
        public ShelveColor ShelveColor
        {
            // Plain storage: unlike the other color properties, setting this neither subscribes to
            // a ColorEvent nor calls ColorChanged, so it does not repaint by itself.
            get
            {
                return shelveColor;
            }
            set
            {
                shelveColor = value;
            }
        }

        /// <summary>
        /// Gets last saved values
        /// </summary>
        public List<Column> LastSavedValues
        {
            // Plain storage for the column list; null until something assigns it.
            get { return lastSavedValues; }
            set { lastSavedValues = value; }
        }

        /// <summary>
        /// Gets last saved RetrieveUsingREST
        /// </summary>
        public bool LastSavedRetrieveUsingREST
        {
            get { return lastSavedRetrieveUsingREST; }
            set { lastSavedRetrieveUsingREST = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether unacknowledged alarms flash.
        /// </summary>
        [NeedSerializeAttribute("AlarmControlGrid.FlashUnAckAlarms")]
        [System.ComponentModel.Browsable(false)]
        public bool FlashUnAckAlarms
        {
            get { return m_FlashUnAckAlarms; }
            // The value is stored even during loading, so it can take effect later on.
            set
            {
                m_FlashUnAckAlarms = value;

                // During Initial's loading phase the setter stops here, so no timer or color
                // change happens while the control is being built.
                if (isLoading) 
                    return;

                // Flashing starts only when all four conditions hold; for example, true at runtime
                // with zero rows goes to the else branch and stops the timer.
                if (m_FlashUnAckAlarms && !DesignTimeMode && IsDistributeAlarm() && RowCount > 0)
                    m_TimerManager.StartFlashUnAckTimer(1);
                else
                { 
                    // Stopping the timer without resetting colors could leave unacknowledged rows
                    // in the flash color, so SetNormalColor4Unack follows.
                    m_TimerManager.StopFlashUnAckTimer();
                    m_ColorManager.SetNormalColor4Unack();
                }

                this.Invalidate();
            }
        }

        /// <summary>
        /// While this is null, DesignTimeMode falls back to m_DesignTimeMode.
        /// </summary>
        private IGraphicSite m_graphicSite = null;
        #endregion

        #region Data Source

        /// <summary>
        /// Alarm Provider to get alarm data
        /// </summary>
        private AlarmMgrDataProviderCOM.AlarmMgrDataProvider alarmProvider = null;

        /// <summary>
        /// Provider to get alarm data from the database
        /// </summary>
        private ISQLDataProvider sqlAlarmProvider = null;

        /// <summary>
        /// DataTable of run-time alarm data
        /// </summary>
        DataTable m_runtimetable =  null;

        /// <summary>
        /// DataTable for backups
        /// </summary>
        DataTable m_backupTable = null;

        /// <summary>
        /// DataTable binded to datasource
        /// </summary>
        DataTable m_bindedtable = null;
        #endregion


        /// <summary>
        /// Both references start empty.
        /// </summary>
        private string m_CurrentAreaRef = "";
        private string m_CurrentTagRef = "";


        /// <summary>
        /// AlarmQuery send to AlarmMgrDataProvider
        /// </summary>
        private string m_SubscribeAlarmQuery;
        
        /// <summary>
        /// Per-instance flags with their starting values: not closing, not retrieving, alarm
        /// handled, no alarm or shelved-alarm subscription, no new alarm and no resubscription.
        /// </summary>
        bool isClosing = false;
        bool isRetrieve = false;
        bool isAlarmHandled = true;
        bool isAlarmProviderSubscribed = false;
        bool isAlarmProviderSubscribedForShelvedAlarms = false;
        bool isNewAlarmTriggered = false;
        bool m_ReSubscribeAlarms = false;

        /// <summary>
        /// Starts empty, and REST retrieval starts off.
        /// </summary>
        string _serverConnected = string.Empty;
        bool bRetrieveUsingREST = false;
        bool isRESTflagChanged = false;
        bool isReferenceSubscribed = false;

        #region Private Variable
        /// <summary>
        /// Date time of last alarm received
        /// </summary>
        DateTime dtLastAlarmAccess;

        /// <summary>
        /// Current time format type; a new control's is .NET, the kind of its default format
        /// </summary>
        internal TimeFormatType m_TimeFormatType = TimeFormatType.DotNet2;

        /// <summary>
        /// New alarm
        /// </summary>
        private Alarm m_newAlarm = null;

        RequestType requestType;

        /// <summary>
        /// Number of % for query
        /// </summary>
        int m_iPercentQuery = 0;

        /// <summary>
        /// Starts at -1, which is outside any zero-based row index.
        /// </summary>
        internal int m_currentposition = -1;

        /// <summary>
        /// Four Windows Forms timers are created for each instance but not started here; this kind
        /// of timer raises Tick on the UI thread.
        /// </summary>
        System.Windows.Forms.Timer timer1 = new System.Windows.Forms.Timer();
        System.Windows.Forms.Timer timer2 = new System.Windows.Forms.Timer();
        System.Windows.Forms.Timer timer3 = new System.Windows.Forms.Timer();
        System.Windows.Forms.Timer timer4 = new System.Windows.Forms.Timer();

        /// <summary>
        /// Starts false.
        /// </summary>
        bool isTimerCreated = false;

        private FENTEVEXConfiguration.HistorianNode _historianNode;
        private List<Column> m_DefaultColumnList;
        #endregion


        #region Private Property
        private bool m_hasErrors = false;

        /// <summary>
        /// Starts as an empty list, so code can add to it without a null check.
        /// </summary>
        private List<ArchestrA.AlarmGrid.UI.Grid.Properties.ExpressionData> m_ExpressionDataList = new List<ArchestrA.AlarmGrid.UI.Grid.Properties.ExpressionData>();

        /// <summary>
        /// colors
        /// </summary>
        private ColorsProperty m_ColorsProperty;

        /// <summary>
        /// runtime behavior
        /// </summary>
        private RuntimeBehaviorProperty m_RuntimeBehaviorProperty;

        /// <summary>
        /// These are created before the constructor body runs, which is what lets Initial subscribe
        /// to their ColorEvent.
        /// </summary>
        AlarmColor m_AlarmColor = new AlarmColor();
        EventColor m_EventColor = new EventColor();
        HeadingColor m_HeadingColor = new HeadingColor();
        ShelveColor shelveColor = new ShelveColor();
        NoRecordsMessage m_NoRecordsMessage = new NoRecordsMessage();
        AckComment m_AckComment = new AckComment();
        /// <summary>
        /// Null until Initial creates it.
        /// </summary>
        AckSignature m_AckSignature = null;
        bool m_IsSignatureComment = false;
        string m_SigLoginOperatorName = string.Empty;
        string m_SigLoginOpeatorDomain = string.Empty;
        bool m_IsSmartCardLogin = false;
        bool m_ShelveSignature = false;
        /// <summary>
        /// Null until Initial creates it with this control.
        /// </summary>
        ArchestrA.AlarmGrid.UI.Grid.Properties.Database m_Database = null;
        ArchestrA.AlarmGrid.UI.Grid.Properties.ContextMenu m_ContextMenu = new ArchestrA.AlarmGrid.UI.Grid.Properties.ContextMenu();
        /// <summary>
        /// Default alarm query used until configuration replaces it.
        /// </summary>
        string m_AlarmQuery = "\\InTouch!$System";
        /// <summary>
        /// A new control starts in current-alarms mode.
        /// </summary>
        AlarmControlType m_ClientMode = AlarmControlType.CurrentAlarms;
        bool m_AllowColumnResize = true;
        int m_AutoResumeDuration = 0;
        bool m_AutoScroll = false;
        string m_ConnectStatus = "";
        string m_Domain = "";
        /// <summary>
        /// Favorites start under the name "Default".
        /// </summary>
        internal string m_FavoritesName = "Default";
        bool m_FlashUnAckAlarms = false;
        string m_Font = "Arial";
        Color m_GridColor = Color.Gray;
        bool m_HideErrors = false;
        /// <summary>
        /// A database query starts with a limit of 100 records.
        /// </summary>
        int m_MaxDatabaseRecords = 100;
        int m_NewAlarmEventMode = 0;
        bool m_QueryStartup = true;
        bool m_RetainHidden = false;
        /// <summary>
        /// The row selection mode is stored as the enum member's name, so it starts as "Multiple".
        /// </summary>
        string m_RowSelection = RowSelectionType.Multiple.ToString();
        bool m_ShowContextMenu = true;
        bool m_ShowGrid = false;
        bool m_ShowHeading = true;
        bool m_ShowRowHeader = false;
        bool m_ShowGroupByHeader = false;
        bool m_ShowStatusBar = true;
        /// <summary>
        /// Filled from TimeFormatManager's default .NET format, which matches the DotNet2 type set
        /// above.
        /// </summary>
        internal string m_TimeFormat_Format = TimeFormatManager.GetDetaultNetFormat();

        bool m_UpdateToCurrentTime = true;
        bool m_Visible = true;
        Color m_WindowColor = Color.White;

        private string m_CurrentServerName;

        /// <summary>
        /// Both time zone references are null until a zone is chosen.
        /// </summary>
        internal aaTimeZone m_aaSelectedTimeZone = null;
        internal aaTimeZone m_aaOldTimeZone = null;

        private FilterProperty m_QueryFilters;
        /// <summary>
        /// Created in Initial from gridMgr.
        /// </summary>
        private ArchestrA.AlarmGrid.UI.Grid.Methods.TimeFormat m_TimeFormat;
        private ArchestrA.AlarmGrid.UI.Grid.Properties.TimeZone1 m_TimeZone;
        internal string m_oldtimezone;
        private ArchestrA.AlarmGrid.UI.Grid.Properties.SortColumn m_SortColumn_Internal;
        private ArchestrA.AlarmGrid.UI.Grid.Properties.SortColumnDisplayName m_SortColumnDisplayName;
        private ArchestrA.AlarmGrid.UI.Grid.Properties.SortOrder m_SortOrder;
        /// <summary>
        /// Created in Initial from gridMgr and this control.
        /// </summary>
        private ArchestrA.AlarmGrid.UI.Grid.Properties.TimeRangePicker m_TimeRangePicker;
        #endregion

        #region Methods
        /// <summary>
        /// These method objects start null.
        /// </summary>
        private ArchestrA.AlarmGrid.UI.Grid.Methods.Ack m_Ack;
        private ArchestrA.AlarmGrid.UI.Grid.Methods.Shelve m_Shelve;
        private ArchestrA.AlarmGrid.UI.Grid.Methods.Unshelve m_Unshelve;
        private ArchestrA.AlarmGrid.UI.Grid.Methods.Favorite m_Favorites;
        private ArchestrA.AlarmGrid.UI.Grid.Methods.Hide m_Hide;
        private ArchestrA.AlarmGrid.UI.Grid.Methods.Select m_Select;
        private ArchestrA.AlarmGrid.UI.Grid.Methods.Toggle m_Toggle;
        private ArchestrA.AlarmGrid.UI.Grid.Methods.Show m_Show;
        #endregion

        #region Public Method

        /// <summary>
        /// Gets or sets the current server name
        /// </summary>
        public string CurrentServerName
        {
            // Plain storage for the server name.
            get { return m_CurrentServerName; }
            set { m_CurrentServerName = value; }
        }

        #region Event Delegate

        /// <summary>
        /// Public delegate and event pairs that hosts can subscribe to; only OnChange is raised in
        /// this part of the class.
        /// </summary>
        public delegate void StartUpDelegate();
        public event StartUpDelegate Startup;

        public delegate void ShutdownDelegate();
        /// <summary>
        /// Define the descriptor on the delegate can handle the events raised by the mapping : shut down event
        /// </summary>
        public event ShutdownDelegate ShutDown;

        public delegate void NewAlarmDelegate();
        /// <summary>
        /// Define the descriptor on the delegate can handle the events raised by the new alarm happen
        /// </summary>
        public event NewAlarmDelegate NewAlarm;

        public delegate void OnChangeDelegate();
        /// <summary>
        /// Define the descriptor on the delegate can handle the change events
        /// </summary>
        public event OnChangeDelegate OnChange;

        #endregion

        /// <summary>
        /// Uses REST retrieval when the database is the history blocks source.
        /// </summary>
        internal void CheckDataSource()
        {
            // Compares case-insensitively under the current culture, so "history blocks" also
            // turns REST retrieval on, and any other name turns it off.
            if (Database.Name.Equals("History Blocks", StringComparison.CurrentCultureIgnoreCase))
                RetrieveUsingREST = true;
            else
                RetrieveUsingREST = false;
        }

        /// <summary>
        /// Other classes in the assembly call this to notify OnChange subscribers.
        /// </summary>
        internal void CallOnChangeEvent()
        {
            // Raises OnChange only when a handler is subscribed.
            OnChangeDelegate handler = OnChange;
            // The local copy keeps the check and the call on the same delegate instance, even if a
            // handler is removed in between.
            if (handler != null)
                handler();
        }

        #endregion

        #region 3.0
        #region Private Property
        /// <summary>
        /// Null until LastSavedValues is assigned.
        /// </summary>
        private List<Column> lastSavedValues = null;
        private bool lastSavedRetrieveUsingREST = false;
        private string m_HistInstDataDictName = string.Empty;        
        /// <summary>
        /// Created at the end of Initial.
        /// </summary>
        internal ArchestrA.AlarmGrid.UI.PropertyControl.FENTEVEXContextMenu contextMenu = null;
        /// <summary>
        /// Set only by MonitorInTouchIni at runtime inside an InTouch path; otherwise it stays
        /// null.
        /// </summary>
        private FileSystemWatcher m_InTouchIniWatcher = null;
        private FENTEVEXConfiguration fentevexConfiguration = null;
        /// <summary>
        /// Assigned at the start of Initial, before any manager is created.
        /// </summary>
        ArchestrA.AlarmGrid.UI.Shared.Context.IContext m_UIContext = null;
        private ArchestrA.AlarmGrid.UI.Grid.GridManager.ColorManager m_ColorManager = null;
        /// <summary>
        /// Set to this control in Initial.
        /// </summary>
        private AlarmClient m_AlarmControlGrid = null;
        private ArchestrA.AlarmGrid.UI.Grid.GridManager.ColumnsManager m_ColumnsManager = null;
        private ArchestrA.AlarmGrid.UI.Grid.GridManager.SortingManager m_SortingManager = null;
        private ArchestrA.AlarmGrid.UI.Grid.GridManager.TimeFormatManager m_TimeFormatManager = null;
        private ArchestrA.AlarmGrid.UI.Grid.GridManager.RuntimeBehaviorManager m_RuntimeBehaviorManager = null;
        private ArchestrA.AlarmGrid.UI.Grid.GridManager.AlarmStatusManager m_AlarmStatusManager = null;
        /// <summary>
        /// Used by the FlashUnAckAlarms setter, so that setter depends on Initial having run.
        /// </summary>
        private TimerManager m_TimerManager = null;
        private ArchestrA.AlarmGrid.UI.Grid.GridManager.HideRuleManager m_HideRuleManager = null;
        #endregion

        #region 3.0 Data Source
        /// <summary>
        /// The service and entity references start null and are not assigned by the constructor
        /// code above.
        /// </summary>
        private IUndoRedoService m_UndoService = null;
        private IUpdateErrorStatus m_StatusService;
        private IExpressionSubscription m_SubscriptionService = null;
        private IExpressionCreator m_expCreator = null;
        private AlarmModeEntity m_alarmModeEntity = null;
        private TimeFormatAndZoneEntity m_timeFormatAndZoneEntity = null;
        private ColumnsDetailEntity m_columnsDetailEntity = null;
        #endregion
        #endregion
    }
}
