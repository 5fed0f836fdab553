namespace ArchestrA.AlarmGrid.UI.PropertyControl
{
    internal partial class QueryFiltersControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QueryFiltersControl));
            System.Windows.Forms.DataGridViewCellStyle detailCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle spareDetailCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.btnDelete = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.btnImport = new System.Windows.Forms.Button();
            this.btnExport = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.lblQueryFilters = new System.Windows.Forms.Label();
            this.dgQueryFilters = new System.Windows.Forms.DataGridView();
            this.filterNameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.filterCriteriaDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.filterdetailcolumn = new ArchestrA.AlarmGrid.Common.Util.DataGridViewDisableButtonColumn();
            this.filterListBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.lblPageName = new System.Windows.Forms.Label();
            this.dataGridViewDisableButtonColumn1 = new ArchestrA.AlarmGrid.Common.Util.DataGridViewDisableButtonColumn();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.dgQueryFilters)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.filterListBindingSource)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnDelete
            // 
            this.btnDelete.BackColor = System.Drawing.SystemColors.Control;
            this.btnDelete.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.btnDelete, "btnDelete");
            this.btnDelete.Image = ArchestrA.AlarmGrid.Properties.Resources.Delete_2_16x16;
            this.btnDelete.Name = "btnDelete";
            this.toolTip1.SetToolTip(this.btnDelete, resources.GetString("btnDelete.ToolTip"));
            this.btnDelete.UseVisualStyleBackColor = false;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "add.gif");
            this.imageList1.Images.SetKeyName(1, "delete.gif");
            this.imageList1.Images.SetKeyName(2, "import.gif");
            this.imageList1.Images.SetKeyName(3, "export.gif");
            // 
            // btnImport
            // 
            this.btnImport.BackColor = System.Drawing.SystemColors.Control;
            this.btnImport.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.btnImport, "btnImport");
            this.btnImport.Image = ArchestrA.AlarmGrid.Properties.Resources.Import_16x16;
            this.btnImport.Name = "btnImport";
            this.toolTip1.SetToolTip(this.btnImport, resources.GetString("btnImport.ToolTip"));
            this.btnImport.UseVisualStyleBackColor = false;
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // btnExport
            // 
            this.btnExport.BackColor = System.Drawing.SystemColors.Control;
            this.btnExport.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.btnExport, "btnExport");
            this.btnExport.Image = ArchestrA.AlarmGrid.Properties.Resources.Export_16x16;
            this.btnExport.Name = "btnExport";
            this.toolTip1.SetToolTip(this.btnExport, resources.GetString("btnExport.ToolTip"));
            this.btnExport.UseVisualStyleBackColor = false;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.BackColor = System.Drawing.SystemColors.Control;
            this.btnAdd.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.Image = ArchestrA.AlarmGrid.Properties.Resources.Add_2_16x16;
            this.btnAdd.Name = "btnAdd";
            this.toolTip1.SetToolTip(this.btnAdd, resources.GetString("btnAdd.ToolTip"));
            this.btnAdd.UseVisualStyleBackColor = false;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // lblQueryFilters
            // 
            resources.ApplyResources(this.lblQueryFilters, "lblQueryFilters");
            this.lblQueryFilters.Name = "lblQueryFilters";
            // 
            // dgQueryFilters
            // 
            this.dgQueryFilters.AllowUserToAddRows = false;
            this.dgQueryFilters.AllowUserToDeleteRows = false;
            this.dgQueryFilters.AutoGenerateColumns = false;
            this.dgQueryFilters.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgQueryFilters.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedCells;
            this.dgQueryFilters.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgQueryFilters.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.filterNameDataGridViewTextBoxColumn,
            this.filterCriteriaDataGridViewTextBoxColumn,
            this.filterdetailcolumn});
            this.dgQueryFilters.DataSource = this.filterListBindingSource;
            resources.ApplyResources(this.dgQueryFilters, "dgQueryFilters");
            this.dgQueryFilters.MultiSelect = false;
            this.dgQueryFilters.Name = "dgQueryFilters";
            this.dgQueryFilters.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgQueryFilters.StandardTab = true;
            this.dgQueryFilters.VirtualMode = true;
            this.dgQueryFilters.RowPostPaint += new System.Windows.Forms.DataGridViewRowPostPaintEventHandler(this.dgQueryFilters_RowPostPaint);
            this.dgQueryFilters.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgQueryFilters_CellClick);
            this.dgQueryFilters.SelectionChanged += new System.EventHandler(this.dgQueryFilters_SelectionChanged);
            // 
            // filterNameDataGridViewTextBoxColumn
            // 
            this.filterNameDataGridViewTextBoxColumn.DataPropertyName = "DisplayName";
            this.filterNameDataGridViewTextBoxColumn.FillWeight = 50F;
            resources.ApplyResources(this.filterNameDataGridViewTextBoxColumn, "filterNameDataGridViewTextBoxColumn");
            this.filterNameDataGridViewTextBoxColumn.Name = "filterNameDataGridViewTextBoxColumn";
            this.filterNameDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // filterCriteriaDataGridViewTextBoxColumn
            // 
            this.filterCriteriaDataGridViewTextBoxColumn.DataPropertyName = "FilterCriteria";
            this.filterCriteriaDataGridViewTextBoxColumn.FillWeight = 120F;
            resources.ApplyResources(this.filterCriteriaDataGridViewTextBoxColumn, "filterCriteriaDataGridViewTextBoxColumn");
            this.filterCriteriaDataGridViewTextBoxColumn.Name = "filterCriteriaDataGridViewTextBoxColumn";
            this.filterCriteriaDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // filterdetailcolumn
            // 
            detailCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            detailCellStyle.NullValue = "...";
            this.filterdetailcolumn.DefaultCellStyle = detailCellStyle;
            this.filterdetailcolumn.FillWeight = 15F;
            resources.ApplyResources(this.filterdetailcolumn, "filterdetailcolumn");
            this.filterdetailcolumn.Name = "filterdetailcolumn";
            this.filterdetailcolumn.ReadOnly = true;
            this.filterdetailcolumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.filterdetailcolumn.Text = "detail";
            // 
            // filterListBindingSource
            // 
            this.filterListBindingSource.AllowNew = true;
            this.filterListBindingSource.DataSource = typeof(ArchestrA.AlarmGrid.Entity.Configuration.FilterList);
            this.filterListBindingSource.AddingNew += new System.ComponentModel.AddingNewEventHandler(this.filterListBindingSource_AddingNew);
            // 
            // lblPageName
            // 
            resources.ApplyResources(this.lblPageName, "lblPageName");
            this.lblPageName.Name = "lblPageName";
            // 
            // dataGridViewDisableButtonColumn1
            // 
            spareDetailCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            spareDetailCellStyle.NullValue = "...";
            this.dataGridViewDisableButtonColumn1.DefaultCellStyle = spareDetailCellStyle;
            this.dataGridViewDisableButtonColumn1.FillWeight = 15F;
            resources.ApplyResources(this.dataGridViewDisableButtonColumn1, "dataGridViewDisableButtonColumn1");
            this.dataGridViewDisableButtonColumn1.Name = "dataGridViewDisableButtonColumn1";
            this.dataGridViewDisableButtonColumn1.ReadOnly = true;
            this.dataGridViewDisableButtonColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewDisableButtonColumn1.Text = "detail";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.dgQueryFilters);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.lblQueryFilters);
            this.panel2.Controls.Add(this.lblPageName);
            this.panel2.Controls.Add(this.panel3);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.SystemColors.Control;
            this.panel3.Controls.Add(this.btnDelete);
            this.panel3.Controls.Add(this.btnImport);
            this.panel3.Controls.Add(this.btnExport);
            this.panel3.Controls.Add(this.btnAdd);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // QueryFiltersControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.Name = "QueryFiltersControl";
            this.VisibleChanged += new System.EventHandler(this.QueryFiltersControl_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.dgQueryFilters)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.filterListBindingSource)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Button btnImport;
        private System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Label lblQueryFilters;
        private System.Windows.Forms.DataGridView dgQueryFilters;
        private System.Windows.Forms.BindingSource filterListBindingSource;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Label lblPageName;
        private ArchestrA.AlarmGrid.Common.Util.DataGridViewDisableButtonColumn dataGridViewDisableButtonColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn filterNameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn filterCriteriaDataGridViewTextBoxColumn;
        private ArchestrA.AlarmGrid.Common.Util.DataGridViewDisableButtonColumn filterdetailcolumn;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
    }
}
