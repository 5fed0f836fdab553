using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using ElleLix.Diagnostics;
using ElleLix.HistClient.Util;
using ElleLix.HistClient.Util.UI;
using ElleLix.HistClient.Database;

namespace ElleLix.HistClient.UI
{
    /// <summary>
    /// The tag picker's layout, handlers, properties and events: a servers tree (servers and their tag
    /// groups), a tag list with one tab per tag type over the selected group (a virtual list read through
    /// aaRequest), and a filter pane (name, description, exact match).
    /// </summary>
    public partial class aaTagPicker
    {
        public delegate void LogOnThruRTTDelegate(IServerInterface server);

        public event EventHandler OnTagsPicked;
        public event EventHandler OnTagsSelected;
        public event EventHandler OnServerChanged;
        public event EventHandler OnTagNameChanged;
        public event EventHandler OnGroupChanged;
        public event EventHandler OnFilterChanged;
        public event EventHandler OnSelectedTabChanged;
        public event EventHandler OnAddReplicatedTag;
        /// <summary>A host that logs its servers on itself (the trend) does it here; else the picker logs on.</summary>
        public event LogOnThruRTTDelegate OnLogOnThruRTT;

        private aaRequest m_request;
        private IServerInterface m_currentServer;
        private int m_tabsVisibility = -1;
        private aaTagPickerSplitterOrientation m_orientation = aaTagPickerSplitterOrientation.Vertical;

        #region Properties

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public aaServers Servers
        {
            get { return m_servers as aaServers; }
            set
            {
                m_servers = value;
                // On Dispose the tree is gone before the list is dropped.
                if (tvServers != null)
                    FillServers();
            }
        }

        /// <summary>The server of the selected tree node; setting it selects the server's node.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IServerInterface CurrentServer
        {
            get { return m_currentServer; }
            set
            {
                if (value == null || tvServers == null)
                {
                    m_currentServer = value;
                    return;
                }
                foreach (TreeNode node in tvServers.Nodes)
                    if (node.Tag == value)
                        tvServers.SelectedNode = node;
            }
        }

        public int TreeWidth
        {
            get { return m_treeWidth; }
            set
            {
                m_treeWidth = value;
                if (m_orientation == aaTagPickerSplitterOrientation.Vertical)
                    pnlServersTree.Width = value;
                else
                    pnlServersTree.Height = value;
            }
        }

        public bool TreeVisible
        {
            get { return m_bTreeVisible; }
            set
            {
                m_bTreeVisible = value;
                pnlServersTree.Visible = treeListSplitter.Visible = value;
            }
        }

        public bool FilterVisible
        {
            get { return m_bFilterVisible; }
            set
            {
                m_bFilterVisible = value;
                pnlFilter.Visible = splitterHorizontal.Visible = value;
            }
        }

        public bool SingleSelectMode
        {
            get { return !lvTags.MultiSelect; }
            set { lvTags.MultiSelect = !value; }
        }

        public aaTagPickerSplitterOrientation SplitterOrientation
        {
            get { return m_orientation; }
            set
            {
                if (m_orientation == value)
                    return;
                m_orientation = value;
                DockStyle dock = value == aaTagPickerSplitterOrientation.Vertical ? DockStyle.Left : DockStyle.Top;
                pnlServersTree.Dock = treeListSplitter.Dock = dock;
                TreeWidth = m_treeWidth;
                menuItemVerticalOrientation.Checked = value == aaTagPickerSplitterOrientation.Vertical;
            }
        }

        /// <summary>Bit n shows the n-th tab (All, Analog, Discrete, String, Complex, Event, analog and state summary); -1 all.</summary>
        public int TabsVisibility
        {
            get { return m_tabsVisibility; }
            set
            {
                m_tabsVisibility = value;
                tabControlExtender.SetVisiblePages(value);
            }
        }

        public bool HideCaption
        {
            get { return m_bHideCaption; }
            set { m_bHideCaption = value; pnlTagPickerLabel.Visible = !value; }
        }

        public bool HideFilterCaption
        {
            get { return m_bHideFilterCaption; }
            set { m_bHideFilterCaption = value; pnlFilterHeader.Visible = !value; }
        }

        public bool HideServersCaption
        {
            get { return m_bHideServersCaption; }
            set { m_bHideServersCaption = value; pnlServersTreeHeader.Visible = !value; }
        }

        public bool HideTagsCaption
        {
            get { return m_bHideTagsCaption; }
            set { m_bHideTagsCaption = value; pnlTagsHeader.Visible = !value; }
        }

        public string TagNameFilter
        {
            get { return m_nameFilter; }
            set { m_nameFilter = txtTagname.Text = value ?? string.Empty; }
        }

        public string DescriptionFilter
        {
            get { return m_descriptionFilter; }
            set { m_descriptionFilter = txtDescription.Text = value ?? string.Empty; }
        }

        public string IOAddressFilter
        {
            get { return m_addressFilter; }
            set { m_addressFilter = txtIOAddress.Text = value ?? string.Empty; }
        }

        public bool ExactMatchFilter
        {
            get { return m_exactMatchFilter; }
            set { m_exactMatchFilter = chkExactMatch.Checked = value; }
        }

        /// <summary>The selected node's path, "server\group\…"; setting it selects that node when it is shown.</summary>
        public string SelectedPath
        {
            get { return tvServers.SelectedNode == null ? string.Empty : tvServers.SelectedNode.FullPath; }
            set
            {
                if (string.IsNullOrEmpty(value))
                    return;
                TreeNodeCollection nodes = tvServers.Nodes;
                TreeNode found = null;
                foreach (string part in value.Split('\\'))
                {
                    found = null;
                    foreach (TreeNode node in nodes)
                        if (string.Equals(node.Text, part, StringComparison.OrdinalIgnoreCase))
                            found = node;
                    if (found == null)
                        return;
                    found.Expand();
                    nodes = found.Nodes;
                }
                tvServers.SelectedNode = found;
            }
        }

        #endregion

        #region Public methods

        /// <summary>The index-th selected tag, or null.</summary>
        public aaTag SelectedTag(int index)
        {
            if (m_request == null || index < 0 || index >= lvTags.SelectedIndices.Count)
                return null;
            return m_request.GetTag(lvTags.SelectedIndices[index]);
        }

