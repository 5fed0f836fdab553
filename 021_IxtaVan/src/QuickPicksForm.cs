/*
 * Installer wizard page that lets the user choose one or more quick picks from an owner-drawn list
 * box, with a real CheckBox control laid over each row. State moves through the shared props
 * hashtable. The constructor reads the quick pick nodes and any earlier selection. Load then
 * resets feature selections, fills the list from either every top-level quick pick or the selected
 * QP groups, restores earlier checks, and may skip the page automatically. The cks array and the
 * list items share indices, so row i and checkbox i describe the same quick pick. Next, Back and a
 * confirmed Cancel close the form with a DialogResult and leave their outcome in props for the
 * caller.
 */
namespace IxtaVan
{
	using System;
    using System.Collections.Generic;
    using System.ComponentModel;
	using System.Diagnostics;
	using System.Drawing;
    using System.IO;
	using System.Text;
	using System.Windows.Forms;

	/// ***************************************************************************
	/// *
	/// * The "Quick Pick Form" is used to ask the user to select a Quick Pick.
	/// * The quick picks are shown in a flat listbox, each item having its own
	/// * checkbox drawn over the list.
	/// * 
	/// **************************************************************************

    public class QuickPicksForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Designer component container, disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox ZenvaDor;
        private System.Windows.Forms.TextBox QPFormText;
        private System.Windows.Forms.TextBox QPFeatureText;
        private System.Windows.Forms.Button QuickPicksFormCancel;
        private System.Windows.Forms.Button QuickPicksFormNext;
        private System.Windows.Forms.Button QuickPicksFormBack;
        private CQPCheckListBox QPCheckListBox;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button QuickPicksFormViewInstallGuide;
        
        /// <summary>
        /// Shared wizard state keyed by StateConstants; this form reads its inputs from it and
        /// writes the selection, the back flag and the skip flag back into it.
        /// </summary>
        private System.Collections.Hashtable props;

        private LocalizedStrings lss;

        /// <summary>
        /// Every quick pick node from the setup data; the checkbox array is sized to its count, and
        /// rows are looked up in it by name to gray out disallowed ones and to show descriptions.
        /// </summary>
        private FeatureCollection QFeats;

        /// <summary>
        /// Quick picks chosen on an earlier visit, used to re-check rows on load; Next replaces it
        /// with name-only nodes built from the checked rows.
        /// </summary>
        private FeatureCollection SelectedQP;

        // selected QP groups
        private SortedList<string, System.Collections.ArrayList> SelectedQPGroups;

        // the number of quick picks
        private int QPCount;

        // the checkboxes shown in the quick pick list
        private CheckBox[] cks;

        // for closing the form using ALT + F4
        private bool bFormClosing = false;

        // options passed into installer
        private CInstallOptions MyOpts;

        // select mode: "false" for single select, otherwise multiselect
        private string strQPSelectMode = "false";
        #region user functions

        /// <summary>
        /// Any exception here is only traced, so a missing or wrong-typed entry in props leaves the
        /// fields assigned after it null instead of stopping construction.
        /// </summary>
        public QuickPicksForm(System.Collections.Hashtable _props)
		{
            try
            {
                Trace.WriteLine("Entered QuickPicksForm Constructor", TraceEventType.Information.ToString());

                props = _props;

                // localization class
                lss = props[StateConstants.LOCALIZECLASS] as LocalizedStrings;

                // options
                MyOpts = props[StateConstants.OPTIONS] as CInstallOptions;

                // InitializeComponent must run before the list box is used, because its ItemHeight
                // later positions the checkboxes.
                InitializeComponent();

                QFeats = props[StateConstants.LISTQUICKPICKNODES] as FeatureCollection;

                // One slot per quick pick node; only the first QPCount slots get filled, since
                // child and product quick picks are not listed, so trailing slots can stay null.
                cks = new CheckBox[QFeats.Count];

                SelectedQP = props[StateConstants.SELECTEDQUICKPICKS] as FeatureCollection;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Exception caught in QuickPicksForm constructor" + ex.Message + ex.StackTrace, TraceEventType.Warning.ToString());
            }
		}

