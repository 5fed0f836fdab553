/*
 * Defines the abstract base form of a sequencer program editor, built on aaBaseEditorForm, which
 * holds the designer-created controls for the General, Inputs/Outputs and Security tabs. The
 * constructor runs the designer setup and wires InOutList's row validation and row move events. It
 * then seeds the initial command list and creates a SequencerProgram bound to this form, plus a
 * PinChart bound to both. Last, it adds a hidden ValidationOutput panel and two hidden inline
 * editors inside InOutList. Dispose marks the editor as closing before it releases the designer
 * components.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ArchestraEditorFramework;
using SequencerControl;

namespace SequencerEditor
{
	public abstract partial class SequencerEditor : aaBaseEditorForm
	{
		/// <summary>
		/// Subtracted from tabPageGeneral's width to size both the pin chart and the validation
		/// panel, so a tab 800 pixels wide gives each a width of 784.
		/// </summary>
		public const int PinChartWidthOffset = 16;
		/// <summary>
		/// Subtracted from the tab's client height for the pin chart's height. With the chart
		/// placed at y=145, a client height of 600 gives a height of 440, so the chart ends 15
		/// pixels above the bottom.
		/// </summary>
		public const int PinChartHeightOffset = 160;

		public bool m_bSeqEditorDirty;
		public bool m_bSeqEditorLoaded;
		public bool m_bAddingBrandNewAttr;
		/// <summary>
		/// Starts false in the constructor and turns true as the first step of Dispose, so it
		/// records that disposal has begun.
		/// </summary>
		private bool m_bClosingEditor;
		private SequencerProgram m_SeqPrg;
		public PinChart m_SeqPinChart;
		private ValidationOutput m_ValidationOutput;

		private aaTabPage tabPageGeneral;
		private aaCustomUpDown aaInitialStepNum;
		private aaTabPage tabPageSecurity;
		private aaGroupBox groupBox1;
		private ListView InOutStepCrossReference;
		private ColumnHeader columnHeader7;
		private ColumnHeader columnHeader8;
		private ColumnHeader columnHeader9;
		private ColumnHeader columnHeader10;
		private ColumnHeader columnHeader12;

		/// <summary>
		/// An untyped ArrayList that starts empty, so each element read from it must be cast.
		/// </summary>
		private ArrayList m_listOutputs = new ArrayList();

		private aaLabel label5;
		private aaButton btnExportInOuts;
		private aaButton btnImportInOuts;

		private ColumnHeader InOutcolumnHeader1;
		private ColumnHeader InOutcolumnHeader2;
		private ColumnHeader InOutcolumnHeader3;
		private ColumnHeader InOutcolumnHeader4;
		private ColumnHeader InOutcolumnHeader6;
		public ListViewH InOutList;
		private aaTabPage tabPageInputsOutputs;
		private aaButton btnAddStep;
		private aaButton btnDeleteStep;
		private aaLabel label1;
		private aaLabel label2;
		private aaButton btnDeleteOutput;
		private aaButton btnAddOutput;
		private aaButton btnImportSteps;
		private aaButton btnExportSteps;
		private ComboBox cbInitialStepName;
		private aaLabel label3;
		private NameEditBoxWithIndex m_edtName;
		private int m_currentRow;
		private int m_currentCol;
		private aaButton btnClear;
		private aaSecurityClassificationIcon aaHoldOnConditionErrorSecurityClass;
		private aaSecurityClassificationIcon aaHoldOnOutputErrorSecurityClass;
		private aaLockIcon aaPrgStepProgramLock;
		private aaLockIcon aaPrgHaltOnConditionErrorLock;
		private aaLockIcon aaPrgHaltOnOutputErrorLock;
		private Button btnDeleteInOut;
		private aaButton btnAddInOut;
		private aaGroupBox groupBox2;
		private aaLockIcon aaCmdSetStepErrorLock;
		private aaSecurityClassificationIcon aaCmdSteStepSecurityClass;
		private TextBoxWithButton m_attributeBox;
		private aaButton btnImportSettings;
		private aaButton btnExportSettings;
		private aaCheckBox chkHaltOnOutputError;
		private aaCheckBox chkHaltOnConditionError;
		private ColumnHeader InOutolumnHeader0;
		private aaButton btnValidateSteps;
		private aaLockIcon aaCmdExecuteErrorLock;
		private aaTextBox edtPrgComment;
		private aaLabel aaPrgNamePrompt;
		private aaLabel aaPrgCommentPrompt;
		private aaLockIcon aaSelectedStepTimerPresetLock;
		private aaSecurityClassificationIcon aaSelectedStepTimerPresetSecurityClass;
		private aaLockIcon aaSelectedOnExitOutputValueArrayLock;
		private aaSecurityClassificationIcon aaSelectedOnExitOutputValueArraySecurityClass;
		private aaSecurityClassificationIcon aaSelectedOnEntryOutputValueArraySecurityClass;
		private aaLockIcon aaSelectedJumpTimerPresetLock;
		private aaSecurityClassificationIcon aaSelectedJumpTimerPresetSecurityClass;
		private aaLabel Selected_StepTimerPresetLabel;
		private aaLabel Selected_OnExitOutputValueArrayLabel;
		private aaLabel Selected_JumpTimerPresetLabel;
		private aaLabel aaStepFinalPrompt;
		private aaLabel aaPrglStepInitialPrompt;
		private aaLabel aaExecutionStateCmdLabel;
		private aaLockIcon aaPrgAliasConfigLock;
		private aaSecurityClassificationIcon aaExecutionStateCmdSecurityClass;
		private aaLockIcon aaSelectedOnEntryOutputValuesLock;
		private aaLabel aaSelected_OnEntryOutputValueArrayLabel;
		private aaLabel aaEnableStatePrompt;
		private aaLockIcon aaPrgInitialCommandLock;
		private ComboBox cbInitialCmd;
		private aaSecurityClassificationIcon aaPrgInitialCommandSecurityClass;
		private aaLockIcon aaLockIcon1;
		private aaSecurityClassificationIcon aaSecurityClassificationIcon1;
		private aaLabel aaLabel1;
		private aaLockIcon aaLockIcon4;
		private aaSecurityClassificationIcon aaSecurityClassificationIcon3;
		private aaLabel aaStepNumCmdLabel;
		private aaLabel aaPrgStepFinalCmdLabel;
		private TextBox edtPrgName;
		private ComboBox cbFinalStepName;
		private aaLabel aaStepPrgPrompt;
		private aaButton IObtnClear;
		private aaButton SettingbtnClear;
		private aaLockIcon aaPrgSeqConfigCmdLock;
		private aaSecurityClassificationIcon aaPrgSeqConfigCmdSecurityClass;
		private aaLabel aaPrgSeqConfigCmdLabel;
		private Panel pnlAlarmOnEntryOutputFailure;
		private aaCheckBox chkAlarmOnEntryOutputFailure;
		private aaLockIcon aaAlarmOnEntryOutputFailureLock;
		private aaLabel lblAlarmOnEntryOutputFailure;
		private aaTextBox edtAlarmOnEntryOutputFailurePriority;
		private aaLockIcon aaAlarmOnEntryOutputFailurePriorityLock;
		private Panel pnlAlarmOnExitOutputFailure;
		private aaLabel lblAlarmOnExitOutputFailure;
		private aaTextBox edtAlarmOnExitOutputFailurePriority;
		private aaLockIcon aaAlarmOnExitOutputFailurePriorityLock;
		private aaCheckBox chkAlarmOnExitOutputFailure;
		private aaLockIcon aaAlarmOnExitOutputFailureLock;
		private Panel pnlAlarmConditionTriggerFailure;
		private aaLabel lblAlarmConditionTriggerFailure;
		private aaTextBox edtAlarmConditionTriggerFailurePriority;
		private aaLockIcon aaAlarmConditionTriggerFailurePriorityLock;
		private aaLockIcon aaAlarmConditionTriggerFailureLock;
		private aaCheckBox chkAlarmConditionTriggerFailure;
		private aaCheckBox chkAlarmExecutionHalted;
		private aaLockIcon aaAlarmExecutionHaltedLock;
		private Panel pnlAlarmExecutionHalted;
		private aaLabel lblAlarmExecutionHalted;
		private aaTextBox edtAlarmExecutionHaltedPriority;
		private aaLockIcon aaAlarmExecutionHaltedPriorityLock;
		private aaGroupBox gBoxSettings;
		private aaCheckBox chkAutoResume;
		private aaSecurityClassificationIcon aaAutoResumeSecurityClass;
		private aaLockIcon aaAutoResumeLock;
		private aaLockIcon aaStepNameCmdLock;
		private aaSecurityClassificationIcon aaStepNameCmdSecurity;
		private aaLabel aaStepNameCmd;
		private aaLockIcon aaSelectedJumpToStepNameLock;
		private aaSecurityClassificationIcon aaSelectedJumpToStepNameSecurityClass;
		private aaLabel Selected_JumpToStepNameLabel;
		private aaLabel lblTimeout;
		private aaTextBox txtTimeout;
		private aaLockIcon lockTimeout;
		private aaSecurityClassificationIcon securityTimeout;
		private aaLabel lblms;
		private aaLabel Selected_StepWriteOnExitLabel;
		private aaLockIcon aaSelectedStepWriteOnExitLock;
		private aaSecurityClassificationIcon aaSelectedStepWriteOnExitSecurityClass;
		private aaLabel Selected_JumpWriteOnExitLabel;
		private aaLockIcon aaSelectedJumpWriteOnExitLock;
		private aaSecurityClassificationIcon aaSelectedJumpWriteOnExitSecurityClass;
		/// <summary>
		/// Disposed in Dispose only when it is not null.
		/// </summary>
		private System.ComponentModel.Container components;

		public SequencerEditor()
		{
			// Set before any control exists, so the flag reads false throughout the designer
			// setup.
			m_bClosingEditor = false;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Done after InitializeComponent so the caption panel spans the form's final width.
			this.CaptionPanel.Width = this.Width;

			// These subscriptions must follow InitializeComponent, because InOutList is created
			// there. Before that call the field is null, and adding a handler would throw a
			// NullReferenceException.
			this.InOutList.ValidateControlValue  += new ListViewH.ValidateControlValueEvent(InOutList_ValidateControlValue);
			this.InOutList.MoveRow += new ListViewH.MoveRowEvent(InOutList_MoveRow);

			// Four command names are added. Setting SelectedIndex to 0 makes "Start" the default,
			// and it has to come after AddRange, since index 0 is out of range on an empty list.
			cbInitialCmd.Items.AddRange(new object[] {"Start", "Stop", "SingleStep", "Hold"});
			cbInitialCmd.SelectedIndex = 0;

			// The program must exist before the pin chart, because PinChart.Initialize receives
			// both this editor and this program.
			m_SeqPrg = new SequencerProgram(this);
			m_SeqPinChart = new PinChart();
			m_SeqPinChart.Initialize(this, m_SeqPrg);
			m_SeqPinChart.Location = new Point(8, 145);
			// The size is derived from the tab's current dimensions, and the anchoring below then
			// keeps those margins as the tab resizes.
			m_SeqPinChart.Size = new System.Drawing.Size(tabPageGeneral.Width - PinChartWidthOffset, tabPageGeneral.ClientSize.Height - PinChartHeightOffset);
			m_SeqPinChart.Name = "pinChart1";
			// Anchored on all four sides, so the chart stretches with the tab and keeps its
			// offsets.
			m_SeqPinChart.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			m_SeqPinChart.TabStop = true;
			m_SeqPinChart.TabIndex = 9;
			tabPageGeneral.Controls.Add(m_SeqPinChart);

			m_ValidationOutput = new ValidationOutput();
			m_ValidationOutput.Initialize(this);
			// The panel sits 100 pixels above the tab's bottom and is 96 pixels high, leaving a 4
			// pixel gap. It is anchored to the bottom, so it moves with that edge rather than
			// stretching.
			m_ValidationOutput.Location = new Point(8, tabPageGeneral.Height - 100);
			m_ValidationOutput.Size = new System.Drawing.Size(tabPageGeneral.Width - PinChartWidthOffset, 96);
			m_ValidationOutput.Name = "ValidationOutput";
			m_ValidationOutput.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			// Hidden at start, so only the pin chart is visible until the panel is shown.
			m_ValidationOutput.Visible = false;
			tabPageGeneral.Controls.Add(m_ValidationOutput);
			// The panel's area overlaps the lower part of the pin chart, since the chart reaches
			// to 15 pixels above the tab's bottom. BringToFront makes the panel draw above the
			// chart when visible.
			m_ValidationOutput.BringToFront();

			m_attributeBox = new TextBoxWithButton();
			m_attributeBox.Location = new Point(8, 72);
			m_attributeBox.Size = new Size(72, 20);
			m_attributeBox.Visible = false;
			// Added as a child of InOutList rather than the tab, so its location is measured in
			// the list's own coordinates. It stays hidden until it is shown over a cell.
			InOutList.Controls.Add(m_attributeBox);
			// Browse requests from the inline attribute box are routed to attributeBox_Browse on
			// this form.
			m_attributeBox.Browse += new BrowseEvent(this.attributeBox_Browse);

			m_edtName = new NameEditBoxWithIndex();
			m_edtName.Visible = false;
			// The name editor is likewise a hidden child of InOutList, with no location or size
			// set here.
			InOutList.Controls.Add(m_edtName);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Set before the disposing check, so the flag is raised on both the explicit Dispose
			// path and the finalizer path.
			m_bClosingEditor = true;
			if (disposing)
			{
				// Designer components are released only on the explicit path, and only when the
				// container was created.
				if (components != null)
				{
					components.Dispose();
				}
			}
			// The base form is disposed in both cases, after this class's own cleanup.
			base.Dispose(disposing);
		}

	}
}
