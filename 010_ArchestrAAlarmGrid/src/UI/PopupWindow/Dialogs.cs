using System;
using System.Drawing;
using System.Windows.Forms;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.Common.Exception;
using ArchestrA.AlarmGrid.Common.Util;
using ArchestrA.AlarmGrid.Entity.Configuration;
using ArchestrA.AlarmGrid.Entity.Filter;
using ArchestrA.AlarmGrid.UI.CommonControl;
using ArchestrA.AlarmGrid.UI.Grid;
using ArchestrA.AlarmGrid.UI.Grid.GridManager;
using ArchestrA.AlarmGrid.UI.Shared.Util;

namespace ArchestrA.AlarmGrid.UI.PopupWindow
{
    /// <summary>Builds the plain dialogs below: a content area over OK/Cancel buttons.</summary>
    internal static class DialogLayout
    {
        public static void AddButtons(Form form, bool withCancel)
        {
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(ok);
            form.AcceptButton = ok;
            if (withCancel)
            {
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
                buttons.Controls.Add(cancel);
                form.CancelButton = cancel;
            }
            form.Controls.Add(buttons);
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.MaximizeBox = form.MinimizeBox = false;
            form.StartPosition = FormStartPosition.CenterParent;
        }
    }

    /// <summary>The About box: the control's name and version.</summary>
    public class AboutForm : Form
    {
        public AboutForm()
        {
            Text = "About";
            Controls.Add(new Label
            {
                Text = ArchestrA.AlarmGrid.Properties.Resources.FENTEVEX_Name + Environment.NewLine + "Version " + typeof(AboutForm).Assembly.GetName().Version,
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter
            });
            DialogLayout.AddButtons(this, false);
            ClientSize = new Size(320, 120);
        }
    }

    /// <summary>Asks for the comment of a standard (unsigned) acknowledgement, at most 131 double-byte units.</summary>
    public class AckCommentFrom : Form
    {
        private readonly TextBox m_Comment = new TextBox { Dock = DockStyle.Fill, Multiline = true };

        public AckCommentFrom()
        {
            Text = "Acknowledge Comment";
            Controls.Add(m_Comment);
            DialogLayout.AddButtons(this, true);
            ClientSize = new Size(360, 140);
            FormClosing += delegate(object sender, FormClosingEventArgs e)
            {
                if (DialogResult == DialogResult.OK && StringUtil.GetDoubleByteLength(m_Comment.Text) > 131)
                    m_Comment.Text = StringUtil.GetDoubleByteStringLeft(m_Comment.Text, 131);
            };
        }

        public string Comment
        {
            get { return m_Comment.Text; }
        }
    }

    /// <summary>Sets the grid's three sort columns at run time.</summary>
    public class RuntimeSortingForm : BaseForm
    {
        private readonly SortingControl m_Sorting = new SortingControl { Dock = DockStyle.Fill };

        public RuntimeSortingForm(AlarmClient gridControl)
        {
            GridControl = gridControl;
            Text = "Sort";
            Controls.Add(m_Sorting);
            DialogLayout.AddButtons(this, true);
            ClientSize = new Size(380, 140);
            m_Sorting.ColumnList = gridControl.ColumnsManager.GetColumnList();
            m_Sorting.SortColumn = gridControl.SortColumn_Internal;
            m_Sorting.SortOrder = gridControl.SortOrder;
            FormClosing += delegate(object sender, FormClosingEventArgs e)
            {
                if (DialogResult != DialogResult.OK)
                    return;
                try
                {
                    m_Sorting.SaveSortOrder();
                    gridControl.SortingManager.SortColumns();
                }
                catch (UserException ex)
                {
                    MessageUtil.DisplayErrorMessage(ex.Message);
                    e.Cancel = true;
                }
            };
        }
    }