		///**************************************************************************
		/// QuickPickForm_Load:
		///   paint the strip picture
        ///   An option to skip this dialog when user selection is selected
		///**************************************************************************/
		private void QuickPickForm_Load(object sender, System.EventArgs e)
		{
            Trace.WriteLine("Entered QuickPickForm_Load", TraceEventType.Information.ToString());

            // Only a missing branding file is handled here; the install guide button is shown only
            // when the options contain InstallGuideButton.
            try
			{
				System.Drawing.Image stripImage = CommonUtil.LoadImageFromPath(@"External\Branding\518x58 Galleto Strip.bmp");
				ZenvaDor.Image       = stripImage;
				ZenvaDor.InitialImage = stripImage;
				ZenvaDor.ErrorImage  = stripImage;

                QuickPicksFormViewInstallGuide.Visible = MyOpts.Contains(CInstallOptions.Options.InstallGuideButton);
			}
			catch (System.IO.FileNotFoundException ex)
			{
				Trace.WriteLine("QuickPicksForm: Branding file " + ex.Message + " not found", TraceEventType.Warning.ToString());
			}

            // make sure the components are unselected
            FeatureCollection features = props[StateConstants.LISTFEATURENODES] as FeatureCollection;
            if (features != null)
            {
                // Every feature is reset to not checked each time this page loads, so components
                // chosen on a later page don't carry over when the user comes back here.
                foreach (FeatureNode fnode in features)
                {
                    fnode.SelectedState = FeatureNode.SelectedStates.NotCheckedForInstall;
                }
            }

            // check the single select property
            if (props[StateConstants.QPSELECTMODE] != null)
            {
                strQPSelectMode = props[StateConstants.QPSELECTMODE].ToString();
            }

            // Lowercased so that "false" in any casing, e.g. "False", picks single-select; any
            // other value, such as "true", allows several checks.
            strQPSelectMode = strQPSelectMode.ToLower();

            // FORMINDEX is this page's position in the wizard; at 0 there is no earlier page to
            // return to.
            int formNo = (int)props[StateConstants.FORMINDEX];

            // if this is the first page, then we cannot go back
            if (formNo == 0)
            {
                this.QuickPicksFormBack.Hide();
            }

            // if this is the install dialog, then populate the quick picks list
            // if this is the uninstall dialog then skip populating the list since we aren't using it
            if (Helper.DoingInstall(props))
            {
                QPCheckListBox.Show();
                // Populating must come before CheckPreviousSelectedQP, which finds rows by their
                // text, and both before ShowSkipThisForm, whose Next path reads the checkbox
                // states.
                PopulateQPFeatureList();
                
                CheckPreviousSelectedQP(true);

                // next handler might skip this form so do it at the end of OnLoad override only
                ShowSkipThisForm(sender, e);
            }

            // Scrolls back to the first row, since restoring a check selects its row and may
            // scroll the list.
            QPCheckListBox.TopIndex = 0;
            // When the list was not populated, as for uninstall, QPCount is 0 and Next starts
            // disabled.
            QuickPicksFormNext.Enabled = AnyCheckedQP();

            this.Text = lss.LocalizedFormTitle;

            Trace.WriteLine("Exit from QuickPickForm_Load", TraceEventType.Information.ToString());
        }

        /// Method     : ShowSkipThisForm
        /// Description: Show or Skip the form based on the condition
		private void ShowSkipThisForm(Object sender, EventArgs e)
		{
			// Skipping happens only when the product selection type equals the localized
			// "UserSelection" text, compared with CompareTo so culture rules apply; a missing type
			// never skips.
			string sProductSelectionType = props[StateConstants.PRODUCTSELECTIONTYPE] as string;
            bool skip = false;

            // don't automatically skip unless there is a product selection type
            if (sProductSelectionType != null)
            {
                string sUserSelection = lss.GetLocalizedTextFor("UserSelection");

                // do a straight compare rather than convert both to lower since it's more expensive due to the need for TR setup
                if (sProductSelectionType.CompareTo(sUserSelection) == 0)
                {
                    skip = true;
                }
            }

            if (skip)
            {
                // on the first pass skip forward, on the way back skip backward

                if (props.ContainsKey(StateConstants.DONTSHOWQPFORM))
                {
                    props.Remove(StateConstants.DONTSHOWQPFORM);
                    QuickPicksFormBack_Click(sender, e);
                    return;
                }
                else
                {
                    props[StateConstants.DONTSHOWQPFORM] = "true";
                    // Next stores whatever rows are checked at this point, that is the ones
                    // restored by CheckPreviousSelectedQP or pre-checked from the QP groups.
                    QuickPicksFormNext_Click(sender, e);
                }
            }
        }