        /// <summary>The list's context menu: the common commands and, when shown, the replication commands.</summary>
        public ContextMenu GetCommonContextMenu()
        {
            if (m_menuCommonContextAndReplication == null)
            {
                m_menuCommonContextAndReplication = commonContextMenu;
                if (m_showReplicationContextMenu)
                {
                    if (!m_isFindReplicatedTagsSubMenuAdded)
                    {
                        commonContextMenu.MenuItems.Add(menuItemReplicationSeprator);
                        commonContextMenu.MenuItems.Add(menuItemReplicationFind);
                        m_isFindReplicatedTagsSubMenuAdded = true;
                    }
                    if (!m_isAddReplicatedTagSubMenuAdded)
                    {
                        commonContextMenu.MenuItems.Add(menuItemReplicationAdd);
                        m_isAddReplicatedTagSubMenuAdded = true;
                    }
                }
                lvTags.ContextMenu = m_menuCommonContextAndReplication;
            }
            return m_menuCommonContextAndReplication;
        }

        /// <summary>Drops the host's handlers of the picker's events.</summary>
        public void UnsubscribeEvents()
        {
            OnTagsPicked = null;
            OnTagsSelected = null;
            OnServerChanged = null;
            OnTagNameChanged = null;
            OnGroupChanged = null;
            OnFilterChanged = null;
            OnSelectedTabChanged = null;
            OnLogOnThruRTT = null;
            OnAddReplicatedTag = null;
        }

        public void Copy()
        {
            object data = DragData(SelectedIndices());
            if (data != null)
                Clipboard.SetDataObject(data, true);
        }

        /// <summary>The groups here have no call that adds or removes tags: paste and delete have nothing to do.</summary>
        public void Paste()
        {
        }

        public void Delete()
        {
        }

        public void SelectAll()
        {
            if (SingleSelectMode)
                return;
            for (int i = 0; i < lvTags.VirtualListSize; i++)
                lvTags.SelectedIndices.Add(i);
        }

        int ElleLix.HistClient.Util.ObjectSafety.IObjectSafety.GetInterfaceSafetyOptions(ref Guid riid, out int pdwSupportedOptions, out int pdwEnabledOptions)
        {
            // Safe for scripting (1) and for initialization from data (2).
            pdwSupportedOptions = pdwEnabledOptions = 3;
            return 0;
        }

        int ElleLix.HistClient.Util.ObjectSafety.IObjectSafety.SetInterfaceSafetyOptions(ref Guid riid, int dwOptionSetMask, int dwEnabledOptions)
        {
            return 0;
        }

        #endregion

        #region Servers tree

        private void FillServers()
        {
            tvServers.Nodes.Clear();
            cboServers.Items.Clear();
            aaServers servers = Servers;
            if (servers != null)
            {
                foreach (IServerInterface server in servers.Items)
                {
                    TreeNode node = new TreeNode(server.Name);
                    node.Tag = server;
                    node.Nodes.Add(new TreeNode());
                    tvServers.Nodes.Add(node);
                    cboServers.Items.Add(server.Name);
                }
            }
            EnableDisableControls();
        }

        private static IServerInterface ServerOf(TreeNode node)
        {
            IGroup group = node == null ? null : node.Tag as IGroup;
            return group == null ? null : group.GetServer();
        }

        /// <summary>Logs the server on (through the host when it asks to do it); false when it stays logged off.</summary>
        private bool LogOn(IServerInterface server)
        {
            if (server.LoggedOn)
                return true;
            if (OnLogOnThruRTT != null)
                OnLogOnThruRTT(server);
            else
            {
                string message;
                if (!server.LogOn(out message) && !m_bDisableUserNotifcation)
                    aaSandBox.MessageBox(this, message, Localizer.Format("aaTagPicker_CouldNotConnect", server.Name), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            return server.LoggedOn;
        }

        private void FillGroups(TreeNode node)
        {
            node.Nodes.Clear();
            foreach (IGroup group in ((IGroup)node.Tag).GetGroups())
            {
                TreeNode child = new TreeNode(group.Name);
                child.Tag = group;
                child.Nodes.Add(new TreeNode());
                node.Nodes.Add(child);
            }
        }

        private void tvServers_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            if (e.Node.Nodes.Count == 1 && e.Node.Nodes[0].Tag == null)
            {
                if (!LogOn(ServerOf(e.Node)))
                {
                    e.Cancel = true;
                    return;
                }
                FillGroups(e.Node);
            }
        }

        private void tvServers_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
        }

        private void tvServers_AfterSelect(object sender, TreeViewEventArgs e)
        {
            m_selectedNode = e.Node;
            IServerInterface server = ServerOf(e.Node);
            bool serverChanged = server != m_currentServer;
            m_currentServer = server;
            if (server != null)
            {
                cboServers.SelectedIndex = cboServers.Items.IndexOf(server.Name);
                txtServer.Text = server.Name;
                LogOn(server);
                RefreshTagList();
            }
            EnableDisableControls();
            if (serverChanged && OnServerChanged != null)
                OnServerChanged(this, EventArgs.Empty);
            if (OnGroupChanged != null)
                OnGroupChanged(this, EventArgs.Empty);
        }