    /// <summary>How far the alarm query has got.</summary>
    public class AlarmStatisticsFrom : BaseForm
    {
        public AlarmStatisticsFrom(AlarmClient gridControl)
        {
            GridControl = gridControl;
            Text = "Statistics";
            ListView list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
            list.Columns.Add(StringUtil.GetLocalizationString("AlarmStatistics_Source"), 200);
            list.Columns.Add(StringUtil.GetLocalizationString("AlarmStatistics_Percent"), 100);
            list.Items.Add(new ListViewItem(new string[] { gridControl.AlarmQuery_Internal, new QueryStatisticsManager(gridControl).GetQueryPerc().ToString() }));
            Controls.Add(list);
            DialogLayout.AddButtons(this, false);
            ClientSize = new Size(340, 180);
        }
    }

    /// <summary>
    /// Edits a query filter: its name and criteria text. OK parses the criteria into Root (named after the filter);
    /// the dialog stays open while the text does not parse or the name is empty or taken by another filter.
    /// </summary>
    public class EditFilterForm : BaseForm
    {
        private readonly TextBox m_Name = new TextBox { Dock = DockStyle.Top };
        private readonly TextBox m_Criteria = new TextBox { Dock = DockStyle.Fill, Multiline = true };

        public EditFilterForm()
        {
            Text = "Edit Filter";
            Controls.Add(m_Criteria);
            Controls.Add(new Label { Text = "Criteria", Dock = DockStyle.Top });
            Controls.Add(m_Name);
            Controls.Add(new Label { Text = "Name", Dock = DockStyle.Top });
            DialogLayout.AddButtons(this, true);
            ClientSize = new Size(480, 220);
            Load += delegate
            {
                m_Name.Text = Root != null ? Root.NodeName : Filter.FilterName;
                m_Criteria.Text = Root != null ? Root.GetScriptForSave() : Filter.FilterCriteria;
            };
            FormClosing += delegate(object sender, FormClosingEventArgs e)
            {
                if (DialogResult == DialogResult.OK && !Accept())
                    e.Cancel = true;
            };
        }

        public Filter Filter { get; set; }
        public FilterList Filters { get; set; }
        public FilterRootNode Root { get; set; }

        private bool Accept()
        {
            string name = m_Name.Text.Trim();
            if (name == "")
            {
                MessageUtil.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_EmptyString", "Name"));
                return false;
            }
            if (Filters != null)
            {
                Filter other = Filters.GetFilterByName(name);
                if (other != null && other != Filter)
                {
                    MessageUtil.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_FilterNameExists", name));
                    return false;
                }
            }
            try
            {
                FilterRootNode root = FilterNodeFactory.CreateInstance().GetFilterNode(name, m_Criteria.Text, GridControl.ColumnsManager.GetColumnList());
                if (!root.Validate())
                    throw new UserException(StringUtil.GetErrorMessage("Error_InvalidFilter", name));
                Root = root;
                return true;
            }
            catch (System.Exception ex)
            {
                MessageUtil.DisplayErrorMessage(ex.Message);
                return false;
            }
        }
    }

    /// <summary>Chooses a filter file to import, then whether its filters are added to or replace the present ones.</summary>
    public class CustomOpenFileDialog : IDisposable
    {
        private readonly OpenFileDialog m_OpenDialog = new OpenFileDialog();
        private FilterImportType m_ImportOption = FilterImportType.Append;

        public OpenFileDialog OpenDialog
        {
            get { return m_OpenDialog; }
        }

        public FilterImportType ImportOption
        {
            get { return m_ImportOption; }
        }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            DialogResult result = m_OpenDialog.ShowDialog(owner);
            if (result != DialogResult.OK)
                return result;
            switch (MessageUtil.DisplayYesNoCancelMessage(owner, "Add the imported filters to the present ones (Yes) or replace them (No)?", "Import"))
            {
                case DialogResult.Yes:
                    m_ImportOption = FilterImportType.Append;
                    return DialogResult.OK;
                case DialogResult.No:
                    m_ImportOption = FilterImportType.Overwrite;
                    return DialogResult.OK;
                default:
                    m_ImportOption = FilterImportType.Cancel;
                    return DialogResult.Cancel;
            }
        }

        public void Dispose()
        {
            m_OpenDialog.Dispose();
        }
    }
}