        private void QPListBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                Color txtcolor = e.ForeColor; // color of text

                // Rows whose checkbox is disabled draw their text in gray; an index with no
                // checkbox throws and is only traced by the catch below.
                if (cks[e.Index].Enabled == false)
                {
                    txtcolor = Color.Gray;
                }

                e.DrawBackground();
                Rectangle rtxt = e.Bounds;
                // Text starts at x 16 to sit beside the checkbox placed at x 2.
                rtxt.X = 16;
                using (SolidBrush sb = new SolidBrush(txtcolor))
                {
                    e.Graphics.DrawString(QPCheckListBox.Items[e.Index].ToString(), e.Font, sb, rtxt);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Exception occurred during coloring QPlistbox " + ex.StackTrace, TraceEventType.Warning.ToString());
            }
        }

        #region Methods background of quick pick parsing
        /// <summary>
        /// This function is used to check the Quick pick if it is already checked 
        /// This comes into action when you go back to the Quick pick selection page from components page by default when you select quick 
        /// pick page this function will not come in the picture but if you select the custom and then go back to quick page by clicking back 
        /// button then we need to show the quick pick that is previously selected 
        /// It handles pressing the back button 
        /// </summary>
        private void CheckPreviousSelectedQP(Boolean select)
        {
            // Without an earlier selection nothing is restored and rows keep their initial check
            // state.
            if (SelectedQP == null)
            {
                return;
            }
            
            foreach (FeatureNode fn in SelectedQP)
            {
                // A select of false restores nothing.
                if (select)
                {
                    int index = 0;
                    foreach (Object p in QPCheckListBox.Items)
                    {
                        String str = p.ToString();
                        // Rows match by trimmed text against the feature name; each check runs
                        // On_QpListItem_Checked, so in single-select mode only the last matched
                        // quick pick stays checked.
                        if (str.Trim() == fn.FeatureName)
                        {
                            SetListItemChkState(index, true);
                            QuickPicksFormNext.Enabled = true;
                            break;
                        }
                        index++;
                    }
                }
            }
        }

        //---------------------------------------------------
        //  Add checkbox on quick pick form for formindex 
        private void AddQuickPickCheckBoxToList(string FeatureName, int index, bool bChecked)
        {
            cks[index] = new CheckBox();
            cks[index].Text = String.Empty;
            // Checked is set before CheckedChanged is subscribed, so initial checks don't run
            // On_QpListItem_Checked and several rows can start checked even in single-select mode.
            cks[index].Checked = bChecked;
            cks[index].Height = QPCheckListBox.ItemHeight;
            cks[index].Width = 15; // font too small! Looks ok @14pts; 
            // Each checkbox sits over its row, e.g. with an ItemHeight of 16 index 2 lands at y
            // 32; the position is set only once here.
            cks[index].Location = new Point(2, QPCheckListBox.ItemHeight * index);
            cks[index].GotFocus += new System.EventHandler(this.QuickPicksForm_GotFocus);
            cks[index].CheckedChanged +=new EventHandler(this.On_QpListItem_Checked);
            cks[index].FlatStyle = System.Windows.Forms.FlatStyle.System;

            FeatureNode fn = QFeats.GetFeatureNode(FeatureName, null);
            // A quick pick with a disallowed prerequisite and no QPParent gets a disabled
            // checkbox, which also grays its text in QPListBox_DrawItem.
            if (fn != null && fn.ContainsFeatureState(FeatureNode.FeatureStates.DisallowedPrereq) && fn.QPParent == null)
            {
                cks[index].Enabled = false;
            }
            QPCheckListBox.Controls.Add(cks[index]);
            // The row is added right after its checkbox so that the row index and the cks index
            // stay equal.
            QPCheckListBox.Items.Add(FeatureName);
        }

        /// <summary>
        /// Populate all QP which does not have QPParent set.
        /// Usually, 'Typical', 'Minimum', 'Custom'
        /// Do not add a QP which is a product QP
        /// </summary>
        private void AddAllQPs()
        {
            int index = 0;
            foreach (FeatureNode fn in QFeats)
            {
                // A name already in the list is skipped, so duplicate names in QFeats yield one
                // row; index and QPCount grow together.
                if (fn.QPParent == null && QPCheckListBox.Items.Contains(fn.FeatureName) == false && fn.IsProductQP == false)
                {
                    AddQuickPickCheckBoxToList(fn.FeatureName, index, false);
                    index += 1;
                    QPCount += 1;
                }
            }            
        }

        /// <summary>
        /// Populate QP based on the selected QP groups
        /// </summary>
        private void AddSelectedQPGroupQPs()
        {
            int index = 0;
            // Groups are walked in the SortedList's key order and index keeps counting across
            // groups, so rows from later groups follow earlier ones; a quick pick named in two
            // groups is listed once.
            foreach (KeyValuePair<string, System.Collections.ArrayList> kvp in SelectedQPGroups)
            {
                System.Collections.ArrayList arrFilteredQPs = kvp.Value as System.Collections.ArrayList;
                foreach (FeatureNode fn in QFeats)
                {
                    // do not populate QP with QPParent, in XML element, <QP GroupReference> is nested inside <QP>
                    if (fn.QPParent == null)
                    {
                        foreach (String str in arrFilteredQPs)
                        {
                            // Names compare with culture-sensitive CompareTo; the break stops the
                            // name scan after the first match.
                            if ((fn.FeatureName.CompareTo(str) == 0) && (QPCheckListBox.Items.Contains(fn.FeatureName) == false))
                            {
                                // Quick picks from the selected groups start checked.
                                AddQuickPickCheckBoxToList(fn.FeatureName, index, true);
                                index += 1;
                                QPCount += 1;
                                break;
                            }
                        }
                    }
                }
            }
        }

        //---------------------------------------------------
        //  Is called by QuickPicksForm_Load to build the
        //  Quick Pick list.
        private void PopulateQPFeatureList()
        {
            Trace.WriteLine("Populating quick picks from the feature list which has features from the Xml file", TraceEventType.Information.ToString());

            // Without SELECTEDQPGROUPS every top-level, non-product quick pick is listed
            // unchecked; with it, only the quick picks named in the groups are listed, checked.
            if (!props.ContainsKey(StateConstants.SELECTEDQPGROUPS))
            {
                AddAllQPs();
            }
            else
            {
                Trace.WriteLine("Populating the quick picks from the Selected QP Group List.", TraceEventType.Information.ToString());
                SelectedQPGroups = props[StateConstants.SELECTEDQPGROUPS] as SortedList<string, System.Collections.ArrayList>;
                AddSelectedQPGroupQPs();
            }
        }

        //---------------------------------------------------
        private void QuickPicksForm_GotFocus(System.Object sender, EventArgs e)
        {
            // Finds the focused checkbox's position and selects that row, which also shows its
            // description; the sender is one of the checkboxes in cks, so the loop breaks on it.
            int index = 0;
            foreach (CheckBox cb in cks)
            {
                if (cb == ((CheckBox)sender))
                {
                    break;
                }
                index += 1;
            }
            QPCheckListBox.SelectedIndex = index;
        }

        //---------------------------------------------------
        /// <SUMMARY>
        /// GetListItemChkState
        ///   get the checkbox state
        /// </SUMMARY>
        private bool GetListItemChkState(int index)
        {
            return cks[index].Checked;
        }

        //---------------------------------------------------
        /// <SUMMARY>
        /// SetListItemChkState
        ///   set the checkbox state
        /// </SUMMARY>
        private void SetListItemChkState(int index, bool status)
        {
            cks[index].Checked = status;
        }			

        //---------------------------------------------------
        //  Updates the list of quick picks that have been
        //  selected.
        private void CheckSelectedQuickPick()
        {
            Trace.WriteLine("Entered CheckSelectedQuickPick", TraceEventType.Information.ToString());

            // A new collection each time, so unchecking a row on a return visit drops it from the
            // selection.
            SelectedQP = new FeatureCollection();

            int index = 0;
            foreach (object p in QPCheckListBox.Items)
            {
                if (GetListItemChkState(index))
                {
                    // Only the trimmed name is carried; the new node has none of the other data of
                    // the matching node in QFeats.
                    FeatureNode fn = new FeatureNode(p.ToString().Trim(), null, null, null, null, null, false, false, null);
                    SelectedQP.AddFeature(fn);
                }
                index += 1;
            }

            Trace.WriteLine("Exit from CheckSelectedQuickPick", TraceEventType.Information.ToString());
        }

        //---------------------------------------------------
        private void QuickPicksFormNext_Click(object sender, EventArgs e)
        {
            TopMost = false;
            CheckSelectedQuickPick();
            // QPSELECTED records that this page finished with a choice.
            props[StateConstants.QPSELECTED] = "yes";

            // this replaces the old SelectedQuickPick
            props[StateConstants.SELECTEDQUICKPICKS] = SelectedQP;

            // remove the not selected features for custom installation
            if (SelectedQP.GetFeatureNode("Custom", null) == null)
            {
                // Set whenever the selection lacks "Custom", e.g. when only "Typical" is checked.
                props[StateConstants.CUSTOMINSTALLATIONCHECK] = "check";
            }

            // Next and Back both close with OK; only Back sets BACK in props.
            DialogResult = DialogResult.OK;
        }

        //-------------------------------------------------------
        // Build QuickPicksFeatureText information.
        private void BuildQPInfo(FeatureNode fn)
        {
            if (fn != null)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                string featureDisallowReason = null;
                // The disallow reason is shown only when the node carries the DisallowedPrereq
                // state.
                if (fn.ContainsFeatureState(FeatureNode.FeatureStates.DisallowedPrereq) && fn.FeatureDisallowReason != null)
                {
                    featureDisallowReason = fn.FeatureDisallowReason;
                }
                if (fn.FeatureComment != null)
                {
                    // With both texts the comment comes first, then a blank line, then the reason;
                    // with only one, that text alone.
                    if (featureDisallowReason != null)
                    {
                        sb.AppendLine(fn.FeatureComment);
                        sb.AppendLine();
                    }
                    else
                    {
                        sb.Append(fn.FeatureComment);
                    }
                }
                if (featureDisallowReason != null)
                {
                    sb.AppendFormat(featureDisallowReason);
                }
                // If the node has neither text, the box keeps the description of the previously
                // selected row.
                if (sb.Length > 0)
                {
                    this.QPFeatureText.Text = sb.ToString();
                }

            }
        }

        //---------------------------------------------------
        private void QuickPicksFormCancel_Click_1(object sender, System.EventArgs e)
        {
            TopMost = false;
            Form cancelForm = (Form)props[StateConstants.CANCELFORM];
            // The confirmation dialog is modal; the Cancel button's own DialogResult would close
            // this form, so it is reset to None and set back to Cancel only when the confirmation
            // returns Cancel.
            DialogResult dialogResult = cancelForm.ShowDialog();
            DialogResult = DialogResult.None;
            if (dialogResult == DialogResult.Cancel)
            { // Only exit if user has okayed the dialog box
                DialogResult = dialogResult;
            }
        }

        //---------------------------------------------------
        private void QuickPicksFormBack_Click(object sender, System.EventArgs e)
        {
            TopMost = false;
            // BACK tells the caller that this OK means going to the previous page.
            props[StateConstants.BACK] = "true";
            DialogResult = DialogResult.OK;
        }

        //-------------------------------------------------------
        // Determine if any quick pick is checked
        private bool AnyCheckedQP()
        {
            // Only the first QPCount slots of cks hold checkboxes, so the loop stops there.
            for (int index = 0; index < QPCount; index++)
            {
                if (GetListItemChkState(index))
                    return true;
            }
            return false;
        }	

        //---------------------------------------------------
        // Decide whether to enable Next button based on 
        // whether there are any checked quick picks
        // ensure a single selection
        private void On_QpListItem_Checked(object sender, EventArgs e)
        {
            // Cleanup logic due to previously selected/check features
            CheckBox cbx = (CheckBox)sender;
            // A disabled checkbox is forced back to unchecked; that assignment raises
            // CheckedChanged again and the nested call updates Next.
            if (cbx.Enabled == false)
            {
                cbx.Checked = false;
            }

            if (cbx.Checked)
            {
                // Selects the row of the checked box and, in single-select mode, unchecks every
                // other checked box; each uncheck re-enters this handler, and Next is enabled
                // after the loop.
                for (int index = 0; index < QPCount; index++)
                {
                    if (cks[index] == cbx)
                    {
                        QPCheckListBox.SetSelected(index, true);
                    }
                    if (strQPSelectMode.Equals("false") && GetListItemChkState(index) && cks[index] != cbx)
                    {
                        SetListItemChkState(index, false);
                    }
                }
                QuickPicksFormNext.Enabled = true;
            }
            if (!cbx.Checked)
            {
                // Unchecking leaves Next enabled only while another quick pick stays checked.
                QuickPicksFormNext.Enabled = AnyCheckedQP();
            }
            
        }

        //-------------------------------------------------------
        private void QpList_Selection_change(object sender, EventArgs e)
        {
            if (QPCheckListBox.SelectedIndex >= 0)
            {
                // Focusing the row's checkbox fires QuickPicksForm_GotFocus, which sets the same
                // index again.
                cks[QPCheckListBox.SelectedIndex].Focus();
                string strQpMakeup = QPCheckListBox.GetItemText(QPCheckListBox.SelectedItem);
                strQpMakeup = strQpMakeup.ToString().Trim();
                // The row text is trimmed before looking up its node; a null node leaves the
                // description as it was.
                BuildQPInfo(QFeats.GetFeatureNode(strQpMakeup, null));
            }
        }

        //---------------------------------------------------
        // To disable closing the form using ALT + F4
        private void QuickPicksForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // KeyDown sets the flag for Alt+F4; the next close the user starts is cancelled, and
            // the flag is cleared after that one close attempt.
            if (bFormClosing)
            {
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                }
                bFormClosing = false;
            }
        }

        //---------------------------------------------------
        // To disable closing the form using ALT + F4
        private void QuickPicksForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // KeyPreview is set in InitializeComponent, so the form sees Alt+F4 even when a child
            // control has focus.
            if (e.Alt && e.KeyCode == Keys.F4)
            {
                bFormClosing = true;
            }
        }

        //*****************
        // private types
        //*****************

        //--------------------------------
        delegate FeatureCheckState SetCheckedFunction(FeatureNode ff);
        private enum FeatureCheckState { NotSet = 0, MustBeChecked, MustBeUnchecked }
        #endregion
        #endregion

        private void groupBox1_Enter(object sender, EventArgs e)
        {
        }

        [System.Security.SecuritySafeCritical]
        private void QuickPicksFormViewInstallGuide_Click(object sender, EventArgs e)
        {
            TopMost = false;
            // The install guide is looked up relative to the folder of the XML setup file stored
            // in props.
            HelpFileNode.DisplayInstallGuide(
                Path.GetDirectoryName(props[StateConstants.XMLFILE] as string),
                MyOpts, 
                props);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Designer layout: the list box is owner-drawn with a fixed row height, which
        /// QPListBox_DrawItem paints and the checkbox positions rely on. KeyPreview feeds Alt+F4 to
        /// the form, Enter triggers Next and Escape the Cancel handler, and there is no title bar
        /// close box.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QuickPicksForm));
            this.ZenvaDor = new System.Windows.Forms.PictureBox();
            this.QPFormText = new System.Windows.Forms.TextBox();
            this.QPFeatureText = new System.Windows.Forms.TextBox();
            this.QuickPicksFormCancel = new System.Windows.Forms.Button();
            this.QuickPicksFormNext = new System.Windows.Forms.Button();
            this.QuickPicksFormBack = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.QPCheckListBox = new CQPCheckListBox();
            this.QuickPicksFormViewInstallGuide = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.ZenvaDor)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ZenvaDor
            // 
            resources.ApplyResources(this.ZenvaDor, "ZenvaDor");
            this.ZenvaDor.Name = "ZenvaDor";
            this.ZenvaDor.TabStop = false;
            // 
            // QPFormText
            // 
            this.QPFormText.BackColor = System.Drawing.SystemColors.Window;
            this.QPFormText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.QPFormText, "QPFormText");
            this.QPFormText.Name = "QPFormText";
            this.QPFormText.ReadOnly = true;
            this.QPFormText.TabStop = false;
            // 
            // QPFeatureText
            // 
            this.QPFeatureText.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.QPFeatureText, "QPFeatureText");
            this.QPFeatureText.Name = "QPFeatureText";
            this.QPFeatureText.ReadOnly = true;
            this.QPFeatureText.ShortcutsEnabled = false;
            this.QPFeatureText.TabStop = false;
            // 
            // QuickPicksFormCancel
            // 
            this.QuickPicksFormCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.QuickPicksFormCancel, "QuickPicksFormCancel");
            this.QuickPicksFormCancel.Name = "QuickPicksFormCancel";
            this.QuickPicksFormCancel.UseVisualStyleBackColor = true;
            this.QuickPicksFormCancel.Click += new System.EventHandler(this.QuickPicksFormCancel_Click_1);
            // 
            // QuickPicksFormNext
            // 
            resources.ApplyResources(this.QuickPicksFormNext, "QuickPicksFormNext");
            this.QuickPicksFormNext.Name = "QuickPicksFormNext";
            this.QuickPicksFormNext.UseVisualStyleBackColor = true;
            this.QuickPicksFormNext.Click += new System.EventHandler(this.QuickPicksFormNext_Click);
            // 
            // QuickPicksFormBack
            // 
            resources.ApplyResources(this.QuickPicksFormBack, "QuickPicksFormBack");
            this.QuickPicksFormBack.Name = "QuickPicksFormBack";
            this.QuickPicksFormBack.UseVisualStyleBackColor = true;
            this.QuickPicksFormBack.Click += new System.EventHandler(this.QuickPicksFormBack_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.QPFeatureText);
            this.groupBox1.Controls.Add(this.QPCheckListBox);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            this.groupBox1.Enter += new System.EventHandler(this.groupBox1_Enter);
            // 
            // QPCheckListBox
            // 
            this.QPCheckListBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.QPCheckListBox.FormattingEnabled = true;
            resources.ApplyResources(this.QPCheckListBox, "QPCheckListBox");
            this.QPCheckListBox.Name = "QPCheckListBox";
            this.QPCheckListBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.QPListBox_DrawItem);
            this.QPCheckListBox.SelectedIndexChanged += new System.EventHandler(this.QpList_Selection_change);
            // 
            // QuickPicksFormViewInstallGuide
            // 
            resources.ApplyResources(this.QuickPicksFormViewInstallGuide, "QuickPicksFormViewInstallGuide");
            this.QuickPicksFormViewInstallGuide.Name = "QuickPicksFormViewInstallGuide";
            this.QuickPicksFormViewInstallGuide.UseVisualStyleBackColor = true;
            this.QuickPicksFormViewInstallGuide.Click += new System.EventHandler(this.QuickPicksFormViewInstallGuide_Click);
            // 
            // QuickPicksForm
            // 
            this.AcceptButton = this.QuickPicksFormNext;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.QuickPicksFormCancel;
            this.ControlBox = false;
            this.Controls.Add(this.QuickPicksFormViewInstallGuide);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.QuickPicksFormBack);
            this.Controls.Add(this.QuickPicksFormCancel);
            this.Controls.Add(this.QuickPicksFormNext);
            this.Controls.Add(this.QPFormText);
            this.Controls.Add(this.ZenvaDor);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "QuickPicksForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.QuickPicksForm_FormClosing);
            this.Load += new System.EventHandler(this.QuickPickForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.QuickPicksForm_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.ZenvaDor)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
        
}
