/*
 * Shows a modal dialog for editing the outputs a sequencer step sets on entry and on exit. The
 * constructor builds lookup tables from seqProg.m_InOuts, finds the step by case-insensitive name,
 * lets it fill both list views and the two tables of still-unused aliases, and records which
 * aliases were shown at the start. The add and remove handlers move an alias between a list view
 * and its unused table, keeping rows in configuration order and numbered from 1. OK writes every
 * row that has a value into the step and deletes aliases that were shown at the start but no
 * longer carry a value. Resize empties and refills both lists around the relayout and reopens any
 * in-place editor that was active.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using ArchestraEditorFramework;
namespace SequencerEditor
{
	
	public class OutputEditDlg : Form
	{
	    /// <summary>
	    /// Floor for the client size; the Resize handler snaps the form back to it, and the
	    /// designer panels are created this wide.
	    /// </summary>
	    private const int minFormWidth = 542;
		private const int minFormHeight = 273;
		
		private System.Windows.Forms.Label stepNameLlabel;
		private System.Windows.Forms.TextBox stepNameTextBox;
		private System.Windows.Forms.Label stepNumberLabel;
		private System.Windows.Forms.TextBox stepNumberTextBox;
		private System.Windows.Forms.Button OKButton;
		private System.Windows.Forms.Button cancelButton;
		private System.ComponentModel.Container components = null;

		private System.Windows.Forms.Panel entryPanel;
		private System.Windows.Forms.Panel exitPanel;
		private System.Windows.Forms.Button entryRemoveOutputButton;
		private System.Windows.Forms.Button entryAddOutputButton;
		private System.Windows.Forms.Label entryListLabel;
		private ArchestraEditorFramework.OutputsListView  entryListView;
		private System.Windows.Forms.ColumnHeader entryNoColumn;
		private System.Windows.Forms.ColumnHeader entryAliasNameColumn;
		private System.Windows.Forms.ColumnHeader entryValueColumn;
		private System.Windows.Forms.Button exitRemoveOutputButton;
		private System.Windows.Forms.Button exitAddOutputButton;
		private System.Windows.Forms.Label exitListLabel;
		private ArchestraEditorFramework.OutputsListView  exitListView;
		private System.Windows.Forms.ColumnHeader exitNoColumn;
		private System.Windows.Forms.ColumnHeader exitAliasNameColumn;
		private System.Windows.Forms.ColumnHeader exitValueColumn;

		private string m_stepName;
		private SequencerProgram m_seqProg;
		private SequencerEditor m_editor;
		/// <summary>
		/// Maps each alias name to its index in m_InOuts; AddNewOutput uses it to order rows and
		/// RemoveOutput to rebuild the unused-table key.
		/// </summary>
		private Hashtable configuredAliases;  
		/// <summary>
		/// Maps each lower-cased alias to the alias as configured; it is handed to both
		/// OutputsListView instances.
		/// </summary>
		public Hashtable allAliasesLowerCase;  
		/// <summary>
		/// Index-to-alias entries for aliases not currently in the entry list; AddNewOutput takes
		/// from it and RemoveOutput returns to it.
		/// </summary>
		public Hashtable unusedOnEntryOutputs;  
		public Hashtable unusedOnExitOutputs;  

		/// <summary>
		/// Alias-to-row table of the entry outputs shown when the dialog opened; on OK, aliases
		/// still present with a value are dropped from it and whatever remains is deleted from the
		/// step.
		/// </summary>
		public Hashtable OnEntryOutputsBefore;
		public Hashtable OnExitOutputsBefore;

		private Panel panelTop;
		private Panel panelOutputsLabels;
		private Panel panelEntryLabels;
		private Panel panelExitLabels;
		private Panel panelLists;
		/// <summary>
		/// Stays null when no step matches the given name.
		/// </summary>
		private Step m_CurrentStep;
 
		public OutputEditDlg(string stepName, ref SequencerProgram seqProg, ref SequencerEditor editor)
		{
			// GetCount returns a long, so the int loop counter below is compared against a long.
			long inOutCounter = seqProg.m_InOuts.GetCount();
 
			// count the outputs that can be added to the entry and exit list
			unusedOnEntryOutputs = new Hashtable();
			unusedOnExitOutputs = new Hashtable();
			configuredAliases = new Hashtable();
			allAliasesLowerCase = new Hashtable();
			OnEntryOutputsBefore = new Hashtable();
			OnExitOutputsBefore = new Hashtable();
			// Hashtable.Add throws ArgumentException on a repeated key, so two aliases with the
			// same name, or the same name after ToLower, fail here. Example: names Pump and Valve
			// give configuredAliases {Pump:0, Valve:1} and both unused tables {0:Pump, 1:Valve}.
			for (int counter=0; counter<inOutCounter; counter++)
			{
				configuredAliases.Add(seqProg.m_InOuts[counter].m_name, counter);
				allAliasesLowerCase.Add(seqProg.m_InOuts[counter].m_name.ToLower(), seqProg.m_InOuts[counter].m_name);
				unusedOnEntryOutputs.Add(counter, seqProg.m_InOuts[counter].m_name);
				unusedOnExitOutputs.Add(counter, seqProg.m_InOuts[counter].m_name);
			}
			// The editor and the alias tables must be set before InitializeComponent, because it
			// passes them to the OutputsListView constructors.
			m_editor = editor;

			//
			// Required for Windows Form Designer support
			//

			

			InitializeComponent();
			// Single selection matters because RemoveOutput and the Resize handler only look at
			// SelectedItems[0].
			entryListView.MultiSelect = false;
			exitListView.MultiSelect = false;

			m_stepName = stepName;
			m_seqProg = seqProg;

			// Localized texts replace the designer defaults set in InitializeComponent.
			OKButton.Text = Convert.ToString(m_editor.GetLocalizedText("OKLabel","ArchestrA:Sequencer1.aadct"));
			cancelButton.Text = Convert.ToString(m_editor.GetLocalizedText("CancelLabel","ArchestrA:Sequencer1.aadct"));
			stepNameLlabel.Text = Convert.ToString(m_editor.GetLocalizedText("StepNameLabel","ArchestrA:Sequencer1.aadct"));
			stepNumberLabel.Text = Convert.ToString(m_editor.GetLocalizedText("StepNumberLabel","ArchestrA:Sequencer1.aadct"));
			entryListLabel.Text = Convert.ToString(m_editor.GetLocalizedText("EntryListLabel","ArchestrA:Sequencer1.aadct"));
			exitListLabel.Text = Convert.ToString(m_editor.GetLocalizedText("ExitListLabel","ArchestrA:Sequencer1.aadct"));
			entryListView.Columns[0].Text = Convert.ToString(m_editor.GetLocalizedText("NoColumnLabel","ArchestrA:Sequencer1.aadct"));
			entryListView.Columns[1].Text = Convert.ToString(m_editor.GetLocalizedText("AliasNameColumnLabel","ArchestrA:Sequencer1.aadct"));
			entryListView.Columns[2].Text = Convert.ToString(m_editor.GetLocalizedText("ValueColumnLabel","ArchestrA:Sequencer1.aadct"));
			exitListView.Columns[0].Text = Convert.ToString(m_editor.GetLocalizedText("NoColumnLabel","ArchestrA:Sequencer1.aadct"));
			exitListView.Columns[1].Text = Convert.ToString(m_editor.GetLocalizedText("AliasNameColumnLabel","ArchestrA:Sequencer1.aadct"));
			exitListView.Columns[2].Text = Convert.ToString(m_editor.GetLocalizedText("ValueColumnLabel","ArchestrA:Sequencer1.aadct"));
			this.Text=Convert.ToString(m_editor.GetLocalizedText("EditOutputs","ArchestrA:Sequencer1.aadct"));

			stepNameTextBox.Text = stepName;

			// retrieve the outputs already configured for on-entry and on-exit and show them in the lists.
			foreach (Step step in m_seqProg.m_Steps)
			{
				// The first case-insensitive match wins because of the break; if none matches, the
				// lists and step number stay empty and both "before" tables stay empty.
				if (String.Compare(step.m_name, m_stepName, true) == 0)
				{
					m_CurrentStep = step;
					// get the number of the step selected
					stepNumberTextBox.Text = step.GetStepNumber().ToString();

					// The step fills both list views and receives the unused tables by reference.
					step.DisplayOutputValues(entryListView, exitListView, configuredAliases, ref unusedOnEntryOutputs, ref unusedOnExitOutputs);

					for (int ii = 0; ii < entryListView.Items.Count; ii++)
					{
						// Keyed by the alias column text; Hashtable.Add throws if the same alias
						// appears twice in one list.
						OnEntryOutputsBefore.Add(entryListView.Items[ii].SubItems[1].Text, ii);
					}
					for (int ii = 0; ii < exitListView.Items.Count; ii++)
					{
						OnExitOutputsBefore.Add(exitListView.Items[ii].SubItems[1].Text, ii);
					}
					break;
				}
			}
			// The list views get the same unused tables the add and remove handlers change.
			entryListView.unusedAliases = this.unusedOnEntryOutputs;
			exitListView.unusedAliases = this.unusedOnExitOutputs;

			// enable/disable add/remove buttons and output list depending on current state of sequencer program
			entryAddOutputButton.Enabled = !m_editor.IsStepPrgLocked();
			exitAddOutputButton.Enabled = !m_editor.IsStepPrgLocked();
			entryRemoveOutputButton.Enabled = !m_editor.IsStepPrgLocked();
			exitRemoveOutputButton.Enabled = !m_editor.IsStepPrgLocked();

			entryListView.ReadOnly = m_editor.IsStepPrgLocked();
			exitListView.ReadOnly = m_editor.IsStepPrgLocked();

			// Further disables the remove button of any list that is empty.
			EnableDeleteButton(entryListView, entryRemoveOutputButton);
			EnableDeleteButton(exitListView, exitRemoveOutputButton);
			
			// Raising the height above the designer's 273 raises Resize, which lays the two list
			// panels out for the new size.
			this.SuspendLayout();
			this.Height = 400;
			this.ResumeLayout();

			OKButton.Select();
		}

		/// <summary>
		/// Releases the designer component container when disposing is true.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// Builds the control tree: panelTop docks at the top with the step fields, OK/Cancel and
		/// the list labels, while panelLists fills the rest with the entry and exit panels side by
		/// side. It also hooks the Resize and Closing handlers.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(OutputEditDlg));
			this.stepNameLlabel = new System.Windows.Forms.Label();
			this.stepNameTextBox = new System.Windows.Forms.TextBox();
			this.stepNumberLabel = new System.Windows.Forms.Label();
			this.stepNumberTextBox = new System.Windows.Forms.TextBox();
			this.OKButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.entryPanel = new System.Windows.Forms.Panel();
			this.entryRemoveOutputButton = new System.Windows.Forms.Button();
			this.entryAddOutputButton = new System.Windows.Forms.Button();
			this.entryListLabel = new System.Windows.Forms.Label();
			this.entryNoColumn = new System.Windows.Forms.ColumnHeader();
			this.entryAliasNameColumn = new System.Windows.Forms.ColumnHeader();
			this.entryValueColumn = new System.Windows.Forms.ColumnHeader();
			this.exitPanel = new System.Windows.Forms.Panel();
			this.exitRemoveOutputButton = new System.Windows.Forms.Button();
			this.exitAddOutputButton = new System.Windows.Forms.Button();
			this.exitListLabel = new System.Windows.Forms.Label();
			this.exitNoColumn = new System.Windows.Forms.ColumnHeader();
			this.exitAliasNameColumn = new System.Windows.Forms.ColumnHeader();
			this.exitValueColumn = new System.Windows.Forms.ColumnHeader();
			this.panelTop = new System.Windows.Forms.Panel();
			this.entryListView = new ArchestraEditorFramework.OutputsListView (this.configuredAliases, this.allAliasesLowerCase, this.m_editor);
			this.exitListView = new ArchestraEditorFramework.OutputsListView (this.configuredAliases, this.allAliasesLowerCase, this.m_editor);
			this.panelOutputsLabels = new System.Windows.Forms.Panel();
			this.panelExitLabels = new System.Windows.Forms.Panel();
			this.panelEntryLabels = new System.Windows.Forms.Panel();
			this.panelLists = new System.Windows.Forms.Panel();
			this.panelTop.SuspendLayout();
			this.panelOutputsLabels.SuspendLayout();
			this.panelExitLabels.SuspendLayout();
			this.panelEntryLabels.SuspendLayout();
			this.panelLists.SuspendLayout();
			this.SuspendLayout();
			// 
			// stepNameLlabel
			// 
			this.stepNameLlabel.Location = new System.Drawing.Point(8, 32);
			this.stepNameLlabel.Name = "stepNameLlabel";
			this.stepNameLlabel.TabIndex = 2;
			this.stepNameLlabel.Text = "step name:";
			// 
			// stepNameTextBox
			// 
			this.stepNameTextBox.Location = new System.Drawing.Point(120, 32);
			this.stepNameTextBox.Name = "stepNameTextBox";
			this.stepNameTextBox.ReadOnly = true;
			this.stepNameTextBox.Size = new System.Drawing.Size(216, 20);
			this.stepNameTextBox.TabIndex = 3;
			this.stepNameTextBox.Text = "";
			// 
			// stepNumberLabel
			// 
			this.stepNumberLabel.Location = new System.Drawing.Point(8, 8);
			this.stepNumberLabel.Name = "stepNumberLabel";
			this.stepNumberLabel.TabIndex = 0;
			this.stepNumberLabel.Text = "step number:";
			// 
			// stepNumberTextBox
			// 
			this.stepNumberTextBox.Location = new System.Drawing.Point(120, 8);
			this.stepNumberTextBox.Name = "stepNumberTextBox";
			this.stepNumberTextBox.ReadOnly = true;
			this.stepNumberTextBox.Size = new System.Drawing.Size(40, 20);
			this.stepNumberTextBox.TabIndex = 1;
			this.stepNumberTextBox.Text = "";
			// 
			// OKButton
			// 
			this.OKButton.Anchor = (System.Windows.Forms.AnchorStyles.Right);
			this.OKButton.Location = new System.Drawing.Point(460, 3);
			this.OKButton.Name = "OKButton";
			this.OKButton.TabIndex = 4;
			this.OKButton.Text = "ok";
			this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = (System.Windows.Forms.AnchorStyles.Right);
			this.cancelButton.Location = new System.Drawing.Point(460, 30);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.TabIndex = 5;
			this.cancelButton.Text = "cancel";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// entryPanel
			// 
			this.entryPanel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.entryPanel.Location = new System.Drawing.Point(8, 2);
			this.entryPanel.Name = "entryPanel";
			this.entryPanel.Controls.Add(entryListView);
			this.entryPanel.Size = new System.Drawing.Size(260, 160);
			this.entryPanel.TabIndex = 0;
			// 
			// entryRemoveOutputButton
			// 
			this.entryRemoveOutputButton.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.entryRemoveOutputButton.Location = new System.Drawing.Point(236, 13);
			this.entryRemoveOutputButton.Name = "entryRemoveOutputButton";
			this.entryRemoveOutputButton.Size = new System.Drawing.Size(24, 23);
			this.entryRemoveOutputButton.TabIndex = 2;
			this.entryRemoveOutputButton.Image = ((System.Drawing.Image)(resources.GetObject("entryRemoveOutputButton.Image")));
			this.entryRemoveOutputButton.Click += new System.EventHandler(this.entryRemoveOutputButton_Click);
			// 
			// entryAddOutputButton
			// 
			this.entryAddOutputButton.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.entryAddOutputButton.Location = new System.Drawing.Point(206, 13);
			this.entryAddOutputButton.Name = "entryAddOutputButton";
			this.entryAddOutputButton.Size = new System.Drawing.Size(24, 23);
			this.entryAddOutputButton.TabIndex = 1;
			this.entryAddOutputButton.Image = ((System.Drawing.Image)(resources.GetObject("entryAddOutputButton.Image")));
			this.entryAddOutputButton.Click += new System.EventHandler(this.entryAddOutputButton_Click);
			// 
			// entryListLabel
			// 
			this.entryListLabel.Location = new System.Drawing.Point(0, 16);
			this.entryListLabel.Name = "entryListLabel";
			this.entryListLabel.Size = new System.Drawing.Size(160, 20);
			this.entryListLabel.TabIndex = 0;
			this.entryListLabel.Text = "outputs set on entry:";
			// 
			// entryListView
			// 
			this.entryListView.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom |
				System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.entryListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						  this.entryNoColumn,
																						  this.entryAliasNameColumn,
																						  this.entryValueColumn});
			this.entryListView.DoubleClickEdit = false;
			this.entryListView.FullRowSelect = true;
			this.entryListView.GridLines = true;
			this.entryListView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.entryListView.HideSelection = false;
			this.entryListView.Location = new System.Drawing.Point(0, 0);
			this.entryListView.Name = "entryListView";
			this.entryListView.ReadOnly = false;
			this.entryListView.Size = new System.Drawing.Size(260, 155);
			this.entryListView.TabIndex = 1;
			this.entryListView.View = System.Windows.Forms.View.Details;
			// 
			// entryNoColumn
			// 
			this.entryNoColumn.Text = "no";
			this.entryNoColumn.Width = 30;
			// 
			// entryAliasNameColumn
			// 
			this.entryAliasNameColumn.Text = "alias name";
			this.entryAliasNameColumn.Width = 90;
			// 
			// entryValueColumn
			// 
			this.entryValueColumn.Text = "value";
			this.entryValueColumn.Width = 140;
			// 
			// exitPanel
			// 
			this.exitPanel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom |
				System.Windows.Forms.AnchorStyles.Right);
			this.exitPanel.Location = new System.Drawing.Point(276, 2);
			this.exitPanel.Controls.Add(exitListView);
			this.exitPanel.Name = "exitPanel";
			this.exitPanel.Size = new System.Drawing.Size(260, 160);
			this.exitPanel.TabIndex = 1;
			// 
			// exitRemoveOutputButton
			// 
			this.exitRemoveOutputButton.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.exitRemoveOutputButton.Location = new System.Drawing.Point(236, 13);
			this.exitRemoveOutputButton.Name = "exitRemoveOutputButton";
			this.exitRemoveOutputButton.Size = new System.Drawing.Size(24, 23);
			this.exitRemoveOutputButton.TabIndex = 2;
			this.exitRemoveOutputButton.Image = ((System.Drawing.Image)(resources.GetObject("exitRemoveOutputButton.Image")));
			this.exitRemoveOutputButton.Click += new System.EventHandler(this.exitRemoveOutputButton_Click);
			// 
			// exitAddOutputButton
			// 
			this.exitAddOutputButton.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.exitAddOutputButton.Location = new System.Drawing.Point(208, 13);
			this.exitAddOutputButton.Name = "exitAddOutputButton";
			this.exitAddOutputButton.Size = new System.Drawing.Size(24, 23);
			this.exitAddOutputButton.TabIndex = 1;
			this.exitAddOutputButton.Image = ((System.Drawing.Image)(resources.GetObject("exitAddOutputButton.Image")));
			this.exitAddOutputButton.Click += new System.EventHandler(this.exitAddOutputButton_Click);
			// 
			// exitListLabel
			// 
			this.exitListLabel.Location = new System.Drawing.Point(0, 16);
			this.exitListLabel.Name = "exitListLabel";
			this.exitListLabel.Size = new System.Drawing.Size(160, 20);
			this.exitListLabel.TabIndex = 0;
			this.exitListLabel.Text = "outputs set on exit:";
			// 
			// exitListView
			// 
			this.exitListView.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom |
				System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.exitListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						 this.exitNoColumn,
																						 this.exitAliasNameColumn,
																						 this.exitValueColumn});
			this.exitListView.DoubleClickEdit = false;
			this.exitListView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.exitListView.FullRowSelect = true;
			this.exitListView.GridLines = true;
			this.exitListView.HideSelection = false;
			this.exitListView.Location = new System.Drawing.Point(0, 0);
			this.exitListView.Name = "exitListView";
			this.exitListView.ReadOnly = false;
			this.exitListView.Size = new System.Drawing.Size(260, 155);
			this.exitListView.TabIndex = 1;
			this.exitListView.View = System.Windows.Forms.View.Details;
			// 
			// exitNoColumn
			// 
			this.exitNoColumn.Text = "no";
			this.exitNoColumn.Width = 30;
			// 
			// exitAliasNameColumn
			// 
			this.exitAliasNameColumn.Text = "alias name";
			this.exitAliasNameColumn.Width = 90;
			// 
			// exitValueColumn
			// 
			this.exitValueColumn.Text = "value";
			this.exitValueColumn.Width = 140;
			// 
			// panelTop
			// 
			this.panelTop.Controls.Add(this.panelOutputsLabels);
			this.panelTop.Controls.Add(this.stepNameLlabel);
			this.panelTop.Controls.Add(this.stepNameTextBox);
			this.panelTop.Controls.Add(this.OKButton);
			this.panelTop.Controls.Add(this.stepNumberLabel);
			this.panelTop.Controls.Add(this.stepNumberTextBox);
			this.panelTop.Controls.Add(this.cancelButton);
			this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelTop.Location = new System.Drawing.Point(0, 0);
			this.panelTop.Name = "panelTop";
			this.panelTop.Size = new System.Drawing.Size(minFormWidth, 102);
			this.panelTop.TabIndex = 0;
			// 
			// panelOutputsLabels
			// 
			this.panelOutputsLabels.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left |
				System.Windows.Forms.AnchorStyles.Right);
			this.panelOutputsLabels.Controls.Add(this.panelExitLabels);
			this.panelOutputsLabels.Controls.Add(this.panelEntryLabels);
			this.panelOutputsLabels.Location = new System.Drawing.Point(0, 60);
			this.panelOutputsLabels.Name = "panelOutputsLabels";
			this.panelOutputsLabels.Size = new System.Drawing.Size(minFormWidth, 40);
			this.panelOutputsLabels.TabIndex = 6;
			// 
			// panelExitLabels
			// 
			this.panelExitLabels.Controls.Add(this.exitListLabel);
			this.panelExitLabels.Controls.Add(this.exitRemoveOutputButton);
			this.panelExitLabels.Controls.Add(this.exitAddOutputButton);
			this.panelExitLabels.Location = new System.Drawing.Point(276, 2);
			this.panelExitLabels.Name = "panelExitLabels";
			this.panelExitLabels.Size = new System.Drawing.Size(260, 35);
			this.panelExitLabels.TabIndex = 1;
			// 
			// panelEntryLabels
			// 
			this.panelEntryLabels.Controls.Add(this.entryListLabel);
			this.panelEntryLabels.Controls.Add(this.entryRemoveOutputButton);
			this.panelEntryLabels.Controls.Add(this.entryAddOutputButton);
			this.panelEntryLabels.Location = new System.Drawing.Point(8, 2);
			this.panelEntryLabels.Name = "panelEntryLabels";
			this.panelEntryLabels.Size = new System.Drawing.Size(260, 35);
			this.panelEntryLabels.TabIndex = 0;
			// 
			// panelLists
			// 
			this.panelLists.Controls.Add(this.entryPanel);
			this.panelLists.Controls.Add(this.exitPanel);
			this.panelLists.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelLists.Location = new System.Drawing.Point(0, 102);
			this.panelLists.Name = "panelLists";
			this.panelLists.Size = new System.Drawing.Size(minFormWidth, 171);
			this.panelLists.TabIndex = 1;
			// 
			// OutputEditDlg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(minFormWidth, minFormHeight);
			this.Controls.Add(panelLists);
			this.Controls.Add(panelTop);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OutputEditDlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "edit outputs";
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Resize += new System.EventHandler(this.OutputEditDlg_Resize);
            this.Closing += new CancelEventHandler(OutputEditDlg_Closing);
			panelTop.ResumeLayout(false);
			panelOutputsLabels.ResumeLayout(false);
			panelExitLabels.ResumeLayout(false);
			panelEntryLabels.ResumeLayout(false);
			panelLists.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// A row with an empty value column counts as incomplete; the user may go on saving or stay
		/// in the dialog.
		/// </summary>
		private void OKButton_Click(object sender, System.EventArgs e)
		{
			// check whether a value has been set for all configured outputs
			bool entryIncomplete=false;
			bool exitIncomplete=false;
			// Stops at the first incomplete row; one is enough to trigger the warning.
			foreach (ListViewItem item in entryListView.Items)
			{
				if (item.SubItems[2].Text=="")
				{
					entryIncomplete=true;
					break;
				}
			}
			foreach (ListViewItem item in exitListView.Items)
			{
				if (item.SubItems[2].Text=="")
				{
					exitIncomplete=true;
					break;
				}
			}
			if (entryIncomplete || exitIncomplete)
			{
				// ask the user whether the dialog should be closed anyway
				string onEvent;
				// Picks the event text inserted at {0} of the NonConfiguredOutputs message.
				if (entryIncomplete && exitIncomplete)
					onEvent=string.Format(Convert.ToString(m_editor.GetLocalizedText("OnEntryExit","ArchestrA:Sequencer1.aadct")));
				else if(entryIncomplete)
					onEvent=string.Format(Convert.ToString(m_editor.GetLocalizedText("OnEntry","ArchestrA:Sequencer1.aadct")));
				else
					onEvent=string.Format(Convert.ToString(m_editor.GetLocalizedText("OnExit","ArchestrA:Sequencer1.aadct")));

				string msg=string.Format(Convert.ToString(m_editor.GetLocalizedText("NonConfiguredOutputs","ArchestrA:Sequencer1.aadct")), onEvent);
				string caption=string.Format(Convert.ToString(m_editor.GetLocalizedText("ArchestrAIDE","ArchestrA:Sequencer1.aadct")));
				string yesButton=string.Format(Convert.ToString(m_editor.GetLocalizedText("OKButtonText","ArchestrA:Sequencer1.aadct")));
				string noButton=string.Format(Convert.ToString(m_editor.GetLocalizedText("CancelButtonText","ArchestrA:Sequencer1.aadct")));
				MessageBoxButtons buttons=MessageBoxButtons.YesNo;
				// Yes falls through to saving; No returns and leaves the dialog open.
				DialogResult result=MessageBox.Show(msg, caption, buttons, MessageBoxIcon.Warning);
				if (result==DialogResult.No) return;
			}
			// Only the first step whose name matches, ignoring case, is updated.
			foreach (Step step in m_seqProg.m_Steps)
			{
				// store the output(s) set on entry and exit in the configuration
				if (String.Compare(step.m_name, m_stepName, true) == 0)
				{
					foreach (ListViewItem item in entryListView.Items)
					{
						if (item.SubItems[2].Text != "")
						{
							// Rows with empty values are not written, so an alias whose value was
							// cleared survives in OnEntryOutputsBefore and is removed below.
							step.m_OnEntryOuts.AddOrUpdate(/*alias*/item.SubItems[1].Text, item.SubItems[2].Text);
							OnEntryOutputsBefore.Remove(item.SubItems[1].Text);
						}
					}
					// Runs after the write pass so only aliases no longer present with a value
					// remain. Example: before {Pump, Valve}; now Pump=1, Valve empty, Fan=0 writes
					// Pump and Fan, leaves {Valve}, and removes Valve from m_OnEntryOuts.
					if (OnEntryOutputsBefore.Count > 0)
					{
						IDictionaryEnumerator aliasEnum =OnEntryOutputsBefore.GetEnumerator();
						while(aliasEnum.MoveNext())
						{
							step.m_OnEntryOuts.Remove(aliasEnum.Key.ToString());
						}
					}

					foreach (ListViewItem item in exitListView.Items)
					{
						if (item.SubItems[2].Text != "")
						{
							step.m_OnExitOuts.AddOrUpdate(/*alias*/item.SubItems[1].Text, item.SubItems[2].Text);
							OnExitOutputsBefore.Remove(item.SubItems[1].Text);
						}
					}
					// Same pruning as for the entry outputs, applied to the exit outputs.
					if (OnExitOutputsBefore.Count > 0)
					{
						IDictionaryEnumerator aliasEnum =OnExitOutputsBefore.GetEnumerator();
						while(aliasEnum.MoveNext())
						{
							step.m_OnExitOuts.Remove(aliasEnum.Key.ToString());
						}
					}
					break;
				}
			}
			// Tables are cleared here because the Closing handler skips clearing when the result
			// is OK.
			ClearHashTables();
			DialogResult = DialogResult.OK;
		}

		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			// close the dialog without saving input
			DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// The localized OnEntry text is only used if no alias is left to add.
		/// </summary>
		private void entryAddOutputButton_Click(object sender, System.EventArgs e)
		{
			AddNewOutput(ref entryListView, ref unusedOnEntryOutputs, string.Format(Convert.ToString(m_editor.GetLocalizedText("OnEntry","ArchestrA:Sequencer1.aadct"))));
			EnableDeleteButton(entryListView, entryRemoveOutputButton);
		}

		private void exitAddOutputButton_Click(object sender, System.EventArgs e)
		{
			AddNewOutput(ref exitListView, ref unusedOnExitOutputs, string.Format(Convert.ToString(m_editor.GetLocalizedText("OnExit","ArchestrA:Sequencer1.aadct"))));
			EnableDeleteButton(exitListView, exitRemoveOutputButton);
		}

        /// <summary>
        /// Takes the unused alias reached last by enumerating the table Count times, which is
        /// Hashtable order and not index order. It inserts the row before the first row whose
        /// configured index is larger and renumbers. Example: rows Pump(0), Fan(2), adding
        /// Valve(1): Pump is not larger, Fan is, so i=1, Valve gets "2" and Fan becomes "3".
        /// </summary>
        private void AddNewOutput(ref ArchestraEditorFramework.OutputsListView listView, ref Hashtable unusedAliases, string strMissingOutputs)
		{
			int countMaximum = unusedAliases.Count;
			if (countMaximum > 0)
			{
				// get an alias name to add
				IDictionaryEnumerator aliasEnum;

				aliasEnum=unusedAliases.GetEnumerator();
				aliasEnum.Reset();
				for(int n =0; n<countMaximum;n++)
				{
					aliasEnum.MoveNext();
				}
				string aliasName = aliasEnum.Value.ToString();
				int posInConfigurationList = (int)aliasEnum.Key;

				// add output to outputs list using default label and with value  "" as default
				int insertPosition=listView.Items.Count;
				// This first text is overwritten once the insert position is known.
				ListViewItem cp = new ListViewItem(insertPosition.ToString());
				cp.SubItems.Add(aliasName);
				cp.SubItems.Add("");

				int posInUsedList=0;
				int i;
				for (i = 0; i < insertPosition; i++)
				{
					// find the position to insert the new output
					ListViewItem item = listView.Items[i];
					string aName2Check=item.SubItems[1].Text;
					// Every row's alias column must be a key of configuredAliases, or the cast of
					// the missing value throws.
					posInUsedList = (int)configuredAliases[aName2Check];
					if (posInUsedList > posInConfigurationList)
					{
						break;
					}
				}
				// Row numbers are one-based.
				cp.SubItems[0].Text = String.Format("{0}", i+1);
				listView.Items.Insert(i, cp);
				// renumber the rest
				for (int j = i + 1; j < insertPosition+1; j++)
				{
					ListViewItem item = listView.Items[j];
					item.SubItems[0].Text = String.Format("{0}", j+1);
				}
				// select the new item and make sure it is visible (after the list is re-sorted)
				listView.Items[i].Selected = true;
				listView.Items[i].Focused = true;
				listView.Items[i].EnsureVisible();

                // Removed only after the row is in place; the key is the alias's configured index.
                unusedAliases.Remove(posInConfigurationList);
				// switch to in-place edit mode for the new alias
				listView.ShowNewAliasInEditMode(i, aliasName);
                Logger.LogTrace("Done adding new output");
			}
			else
			{
                string msgAllAliasesConfigured;
                // A non-empty list means every alias is already used; an empty one means there
                // were none to start with.
                if (listView.Items.Count > 0)
                {
                    msgAllAliasesConfigured = String.Format(Convert.ToString(m_editor.GetLocalizedText("AllAliasesConfigured", "ArchestrA:Sequencer1.aadct")), strMissingOutputs);
                }
                else
                {
                    // this can happen if inout files are undeployed
                    msgAllAliasesConfigured = String.Format(Convert.ToString(m_editor.GetLocalizedText("NoAliasesToConfigure", "ArchestrA:Sequencer1.aadct")), strMissingOutputs);
                }

				string caption=String.Format(Convert.ToString(m_editor.GetLocalizedText("ArchestrAIDE","ArchestrA:Sequencer1.aadct")));
				MessageBox.Show(msgAllAliasesConfigured, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}
		
		/// <summary>
		/// Removes the selected entry row, then updates the remove button for the new row count.
		/// </summary>
		private void entryRemoveOutputButton_Click(object sender, System.EventArgs e)
		{
			RemoveOutput(ref entryListView, ref unusedOnEntryOutputs);
			EnableDeleteButton(entryListView, entryRemoveOutputButton);
		}

		/// <summary>
		/// Removes the selected exit row, then updates the remove button for the new row count.
		/// </summary>
		private void exitRemoveOutputButton_Click(object sender, System.EventArgs e)
		{
			RemoveOutput(ref exitListView, ref unusedOnExitOutputs);
			EnableDeleteButton(exitListView, exitRemoveOutputButton);
		}

        /// <summary>
        /// Removes the selected row, renumbers the rows after it, selects the row now at that
        /// position or the new last one, and returns the alias to the unused table under its
        /// configured index. Hashtable.Add throws if that index is already in the table.
        /// </summary>
        private void RemoveOutput(ref ArchestraEditorFramework.OutputsListView listView, ref Hashtable unusedAliases)
		{
			// remove selected output from list
			if (listView.SelectedItems.Count > 0)
			{
				// get the currently selected item
				ListViewItem selItem = listView.SelectedItems[0];
				string aliasOfSelectedItem = selItem.SubItems[1].Text;
				int posOfSelectedItem = selItem.Index;
				// remove item from list
				listView.Items.Remove(selItem);
				for (int i = posOfSelectedItem; i < listView.Items.Count; i++)
				{
					// renumber the remaining items
					ListViewItem item = listView.Items[i];
					item.SubItems[0].Text = String.Format("{0}", i+1);
				}
				// select the item at the same position (if it exists) or the previous one
				if (listView.Items.Count > 0)
				{
					// Example: removing index 2 of three rows leaves two, so 2 >= 2 and the
					// selection moves to index 1.
					if (posOfSelectedItem >= listView.Items.Count)
						// delete was done on last item
						posOfSelectedItem = listView.Items.Count - 1;
					listView.Items[posOfSelectedItem].Selected = true;
					listView.Items[posOfSelectedItem].Focused = true;
					listView.Items[posOfSelectedItem].EnsureVisible();
				}
				// add the removed output to the list of unused outputs
				int pos= (int)configuredAliases[aliasOfSelectedItem];
				unusedAliases.Add(pos, aliasOfSelectedItem);
			}
			else
			{
				// no item selected
				string msgNothingSelected="No item currently selected";
				// attention
				string caption=String.Format(Convert.ToString(m_editor.GetLocalizedText("ArchestrAIDE","ArchestrA:Sequencer1.aadct")));
				MessageBox.Show(msgNothingSelected, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// A table is cleared and set to null only when it holds entries; empty tables stay
		/// allocated.
		/// </summary>
		private void ClearHashTables()
		{
			if (configuredAliases != null && configuredAliases.Count>0)
			{
				configuredAliases.Clear();
				configuredAliases = null;
			}
			if (allAliasesLowerCase != null && allAliasesLowerCase.Count>0)
			{
				allAliasesLowerCase.Clear();
				allAliasesLowerCase = null;
			}
			if (unusedOnEntryOutputs != null && unusedOnEntryOutputs.Count>0)
			{
				unusedOnEntryOutputs.Clear();
				unusedOnEntryOutputs = null;
			}
			if (unusedOnExitOutputs != null && unusedOnExitOutputs.Count>0)
			{
				unusedOnExitOutputs.Clear();
				unusedOnExitOutputs = null;
			}
			if (OnEntryOutputsBefore != null && OnEntryOutputsBefore.Count>0)
			{
				OnEntryOutputsBefore.Clear();
				OnEntryOutputsBefore = null;
			}
			if (OnExitOutputsBefore != null && OnExitOutputsBefore.Count>0)
			{
				OnExitOutputsBefore.Clear();
				OnExitOutputsBefore = null;
			}
		}

		/// <summary>
		/// Closes any in-place editor while saving its state, lifts all rows out of both lists,
		/// clamps the size, splits the width between the two panels, puts the rows and selections
		/// back, and reopens the editor.
		/// </summary>
		private void OutputEditDlg_Resize(object sender, System.EventArgs e)
		{

			ArchestraEditorFramework.OutputsListView listviewInEditMode = entryListView;
			int posOfItemInEditMode = -1;
			// the edited item is a new alias
			bool selectionInAliasCB = false;
			string selText = "";
			EditMode editedItem = EditMode.NoEdit;
			GetInfoForItemInEditMode(entryListView, ref posOfItemInEditMode, ref selectionInAliasCB, ref selText, ref editedItem);
			// The exit list is only checked when the entry list has no open editor.
			if (editedItem == EditMode.NoEdit)
			{
				GetInfoForItemInEditMode(exitListView, ref posOfItemInEditMode, ref selectionInAliasCB, ref selText, ref editedItem);
				if (posOfItemInEditMode > -1)
					listviewInEditMode = exitListView;
			}

			// sort out the exit status of the two lists before resizing
			ArrayList entryOutputs= new ArrayList();
			ArrayList exitOutputs= new ArrayList();
			int selItemPosEntry = (entryListView.SelectedItems.Count > 0 ? entryListView.SelectedItems[0].Index: -1);
			int selItemPosExit = (exitListView.SelectedItems.Count > 0 ? exitListView.SelectedItems[0].Index: -1);
			if (entryListView.Items.Count > 0)
			{
				for (int i=0; i<entryListView.Items.Count; i++)
				{
					entryOutputs.Add(entryListView.Items[i]);
				}
				entryListView.Items.Clear();
			}

			if (exitListView.Items.Count > 0)
			{
				for (int i=0; i<exitListView.Items.Count; i++)
				{
					exitOutputs.Add(exitListView.Items[i]);
				}
				exitListView.Items.Clear();
			}
			// The handler is attached to the form's own Resize, so sender is this form.
			Control panel = (Control)sender;
			// Only one dimension can fall short in the else branch, because both short is handled
			// first. Example: 500x300 becomes 542x300.
			if (panel.Size.Width < minFormWidth && panel.Size.Height < minFormHeight)
			{
				panel.Size = new Size(minFormWidth, minFormHeight);
			}
			else
			{
				if (panel.Size.Width<minFormWidth)
				panel.Size = new Size(minFormWidth, panel.Size.Height);
				else if(panel.Size.Height<minFormHeight)
				panel.Size = new Size(panel.Size.Width, minFormHeight);
			}

			// reposition lists and controls
			entryPanel.Width = (panelLists.Width-24)/2;
			exitPanel.Left = entryPanel.Width +16;
			exitPanel.Width = entryPanel.Width;
			panelEntryLabels.Left = entryPanel.Left;
			panelEntryLabels.Width = entryPanel.Width;
			panelExitLabels.Left = exitPanel.Left;
			panelExitLabels.Width = exitPanel.Width;

			if (entryOutputs.Count > 0)
			{
				for (int i=0; i<entryOutputs.Count; i++)
				{
					ListViewItem item = (ListViewItem)entryOutputs[i];
					entryListView.Items.Add(item);
				}
				if(selItemPosEntry>-1)
				{
					entryListView.Items[selItemPosEntry].Selected = true;
					entryListView.Items[selItemPosEntry].Focused = true;
					entryListView.Items[selItemPosEntry].EnsureVisible();
				}
			}
			if (exitOutputs.Count > 0)
			{
				for (int i=0; i<exitOutputs.Count; i++)
				{
					ListViewItem item = (ListViewItem)exitOutputs[i];
					exitListView.Items.Add(item);
				}
				if(selItemPosExit>-1)
				{
					// restore the selection
					exitListView.Items[selItemPosExit].Selected = true;
					exitListView.Items[selItemPosExit].Focused = true;
					exitListView.Items[selItemPosExit].EnsureVisible();
				}
			}



			// An alias editor is reopened on the row's current alias and reselects any new alias
			// that was typed; a value editor is restored with the saved text.
			if (editedItem != EditMode.NoEdit)
			{
				// switch back to edit mode for the editBox or comboBox that was active before
				if (editedItem == EditMode.AliasEdit)
				{
					listviewInEditMode.ShowNewAliasInEditMode(posOfItemInEditMode, listviewInEditMode.Items[posOfItemInEditMode].SubItems[1].Text);
					if (selectionInAliasCB == true)
						listviewInEditMode.SelectNewAlias(selText);
				}
				else if (editedItem == EditMode.ValueEdit)
				{
					listviewInEditMode.RestoreOutputValueInEditMode(posOfItemInEditMode, selText);
				}
			}

		}

		/// <summary>
		/// Which in-place editor, if any, was open when the resize began.
		/// </summary>
		private enum EditMode
		{
			NoEdit = 0,
			AliasEdit = 1,
			ValueEdit = 2
		}

        /// <summary>
        /// Checks the alias editor first, then the value editor. When one is open it captures its
        /// text and sends an Escape key press to its handler to close it; editedItem is left
        /// unchanged when neither is open.
        /// </summary>
        private void GetInfoForItemInEditMode(ArchestraEditorFramework.OutputsListView lView, ref int nEditedItem, ref bool bNewAlias, ref string strSelText, ref EditMode editedItem)
		{
			nEditedItem = lView.AliasPosInEditMode();
			if (nEditedItem > -1)
			{
				bNewAlias = lView.NewAliasSpecified(out strSelText);
				KeyPressEventArgs e = new KeyPressEventArgs((char)Keys.Escape);
				lView.cbAlias_KeyPress(this, e);
				editedItem = EditMode.AliasEdit;
			}
			else
			{
				nEditedItem = lView.OutputPosInEditMode();
				if (nEditedItem > -1)
				{
					lView.OutputSpecified(out strSelText);
					KeyPressEventArgs e = new KeyPressEventArgs((char)Keys.Escape);
					lView.m_cbValue_KeyPress(this, e);
					editedItem = EditMode.ValueEdit;
				}
			}
		}

        /// <summary>
        /// Cancel and closing from the title bar do not go through OK, so the tables are cleared
        /// here; the OK path has already cleared them.
        /// </summary>
        private void OutputEditDlg_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (DialogResult != DialogResult.OK)
            {
                ClearHashTables();
            }
        }

        /// <summary>
        /// Disabled for an empty list; otherwise enabled unless the step program is locked.
        /// </summary>
        private void EnableDeleteButton(ArchestraEditorFramework.OutputsListView lView, Button btnDelete)
        {
            if (lView.Items.Count < 1)
            {
                btnDelete.Enabled = false;
                return;
            }
            btnDelete.Enabled = !m_editor.IsStepPrgLocked();
        }
	}
}
