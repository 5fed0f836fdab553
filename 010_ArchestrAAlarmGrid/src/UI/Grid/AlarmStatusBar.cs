using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using ElleLix.HistClient.Util;
using ArchestrA.AlarmGrid.Properties;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.Common.Util;
using ElleLix.Common.Util;


namespace ArchestrA.AlarmGrid.UI.Grid
{
    /// <summary>
    /// This class is implementation of status bar at the bottom of alarm grid
    /// </summary>
    internal class AlarmStatusBar : System.Windows.Forms.UserControl
    {
        #region Public Events

        /// <summary>
        /// Occurs when [status bar_ refresh event].
        /// </summary>
        public event System.EventHandler StatusBar_RequaryEvent;

        #endregion

        //public member
        #region Public Variables

        /// <summary>
        /// status bar type enum, specify the type of current status bar; Current, Historical
        /// </summary>
        public AlarmStatusBarType StatusBarType
        {
            get
            {
                return m_StatusBarType;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [design time mode].
        /// </summary>
        /// <value><c>true</c> if [design time mode]; otherwise, <c>false</c>.</value>
        public bool DesignTimeMode
        {
            get
            {
                return m_DesignTimeMode;
            }
        }

        #endregion

        /// <summary>
        /// Starts as CurrentAlarms so the alarm-mode tooltip has a name before SetStatusBarType is
        /// called.
        /// </summary>
        private AlarmControlType m_alarmControlType = AlarmControlType.CurrentAlarms;

        #region Private Variables

        /// <summary>
        /// Used at run time to read the requery button tooltip text from the same resources the
        /// designer applies.
        /// </summary>
        private ComponentResourceManager resources = new ComponentResourceManager(typeof(AlarmStatusBar));

        private AlarmStatusBarType m_StatusBarType = AlarmStatusBarType.Current;
        /// <summary>
        /// Defaults to true so a newly built bar shows the reduced design-mode strip until
        /// SetDesignTimeMode(false) is called.
        /// </summary>
        private bool m_DesignTimeMode = true;
        private int m_UnackedAlarms = 0;//number of unacked alarms in the alarm grid
        private string m_QueryName = "";//sql query name, used for generate realtime query
        /// <summary>
        /// Percent value formatted into the query progress label; no range check is applied here.
        /// </summary>
        private int m_QueryProgress = 0;//percent value of the current query progress
        private int m_DisplayItemFrom = 0;//first line of current displayed row index in the alarm grid
        private int m_DisplayItemTo = 0;//last line of current displayed row index in the alarm grid
        /// <summary>
        /// Total row count shown with the From and To range in the display status label.
        /// </summary>
        private int m_DisplayItemAll = 0;//all rows count in the alarm grid
        private bool m_Frozen = false;//states if the grid is under freeze mode
        private int m_SuppressedAlarms = 0;//number of suppressed alarms in the alarm grid
        private string m_DBName = "";//database name
        private string m_ServerName = "";//server name
        private string m_ServerConnectionStatus = "";// database connection status
        private IContainer components = null;


        private ToolStripSeparator m_AlarmModeSeparator = new ToolStripSeparator();
        private ToolStripSeparator m_UnAckedAlarmSeparator = new ToolStripSeparator();
        private ToolStripSeparator m_SuppressedSeparator = new ToolStripSeparator();
        private ToolStripSeparator m_FrozenSeparator = new ToolStripSeparator();
        private ToolStripSeparator m_DisplayStatusSeparator = new ToolStripSeparator();
        private ToolStripSeparator m_QueryNameSeparator = new ToolStripSeparator();
        private ToolStripSeparator m_QueryStatusSeparator = new ToolStripSeparator();
        private ToolStripSeparator m_RequeryButtonSeparator = new ToolStripSeparator();
        private ToolStripSeparator m_DBInfoSeparator = new ToolStripSeparator();
        private ToolStripSeparator m_ServerStatusSeparator = new ToolStripSeparator();

        #endregion

        #region Public Functions

        /// <summary>
        /// Create this object.
        /// </summary>
        public AlarmStatusBar()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Data bind all controls
            BindData();
        }

        /// <summary>
        /// Sets the design time mode.
        /// </summary>
        /// <param name="designMode">if set to <c>true</c> [design mode].</param>
        public void SetDesignTimeMode(bool designMode)
        {
            m_DesignTimeMode = designMode;
        }

        /// <summary>
        /// Sets the type of the status bar.
        /// </summary>
        /// <param name="alarmControlType">Type of the alarm control.</param>
        public void SetStatusBarType(AlarmControlType alarmControlType)
        {
            // The control type is kept for the alarm-mode tooltip, while the status bar type only
            // picks Historical for the three historical kinds; every other kind, including
            // RecentAlarmsAndEvents, falls back to Current.
            m_alarmControlType = alarmControlType;
            switch (alarmControlType)
            {
                case AlarmControlType.HistoricalAlarms:
                case AlarmControlType.HistoricalEvents:
                case AlarmControlType.HistoricalAlarmsAndEvents:
                    m_StatusBarType = AlarmStatusBarType.Historical;
                    break;
                default:
                    m_StatusBarType = AlarmStatusBarType.Current;
                    break;
            }

            // InitStatusBar rebuilds the strip from DesignTimeMode and StatusBarType, so
            // SetDesignTimeMode must be called before this method for the right item set to
            // appear.
            InitStatusBar();
            // Called directly with null arguments; OnResize reads neither, only resetting the
            // requery button width.
            OnResize(null, null);
        }

        #region Properties
        /// <summary>
        /// Gets or sets the unacked alarms.
        /// </summary>
        /// <value>The unacked alarms.</value>
        public int UnackedAlarms
        {
            get
            {
                return m_UnackedAlarms;
            }
            set
            {
                m_UnackedAlarms = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the query.
        /// </summary>
        /// <value>The name of the query.</value>
        public string QueryName
        {
            get
            {
                return m_QueryName;
            }
            set
            {
                m_QueryName = value;
            }
        }

        /// <summary>
        /// Gets or sets the query progress.
        /// </summary>
        /// <value>The query progress.</value>
        public int QueryProgress
        {
            get
            {
                return m_QueryProgress;
            }
            set
            {
                m_QueryProgress = value;
            }
        }

        /// <summary>
        /// Gets or sets the display item from.
        /// </summary>
        /// <value>The display item from.</value>
        public int DisplayItemFrom
        {
            get
            {
                return m_DisplayItemFrom;
            }
            set
            {
                m_DisplayItemFrom = value;
            }
        }

        /// <summary>
        /// Gets or sets the display item to.
        /// </summary>
        /// <value>The display item to.</value>
        public int DisplayItemTo
        {
            get
            {
                return m_DisplayItemTo;
            }
            set
            {
                m_DisplayItemTo = value;
            }
        }

        /// <summary>
        /// Gets or sets the display item all.
        /// </summary>
        /// <value>The display item all.</value>
        public int DisplayItemAll
        {
            get
            {
                return m_DisplayItemAll;
            }
            set
            {
                m_DisplayItemAll = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="AlarmStatusBar"/> is frozen.
        /// </summary>
        /// <value><c>true</c> if frozen; otherwise, <c>false</c>.</value>
        public bool Frozen
        {
            get
            {
                return m_Frozen;
            }
            set
            {
                m_Frozen = value;
            }
        }

        /// <summary>
        /// Gets or sets the suppressed alarms.
        /// </summary>
        /// <value>The suppressed alarms.</value>
        public int SuppressedAlarms
        {
            get
            {
                return m_SuppressedAlarms;
            }
            set
            {
                m_SuppressedAlarms = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the DB.
        /// </summary>
        /// <value>The name of the DB.</value>
        public string DBName
        {
            get
            {
                return m_DBName;
            }
            set
            {
                m_DBName = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the server.
        /// </summary>
        /// <value>The name of the server.</value>
        public string ServerName
        {
            get
            {
                return m_ServerName;
            }
            set
            {
                m_ServerName = value;
            }
        }

        /// <summary>
        /// Gets or sets the server connection status.
        /// </summary>
        /// <value>The server connection status.</value>
        public string ServerConnectionStatus
        {
            get
            {
                return m_ServerConnectionStatus;
            }
            set
            {
                m_ServerConnectionStatus = value;
            }
        }

        /// <summary>
        /// Gets or sets the time zone.
        /// </summary>
        /// <value>The time zone.</value>
        public aaTimeZone TimeZone
        {
            get
            {
                return m_TimeZone;
            }
            set
            {
                m_TimeZone = value;
            }
        }
        #endregion // Properties

        #endregion //Public Functions

        #region Private Void Functions

        /// <summary>
        /// initialize the status bar items
        /// </summary>
        private void InitStatusBar()
        {
            // The strip is cleared first so that changing the bar type replaces the items instead
            // of appending a second set.
            statusStrip1.Items.Clear();

            if (DesignTimeMode)
            {
                statusStrip1.Items.AddRange(new ToolStripItem[]
	                {
	                    lblAlarmMode,
	                    m_AlarmModeSeparator
	                });

                // The requery button is a separate control beside the strip, so its visibility is
                // set here rather than by adding it to the item list.
                BtnRequery.Visible = false;
            }
            else
            {
                // Current bars show the alarm counters and query details; Historical bars swap
                // those for database and server state and show the requery button instead.
                if (StatusBarType == AlarmStatusBarType.Current)
                {
                    statusStrip1.Items.AddRange(new ToolStripItem[]
	                {
	                    lblAlarmMode,
                        m_AlarmModeSeparator,
                        LblUnAckAlarm,
                        m_UnAckedAlarmSeparator,
                        LblSuppressed,
                        m_SuppressedSeparator,
                        LblFrozen,
                        m_FrozenSeparator,
                        LblDisplayStatus,
                        m_DisplayStatusSeparator,
                        LblQueryName,
                        m_QueryNameSeparator,
                        LblQueryStatus,
                        m_QueryStatusSeparator,
                        LblTimeZone

	                });
                    BtnRequery.Visible = false;
                }
                else
                {
                    statusStrip1.Items.AddRange(new ToolStripItem[]
	                {
	                    lblAlarmMode,
                        m_AlarmModeSeparator,
                        LblDisplayStatus,
                        m_DisplayStatusSeparator,
                        LblDBInfoStatus,
                        m_DBInfoSeparator,
                        LblServerStatus,
                        m_ServerStatusSeparator,

                        LblTimeZone
	                });
                    BtnRequery.Visible = true;
                }
            }
        }

        /// <summary>
        /// handles the onresize event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnResize(object sender, EventArgs e)
        {
            // Fixed width of 75 is reapplied so the button keeps its size whatever resources or
            // layout applied earlier.
            BtnRequery.Width = 75;
        }

        /// <summary>
        /// handles the binding data if anything has changed.
        /// </summary>
        public void BindData()
        {
            // Labels are refreshed only by this call; setting the properties alone does not update
            // the display, so callers set the values and then call BindData.
            GenerateStatusInfo();
        }

        /// <summary>
        /// Gets the Display Status for DB Connection
        /// </summary>
        /// <param name="connectStatus"></param>
        /// <returns></returns>
        private string GetDisplayStatus4DB(string connectStatus)
        {
            // Comparison is case-insensitive against the enum member names, so "connected" and
            // "CONNECTED" both match; null, empty or any other value yields an empty label.
            if (String.Compare(connectStatus, ConnectStatus.Connected.ToString(), true) == 0)
                return FENTEVEX.StatusBar_Connected;
            else if (String.Compare(connectStatus, ConnectStatus.InProgress.ToString(), true) == 0)
                return FENTEVEX.StatusBar_InProgress;
            else if (String.Compare(connectStatus, ConnectStatus.NotConnected.ToString(), true) == 0)
                return FENTEVEX.StatusBar_NotConnected;
            else
                return "";
        }

        /// <summary>
        /// generates status info and assign it to the status bar label
        /// </summary>
        private void GenerateStatusInfo()
        {
            // Unacked, suppressed and frozen indicators only show in the Current bar; in the
            // Historical bar they always get the empty image and no tooltip, whatever the counts
            // are.
            if (this.UnackedAlarms > 0 && m_StatusBarType == AlarmStatusBarType.Current)
            {
                LblUnAckAlarm.Image = Resources.UnackAlarm_16x16;
                LblUnAckAlarm.ToolTipText = StringUtil.GetLocalizationString("StatusBar_UnAck", UnackedAlarms);
            }
            else
            {
                LblUnAckAlarm.Image = Resources.empty;
                LblUnAckAlarm.ToolTipText = "";
            }

            if (this.SuppressedAlarms > 0 && m_StatusBarType == AlarmStatusBarType.Current)
            {
                LblSuppressed.Image = Resources.HiddenAlarm_16x16;
                LblSuppressed.ToolTipText = StringUtil.GetLocalizationString("StatusBar_Suppress", SuppressedAlarms);
            }
            else
            {
                LblSuppressed.Image = Resources.empty;
                LblSuppressed.ToolTipText = "";
            }

            if (this.Frozen == true && m_StatusBarType == AlarmStatusBarType.Current)
            {
                LblFrozen.Image = Resources.Freeze_Display_16x16;
                LblFrozen.ToolTipText = StringUtil.GetLocalizationString("StatusBar_Frozen");
            }
            else
            {
                LblFrozen.Image = Resources.empty;
                LblFrozen.ToolTipText = "";
            }


            if (!this.DesignTimeMode)
            {
                if (StatusBarType == AlarmStatusBarType.Current)
                {
                    // Both bar types format the same range text, for example "1 - 25 of 300" style
                    // output from From, To and All.
                    LblDisplayStatus.Text = StringUtil.GetLocalizationString("StatusBar_DisplayStatus", this.DisplayItemFrom, this.DisplayItemTo, this.DisplayItemAll);

                    lblAlarmMode.Image = Resources.DistributeAlarm;
                }
                else
                {
                    LblDisplayStatus.Text = StringUtil.GetLocalizationString("StatusBar_DisplayStatus", this.DisplayItemFrom, this.DisplayItemTo, this.DisplayItemAll);

                    lblAlarmMode.Image = Resources.DBAlarm;
                }

                // The tooltip names the specific control type, which is finer than the
                // Current/Historical split used for the icon.
                lblAlarmMode.ToolTipText = GetAlarmModeName(m_alarmControlType);
                LblDisplayStatus.ToolTipText = LblDisplayStatus.Text;

                LblQueryName.Text = this.QueryName;
                LblQueryName.ToolTipText = LblQueryName.Text;

                LblQueryStatus.Text = StringUtil.GetLocalizationString("StatusBar_Progress", this.QueryProgress);
                LblQueryStatus.ToolTipText = LblQueryStatus.Text;



                // The server name is shown alone when DBName is null or empty; otherwise it is
                // "server - database", for example "SRV1 - A2ALMDB".
                LblDBInfoStatus.Text = this.ServerName;
                if (!String.IsNullOrEmpty(this.DBName))
                    LblDBInfoStatus.Text += " - " + this.DBName;
                LblDBInfoStatus.ToolTipText = LblDBInfoStatus.Text;

                LblServerStatus.Text = GetDisplayStatus4DB(this.ServerConnectionStatus);
                // The bold font is applied only when the text matches the in-progress string and
                // is never reset, so once bold the label stays bold after the status changes to
                // connected or not connected.
                if (LblServerStatus.Text == FENTEVEX.StatusBar_InProgress)
                    LblServerStatus.Font = new System.Drawing.Font(LblServerStatus.Font, System.Drawing.FontStyle.Bold);
                LblServerStatus.ToolTipText = LblServerStatus.Text;


                // With no time zone the text is cleared and Tag is set to empty, but the tooltip
                // keeps whatever was assigned on an earlier call.
                if (TimeZone == null)
                {
                    LblTimeZone.Text = "";
                    LblTimeZone.Tag = "";
                }
                else
                {
                    LblTimeZone.Text = DateUtil.GetTimeZoneString(TimeZone.DisplayName);
                    LblTimeZone.ToolTipText = TimeZone.DisplayName;
                }
            }
            else
            {
                LblUnAckAlarm.Image = Resources.empty;
                LblSuppressed.Image = Resources.empty;
                LblFrozen.Image = Resources.empty;
                LblDisplayStatus.Text = "";
                // In design mode every label is blanked and only the alarm-mode icon and tooltip
                // are filled, matching the two items InitStatusBar adds in design mode.
                LblQueryName.Text = "";
                LblQueryStatus.Text = "";
                LblServerStatus.Text = "";
                LblDBInfoStatus.Text = "";
                LblTimeZone.Text = "";
                if (StatusBarType == AlarmStatusBarType.Current)
                {
                    lblAlarmMode.Image = Resources.DistributeAlarm;
                }
                else
                {
                    lblAlarmMode.Image = Resources.DBAlarm;
                }
                lblAlarmMode.ToolTipText = GetAlarmModeName(m_alarmControlType);
            }
        }

        /// <summary>
        /// Maps each alarm control type to its localized caption; any unlisted type yields an empty
        /// tooltip.
        /// </summary>
        private string GetAlarmModeName(AlarmControlType alarmmode)
        {
            switch (alarmmode)
            {
                case AlarmControlType.CurrentAlarms:
                    return FENTEVEX.StatusBar_CurrentAlarms;
                case AlarmControlType.RecentAlarmsAndEvents:
                    return FENTEVEX.StatusBar_RecentAlarmsAndEvents;
                case AlarmControlType.HistoricalAlarms:
                    return FENTEVEX.StatusBar_HistoricalAlarms;
                case AlarmControlType.HistoricalEvents:
                    return FENTEVEX.StatusBar_HistoricalEvents;
                case AlarmControlType.HistoricalAlarmsAndEvents:
                    return FENTEVEX.StatusBar_HistoricalAlarmsAndEvents;
                default:
                    return "";
            }
        }

        /// <summary>
        /// Handles the MouseHover event of the StatusBarItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void StatusBarItem_MouseHover(object sender, EventArgs e)
        {
            // The direct cast throws for a sender that is not a ToolStripItem, so the null check
            // only covers a null sender.
            ToolStripItem item = (ToolStripItem)sender;
            if (item != null && item.Tag != null)
            {
                string tipText = item.Tag.ToString().Trim();
                if (!String.IsNullOrEmpty(tipText) && tipText.Length > 0)
                {
                    System.Drawing.Point pt = new System.Drawing.Point(Cursor.Position.X + 20, Cursor.Position.Y + 20);
                    pt = this.PointToClient(pt);
                }
            }
        }

        /// <summary>
        /// Handles the MouseLeave event of the StatusBarItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void StatusBarItem_MouseLeave(object sender, EventArgs e)
        {
        }

        #endregion

        #region Requery Button

        /// <summary>
        /// Handles the Click event of the BtnRequery control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void BtnRequery_Click(object sender, EventArgs e)
        {
            // Raised with null sender and null arguments, so handlers cannot rely on either.
            if (this.StatusBar_RequaryEvent != null)
            {
                this.StatusBar_RequaryEvent(null, null);
            }
        }

        private void BtnRequery_MouseHover(object sender, EventArgs e)
        {
            // The tooltip text is read from the component resources on each hover and nothing is
            // shown when it is missing or empty.
            string tipText = resources.GetString("BtnRequery.ToolTip");

            if (!String.IsNullOrEmpty(tipText))
            {
                // The tip is placed 20 pixels below the cursor, converted to this control's client
                // coordinates because ToolTip.Show positions relative to the given window.
                System.Drawing.Point pt = new System.Drawing.Point(Cursor.Position.X, Cursor.Position.Y + 20);
                pt = this.PointToClient(pt);
                toolTip1.Show(tipText, this, pt);
            }
        }

        private void BtnRequery_MouseLeave(object sender, EventArgs e)
        {
            // Hides the tooltip shown on hover so it does not linger after the pointer leaves the
            // button.
            toolTip1.Hide(this);
        }

        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only managed components owned by the container, such as toolTip1, are disposed here;
            // the base call disposes the child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(AlarmStatusBar));
            this.LblUnAckAlarm = new System.Windows.Forms.ToolStripStatusLabel();
            this.LblSuppressed = new System.Windows.Forms.ToolStripStatusLabel();
            this.LblFrozen = new System.Windows.Forms.ToolStripStatusLabel();
            this.LblDisplayStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.LblQueryStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.LblTimeZone = new System.Windows.Forms.ToolStripStatusLabel();
            this.LblDBInfoStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.LblServerStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblAlarmMode = new System.Windows.Forms.ToolStripStatusLabel();
            this.LblQueryName = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.BtnRequery = new System.Windows.Forms.Button();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.SuspendLayout();
            // 
            // LblUnAckAlarm
            // 
            this.LblUnAckAlarm.Name = "LblUnAckAlarm";
            resources.ApplyResources(this.LblUnAckAlarm, "LblUnAckAlarm");
            // 
            // LblSuppressed
            // 
            this.LblSuppressed.Name = "LblSuppressed";
            resources.ApplyResources(this.LblSuppressed, "LblSuppressed");
            // 
            // LblFrozen
            // 
            this.LblFrozen.Name = "LblFrozen";
            resources.ApplyResources(this.LblFrozen, "LblFrozen");
            // 
            // LblDisplayStatus
            // 
            this.LblDisplayStatus.Name = "LblDisplayStatus";
            resources.ApplyResources(this.LblDisplayStatus, "LblDisplayStatus");
            // 
            // LblQueryStatus
            // 
            this.LblQueryStatus.Name = "LblQueryStatus";
            resources.ApplyResources(this.LblQueryStatus, "LblQueryStatus");
            // 
            // LblTimeZone
            // 
            this.LblTimeZone.Name = "LblTimeZone";
            resources.ApplyResources(this.LblTimeZone, "LblTimeZone");
            this.LblTimeZone.Spring = true;
            // 
            // LblDBInfoStatus
            // 
            this.LblDBInfoStatus.Name = "LblDBInfoStatus";
            resources.ApplyResources(this.LblDBInfoStatus, "LblDBInfoStatus");
            // 
            // LblServerStatus
            // 
            this.LblServerStatus.Name = "LblServerStatus";
            resources.ApplyResources(this.LblServerStatus, "LblServerStatus");
            // 
            // lblAlarmMode
            // 
            this.lblAlarmMode.Name = "lblAlarmMode";
            resources.ApplyResources(this.lblAlarmMode, "lblAlarmMode");
            // 
            // LblQueryName
            // 
            this.LblQueryName.Name = "LblQueryName";
            resources.ApplyResources(this.LblQueryName, "LblQueryName");
            // 
            // BtnRequery
            // 
            this.BtnRequery.BackColor = System.Drawing.SystemColors.ButtonFace;
            resources.ApplyResources(this.BtnRequery, "BtnRequery");
            this.BtnRequery.Image = global::ArchestrA.AlarmGrid.Properties.Resources.btnbk;
            this.BtnRequery.Name = "BtnRequery";
            this.toolTip1.SetToolTip(this.BtnRequery, resources.GetString("BtnRequery.ToolTip"));
            this.BtnRequery.UseVisualStyleBackColor = false;
            this.BtnRequery.MouseLeave += new System.EventHandler(this.BtnRequery_MouseLeave);
            this.BtnRequery.Click += new System.EventHandler(this.BtnRequery_Click);
            this.BtnRequery.MouseHover += new System.EventHandler(this.BtnRequery_MouseHover);
            this.BtnRequery.Text = resources.GetString("BtnRequery.ToolTip");

            System.Drawing.FontFamily myFontFamily = new System.Drawing.FontFamily("tahoma");
            this.BtnRequery.Font = new System.Drawing.Font(myFontFamily, this.BtnRequery.Font.Size, this.BtnRequery.Font.Style, this.BtnRequery.Font.Unit);

            // 
            // statusStrip1
            // 
            this.statusStrip1.BackColor = System.Drawing.SystemColors.ButtonFace;
            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.ShowItemToolTips = true;
            // 
            // AlarmStatusBar
            // 
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.BtnRequery);
            this.Name = "AlarmStatusBar";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private ToolStripStatusLabel LblUnAckAlarm;
        private ToolStripStatusLabel LblSuppressed;
        private ToolStripStatusLabel LblFrozen;
        private ToolStripStatusLabel LblDisplayStatus;
        private ToolStripStatusLabel LblQueryStatus;
        internal System.Windows.Forms.Button BtnRequery;
        private ToolStripStatusLabel LblTimeZone;
        private ToolStripStatusLabel LblDBInfoStatus;
        private ToolStripStatusLabel LblServerStatus;
        private ToolStripStatusLabel lblAlarmMode;
        private ElleLix.HistClient.Util.aaTimeZone m_TimeZone;
        private ToolStripStatusLabel LblQueryName;
        private ToolTip toolTip1;
        private StatusStrip statusStrip1;
    }
}
