/*
 * Part of a COM-visible WinForms user control for picking tags: it builds the control, declares
 * its state, and tears it down. The constructor first loads the shared localizer and the designer
 * components. It then names the list columns, loads column settings, applies theming, and shares
 * one image list among the tree, list and tabs. It also tags each tab page with a filter type,
 * resets filter and drag state, lays out the server tree for the current splitter orientation,
 * hooks visibility events and patches the message pump, then restores saved options last. Dispose,
 * which COM clients reach through COMDispose, clears events, unhooks handlers, stops timers,
 * disposes child controls depth-first and logs any failure as a warning.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using ElleLix.Diagnostics;//Accessing the ElleLix Logger methods to log warring and error message
using ElleLix.HistClient.Util;
using ElleLix.HistClient.Util.UI;
using ElleLix.HistClient.Util.ObjectSafety;
using ElleLix.HistClient.Database;
using ElleLix.HistClient.UI;

namespace ElleLix.HistClient.UI
{
    [Guid("CA3D2C19-4299-4ce0-8441-7CFEE6FB4925")]
    [ProgId("ElleLix.HistClient.UI.aaTagPicker")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(ITagPickerEvents))]
    [ComVisible(true)]
    [PermissionSet(SecurityAction.Demand, Name = "Execution")]
    [ToolboxBitmap(typeof(aaTagPicker), "Images.aaHistClientTagPicker.bmp")]
    public partial class aaTagPicker : UserControl, ITagPickerInterface, ISupportsEdit, ICOMDisposable, IObjectSafety
    {
        #region Properties

        /// <summary>
        /// Static, so one localizer is shared by every instance, and each constructor call replaces
        /// it with the result of the same resource lookup.
        /// </summary>
        public static aaLocalizer Localizer
        {
            get;
            set;
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Chains to the bool constructor with InTouch history disabled, so the whole setup runs
        /// there first and this body then fetches the localizer a second time.
        /// </summary>
        [SecurityPermission(SecurityAction.Assert, ControlThread = true)]
        public aaTagPicker() : this(false)
        {
            Localizer = aaLocalizer.GetLocalizer("ElleLix.HistClient.UI.TagPickerLocalization");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="aaTagPicker"/> class.
        /// </summary>
        /// <param name="enableInTouchHistory"></param>
        [SecurityPermission(SecurityAction.Assert, ControlThread = true)]
        public aaTagPicker(bool enableInTouchHistory)
        {
            Localizer = aaLocalizer.GetLocalizer("ElleLix.HistClient.UI.TagPickerLocalization");
            // The flag is stored before InitializeComponent and the rest of the setup, so any code
            // reached from them already sees the requested mode.
            m_enableInTouchHistory = enableInTouchHistory;

            //
            // Required for Windows Form Designer support
            //
            Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
            // The UI culture was set to the current culture on the line above, so resources that
            // InitializeComponent loads are resolved for that culture.
            InitializeComponent();

            // Each column gets a fixed Name before LoadColumnSettings runs, so those names are
            // already in place when the saved settings are applied.
            lvTagsColumnName.Name = "TagName";
            lvTagsColumnIOAddress.Name = "IOAddress";
            lvTagsColumnDescription.Name = "Description";
            lvTagsColumnSourceTag.Name = "SourceTag";
            lvTagsColumnSourceServer.Name = "SourceServer";

            LoadColumnSettings();

            // With theming off, the tab control is set back to the system-drawn Normal mode.
            if (aaThemeUtilities.ThemeEnabled == false)
            {
                tabControlTags.DrawMode = TabDrawMode.Normal;
            }

            // Lets the control accept a BackColor whose alpha is below 255; without this style,
            // WinForms rejects a transparent back color.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            // Theme colors are applied after the transparency style is enabled, since a
            // translucent color set earlier would not be accepted.
            SetThemeColors();

            // A single ImageList instance is assigned to the tree, the list's small images and the
            // tab control, so the same image indexes mean the same icons in all three; the same
            // resource name is passed for both arguments.
            tvServers.ImageList = lvTags.SmallImageList = tabControlTags.ImageList = aaUtilities.GetImageList("ElleLix.HistClient.UI.Images.tagPickerList.bmp", "ElleLix.HistClient.UI.Images.tagPickerList.bmp");
            ((Bitmap)lblCloseFilterPane.Image).MakeTransparent(Color.Magenta);
            ((Bitmap)lblCloseTreeView.Image).MakeTransparent(Color.Magenta);

            //
            // This txtServer make up for cboServers when the selector is used in the iconized/maximized state.
            // See the aaTagPicker_VisibleChanged event
            //
            txtServer.Location = cboServers.Location;
            // The text box takes the combo box's exact location, size and anchor, so either one
            // can be shown in the same spot and keep resizing the same way.
            txtServer.Size = cboServers.Size;
            txtServer.Anchor = cboServers.Anchor;

            // Each tab page carries its filter type in Tag. Both summary pages get SummaryTags, so
            // Tag alone cannot tell the analog summary page from the state summary page.
            tabAllTagsPage.Tag = aaFilterTagType.AllTags;
            tabAnalogTagsPage.Tag = aaFilterTagType.AnalogTags;
            tabDiscreteTagsPage.Tag = aaFilterTagType.DiscreteTags;
            tabStringTagsPage.Tag = aaFilterTagType.StringTags;
            tabComplexTagsPage.Tag = aaFilterTagType.ComplexTags;
            tabEventTagsPage.Tag = aaFilterTagType.EventTags;
            tabAnalogSummaryTagsPage.Tag = aaFilterTagType.SummaryTags;
            tabStateSummaryTagsPage.Tag = aaFilterTagType.SummaryTags;

            //
            // Initialize the filters
            //
            m_nameFilter = "";
            m_descriptionFilter = "";
            m_addressFilter = "";
            m_exactMatchFilter = false;
            // Sorting starts with no column and no direction, matching the empty text filters and
            // the unchecked exact match set just above.
            m_sortColumnFilter = aaSortColumn.None;
            m_sortDirectionFilter = aaSortDirection.Unsorted;

            // No drag is in progress and no tree node is selected until the user acts.
            m_dragging = false;
            m_selectedNode = null;

            // In horizontal orientation the tree panel's width and height are swapped, and
            // m_treeWidth keeps the value that becomes the new width. For example, a panel 150
            // wide and 500 high becomes 500 wide and 150 high, with m_treeWidth = 500.
            if (SplitterOrientation == aaTagPickerSplitterOrientation.Horizontal)
            {
                m_treeWidth = pnlServersTree.Height;
                pnlServersTree.Height = pnlServersTree.Width;
                pnlServersTree.Width = m_treeWidth;
            }
            else
            {
                // Vertical orientation keeps the designer layout and just records the panel's
                // current width.
                m_treeWidth = pnlServersTree.Width;
            }

            TabsVisibility = -1;
            // Handlers are attached only after layout and state are set, so visibility changes
            // during construction cannot reach half-initialized fields.
            VisibleChanged += new EventHandler(aaTagPicker_VisibleChanged);
            pnlFilter.VisibleChanged += new EventHandler(pnlFilter_VisibleChanged);
            pnlServersTree.VisibleChanged += new EventHandler(pnlServersTree_VisibleChanged);

            // Patching for hangin issue - Handling Paint and EasyMessagePump messages.
            aaHistClientMessagePumpPatcher.EnableMessagePumpPatch(this);

            // Runs last, after controls, filters and handlers exist, so any option it restores
            // replaces the defaults assigned above.
            RestoreOptions();
        }
        #endregion

        /// <summary>
        /// Explicit interface implementation for COM callers; it runs the same Dispose(true) path
        /// as a managed dispose, guarded by the disposed flag.
        /// </summary>
        void ICOMDisposable.COMDispose()
        {
            Dispose(true);
        }

        private int m_reentrancyCount;
        #region Variables

        private const string UseHierNameKey = "UseHierarchicalName";
        private IServersInterface m_servers;
        private string m_nameFilter;
        private string m_descriptionFilter;
        private string m_addressFilter;
        private bool m_exactMatchFilter;
        private aaSortColumn m_sortColumnFilter;
        private aaSortDirection m_sortDirectionFilter;
        private TreeNode m_selectedNode;
        private bool m_dragging;

        // Keep the original width of the treeview - Used to restore when switching orientation
        private int m_treeWidth;

        private bool m_bDisableUserNotifcation;

        // For now, the CSV format is not made public
        // Should the CSV format need to be visible outside aaHistClientTagPicker, create a struct and
        // move the format in the UI namespace
        private static readonly string s_tagPickerDragFormat = "ElleLix.HistClient.UI.aaTagPicker.TagListDragFormat";
        /// <summary>
        /// Separator placed between fields of the comma-separated text carried under the drag
        /// format named above.
        /// </summary>
        private static readonly string s_CSVseparator = ",";

        // When the DropDownList style is set on the tab control, the drop down
        // list appears when the control is first rendered, on the 1st column header
        // In order to bypass this behavior, we must insert a column before any column is added to the tab control
        // That has the effect to add a pseudocolumn with a text header and no display that has the right width
        // and will pass on the focus to the columns after it.

        private int m_startIndex;
        private bool m_bHideTagsCaption;
        private bool m_bHideFilterCaption;
        private bool m_bHideServersCaption;
        private bool m_bFilterVisible;

        // This flag is used to Clear the last backupFilter just before the text filed is about to set to Blank 
        private bool m_FilterCleared;
        // The backup Description for clearing the filter
        private string m_backupDescriptionFilter;
        // The backup Address for clearing the filter
        private string m_backupAddressFilter;
        // The backup Name for clearing the filter
        private string m_backupNameFilter;

        // To fill the Properties tab page.
        private string m_sourceTagname;
        private int m_sourceTagIndex;

        /// <summary>
        /// Both query strings end in "where TagName = ", so a statement is only complete once a tag
        /// name literal is appended after the equals sign.
        /// </summary>
        private static string analogSummaryQuery = "select TagCount=COUNT(TagName) from AnalogSummaryTag where TagName = ";
        private static string tagTypeQuery = "select TagType from Tag where TagName = ";

        private bool m_useHierarchicalName;

        private bool m_bHideCaption;

        private System.Windows.Forms.Timer incrementalSearchTimer;
        /// <summary>
        /// Prefix typed so far for incremental search in the list; it starts empty.
        /// </summary>
        private string m_startsWith = "";
        /// <summary>
        /// Starts at DateTime.MinValue, which is earlier than any real time, so the first keystroke
        /// is measured against no prior search.
        /// </summary>
        private DateTime m_timeAtLastSearch = DateTime.MinValue;
        #endregion

        #region Construction Finalization

        /// <summary>
        /// The servers tree is shown by default.
        /// </summary>
        bool m_bTreeVisible = true;

        private const int CACHESIZE = 5000;
        int m_tabSelectedIndex;
        int m_tagSelectedIndex;
        private bool m_enableInTouchHistory;

        /// <summary>
        /// Two separate pages exist for summary tags, even though both pages' Tag holds the same
        /// SummaryTags filter.
        /// </summary>
        private TabPage tabAnalogSummaryTagsPage;
        private TabPage tabStateSummaryTagsPage;

        private ColumnHeader lvTagsColumnSourceTag;
        private ColumnHeader lvTagsColumnSourceServer;

        private const int AnalogSummaryTagType = 1;
        private const int StateSummaryTagType = 2;
        private bool m_displaySummaryTabs;

        #endregion
        #region Replication Context Menu

        private ContextMenu menuReplication;
        private MenuItem menuItemReplicationSeprator;
        private MenuItem menuItemReplicationFind;
        private MenuItem menuItemReplicationAdd;
        /// <summary>
        /// Same pattern as the queries above: the source tag name is appended after the trailing "=
        /// " to complete the count query.
        /// </summary>
        private string replicationEntityQuery = "select TagCount=Count(1)  from ReplicationTagEntity where SourceTagName = ";
        private ContextMenu m_menuCommonContextAndReplication;
        /// <summary>
        /// The replication entries are offered by default; the two flags below start false, before
        /// any replication submenu is added.
        /// </summary>
        private bool m_showReplicationContextMenu = true;
        private bool m_isFindReplicatedTagsSubMenuAdded;
        private bool m_isAddReplicatedTagSubMenuAdded;
        #endregion

        /// <summary>
        /// Makes Dispose(true) do its cleanup once. A second call skips straight to base.Dispose.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// All cleanup runs inside one try block. If any step throws, the exception is logged as a
        /// warning, disposed stays false, and a later Dispose(true) repeats the cleanup from the
        /// start. base.Dispose is called in every case.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && !disposed)
            {
                try
                {
                    // Unhook the events of the taglist and the buttons to remove dependency circle
                    // unhook own events 
                    OnTagsPicked = null;
                    OnAddReplicatedTag = null;
                    OnLogOnThruRTT = null;
                    OnSelectedTabChanged = null;
                    OnTagsSelected = null;
                    OnServerChanged = null;
                    OnTagNameChanged = null;
                    OnGroupChanged = null;
                    OnFilterChanged = null;
                    // Removing with a new delegate works because delegates compare equal when they
                    // have the same target and method; the same holds for every removal below.
                    Load -= new EventHandler(this.aaTagPicker_Load);
                    VisibleChanged -= new EventHandler(aaTagPicker_VisibleChanged);

                    menuItemCopy.Click -= new EventHandler(menuItemCopy_Click);
                    menuItemPaste.Click -= new EventHandler(menuItemPaste_Click);
                    menuItemDelete.Click -= new EventHandler(menuItemDelete_Click);
                    menuItemSelectAll.Click -= new EventHandler(menuItemSelectAll_Click);
                    menuItemVerticalOrientation.Click -= new System.EventHandler(this.menuItemVerticalOrientation_Click);
                    menuItemServersPane.Click -= new System.EventHandler(this.menuItemServersPane_Click);
                    menuItemFilterPane.Click -= new System.EventHandler(this.menuItemFilterPane_Click);
                    menuItemUseHierarchicalName.Click -= new System.EventHandler(this.menuItemUseHierarchicalName_Click);
                    btnClear.Click -= new System.EventHandler(this.btnClear_Click);
                    lblCloseFilterPane.Click -= new System.EventHandler(this.lblCloseFilterPane_Click);
                    chkExactMatch.CheckedChanged -= new System.EventHandler(this.FilterChanged);
                    txtIOAddress.TextChanged -= new System.EventHandler(this.FilterChanged);
                    txtIOAddress.KeyPress -= new System.Windows.Forms.KeyPressEventHandler(this.txtFilters_KeyPress);
                    txtDescription.TextChanged -= new System.EventHandler(this.FilterChanged);
                    txtDescription.KeyPress -= new System.Windows.Forms.KeyPressEventHandler(this.txtFilters_KeyPress);
                    txtTagname.TextChanged -= new System.EventHandler(this.FilterChanged);
                    txtTagname.KeyPress -= new System.Windows.Forms.KeyPressEventHandler(this.txtFilters_KeyPress);
                    btnApply.Click -= new System.EventHandler(this.btnApply_Click);
                    cboServers.SelectedIndexChanged -= new System.EventHandler(this.cboServers_SelectedIndexChanged);
                    
                    tabControlTags.SelectedIndexChanged -= new System.EventHandler(this.tabControlTags_SelectedIndexChanged);
                    lblCloseTreeView.Click -= new System.EventHandler(this.lblCloseServersTree_Click);

                    mnuServerDetails.Click -= new System.EventHandler(this.mnuServerDetails_Click);
                    mnuLogOn.Click -= new System.EventHandler(this.mnuLogOn_Click);

                    mnuNewGroup.Click -= new System.EventHandler(this.mnuNewGroup_Click);
                    mnuRenameGroup.Click -= new System.EventHandler(this.mnuRenameGroup_Click);

                    // Each timer is disabled before it is disposed and set to null, so no Tick
                    // fires into a control whose children are being disposed.
                    if (null != hoverTimer) 
                    {
                        hoverTimer.Enabled = false;
                        hoverTimer.Dispose();
                        hoverTimer = null;
                    }

                    if (null != selectionTimer)
                    {
                        selectionTimer.Enabled = false;
                        selectionTimer.Dispose();
                        selectionTimer = null;
                    }

                    if (null != incrementalSearchTimer)
                    {
                        incrementalSearchTimer.Enabled = false;
                        // This timer's Tick handler is detached explicitly before disposal, unlike
                        // the two timers above.
                        incrementalSearchTimer.Tick -= new EventHandler(incrementalSearchTimer_Tick);
                        incrementalSearchTimer.Dispose();
                        incrementalSearchTimer = null;
                    }
                    //
                    // Servers Treeview
                    //
                    if (null != tvServers)
                    {
                        // Drop is turned off and every tree handler is removed before the tree is
                        // disposed, so no drag or key event reaches the control during teardown.
                        tvServers.AllowDrop = false;
                        tvServers.DragLeave -= new System.EventHandler(this.tvServers_DragLeave);
                        tvServers.AfterLabelEdit -= new System.Windows.Forms.NodeLabelEditEventHandler(this.tvServers_AfterLabelEdit);
                        tvServers.BeforeExpand -= new System.Windows.Forms.TreeViewCancelEventHandler(this.tvServers_BeforeExpand);
                        tvServers.BeforeCollapse -= new System.Windows.Forms.TreeViewCancelEventHandler(this.tvServers_BeforeCollapse);
                        tvServers.MouseUp -= new System.Windows.Forms.MouseEventHandler(this.tvServers_MouseUp);
                        tvServers.DragDrop -= new System.Windows.Forms.DragEventHandler(this.tvServers_DragDrop);
                        tvServers.AfterSelect -= new System.Windows.Forms.TreeViewEventHandler(this.tvServers_AfterSelect);
                        tvServers.DragEnter -= new System.Windows.Forms.DragEventHandler(this.tvServers_DragEnter);
                        tvServers.KeyUp -= new System.Windows.Forms.KeyEventHandler(this.tvServers_KeyUp);
                        tvServers.BeforeLabelEdit -= new System.Windows.Forms.NodeLabelEditEventHandler(this.tvServers_BeforeLabelEdit);
                        tvServers.KeyDown -= new System.Windows.Forms.KeyEventHandler(this.tvServers_KeyDown);
                        tvServers.ItemDrag -= new System.Windows.Forms.ItemDragEventHandler(this.tvServers_ItemDrag);
                        tvServers.DragOver -= new System.Windows.Forms.DragEventHandler(this.tvServers_DragOver);
                        tvServers.Dispose();
                        tvServers = null;
                    }
                    //
                    // list view
                    //
                    if (null != lvTags)
                    {
                        // Besides the standard events, the custom owner-data events that supply
                        // item text, images, cache hints, find results and drag items are detached
                        // before disposal.
                        lvTags.QueryFindItem -= new QueryFindItemDelegate(lvTags_QueryFindItem);
                        lvTags.ItemDrag -= new System.Windows.Forms.ItemDragEventHandler(this.lvTags_ItemDrag);
                        lvTags.MouseUp -= new System.Windows.Forms.MouseEventHandler(this.lvTags_MouseUp);
                        lvTags.QueryItemImage -= new ElleLix.HistClient.Util.UI.QueryItemImageHandler(this.lvTags_QueryItemImage);
                        lvTags.QueryItemText -= new ElleLix.HistClient.Util.UI.QueryItemTextHandler(this.lvTags_OnQueryItemText);
                        lvTags.ColumnClick -= new System.Windows.Forms.ColumnClickEventHandler(this.lvTags_ColumnClick);
                        lvTags.QueryCacheHint -= new ElleLix.HistClient.Util.UI.QueryCacheHintHandler(this.lvTags_QueryCacheHint);
                        lvTags.SelectedIndexChanged -= new System.EventHandler(this.lvTags_SelectedIndexChanged);
                        lvTags.DoubleClick -= new System.EventHandler(this.OnDoubleClicked);
                        lvTags.KeyUp -= new System.Windows.Forms.KeyEventHandler(this.lvTags_KeyUp);
                        lvTags.QueryDragItems -= new QueryDragItemsHandler(lvTags_QueryDragItems);
                        lvTags.Dispose();
                        lvTags = null;
                    }
                    //
                    // Servers 
                    //
                    if (null != Servers)
                    {
                        // Clears the server collection through the Servers property rather than
                        // the m_servers field, so the property setter runs.
                        Servers = null;
                    }
                    //
                    // Tabs
                    //
                    if (null != tabControlTags)
                    {
                        tabControlTags.SelectedIndexChanged -= new System.EventHandler(this.tabControlTags_SelectedIndexChanged);
                        tabControlTags.Dispose();
                        tabControlTags = null;
                    }
                    //
                    // Replication Context Menu
                    //
                    if (null != menuItemReplicationFind)
                    {
                        menuItemReplicationFind.Select -= new EventHandler(menuItemReplicationFind_Select);
                        menuItemReplicationFind.Click -= new EventHandler(menuItemReplicationFind_Click);
                        // The replication menu items have their Select and Click handlers removed
                        // before they are disposed.
                        menuItemReplicationFind.Dispose();
                    }
                    if (null != menuItemReplicationAdd)
                    {
                        menuItemReplicationAdd.Select -= new EventHandler(menuItemReplicationAdd_Select);
                        menuItemReplicationAdd.Click -= new EventHandler(menuItemReplicationAdd_Click);
                        menuItemReplicationAdd.Dispose();
                    }
                    if (null != m_menuCommonContextAndReplication)
                    {
                        m_menuCommonContextAndReplication.Dispose();
                    }
                    if (null != commonContextMenu)
                    {
                        // The Popup handler on the common context menu is detached before the menu
                        // is disposed.
                        commonContextMenu.Popup -= new EventHandler(commonContextMenu_Popup);
                        commonContextMenu.Dispose();
                    }

                    // Whatever child controls remain after the explicit disposals above are
                    // disposed depth-first by DisposeControls.
                    DisposeControls(Controls);

                    // Disposes the components the designer placed in this container, such as the
                    // tooltip and timers.
                    if (components != null)
                        components.Dispose();

                    // Reached only when every step above succeeds, which is what makes the cleanup
                    // a one-time action.
                    disposed = true;
                }
                catch (Exception ex)
                {
                    Logger.LogWarning(ex.ToString());
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Always works on index 0 and relies on Control.Dispose removing a control from its
        /// parent's collection, which shrinks the collection and ends the loop. A control with
        /// children is not disposed on the first visit; its children are disposed, and on the next
        /// pass the now-empty control is disposed. Example: a panel with two buttons takes two
        /// passes. The first disposes both buttons through recursion, and the second disposes the
        /// empty panel.
        /// </summary>
        void DisposeControls(Control.ControlCollection controls)
        {
            while (controls.Count > 0)
            {
                if (controls[0].Controls.Count > 0)
                {
                    DisposeControls(controls[0].Controls);
                }
                else
                {
                    Control c = controls[0];
                    c.Dispose();
                    // Only clears the local variable; the disposed control has already left the
                    // collection through Dispose.
                    c = null;
                }
            }
        }

        /// <summary>
        /// Enabling or disabling controls waits until Load, when the designer setup and restored
        /// options are both in place.
        /// </summary>
        private void aaTagPicker_Load(object sender, System.EventArgs e)
        {
            EnableDisableControls();
        }

        #region Component Designer generated code
        private System.Windows.Forms.Panel pnlFilter;
        private System.Windows.Forms.ComboBox cboServers;
        private System.Windows.Forms.Label lblServer;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.CheckBox chkExactMatch;
        private System.Windows.Forms.RichTextBox txtIOAddress;
        private System.Windows.Forms.RichTextBox txtDescription;
        private System.Windows.Forms.RichTextBox txtTagname;
        private System.Windows.Forms.Label lblIOAddress;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.Panel pnlSelector;
        private System.Windows.Forms.Splitter treeListSplitter;
        private System.Windows.Forms.TabControl tabControlTags;
        private System.Windows.Forms.TabPage tabAllTagsPage;
        /// <summary>
        /// Owner-data list view: item text, images, cache hints and drag items come from the
        /// handlers that Dispose later detaches, not from stored items.
        /// </summary>
        private aaOwnerDataListView lvTags;
        private System.Windows.Forms.TabPage tabAnalogTagsPage;
        private System.Windows.Forms.TabPage tabDiscreteTagsPage;
        private System.Windows.Forms.TabPage tabStringTagsPage;
        private System.Windows.Forms.TabPage tabEventTagsPage;
        private System.Windows.Forms.TabPage tabComplexTagsPage;
        private System.Windows.Forms.Panel pnlServersTree;
        private System.Windows.Forms.TreeView tvServers;
        private aaThemedPanel pnlServersTreeHeader;
        private System.Windows.Forms.Label lblServersTreeHeader;
        private System.Windows.Forms.ColumnHeader lvTagsColumnName;
        private System.Windows.Forms.ColumnHeader lvTagsColumnDescription;
        private System.Windows.Forms.ColumnHeader lvTagsColumnIOAddress;
        private System.Windows.Forms.ToolTip toolTip;
        /// <summary>
        /// Stands in for cboServers in the same position when the control is iconized or maximized.
        /// </summary>
        private System.Windows.Forms.TextBox txtServer;
        private System.Windows.Forms.ContextMenu mnuTvServers;
        private System.Windows.Forms.MenuItem mnuNewGroup;
        private System.Windows.Forms.MenuItem mnuRenameGroup;
        /// <summary>
        /// One of three timers that Dispose stops and releases, along with selectionTimer and
        /// incrementalSearchTimer.
        /// </summary>
        private System.Windows.Forms.Timer hoverTimer;
        private System.Windows.Forms.Splitter splitterHorizontal;
        private System.Windows.Forms.Label lblCloseTreeView;
        private System.Windows.Forms.MenuItem menuItemVerticalOrientation;
        private System.Windows.Forms.MenuItem menuItemOrientationSeparator;

        private System.Windows.Forms.MenuItem menuItemServersPane;
        private System.Windows.Forms.MenuItem menuItemFilterPane;
        private System.Windows.Forms.MenuItem menuItemUseHierarchicalName;
        private System.Windows.Forms.ContextMenu commonContextMenu;
        private aaThemedPanel pnlFilterHeader;
        private System.Windows.Forms.Label lblFilterPaneHeader;
        private System.Windows.Forms.Label lblCloseFilterPane;
        private System.Windows.Forms.Panel pnlTagListTabControl;
        private aaThemedPanel pnlTagsHeader;
        private System.Windows.Forms.Label lblTagsHeader;
        private aaTabControlExtender tabControlExtender;
        private Button btnClear;
        private MenuItem menuItemCopy;
        private MenuItem menuItemPaste;
        private MenuItem menuItem3;
        private MenuItem menuItemDelete;
        private MenuItem menuItemSelectAll;
        private MenuItem menuItem1;
        private MenuItem menuItem2;
        private MenuItem menuItemSeperator;
        private aaThemedPanel pnlTagPickerLabel;
        private System.Windows.Forms.Label lblTagPicker;
        private System.Windows.Forms.Timer selectionTimer;
        private MenuItem mnus1;
        private MenuItem mnuServerDetails;
        private MenuItem mnuLogOn;

        #endregion

        /// <summary>
        /// Display positions of the two source columns; both start at -1 before any value is
        /// stored.
        /// </summary>
        private int lvTagsColumnSourceTagDisplayIndex = -1;
        private int lvTagsColumnSourceServerDisplayIndex = -1;

        /// <summary>
        /// Field initializers run before the bool constructor's body, so this path is already set
        /// when the constructor calls LoadColumnSettings.
        /// </summary>
        string columnsSettingFilePath = aaXmlTools.ApplicationDataPath("TagPicker", "TagPickerColumnSettings.config");

        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        private string m_persistenceFileName = string.Empty;
    }
}
