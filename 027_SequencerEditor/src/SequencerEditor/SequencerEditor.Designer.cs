#pragma warning disable 1591

namespace SequencerEditor
{
    public abstract partial class SequencerEditor : ArchestraEditorFramework.aaBaseEditorForm
    {
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SequencerEditor));
            this.tabPageGeneral = new ArchestraEditorFramework.aaTabPage();
            this.aaStepPrgPrompt = new ArchestraEditorFramework.aaLabel();
            this.edtPrgName = new System.Windows.Forms.TextBox();
            this.aaPrgCommentPrompt = new ArchestraEditorFramework.aaLabel();
            this.edtPrgComment = new ArchestraEditorFramework.aaTextBox();
            this.aaPrgNamePrompt = new ArchestraEditorFramework.aaLabel();
            this.btnValidateSteps = new ArchestraEditorFramework.aaButton();
            this.aaPrgStepProgramLock = new ArchestraEditorFramework.aaLockIcon();
            this.btnClear = new ArchestraEditorFramework.aaButton();
            this.aaStepFinalPrompt = new ArchestraEditorFramework.aaLabel();
            this.cbFinalStepName = new System.Windows.Forms.ComboBox();
            this.label2 = new ArchestraEditorFramework.aaLabel();
            this.label1 = new ArchestraEditorFramework.aaLabel();
            this.btnDeleteOutput = new ArchestraEditorFramework.aaButton();
            this.btnAddOutput = new ArchestraEditorFramework.aaButton();
            this.btnDeleteStep = new ArchestraEditorFramework.aaButton();
            this.aaPrglStepInitialPrompt = new ArchestraEditorFramework.aaLabel();
            this.cbInitialStepName = new System.Windows.Forms.ComboBox();
            this.btnAddStep = new ArchestraEditorFramework.aaButton();
            this.btnImportSteps = new ArchestraEditorFramework.aaButton();
            this.btnExportSteps = new ArchestraEditorFramework.aaButton();
            this.aaInitialStepNum = new ArchestraEditorFramework.aaCustomUpDown();
            this.tabPageSecurity = new ArchestraEditorFramework.aaTabPage();
            this.lblms = new ArchestraEditorFramework.aaLabel();
            this.lockTimeout = new ArchestraEditorFramework.aaLockIcon();
            this.securityTimeout = new ArchestraEditorFramework.aaSecurityClassificationIcon();
            this.lblTimeout = new ArchestraEditorFramework.aaLabel();
            this.txtTimeout = new ArchestraEditorFramework.aaTextBox();
            this.btnImportSettings = new ArchestraEditorFramework.aaButton();
            this.btnExportSettings = new ArchestraEditorFramework.aaButton();
            this.SettingbtnClear = new ArchestraEditorFramework.aaButton();
            this.gBoxSettings = new ArchestraEditorFramework.aaGroupBox();
            this.aaEnableStatePrompt = new ArchestraEditorFramework.aaLabel();
            this.cbInitialCmd = new System.Windows.Forms.ComboBox();
            this.aaPrgInitialCommandLock = new ArchestraEditorFramework.aaLockIcon();
            this.aaPrgInitialCommandSecurityClass = new ArchestraEditorFramework.aaSecurityClassificationIcon();
            this.chkHaltOnConditionError = new ArchestraEditorFramework.aaCheckBox();
            this.aaPrgHaltOnConditionErrorLock = new ArchestraEditorFramework.aaLockIcon();
            this.aaHoldOnConditionErrorSecurityClass = new ArchestraEditorFramework.aaSecurityClassificationIcon();
            this.chkHaltOnOutputError = new ArchestraEditorFramework.aaCheckBox();
            this.aaPrgHaltOnOutputErrorLock = new ArchestraEditorFramework.aaLockIcon();
            this.aaHoldOnOutputErrorSecurityClass = new ArchestraEditorFramework.aaSecurityClassificationIcon();
            this.chkAutoResume = new ArchestraEditorFramework.aaCheckBox();
            this.aaAutoResumeLock = new ArchestraEditorFramework.aaLockIcon();
            this.aaAutoResumeSecurityClass = new ArchestraEditorFramework.aaSecurityClassificationIcon();
            this.groupBox1 = new ArchestraEditorFramework.aaGroupBox();
            this.chkAlarmExecutionHalted = new ArchestraEditorFramework.aaCheckBox();
            this.aaAlarmExecutionHaltedLock = new ArchestraEditorFramework.aaLockIcon();
            this.pnlAlarmExecutionHalted = new System.Windows.Forms.Panel();
            this.lblAlarmExecutionHalted = new ArchestraEditorFramework.aaLabel();
            this.edtAlarmExecutionHaltedPriority = new ArchestraEditorFramework.aaTextBox();
            this.aaAlarmExecutionHaltedPriorityLock = new ArchestraEditorFramework.aaLockIcon();
            this.chkAlarmConditionTriggerFailure = new ArchestraEditorFramework.aaCheckBox();
            this.aaAlarmConditionTriggerFailureLock = new ArchestraEditorFramework.aaLockIcon();
            this.pnlAlarmConditionTriggerFailure = new System.Windows.Forms.Panel();
            this.lblAlarmConditionTriggerFailure = new ArchestraEditorFramework.aaLabel();
            this.edtAlarmConditionTriggerFailurePriority = new ArchestraEditorFramework.aaTextBox();
            this.aaAlarmConditionTriggerFailurePriorityLock = new ArchestraEditorFramework.aaLockIcon();
            this.chkAlarmOnExitOutputFailure = new ArchestraEditorFramework.aaCheckBox();
            this.aaAlarmOnExitOutputFailureLock = new ArchestraEditorFramework.aaLockIcon();
            this.pnlAlarmOnExitOutputFailure = new System.Windows.Forms.Panel();
            this.lblAlarmOnExitOutputFailure = new ArchestraEditorFramework.aaLabel();
            this.edtAlarmOnExitOutputFailurePriority = new ArchestraEditorFramework.aaTextBox();
            this.aaAlarmOnExitOutputFailurePriorityLock = new ArchestraEditorFramework.aaLockIcon();
            this.aaAlarmOnEntryOutputFailureLock = new ArchestraEditorFramework.aaLockIcon();
            this.chkAlarmOnEntryOutputFailure = new ArchestraEditorFramework.aaCheckBox();
            this.pnlAlarmOnEntryOutputFailure = new System.Windows.Forms.Panel();
            this.lblAlarmOnEntryOutputFailure = new ArchestraEditorFramework.aaLabel();
            this.edtAlarmOnEntryOutputFailurePriority = new ArchestraEditorFramework.aaTextBox();
            this.aaAlarmOnEntryOutputFailurePriorityLock = new ArchestraEditorFramework.aaLockIcon();
            this.groupBox2 = new ArchestraEditorFramework.aaGroupBox();
            this.aaSelectedJumpToStepNameLock = new ArchestraEditorFramework.aaLockIcon();
            this.aaSelectedJumpToStepNameSecurityClass = new ArchestraEditorFramework.aaSecurityClassificationIcon();
            this.Selected_JumpToStepNameLabel = new ArchestraEditorFramework.aaLabel();
            this.aaStepNameCmdLock = new ArchestraEditorFramework.aaLockIcon();
            this.aaStepNameCmdSecurity = new ArchestraEditorFramework.aaSecurityClassificationIcon();
            this.aaStepNameCmd = new ArchestraEditorFramework.aaLabel();
            this.aaLockIcon4 = new ArchestraEditorFramework.aaLockIcon();
            this.aaSecurityClassificationIcon3 = new ArchestraEditorFramework.aaSecurityClassificationIcon();
            this.aaPrgStepFinalCmdLabel = new ArchestraEditorFramework.aaLabel();
            this.aaLockIcon1 = new ArchestraEditorFramework.aaLockIcon();
            this.aaSecurityClassificationIcon1 = new ArchestraEditorFramework.aaSecurityClassificationIcon();
            this.aaLabel1 = new ArchestraEditorFramework.aaLabel();
            this.aaSelectedJumpTimerPresetLock = new ArchestraEditorFramework.aaLockIcon();
            this.aaSelectedJumpTimerPresetSecurityClass = new ArchestraEditorFramework.aaSecurityClassificationIcon();
            this.Selected_JumpTimerPresetLabel = new ArchestraEditorFramework.aaLabel();
            this.aaSelectedStepTimerPresetLock = new ArchestraEditorFramework.aaLockIcon();
            this.aaSelectedStepTimerPresetSecurityClass = new ArchestraEditorFramework.aaSecurityClassificationIcon();
            this.Selected_StepTimerPresetLabel = new ArchestraEditorFramework.aaLabel();
            this.aaSelectedOnExitOutputValueArrayLock = new ArchestraEditorFramework.aaLockIcon();
            this.aaSelectedOnExitOutputValueArraySecurityClass = new ArchestraEditorFramework.aaSecurityClassificationIcon();
            this.Selected_OnExitOutputValueArrayLabel = new ArchestraEditorFramework.aaLabel();
            this.aaSelectedOnEntryOutputValuesLock = new ArchestraEditorFramework.aaLockIcon();
            this.aaSelectedOnEntryOutputValueArraySecurityClass = new ArchestraEditorFramework.aaSecurityClassificationIcon();
            this.aaSelected_OnEntryOutputValueArrayLabel = new ArchestraEditorFramework.aaLabel();
            this.aaPrgSeqConfigCmdLock = new ArchestraEditorFramework.aaLockIcon();
            this.aaPrgSeqConfigCmdSecurityClass = new ArchestraEditorFramework.aaSecurityClassificationIcon();
            this.aaPrgSeqConfigCmdLabel = new ArchestraEditorFramework.aaLabel();
            this.aaCmdSetStepErrorLock = new ArchestraEditorFramework.aaLockIcon();
            this.aaCmdSteStepSecurityClass = new ArchestraEditorFramework.aaSecurityClassificationIcon();
            this.aaStepNumCmdLabel = new ArchestraEditorFramework.aaLabel();
            this.aaCmdExecuteErrorLock = new ArchestraEditorFramework.aaLockIcon();
            this.aaExecutionStateCmdSecurityClass = new ArchestraEditorFramework.aaSecurityClassificationIcon();
            this.aaExecutionStateCmdLabel = new ArchestraEditorFramework.aaLabel();
            this.tabPageInputsOutputs = new ArchestraEditorFramework.aaTabPage();
            this.label5 = new ArchestraEditorFramework.aaLabel();
            this.btnAddInOut = new ArchestraEditorFramework.aaButton();
            this.btnDeleteInOut = new System.Windows.Forms.Button();
            this.aaPrgAliasConfigLock = new ArchestraEditorFramework.aaLockIcon();
            this.btnImportInOuts = new ArchestraEditorFramework.aaButton();
            this.btnExportInOuts = new ArchestraEditorFramework.aaButton();
            this.IObtnClear = new ArchestraEditorFramework.aaButton();
            this.InOutList = new SequencerControl.ListViewH();
            this.label3 = new ArchestraEditorFramework.aaLabel();
            this.InOutStepCrossReference = new System.Windows.Forms.ListView();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader9 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader10 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader12 = new System.Windows.Forms.ColumnHeader();
            this.Selected_StepWriteOnExitLabel = new ArchestraEditorFramework.aaLabel();
            this.aaSelectedStepWriteOnExitLock = new ArchestraEditorFramework.aaLockIcon();
            this.aaSelectedStepWriteOnExitSecurityClass = new ArchestraEditorFramework.aaSecurityClassificationIcon();
            this.Selected_JumpWriteOnExitLabel = new ArchestraEditorFramework.aaLabel();
            this.aaSelectedJumpWriteOnExitLock = new ArchestraEditorFramework.aaLockIcon();
            this.aaSelectedJumpWriteOnExitSecurityClass = new ArchestraEditorFramework.aaSecurityClassificationIcon();
            this.InOutolumnHeader0 = new System.Windows.Forms.ColumnHeader();
            this.InOutcolumnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.InOutcolumnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.InOutcolumnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.InOutcolumnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.InOutcolumnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.MainTabControl.SuspendLayout();
            this.tabPageGeneral.SuspendLayout();
            this.tabPageSecurity.SuspendLayout();
            this.gBoxSettings.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.pnlAlarmExecutionHalted.SuspendLayout();
            this.pnlAlarmConditionTriggerFailure.SuspendLayout();
            this.pnlAlarmOnExitOutputFailure.SuspendLayout();
            this.pnlAlarmOnEntryOutputFailure.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.tabPageInputsOutputs.SuspendLayout();
            this.SuspendLayout();
            // 
            // CaptionPanel
            // 
            this.CaptionPanel.Name = "CaptionPanel";
            this.CaptionPanel.Size = new System.Drawing.Size(696, 32);
            // 
            // MainTabControl
            // 
            this.MainTabControl.Controls.Add(this.tabPageGeneral);
            this.MainTabControl.Controls.Add(this.tabPageInputsOutputs);
            this.MainTabControl.Controls.Add(this.tabPageSecurity);
            this.MainTabControl.Name = "MainTabControl";
            this.MainTabControl.Size = new System.Drawing.Size(688, 552);
            this.MainTabControl.TabIndex = 0;
            this.MainTabControl.SelectedIndexChanged += new System.EventHandler(this.OnTabChanged);
            // 
            // tabPageGeneral
            // 
            this.tabPageGeneral.AutoScroll = true;
            this.tabPageGeneral.AutoScrollMargin = new System.Drawing.Size(20, 20);
            this.tabPageGeneral.AutoScrollMinSize = new System.Drawing.Size(396, 40);
            this.tabPageGeneral.BackColor = System.Drawing.SystemColors.Window;
            this.tabPageGeneral.CausesValidation = false;
            this.tabPageGeneral.Controls.Add(this.aaStepPrgPrompt);
            this.tabPageGeneral.Controls.Add(this.edtPrgName);
            this.tabPageGeneral.Controls.Add(this.aaPrgCommentPrompt);
            this.tabPageGeneral.Controls.Add(this.edtPrgComment);
            this.tabPageGeneral.Controls.Add(this.aaPrgNamePrompt);
            this.tabPageGeneral.Controls.Add(this.btnValidateSteps);
            this.tabPageGeneral.Controls.Add(this.aaPrgStepProgramLock);
            this.tabPageGeneral.Controls.Add(this.btnClear);
            this.tabPageGeneral.Controls.Add(this.aaStepFinalPrompt);
            this.tabPageGeneral.Controls.Add(this.cbFinalStepName);
            this.tabPageGeneral.Controls.Add(this.label2);
            this.tabPageGeneral.Controls.Add(this.label1);
            this.tabPageGeneral.Controls.Add(this.btnDeleteOutput);
            this.tabPageGeneral.Controls.Add(this.btnAddOutput);
            this.tabPageGeneral.Controls.Add(this.btnDeleteStep);
            this.tabPageGeneral.Controls.Add(this.aaPrglStepInitialPrompt);
            this.tabPageGeneral.Controls.Add(this.cbInitialStepName);
            this.tabPageGeneral.Controls.Add(this.btnAddStep);
            this.tabPageGeneral.Controls.Add(this.btnImportSteps);
            this.tabPageGeneral.Controls.Add(this.btnExportSteps);
            this.tabPageGeneral.Dictionary = null;
            this.tabPageGeneral.Location = new System.Drawing.Point(4, 22);
            this.tabPageGeneral.Name = "tabPageGeneral";
            this.tabPageGeneral.PhraseID = "GeneralTab";
            this.tabPageGeneral.Size = new System.Drawing.Size(680, 526);
            this.tabPageGeneral.TabIndex = 0;
            this.tabPageGeneral.Text = "Step Program";
            // 
            // aaStepPrgPrompt
            // 
            this.aaStepPrgPrompt.Attribute = null;
            this.aaStepPrgPrompt.BackColor = System.Drawing.Color.Transparent;
            this.aaStepPrgPrompt.Dictionary = null;
            this.aaStepPrgPrompt.Location = new System.Drawing.Point(8, 16);
            this.aaStepPrgPrompt.Name = "aaStepPrgPrompt";
            this.aaStepPrgPrompt.PhraseID = "aaStepPrgPrompt";
            this.aaStepPrgPrompt.Size = new System.Drawing.Size(176, 20);
            this.aaStepPrgPrompt.TabIndex = 42;
            this.aaStepPrgPrompt.Text = "Step Program:";
            this.aaStepPrgPrompt.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // edtPrgName
            // 
            this.edtPrgName.Location = new System.Drawing.Point(184, 40);
            this.edtPrgName.MaxLength = 0;
            this.edtPrgName.Name = "edtPrgName";
            this.edtPrgName.Size = new System.Drawing.Size(176, 21);
            this.edtPrgName.TabIndex = 1;
            this.edtPrgName.Text = "";
            this.m_ToolTip.SetToolTip(this.edtPrgName, "Enter step program name");
            this.edtPrgName.TextChanged += new System.EventHandler(this.edtPrgName_TextChanged);
            this.edtPrgName.Leave += new System.EventHandler(this.edtStepPrgName_Leave);
            // 
            // aaPrgCommentPrompt
            // 
            this.aaPrgCommentPrompt.Attribute = null;
            this.aaPrgCommentPrompt.BackColor = System.Drawing.Color.Transparent;
            this.aaPrgCommentPrompt.Dictionary = null;
            this.aaPrgCommentPrompt.Location = new System.Drawing.Point(376, 40);
            this.aaPrgCommentPrompt.Name = "aaPrgCommentPrompt";
            this.aaPrgCommentPrompt.PhraseID = "aaPrgCommentPrompt";
            this.aaPrgCommentPrompt.Size = new System.Drawing.Size(280, 20);
            this.aaPrgCommentPrompt.TabIndex = 41;
            this.aaPrgCommentPrompt.Text = "Step Program Comment:";
            this.aaPrgCommentPrompt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // edtPrgComment
            // 
            this.edtPrgComment.AcceptsReturn = true;
            this.edtPrgComment.AcceptsTab = true;
            this.edtPrgComment.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.edtPrgComment.Attribute = null;
            this.edtPrgComment.BackColor = System.Drawing.Color.Transparent;
            this.edtPrgComment.Location = new System.Drawing.Point(376, 64);
            this.edtPrgComment.MaxLength = 0;
            this.edtPrgComment.Multiline = true;
            this.edtPrgComment.Name = "edtPrgComment";
            this.edtPrgComment.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.edtPrgComment.Size = new System.Drawing.Size(296, 45);
            this.edtPrgComment.TabIndex = 4;
            this.edtPrgComment.Text = "";
            this.m_ToolTip.SetToolTip(this.edtPrgComment, "Enter step program comment");
            this.edtPrgComment.TextChanged += new System.EventHandler(this.edtPrgComment_TextChanged);
            this.edtPrgComment.Leave += new System.EventHandler(this.edtPrgComment_Leave);
            // 
            // aaPrgNamePrompt
            // 
            this.aaPrgNamePrompt.Attribute = null;
            this.aaPrgNamePrompt.BackColor = System.Drawing.Color.Transparent;
            this.aaPrgNamePrompt.Dictionary = null;
            this.aaPrgNamePrompt.Location = new System.Drawing.Point(8, 40);
            this.aaPrgNamePrompt.Name = "aaPrgNamePrompt";
            this.aaPrgNamePrompt.PhraseID = "aaPrgNamePrompt";
            this.aaPrgNamePrompt.Size = new System.Drawing.Size(176, 20);
            this.aaPrgNamePrompt.TabIndex = 37;
            this.aaPrgNamePrompt.Text = "Step Program Name:";
            this.aaPrgNamePrompt.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnValidateSteps
            // 
            this.btnValidateSteps.Attribute = null;
            this.btnValidateSteps.BackColor = System.Drawing.SystemColors.Control;
            this.btnValidateSteps.Dictionary = null;
            this.btnValidateSteps.Enabled = false;
            this.btnValidateSteps.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.btnValidateSteps.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnValidateSteps.Location = new System.Drawing.Point(616, 8);
            this.btnValidateSteps.Name = "btnValidateSteps";
            this.btnValidateSteps.PhraseID = "aaValidatePrompt";
            this.btnValidateSteps.Size = new System.Drawing.Size(72, 24);
            this.btnValidateSteps.TabIndex = 13;
            this.btnValidateSteps.Text = "Validate";
            this.m_ToolTip.SetToolTip(this.btnValidateSteps, "Validate sequencer program");
            this.btnValidateSteps.Click += new System.EventHandler(this.btnValidateSteps_Click);
            // 
            // aaPrgStepProgramLock
            // 
            this.aaPrgStepProgramLock.Attribute = "PrgStepProgram";
            this.aaPrgStepProgramLock.BackColor = System.Drawing.Color.Transparent;
            this.aaPrgStepProgramLock.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaPrgStepProgramLock.Image = ((System.Drawing.Image) (resources.GetObject("aaPrgStepProgramLock.Image")));
            this.aaPrgStepProgramLock.Location = new System.Drawing.Point(184, 16);
            this.aaPrgStepProgramLock.Name = "aaPrgStepProgramLock";
            this.aaPrgStepProgramLock.Size = new System.Drawing.Size(20, 20);
            this.aaPrgStepProgramLock.TabIndex = 34;
            this.aaPrgStepProgramLock.TabStop = false;
            // 
            // btnClear
            // 
            this.btnClear.Attribute = null;
            this.btnClear.BackColor = System.Drawing.SystemColors.Control;
            this.btnClear.Dictionary = null;
            this.btnClear.Location = new System.Drawing.Point(536, 8);
            this.btnClear.Name = "btnClear";
            this.btnClear.PhraseID = "aaClearPrompt";
            this.btnClear.Size = new System.Drawing.Size(72, 24);
            this.btnClear.TabIndex = 12;
            this.btnClear.Text = "Clear";
            this.m_ToolTip.SetToolTip(this.btnClear, "Clear sequencer program");
            this.btnClear.Click += new System.EventHandler(this.btnClearSteps_Click);
            // 
            // aaStepFinalPrompt
            // 
            this.aaStepFinalPrompt.Attribute = null;
            this.aaStepFinalPrompt.BackColor = System.Drawing.Color.Transparent;
            this.aaStepFinalPrompt.Dictionary = null;
            this.aaStepFinalPrompt.Location = new System.Drawing.Point(8, 88);
            this.aaStepFinalPrompt.Name = "aaStepFinalPrompt";
            this.aaStepFinalPrompt.PhraseID = "aaPrgStepFinalPrompt";
            this.aaStepFinalPrompt.Size = new System.Drawing.Size(176, 20);
            this.aaStepFinalPrompt.TabIndex = 28;
            this.aaStepFinalPrompt.Text = "Final Step Name:";
            this.aaStepFinalPrompt.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cbFinalStepName
            // 
            this.cbFinalStepName.Location = new System.Drawing.Point(184, 88);
            this.cbFinalStepName.Name = "cbFinalStepName";
            this.cbFinalStepName.Size = new System.Drawing.Size(176, 21);
            this.cbFinalStepName.TabIndex = 3;
            this.m_ToolTip.SetToolTip(this.cbFinalStepName, "Select final step name");
            this.cbFinalStepName.TextChanged += new System.EventHandler(this.cbLastStepNameChanged);
            this.cbFinalStepName.Leave += new System.EventHandler(this.cbFinalStepName_Leave);
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.label2.Attribute = null;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Dictionary = null;
            this.label2.Location = new System.Drawing.Point(472, 120);
            this.label2.Name = "label2";
            this.label2.PhraseID = "aaPrgOutputsPrompt";
            this.label2.Size = new System.Drawing.Size(112, 16);
            this.label2.TabIndex = 26;
            this.label2.Text = "Output Aliases:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.Attribute = null;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Dictionary = null;
            this.label1.Location = new System.Drawing.Point(8, 120);
            this.label1.Name = "label1";
            this.label1.PhraseID = "aaPrgStepsPrompt";
            this.label1.Size = new System.Drawing.Size(64, 16);
            this.label1.TabIndex = 25;
            this.label1.Text = "Steps:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnDeleteOutput
            // 
            this.btnDeleteOutput.Anchor = ((System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.btnDeleteOutput.Attribute = null;
            this.btnDeleteOutput.Dictionary = null;
            this.btnDeleteOutput.Enabled = false;
            this.btnDeleteOutput.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnDeleteOutput.Font = new System.Drawing.Font("Arial", 12F, ((System.Drawing.FontStyle) ((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
            this.btnDeleteOutput.ForeColor = System.Drawing.Color.Red;
            this.btnDeleteOutput.Location = new System.Drawing.Point(624, 120);
            this.btnDeleteOutput.Name = "btnDeleteOutput";
            this.btnDeleteOutput.PhraseID = null;
            this.btnDeleteOutput.Size = new System.Drawing.Size(34, 16);
            this.btnDeleteOutput.TabIndex = 8;
            this.btnDeleteOutput.Text = "x";
            this.m_ToolTip.SetToolTip(this.btnDeleteOutput, "Delete alias");
            this.btnDeleteOutput.Click += new System.EventHandler(this.btnDeleteOutput_Click);
            // 
            // btnAddOutput
            // 
            this.btnAddOutput.Anchor = ((System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.btnAddOutput.Attribute = null;
            this.btnAddOutput.Dictionary = null;
            this.btnAddOutput.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnAddOutput.Font = new System.Drawing.Font("Arial", 14.25F);
            this.btnAddOutput.ForeColor = System.Drawing.Color.Blue;
            this.btnAddOutput.Location = new System.Drawing.Point(584, 120);
            this.btnAddOutput.Name = "btnAddOutput";
            this.btnAddOutput.PhraseID = null;
            this.btnAddOutput.Size = new System.Drawing.Size(34, 16);
            this.btnAddOutput.TabIndex = 7;
            this.btnAddOutput.Text = "+";
            this.m_ToolTip.SetToolTip(this.btnAddOutput, "Add alias");
            this.btnAddOutput.Click += new System.EventHandler(this.btnNewOutput_Click);
            // 
            // btnDeleteStep
            // 
            this.btnDeleteStep.Attribute = null;
            this.btnDeleteStep.Dictionary = null;
            this.btnDeleteStep.Enabled = false;
            this.btnDeleteStep.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnDeleteStep.Font = new System.Drawing.Font("Arial", 12F, ((System.Drawing.FontStyle) ((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
            this.btnDeleteStep.ForeColor = System.Drawing.Color.Red;
            this.btnDeleteStep.Location = new System.Drawing.Point(120, 120);
            this.btnDeleteStep.Name = "btnDeleteStep";
            this.btnDeleteStep.PhraseID = null;
            this.btnDeleteStep.Size = new System.Drawing.Size(34, 16);
            this.btnDeleteStep.TabIndex = 6;
            this.btnDeleteStep.Text = "x";
            this.m_ToolTip.SetToolTip(this.btnDeleteStep, "Delete step");
            this.btnDeleteStep.Click += new System.EventHandler(this.btnDeleteStep_Click);
            // 
            // aaPrglStepInitialPrompt
            // 
            this.aaPrglStepInitialPrompt.Attribute = null;
            this.aaPrglStepInitialPrompt.BackColor = System.Drawing.Color.Transparent;
            this.aaPrglStepInitialPrompt.Dictionary = null;
            this.aaPrglStepInitialPrompt.Location = new System.Drawing.Point(8, 64);
            this.aaPrglStepInitialPrompt.Name = "aaPrglStepInitialPrompt";
            this.aaPrglStepInitialPrompt.PhraseID = "aaPrgStepInitialPrompt";
            this.aaPrglStepInitialPrompt.Size = new System.Drawing.Size(176, 20);
            this.aaPrglStepInitialPrompt.TabIndex = 2;
            this.aaPrglStepInitialPrompt.Text = "Initial Step Name:";
            this.aaPrglStepInitialPrompt.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cbInitialStepName
            // 
            this.cbInitialStepName.Location = new System.Drawing.Point(184, 64);
            this.cbInitialStepName.Name = "cbInitialStepName";
            this.cbInitialStepName.Size = new System.Drawing.Size(176, 21);
            this.cbInitialStepName.TabIndex = 2;
            this.m_ToolTip.SetToolTip(this.cbInitialStepName, "Select initial step name");
            this.cbInitialStepName.TextChanged += new System.EventHandler(this.cbInitialStepNameChanged);
            this.cbInitialStepName.Leave += new System.EventHandler(this.cbInitialStepName_Leave);
            // 
            // btnAddStep
            // 
            this.btnAddStep.Attribute = null;
            this.btnAddStep.BackColor = System.Drawing.SystemColors.Window;
            this.btnAddStep.Dictionary = null;
            this.btnAddStep.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnAddStep.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
            this.btnAddStep.ForeColor = System.Drawing.Color.Blue;
            this.btnAddStep.Location = new System.Drawing.Point(80, 120);
            this.btnAddStep.Name = "btnAddStep";
            this.btnAddStep.PhraseID = null;
            this.btnAddStep.Size = new System.Drawing.Size(34, 16);
            this.btnAddStep.TabIndex = 5;
            this.btnAddStep.Text = "+";
            this.m_ToolTip.SetToolTip(this.btnAddStep, "Add step");
            this.btnAddStep.Click += new System.EventHandler(this.btnNewStep_Click);
            // 
            // btnImportSteps
            // 
            this.btnImportSteps.Attribute = null;
            this.btnImportSteps.BackColor = System.Drawing.SystemColors.Control;
            this.btnImportSteps.Dictionary = null;
            this.btnImportSteps.Location = new System.Drawing.Point(376, 8);
            this.btnImportSteps.Name = "btnImportSteps";
            this.btnImportSteps.PhraseID = "aaImportPrompt";
            this.btnImportSteps.Size = new System.Drawing.Size(72, 24);
            this.btnImportSteps.TabIndex = 10;
            this.btnImportSteps.Text = "Import";
            this.m_ToolTip.SetToolTip(this.btnImportSteps, "Import sequencer program");
            this.btnImportSteps.Click += new System.EventHandler(this.btnImportSteps_Click);
            // 
            // btnExportSteps
            // 
            this.btnExportSteps.Attribute = null;
            this.btnExportSteps.BackColor = System.Drawing.SystemColors.Control;
            this.btnExportSteps.Dictionary = null;
            this.btnExportSteps.Location = new System.Drawing.Point(456, 8);
            this.btnExportSteps.Name = "btnExportSteps";
            this.btnExportSteps.PhraseID = "aaExportPrompt";
            this.btnExportSteps.Size = new System.Drawing.Size(72, 24);
            this.btnExportSteps.TabIndex = 11;
            this.btnExportSteps.TabStop = true;
            this.btnExportSteps.Text = "Export";
            this.m_ToolTip.SetToolTip(this.btnExportSteps, "Export sequencer program");
            this.btnExportSteps.Click += new System.EventHandler(this.btnSaveSteps_Click);
            // 
            // aaInitialStepNum
            // 
            this.aaInitialStepNum.Attribute = "InitialStepNum";
            this.aaInitialStepNum.Increment = new decimal(new int[] {
                1,
                0,
                0,
                0});
            this.aaInitialStepNum.Location = new System.Drawing.Point(528, 40);
            this.aaInitialStepNum.Maximum = new decimal(new int[] {
                2147483647,
                0,
                0,
                0});
            this.aaInitialStepNum.Minimum = new decimal(new int[] {
                1,
                0,
                0,
                0});
            this.aaInitialStepNum.Name = "aaInitialStepNum";
            this.aaInitialStepNum.Size = new System.Drawing.Size(36, 22);
            this.aaInitialStepNum.TabIndex = 3;
            this.aaInitialStepNum.TabStop = false;
            this.aaInitialStepNum.Value = new decimal(new int[] {
                1,
                0,
                0,
                0});
            this.aaInitialStepNum.Visible = false;
            // 
            // tabPageSecurity
            // 
            this.tabPageSecurity.AutoScroll = true;
            this.tabPageSecurity.AutoScrollMargin = new System.Drawing.Size(20, 20);
            this.tabPageSecurity.AutoScrollMinSize = new System.Drawing.Size(396, 232);
            this.tabPageSecurity.BackColor = System.Drawing.SystemColors.Window;
            this.tabPageSecurity.CausesValidation = false;
            this.tabPageSecurity.Controls.Add(this.btnImportSettings);
            this.tabPageSecurity.Controls.Add(this.btnExportSettings);
            this.tabPageSecurity.Controls.Add(this.SettingbtnClear);
            this.tabPageSecurity.Controls.Add(this.gBoxSettings);
            this.tabPageSecurity.Controls.Add(this.groupBox1);
            this.tabPageSecurity.Controls.Add(this.groupBox2);
            this.tabPageSecurity.Controls.Add(this.lblTimeout);
            this.tabPageSecurity.Controls.Add(this.txtTimeout);
            this.tabPageSecurity.Controls.Add(this.lblms);
            this.tabPageSecurity.Controls.Add(this.lockTimeout);
            this.tabPageSecurity.Controls.Add(this.securityTimeout);
            this.tabPageSecurity.Dictionary = null;
            this.tabPageSecurity.Location = new System.Drawing.Point(4, 22);
            this.tabPageSecurity.Name = "tabPageSecurity";
            this.tabPageSecurity.PhraseID = "SettingsTab";
            this.tabPageSecurity.Size = new System.Drawing.Size(680, 526);
            this.tabPageSecurity.TabIndex = 1;
            this.tabPageSecurity.Text = "Settings";
            this.lblms.Location = new System.Drawing.Point(280, 34);
            this.lblms.Name = "lblms";
            this.lblms.Size = new System.Drawing.Size(32, 13);
            this.lblms.TabIndex = 56;
            this.lblms.Text = "ms";
            this.lblms.Attribute = null;
            this.lblms.BackColor = System.Drawing.Color.Transparent;
            this.lblms.Dictionary = null;
            this.lblms.PhraseID = "Miliseconds";
            // 
            // lockTimeout
            // 
            this.lockTimeout.Attribute = "InitializationTimeout";
            this.lockTimeout.BackColor = System.Drawing.Color.Transparent;
            this.lockTimeout.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lockTimeout.Image = ((System.Drawing.Image) (resources.GetObject("lockTimeout.Image")));
            this.lockTimeout.Location = new System.Drawing.Point(320, 32);
            this.lockTimeout.Name = "lockTimeout";
            this.lockTimeout.Size = new System.Drawing.Size(20, 20);
            this.lockTimeout.TabIndex = 54;
            this.lockTimeout.TabStop = false;
            // 
            // securityTimeout
            // 
            this.securityTimeout.Attribute = "InitializationTimeout";
            this.securityTimeout.BackColor = System.Drawing.Color.Transparent;
            this.securityTimeout.Cursor = System.Windows.Forms.Cursors.Hand;
            this.securityTimeout.Image = ((System.Drawing.Image) (resources.GetObject("securityTimeout.Image")));
            this.securityTimeout.Location = new System.Drawing.Point(344, 32);
            this.securityTimeout.Name = "securityTimeout";
            this.securityTimeout.Size = new System.Drawing.Size(20, 20);
            this.securityTimeout.TabIndex = 55;
            this.securityTimeout.TabStop = false;
            // 
            // lblTimeout
            // 
            this.lblTimeout.Attribute = null;
            this.lblTimeout.BackColor = System.Drawing.Color.Transparent;
            this.lblTimeout.Dictionary = null;
            this.lblTimeout.Location = new System.Drawing.Point(8, 32);
            this.lblTimeout.Name = "lblTimeout";
            this.lblTimeout.PhraseID = "InitializationTimeout";
            this.lblTimeout.Size = new System.Drawing.Size(128, 16);
            this.lblTimeout.TabIndex = 53;
            this.lblTimeout.Text = "Timeout period:";
            this.lblTimeout.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtTimeout
            // 
            this.txtTimeout.Attribute = "InitializationTimeout";
            this.txtTimeout.BackColor = System.Drawing.Color.Transparent;
            this.txtTimeout.Location = new System.Drawing.Point(136, 32);
            this.txtTimeout.MaxLength = 0;
            this.txtTimeout.Name = "txtTimeout";
            this.txtTimeout.Size = new System.Drawing.Size(112, 21);
            this.txtTimeout.TabIndex = 1;
            this.txtTimeout.Text = "";
            // 
            // btnImportSettings
            // 
            this.btnImportSettings.Attribute = null;
            this.btnImportSettings.BackColor = System.Drawing.SystemColors.Control;
            this.btnImportSettings.Dictionary = null;
            this.btnImportSettings.Location = new System.Drawing.Point(320, 3);
            this.btnImportSettings.Name = "btnImportSettings";
            this.btnImportSettings.PhraseID = "aaImportPrompt";
            this.btnImportSettings.Size = new System.Drawing.Size(72, 24);
            this.btnImportSettings.TabIndex = 21;
            this.btnImportSettings.Text = "Import";
            this.m_ToolTip.SetToolTip(this.btnImportSettings, "Import settings");
            this.btnImportSettings.Click += new System.EventHandler(this.btnImportSettings_Click);
            // 
            // btnExportSettings
            // 
            this.btnExportSettings.Attribute = null;
            this.btnExportSettings.BackColor = System.Drawing.SystemColors.Control;
            this.btnExportSettings.Dictionary = null;
            this.btnExportSettings.Location = new System.Drawing.Point(400, 3);
            this.btnExportSettings.Name = "btnExportSettings";
            this.btnExportSettings.PhraseID = "aaExportPrompt";
            this.btnExportSettings.Size = new System.Drawing.Size(72, 24);
            this.btnExportSettings.TabIndex = 22;
            this.btnExportSettings.Text = "Export";
            this.m_ToolTip.SetToolTip(this.btnExportSettings, "Export settings");
            this.btnExportSettings.Click += new System.EventHandler(this.btnExportSettings_Click);
            // 
            // SettingbtnClear
            // 
            this.SettingbtnClear.Attribute = null;
            this.SettingbtnClear.BackColor = System.Drawing.SystemColors.Control;
            this.SettingbtnClear.Dictionary = null;
            this.SettingbtnClear.Location = new System.Drawing.Point(480, 3);
            this.SettingbtnClear.Name = "SettingbtnClear";
            this.SettingbtnClear.PhraseID = "aaClearPrompt";
            this.SettingbtnClear.Size = new System.Drawing.Size(72, 24);
            this.SettingbtnClear.TabIndex = 23;
            this.SettingbtnClear.Text = "Clear";
            this.m_ToolTip.SetToolTip(this.SettingbtnClear, "Clear settings");
            this.SettingbtnClear.Click += new System.EventHandler(this.SettingbtnClear_Click);
            // 
            // gBoxSettings
            // 
            this.gBoxSettings.Attribute = null;
            this.gBoxSettings.Controls.Add(this.aaEnableStatePrompt);
            this.gBoxSettings.Controls.Add(this.cbInitialCmd);
            this.gBoxSettings.Controls.Add(this.aaPrgInitialCommandLock);
            this.gBoxSettings.Controls.Add(this.aaPrgInitialCommandSecurityClass);
            this.gBoxSettings.Controls.Add(this.chkHaltOnConditionError);
            this.gBoxSettings.Controls.Add(this.aaPrgHaltOnConditionErrorLock);
            this.gBoxSettings.Controls.Add(this.aaHoldOnConditionErrorSecurityClass);
            this.gBoxSettings.Controls.Add(this.chkHaltOnOutputError);
            this.gBoxSettings.Controls.Add(this.aaPrgHaltOnOutputErrorLock);
            this.gBoxSettings.Controls.Add(this.aaHoldOnOutputErrorSecurityClass);
            this.gBoxSettings.Controls.Add(this.chkAutoResume);
            this.gBoxSettings.Controls.Add(this.aaAutoResumeLock);
            this.gBoxSettings.Controls.Add(this.aaAutoResumeSecurityClass);
            this.gBoxSettings.Dictionary = null;
            this.gBoxSettings.Location = new System.Drawing.Point(8, 52);
            this.gBoxSettings.Name = "gBoxSettings";
            this.gBoxSettings.PhraseID = "SettingsTab";
            this.gBoxSettings.Size = new System.Drawing.Size(464, 106);
            this.gBoxSettings.TabIndex = 2;
            this.gBoxSettings.TabStop = false;
            this.gBoxSettings.Text = "Settings";
            // 
            // aaEnableStatePrompt
            // 
            this.aaEnableStatePrompt.Attribute = null;
            this.aaEnableStatePrompt.BackColor = System.Drawing.Color.Transparent;
            this.aaEnableStatePrompt.Dictionary = null;
            this.aaEnableStatePrompt.Location = new System.Drawing.Point(8, 14);
            this.aaEnableStatePrompt.Name = "aaEnableStatePrompt";
            this.aaEnableStatePrompt.PhraseID = "aaPrgInitialCommandPrompt";
            this.aaEnableStatePrompt.Size = new System.Drawing.Size(128, 16);
            this.aaEnableStatePrompt.TabIndex = 40;
            this.aaEnableStatePrompt.Text = "Initial Command:";
            this.aaEnableStatePrompt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbInitialCmd
            // 
            this.cbInitialCmd.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbInitialCmd.Location = new System.Drawing.Point(152, 14);
            this.cbInitialCmd.Name = "cbInitialCmd";
            this.cbInitialCmd.Size = new System.Drawing.Size(136, 21);
            this.cbInitialCmd.TabIndex = 3;
            this.m_ToolTip.SetToolTip(this.cbInitialCmd, "PrgInitialCommand");
            this.cbInitialCmd.SelectedIndexChanged += new System.EventHandler(this.cbInitialCmd_SelIndexChanged);
            // 
            // aaPrgInitialCommandLock
            // 
            this.aaPrgInitialCommandLock.Attribute = "PrgInitialCommand";
            this.aaPrgInitialCommandLock.BackColor = System.Drawing.Color.Transparent;
            this.aaPrgInitialCommandLock.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaPrgInitialCommandLock.Image = ((System.Drawing.Image) (resources.GetObject("aaPrgInitialCommandLock.Image")));
            this.aaPrgInitialCommandLock.Location = new System.Drawing.Point(312, 14);
            this.aaPrgInitialCommandLock.Name = "aaPrgInitialCommandLock";
            this.aaPrgInitialCommandLock.Size = new System.Drawing.Size(20, 20);
            this.aaPrgInitialCommandLock.TabIndex = 42;
            this.aaPrgInitialCommandLock.TabStop = false;
            // 
            // aaPrgInitialCommandSecurityClass
            // 
            this.aaPrgInitialCommandSecurityClass.Attribute = "PrgInitialCommand";
            this.aaPrgInitialCommandSecurityClass.BackColor = System.Drawing.Color.Transparent;
            this.aaPrgInitialCommandSecurityClass.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaPrgInitialCommandSecurityClass.Image = ((System.Drawing.Image) (resources.GetObject("aaPrgInitialCommandSecurityClass.Image")));
            this.aaPrgInitialCommandSecurityClass.Location = new System.Drawing.Point(336, 14);
            this.aaPrgInitialCommandSecurityClass.Name = "aaPrgInitialCommandSecurityClass";
            this.aaPrgInitialCommandSecurityClass.Size = new System.Drawing.Size(20, 20);
            this.aaPrgInitialCommandSecurityClass.TabIndex = 43;
            this.aaPrgInitialCommandSecurityClass.TabStop = false;
            // 
            // chkHaltOnConditionError
            // 
            this.chkHaltOnConditionError.Attribute = "PrgHaltOnConditionError";
            this.chkHaltOnConditionError.BackColor = System.Drawing.Color.Transparent;
            this.chkHaltOnConditionError.Dictionary = null;
            this.chkHaltOnConditionError.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkHaltOnConditionError.Location = new System.Drawing.Point(8, 36);
            this.chkHaltOnConditionError.Name = "chkHaltOnConditionError";
            this.chkHaltOnConditionError.PhraseID = "aaPrgHaltOnConditionError";
            this.chkHaltOnConditionError.Size = new System.Drawing.Size(200, 16);
            this.chkHaltOnConditionError.TabIndex = 4;
            this.chkHaltOnConditionError.Text = "Halt on Condition Error";
            // 
            // aaPrgHaltOnConditionErrorLock
            // 
            this.aaPrgHaltOnConditionErrorLock.Attribute = "PrgHaltOnConditionError";
            this.aaPrgHaltOnConditionErrorLock.BackColor = System.Drawing.Color.Transparent;
            this.aaPrgHaltOnConditionErrorLock.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaPrgHaltOnConditionErrorLock.Image = ((System.Drawing.Image) (resources.GetObject("aaPrgHaltOnConditionErrorLock.Image")));
            this.aaPrgHaltOnConditionErrorLock.Location = new System.Drawing.Point(312, 36);
            this.aaPrgHaltOnConditionErrorLock.Name = "aaPrgHaltOnConditionErrorLock";
            this.aaPrgHaltOnConditionErrorLock.Size = new System.Drawing.Size(20, 20);
            this.aaPrgHaltOnConditionErrorLock.TabIndex = 35;
            this.aaPrgHaltOnConditionErrorLock.TabStop = false;
            // 
            // aaHoldOnConditionErrorSecurityClass
            // 
            this.aaHoldOnConditionErrorSecurityClass.Attribute = "PrgHaltOnConditionError";
            this.aaHoldOnConditionErrorSecurityClass.BackColor = System.Drawing.Color.Transparent;
            this.aaHoldOnConditionErrorSecurityClass.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaHoldOnConditionErrorSecurityClass.Image = ((System.Drawing.Image) (resources.GetObject("aaHoldOnConditionErrorSecurityClass.Image")));
            this.aaHoldOnConditionErrorSecurityClass.Location = new System.Drawing.Point(336, 36);
            this.aaHoldOnConditionErrorSecurityClass.Name = "aaHoldOnConditionErrorSecurityClass";
            this.aaHoldOnConditionErrorSecurityClass.Size = new System.Drawing.Size(20, 20);
            this.aaHoldOnConditionErrorSecurityClass.TabIndex = 1;
            this.aaHoldOnConditionErrorSecurityClass.TabStop = false;
            // 
            // chkHaltOnOutputError
            // 
            this.chkHaltOnOutputError.Attribute = "PrgHaltOnOutputError";
            this.chkHaltOnOutputError.BackColor = System.Drawing.Color.Transparent;
            this.chkHaltOnOutputError.Dictionary = null;
            this.chkHaltOnOutputError.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkHaltOnOutputError.Location = new System.Drawing.Point(8, 54);
            this.chkHaltOnOutputError.Name = "chkHaltOnOutputError";
            this.chkHaltOnOutputError.PhraseID = "aaPrgHaltOnOutputError";
            this.chkHaltOnOutputError.Size = new System.Drawing.Size(200, 24);
            this.chkHaltOnOutputError.TabIndex = 5;
            this.chkHaltOnOutputError.Text = "Halt on Output Error";
            // 
            // aaPrgHaltOnOutputErrorLock
            // 
            this.aaPrgHaltOnOutputErrorLock.Attribute = "PrgHaltOnOutputError";
            this.aaPrgHaltOnOutputErrorLock.BackColor = System.Drawing.Color.Transparent;
            this.aaPrgHaltOnOutputErrorLock.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaPrgHaltOnOutputErrorLock.Image = ((System.Drawing.Image) (resources.GetObject("aaPrgHaltOnOutputErrorLock.Image")));
            this.aaPrgHaltOnOutputErrorLock.Location = new System.Drawing.Point(312, 56);
            this.aaPrgHaltOnOutputErrorLock.Name = "aaPrgHaltOnOutputErrorLock";
            this.aaPrgHaltOnOutputErrorLock.Size = new System.Drawing.Size(20, 20);
            this.aaPrgHaltOnOutputErrorLock.TabIndex = 36;
            this.aaPrgHaltOnOutputErrorLock.TabStop = false;
            // 
            // aaHoldOnOutputErrorSecurityClass
            // 
            this.aaHoldOnOutputErrorSecurityClass.Attribute = "PrgHaltOnOutputError";
            this.aaHoldOnOutputErrorSecurityClass.BackColor = System.Drawing.Color.Transparent;
            this.aaHoldOnOutputErrorSecurityClass.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaHoldOnOutputErrorSecurityClass.Image = ((System.Drawing.Image) (resources.GetObject("aaHoldOnOutputErrorSecurityClass.Image")));
            this.aaHoldOnOutputErrorSecurityClass.Location = new System.Drawing.Point(336, 56);
            this.aaHoldOnOutputErrorSecurityClass.Name = "aaHoldOnOutputErrorSecurityClass";
            this.aaHoldOnOutputErrorSecurityClass.Size = new System.Drawing.Size(20, 20);
            this.aaHoldOnOutputErrorSecurityClass.TabIndex = 3;
            this.aaHoldOnOutputErrorSecurityClass.TabStop = false;
            // 
            // chkAutoResume
            // 
            this.chkAutoResume.Attribute = "AutoResume";
            this.chkAutoResume.BackColor = System.Drawing.Color.Transparent;
            this.chkAutoResume.Dictionary = null;
            this.chkAutoResume.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkAutoResume.Location = new System.Drawing.Point(8, 80);
            this.chkAutoResume.Name = "chkAutoResume";
            this.chkAutoResume.PhraseID = "AutoResumePrompt";
            this.chkAutoResume.Size = new System.Drawing.Size(256, 16);
            this.chkAutoResume.TabIndex = 6;
            this.chkAutoResume.Text = "Resume After Failover";
            // 
            // aaAutoResumeLock
            // 
            this.aaAutoResumeLock.Attribute = "AutoResume";
            this.aaAutoResumeLock.BackColor = System.Drawing.Color.Transparent;
            this.aaAutoResumeLock.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaAutoResumeLock.Image = ((System.Drawing.Image) (resources.GetObject("aaAutoResumeLock.Image")));
            this.aaAutoResumeLock.Location = new System.Drawing.Point(312, 80);
            this.aaAutoResumeLock.Name = "aaAutoResumeLock";
            this.aaAutoResumeLock.Size = new System.Drawing.Size(20, 20);
            this.aaAutoResumeLock.TabIndex = 46;
            this.aaAutoResumeLock.TabStop = false;
            // 
            // aaAutoResumeSecurityClass
            // 
            this.aaAutoResumeSecurityClass.Attribute = "AutoResume";
            this.aaAutoResumeSecurityClass.BackColor = System.Drawing.Color.Transparent;
            this.aaAutoResumeSecurityClass.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaAutoResumeSecurityClass.Image = ((System.Drawing.Image) (resources.GetObject("aaAutoResumeSecurityClass.Image")));
            this.aaAutoResumeSecurityClass.Location = new System.Drawing.Point(336, 80);
            this.aaAutoResumeSecurityClass.Name = "aaAutoResumeSecurityClass";
            this.aaAutoResumeSecurityClass.Size = new System.Drawing.Size(20, 20);
            this.aaAutoResumeSecurityClass.TabIndex = 45;
            this.aaAutoResumeSecurityClass.TabStop = false;
            // 
            // groupBox1
            // 
            this.groupBox1.Attribute = null;
            this.groupBox1.Controls.Add(this.chkAlarmExecutionHalted);
            this.groupBox1.Controls.Add(this.aaAlarmExecutionHaltedLock);
            this.groupBox1.Controls.Add(this.pnlAlarmExecutionHalted);
            this.groupBox1.Controls.Add(this.chkAlarmConditionTriggerFailure);
            this.groupBox1.Controls.Add(this.aaAlarmConditionTriggerFailureLock);
            this.groupBox1.Controls.Add(this.pnlAlarmConditionTriggerFailure);
            this.groupBox1.Controls.Add(this.chkAlarmOnExitOutputFailure);
            this.groupBox1.Controls.Add(this.aaAlarmOnExitOutputFailureLock);
            this.groupBox1.Controls.Add(this.pnlAlarmOnExitOutputFailure);
            this.groupBox1.Controls.Add(this.aaAlarmOnEntryOutputFailureLock);
            this.groupBox1.Controls.Add(this.chkAlarmOnEntryOutputFailure);
            this.groupBox1.Controls.Add(this.pnlAlarmOnEntryOutputFailure);
            this.groupBox1.Dictionary = null;
            this.groupBox1.Location = new System.Drawing.Point(8, 160);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.PhraseID = "Alarms";
            this.groupBox1.Size = new System.Drawing.Size(464, 245);
            this.groupBox1.TabIndex = 7;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Alarms";
            // 
            // chkAlarmExecutionHalted
            // 
            this.chkAlarmExecutionHalted.Attribute = "ExecutionHalted.Alarmed";
            this.chkAlarmExecutionHalted.BackColor = System.Drawing.Color.Transparent;
            this.chkAlarmExecutionHalted.Dictionary = null;
            this.chkAlarmExecutionHalted.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkAlarmExecutionHalted.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
            this.chkAlarmExecutionHalted.Location = new System.Drawing.Point(8, 24);
            this.chkAlarmExecutionHalted.Name = "chkAlarmExecutionHalted";
            this.chkAlarmExecutionHalted.PhraseID = "ExecutionHaltedPrompt";
            this.chkAlarmExecutionHalted.Size = new System.Drawing.Size(200, 16);
            this.chkAlarmExecutionHalted.TabIndex = 8;
            this.chkAlarmExecutionHalted.Text = "Detect Execution Halted";
            this.chkAlarmExecutionHalted.CheckedChanged += new System.EventHandler(this.chkAlarmExecutionHalted_CheckedChanged);
            // 
            // aaAlarmExecutionHaltedLock
            // 
            this.aaAlarmExecutionHaltedLock.Attribute = "ExecutionHalted.Alarmed";
            this.aaAlarmExecutionHaltedLock.BackColor = System.Drawing.Color.Transparent;
            this.aaAlarmExecutionHaltedLock.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaAlarmExecutionHaltedLock.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
            this.aaAlarmExecutionHaltedLock.Image = ((System.Drawing.Image) (resources.GetObject("aaAlarmExecutionHaltedLock.Image")));
            this.aaAlarmExecutionHaltedLock.Location = new System.Drawing.Point(312, 24);
            this.aaAlarmExecutionHaltedLock.Name = "aaAlarmExecutionHaltedLock";
            this.aaAlarmExecutionHaltedLock.Size = new System.Drawing.Size(20, 20);
            this.aaAlarmExecutionHaltedLock.TabIndex = 63;
            this.aaAlarmExecutionHaltedLock.TabStop = false;
            // 
            // pnlAlarmExecutionHalted
            // 
            this.pnlAlarmExecutionHalted.BackColor = System.Drawing.SystemColors.Window;
            this.pnlAlarmExecutionHalted.Controls.Add(this.lblAlarmExecutionHalted);
            this.pnlAlarmExecutionHalted.Controls.Add(this.edtAlarmExecutionHaltedPriority);
            this.pnlAlarmExecutionHalted.Controls.Add(this.aaAlarmExecutionHaltedPriorityLock);
            this.pnlAlarmExecutionHalted.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
            this.pnlAlarmExecutionHalted.Location = new System.Drawing.Point(8, 32);
            this.pnlAlarmExecutionHalted.Name = "pnlAlarmExecutionHalted";
            this.pnlAlarmExecutionHalted.Size = new System.Drawing.Size(328, 56);
            this.pnlAlarmExecutionHalted.TabIndex = 9;
            // 
            // lblAlarmExecutionHalted
            // 
            this.lblAlarmExecutionHalted.Attribute = null;
            this.lblAlarmExecutionHalted.BackColor = System.Drawing.Color.Transparent;
            this.lblAlarmExecutionHalted.Dictionary = null;
            this.lblAlarmExecutionHalted.Location = new System.Drawing.Point(25, 30);
            this.lblAlarmExecutionHalted.Name = "lblAlarmExecutionHalted";
            this.lblAlarmExecutionHalted.PhraseID = "aaPriorityPrompt";
            this.lblAlarmExecutionHalted.Size = new System.Drawing.Size(100, 16);
            this.lblAlarmExecutionHalted.TabIndex = 51;
            this.lblAlarmExecutionHalted.Text = "Priority:";
            this.lblAlarmExecutionHalted.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // edtAlarmExecutionHaltedPriority
            // 
            this.edtAlarmExecutionHaltedPriority.Attribute = "ExecutionHalted.Priority";
            this.edtAlarmExecutionHaltedPriority.BackColor = System.Drawing.Color.Transparent;
            this.edtAlarmExecutionHaltedPriority.Location = new System.Drawing.Point(144, 27);
            this.edtAlarmExecutionHaltedPriority.MaxLength = 0;
            this.edtAlarmExecutionHaltedPriority.Name = "edtAlarmExecutionHaltedPriority";
            this.edtAlarmExecutionHaltedPriority.Size = new System.Drawing.Size(136, 21);
            this.edtAlarmExecutionHaltedPriority.TabIndex = 10;
            this.edtAlarmExecutionHaltedPriority.Text = "";
            // 
            // aaAlarmExecutionHaltedPriorityLock
            // 
            this.aaAlarmExecutionHaltedPriorityLock.Attribute = "ExecutionHalted.Priority";
            this.aaAlarmExecutionHaltedPriorityLock.BackColor = System.Drawing.Color.Transparent;
            this.aaAlarmExecutionHaltedPriorityLock.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaAlarmExecutionHaltedPriorityLock.Image = ((System.Drawing.Image) (resources.GetObject("aaAlarmExecutionHaltedPriorityLock.Image")));
            this.aaAlarmExecutionHaltedPriorityLock.Location = new System.Drawing.Point(304, 31);
            this.aaAlarmExecutionHaltedPriorityLock.Name = "aaAlarmExecutionHaltedPriorityLock";
            this.aaAlarmExecutionHaltedPriorityLock.Size = new System.Drawing.Size(20, 20);
            this.aaAlarmExecutionHaltedPriorityLock.TabIndex = 51;
            this.aaAlarmExecutionHaltedPriorityLock.TabStop = false;
            // 
            // chkAlarmConditionTriggerFailure
            // 
            this.chkAlarmConditionTriggerFailure.Attribute = "ConditionTriggerFailure.Alarmed";
            this.chkAlarmConditionTriggerFailure.BackColor = System.Drawing.Color.Transparent;
            this.chkAlarmConditionTriggerFailure.Dictionary = null;
            this.chkAlarmConditionTriggerFailure.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkAlarmConditionTriggerFailure.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
            this.chkAlarmConditionTriggerFailure.Location = new System.Drawing.Point(8, 80);
            this.chkAlarmConditionTriggerFailure.Name = "chkAlarmConditionTriggerFailure";
            this.chkAlarmConditionTriggerFailure.PhraseID = "ConditionFailurePrompt";
            this.chkAlarmConditionTriggerFailure.Size = new System.Drawing.Size(200, 16);
            this.chkAlarmConditionTriggerFailure.TabIndex = 11;
            this.chkAlarmConditionTriggerFailure.Text = "Detect Condition Trigger Failure";
            this.chkAlarmConditionTriggerFailure.CheckedChanged += new System.EventHandler(this.chkAlarmConditionTriggerFailure_CheckedChanged);
            // 
            // aaAlarmConditionTriggerFailureLock
            // 
            this.aaAlarmConditionTriggerFailureLock.Attribute = "ConditionTriggerFailure.Alarmed";
            this.aaAlarmConditionTriggerFailureLock.BackColor = System.Drawing.Color.Transparent;
            this.aaAlarmConditionTriggerFailureLock.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaAlarmConditionTriggerFailureLock.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
            this.aaAlarmConditionTriggerFailureLock.Image = ((System.Drawing.Image) (resources.GetObject("aaAlarmConditionTriggerFailureLock.Image")));
            this.aaAlarmConditionTriggerFailureLock.Location = new System.Drawing.Point(312, 80);
            this.aaAlarmConditionTriggerFailureLock.Name = "aaAlarmConditionTriggerFailureLock";
            this.aaAlarmConditionTriggerFailureLock.Size = new System.Drawing.Size(20, 20);
            this.aaAlarmConditionTriggerFailureLock.TabIndex = 60;
            this.aaAlarmConditionTriggerFailureLock.TabStop = false;
            // 
            // pnlAlarmConditionTriggerFailure
            // 
            this.pnlAlarmConditionTriggerFailure.BackColor = System.Drawing.SystemColors.Window;
            this.pnlAlarmConditionTriggerFailure.Controls.Add(this.lblAlarmConditionTriggerFailure);
            this.pnlAlarmConditionTriggerFailure.Controls.Add(this.edtAlarmConditionTriggerFailurePriority);
            this.pnlAlarmConditionTriggerFailure.Controls.Add(this.aaAlarmConditionTriggerFailurePriorityLock);
            this.pnlAlarmConditionTriggerFailure.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
            this.pnlAlarmConditionTriggerFailure.Location = new System.Drawing.Point(8, 72);
            this.pnlAlarmConditionTriggerFailure.Name = "pnlAlarmConditionTriggerFailure";
            this.pnlAlarmConditionTriggerFailure.Size = new System.Drawing.Size(328, 56);
            this.pnlAlarmConditionTriggerFailure.TabIndex = 12;
            // 
            // lblAlarmConditionTriggerFailure
            // 
            this.lblAlarmConditionTriggerFailure.Attribute = null;
            this.lblAlarmConditionTriggerFailure.BackColor = System.Drawing.Color.Transparent;
            this.lblAlarmConditionTriggerFailure.Dictionary = null;
            this.lblAlarmConditionTriggerFailure.Location = new System.Drawing.Point(25, 30);
            this.lblAlarmConditionTriggerFailure.Name = "lblAlarmConditionTriggerFailure";
            this.lblAlarmConditionTriggerFailure.PhraseID = "aaPriorityPrompt";
            this.lblAlarmConditionTriggerFailure.Size = new System.Drawing.Size(100, 16);
            this.lblAlarmConditionTriggerFailure.TabIndex = 51;
            this.lblAlarmConditionTriggerFailure.Text = "Priority:";
            this.lblAlarmConditionTriggerFailure.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // edtAlarmConditionTriggerFailurePriority
            // 
            this.edtAlarmConditionTriggerFailurePriority.Attribute = "ConditionTriggerFailure.Priority";
            this.edtAlarmConditionTriggerFailurePriority.BackColor = System.Drawing.Color.Transparent;
            this.edtAlarmConditionTriggerFailurePriority.Location = new System.Drawing.Point(144, 28);
            this.edtAlarmConditionTriggerFailurePriority.MaxLength = 0;
            this.edtAlarmConditionTriggerFailurePriority.Name = "edtAlarmConditionTriggerFailurePriority";
            this.edtAlarmConditionTriggerFailurePriority.Size = new System.Drawing.Size(136, 21);
            this.edtAlarmConditionTriggerFailurePriority.TabIndex = 13;
            this.edtAlarmConditionTriggerFailurePriority.Text = "";
            // 
            // aaAlarmConditionTriggerFailurePriorityLock
            // 
            this.aaAlarmConditionTriggerFailurePriorityLock.Attribute = "ConditionTriggerFailure.Priority";
            this.aaAlarmConditionTriggerFailurePriorityLock.BackColor = System.Drawing.Color.Transparent;
            this.aaAlarmConditionTriggerFailurePriorityLock.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaAlarmConditionTriggerFailurePriorityLock.Image = ((System.Drawing.Image) (resources.GetObject("aaAlarmConditionTriggerFailurePriorityLock.Image")));
            this.aaAlarmConditionTriggerFailurePriorityLock.Location = new System.Drawing.Point(304, 31);
            this.aaAlarmConditionTriggerFailurePriorityLock.Name = "aaAlarmConditionTriggerFailurePriorityLock";
            this.aaAlarmConditionTriggerFailurePriorityLock.Size = new System.Drawing.Size(20, 20);
            this.aaAlarmConditionTriggerFailurePriorityLock.TabIndex = 51;
            this.aaAlarmConditionTriggerFailurePriorityLock.TabStop = false;
            // 
            // chkAlarmOnExitOutputFailure
            // 
            this.chkAlarmOnExitOutputFailure.Attribute = "OnExitOutputFailure.Alarmed";
            this.chkAlarmOnExitOutputFailure.BackColor = System.Drawing.Color.Transparent;
            this.chkAlarmOnExitOutputFailure.Dictionary = null;
            this.chkAlarmOnExitOutputFailure.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkAlarmOnExitOutputFailure.Location = new System.Drawing.Point(8, 192);
            this.chkAlarmOnExitOutputFailure.Name = "chkAlarmOnExitOutputFailure";
            this.chkAlarmOnExitOutputFailure.PhraseID = "OnExitOutputFailurePrompt";
            this.chkAlarmOnExitOutputFailure.Size = new System.Drawing.Size(200, 16);
            this.chkAlarmOnExitOutputFailure.TabIndex = 17;
            this.chkAlarmOnExitOutputFailure.Text = "Detect OnExit Output Failure";
            this.chkAlarmOnExitOutputFailure.CheckedChanged += new System.EventHandler(this.chkAlarmOnExitOutputFailure_CheckedChanged);
            // 
            // aaAlarmOnExitOutputFailureLock
            // 
            this.aaAlarmOnExitOutputFailureLock.Attribute = "OnExitOutputFailure.Alarmed";
            this.aaAlarmOnExitOutputFailureLock.BackColor = System.Drawing.Color.Transparent;
            this.aaAlarmOnExitOutputFailureLock.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaAlarmOnExitOutputFailureLock.Image = ((System.Drawing.Image) (resources.GetObject("aaAlarmOnExitOutputFailureLock.Image")));
            this.aaAlarmOnExitOutputFailureLock.Location = new System.Drawing.Point(312, 192);
            this.aaAlarmOnExitOutputFailureLock.Name = "aaAlarmOnExitOutputFailureLock";
            this.aaAlarmOnExitOutputFailureLock.Size = new System.Drawing.Size(20, 20);
            this.aaAlarmOnExitOutputFailureLock.TabIndex = 57;
            this.aaAlarmOnExitOutputFailureLock.TabStop = false;
            // 
            // pnlAlarmOnExitOutputFailure
            // 
            this.pnlAlarmOnExitOutputFailure.Controls.Add(this.lblAlarmOnExitOutputFailure);
            this.pnlAlarmOnExitOutputFailure.Controls.Add(this.edtAlarmOnExitOutputFailurePriority);
            this.pnlAlarmOnExitOutputFailure.Controls.Add(this.aaAlarmOnExitOutputFailurePriorityLock);
            this.pnlAlarmOnExitOutputFailure.Location = new System.Drawing.Point(8, 184);
            this.pnlAlarmOnExitOutputFailure.Name = "pnlAlarmOnExitOutputFailure";
            this.pnlAlarmOnExitOutputFailure.Size = new System.Drawing.Size(328, 56);
            this.pnlAlarmOnExitOutputFailure.TabIndex = 18;
            // 
            // lblAlarmOnExitOutputFailure
            // 
            this.lblAlarmOnExitOutputFailure.Attribute = null;
            this.lblAlarmOnExitOutputFailure.BackColor = System.Drawing.Color.Transparent;
            this.lblAlarmOnExitOutputFailure.Dictionary = null;
            this.lblAlarmOnExitOutputFailure.Location = new System.Drawing.Point(25, 30);
            this.lblAlarmOnExitOutputFailure.Name = "lblAlarmOnExitOutputFailure";
            this.lblAlarmOnExitOutputFailure.PhraseID = "aaPriorityPrompt";
            this.lblAlarmOnExitOutputFailure.Size = new System.Drawing.Size(100, 16);
            this.lblAlarmOnExitOutputFailure.TabIndex = 51;
            this.lblAlarmOnExitOutputFailure.Text = "Priority:";
            this.lblAlarmOnExitOutputFailure.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // edtAlarmOnExitOutputFailurePriority
            // 
            this.edtAlarmOnExitOutputFailurePriority.Attribute = "OnExitOutputFailure.Priority";
            this.edtAlarmOnExitOutputFailurePriority.BackColor = System.Drawing.Color.Transparent;
            this.edtAlarmOnExitOutputFailurePriority.Location = new System.Drawing.Point(144, 28);
            this.edtAlarmOnExitOutputFailurePriority.MaxLength = 0;
            this.edtAlarmOnExitOutputFailurePriority.Name = "edtAlarmOnExitOutputFailurePriority";
            this.edtAlarmOnExitOutputFailurePriority.Size = new System.Drawing.Size(136, 21);
            this.edtAlarmOnExitOutputFailurePriority.TabIndex = 19;
            this.edtAlarmOnExitOutputFailurePriority.Text = "";
            // 
            // aaAlarmOnExitOutputFailurePriorityLock
            // 
            this.aaAlarmOnExitOutputFailurePriorityLock.Attribute = "OnExitOutputFailure.Priority";
            this.aaAlarmOnExitOutputFailurePriorityLock.BackColor = System.Drawing.Color.Transparent;
            this.aaAlarmOnExitOutputFailurePriorityLock.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaAlarmOnExitOutputFailurePriorityLock.Image = ((System.Drawing.Image) (resources.GetObject("aaAlarmOnExitOutputFailurePriorityLock.Image")));
            this.aaAlarmOnExitOutputFailurePriorityLock.Location = new System.Drawing.Point(304, 31);
            this.aaAlarmOnExitOutputFailurePriorityLock.Name = "aaAlarmOnExitOutputFailurePriorityLock";
            this.aaAlarmOnExitOutputFailurePriorityLock.Size = new System.Drawing.Size(20, 20);
            this.aaAlarmOnExitOutputFailurePriorityLock.TabIndex = 51;
            this.aaAlarmOnExitOutputFailurePriorityLock.TabStop = false;
            // 
            // aaAlarmOnEntryOutputFailureLock
            // 
            this.aaAlarmOnEntryOutputFailureLock.Attribute = "OnEntryOutputFailure.Alarmed";
            this.aaAlarmOnEntryOutputFailureLock.BackColor = System.Drawing.Color.Transparent;
            this.aaAlarmOnEntryOutputFailureLock.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaAlarmOnEntryOutputFailureLock.Image = ((System.Drawing.Image) (resources.GetObject("aaAlarmOnEntryOutputFailureLock.Image")));
            this.aaAlarmOnEntryOutputFailureLock.Location = new System.Drawing.Point(312, 136);
            this.aaAlarmOnEntryOutputFailureLock.Name = "aaAlarmOnEntryOutputFailureLock";
            this.aaAlarmOnEntryOutputFailureLock.Size = new System.Drawing.Size(20, 20);
            this.aaAlarmOnEntryOutputFailureLock.TabIndex = 55;
            this.aaAlarmOnEntryOutputFailureLock.TabStop = false;
            // 
            // chkAlarmOnEntryOutputFailure
            // 
            this.chkAlarmOnEntryOutputFailure.Attribute = "OnEntryOutputFailure.Alarmed";
            this.chkAlarmOnEntryOutputFailure.BackColor = System.Drawing.Color.Transparent;
            this.chkAlarmOnEntryOutputFailure.Dictionary = null;
            this.chkAlarmOnEntryOutputFailure.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkAlarmOnEntryOutputFailure.Location = new System.Drawing.Point(8, 136);
            this.chkAlarmOnEntryOutputFailure.Name = "chkAlarmOnEntryOutputFailure";
            this.chkAlarmOnEntryOutputFailure.PhraseID = "OnEntryOutputFailurePrompt";
            this.chkAlarmOnEntryOutputFailure.Size = new System.Drawing.Size(200, 16);
            this.chkAlarmOnEntryOutputFailure.TabIndex = 14;
            this.chkAlarmOnEntryOutputFailure.Text = "Detect OnEntry Output Failure";
            this.chkAlarmOnEntryOutputFailure.CheckedChanged += new System.EventHandler(this.chkAlarmOnEntryOutputFailure_CheckedChanged);
            // 
            // pnlAlarmOnEntryOutputFailure
            // 
            this.pnlAlarmOnEntryOutputFailure.Controls.Add(this.lblAlarmOnEntryOutputFailure);
            this.pnlAlarmOnEntryOutputFailure.Controls.Add(this.edtAlarmOnEntryOutputFailurePriority);
            this.pnlAlarmOnEntryOutputFailure.Controls.Add(this.aaAlarmOnEntryOutputFailurePriorityLock);
            this.pnlAlarmOnEntryOutputFailure.Location = new System.Drawing.Point(8, 128);
            this.pnlAlarmOnEntryOutputFailure.Name = "pnlAlarmOnEntryOutputFailure";
            this.pnlAlarmOnEntryOutputFailure.Size = new System.Drawing.Size(328, 56);
            this.pnlAlarmOnEntryOutputFailure.TabIndex = 15;
            // 
            // lblAlarmOnEntryOutputFailure
            // 
            this.lblAlarmOnEntryOutputFailure.Attribute = null;
            this.lblAlarmOnEntryOutputFailure.BackColor = System.Drawing.Color.Transparent;
            this.lblAlarmOnEntryOutputFailure.Dictionary = null;
            this.lblAlarmOnEntryOutputFailure.Location = new System.Drawing.Point(25, 29);
            this.lblAlarmOnEntryOutputFailure.Name = "lblAlarmOnEntryOutputFailure";
            this.lblAlarmOnEntryOutputFailure.PhraseID = "aaPriorityPrompt";
            this.lblAlarmOnEntryOutputFailure.Size = new System.Drawing.Size(100, 16);
            this.lblAlarmOnEntryOutputFailure.TabIndex = 51;
            this.lblAlarmOnEntryOutputFailure.Text = "Priority:";
            this.lblAlarmOnEntryOutputFailure.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // edtAlarmOnEntryOutputFailurePriority
            // 
            this.edtAlarmOnEntryOutputFailurePriority.Attribute = "OnEntryOutputFailure.Priority";
            this.edtAlarmOnEntryOutputFailurePriority.BackColor = System.Drawing.Color.Transparent;
            this.edtAlarmOnEntryOutputFailurePriority.Location = new System.Drawing.Point(144, 27);
            this.edtAlarmOnEntryOutputFailurePriority.MaxLength = 0;
            this.edtAlarmOnEntryOutputFailurePriority.Name = "edtAlarmOnEntryOutputFailurePriority";
            this.edtAlarmOnEntryOutputFailurePriority.Size = new System.Drawing.Size(136, 21);
            this.edtAlarmOnEntryOutputFailurePriority.TabIndex = 16;
            this.edtAlarmOnEntryOutputFailurePriority.Text = "";
            // 
            // aaAlarmOnEntryOutputFailurePriorityLock
            // 
            this.aaAlarmOnEntryOutputFailurePriorityLock.Attribute = "OnEntryOutputFailure.Priority";
            this.aaAlarmOnEntryOutputFailurePriorityLock.BackColor = System.Drawing.Color.Transparent;
            this.aaAlarmOnEntryOutputFailurePriorityLock.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaAlarmOnEntryOutputFailurePriorityLock.Image = ((System.Drawing.Image) (resources.GetObject("aaAlarmOnEntryOutputFailurePriorityLock.Image")));
            this.aaAlarmOnEntryOutputFailurePriorityLock.Location = new System.Drawing.Point(304, 30);
            this.aaAlarmOnEntryOutputFailurePriorityLock.Name = "aaAlarmOnEntryOutputFailurePriorityLock";
            this.aaAlarmOnEntryOutputFailurePriorityLock.Size = new System.Drawing.Size(20, 20);
            this.aaAlarmOnEntryOutputFailurePriorityLock.TabIndex = 51;
            this.aaAlarmOnEntryOutputFailurePriorityLock.TabStop = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Attribute = null;
            this.groupBox2.Controls.Add(this.aaSelectedJumpWriteOnExitSecurityClass);
            this.groupBox2.Controls.Add(this.aaSelectedJumpWriteOnExitLock);
            this.groupBox2.Controls.Add(this.Selected_JumpWriteOnExitLabel);
            this.groupBox2.Controls.Add(this.aaSelectedStepWriteOnExitSecurityClass);
            this.groupBox2.Controls.Add(this.aaSelectedStepWriteOnExitLock);
            this.groupBox2.Controls.Add(this.Selected_StepWriteOnExitLabel);
            this.groupBox2.Controls.Add(this.aaSelectedJumpToStepNameLock);
            this.groupBox2.Controls.Add(this.aaSelectedJumpToStepNameSecurityClass);
            this.groupBox2.Controls.Add(this.Selected_JumpToStepNameLabel);
            this.groupBox2.Controls.Add(this.aaStepNameCmdLock);
            this.groupBox2.Controls.Add(this.aaStepNameCmdSecurity);
            this.groupBox2.Controls.Add(this.aaStepNameCmd);
            this.groupBox2.Controls.Add(this.aaLockIcon4);
            this.groupBox2.Controls.Add(this.aaSecurityClassificationIcon3);
            this.groupBox2.Controls.Add(this.aaPrgStepFinalCmdLabel);
            this.groupBox2.Controls.Add(this.aaLockIcon1);
            this.groupBox2.Controls.Add(this.aaSecurityClassificationIcon1);
            this.groupBox2.Controls.Add(this.aaLabel1);
            this.groupBox2.Controls.Add(this.aaSelectedJumpTimerPresetLock);
            this.groupBox2.Controls.Add(this.aaSelectedJumpTimerPresetSecurityClass);
            this.groupBox2.Controls.Add(this.Selected_JumpTimerPresetLabel);
            this.groupBox2.Controls.Add(this.aaSelectedStepTimerPresetLock);
            this.groupBox2.Controls.Add(this.aaSelectedStepTimerPresetSecurityClass);
            this.groupBox2.Controls.Add(this.Selected_StepTimerPresetLabel);
            this.groupBox2.Controls.Add(this.aaSelectedOnExitOutputValueArrayLock);
            this.groupBox2.Controls.Add(this.aaSelectedOnExitOutputValueArraySecurityClass);
            this.groupBox2.Controls.Add(this.Selected_OnExitOutputValueArrayLabel);
            this.groupBox2.Controls.Add(this.aaSelectedOnEntryOutputValuesLock);
            this.groupBox2.Controls.Add(this.aaSelectedOnEntryOutputValueArraySecurityClass);
            this.groupBox2.Controls.Add(this.aaSelected_OnEntryOutputValueArrayLabel);
            this.groupBox2.Controls.Add(this.aaPrgSeqConfigCmdLock);
            this.groupBox2.Controls.Add(this.aaPrgSeqConfigCmdSecurityClass);
            this.groupBox2.Controls.Add(this.aaPrgSeqConfigCmdLabel);
            this.groupBox2.Controls.Add(this.aaCmdSetStepErrorLock);
            this.groupBox2.Controls.Add(this.aaCmdSteStepSecurityClass);
            this.groupBox2.Controls.Add(this.aaStepNumCmdLabel);
            this.groupBox2.Controls.Add(this.aaCmdExecuteErrorLock);
            this.groupBox2.Controls.Add(this.aaExecutionStateCmdSecurityClass);
            this.groupBox2.Controls.Add(this.aaExecutionStateCmdLabel);
            this.groupBox2.Dictionary = null;
            this.groupBox2.Location = new System.Drawing.Point(8, 406);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.PhraseID = "aaSecurityGroup";
            this.groupBox2.Size = new System.Drawing.Size(464, 338);
            this.groupBox2.TabIndex = 20;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Security";
            // 
            // aaSelectedJumpToStepNameLock
            // 
            this.aaSelectedJumpToStepNameLock.Attribute = "Selected.JumpToStepName";
            this.aaSelectedJumpToStepNameLock.BackColor = System.Drawing.Color.Transparent;
            this.aaSelectedJumpToStepNameLock.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaSelectedJumpToStepNameLock.Image = ((System.Drawing.Image) (resources.GetObject("aaSelectedJumpToStepNameLock.Image")));
            this.aaSelectedJumpToStepNameLock.Location = new System.Drawing.Point(312, 256);
            this.aaSelectedJumpToStepNameLock.Name = "aaSelectedJumpToStepNameLock";
            this.aaSelectedJumpToStepNameLock.Size = new System.Drawing.Size(20, 20);
            this.aaSelectedJumpToStepNameLock.TabIndex = 73;
            this.aaSelectedJumpToStepNameLock.TabStop = false;
            // 
            // aaSelectedJumpToStepNameSecurityClass
            // 
            this.aaSelectedJumpToStepNameSecurityClass.Attribute = "Selected.JumpToStepName";
            this.aaSelectedJumpToStepNameSecurityClass.BackColor = System.Drawing.Color.Transparent;
            this.aaSelectedJumpToStepNameSecurityClass.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaSelectedJumpToStepNameSecurityClass.Image = ((System.Drawing.Image) (resources.GetObject("aaSelectedJumpToStepNameSecurityClass.Image")));
            this.aaSelectedJumpToStepNameSecurityClass.Location = new System.Drawing.Point(336, 256);
            this.aaSelectedJumpToStepNameSecurityClass.Name = "aaSelectedJumpToStepNameSecurityClass";
            this.aaSelectedJumpToStepNameSecurityClass.Size = new System.Drawing.Size(20, 20);
            this.aaSelectedJumpToStepNameSecurityClass.TabIndex = 72;
            this.aaSelectedJumpToStepNameSecurityClass.TabStop = false;
            // 
            // Selected_JumpToStepNameLabel
            // 
            this.Selected_JumpToStepNameLabel.Attribute = null;
            this.Selected_JumpToStepNameLabel.BackColor = System.Drawing.Color.Transparent;
            this.Selected_JumpToStepNameLabel.Dictionary = null;
            this.Selected_JumpToStepNameLabel.Location = new System.Drawing.Point(56, 256);
            this.Selected_JumpToStepNameLabel.Name = "Selected_JumpToStepNameLabel";
            this.Selected_JumpToStepNameLabel.PhraseID = "aaSelectedJumpToStepNamePrompt";
            this.Selected_JumpToStepNameLabel.Size = new System.Drawing.Size(240, 16);
            this.Selected_JumpToStepNameLabel.TabIndex = 71;
            this.Selected_JumpToStepNameLabel.Text = "Selected Jump To Step Name";
            this.Selected_JumpToStepNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // aaStepNameCmdLock
            // 
            this.aaStepNameCmdLock.Attribute = "StepNameCmd";
            this.aaStepNameCmdLock.BackColor = System.Drawing.Color.Transparent;
            this.aaStepNameCmdLock.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaStepNameCmdLock.Image = ((System.Drawing.Image) (resources.GetObject("aaStepNameCmdLock.Image")));
            this.aaStepNameCmdLock.Location = new System.Drawing.Point(312, 40);
            this.aaStepNameCmdLock.Name = "aaStepNameCmdLock";
            this.aaStepNameCmdLock.Size = new System.Drawing.Size(20, 20);
            this.aaStepNameCmdLock.TabIndex = 70;
            this.aaStepNameCmdLock.TabStop = false;
            // 
            // aaStepNameCmdSecurity
            // 
            this.aaStepNameCmdSecurity.Attribute = "StepNameCmd";
            this.aaStepNameCmdSecurity.BackColor = System.Drawing.Color.Transparent;
            this.aaStepNameCmdSecurity.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaStepNameCmdSecurity.Image = ((System.Drawing.Image) (resources.GetObject("aaStepNameCmdSecurity.Image")));
            this.aaStepNameCmdSecurity.Location = new System.Drawing.Point(336, 40);
            this.aaStepNameCmdSecurity.Name = "aaStepNameCmdSecurity";
            this.aaStepNameCmdSecurity.Size = new System.Drawing.Size(20, 20);
            this.aaStepNameCmdSecurity.TabIndex = 69;
            this.aaStepNameCmdSecurity.TabStop = false;
            // 
            // aaStepNameCmd
            // 
            this.aaStepNameCmd.Attribute = "StepNameCmd";
            this.aaStepNameCmd.BackColor = System.Drawing.Color.Transparent;
            this.aaStepNameCmd.Dictionary = null;
            this.aaStepNameCmd.Location = new System.Drawing.Point(56, 40);
            this.aaStepNameCmd.Name = "aaStepNameCmd";
            this.aaStepNameCmd.PhraseID = "aaStepNameCmdPrompt";
            this.aaStepNameCmd.Size = new System.Drawing.Size(240, 16);
            this.aaStepNameCmd.TabIndex = 68;
            this.aaStepNameCmd.Text = "Set active Step Command";
            this.aaStepNameCmd.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // aaLockIcon4
            // 
            this.aaLockIcon4.Attribute = "PrgStepFinalCmd";
            this.aaLockIcon4.BackColor = System.Drawing.Color.Transparent;
            this.aaLockIcon4.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaLockIcon4.Image = ((System.Drawing.Image) (resources.GetObject("aaLockIcon4.Image")));
            this.aaLockIcon4.Location = new System.Drawing.Point(312, 112);
            this.aaLockIcon4.Name = "aaLockIcon4";
            this.aaLockIcon4.Size = new System.Drawing.Size(20, 20);
            this.aaLockIcon4.TabIndex = 67;
            this.aaLockIcon4.TabStop = false;
            // 
            // aaSecurityClassificationIcon3
            // 
            this.aaSecurityClassificationIcon3.Attribute = "PrgStepFinalCmd";
            this.aaSecurityClassificationIcon3.BackColor = System.Drawing.Color.Transparent;
            this.aaSecurityClassificationIcon3.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaSecurityClassificationIcon3.Image = ((System.Drawing.Image) (resources.GetObject("aaSecurityClassificationIcon3.Image")));
            this.aaSecurityClassificationIcon3.Location = new System.Drawing.Point(336, 112);
            this.aaSecurityClassificationIcon3.Name = "aaSecurityClassificationIcon3";
            this.aaSecurityClassificationIcon3.Size = new System.Drawing.Size(20, 20);
            this.aaSecurityClassificationIcon3.TabIndex = 66;
            this.aaSecurityClassificationIcon3.TabStop = false;
            // 
            // aaPrgStepFinalCmdLabel
            // 
            this.aaPrgStepFinalCmdLabel.Attribute = null;
            this.aaPrgStepFinalCmdLabel.BackColor = System.Drawing.Color.Transparent;
            this.aaPrgStepFinalCmdLabel.Dictionary = null;
            this.aaPrgStepFinalCmdLabel.Location = new System.Drawing.Point(56, 112);
            this.aaPrgStepFinalCmdLabel.Name = "aaPrgStepFinalCmdLabel";
            this.aaPrgStepFinalCmdLabel.PhraseID = "aaPrgStepFinalCmdPrompt";
            this.aaPrgStepFinalCmdLabel.Size = new System.Drawing.Size(240, 16);
            this.aaPrgStepFinalCmdLabel.TabIndex = 65;
            this.aaPrgStepFinalCmdLabel.Text = "Set final Step Command";
            this.aaPrgStepFinalCmdLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // aaLockIcon1
            // 
            this.aaLockIcon1.Attribute = "PrgStepInitialCmd";
            this.aaLockIcon1.BackColor = System.Drawing.Color.Transparent;
            this.aaLockIcon1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaLockIcon1.Image = ((System.Drawing.Image) (resources.GetObject("aaLockIcon1.Image")));
            this.aaLockIcon1.Location = new System.Drawing.Point(312, 88);
            this.aaLockIcon1.Name = "aaLockIcon1";
            this.aaLockIcon1.Size = new System.Drawing.Size(20, 20);
            this.aaLockIcon1.TabIndex = 64;
            this.aaLockIcon1.TabStop = false;
            // 
            // aaSecurityClassificationIcon1
            // 
            this.aaSecurityClassificationIcon1.Attribute = "PrgStepInitialCmd";
            this.aaSecurityClassificationIcon1.BackColor = System.Drawing.Color.Transparent;
            this.aaSecurityClassificationIcon1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaSecurityClassificationIcon1.Image = ((System.Drawing.Image) (resources.GetObject("aaSecurityClassificationIcon1.Image")));
            this.aaSecurityClassificationIcon1.Location = new System.Drawing.Point(336, 88);
            this.aaSecurityClassificationIcon1.Name = "aaSecurityClassificationIcon1";
            this.aaSecurityClassificationIcon1.Size = new System.Drawing.Size(20, 20);
            this.aaSecurityClassificationIcon1.TabIndex = 63;
            this.aaSecurityClassificationIcon1.TabStop = false;
            // 
            // aaLabel1
            // 
            this.aaLabel1.Attribute = null;
            this.aaLabel1.BackColor = System.Drawing.Color.Transparent;
            this.aaLabel1.Dictionary = null;
            this.aaLabel1.Location = new System.Drawing.Point(56, 88);
            this.aaLabel1.Name = "aaLabel1";
            this.aaLabel1.PhraseID = "aaPrgStepInitialCmdPrompt";
            this.aaLabel1.Size = new System.Drawing.Size(240, 16);
            this.aaLabel1.TabIndex = 62;
            this.aaLabel1.Text = "Set initial Step Command";
            this.aaLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // aaSelectedJumpTimerPresetLock
            // 
            this.aaSelectedJumpTimerPresetLock.Attribute = "Selected.JumpTimerPreset";
            this.aaSelectedJumpTimerPresetLock.BackColor = System.Drawing.Color.Transparent;
            this.aaSelectedJumpTimerPresetLock.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaSelectedJumpTimerPresetLock.Image = ((System.Drawing.Image) (resources.GetObject("aaSelectedJumpTimerPresetLock.Image")));
            this.aaSelectedJumpTimerPresetLock.Location = new System.Drawing.Point(312, 232);
            this.aaSelectedJumpTimerPresetLock.Name = "aaSelectedJumpTimerPresetLock";
            this.aaSelectedJumpTimerPresetLock.Size = new System.Drawing.Size(20, 20);
            this.aaSelectedJumpTimerPresetLock.TabIndex = 61;
            this.aaSelectedJumpTimerPresetLock.TabStop = false;
            // 
            // aaSelectedJumpTimerPresetSecurityClass
            // 
            this.aaSelectedJumpTimerPresetSecurityClass.Attribute = "Selected.JumpTimerPreset";
            this.aaSelectedJumpTimerPresetSecurityClass.BackColor = System.Drawing.Color.Transparent;
            this.aaSelectedJumpTimerPresetSecurityClass.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaSelectedJumpTimerPresetSecurityClass.Image = ((System.Drawing.Image) (resources.GetObject("aaSelectedJumpTimerPresetSecurityClass.Image")));
            this.aaSelectedJumpTimerPresetSecurityClass.Location = new System.Drawing.Point(336, 232);
            this.aaSelectedJumpTimerPresetSecurityClass.Name = "aaSelectedJumpTimerPresetSecurityClass";
            this.aaSelectedJumpTimerPresetSecurityClass.Size = new System.Drawing.Size(20, 20);
            this.aaSelectedJumpTimerPresetSecurityClass.TabIndex = 60;
            this.aaSelectedJumpTimerPresetSecurityClass.TabStop = false;
            // 
            // Selected_JumpTimerPresetLabel
            // 
            this.Selected_JumpTimerPresetLabel.Attribute = null;
            this.Selected_JumpTimerPresetLabel.BackColor = System.Drawing.Color.Transparent;
            this.Selected_JumpTimerPresetLabel.Dictionary = null;
            this.Selected_JumpTimerPresetLabel.Location = new System.Drawing.Point(56, 232);
            this.Selected_JumpTimerPresetLabel.Name = "Selected_JumpTimerPresetLabel";
            this.Selected_JumpTimerPresetLabel.PhraseID = "aaSelectedJumpTimerPresetPrompt";
            this.Selected_JumpTimerPresetLabel.Size = new System.Drawing.Size(240, 16);
            this.Selected_JumpTimerPresetLabel.TabIndex = 59;
            this.Selected_JumpTimerPresetLabel.Text = "Selected Jump Timer Preset";
            this.Selected_JumpTimerPresetLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // aaSelectedStepTimerPresetLock
            // 
            this.aaSelectedStepTimerPresetLock.Attribute = "Selected.StepTimerPreset";
            this.aaSelectedStepTimerPresetLock.BackColor = System.Drawing.Color.Transparent;
            this.aaSelectedStepTimerPresetLock.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaSelectedStepTimerPresetLock.Image = ((System.Drawing.Image) (resources.GetObject("aaSelectedStepTimerPresetLock.Image")));
            this.aaSelectedStepTimerPresetLock.Location = new System.Drawing.Point(312, 208);
            this.aaSelectedStepTimerPresetLock.Name = "aaSelectedStepTimerPresetLock";
            this.aaSelectedStepTimerPresetLock.Size = new System.Drawing.Size(20, 20);
            this.aaSelectedStepTimerPresetLock.TabIndex = 58;
            this.aaSelectedStepTimerPresetLock.TabStop = false;
            // 
            // aaSelectedStepTimerPresetSecurityClass
            // 
            this.aaSelectedStepTimerPresetSecurityClass.Attribute = "Selected.StepTimerPreset";
            this.aaSelectedStepTimerPresetSecurityClass.BackColor = System.Drawing.Color.Transparent;
            this.aaSelectedStepTimerPresetSecurityClass.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaSelectedStepTimerPresetSecurityClass.Image = ((System.Drawing.Image) (resources.GetObject("aaSelectedStepTimerPresetSecurityClass.Image")));
            this.aaSelectedStepTimerPresetSecurityClass.Location = new System.Drawing.Point(336, 208);
            this.aaSelectedStepTimerPresetSecurityClass.Name = "aaSelectedStepTimerPresetSecurityClass";
            this.aaSelectedStepTimerPresetSecurityClass.Size = new System.Drawing.Size(20, 20);
            this.aaSelectedStepTimerPresetSecurityClass.TabIndex = 57;
            this.aaSelectedStepTimerPresetSecurityClass.TabStop = false;
            // 
            // Selected_StepTimerPresetLabel
            // 
            this.Selected_StepTimerPresetLabel.Attribute = null;
            this.Selected_StepTimerPresetLabel.BackColor = System.Drawing.Color.Transparent;
            this.Selected_StepTimerPresetLabel.Dictionary = null;
            this.Selected_StepTimerPresetLabel.Location = new System.Drawing.Point(56, 208);
            this.Selected_StepTimerPresetLabel.Name = "Selected_StepTimerPresetLabel";
            this.Selected_StepTimerPresetLabel.PhraseID = "aaSelectedStepTimerPresetPrompt";
            this.Selected_StepTimerPresetLabel.Size = new System.Drawing.Size(240, 16);
            this.Selected_StepTimerPresetLabel.TabIndex = 56;
            this.Selected_StepTimerPresetLabel.Text = "Selected Step Timer Preset";
            this.Selected_StepTimerPresetLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // aaSelectedOnExitOutputValueArrayLock
            // 
            this.aaSelectedOnExitOutputValueArrayLock.Attribute = "Selected.OnExitOutputValues";
            this.aaSelectedOnExitOutputValueArrayLock.BackColor = System.Drawing.Color.Transparent;
            this.aaSelectedOnExitOutputValueArrayLock.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaSelectedOnExitOutputValueArrayLock.Image = ((System.Drawing.Image) (resources.GetObject("aaSelectedOnExitOutputValueArrayLock.Image")));
            this.aaSelectedOnExitOutputValueArrayLock.Location = new System.Drawing.Point(312, 184);
            this.aaSelectedOnExitOutputValueArrayLock.Name = "aaSelectedOnExitOutputValueArrayLock";
            this.aaSelectedOnExitOutputValueArrayLock.Size = new System.Drawing.Size(20, 20);
            this.aaSelectedOnExitOutputValueArrayLock.TabIndex = 55;
            this.aaSelectedOnExitOutputValueArrayLock.TabStop = false;
            // 
            // aaSelectedOnExitOutputValueArraySecurityClass
            // 
            this.aaSelectedOnExitOutputValueArraySecurityClass.Attribute = "Selected.OnExitOutputValues";
            this.aaSelectedOnExitOutputValueArraySecurityClass.BackColor = System.Drawing.Color.Transparent;
            this.aaSelectedOnExitOutputValueArraySecurityClass.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaSelectedOnExitOutputValueArraySecurityClass.Image = ((System.Drawing.Image) (resources.GetObject("aaSelectedOnExitOutputValueArraySecurityClass.Image")));
            this.aaSelectedOnExitOutputValueArraySecurityClass.Location = new System.Drawing.Point(336, 184);
            this.aaSelectedOnExitOutputValueArraySecurityClass.Name = "aaSelectedOnExitOutputValueArraySecurityClass";
            this.aaSelectedOnExitOutputValueArraySecurityClass.Size = new System.Drawing.Size(20, 20);
            this.aaSelectedOnExitOutputValueArraySecurityClass.TabIndex = 54;
            this.aaSelectedOnExitOutputValueArraySecurityClass.TabStop = false;
            // 
            // Selected_OnExitOutputValueArrayLabel
            // 
            this.Selected_OnExitOutputValueArrayLabel.Attribute = null;
            this.Selected_OnExitOutputValueArrayLabel.BackColor = System.Drawing.Color.Transparent;
            this.Selected_OnExitOutputValueArrayLabel.Dictionary = null;
            this.Selected_OnExitOutputValueArrayLabel.Location = new System.Drawing.Point(56, 184);
            this.Selected_OnExitOutputValueArrayLabel.Name = "Selected_OnExitOutputValueArrayLabel";
            this.Selected_OnExitOutputValueArrayLabel.PhraseID = "aaSelectedOnExitOutputValuesPrompt";
            this.Selected_OnExitOutputValueArrayLabel.Size = new System.Drawing.Size(240, 16);
            this.Selected_OnExitOutputValueArrayLabel.TabIndex = 53;
            this.Selected_OnExitOutputValueArrayLabel.Text = "Selected On Exit Output Values";
            this.Selected_OnExitOutputValueArrayLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // aaSelectedOnEntryOutputValuesLock
            // 
            this.aaSelectedOnEntryOutputValuesLock.Attribute = "Selected.OnEntryOutputValues";
            this.aaSelectedOnEntryOutputValuesLock.BackColor = System.Drawing.Color.Transparent;
            this.aaSelectedOnEntryOutputValuesLock.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaSelectedOnEntryOutputValuesLock.Image = ((System.Drawing.Image) (resources.GetObject("aaSelectedOnEntryOutputValuesLock.Image")));
            this.aaSelectedOnEntryOutputValuesLock.Location = new System.Drawing.Point(312, 160);
            this.aaSelectedOnEntryOutputValuesLock.Name = "aaSelectedOnEntryOutputValuesLock";
            this.aaSelectedOnEntryOutputValuesLock.Size = new System.Drawing.Size(20, 20);
            this.aaSelectedOnEntryOutputValuesLock.TabIndex = 52;
            this.aaSelectedOnEntryOutputValuesLock.TabStop = false;
            // 
            // aaSelectedOnEntryOutputValueArraySecurityClass
            // 
            this.aaSelectedOnEntryOutputValueArraySecurityClass.Attribute = "Selected.OnEntryOutputValues";
            this.aaSelectedOnEntryOutputValueArraySecurityClass.BackColor = System.Drawing.Color.Transparent;
            this.aaSelectedOnEntryOutputValueArraySecurityClass.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaSelectedOnEntryOutputValueArraySecurityClass.Image = ((System.Drawing.Image) (resources.GetObject("aaSelectedOnEntryOutputValueArraySecurityClass.Image")));
            this.aaSelectedOnEntryOutputValueArraySecurityClass.Location = new System.Drawing.Point(336, 160);
            this.aaSelectedOnEntryOutputValueArraySecurityClass.Name = "aaSelectedOnEntryOutputValueArraySecurityClass";
            this.aaSelectedOnEntryOutputValueArraySecurityClass.Size = new System.Drawing.Size(20, 20);
            this.aaSelectedOnEntryOutputValueArraySecurityClass.TabIndex = 51;
            this.aaSelectedOnEntryOutputValueArraySecurityClass.TabStop = false;
            // 
            // aaSelected_OnEntryOutputValueArrayLabel
            // 
            this.aaSelected_OnEntryOutputValueArrayLabel.Attribute = null;
            this.aaSelected_OnEntryOutputValueArrayLabel.BackColor = System.Drawing.Color.Transparent;
            this.aaSelected_OnEntryOutputValueArrayLabel.Dictionary = null;
            this.aaSelected_OnEntryOutputValueArrayLabel.Location = new System.Drawing.Point(56, 160);
            this.aaSelected_OnEntryOutputValueArrayLabel.Name = "aaSelected_OnEntryOutputValueArrayLabel";
            this.aaSelected_OnEntryOutputValueArrayLabel.PhraseID = "aaSelectedOnEntryOutputValuesPrompt";
            this.aaSelected_OnEntryOutputValueArrayLabel.Size = new System.Drawing.Size(240, 16);
            this.aaSelected_OnEntryOutputValueArrayLabel.TabIndex = 50;
            this.aaSelected_OnEntryOutputValueArrayLabel.Text = "Selected On Entry Output Values";
            this.aaSelected_OnEntryOutputValueArrayLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // aaPrgSeqConfigCmdLock
            // 
            this.aaPrgSeqConfigCmdLock.Attribute = "PrgSeqConfigCmd";
            this.aaPrgSeqConfigCmdLock.BackColor = System.Drawing.Color.Transparent;
            this.aaPrgSeqConfigCmdLock.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaPrgSeqConfigCmdLock.Image = ((System.Drawing.Image) (resources.GetObject("aaPrgSeqConfigCmdLock.Image")));
            this.aaPrgSeqConfigCmdLock.Location = new System.Drawing.Point(312, 136);
            this.aaPrgSeqConfigCmdLock.Name = "aaPrgSeqConfigCmdLock";
            this.aaPrgSeqConfigCmdLock.Size = new System.Drawing.Size(20, 20);
            this.aaPrgSeqConfigCmdLock.TabIndex = 49;
            this.aaPrgSeqConfigCmdLock.TabStop = false;
            // 
            // aaPrgSeqConfigCmdSecurityClass
            // 
            this.aaPrgSeqConfigCmdSecurityClass.Attribute = "PrgSeqConfigCmd";
            this.aaPrgSeqConfigCmdSecurityClass.BackColor = System.Drawing.Color.Transparent;
            this.aaPrgSeqConfigCmdSecurityClass.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaPrgSeqConfigCmdSecurityClass.Image = ((System.Drawing.Image) (resources.GetObject("aaPrgSeqConfigCmdSecurityClass.Image")));
            this.aaPrgSeqConfigCmdSecurityClass.Location = new System.Drawing.Point(336, 136);
            this.aaPrgSeqConfigCmdSecurityClass.Name = "aaPrgSeqConfigCmdSecurityClass";
            this.aaPrgSeqConfigCmdSecurityClass.Size = new System.Drawing.Size(20, 20);
            this.aaPrgSeqConfigCmdSecurityClass.TabIndex = 48;
            this.aaPrgSeqConfigCmdSecurityClass.TabStop = false;
            // 
            // aaPrgSeqConfigCmdLabel
            // 
            this.aaPrgSeqConfigCmdLabel.Attribute = null;
            this.aaPrgSeqConfigCmdLabel.BackColor = System.Drawing.Color.Transparent;
            this.aaPrgSeqConfigCmdLabel.Dictionary = null;
            this.aaPrgSeqConfigCmdLabel.Location = new System.Drawing.Point(56, 136);
            this.aaPrgSeqConfigCmdLabel.Name = "aaPrgSeqConfigCmdLabel";
            this.aaPrgSeqConfigCmdLabel.PhraseID = "aaPrgSeqConfigCmdPrompt";
            this.aaPrgSeqConfigCmdLabel.Size = new System.Drawing.Size(240, 16);
            this.aaPrgSeqConfigCmdLabel.TabIndex = 47;
            this.aaPrgSeqConfigCmdLabel.Text = "Sequence Configuration Command";
            this.aaPrgSeqConfigCmdLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // aaCmdSetStepErrorLock
            // 
            this.aaCmdSetStepErrorLock.Attribute = "StepNumCmd";
            this.aaCmdSetStepErrorLock.BackColor = System.Drawing.Color.Transparent;
            this.aaCmdSetStepErrorLock.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaCmdSetStepErrorLock.Image = ((System.Drawing.Image) (resources.GetObject("aaCmdSetStepErrorLock.Image")));
            this.aaCmdSetStepErrorLock.Location = new System.Drawing.Point(312, 64);
            this.aaCmdSetStepErrorLock.Name = "aaCmdSetStepErrorLock";
            this.aaCmdSetStepErrorLock.Size = new System.Drawing.Size(20, 20);
            this.aaCmdSetStepErrorLock.TabIndex = 43;
            this.aaCmdSetStepErrorLock.TabStop = false;
            // 
            // aaCmdSteStepSecurityClass
            // 
            this.aaCmdSteStepSecurityClass.Attribute = "StepNumCmd";
            this.aaCmdSteStepSecurityClass.BackColor = System.Drawing.Color.Transparent;
            this.aaCmdSteStepSecurityClass.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaCmdSteStepSecurityClass.Image = ((System.Drawing.Image) (resources.GetObject("aaCmdSteStepSecurityClass.Image")));
            this.aaCmdSteStepSecurityClass.Location = new System.Drawing.Point(336, 64);
            this.aaCmdSteStepSecurityClass.Name = "aaCmdSteStepSecurityClass";
            this.aaCmdSteStepSecurityClass.Size = new System.Drawing.Size(20, 20);
            this.aaCmdSteStepSecurityClass.TabIndex = 42;
            this.aaCmdSteStepSecurityClass.TabStop = false;
            // 
            // aaStepNumCmdLabel
            // 
            this.aaStepNumCmdLabel.Attribute = null;
            this.aaStepNumCmdLabel.BackColor = System.Drawing.Color.Transparent;
            this.aaStepNumCmdLabel.Dictionary = null;
            this.aaStepNumCmdLabel.Location = new System.Drawing.Point(56, 64);
            this.aaStepNumCmdLabel.Name = "aaStepNumCmdLabel";
            this.aaStepNumCmdLabel.PhraseID = "aaStepNumCmdPrompt";
            this.aaStepNumCmdLabel.Size = new System.Drawing.Size(240, 16);
            this.aaStepNumCmdLabel.TabIndex = 41;
            this.aaStepNumCmdLabel.Text = "Set active Step Command";
            this.aaStepNumCmdLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // aaCmdExecuteErrorLock
            // 
            this.aaCmdExecuteErrorLock.Attribute = "ExecutionStateCmd";
            this.aaCmdExecuteErrorLock.BackColor = System.Drawing.Color.Transparent;
            this.aaCmdExecuteErrorLock.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaCmdExecuteErrorLock.Image = ((System.Drawing.Image) (resources.GetObject("aaCmdExecuteErrorLock.Image")));
            this.aaCmdExecuteErrorLock.Location = new System.Drawing.Point(312, 16);
            this.aaCmdExecuteErrorLock.Name = "aaCmdExecuteErrorLock";
            this.aaCmdExecuteErrorLock.Size = new System.Drawing.Size(20, 20);
            this.aaCmdExecuteErrorLock.TabIndex = 37;
            this.aaCmdExecuteErrorLock.TabStop = false;
            // 
            // aaExecutionStateCmdSecurityClass
            // 
            this.aaExecutionStateCmdSecurityClass.Attribute = "ExecutionStateCmd";
            this.aaExecutionStateCmdSecurityClass.BackColor = System.Drawing.Color.Transparent;
            this.aaExecutionStateCmdSecurityClass.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaExecutionStateCmdSecurityClass.Image = ((System.Drawing.Image) (resources.GetObject("aaExecutionStateCmdSecurityClass.Image")));
            this.aaExecutionStateCmdSecurityClass.Location = new System.Drawing.Point(336, 16);
            this.aaExecutionStateCmdSecurityClass.Name = "aaExecutionStateCmdSecurityClass";
            this.aaExecutionStateCmdSecurityClass.Size = new System.Drawing.Size(20, 20);
            this.aaExecutionStateCmdSecurityClass.TabIndex = 36;
            this.aaExecutionStateCmdSecurityClass.TabStop = false;
            // 
            // aaExecutionStateCmdLabel
            // 
            this.aaExecutionStateCmdLabel.Attribute = null;
            this.aaExecutionStateCmdLabel.BackColor = System.Drawing.Color.Transparent;
            this.aaExecutionStateCmdLabel.Dictionary = null;
            this.aaExecutionStateCmdLabel.Location = new System.Drawing.Point(56, 16);
            this.aaExecutionStateCmdLabel.Name = "aaExecutionStateCmdLabel";
            this.aaExecutionStateCmdLabel.PhraseID = "aaExecutionStateCmdPrompt";
            this.aaExecutionStateCmdLabel.Size = new System.Drawing.Size(240, 16);
            this.aaExecutionStateCmdLabel.TabIndex = 0;
            this.aaExecutionStateCmdLabel.Text = "Execution State Command";
            this.aaExecutionStateCmdLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tabPageInputsOutputs
            // 
            this.tabPageInputsOutputs.AutoScroll = true;
            this.tabPageInputsOutputs.AutoScrollMargin = new System.Drawing.Size(20, 20);
            this.tabPageInputsOutputs.BackColor = System.Drawing.SystemColors.Window;
            this.tabPageInputsOutputs.CausesValidation = false;
            this.tabPageInputsOutputs.Controls.Add(this.label5);
            this.tabPageInputsOutputs.Controls.Add(this.btnAddInOut);
            this.tabPageInputsOutputs.Controls.Add(this.btnDeleteInOut);
            this.tabPageInputsOutputs.Controls.Add(this.aaPrgAliasConfigLock);
            this.tabPageInputsOutputs.Controls.Add(this.btnImportInOuts);
            this.tabPageInputsOutputs.Controls.Add(this.btnExportInOuts);
            this.tabPageInputsOutputs.Controls.Add(this.IObtnClear);
            this.tabPageInputsOutputs.Controls.Add(this.InOutList);
            this.tabPageInputsOutputs.Controls.Add(this.label3);
            this.tabPageInputsOutputs.Controls.Add(this.InOutStepCrossReference);
            this.tabPageInputsOutputs.Dictionary = null;
            this.tabPageInputsOutputs.Location = new System.Drawing.Point(4, 22);
            this.tabPageInputsOutputs.Name = "tabPageInputsOutputs";
            this.tabPageInputsOutputs.PhraseID = "AliasTab";
            this.tabPageInputsOutputs.Size = new System.Drawing.Size(680, 526);
            this.tabPageInputsOutputs.TabIndex = 2;
            this.tabPageInputsOutputs.Text = "Aliases";
            // 
            // label5
            // 
            this.label5.Attribute = null;
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Dictionary = null;
            this.label5.Location = new System.Drawing.Point(8, 16);
            this.label5.Name = "label5";
            this.label5.PhraseID = "aaAliasDefinitionsPrompt";
            this.label5.Size = new System.Drawing.Size(192, 16);
            this.label5.TabIndex = 27;
            this.label5.Text = "Alias Definitions:";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnAddInOut
            // 
            this.btnAddInOut.Attribute = null;
            this.btnAddInOut.BackColor = System.Drawing.SystemColors.Window;
            this.btnAddInOut.Dictionary = null;
            this.btnAddInOut.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnAddInOut.Font = new System.Drawing.Font("Arial", 14.25F);
            this.btnAddInOut.ForeColor = System.Drawing.Color.Blue;
            this.btnAddInOut.Location = new System.Drawing.Point(224, 16);
            this.btnAddInOut.Name = "btnAddInOut";
            this.btnAddInOut.PhraseID = null;
            this.btnAddInOut.Size = new System.Drawing.Size(34, 16);
            this.btnAddInOut.TabIndex = 1;
            this.btnAddInOut.Text = "+";
            this.m_ToolTip.SetToolTip(this.btnAddInOut, "Add alias definition");
            this.btnAddInOut.Click += new System.EventHandler(this.buttonNewOutput_Click);
            // 
            // btnDeleteInOut
            // 
            this.btnDeleteInOut.Enabled = false;
            this.btnDeleteInOut.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnDeleteInOut.Font = new System.Drawing.Font("Arial", 12F, ((System.Drawing.FontStyle) ((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
            this.btnDeleteInOut.ForeColor = System.Drawing.Color.Red;
            this.btnDeleteInOut.Location = new System.Drawing.Point(264, 16);
            this.btnDeleteInOut.Name = "btnDeleteInOut";
            this.btnDeleteInOut.Size = new System.Drawing.Size(34, 16);
            this.btnDeleteInOut.TabIndex = 2;
            this.btnDeleteInOut.Text = "x";
            this.m_ToolTip.SetToolTip(this.btnDeleteInOut, "Delete alias definition");
            this.btnDeleteInOut.Click += new System.EventHandler(this.btnDeleteInOut_Click);
            // 
            // aaPrgAliasConfigLock
            // 
            this.aaPrgAliasConfigLock.Attribute = "PrgAliasConfig";
            this.aaPrgAliasConfigLock.BackColor = System.Drawing.Color.Transparent;
            this.aaPrgAliasConfigLock.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaPrgAliasConfigLock.Image = ((System.Drawing.Image) (resources.GetObject("aaPrgAliasConfigLock.Image")));
            this.aaPrgAliasConfigLock.Location = new System.Drawing.Point(305, 14);
            this.aaPrgAliasConfigLock.Name = "aaPrgAliasConfigLock";
            this.aaPrgAliasConfigLock.Size = new System.Drawing.Size(20, 20);
            this.aaPrgAliasConfigLock.TabIndex = 34;
            this.aaPrgAliasConfigLock.TabStop = false;
            // 
            // btnImportInOuts
            // 
            this.btnImportInOuts.Attribute = null;
            this.btnImportInOuts.BackColor = System.Drawing.SystemColors.Control;
            this.btnImportInOuts.Dictionary = null;
            this.btnImportInOuts.Location = new System.Drawing.Point(416, 8);
            this.btnImportInOuts.Name = "btnImportInOuts";
            this.btnImportInOuts.PhraseID = "aaImportPrompt";
            this.btnImportInOuts.Size = new System.Drawing.Size(72, 24);
            this.btnImportInOuts.TabIndex = 5;
            this.btnImportInOuts.Text = "Import";
            this.m_ToolTip.SetToolTip(this.btnImportInOuts, "Import alias configuration");
            this.btnImportInOuts.Click += new System.EventHandler(this.btnImportInOuts_Click);
            // 
            // btnExportInOuts
            // 
            this.btnExportInOuts.Attribute = null;
            this.btnExportInOuts.BackColor = System.Drawing.SystemColors.Control;
            this.btnExportInOuts.Dictionary = null;
            this.btnExportInOuts.Location = new System.Drawing.Point(496, 8);
            this.btnExportInOuts.Name = "btnExportInOuts";
            this.btnExportInOuts.PhraseID = "aaExportPrompt";
            this.btnExportInOuts.Size = new System.Drawing.Size(72, 24);
            this.btnExportInOuts.TabIndex = 6;
            this.btnExportInOuts.Text = "Export";
            this.m_ToolTip.SetToolTip(this.btnExportInOuts, "Export alias configuration");
            this.btnExportInOuts.Click += new System.EventHandler(this.btnExportInOuts_Click);
            // 
            // IObtnClear
            // 
            this.IObtnClear.Attribute = null;
            this.IObtnClear.BackColor = System.Drawing.SystemColors.Control;
            this.IObtnClear.Dictionary = null;
            this.IObtnClear.Location = new System.Drawing.Point(576, 8);
            this.IObtnClear.Name = "IObtnClear";
            this.IObtnClear.PhraseID = "aaClearPrompt";
            this.IObtnClear.Size = new System.Drawing.Size(72, 24);
            this.IObtnClear.TabIndex = 7;
            this.IObtnClear.Text = "Clear";
            this.m_ToolTip.SetToolTip(this.IObtnClear, "Clear alias configuration");
            this.IObtnClear.Click += new System.EventHandler(this.IObtnClear_Click);
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label3.Attribute = null;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Dictionary = null;
            this.label3.Location = new System.Drawing.Point(8, 328);
            this.label3.Name = "label3";
            this.label3.PhraseID = "aaAliasCrossReferencesPrompt";
            this.label3.Size = new System.Drawing.Size(256, 16);
            this.label3.TabIndex = 32;
            this.label3.Text = "Selected Alias Crossreferences:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // InOutStepCrossReference
            // 
            this.InOutStepCrossReference.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.InOutStepCrossReference.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                this.columnHeader7,
                this.columnHeader8,
                this.columnHeader9,
                this.columnHeader10,
                this.columnHeader12});
            this.InOutStepCrossReference.GridLines = true;
            this.InOutStepCrossReference.Location = new System.Drawing.Point(8, 352);
            this.InOutStepCrossReference.MultiSelect = false;
            this.InOutStepCrossReference.Name = "InOutStepCrossReference";
            this.InOutStepCrossReference.Size = new System.Drawing.Size(580, 128);
            this.InOutStepCrossReference.TabIndex = 4;
            this.InOutStepCrossReference.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = "Step";
            // 
            // columnHeader8
            // 
            this.columnHeader8.Text = "Step Name";
            this.columnHeader8.Width = 235;
            // 
            // columnHeader9
            // 
            this.columnHeader9.Text = "Input Refs";
            this.columnHeader9.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.columnHeader9.Width = 70;
            // 
            // columnHeader10
            // 
            this.columnHeader10.Text = "OnEntry";
            this.columnHeader10.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.columnHeader10.Width = 70;
            // 
            // columnHeader12
            // 
            this.columnHeader12.Text = "OnExit";
            this.columnHeader12.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.columnHeader12.Width = 70;
            // 
            // InOutList
            // 
            this.InOutList.AllowDrop = true;
            this.InOutList.AllowRowDragAndDrop = true;
            this.InOutList.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right));
            this.InOutList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                this.InOutolumnHeader0,
                this.InOutcolumnHeader1,
                this.InOutcolumnHeader2,
                this.InOutcolumnHeader3,
                this.InOutcolumnHeader4,
                this.InOutcolumnHeader6});
            this.InOutList.DeleteRowOnValidationFailure = false;
            this.InOutList.FullRowSelect = true;
            this.InOutList.GridLines = true;
            this.InOutList.HideSelection = false;
            this.InOutList.Location = new System.Drawing.Point(8, 48);
            this.InOutList.MultiSelect = false;
            this.InOutList.Name = "InOutList";
            this.InOutList.SeqName = null;
            this.InOutList.Size = new System.Drawing.Size(650, 272);
            this.InOutList.TabIndex = 3;
            this.InOutList.View = System.Windows.Forms.View.Details;
            this.InOutList.Resize += new System.EventHandler(this.OnInOutListResize);
            this.InOutList.MouseDown += new System.Windows.Forms.MouseEventHandler(this.InOutList_MouseDown);
            this.InOutList.SubItemchanged += new SequencerControl.SubItemChangedEventHandler(this.InOutList_SubItemChangedEventHandler);
            this.InOutList.OnVScroll += new SequencerControl.VScrollEvent(this.EndInOutList_GridEditing);
            this.InOutList.SelectedIndexChanged += new System.EventHandler(this.OnInOutListSelectedIndexChanged);
            this.InOutList.MouseUp += new System.Windows.Forms.MouseEventHandler(this.InOutList_MouseUp);
            this.InOutList.CustomDraw += new SequencerControl.PaintEvent(this.IOList_CustomDraw);
            this.InOutList.OnHScroll += new SequencerControl.HScrollEvent(this.EndInOutList_GridEditing);
            // 
            // InOutolumnHeader0
            // 
            this.InOutolumnHeader0.Text = "Index";
            this.InOutolumnHeader0.Width = 40;
            // 
            // InOutcolumnHeader1
            // 
            this.InOutcolumnHeader1.Text = "Name";
            this.InOutcolumnHeader1.Width = 100;
            // 
            // InOutcolumnHeader2
            // 
            this.InOutcolumnHeader2.Text = "Attribute";
            this.InOutcolumnHeader2.Width = 249;
            // 
            // InOutcolumnHeader3
            // 
            this.InOutcolumnHeader3.Text = "Input Refs";
            this.InOutcolumnHeader3.Width = 80;
            // 
            // InOutcolumnHeader4
            // 
            this.InOutcolumnHeader4.Text = "OnEntry Refs";
            this.InOutcolumnHeader4.Width = 80;
            // 
            // InOutcolumnHeader6
            // 
            this.InOutcolumnHeader6.Text = "OnExit Refs";
            this.InOutcolumnHeader6.Width = 80;
            // 
            // Selected_StepWriteOnExitLabel
            // 
            this.Selected_StepWriteOnExitLabel.Attribute = null;
            this.Selected_StepWriteOnExitLabel.BackColor = System.Drawing.Color.Transparent;
            this.Selected_StepWriteOnExitLabel.Dictionary = null;
            this.Selected_StepWriteOnExitLabel.Location = new System.Drawing.Point(56, 280);
            this.Selected_StepWriteOnExitLabel.Name = "Selected_StepWriteOnExitLabel";
            this.Selected_StepWriteOnExitLabel.PhraseID = "aaSelectedStepWriteOnExitPrompt";
            this.Selected_StepWriteOnExitLabel.Size = new System.Drawing.Size(240, 16);
            this.Selected_StepWriteOnExitLabel.TabIndex = 74;
            this.Selected_StepWriteOnExitLabel.Text = "Selected Step Write On Exit";
            this.Selected_StepWriteOnExitLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // aaSelectedStepWriteOnExitLock
            // 
            this.aaSelectedStepWriteOnExitLock.Attribute = "Selected.StepWriteOnExit";
            this.aaSelectedStepWriteOnExitLock.BackColor = System.Drawing.Color.Transparent;
            this.aaSelectedStepWriteOnExitLock.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaSelectedStepWriteOnExitLock.Image = ((System.Drawing.Image) (resources.GetObject("aaSelectedStepWriteOnExitLock.Image")));
            this.aaSelectedStepWriteOnExitLock.Location = new System.Drawing.Point(312, 280);
            this.aaSelectedStepWriteOnExitLock.Name = "aaSelectedStepWriteOnExitLock";
            this.aaSelectedStepWriteOnExitLock.Size = new System.Drawing.Size(20, 20);
            this.aaSelectedStepWriteOnExitLock.TabIndex = 75;
            this.aaSelectedStepWriteOnExitLock.TabStop = false;
            // 
            // aaSelectedStepWriteOnExitSecurityClass
            // 
            this.aaSelectedStepWriteOnExitSecurityClass.Attribute = "Selected.StepWriteOnExit";
            this.aaSelectedStepWriteOnExitSecurityClass.BackColor = System.Drawing.Color.Transparent;
            this.aaSelectedStepWriteOnExitSecurityClass.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaSelectedStepWriteOnExitSecurityClass.Image = ((System.Drawing.Image) (resources.GetObject("aaSelectedStepWriteOnExitSecurityClass.Image")));
            this.aaSelectedStepWriteOnExitSecurityClass.Location = new System.Drawing.Point(336, 280);
            this.aaSelectedStepWriteOnExitSecurityClass.Name = "aaSelectedStepWriteOnExitSecurityClass";
            this.aaSelectedStepWriteOnExitSecurityClass.Size = new System.Drawing.Size(20, 20);
            this.aaSelectedStepWriteOnExitSecurityClass.TabIndex = 76;
            this.aaSelectedStepWriteOnExitSecurityClass.TabStop = false;
            // 
            // Selected_JumpWriteOnExitLabel
            // 
            this.Selected_JumpWriteOnExitLabel.Attribute = null;
            this.Selected_JumpWriteOnExitLabel.BackColor = System.Drawing.Color.Transparent;
            this.Selected_JumpWriteOnExitLabel.Dictionary = null;
            this.Selected_JumpWriteOnExitLabel.Location = new System.Drawing.Point(56, 304);
            this.Selected_JumpWriteOnExitLabel.Name = "Selected_JumpWriteOnExitLabel";
            this.Selected_JumpWriteOnExitLabel.PhraseID = "aaSelectedJumpWriteOnExitPrompt";
            this.Selected_JumpWriteOnExitLabel.Size = new System.Drawing.Size(240, 16);
            this.Selected_JumpWriteOnExitLabel.TabIndex = 77;
            this.Selected_JumpWriteOnExitLabel.Text = "Selected Jump Write On Exit";
            this.Selected_JumpWriteOnExitLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // aaSelectedJumpWriteOnExitLock
            // 
            this.aaSelectedJumpWriteOnExitLock.Attribute = "Selected.JumpWriteOnExit";
            this.aaSelectedJumpWriteOnExitLock.BackColor = System.Drawing.Color.Transparent;
            this.aaSelectedJumpWriteOnExitLock.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaSelectedJumpWriteOnExitLock.Image = ((System.Drawing.Image) (resources.GetObject("aaSelectedJumpWriteOnExitLock.Image")));
            this.aaSelectedJumpWriteOnExitLock.Location = new System.Drawing.Point(312, 304);
            this.aaSelectedJumpWriteOnExitLock.Name = "aaSelectedJumpWriteOnExitLock";
            this.aaSelectedJumpWriteOnExitLock.Size = new System.Drawing.Size(20, 20);
            this.aaSelectedJumpWriteOnExitLock.TabIndex = 78;
            this.aaSelectedJumpWriteOnExitLock.TabStop = false;
            // 
            // aaSelectedJumpWriteOnExitSecurityClass
            // 
            this.aaSelectedJumpWriteOnExitSecurityClass.Attribute = "Selected.JumpWriteOnExit";
            this.aaSelectedJumpWriteOnExitSecurityClass.BackColor = System.Drawing.Color.Transparent;
            this.aaSelectedJumpWriteOnExitSecurityClass.Cursor = System.Windows.Forms.Cursors.Hand;
            this.aaSelectedJumpWriteOnExitSecurityClass.Image = ((System.Drawing.Image) (resources.GetObject("aaSelectedJumpWriteOnExitSecurityClass.Image")));
            this.aaSelectedJumpWriteOnExitSecurityClass.Location = new System.Drawing.Point(336, 304);
            this.aaSelectedJumpWriteOnExitSecurityClass.Name = "aaSelectedJumpWriteOnExitSecurityClass";
            this.aaSelectedJumpWriteOnExitSecurityClass.Size = new System.Drawing.Size(20, 20);
            this.aaSelectedJumpWriteOnExitSecurityClass.TabIndex = 79;
            this.aaSelectedJumpWriteOnExitSecurityClass.TabStop = false;
            // 
            // SequencerEditor
            // 
            this.Name = "SequencerEditor";
            this.Size = new System.Drawing.Size(696, 600);
            this.Applied += new ArchestraEditorFramework.AppliedEventHandler(this.SequencerEditor_OnApplied);
            this.EditorLoaded += new ArchestraEditorFramework.EditorLoadedEventHandler(this.SequencerEditor_Loaded);
            this.MainTabControl.ResumeLayout(false);
            this.tabPageGeneral.ResumeLayout(false);
            this.tabPageSecurity.ResumeLayout(false);
            this.gBoxSettings.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.pnlAlarmExecutionHalted.ResumeLayout(false);
            this.pnlAlarmConditionTriggerFailure.ResumeLayout(false);
            this.pnlAlarmOnExitOutputFailure.ResumeLayout(false);
            this.pnlAlarmOnEntryOutputFailure.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.tabPageInputsOutputs.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}

#pragma warning restore 1591
