using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using ArchestrA.Visualization.GraphicLibraryPublic;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.UI.Grid.Properties;
using ArchestrA.AlarmGrid.Common.Util;
using ArchestrA.AlarmGrid.Common.Exception;
using Reflection = System.Reflection;
using ArchestrA.AlarmGrid.UI.Shared.Util;
using ArchestrA.AlarmGrid.Entity.Configuration;
using ArchestrA.AlarmGrid.UI.Grid;
using ArchestrA.AlarmGrid.UI.CommonControl;

namespace ArchestrA.AlarmGrid.UI.PropertyControl
{
    partial class RuntimeBehaviorControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RuntimeBehaviorControl));
            this.lstAct = new System.Windows.Forms.ListView();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.label1 = new System.Windows.Forms.Label();
            this.lblPageName = new System.Windows.Forms.Label();
            this.chkAutoResumeAfter = new System.Windows.Forms.CheckBox();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.lstHide = new System.Windows.Forms.ListView();
            this.chkEnableRetainHidden = new System.Windows.Forms.CheckBox();
            this.txtNoRecordsMessage = new System.Windows.Forms.TextBox();
            this.chkShowCustomNoRecordsMessage = new System.Windows.Forms.CheckBox();
            this.chkAllowColumnResizing = new System.Windows.Forms.CheckBox();
            this.chkHideErrorsandWarnings = new System.Windows.Forms.CheckBox();
            this.chkAutoScrolltoNewAlarms = new System.Windows.Forms.CheckBox();
            this.chkQueryOnStartup = new System.Windows.Forms.CheckBox();
            this.chkShowStatusBar = new System.Windows.Forms.CheckBox();
            this.chkShowGrid = new System.Windows.Forms.CheckBox();
            this.chkShowHeading = new System.Windows.Forms.CheckBox();
            this.chkShowContextMenu = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbRowSelection = new System.Windows.Forms.ComboBox();
            this.lblResources = new System.Windows.Forms.ListBox();
            this.pnlContextMenu = new System.Windows.Forms.Panel();
            this.checkBox16 = new System.Windows.Forms.CheckBox();
            this.checkBox17 = new System.Windows.Forms.CheckBox();
            this.checkBox12 = new System.Windows.Forms.CheckBox();
            this.checkBox13 = new System.Windows.Forms.CheckBox();
            this.checkBox11 = new System.Windows.Forms.CheckBox();
            this.checkBox10 = new System.Windows.Forms.CheckBox();
            this.checkBox9 = new System.Windows.Forms.CheckBox();
            this.checkBox8 = new System.Windows.Forms.CheckBox();
            this.checkBox7 = new System.Windows.Forms.CheckBox();
            this.checkBox6 = new System.Windows.Forms.CheckBox();
            this.checkBox5 = new System.Windows.Forms.CheckBox();
            this.checkBox4 = new System.Windows.Forms.CheckBox();
            this.checkBox3 = new System.Windows.Forms.CheckBox();
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.lstUnshelve = new System.Windows.Forms.ListView();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.lstShelve = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.panel6 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.chkRequiredShelveSignature = new System.Windows.Forms.CheckBox();
            this.lblToPriority = new System.Windows.Forms.Label();
            this.lblFromPriority = new System.Windows.Forms.Label();
            this.txtToPriority = new ArchestrA.AlarmGrid.UI.CommonControl.TextBoxControl();
            this.txtFromPriority = new ArchestrA.AlarmGrid.UI.CommonControl.TextBoxControl();
            this.chkRequiresACKSignature = new System.Windows.Forms.CheckBox();
            this.txtSeconds = new ArchestrA.AlarmGrid.UI.CommonControl.TextBoxControl();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel8 = new System.Windows.Forms.Panel();
            this.pnlContextMenu.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // lstAct
            // 
            this.lstAct.CheckBoxes = true;
            this.lstAct.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader2});
            resources.ApplyResources(this.lstAct, "lstAct");
            this.lstAct.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lstAct.Name = "lstAct";
            this.lstAct.UseCompatibleStateImageBehavior = false;
            this.lstAct.View = System.Windows.Forms.View.Details;
            this.lstAct.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lstAct_ItemChecked);
            this.lstAct.EnabledChanged += new System.EventHandler(this.lstAct_EnabledChanged);
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // lblPageName
            // 
            resources.ApplyResources(this.lblPageName, "lblPageName");
            this.lblPageName.Name = "lblPageName";
            // 
            // chkAutoResumeAfter
            // 
            resources.ApplyResources(this.chkAutoResumeAfter, "chkAutoResumeAfter");
            this.chkAutoResumeAfter.Name = "chkAutoResumeAfter";
            this.chkAutoResumeAfter.UseVisualStyleBackColor = true;
            this.chkAutoResumeAfter.CheckedChanged += new System.EventHandler(this.chkAutoResumeAfter_CheckedChanged);
            // 
            // columnHeader4
            // 
            resources.ApplyResources(this.columnHeader4, "columnHeader4");
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // lstHide
            // 
            this.lstHide.CheckBoxes = true;
            this.lstHide.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader3});
            resources.ApplyResources(this.lstHide, "lstHide");
            this.lstHide.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lstHide.Name = "lstHide";
            this.lstHide.UseCompatibleStateImageBehavior = false;
            this.lstHide.View = System.Windows.Forms.View.Details;
            this.lstHide.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lstHide_ItemChecked);
            this.lstHide.EnabledChanged += new System.EventHandler(this.lstHide_EnabledChanged);
            // 
            // chkEnableRetainHidden
            // 
            resources.ApplyResources(this.chkEnableRetainHidden, "chkEnableRetainHidden");
            this.chkEnableRetainHidden.Name = "chkEnableRetainHidden";
            this.chkEnableRetainHidden.UseVisualStyleBackColor = true;
            // 
            // txtNoRecordsMessage
            // 
            resources.ApplyResources(this.txtNoRecordsMessage, "txtNoRecordsMessage");
            this.txtNoRecordsMessage.Name = "txtNoRecordsMessage";
            // 
            // chkShowCustomNoRecordsMessage
            // 
            resources.ApplyResources(this.chkShowCustomNoRecordsMessage, "chkShowCustomNoRecordsMessage");
            this.chkShowCustomNoRecordsMessage.Name = "chkShowCustomNoRecordsMessage";
            this.chkShowCustomNoRecordsMessage.UseVisualStyleBackColor = true;
            this.chkShowCustomNoRecordsMessage.CheckedChanged += new System.EventHandler(this.chkShowCustomNoRecordsMessage_CheckedChanged);
            // 
            // chkAllowColumnResizing
            // 
            resources.ApplyResources(this.chkAllowColumnResizing, "chkAllowColumnResizing");
            this.chkAllowColumnResizing.Checked = true;
            this.chkAllowColumnResizing.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkAllowColumnResizing.Name = "chkAllowColumnResizing";
            this.chkAllowColumnResizing.UseVisualStyleBackColor = true;
            // 
            // chkHideErrorsandWarnings
            // 
            resources.ApplyResources(this.chkHideErrorsandWarnings, "chkHideErrorsandWarnings");
            this.chkHideErrorsandWarnings.Name = "chkHideErrorsandWarnings";
            this.chkHideErrorsandWarnings.UseVisualStyleBackColor = true;
            // 
            // chkAutoScrolltoNewAlarms
            // 
            resources.ApplyResources(this.chkAutoScrolltoNewAlarms, "chkAutoScrolltoNewAlarms");
            this.chkAutoScrolltoNewAlarms.Name = "chkAutoScrolltoNewAlarms";
            this.chkAutoScrolltoNewAlarms.UseVisualStyleBackColor = true;
            // 
            // chkQueryOnStartup
            // 
            resources.ApplyResources(this.chkQueryOnStartup, "chkQueryOnStartup");
            this.chkQueryOnStartup.Checked = true;
            this.chkQueryOnStartup.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkQueryOnStartup.Name = "chkQueryOnStartup";
            this.chkQueryOnStartup.UseVisualStyleBackColor = true;
            // 
            // chkShowStatusBar
            // 
            resources.ApplyResources(this.chkShowStatusBar, "chkShowStatusBar");
            this.chkShowStatusBar.Checked = true;
            this.chkShowStatusBar.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkShowStatusBar.Name = "chkShowStatusBar";
            this.chkShowStatusBar.UseVisualStyleBackColor = true;
            // 
            // chkShowGrid
            // 
            resources.ApplyResources(this.chkShowGrid, "chkShowGrid");
            this.chkShowGrid.Name = "chkShowGrid";
            this.chkShowGrid.UseVisualStyleBackColor = true;
            this.chkShowGrid.CheckedChanged += new System.EventHandler(this.chkShowGrid_CheckedChanged);
            // 
            // chkShowHeading
            // 
            resources.ApplyResources(this.chkShowHeading, "chkShowHeading");
            this.chkShowHeading.Checked = true;
            this.chkShowHeading.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkShowHeading.Name = "chkShowHeading";
            this.chkShowHeading.UseVisualStyleBackColor = true;
            this.chkShowHeading.CheckedChanged += new System.EventHandler(this.chkShowHeading_CheckedChanged);
            // 
            // chkShowContextMenu
            // 
            resources.ApplyResources(this.chkShowContextMenu, "chkShowContextMenu");
            this.chkShowContextMenu.Checked = true;
            this.chkShowContextMenu.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkShowContextMenu.Name = "chkShowContextMenu";
            this.chkShowContextMenu.UseVisualStyleBackColor = true;
            this.chkShowContextMenu.CheckedChanged += new System.EventHandler(this.chkShowContextMenu_CheckedChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // cmbRowSelection
            // 
            this.cmbRowSelection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbRowSelection.FormattingEnabled = true;
            this.cmbRowSelection.Items.AddRange(new object[] {
            resources.GetString("cmbRowSelection.Items"),
            resources.GetString("cmbRowSelection.Items1"),
            resources.GetString("cmbRowSelection.Items2")});
            resources.ApplyResources(this.cmbRowSelection, "cmbRowSelection");
            this.cmbRowSelection.Name = "cmbRowSelection";
            // 
            // lblResources
            // 
            this.lblResources.FormattingEnabled = true;
            this.lblResources.Items.AddRange(new object[] {
            resources.GetString("lblResources.Items"),
            resources.GetString("lblResources.Items1"),
            resources.GetString("lblResources.Items2"),
            resources.GetString("lblResources.Items3"),
            resources.GetString("lblResources.Items4"),
            resources.GetString("lblResources.Items5"),
            resources.GetString("lblResources.Items6"),
            resources.GetString("lblResources.Items7"),
            resources.GetString("lblResources.Items8"),
            resources.GetString("lblResources.Items9"),
            resources.GetString("lblResources.Items10"),
            resources.GetString("lblResources.Items11"),
            resources.GetString("lblResources.Items12"),
            resources.GetString("lblResources.Items13"),
            resources.GetString("lblResources.Items14"),
            resources.GetString("lblResources.Items15"),
            resources.GetString("lblResources.Items16"),
            resources.GetString("lblResources.Items17"),
            resources.GetString("lblResources.Items18"),
            resources.GetString("lblResources.Items19"),
            resources.GetString("lblResources.Items20"),
            resources.GetString("lblResources.Items21"),
            resources.GetString("lblResources.Items22"),
            resources.GetString("lblResources.Items23"),
            resources.GetString("lblResources.Items24"),
            resources.GetString("lblResources.Items25"),
            resources.GetString("lblResources.Items26"),
            resources.GetString("lblResources.Items27"),
            resources.GetString("lblResources.Items28"),
            resources.GetString("lblResources.Items29"),
            resources.GetString("lblResources.Items30"),
            resources.GetString("lblResources.Items31"),
            resources.GetString("lblResources.Items32"),
            resources.GetString("lblResources.Items33"),
            resources.GetString("lblResources.Items34"),
            resources.GetString("lblResources.Items35"),
            resources.GetString("lblResources.Items36"),
            resources.GetString("lblResources.Items37"),
            resources.GetString("lblResources.Items38"),
            resources.GetString("lblResources.Items39")});
            resources.ApplyResources(this.lblResources, "lblResources");
            this.lblResources.Name = "lblResources";
            // 
            // pnlContextMenu
            // 
            this.pnlContextMenu.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlContextMenu.Controls.Add(this.checkBox16);
            this.pnlContextMenu.Controls.Add(this.checkBox17);
            this.pnlContextMenu.Controls.Add(this.checkBox12);
            this.pnlContextMenu.Controls.Add(this.checkBox13);
            this.pnlContextMenu.Controls.Add(this.checkBox11);
            this.pnlContextMenu.Controls.Add(this.checkBox10);
            this.pnlContextMenu.Controls.Add(this.lblResources);
            this.pnlContextMenu.Controls.Add(this.checkBox9);
            this.pnlContextMenu.Controls.Add(this.checkBox8);
            this.pnlContextMenu.Controls.Add(this.checkBox7);
            this.pnlContextMenu.Controls.Add(this.checkBox6);
            this.pnlContextMenu.Controls.Add(this.checkBox5);
            this.pnlContextMenu.Controls.Add(this.checkBox4);
            this.pnlContextMenu.Controls.Add(this.checkBox3);
            this.pnlContextMenu.Controls.Add(this.checkBox2);
            this.pnlContextMenu.Controls.Add(this.checkBox1);
            resources.ApplyResources(this.pnlContextMenu, "pnlContextMenu");
            this.pnlContextMenu.Name = "pnlContextMenu";
            // 
            // checkBox16
            // 
            resources.ApplyResources(this.checkBox16, "checkBox16");
            this.checkBox16.Name = "checkBox16";
            this.checkBox16.UseVisualStyleBackColor = true;
            // 
            // checkBox17
            // 
            resources.ApplyResources(this.checkBox17, "checkBox17");
            this.checkBox17.Name = "checkBox17";
            this.checkBox17.UseVisualStyleBackColor = true;
            this.checkBox17.CheckedChanged += new System.EventHandler(this.checkBox17_CheckedChanged);
            // 
            // checkBox12
            // 
            resources.ApplyResources(this.checkBox12, "checkBox12");
            this.checkBox12.Name = "checkBox12";
            this.checkBox12.UseVisualStyleBackColor = true;
            // 
            // checkBox13
            // 
            resources.ApplyResources(this.checkBox13, "checkBox13");
            this.checkBox13.Name = "checkBox13";
            this.checkBox13.UseVisualStyleBackColor = true;
            this.checkBox13.CheckedChanged += new System.EventHandler(this.checkBox13_CheckedChanged);
            // 
            // checkBox11
            // 
            resources.ApplyResources(this.checkBox11, "checkBox11");
            this.checkBox11.Name = "checkBox11";
            this.checkBox11.UseVisualStyleBackColor = true;
            // 
            // checkBox10
            // 
            resources.ApplyResources(this.checkBox10, "checkBox10");
            this.checkBox10.Name = "checkBox10";
            this.checkBox10.UseVisualStyleBackColor = true;
            // 
            // checkBox9
            // 
            resources.ApplyResources(this.checkBox9, "checkBox9");
            this.checkBox9.Name = "checkBox9";
            this.checkBox9.UseVisualStyleBackColor = true;
            // 
            // checkBox8
            // 
            resources.ApplyResources(this.checkBox8, "checkBox8");
            this.checkBox8.Name = "checkBox8";
            this.checkBox8.UseVisualStyleBackColor = true;
            // 
            // checkBox7
            // 
            resources.ApplyResources(this.checkBox7, "checkBox7");
            this.checkBox7.Name = "checkBox7";
            this.checkBox7.UseVisualStyleBackColor = true;
            // 
            // checkBox6
            // 
            resources.ApplyResources(this.checkBox6, "checkBox6");
            this.checkBox6.Name = "checkBox6";
            this.checkBox6.UseVisualStyleBackColor = true;
            // 
            // checkBox5
            // 
            resources.ApplyResources(this.checkBox5, "checkBox5");
            this.checkBox5.Name = "checkBox5";
            this.checkBox5.UseVisualStyleBackColor = true;
            // 
            // checkBox4
            // 
            resources.ApplyResources(this.checkBox4, "checkBox4");
            this.checkBox4.Name = "checkBox4";
            this.checkBox4.UseVisualStyleBackColor = true;
            this.checkBox4.CheckedChanged += new System.EventHandler(this.checkBox4_CheckedChanged);
            // 
            // checkBox3
            // 
            resources.ApplyResources(this.checkBox3, "checkBox3");
            this.checkBox3.Name = "checkBox3";
            this.checkBox3.UseVisualStyleBackColor = true;
            // 
            // checkBox2
            // 
            resources.ApplyResources(this.checkBox2, "checkBox2");
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.UseVisualStyleBackColor = true;
            this.checkBox2.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
            // 
            // checkBox1
            // 
            resources.ApplyResources(this.checkBox1, "checkBox1");
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.pnlContextMenu);
            this.panel1.Controls.Add(this.panel5);
            this.panel1.Controls.Add(this.panel4);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // panel5
            // 
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Controls.Add(this.lstHide);
            this.panel5.Controls.Add(this.lstUnshelve);
            this.panel5.Controls.Add(this.lstShelve);
            this.panel5.Controls.Add(this.lstAct);
            this.panel5.Controls.Add(this.panel6);
            this.panel5.Name = "panel5";
            // 
            // lstUnshelve
            // 
            this.lstUnshelve.CheckBoxes = true;
            this.lstUnshelve.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader5});
            resources.ApplyResources(this.lstUnshelve, "lstUnshelve");
            this.lstUnshelve.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lstUnshelve.Name = "lstUnshelve";
            this.lstUnshelve.UseCompatibleStateImageBehavior = false;
            this.lstUnshelve.View = System.Windows.Forms.View.Details;
            this.lstUnshelve.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lstUnshelve_ItemChecked);
            this.lstUnshelve.EnabledChanged += new System.EventHandler(this.lstUnshelve_EnabledChanged);
            // 
            // columnHeader5
            // 
            resources.ApplyResources(this.columnHeader5, "columnHeader5");
            // 
            // lstShelve
            // 
            this.lstShelve.CheckBoxes = true;
            this.lstShelve.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            resources.ApplyResources(this.lstShelve, "lstShelve");
            this.lstShelve.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lstShelve.Name = "lstShelve";
            this.lstShelve.UseCompatibleStateImageBehavior = false;
            this.lstShelve.View = System.Windows.Forms.View.Details;
            this.lstShelve.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lstShelve_ItemChecked);
            this.lstShelve.EnabledChanged += new System.EventHandler(this.lstShelve_EnabledChanged);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // panel6
            // 
            resources.ApplyResources(this.panel6, "panel6");
            this.panel6.Name = "panel6";
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.chkShowContextMenu);
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Controls.Add(this.chkRequiredShelveSignature);
            this.panel2.Controls.Add(this.lblToPriority);
            this.panel2.Controls.Add(this.lblFromPriority);
            this.panel2.Controls.Add(this.txtToPriority);
            this.panel2.Controls.Add(this.txtFromPriority);
            this.panel2.Controls.Add(this.chkRequiresACKSignature);
            this.panel2.Controls.Add(this.cmbRowSelection);
            this.panel2.Controls.Add(this.label2);
            this.panel2.Controls.Add(this.txtSeconds);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.lblPageName);
            this.panel2.Controls.Add(this.chkAutoResumeAfter);
            this.panel2.Controls.Add(this.chkEnableRetainHidden);
            this.panel2.Controls.Add(this.txtNoRecordsMessage);
            this.panel2.Controls.Add(this.chkShowCustomNoRecordsMessage);
            this.panel2.Controls.Add(this.chkAllowColumnResizing);
            this.panel2.Controls.Add(this.chkHideErrorsandWarnings);
            this.panel2.Controls.Add(this.chkAutoScrolltoNewAlarms);
            this.panel2.Controls.Add(this.chkQueryOnStartup);
            this.panel2.Controls.Add(this.chkShowStatusBar);
            this.panel2.Controls.Add(this.chkShowGrid);
            this.panel2.Controls.Add(this.chkShowHeading);
            this.panel2.Name = "panel2";
            // 
            // chkRequiredShelveSignature
            // 
            resources.ApplyResources(this.chkRequiredShelveSignature, "chkRequiredShelveSignature");
            this.chkRequiredShelveSignature.Name = "chkRequiredShelveSignature";
            this.chkRequiredShelveSignature.UseVisualStyleBackColor = true;
            // 
            // lblToPriority
            // 
            resources.ApplyResources(this.lblToPriority, "lblToPriority");
            this.lblToPriority.Name = "lblToPriority";
            // 
            // lblFromPriority
            // 
            resources.ApplyResources(this.lblFromPriority, "lblFromPriority");
            this.lblFromPriority.Name = "lblFromPriority";
            // 
            // txtToPriority
            // 
            resources.ApplyResources(this.txtToPriority, "txtToPriority");
            this.txtToPriority.InputType = ArchestrA.AlarmGrid.UI.CommonControl.TextBoxControl.Input_Type.INT;
            this.txtToPriority.Name = "txtToPriority";
            // 
            // txtFromPriority
            // 
            resources.ApplyResources(this.txtFromPriority, "txtFromPriority");
            this.txtFromPriority.InputType = ArchestrA.AlarmGrid.UI.CommonControl.TextBoxControl.Input_Type.INT;
            this.txtFromPriority.Name = "txtFromPriority";
            // 
            // chkRequiresACKSignature
            // 
            resources.ApplyResources(this.chkRequiresACKSignature, "chkRequiresACKSignature");
            this.chkRequiresACKSignature.Name = "chkRequiresACKSignature";
            this.chkRequiresACKSignature.UseVisualStyleBackColor = true;
            this.chkRequiresACKSignature.CheckedChanged += new System.EventHandler(this.chkRequiresACKSignature_CheckedChanged);
            // 
            // txtSeconds
            // 
            resources.ApplyResources(this.txtSeconds, "txtSeconds");
            this.txtSeconds.InputType = ArchestrA.AlarmGrid.UI.CommonControl.TextBoxControl.Input_Type.INT;
            this.txtSeconds.Name = "txtSeconds";
            // 
            // panel3
            // 
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // panel8
            // 
            resources.ApplyResources(this.panel8, "panel8");
            this.panel8.Name = "panel8";
            // 
            // RuntimeBehaviorControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel8);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel3);
            this.Name = "RuntimeBehaviorControl";
            this.Load += new System.EventHandler(this.RuntimeBehaviorControl_Load);
            this.pnlContextMenu.ResumeLayout(false);
            this.pnlContextMenu.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        #region List Item Helpers

        private void LoadActList()
        {
            foreach (ListViewItem item in lstAct.Items)
            {
                SetListViewItemValue(item);
            }
        }

        private void LoadHideList()
        {
            foreach (ListViewItem item in lstHide.Items)
            {
                SetListViewItemValue(item);
            }
        }

        private void SetListViewItemValue(ListViewItem item)
        {
            if (item == null || item.Tag == null)
                throw new ContextMenuException(StringUtil.GetErrorMessage("CANT_SET_ITEM"));

            Type type = GridControl.ContextMenu.GetType();
            Reflection.PropertyInfo pi = type.GetProperty(item.Tag.ToString());
            if (pi == null)
                throw new ContextMenuException(StringUtil.GetErrorMessage("CANT_FIND_PROPERTY"));

            object value = pi.GetValue(GridControl.ContextMenu, null);
            if (value is bool)
            {
                item.Checked = (bool)value;
            }
            else
            {
                throw new ContextMenuException(StringUtil.GetErrorMessage("PROPERTY_BOOLEAN_TYPE_ERROR"));
            }
        }

        /// <summary>
        /// update object in entity.
        /// </summary>
        /// <param name="item"></param>
        private void SaveListViewItemValue(ListViewItem item)
        {
            if (item == null || item.Tag == null)
                throw new ContextMenuException(StringUtil.GetErrorMessage("CANT_SET_ITEM"));

            Type type = GridControl.ContextMenu.GetType();
            Reflection.PropertyInfo pi = type.GetProperty(item.Tag.ToString());
            if (pi == null)
                throw new ContextMenuException(StringUtil.GetErrorMessage("CANT_FIND_PROPERTY"));

            pi.SetValue(GridControl.ContextMenu, item.Checked, null);
        }

        private void SaveActList()
        {
            foreach (ListViewItem item in lstAct.Items)
            {
                SaveListViewItemValue(item);
            }
        }

        private void SaveHideList()
        {
            foreach (ListViewItem item in lstHide.Items)
            {
                SaveListViewItemValue(item);
            }
        }
        #endregion List Item Helpers
        private ListViewItem listViewItem1;
        private ListViewItem listViewItem2;
        private ListViewItem listViewItem3;
        private ListViewItem listViewItem4;
        private ListViewItem listViewItem5;
        private ListViewItem listViewItem6;
        private ListViewItem listViewItem7;
        private ListViewItem listViewItem8;
        private ListViewItem listViewItem9;
        private ListViewItem listViewItem10;
        private ListViewItem listViewItem11;
        private ListViewItem listViewItem12;
        private ListViewItem listViewItem13;
        private ListViewItem listViewItem14;
        private ListViewItem listViewItem15;
        private ListViewItem listViewItem16;
        private ListViewItem listViewItem17;
        private ListViewItem listViewItem18;
        private ListViewItem listViewItem19;
        private ListViewItem listViewItem20;
        private ListViewItem listViewItem21;
        private ListViewItem listViewItem22;
        private ListViewItem listViewItem23;
        private ListViewItem listViewItem24;
        private ListViewItem listViewItem25;
        private ListViewItem listViewItem26;
        private ListViewItem listViewItem27;
        private ListViewItem listViewItem28;
        private ListViewItem listViewItem29;
        private ListViewItem listViewItem30;
        private ListViewItem listViewItem31;
        private ListViewItem listViewItem32;
        private ListViewItem listViewItem33;
        private ListViewItem listViewItem34;
        private ListViewItem listViewItem35;
        private ListViewItem listViewItem36;
        private ListViewItem listViewItem37;
        private ListViewItem listViewItem38;
        private ListViewItem listViewItem39;
        private ListViewItem listViewItem40;



        private System.Windows.Forms.ListView lstAct;

        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblPageName;
        private System.Windows.Forms.CheckBox chkAutoResumeAfter;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ListView lstShelve;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ListView lstUnshelve;        
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ListView lstHide;
        private System.Windows.Forms.CheckBox chkEnableRetainHidden;
        private System.Windows.Forms.TextBox txtNoRecordsMessage;
        private System.Windows.Forms.CheckBox chkShowCustomNoRecordsMessage;
        private System.Windows.Forms.CheckBox chkAllowColumnResizing;
        private System.Windows.Forms.CheckBox chkHideErrorsandWarnings;
        private System.Windows.Forms.CheckBox chkAutoScrolltoNewAlarms;
        private System.Windows.Forms.CheckBox chkQueryOnStartup;
        private System.Windows.Forms.CheckBox chkShowStatusBar;
        private System.Windows.Forms.CheckBox chkShowGrid;
        private System.Windows.Forms.CheckBox chkShowHeading;
        private System.Windows.Forms.CheckBox chkShowContextMenu;
        private CommonControl.TextBoxControl txtSeconds;
        private System.Windows.Forms.ComboBox cmbRowSelection;
        private System.Windows.Forms.ListBox lblResources;

        private System.Windows.Forms.Panel pnlContextMenu;
        private System.Windows.Forms.CheckBox checkBox11;
        private System.Windows.Forms.CheckBox checkBox10;
        private System.Windows.Forms.CheckBox checkBox9;
        private System.Windows.Forms.CheckBox checkBox8;
        private System.Windows.Forms.CheckBox checkBox7;
        private System.Windows.Forms.CheckBox checkBox6;
        private System.Windows.Forms.CheckBox checkBox5;
        private System.Windows.Forms.CheckBox checkBox4;
        private System.Windows.Forms.CheckBox checkBox3;
        private System.Windows.Forms.CheckBox checkBox2;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel8;
        private System.Windows.Forms.Label lblToPriority;
        private System.Windows.Forms.Label lblFromPriority;
        private CommonControl.TextBoxControl txtToPriority;
        private CommonControl.TextBoxControl txtFromPriority;
        private System.Windows.Forms.CheckBox chkRequiresACKSignature;
        private System.Windows.Forms.CheckBox checkBox16;
        private System.Windows.Forms.CheckBox checkBox17;
        private System.Windows.Forms.CheckBox checkBox12;
        private System.Windows.Forms.CheckBox checkBox13;
        private System.Windows.Forms.CheckBox chkRequiredShelveSignature;
    }
}