        private void cboServers_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cboServers.SelectedIndex >= 0 && (m_currentServer == null || m_currentServer.Name != (string)cboServers.SelectedItem))
                tvServers.SelectedNode = tvServers.Nodes[cboServers.SelectedIndex];
        }

        private void tvServers_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;
            TreeNode node = tvServers.GetNodeAt(e.X, e.Y);
            if (node != null)
                tvServers.SelectedNode = node;
            IGroup group = node == null ? null : node.Tag as IGroup;
            mnuNewGroup.Enabled = group != null && group.GroupAdditionAllowed;
            mnuRenameGroup.Enabled = group != null && group.RenamingAllowed;
            mnuServerDetails.Enabled = mnuLogOn.Enabled = group != null;
            mnuTvServers.Show(tvServers, new Point(e.X, e.Y));
        }

        private void tvServers_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F2 && tvServers.SelectedNode != null)
                tvServers.SelectedNode.BeginEdit();
        }

        /// <summary>F5 reads the selected node's groups and tags again.</summary>
        private void tvServers_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F5 && tvServers.SelectedNode != null && ServerOf(tvServers.SelectedNode).LoggedOn)
            {
                FillGroups(tvServers.SelectedNode);
                RefreshTagList();
            }
        }

        private void tvServers_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            IGroup group = e.Node.Tag as IGroup;
            e.CancelEdit = group == null || !group.RenamingAllowed;
        }

        /// <summary>A group has no call that renames it: the new label is not kept.</summary>
        private void tvServers_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            e.CancelEdit = true;
        }

        private void tvServers_ItemDrag(object sender, ItemDragEventArgs e)
        {
        }

        /// <summary>Tags dropped on a group would be added to it; no group here takes tags.</summary>
        private void tvServers_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.None;
        }

        private void tvServers_DragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.None;
        }

        private void tvServers_DragDrop(object sender, DragEventArgs e)
        {
        }

        private void tvServers_DragLeave(object sender, EventArgs e)
        {
        }

        private void mnuNewGroup_Click(object sender, EventArgs e)
        {
        }

        private void mnuRenameGroup_Click(object sender, EventArgs e)
        {
            if (tvServers.SelectedNode != null)
                tvServers.SelectedNode.BeginEdit();
        }

        /// <summary>The server's connection settings in the connection dialog; OK keeps them and logs on again.</summary>
        private void mnuServerDetails_Click(object sender, EventArgs e)
        {
            IServerInterface server = ServerOf(tvServers.SelectedNode);
            if (server == null)
                return;
            using (aaServerConnectionForm form = new aaServerConnectionForm(false))
            {
                form.Server = server;
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    form.ServerConnectionControl.CopyTo(server);
                    server.LogOff();
                    if (Servers != null)
                        Servers.Update(server);
                }
            }
        }

        private void mnuLogOn_Click(object sender, EventArgs e)
        {
            IServerInterface server = ServerOf(tvServers.SelectedNode);
            if (server != null && LogOn(server))
                tvServers.SelectedNode.Expand();
        }

        #endregion

        #region Tag list

        private aaFilter CurrentFilter()
        {
            aaFilter filter = new aaFilter();
            filter.Name = m_nameFilter;
            filter.Description = m_descriptionFilter;
            filter.ExactMatch = m_exactMatchFilter;
            filter.Direction = m_sortDirectionFilter;
            filter.UseHierarchicalName = m_useHierarchicalName;
            TabPage tab = tabControlTags.SelectedTab;
            filter.TagType = tab == null ? aaFilterTagType.AllTags : (aaFilterTagType)tab.Tag;
            if (tab == tabAnalogSummaryTagsPage)
                filter.SummaryTagType = AnalogSummaryTagType;
            else if (tab == tabStateSummaryTagsPage)
                filter.SummaryTagType = StateSummaryTagType;
            return filter;
        }

        /// <summary>The selected group's tags of the selected tab's type that pass the filter.</summary>
        private void RefreshTagList()
        {
            if (m_request != null)
                m_request.Close();
            m_request = null;
            lvTags.SelectedIndices.Clear();
            int count = 0;
            IGroup group = m_selectedNode == null ? null : m_selectedNode.Tag as IGroup;
            if (group != null && group.GetServer().LoggedOn)
            {
                try
                {
                    m_request = new aaRequest(group, CurrentFilter(), CACHESIZE);
                    count = m_request.Count;
                }
                catch (Exception ex)
                {
                    Logger.LogWarning(ex.ToString());
                    m_request = null;
                }
            }
            lvTags.VirtualListSize = count;
            lvTags.Invalidate();
        }

        private void lvTags_OnQueryItemText(int item, int subItem, out string text)
        {
            text = string.Empty;
            aaTag tag = m_request == null ? null : m_request.GetTag(item);
            if (tag == null || subItem >= lvTags.Columns.Count)
                return;
            switch (lvTags.Columns[subItem].Name)
            {
                case "TagName":
                    text = m_useHierarchicalName && !string.IsNullOrEmpty(tag.HierarchicalName) ? tag.HierarchicalName : tag.Name;
                    break;
                case "Description":
                    text = tag.Description;
                    break;
                case "IOAddress":
                    text = tag.IOAddress;
                    break;
                case "SourceTag":
                    text = tag.SourceTag;
                    break;
                case "SourceServer":
                    text = tag.SourceServer;
                    break;
            }
        }

        /// <summary>The image of the tag's type in the shared image list.</summary>
        private void lvTags_QueryItemImage(int item, int subItem, out int imageIndex)
        {
            aaTag tag = m_request == null ? null : m_request.GetTag(item);
            imageIndex = tag == null || lvTags.SmallImageList == null ? -1 : Math.Min((int)tag.TypeAsTagType, lvTags.SmallImageList.Images.Count - 1);
        }

        /// <summary>Reading the first row of the range brings the following rows into the request's cache.</summary>
        private void lvTags_QueryCacheHint(int fromItem, int toItem)
        {
            if (m_request != null)
                m_request.GetTag(fromItem);
        }

        private void lvTags_QueryFindItem(int startIndex, string text, ref int foundIndex)
        {
            if (m_request != null)
                foundIndex = m_request.FindTag(startIndex - 1, text);
        }

        private int[] SelectedIndices()
        {
            int[] items = new int[lvTags.SelectedIndices.Count];
            lvTags.SelectedIndices.CopyTo(items, 0);
            return items;
        }

        /// <summary>The tags as CSV lines "server,tag" in the picker's drag format, and as text.</summary>
        private DataObject DragData(int[] items)
        {
            if (m_request == null || items.Length == 0)
                return null;
            StringBuilder csv = new StringBuilder();
            StringBuilder names = new StringBuilder();
            foreach (int index in items)
            {
                aaTag tag = m_request.GetTag(index);
                if (tag == null)
                    continue;
                csv.Append(m_currentServer.Name).Append(s_CSVseparator).Append(tag.Name).Append("\r\n");
                names.Append(tag.Name).Append("\r\n");
            }
            DataObject data = new DataObject();
            data.SetData(s_tagPickerDragFormat, csv.ToString());
            data.SetData(DataFormats.Text, names.ToString());
            return data;
        }

        private void lvTags_QueryDragItems(int[] items, out object data)
        {
            data = DragData(items);
        }

        private void lvTags_ItemDrag(object sender, ItemDragEventArgs e)
        {
            m_dragging = true;
        }

        private void lvTags_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_tagSelectedIndex = lvTags.SelectedIndices.Count > 0 ? lvTags.SelectedIndices[0] : -1;
            if (OnTagsSelected != null)
                OnTagsSelected(this, EventArgs.Empty);
        }

        private void OnDoubleClicked(object sender, EventArgs e)
        {
            if (lvTags.SelectedIndices.Count > 0 && OnTagsPicked != null)
                OnTagsPicked(this, EventArgs.Empty);
        }

        /// <summary>A click on the name column sorts the names, ascending then descending.</summary>
        private void lvTags_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (lvTags.Columns[e.Column].Name != "TagName")
                return;
            m_sortColumnFilter = aaSortColumn.TagName;
            m_sortDirectionFilter = m_sortDirectionFilter == aaSortDirection.Ascending ? aaSortDirection.Descending : aaSortDirection.Ascending;
            RefreshTagList();
        }

        private void lvTags_MouseUp(object sender, MouseEventArgs e)
        {
            m_dragging = false;
        }

        private void lvTags_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.C)
                Copy();
            else if (e.Control && e.KeyCode == Keys.A)
                SelectAll();
            else if (e.KeyCode == Keys.Enter)
                OnDoubleClicked(sender, e);
        }

        /// <summary>Typed characters select the first tag whose name starts with them; a pause starts a new search.</summary>
        private void lvTags_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (char.IsControl(e.KeyChar) || m_request == null)
                return;
            e.Handled = true;
            incrementalSearchTimer.Stop();
            m_startsWith += e.KeyChar;
            m_timeAtLastSearch = DateTime.Now;
            int index = m_request.FindTag(-1, m_startsWith);
            if (index >= 0)
            {
                lvTags.SelectedIndices.Clear();
                lvTags.SelectedIndices.Add(index);
                lvTags.EnsureVisible(index);
            }
            incrementalSearchTimer.Start();
        }

        private void incrementalSearchTimer_Tick(object sender, EventArgs e)
        {
            incrementalSearchTimer.Stop();
            m_startsWith = string.Empty;
        }

        private void tabControlTags_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_tabSelectedIndex = tabControlTags.SelectedIndex;
            RefreshTagList();
            if (OnSelectedTabChanged != null)
                OnSelectedTabChanged(this, EventArgs.Empty);
        }

        #endregion

        #region Filter pane

        private void FilterChanged(object sender, EventArgs e)
        {
            btnApply.Enabled = m_selectedNode != null;
        }

        private void txtFilters_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Enter)
            {
                e.Handled = true;
                btnApply_Click(sender, e);
            }
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            m_nameFilter = txtTagname.Text.Trim();
            m_descriptionFilter = txtDescription.Text.Trim();
            m_addressFilter = txtIOAddress.Text.Trim();
            m_exactMatchFilter = chkExactMatch.Checked;
            RefreshTagList();
            if (OnFilterChanged != null)
                OnFilterChanged(this, EventArgs.Empty);
            if (OnTagNameChanged != null)
                OnTagNameChanged(this, EventArgs.Empty);
        }

        /// <summary>Empties the filter boxes and lists the group's tags again; the cleared values are kept as the backup.</summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            m_backupNameFilter = m_nameFilter;
            m_backupDescriptionFilter = m_descriptionFilter;
            m_backupAddressFilter = m_addressFilter;
            m_FilterCleared = true;
            txtTagname.Text = txtDescription.Text = txtIOAddress.Text = string.Empty;
            chkExactMatch.Checked = false;
            btnApply_Click(sender, e);
        }

        #endregion

        #region Panes and menus

        private void lblCloseServersTree_Click(object sender, EventArgs e)
        {
            TreeVisible = false;
        }

        private void lblCloseFilterPane_Click(object sender, EventArgs e)
        {
            FilterVisible = false;
        }

        private void menuItemServersPane_Click(object sender, EventArgs e)
        {
            TreeVisible = !TreeVisible;
        }

        private void menuItemFilterPane_Click(object sender, EventArgs e)
        {
            FilterVisible = !FilterVisible;
        }

        private void menuItemVerticalOrientation_Click(object sender, EventArgs e)
        {
            SplitterOrientation = SplitterOrientation == aaTagPickerSplitterOrientation.Vertical
                ? aaTagPickerSplitterOrientation.Horizontal : aaTagPickerSplitterOrientation.Vertical;
        }

        private void menuItemUseHierarchicalName_Click(object sender, EventArgs e)
        {
            m_useHierarchicalName = menuItemUseHierarchicalName.Checked = !m_useHierarchicalName;
            SaveColumnSettings();
            RefreshTagList();
        }

        private void menuItemCopy_Click(object sender, EventArgs e)
        {
            Copy();
        }

        private void menuItemPaste_Click(object sender, EventArgs e)
        {
            Paste();
        }

        private void menuItemDelete_Click(object sender, EventArgs e)
        {
            Delete();
        }

        private void menuItemSelectAll_Click(object sender, EventArgs e)
        {
            SelectAll();
        }

        private void commonContextMenu_Popup(object sender, EventArgs e)
        {
            bool selected = lvTags.SelectedIndices.Count > 0;
            menuItemCopy.Enabled = selected;
            menuItemPaste.Enabled = menuItemDelete.Enabled = false;
            menuItemSelectAll.Enabled = !SingleSelectMode && lvTags.VirtualListSize > 0;
            menuItemServersPane.Checked = TreeVisible;
            menuItemFilterPane.Checked = FilterVisible;
            menuItemReplicationFind.Enabled = menuItemReplicationAdd.Enabled = selected;
        }

        private void menuItemReplicationFind_Select(object sender, EventArgs e)
        {
            m_sourceTagIndex = m_tagSelectedIndex;
        }

        private void menuItemReplicationAdd_Select(object sender, EventArgs e)
        {
            m_sourceTagIndex = m_tagSelectedIndex;
        }

        /// <summary>Tells how many tags are replicated from the selected tag (a query of the server's replication tables).</summary>
        private void menuItemReplicationFind_Click(object sender, EventArgs e)
        {
            aaTag tag = SelectedTag(0);
            if (tag == null)
                return;
            m_sourceTagname = tag.Name;
            string message;
            try
            {
                int count = m_currentServer.ExecuteSingleIntValueCommandNoLock(replicationEntityQuery + aaSqlTools.SingleQuote(tag.Name));
                message = Localizer.Format("aaTagPicker_ReplicatedTags", count, tag.Name);
            }
            catch (Exception ex)
            {
                message = ex.Message;
            }
            aaSandBox.MessageBox(this, message, CymeTix.Versioning.Product, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void menuItemReplicationAdd_Click(object sender, EventArgs e)
        {
            if (OnAddReplicatedTag != null)
                OnAddReplicatedTag(this, EventArgs.Empty);
        }

        private void aaTagPicker_VisibleChanged(object sender, EventArgs e)
        {
            if (m_currentServer != null)
                txtServer.Text = m_currentServer.Name;
        }

        private void pnlFilter_VisibleChanged(object sender, EventArgs e)
        {
            menuItemFilterPane.Checked = pnlFilter.Visible;
        }

        private void pnlServersTree_VisibleChanged(object sender, EventArgs e)
        {
            menuItemServersPane.Checked = pnlServersTree.Visible;
        }

        private void SetThemeColors()
        {
            foreach (aaThemedPanel panel in new aaThemedPanel[] { pnlTagPickerLabel, pnlFilterHeader, pnlServersTreeHeader, pnlTagsHeader })
            {
                panel.BackColor = SystemColors.ActiveCaption;
                panel.ForeColor = SystemColors.ActiveCaptionText;
            }
        }

        private void EnableDisableControls()
        {
            cboServers.Enabled = cboServers.Items.Count > 0;
            btnApply.Enabled = btnClear.Enabled = m_selectedNode != null;
        }

        #endregion

        #region Column settings

        /// <summary>Column widths and order, and the hierarchical-name choice, from the column settings file.</summary>
        private void LoadColumnSettings()
        {
            if (!File.Exists(columnsSettingFilePath))
                return;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(columnsSettingFilePath);
                foreach (XmlElement element in doc.DocumentElement.SelectNodes("Column"))
                {
                    foreach (ColumnHeader column in lvTags.Columns)
                    {
                        if (column.Name == element.GetAttribute("Name"))
                        {
                            column.Width = int.Parse(element.GetAttribute("Width"));
                            column.DisplayIndex = int.Parse(element.GetAttribute("DisplayIndex"));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogWarning("Column settings: " + ex.Message);
            }
        }

        private void RestoreOptions()
        {
            if (!File.Exists(columnsSettingFilePath))
                return;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(columnsSettingFilePath);
                m_useHierarchicalName = menuItemUseHierarchicalName.Checked = doc.DocumentElement.GetAttribute(UseHierNameKey) == bool.TrueString;
            }
            catch (Exception ex)
            {
                Logger.LogWarning("Tag picker options: " + ex.Message);
            }
        }

        private void SaveColumnSettings()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Columns");
            doc.AppendChild(root);
            root.SetAttribute(UseHierNameKey, m_useHierarchicalName.ToString());
            foreach (ColumnHeader column in lvTags.Columns)
            {
                XmlElement element = doc.CreateElement("Column");
                element.SetAttribute("Name", column.Name);
                element.SetAttribute("Width", column.Width.ToString());
                element.SetAttribute("DisplayIndex", column.DisplayIndex.ToString());
                root.AppendChild(element);
            }
            doc.Save(columnsSettingFilePath);
        }

        private void lvTags_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
        {
            SaveColumnSettings();
        }

        #endregion

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(aaTagPicker));
            this.pnlTagPickerLabel = new ElleLix.HistClient.Util.UI.aaThemedPanel();
            this.lblTagPicker = new System.Windows.Forms.Label();
            this.pnlFilter = new System.Windows.Forms.Panel();
            this.pnlFilterHeader = new ElleLix.HistClient.Util.UI.aaThemedPanel();
            this.lblFilterPaneHeader = new System.Windows.Forms.Label();
            this.lblCloseFilterPane = new System.Windows.Forms.Label();
            this.lblServer = new System.Windows.Forms.Label();
            this.cboServers = new System.Windows.Forms.ComboBox();
            this.txtServer = new System.Windows.Forms.TextBox();
            this.lblName = new System.Windows.Forms.Label();
            this.txtTagname = new System.Windows.Forms.RichTextBox();
            this.lblDescription = new System.Windows.Forms.Label();
            this.txtDescription = new System.Windows.Forms.RichTextBox();
            this.lblIOAddress = new System.Windows.Forms.Label();
            this.txtIOAddress = new System.Windows.Forms.RichTextBox();
            this.chkExactMatch = new System.Windows.Forms.CheckBox();
            this.btnApply = new System.Windows.Forms.Button();
            this.btnClear = new System.Windows.Forms.Button();
            this.splitterHorizontal = new System.Windows.Forms.Splitter();
            this.pnlSelector = new System.Windows.Forms.Panel();
            this.pnlServersTree = new System.Windows.Forms.Panel();
            this.pnlServersTreeHeader = new ElleLix.HistClient.Util.UI.aaThemedPanel();
            this.lblServersTreeHeader = new System.Windows.Forms.Label();
            this.lblCloseTreeView = new System.Windows.Forms.Label();
            this.tvServers = new System.Windows.Forms.TreeView();
            this.treeListSplitter = new System.Windows.Forms.Splitter();
            this.pnlTagListTabControl = new System.Windows.Forms.Panel();
            this.pnlTagsHeader = new ElleLix.HistClient.Util.UI.aaThemedPanel();
            this.lblTagsHeader = new System.Windows.Forms.Label();
            this.tabControlTags = new System.Windows.Forms.TabControl();
            this.tabAllTagsPage = new System.Windows.Forms.TabPage();
            this.tabAnalogTagsPage = new System.Windows.Forms.TabPage();
            this.tabDiscreteTagsPage = new System.Windows.Forms.TabPage();
            this.tabStringTagsPage = new System.Windows.Forms.TabPage();
            this.tabComplexTagsPage = new System.Windows.Forms.TabPage();
            this.tabEventTagsPage = new System.Windows.Forms.TabPage();
            this.tabAnalogSummaryTagsPage = new System.Windows.Forms.TabPage();
            this.tabStateSummaryTagsPage = new System.Windows.Forms.TabPage();
            this.lvTags = new ElleLix.HistClient.Util.UI.aaOwnerDataListView();
            this.lvTagsColumnName = new System.Windows.Forms.ColumnHeader();
            this.lvTagsColumnDescription = new System.Windows.Forms.ColumnHeader();
            this.lvTagsColumnIOAddress = new System.Windows.Forms.ColumnHeader();
            this.lvTagsColumnSourceTag = new System.Windows.Forms.ColumnHeader();
            this.lvTagsColumnSourceServer = new System.Windows.Forms.ColumnHeader();
            this.tabControlExtender = new ElleLix.HistClient.Util.UI.aaTabControlExtender(this.components);
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.hoverTimer = new System.Windows.Forms.Timer(this.components);
            this.selectionTimer = new System.Windows.Forms.Timer(this.components);
            this.incrementalSearchTimer = new System.Windows.Forms.Timer(this.components);
            this.mnuTvServers = new System.Windows.Forms.ContextMenu();
            this.mnuNewGroup = new System.Windows.Forms.MenuItem();
            this.mnuRenameGroup = new System.Windows.Forms.MenuItem();
            this.mnus1 = new System.Windows.Forms.MenuItem();
            this.mnuServerDetails = new System.Windows.Forms.MenuItem();
            this.mnuLogOn = new System.Windows.Forms.MenuItem();
            this.commonContextMenu = new System.Windows.Forms.ContextMenu();
            this.menuItemCopy = new System.Windows.Forms.MenuItem();
            this.menuItemPaste = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItemDelete = new System.Windows.Forms.MenuItem();
            this.menuItemSelectAll = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItemVerticalOrientation = new System.Windows.Forms.MenuItem();
            this.menuItemOrientationSeparator = new System.Windows.Forms.MenuItem();
            this.menuItemServersPane = new System.Windows.Forms.MenuItem();
            this.menuItemFilterPane = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItemUseHierarchicalName = new System.Windows.Forms.MenuItem();
            this.menuItemSeperator = new System.Windows.Forms.MenuItem();
            this.menuReplication = new System.Windows.Forms.ContextMenu();
            this.menuItemReplicationSeprator = new System.Windows.Forms.MenuItem();
            this.menuItemReplicationFind = new System.Windows.Forms.MenuItem();
            this.menuItemReplicationAdd = new System.Windows.Forms.MenuItem();
            this.pnlTagPickerLabel.SuspendLayout();
            this.pnlFilter.SuspendLayout();
            this.pnlFilterHeader.SuspendLayout();
            this.pnlSelector.SuspendLayout();
            this.pnlServersTree.SuspendLayout();
            this.pnlServersTreeHeader.SuspendLayout();
            this.pnlTagListTabControl.SuspendLayout();
            this.pnlTagsHeader.SuspendLayout();
            this.tabControlTags.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTagPickerLabel
            // 
            this.pnlTagPickerLabel.Controls.Add(this.lblTagPicker);
            resources.ApplyResources(this.pnlTagPickerLabel, "pnlTagPickerLabel");
            this.pnlTagPickerLabel.Name = "pnlTagPickerLabel";
            resources.ApplyResources(this.lblTagPicker, "lblTagPicker");
            this.lblTagPicker.Name = "lblTagPicker";
            // 
            // pnlFilter
            // 
            this.pnlFilter.Controls.Add(this.btnClear);
            this.pnlFilter.Controls.Add(this.btnApply);
            this.pnlFilter.Controls.Add(this.chkExactMatch);
            this.pnlFilter.Controls.Add(this.txtIOAddress);
            this.pnlFilter.Controls.Add(this.lblIOAddress);
            this.pnlFilter.Controls.Add(this.txtDescription);
            this.pnlFilter.Controls.Add(this.lblDescription);
            this.pnlFilter.Controls.Add(this.txtTagname);
            this.pnlFilter.Controls.Add(this.lblName);
            this.pnlFilter.Controls.Add(this.txtServer);
            this.pnlFilter.Controls.Add(this.cboServers);
            this.pnlFilter.Controls.Add(this.lblServer);
            this.pnlFilter.Controls.Add(this.pnlFilterHeader);
            resources.ApplyResources(this.pnlFilter, "pnlFilter");
            this.pnlFilter.Name = "pnlFilter";
            this.pnlFilterHeader.Controls.Add(this.lblFilterPaneHeader);
            this.pnlFilterHeader.Controls.Add(this.lblCloseFilterPane);
            resources.ApplyResources(this.pnlFilterHeader, "pnlFilterHeader");
            this.pnlFilterHeader.Name = "pnlFilterHeader";
            resources.ApplyResources(this.lblFilterPaneHeader, "lblFilterPaneHeader");
            this.lblFilterPaneHeader.Name = "lblFilterPaneHeader";
            resources.ApplyResources(this.lblCloseFilterPane, "lblCloseFilterPane");
            this.lblCloseFilterPane.Image = ((System.Drawing.Image)(resources.GetObject("lblCloseFilterPane.Image")));
            this.lblCloseFilterPane.Name = "lblCloseFilterPane";
            this.lblCloseFilterPane.Click += new System.EventHandler(this.lblCloseFilterPane_Click);
            resources.ApplyResources(this.lblServer, "lblServer");
            this.lblServer.Name = "lblServer";
            this.cboServers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cboServers, "cboServers");
            this.cboServers.Name = "cboServers";
            this.cboServers.SelectedIndexChanged += new System.EventHandler(this.cboServers_SelectedIndexChanged);
            resources.ApplyResources(this.txtServer, "txtServer");
            this.txtServer.Name = "txtServer";
            this.txtServer.ReadOnly = true;
            resources.ApplyResources(this.lblName, "lblName");
            this.lblName.Name = "lblName";
            resources.ApplyResources(this.txtTagname, "txtTagname");
            this.txtTagname.Multiline = false;
            this.txtTagname.Name = "txtTagname";
            this.txtTagname.TextChanged += new System.EventHandler(this.FilterChanged);
            this.txtTagname.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtFilters_KeyPress);
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
            resources.ApplyResources(this.txtDescription, "txtDescription");
            this.txtDescription.Multiline = false;
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.TextChanged += new System.EventHandler(this.FilterChanged);
            this.txtDescription.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtFilters_KeyPress);
            resources.ApplyResources(this.lblIOAddress, "lblIOAddress");
            this.lblIOAddress.Name = "lblIOAddress";
            resources.ApplyResources(this.txtIOAddress, "txtIOAddress");
            this.txtIOAddress.Multiline = false;
            this.txtIOAddress.Name = "txtIOAddress";
            this.txtIOAddress.TextChanged += new System.EventHandler(this.FilterChanged);
            this.txtIOAddress.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtFilters_KeyPress);
            resources.ApplyResources(this.chkExactMatch, "chkExactMatch");
            this.chkExactMatch.Name = "chkExactMatch";
            this.chkExactMatch.CheckedChanged += new System.EventHandler(this.FilterChanged);
            resources.ApplyResources(this.btnApply, "btnApply");
            this.btnApply.Name = "btnApply";
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            resources.ApplyResources(this.btnClear, "btnClear");
            this.btnClear.Name = "btnClear";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // splitterHorizontal
            // 
            resources.ApplyResources(this.splitterHorizontal, "splitterHorizontal");
            this.splitterHorizontal.Name = "splitterHorizontal";
            this.splitterHorizontal.TabStop = false;
            // 
            // pnlSelector
            // 
            this.pnlSelector.Controls.Add(this.pnlTagListTabControl);
            this.pnlSelector.Controls.Add(this.treeListSplitter);
            this.pnlSelector.Controls.Add(this.pnlServersTree);
            resources.ApplyResources(this.pnlSelector, "pnlSelector");
            this.pnlSelector.Name = "pnlSelector";
            this.pnlServersTree.Controls.Add(this.tvServers);
            this.pnlServersTree.Controls.Add(this.pnlServersTreeHeader);
            resources.ApplyResources(this.pnlServersTree, "pnlServersTree");
            this.pnlServersTree.Name = "pnlServersTree";
            this.pnlServersTreeHeader.Controls.Add(this.lblServersTreeHeader);
            this.pnlServersTreeHeader.Controls.Add(this.lblCloseTreeView);
            resources.ApplyResources(this.pnlServersTreeHeader, "pnlServersTreeHeader");
            this.pnlServersTreeHeader.Name = "pnlServersTreeHeader";
            resources.ApplyResources(this.lblServersTreeHeader, "lblServersTreeHeader");
            this.lblServersTreeHeader.Name = "lblServersTreeHeader";
            resources.ApplyResources(this.lblCloseTreeView, "lblCloseTreeView");
            this.lblCloseTreeView.Image = ((System.Drawing.Image)(resources.GetObject("lblCloseTreeView.Image")));
            this.lblCloseTreeView.Name = "lblCloseTreeView";
            this.lblCloseTreeView.Click += new System.EventHandler(this.lblCloseServersTree_Click);
            // 
            // tvServers
            // 
            this.tvServers.AllowDrop = true;
            resources.ApplyResources(this.tvServers, "tvServers");
            this.tvServers.HideSelection = false;
            this.tvServers.LabelEdit = true;
            this.tvServers.Name = "tvServers";
            this.tvServers.DragLeave += new System.EventHandler(this.tvServers_DragLeave);
            this.tvServers.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.tvServers_AfterLabelEdit);
            this.tvServers.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.tvServers_BeforeExpand);
            this.tvServers.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.tvServers_BeforeCollapse);
            this.tvServers.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tvServers_MouseUp);
            this.tvServers.DragDrop += new System.Windows.Forms.DragEventHandler(this.tvServers_DragDrop);
            this.tvServers.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvServers_AfterSelect);
            this.tvServers.DragEnter += new System.Windows.Forms.DragEventHandler(this.tvServers_DragEnter);
            this.tvServers.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tvServers_KeyUp);
            this.tvServers.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.tvServers_BeforeLabelEdit);
            this.tvServers.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tvServers_KeyDown);
            this.tvServers.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.tvServers_ItemDrag);
            this.tvServers.DragOver += new System.Windows.Forms.DragEventHandler(this.tvServers_DragOver);
            resources.ApplyResources(this.treeListSplitter, "treeListSplitter");
            this.treeListSplitter.Name = "treeListSplitter";
            this.treeListSplitter.TabStop = false;
            // 
            // pnlTagListTabControl
            // 
            this.pnlTagListTabControl.Controls.Add(this.lvTags);
            this.pnlTagListTabControl.Controls.Add(this.tabControlTags);
            this.pnlTagListTabControl.Controls.Add(this.pnlTagsHeader);
            resources.ApplyResources(this.pnlTagListTabControl, "pnlTagListTabControl");
            this.pnlTagListTabControl.Name = "pnlTagListTabControl";
            this.pnlTagsHeader.Controls.Add(this.lblTagsHeader);
            resources.ApplyResources(this.pnlTagsHeader, "pnlTagsHeader");
            this.pnlTagsHeader.Name = "pnlTagsHeader";
            resources.ApplyResources(this.lblTagsHeader, "lblTagsHeader");
            this.lblTagsHeader.Name = "lblTagsHeader";
            // 
            // tabControlTags
            // 
            this.tabControlTags.Controls.Add(this.tabAllTagsPage);
            this.tabControlTags.Controls.Add(this.tabAnalogTagsPage);
            this.tabControlTags.Controls.Add(this.tabDiscreteTagsPage);
            this.tabControlTags.Controls.Add(this.tabStringTagsPage);
            this.tabControlTags.Controls.Add(this.tabComplexTagsPage);
            this.tabControlTags.Controls.Add(this.tabEventTagsPage);
            this.tabControlTags.Controls.Add(this.tabAnalogSummaryTagsPage);
            this.tabControlTags.Controls.Add(this.tabStateSummaryTagsPage);
            resources.ApplyResources(this.tabControlTags, "tabControlTags");
            this.tabControlTags.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
            this.tabControlTags.Name = "tabControlTags";
            this.tabControlTags.SelectedIndex = 0;
            this.tabControlTags.SelectedIndexChanged += new System.EventHandler(this.tabControlTags_SelectedIndexChanged);
            this.tabControlTags.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.tabControlTags_DrawItem);
            resources.ApplyResources(this.tabAllTagsPage, "tabAllTagsPage");
            this.tabAllTagsPage.Name = "tabAllTagsPage";
            resources.ApplyResources(this.tabAnalogTagsPage, "tabAnalogTagsPage");
            this.tabAnalogTagsPage.Name = "tabAnalogTagsPage";
            resources.ApplyResources(this.tabDiscreteTagsPage, "tabDiscreteTagsPage");
            this.tabDiscreteTagsPage.Name = "tabDiscreteTagsPage";
            resources.ApplyResources(this.tabStringTagsPage, "tabStringTagsPage");
            this.tabStringTagsPage.Name = "tabStringTagsPage";
            resources.ApplyResources(this.tabComplexTagsPage, "tabComplexTagsPage");
            this.tabComplexTagsPage.Name = "tabComplexTagsPage";
            resources.ApplyResources(this.tabEventTagsPage, "tabEventTagsPage");
            this.tabEventTagsPage.Name = "tabEventTagsPage";
            resources.ApplyResources(this.tabAnalogSummaryTagsPage, "tabAnalogSummaryTagsPage");
            this.tabAnalogSummaryTagsPage.Name = "tabAnalogSummaryTagsPage";
            resources.ApplyResources(this.tabStateSummaryTagsPage, "tabStateSummaryTagsPage");
            this.tabStateSummaryTagsPage.Name = "tabStateSummaryTagsPage";
            this.tabControlExtender.TabControl = this.tabControlTags;
            // 
            // lvTags
            // 
            this.lvTags.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.lvTagsColumnName,
            this.lvTagsColumnDescription,
            this.lvTagsColumnIOAddress,
            this.lvTagsColumnSourceTag,
            this.lvTagsColumnSourceServer});
            resources.ApplyResources(this.lvTags, "lvTags");
            this.lvTags.ContextMenu = this.commonContextMenu;
            this.lvTags.Name = "lvTags";
            resources.ApplyResources(this.lvTagsColumnName, "lvTagsColumnName");
            resources.ApplyResources(this.lvTagsColumnDescription, "lvTagsColumnDescription");
            resources.ApplyResources(this.lvTagsColumnIOAddress, "lvTagsColumnIOAddress");
            resources.ApplyResources(this.lvTagsColumnSourceTag, "lvTagsColumnSourceTag");
            resources.ApplyResources(this.lvTagsColumnSourceServer, "lvTagsColumnSourceServer");
            this.lvTags.QueryFindItem += new QueryFindItemDelegate(lvTags_QueryFindItem);
            this.lvTags.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.lvTags_ItemDrag);
            this.lvTags.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lvTags_MouseUp);
            this.lvTags.QueryItemImage += new ElleLix.HistClient.Util.UI.QueryItemImageHandler(this.lvTags_QueryItemImage);
            this.lvTags.QueryItemText += new ElleLix.HistClient.Util.UI.QueryItemTextHandler(this.lvTags_OnQueryItemText);
            this.lvTags.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvTags_ColumnClick);
            this.lvTags.QueryCacheHint += new ElleLix.HistClient.Util.UI.QueryCacheHintHandler(this.lvTags_QueryCacheHint);
            this.lvTags.SelectedIndexChanged += new System.EventHandler(this.lvTags_SelectedIndexChanged);
            this.lvTags.DoubleClick += new System.EventHandler(this.OnDoubleClicked);
            this.lvTags.KeyUp += new System.Windows.Forms.KeyEventHandler(this.lvTags_KeyUp);
            this.lvTags.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lvTags_KeyPress);
            this.lvTags.QueryDragItems += new QueryDragItemsHandler(lvTags_QueryDragItems);
            this.lvTags.ColumnWidthChanged += new System.Windows.Forms.ColumnWidthChangedEventHandler(this.lvTags_ColumnWidthChanged);
            // 
            // timers
            // 
            this.incrementalSearchTimer.Interval = 1000;
            this.incrementalSearchTimer.Tick += new System.EventHandler(this.incrementalSearchTimer_Tick);
            // 
            // mnuTvServers
            // 
            this.mnuTvServers.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuNewGroup,
            this.mnuRenameGroup,
            this.mnus1,
            this.mnuServerDetails,
            this.mnuLogOn});
            this.mnuNewGroup.Index = 0;
            this.mnuNewGroup.Text = resources.GetString("mnuNewGroup.Text");
            this.mnuNewGroup.Click += new System.EventHandler(this.mnuNewGroup_Click);
            this.mnuRenameGroup.Index = 1;
            this.mnuRenameGroup.Text = resources.GetString("mnuRenameGroup.Text");
            this.mnuRenameGroup.Click += new System.EventHandler(this.mnuRenameGroup_Click);
            this.mnus1.Index = 2;
            this.mnus1.Text = "-";
            this.mnuServerDetails.Index = 3;
            this.mnuServerDetails.Text = resources.GetString("mnuServerDetails.Text");
            this.mnuServerDetails.Click += new System.EventHandler(this.mnuServerDetails_Click);
            this.mnuLogOn.Index = 4;
            this.mnuLogOn.Text = resources.GetString("mnuLogOn.Text");
            this.mnuLogOn.Click += new System.EventHandler(this.mnuLogOn_Click);
            // 
            // commonContextMenu
            // 
            this.commonContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemCopy,
            this.menuItemPaste,
            this.menuItemDelete,
            this.menuItem3,
            this.menuItemSelectAll,
            this.menuItem1,
            this.menuItemVerticalOrientation,
            this.menuItemOrientationSeparator,
            this.menuItemServersPane,
            this.menuItemFilterPane,
            this.menuItem2,
            this.menuItemUseHierarchicalName});
            this.commonContextMenu.Popup += new System.EventHandler(this.commonContextMenu_Popup);
            this.menuItemCopy.Text = resources.GetString("menuItemCopy.Text");
            this.menuItemCopy.Click += new System.EventHandler(this.menuItemCopy_Click);
            this.menuItemPaste.Text = resources.GetString("menuItemPaste.Text");
            this.menuItemPaste.Click += new System.EventHandler(this.menuItemPaste_Click);
            this.menuItemDelete.Text = resources.GetString("menuItemDelete.Text");
            this.menuItemDelete.Click += new System.EventHandler(this.menuItemDelete_Click);
            this.menuItem3.Text = "-";
            this.menuItemSelectAll.Text = resources.GetString("menuItemSelectAll.Text");
            this.menuItemSelectAll.Click += new System.EventHandler(this.menuItemSelectAll_Click);
            this.menuItem1.Text = "-";
            this.menuItemVerticalOrientation.Checked = true;
            this.menuItemVerticalOrientation.Text = resources.GetString("menuItemVerticalOrientation.Text");
            this.menuItemVerticalOrientation.Click += new System.EventHandler(this.menuItemVerticalOrientation_Click);
            this.menuItemOrientationSeparator.Text = "-";
            this.menuItemServersPane.Checked = true;
            this.menuItemServersPane.Text = resources.GetString("menuItemServersPane.Text");
            this.menuItemServersPane.Click += new System.EventHandler(this.menuItemServersPane_Click);
            this.menuItemFilterPane.Checked = true;
            this.menuItemFilterPane.Text = resources.GetString("menuItemFilterPane.Text");
            this.menuItemFilterPane.Click += new System.EventHandler(this.menuItemFilterPane_Click);
            this.menuItem2.Text = "-";
            this.menuItemUseHierarchicalName.Text = resources.GetString("menuItemUseHierarchicalName.Text");
            this.menuItemUseHierarchicalName.Click += new System.EventHandler(this.menuItemUseHierarchicalName_Click);
            this.menuItemSeperator.Text = "-";
            // 
            // replication menu items (added to the list's menu by GetCommonContextMenu)
            // 
            this.menuItemReplicationSeprator.Text = "-";
            this.menuItemReplicationFind.Text = resources.GetString("menuItemReplicationFind.Text");
            this.menuItemReplicationFind.Select += new System.EventHandler(this.menuItemReplicationFind_Select);
            this.menuItemReplicationFind.Click += new System.EventHandler(this.menuItemReplicationFind_Click);
            this.menuItemReplicationAdd.Text = resources.GetString("menuItemReplicationAdd.Text");
            this.menuItemReplicationAdd.Select += new System.EventHandler(this.menuItemReplicationAdd_Select);
            this.menuItemReplicationAdd.Click += new System.EventHandler(this.menuItemReplicationAdd_Click);
            // 
            // aaTagPicker
            // 
            this.Controls.Add(this.pnlSelector);
            this.Controls.Add(this.splitterHorizontal);
            this.Controls.Add(this.pnlFilter);
            this.Controls.Add(this.pnlTagPickerLabel);
            resources.ApplyResources(this, "$this");
            this.Name = "aaTagPicker";
            this.Load += new System.EventHandler(this.aaTagPicker_Load);
            this.pnlTagPickerLabel.ResumeLayout(false);
            this.pnlFilterHeader.ResumeLayout(false);
            this.pnlFilter.ResumeLayout(false);
            this.pnlFilter.PerformLayout();
            this.pnlServersTreeHeader.ResumeLayout(false);
            this.pnlServersTree.ResumeLayout(false);
            this.tabControlTags.ResumeLayout(false);
            this.pnlTagsHeader.ResumeLayout(false);
            this.pnlTagListTabControl.ResumeLayout(false);
            this.pnlSelector.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>Owner-drawn tabs (themes on): the page's image and text.</summary>
        private void tabControlTags_DrawItem(object sender, DrawItemEventArgs e)
        {
            TabPage page = tabControlTags.TabPages[e.Index];
            e.DrawBackground();
            TextRenderer.DrawText(e.Graphics, page.Text, e.Font, e.Bounds, e.ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
