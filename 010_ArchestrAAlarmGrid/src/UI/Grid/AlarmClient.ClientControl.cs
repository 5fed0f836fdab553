/*
 * Hosts the alarm grid inside a graphic site and persists its column layout. Initialize stores the
 * site's undo, subscription, status and expression-creator services before Initial runs, and
 * CreateSystemSubscription relies on that creator to build compiled expressions kept in
 * m_ExpressionDataList. The interface members hand the site those expressions, a fresh set of
 * configuration pages, and the column display names keyed by position. Dispose releases the
 * expressions, tables, INI watcher, menu, alarm providers and grid handlers, and the designer code
 * builds the grid, empty-view label and status bar. Column settings are written to and read back
 * from XML, with AlarmID always kept out of the saved list and placed last on load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using System.Xml;
using AlarmMgrDataProviderCOM;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using ArchestrA.AlarmGrid.Common;
using ArchestrA.AlarmGrid.Common.Util;
using ArchestrA.AlarmGrid.Entity.Configuration;
using ArchestrA.AlarmGrid.UI.Grid.GridManager;
using ArchestrA.AlarmGrid.UI.Grid.Properties;
using ArchestrA.AlarmGrid.UI.PropertyControl;
using ArchestrA.AlarmGrid.UI.Shared.Util;
using ArchestrA.Visualization.GraphicLibraryPublic;

namespace ArchestrA.AlarmGrid.UI.Grid
{
    /// <summary>
    /// Defines the main AlarmClient
    /// </summary>
    public partial class AlarmClient
    {
        #region IWellKnownClientControl

        /// <summary>
        /// Compiles every stored expression against compiledData. Each entry's Expression must
        /// implement IExpression, because the as-cast otherwise yields null and the Compile call
        /// throws NullReferenceException.
        /// </summary>
        void IWellKnownClientControl.Compile(ICompiledData compiledData)
        {
            foreach (ExpressionData data in m_ExpressionDataList)
            {
                IExpression expression = data.Expression as IExpression;
                expression.Compile(compiledData);
            }
        }

        [Browsable(false)]
        ICustomConfigurationData[] IWellKnownClientControl.CustomConfigurations
        {
            get
            {
                return new ICustomConfigurationData[] 
                { 
                    new ConfigurationData.AlarmModeConfigData(this),
                    new ConfigurationData.ColorsConfigData(this),
                    new ConfigurationData.ColumnsDetailConfigData(this),
                    new ConfigurationData.QueryFiltersConfigData(this),
                    new ConfigurationData.TimeFormatAndZoneConfigData(this), 
                    new ConfigurationData.RuntimeBehaviorConfigData(this)
                };
            }
        }

        /// <summary>
        /// Returns a new list in the same order as m_ExpressionDataList. An entry whose Expression
        /// is not an IExpression appears in the list as null.
        /// </summary>
        void IWellKnownClientControl.GetExpressions(out System.Collections.Generic.List<IExpression> expressions)
        {
            expressions = new System.Collections.Generic.List<IExpression>();
            foreach (ExpressionData data in m_ExpressionDataList)
            {
                expressions.Add(data.Expression as IExpression);
            }
        }

        /// <summary>
        /// Keys are the column positions 0 to n-1 and values are the current display names. For
        /// example, three columns give entries 0, 1 and 2 mapped to their names.
        /// </summary>
        void IWellKnownClientControl.GetLocalizedContent(out System.Collections.Generic.Dictionary<int, string> content)
        {
            List<Column> columns = m_ColumnsManager.GetColumnList();
            content = new System.Collections.Generic.Dictionary<int, string>();
            for (int i = 0; i < columns.Count; i++)
            {
                content.Add(i, columns[i].DisplayName);
            }
        }

        /// <summary>
        /// Produces the indices 0 to count-1. These match the keys from GetLocalizedContent, so
        /// every column name is offered for substitution.
        /// </summary>
        void IWellKnownClientControl.GetStringsForSubstitution(out System.Collections.Generic.List<int> content)
        {
            content = new System.Collections.Generic.List<int>();
            int i = 0;
            List<Column> columns = m_ColumnsManager.GetColumnList();
            foreach (Column column in columns)
            {
                content.Add(i);
                i++;
            }
        }

        /// <summary>
        /// Always reports no errors.
        /// </summary>
        [Browsable(false)]
        bool IWellKnownClientControl.HasErrors { get { return false; } }
        /// <summary>
        /// Always reports localizable content, which GetLocalizedContent supplies from the column
        /// names.
        /// </summary>
        [Browsable(false)]
        bool IWellKnownClientControl.HasLocalizableContent { get { return true; } }

        /// <summary>
        /// The site is stored even when null, and Initial runs in both cases. With a null site the
        /// service fields keep their previous values. A service the site does not offer comes back
        /// null through the as-cast, which CreateSystemSubscription checks for the creator.
        /// </summary>
        void IWellKnownClientControl.Initialize(IGraphicSite site)
        {
            m_graphicSite = site;

            if (site != null)
            {
                m_UndoService = site.GetService(typeof(IUndoRedoService)) as IUndoRedoService;
                m_SubscriptionService = site.GetService(typeof(IExpressionSubscription)) as IExpressionSubscription;
                m_StatusService = site.GetService(typeof(IUpdateErrorStatus)) as IUpdateErrorStatus;
                m_expCreator = site.GetService(typeof(IExpressionCreator)) as IExpressionCreator;
            }
            Initial();
        }

        /// <summary>
        /// Does nothing when no expression creator was obtained in Initialize. The error state is
        /// captured before the string is set, and an error is logged only if compiling changes it.
        /// The expression is added with provider name "System" and 0 even when compilation failed,
        /// so later Compile, GetExpressions and Dispose calls still include it.
        /// </summary>
        private void CreateSystemSubscription(string expressString)
        {
            if (m_expCreator != null)
            {
                IExpression expression = m_expCreator.CreateExpression();
                bool flag = expression.HasError;
                expression.ExpressionString = expressString;
                expression.Compile(null);
                if (expression.HasError != flag)
                {
                    MessageUtil.LogErrorMessage(StringUtil.GetErrorMessage("Error_Compile_Expression", expressString));
                }
                ExpressionData data = new ExpressionData(expression, 0);
                data.ProviderName = "System";
                m_ExpressionDataList.Add(data);
            }
        }

        #endregion IWellKnownClientControl

        #region Functions

        /// <summary>
        /// True only when GetAllRefString returns a non-empty collection. A null or empty result
        /// counts as not relative.
        /// </summary>
        private bool IsRelativeReference(string query)
        {
            var all = GetAllRefString(query);
            if (all == null)
                return false;

            return (all.Count > 0);
        }

        #endregion Functions

        #region Subsection Cleanup

        /// <summary>
        /// Only the designer components depend on the disposing flag. Every other resource below is
        /// released whichever way Dispose is called, and base.Dispose runs last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            if (m_ExpressionDataList != null)
            {
                // If any entry's Dispose throws, the loop stops and the exception message is
                // logged. Later entries are then left in place and the list is not cleared or
                // nulled.
                try
                {
                    // The count is read once. Each entry is disposed and then its slot set to null
                    // before the list is cleared.
                    int count = m_ExpressionDataList.Count;
                    for (int i = 0; i < count; i++)
                    {
                        m_ExpressionDataList[i].Dispose();
                        m_ExpressionDataList[i] = null;
                    }
                    m_ExpressionDataList.Clear();
                    m_ExpressionDataList = null;
                }
                catch (Exception e)
                {
                    MessageUtil.LogErrorMessage(StringUtil.GetErrorMessage("Error_UnSubscribe_Expression", e.Message));
                }
            }

            if (m_runtimetable != null)
            {
                m_runtimetable.Dispose();
                m_runtimetable = null;
            }

            if (m_bindedtable != null)
            {
                m_bindedtable.Dispose();
                m_bindedtable = null;
            }

            // Raising events is turned off before the Changed handler is detached. This stops an
            // INI change from calling back into a control that is being torn down.
            if (m_InTouchIniWatcher != null)
            {
                m_InTouchIniWatcher.EnableRaisingEvents = false;
                m_InTouchIniWatcher.Changed -= new FileSystemEventHandler(InTouchIni_OnChanged);
                m_InTouchIniWatcher.Dispose();
                m_InTouchIniWatcher = null;
            }

            if (this.contextMenu != null)
            {
                this.contextMenu.Dispose();
                this.contextMenu = null;
            }

            // The completion handlers are removed only when the subscribed flag is set, which
            // matches the state in which they were attached. The provider reference is then
            // dropped without being disposed.
            if (this.alarmProvider != null)
            {
                if (this.isAlarmProviderSubscribed == true)
                {
                    this.alarmProvider.GetActiveAlarmsCompleted -= new GetActiveAlarmsCompletedEventHandler(this.alarmProvider_GetActiveAlarmsCompleted);
                    this.alarmProvider.GetAlarmChangesCompleted -= new GetAlarmChangesCompletedEventHandler(this.alarmProvider_GetAlarmChangesCompleted);
                }
                this.alarmProvider = null;
            }

            // The SQL provider is disposed through its IDisposable interface before the reference
            // is cleared.
            if (this.sqlAlarmProvider != null)
            {
                ((IDisposable)this.sqlAlarmProvider).Dispose();
                this.sqlAlarmProvider = null;
            }

            if (this.staAlarmStatusBar != null)
                this.staAlarmStatusBar.StatusBar_RequaryEvent -= new System.EventHandler(this.StatusBar_Requary);

            // Detaches the grid's scroll, selection, column-move and sort handlers before base
            // disposal tears the child controls down.
            if (this.grdFENTEVEX != null)
            {
                this.grdFENTEVEX.BeforeRowRegionScroll -= new Infragistics.Win.UltraWinGrid.BeforeRowRegionScrollEventHandler(this.grdFENTEVEX_BeforeRowRegionScroll);
                this.grdFENTEVEX.AfterSelectChange -= new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.grdFENTEVEX_AfterSelectChange);
                this.grdFENTEVEX.AfterColPosChanged -= new Infragistics.Win.UltraWinGrid.AfterColPosChangedEventHandler(this.grdFENTEVEX_AfterColPosChanged);
                this.grdFENTEVEX.AfterRowRegionScroll -= new Infragistics.Win.UltraWinGrid.RowScrollRegionEventHandler(this.grdFENTEVEX_AfterRowRegionScroll);
                this.grdFENTEVEX.AfterSortChange -= new Infragistics.Win.UltraWinGrid.BandEventHandler(this.grdFENTEVEX_AfterSortChange);
            }

            base.Dispose(disposing);
        }

        #endregion Subsection Cleanup

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            this.grdFENTEVEX = new FENTEVEXGrid();
            this.lblNoRecordMessage = new System.Windows.Forms.Label();
            this.bindingSource1 = new System.Windows.Forms.BindingSource(this.components);
            this.staAlarmStatusBar = new AlarmStatusBar();
            ((System.ComponentModel.ISupportInitialize)(this.grdFENTEVEX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).BeginInit();
            this.SuspendLayout();
            // 
            // grdFENTEVEX
            // 
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.grdFENTEVEX.DisplayLayout.Appearance = appearance1;
            this.grdFENTEVEX.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.grdFENTEVEX.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance2.BorderColor = System.Drawing.SystemColors.Window;
            this.grdFENTEVEX.DisplayLayout.GroupByBox.Appearance = appearance2;
            appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
            this.grdFENTEVEX.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
            this.grdFENTEVEX.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance4.BackColor2 = System.Drawing.SystemColors.Control;
            appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
            this.grdFENTEVEX.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
            this.grdFENTEVEX.DisplayLayout.MaxColScrollRegions = 1;
            this.grdFENTEVEX.DisplayLayout.MaxRowScrollRegions = 1;
            appearance5.BackColor = System.Drawing.SystemColors.Window;
            appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.grdFENTEVEX.DisplayLayout.Override.ActiveCellAppearance = appearance5;
            appearance6.BackColor = System.Drawing.SystemColors.Highlight;
            appearance6.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.grdFENTEVEX.DisplayLayout.Override.ActiveRowAppearance = appearance6;
            this.grdFENTEVEX.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.grdFENTEVEX.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.grdFENTEVEX.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this.grdFENTEVEX.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.grdFENTEVEX.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance7.BackColor = System.Drawing.SystemColors.Window;
            this.grdFENTEVEX.DisplayLayout.Override.CardAreaAppearance = appearance7;
            appearance8.BorderColor = System.Drawing.Color.Silver;
            appearance8.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.grdFENTEVEX.DisplayLayout.Override.CellAppearance = appearance8;
            this.grdFENTEVEX.DisplayLayout.Override.CellPadding = 0;
            appearance9.BackColor = System.Drawing.SystemColors.Control;
            appearance9.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance9.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance9.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance9.BorderColor = System.Drawing.SystemColors.Window;
            this.grdFENTEVEX.DisplayLayout.Override.GroupByRowAppearance = appearance9;
            appearance10.TextHAlignAsString = "Left";
            this.grdFENTEVEX.DisplayLayout.Override.HeaderAppearance = appearance10;
            this.grdFENTEVEX.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.grdFENTEVEX.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.XPThemed;
            appearance11.BackColor = System.Drawing.SystemColors.Window;
            appearance11.BorderColor = System.Drawing.Color.Silver;
            this.grdFENTEVEX.DisplayLayout.Override.RowAppearance = appearance11;
            this.grdFENTEVEX.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            appearance12.BackColor = System.Drawing.SystemColors.ControlLight;
            this.grdFENTEVEX.DisplayLayout.Override.TemplateAddRowAppearance = appearance12;
            this.grdFENTEVEX.DisplayLayout.Scrollbars = Infragistics.Win.UltraWinGrid.Scrollbars.Both;
            this.grdFENTEVEX.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToLastItem;
            this.grdFENTEVEX.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.grdFENTEVEX.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdFENTEVEX.Location = new System.Drawing.Point(0, 0);
            this.grdFENTEVEX.Name = "grdFENTEVEX";
            this.grdFENTEVEX.Size = new System.Drawing.Size(377, 233);
            this.grdFENTEVEX.TabIndex = 1;
            this.grdFENTEVEX.Text = "ultraGrid1";
            this.grdFENTEVEX.MouseEnter += new EventHandler(this.grdFENTEVEX_MouseEnter);
            this.grdFENTEVEX.MouseLeave += new EventHandler(this.grdFENTEVEX_MouseLeave);
            this.grdFENTEVEX.BeforeRowRegionScroll += new Infragistics.Win.UltraWinGrid.BeforeRowRegionScrollEventHandler(this.grdFENTEVEX_BeforeRowRegionScroll);
            this.grdFENTEVEX.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.grdFENTEVEX_MouseDoubleClick);
            this.grdFENTEVEX.Click += new System.EventHandler(this.grdFENTEVEX_Click);
            this.grdFENTEVEX.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.grdFENTEVEX_AfterSelectChange);
            this.grdFENTEVEX.AfterColPosChanged += new Infragistics.Win.UltraWinGrid.AfterColPosChangedEventHandler(this.grdFENTEVEX_AfterColPosChanged);
            this.grdFENTEVEX.Enter += new System.EventHandler(this.grdFENTEVEX_Enter);
            this.grdFENTEVEX.AfterRowActivate += new System.EventHandler(this.grdFENTEVEX_AfterRowActivate);
            this.grdFENTEVEX.MouseClick += new System.Windows.Forms.MouseEventHandler(this.grdFENTEVEX_MouseClick);
            this.grdFENTEVEX.DoubleClick += new System.EventHandler(this.grdFENTEVEX_DoubleClick);
            this.grdFENTEVEX.AfterRowRegionScroll += new RowScrollRegionEventHandler(this.grdFENTEVEX_AfterRowRegionScroll);
            this.grdFENTEVEX.FontChanged += new EventHandler(this.grdFENTEVEX_FontChanged);
            this.grdFENTEVEX.Leave += new System.EventHandler(this.grdFENTEVEX_Leave);
            this.grdFENTEVEX.KeyDown += new System.Windows.Forms.KeyEventHandler(this.grdFENTEVEX_KeyDown);
            this.grdFENTEVEX.AfterSortChange += new Infragistics.Win.UltraWinGrid.BandEventHandler(this.grdFENTEVEX_AfterSortChange);
            this.grdFENTEVEX.LostFocus += new System.EventHandler(this.grdFENTEVEX_LostFocus);
            this.grdFENTEVEX.KeyUp += new System.Windows.Forms.KeyEventHandler(this.grdFENTEVEX_KeyUp);
            // 
            // lblNoRecordMessage
            // 
            this.lblNoRecordMessage.BackColor = System.Drawing.Color.White;
            this.lblNoRecordMessage.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lblNoRecordMessage.Location = new System.Drawing.Point(231, 84);
            this.lblNoRecordMessage.Name = "lblNoRecordMessage";
            this.lblNoRecordMessage.Size = new System.Drawing.Size(199, 47);
            this.lblNoRecordMessage.TabIndex = 3;
            this.lblNoRecordMessage.Text = "There are no items to show in this view.";
            this.lblNoRecordMessage.Visible = false;
            // 
            // staAlarmStatusBar
            // 
            this.staAlarmStatusBar.DBName = "";
            this.staAlarmStatusBar.DisplayItemAll = 0;
            this.staAlarmStatusBar.DisplayItemFrom = 0;
            this.staAlarmStatusBar.DisplayItemTo = 0;
            this.staAlarmStatusBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.staAlarmStatusBar.Frozen = false;
            this.staAlarmStatusBar.Location = new System.Drawing.Point(0, 233);
            this.staAlarmStatusBar.Name = "staAlarmStatusBar";
            this.staAlarmStatusBar.QueryName = "";
            this.staAlarmStatusBar.QueryProgress = 0;
            this.staAlarmStatusBar.ServerConnectionStatus = "";
            this.staAlarmStatusBar.ServerName = "";
            this.staAlarmStatusBar.Size = new System.Drawing.Size(377, 26);
            this.staAlarmStatusBar.SuppressedAlarms = 0;
            this.staAlarmStatusBar.TabIndex = 2;
            this.staAlarmStatusBar.TimeZone = null;
            this.staAlarmStatusBar.UnackedAlarms = 0;
            // 
            // AlarmClient
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grdFENTEVEX);
            this.Controls.Add(this.staAlarmStatusBar);
            this.Controls.Add(this.lblNoRecordMessage);
            this.Name = "AlarmClient";
            this.Size = new System.Drawing.Size(377, 259);
            this.Resize += new EventHandler(this.AlarmControlGrid_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.grdFENTEVEX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code

        #region Save Load XML ColumnsList

        /// <summary>
        /// When REST retrieval is on and the list holds exactly the default number of columns, the
        /// REST columns are appended and pushed back to the context before saving. For example, a
        /// list with only the defaults gains the REST columns, while a list already longer than the
        /// defaults is saved as is. Each remaining column becomes one element with its original
        /// name as an attribute and DisplayName, IsVisible and Width as children.
        /// </summary>
        private void SaveXMLColumnList(XmlDocument doc, XmlNode node)
        {
            List<Column> columnList = m_ColumnsManager.GetColumnList();
            if (bRetrieveUsingREST && columnList.Count == BuildDefaultColumnList().Count)
            {
                columnList.AddRange(RESTColumns);
                m_ColumnsManager.AddColumnListToContext(columnList);
            }

            int iCount = columnList.Count;
            // An empty list writes no Columns element, so a later load of this node returns null.
            if (columnList != null && iCount > 0)
            {
                XmlNode columnNode = node.AppendChild(doc.CreateElement(XMLElementColumns));
                for (int i = 0; i < iCount; i++)
                {
                    Column tmpColumn = columnList[i];
                    // AlarmID is matched case-insensitively and never saved. LoadXMLColumnList
                    // appends it itself at the end of the list.
                    if (tmpColumn != null && string.Compare(tmpColumn.ColumnName, "AlarmID", true, System.Globalization.CultureInfo.CurrentCulture) != 0)
                    {
                        XmlNode columnChildNode = columnNode.AppendChild(doc.CreateElement(XMLColumn));

                        XmlNode attNode = doc.CreateAttribute(XMLAttributeOriginalName);
                        attNode.Value = tmpColumn.ColumnName;
                        columnChildNode.Attributes.SetNamedItem(attNode);

                        XmlNode columnDataNode = columnChildNode.AppendChild(doc.CreateElement(XMLElementDisplayName));
                        columnDataNode.InnerText = tmpColumn.DisplayName;
                        columnDataNode = columnChildNode.AppendChild(doc.CreateElement(XMLElementIsVisible));
                        columnDataNode.InnerText = tmpColumn.IsVisible.ToString();
                        columnDataNode = columnChildNode.AppendChild(doc.CreateElement(XMLElementWidth));
                        // Width is written with the current culture. int.TryParse on load also
                        // uses the current culture.
                        columnDataNode.InnerText = tmpColumn.Width.ToString(System.Globalization.CultureInfo.CurrentCulture);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for a null node, for an empty column list, or when the node has no Columns
        /// element. Otherwise it returns the saved columns in saved order, then the defaults the
        /// XML did not mention, then AlarmID.
        /// </summary>
        private object LoadXMLColumnList(XmlNode node)
        {
            if (node == null)
            {
                return null;
            }

            List<Column> columnList = m_ColumnsManager.GetColumnList();
            int defaultColumnListItemNumber = columnList.Count;

            // Create a temp hash table using a string for easier searching
            Hashtable defaultColumnHash = new Hashtable();
            Hashtable columnUsedHash = new Hashtable();
            // Columns are cloned so that applying the saved settings does not change the manager's
            // own instances. Both tables are keyed by OriginalDisplayName, so a repeated name
            // makes Hashtable.Add throw ArgumentException.
            for (int i = 0; i < defaultColumnListItemNumber; i++)
            {
                Column tmpColumn = columnList[i].Clone() as Column;
                defaultColumnHash.Add(tmpColumn.OriginalDisplayName, tmpColumn);
                columnUsedHash.Add(tmpColumn.OriginalDisplayName, false);
            }

            // Add the used column list to list
            List<Column> settingColumnList = null;
            if (defaultColumnHash.Count > 0)
            {
                XmlNode xnColumnList = node.SelectSingleNode(XMLElementColumns);
                if (xnColumnList != null)
                {
                    settingColumnList = new System.Collections.Generic.List<Column>();
                    List<string> existDisplayNames = new List<string>();
                    foreach (XmlNode columnNode in xnColumnList)
                    {
                        if (columnNode != null)
                        {
                            XmlNode attNode = columnNode.Attributes.GetNamedItem(XMLAttributeOriginalName);
                            // The saved attribute holds ColumnName. It is localized and then
                            // matched against the OriginalDisplayName keys, and a saved column
                            // with no matching key is skipped entirely.
                            Column tmpColumn = defaultColumnHash[StringUtil.GetLocalizationString(attNode.Value)] as Column;

                            if (tmpColumn != null)
                            {
                                XmlNode columnChildNodeData = null;
                                if (columnNode != null)
                                {
                                    columnChildNodeData = columnNode.SelectSingleNode(XMLElementDisplayName);
                                    if (columnChildNodeData != null)
                                    {
                                        string settingDisplayName = columnChildNodeData.InnerText.Trim();
                                        if (settingDisplayName.Length > 0)
                                        {
                                            // Display names must be unique among the columns
                                            // loaded so far. For example, if two saved columns
                                            // both use the name "Time", the first takes it and the
                                            // second keeps its default name, with a warning
                                            // logged.
                                            bool isExisted = existDisplayNames.Count > 0
                                                                 ? existDisplayNames.Contains(settingDisplayName)
                                                                 : false;
                                            if (!isExisted)
                                            {
                                                tmpColumn.DisplayName = settingDisplayName;
                                                existDisplayNames.Add(tmpColumn.DisplayName);
                                            }
                                            else
                                            {
                                                MessageUtil.LogWarningMessage(StringUtil.GetErrorMessage("ColumnDetails_DisplayName", settingDisplayName));
                                            }
                                        }
                                    }

                                    columnChildNodeData = columnNode.SelectSingleNode(XMLElementIsVisible);
                                    if (columnChildNodeData != null)
                                    {
                                        bool isVisible = true;
                                        // A value that does not parse as a bool leaves the
                                        // column's visibility unchanged.
                                        if (bool.TryParse(columnChildNodeData.InnerText, out isVisible))
                                        {
                                            tmpColumn.IsVisible = isVisible;
                                        }
                                    }

                                    columnChildNodeData = columnNode.SelectSingleNode(XMLElementWidth);
                                    if (columnChildNodeData != null)
                                    {
                                        int width = 100;
                                        // A width that does not parse as an int leaves the
                                        // column's width unchanged.
                                        if (int.TryParse(columnChildNodeData.InnerText, out width))
                                        {
                                            tmpColumn.Width = width;
                                        }
                                    }
                                }

                                settingColumnList.Add(tmpColumn);
                                // Marks the column as placed so the fill-in pass below does not
                                // add it a second time.
                                columnUsedHash[tmpColumn.OriginalDisplayName] = true;
                            }
                        }
                    }
                }

                if (settingColumnList == null)
                {
                    return null;
                }

                // Add not used manually to settingColumnList
                foreach (string key in columnUsedHash.Keys)
                {
                    if (!((bool)columnUsedHash[key]) && 
                        string.Compare(key, "AlarmID", true, System.Globalization.CultureInfo.CurrentCulture) != 0)
                    {
                        settingColumnList.Add(defaultColumnHash[key] as Column);
                    }
                }

                // AlarmID should be at the end of list
                if (settingColumnList.Count > 0)
                {
                    // AlarmID is appended whenever at least one column was collected, which keeps
                    // it as the final entry.
                    settingColumnList.Add((defaultColumnHash["AlarmID"]) as Column);
                }
            }

            return settingColumnList;
        }
        #endregion Save Load XML ColumnsList
    }
}
