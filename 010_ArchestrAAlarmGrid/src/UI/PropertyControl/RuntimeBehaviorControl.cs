/*
 * Shows the grid's runtime settings and context-menu switches as checkboxes, check-list views and
 * text boxes, and moves them between these controls and the AlarmClient held in GridControl.
 * LoadData copies scalar settings across directly. It copies context-menu switches by reflection,
 * reading the ContextMenu property named by each control's Tag. SaveData reverses this into a
 * fresh ContextMenu and RuntimeBehaviorProperty. Four "others" checkboxes enable four lists
 * through Tag state that the EnabledChanged handlers check again. ShowHeading and ShowGrid are
 * copied into the grid's UIContext as they change. SaveData parses the number boxes with
 * Int32.Parse, so run Validate and read HasErrors before Commit.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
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
using ContextMenu = ArchestrA.AlarmGrid.UI.Grid.Properties.ContextMenu;

namespace ArchestrA.AlarmGrid.UI.PropertyControl
{
    internal partial class RuntimeBehaviorControl : UserControl, IBaseControl, ICustomConfigurationControl
    {
        #region Constances
        /// <summary>
        /// Indices into cmbRowSelection, in the order of its three resource items.
        /// LoadRowSelection, SaveRowSelection and SaveData translate between these and the strings
        /// "No", "Single" and "Multiple".
        /// </summary>
        private const int ROW_SELECTION_NO = 0;
        private const int ROW_SELECTION_SINGLE = 1;
        private const int ROW_SELECTION_MULTIPLE = 2;
        #endregion
        #region Private Members
        /// <summary>
        /// Starts true and is what ValidationResult returns.
        /// </summary>
        private bool m_validationResult = true;
        /// <summary>
        /// Turns on the "keep at least one item checked" rule in the four ItemChecked handlers. It
        /// stays false through construction and the first LoadData, so neither setup nor loading
        /// stored all-false values gets overridden.
        /// </summary>
        private bool m_isLoadedData = false;
        /// <summary>
        /// One instance is refilled by each SaveData and handed to the grid, so repeated commits
        /// assign the same object.
        /// </summary>
        private RuntimeBehaviorProperty m_RuntimeBehaviorProperty = new RuntimeBehaviorProperty();
        private AlarmClient m_gridControl = null;
        /// <summary>
        /// Result of the last Validate call, read through HasErrors; it stays false until Validate
        /// runs.
        /// </summary>
        private bool m_haserror = false;
        #endregion


        #region Init
        /// <summary>
        /// InitializeComponent must run first because InitListViewItems reads the 40 strings it
        /// places in lblResources. No grid is set here, so LoadData has to wait for the GridControl
        /// setter or Initialize.
        /// </summary>
        public RuntimeBehaviorControl()
        {
            InitializeComponent();
            InitListViewItems();
        }

        /// <param name="alarmControlGrid"></param>
        public RuntimeBehaviorControl(AlarmClient alarmControlGrid)
        {
            // Assigned to the field rather than through GridControl, so LoadData does not run
            // before the controls exist.
            m_gridControl = alarmControlGrid;
            InitializeComponent();
            InitListViewItems();
        }

        /// <summary>
        /// Copies each scalar setting from the grid into its control. Setting Checked raises
        /// CheckedChanged only when the value changes. So as a side effect, the dependent enables
        /// update (custom message box, context-menu panel, seconds box), and so does the UIContext
        /// copy of ShowHeading and ShowGrid.
        /// </summary>
        private void LoadCheckBoxItemsValue()
        {
            chkShowHeading.Checked = GridControl.ShowHeading;
            chkShowStatusBar.Checked = GridControl.ShowStatusBar;
            chkShowGrid.Checked = GridControl.ShowGrid;
            chkShowCustomNoRecordsMessage.Checked = GridControl.NoRecordsMessage.Enabled;
            txtNoRecordsMessage.Text = GridControl.NoRecordsMessage.Message;
            chkShowContextMenu.Checked = GridControl.ShowContextMenu;
            chkQueryOnStartup.Checked = GridControl.QueryStartup;
            chkHideErrorsandWarnings.Checked = GridControl.HideErrors;
            chkEnableRetainHidden.Checked = GridControl.RetainHidden;
            chkAutoScrolltoNewAlarms.Checked = GridControl.AutoScroll;
            chkRequiredShelveSignature.Checked = GridControl.RequiresShelveSignature;
            LoadRowSelection();
            chkAllowColumnResizing.Checked = GridControl.AllowColumnResize;

            // Both run last, and each sets its checkbox before its text boxes, because the
            // checkbox handlers overwrite those text boxes with defaults.
            LoadAutoResume();
            LoadRequireACKSignature();
        }

        /// <summary>
        /// Writes the controls straight back onto the grid's properties, unlike SaveData, which
        /// builds a separate RuntimeBehaviorProperty. The auto-resume value goes through
        /// SaveAutoResume, whose Int32.Parse throws on non-numeric seconds text.
        /// </summary>
        private void SaveCheckBoxItemsValue()
        {

            GridControl.ShowHeading = chkShowHeading.Checked;
            GridControl.ShowStatusBar = chkShowStatusBar.Checked;
            GridControl.ShowGrid = chkShowGrid.Checked;
            GridControl.NoRecordsMessage.Enabled = chkShowCustomNoRecordsMessage.Checked;
            GridControl.NoRecordsMessage.Message = txtNoRecordsMessage.Text;
            GridControl.ShowContextMenu = chkShowContextMenu.Checked;
            GridControl.QueryStartup = chkQueryOnStartup.Checked;
            GridControl.HideErrors = chkHideErrorsandWarnings.Checked;
            GridControl.RetainHidden = chkEnableRetainHidden.Checked;
            GridControl.AutoScroll = chkAutoScrolltoNewAlarms.Checked;
            SaveRowSelection();
            GridControl.AllowColumnResize = chkAllowColumnResizing.Checked;

            SaveAutoResume();
        }

        /// <summary>
        /// Matches the exact, case-sensitive strings. Anything else, including null or "multiple",
        /// selects the entry at index 2.
        /// </summary>
        private void LoadRowSelection()
        {
            if (GridControl.RowSelection == "No")
            {
                cmbRowSelection.SelectedIndex = ROW_SELECTION_NO;
            }
            else if (GridControl.RowSelection == "Single")
            {
                cmbRowSelection.SelectedIndex = ROW_SELECTION_SINGLE;
            }
            else
            {
                cmbRowSelection.SelectedIndex = ROW_SELECTION_MULTIPLE;
            }
        }

        /// <summary>
        /// An index of -1 (no entry selected) falls through to "Multiple" here.
        /// </summary>
        private void SaveRowSelection()
        {
            if (cmbRowSelection.SelectedIndex == ROW_SELECTION_NO)
            {
                GridControl.RowSelection = "No";
            }
            else if (cmbRowSelection.SelectedIndex == ROW_SELECTION_SINGLE)
            {
                GridControl.RowSelection = "Single";
            }
            else
            {
                GridControl.RowSelection = "Multiple";
            }
        }

        /// <summary>
        /// Maps the stored duration to the checkbox and seconds box. A stored 0 means off unless
        /// AutoResumeDurationInternal is -1; a stored -1 means on with zero seconds, which SaveData
        /// writes for a checked box holding "0". Worked: 0 with internal 0 gives unchecked and "0";
        /// 0 with internal -1 gives checked and "0"; -1 gives checked and "0"; 45 gives checked and
        /// "45".
        /// </summary>
        private void LoadAutoResume()
        {
            if (GridControl.AutoResumeDuration == 0)
            {
                // Unchecking fires chkAutoResumeAfter_CheckedChanged first, which disables
                // txtSeconds and sets it to "0" before the text below is written.
                chkAutoResumeAfter.Checked = false;
                //set 0 as never
                if (GridControl.AutoResumeDurationInternal == -1)
                {
                    // Checking it again re-enables txtSeconds through the same handler.
                    chkAutoResumeAfter.Checked = true;
                    txtSeconds.Text = "0";
                }
                else
                {
                    txtSeconds.Text = GridControl.AutoResumeDuration.ToString();
                }
            }
            else
            {
                chkAutoResumeAfter.Checked = true;
                if (GridControl.AutoResumeDuration == -1)
                {
                    txtSeconds.Text = "0";
                }
                else
                {
                    txtSeconds.Text = GridControl.AutoResumeDuration.ToString();
                }
            }
        }


        /// <summary>
        /// The checkbox is set before the priority texts because unchecking it resets them to "1"
        /// and "999" in its handler. Writing MinPriority and MaxPriority afterwards keeps the
        /// stored range.
        /// </summary>
        private void LoadRequireACKSignature()
        {
            if (GridControl.AckSignature.Required)
            {
                chkRequiresACKSignature.Checked = true;
            }
            else
            {
                chkRequiresACKSignature.Checked = false;
            }
            txtFromPriority.Text = GridControl.AckSignature.MinPriority.ToString();
            txtToPriority.Text = GridControl.AckSignature.MaxPriority.ToString();
        }


        #region Save Parameters

        /// <summary>
        /// Unchecked stores 0. Checked stores the parsed seconds as typed, so "0" stays 0 here,
        /// unlike SaveData, which turns a checked zero into -1. Int32.Parse throws FormatException
        /// or OverflowException on text that is not an in-range integer.
        /// </summary>
        private void SaveAutoResume()
        {
            if (!chkAutoResumeAfter.Checked)
                GridControl.AutoResumeDuration = 0;
            else
                GridControl.AutoResumeDuration = Int32.Parse(txtSeconds.Text);
        }

        /// <summary>
        /// Checks in a fixed order and reports only the first failure in a message box. Worked:
        /// checked with "10000" passes AutoResumeSecond, then fails the 9999 limit; checked with
        /// "-5" fails the first test. Unchecked goes on to Int32.Parse of the "0" the checkbox
        /// handler put in the box, then to the custom message test.
        /// </summary>
        private bool ValidateAlarmGridItemSettings()
        {
            if (!AutoResumeSecond(txtSeconds.Text,chkAutoResumeAfter.Checked))
            {
                string strError = StringUtil.GetErrorMessage("Error_Larger", "The value for Auto Resume", 0);
                MessageUtil.DisplayErrorMessage(strError);
                return false;
            }

            else if (Int32.Parse(txtSeconds.Text) > 9999)
            {
                // Upper limit of 9999 seconds; the lower limit comes from AutoResumeSecond.
                MessageUtil.DisplayErrorMessage("Auto Resume Value must be between 1 and 9999");
                return false;
            }

            else if (!CustomMessage(txtNoRecordsMessage.Text,chkShowCustomNoRecordsMessage.Checked))
            {
                string strError = StringUtil.GetErrorMessage("Error_EmptyString", "Custom message");
                MessageUtil.DisplayErrorMessage(strError);
                return false;
            }
            return true;

        }


        /// <summary>
        /// Returns true whenever auto-resume is off, whatever the text. Otherwise the text must be
        /// an integer by StringUtil.IsInteger and at least 0: "0" and "30" pass, "-1" and "abc"
        /// fail. Validate uses the || short-circuit, so Int32.Parse there never sees text this
        /// rejected.
        /// </summary>
        public static bool AutoResumeSecond(string second, bool AutoResumeChecked)
        {
            if (!AutoResumeChecked)
                return true;
            int value;
            if(StringUtil.IsInteger(second,out value))
            {
                if (value >= 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Same shape as AutoResumeSecond but requires a value above 0, so "0" fails here though it
        /// passes for seconds. An unchecked signature option accepts any text.
        /// </summary>
        public static bool CheckRequiresACKSignature(string strPriority, bool bRequiresACKSignature)
        {
            if (!bRequiresACKSignature)
                return true;

            int value;
            if (StringUtil.IsInteger(strPriority, out value))
            {
                if (value > 0)
                    return true;
            }

            return false;


        }

        /// <summary>
        /// Treats auto-resume as enabled, so the text is always tested.
        /// </summary>
        public static bool AutoResumeSecond(string second)
        {
            return AutoResumeSecond(second, true);
        } 

        /// <summary>
        /// Whitespace-only text counts as empty because of Trim: "   " with the option on fails,
        /// and any text passes with it off.
        /// </summary>
        public static bool CustomMessage(string message, bool showCustomMessage)
        {
            if (showCustomMessage && message.Trim() == string.Empty)
                return false;
            return true;
        } 

        #endregion Save Parameters

        #endregion

        #region List View MenuItem

        /// <summary>
        /// Creates 40 items whose captions are lblResources entries 0 to 39 in order (listViewItemN
        /// takes index N-1). Titles the context-menu checkboxes from other entries and tags every
        /// control with the ContextMenu property it stands for, then fills the four lists.
        /// Everything starts checked; LoadData later overwrites the states from the grid.
        /// </summary>
        private void InitListViewItems()
        {
            // Image index -1 means no image; colors and font are passed explicitly for each item.
            listViewItem1 = new ListViewItem(new string[] { lblResources.Items[0].ToString() },
                 -1,
                SystemColors.WindowText,
                SystemColors.Window,
                new Font("Microsoft Sans Serif", 8.25F));
            listViewItem2 = new ListViewItem(new string[] { lblResources.Items[1].ToString() },
                 -1,
                SystemColors.WindowText,
                SystemColors.Window,
                new Font("Microsoft Sans Serif", 8.25F));
            listViewItem3 = new ListViewItem(new string[] { lblResources.Items[2].ToString() },
                 -1,
                SystemColors.WindowText,
                SystemColors.Window,
                new Font("Microsoft Sans Serif", 8.25F));
            listViewItem4 = new ListViewItem(new string[] { lblResources.Items[3].ToString() },
                 -1,
                SystemColors.WindowText,
                SystemColors.Window,
                new Font("Microsoft Sans Serif", 8.25F));
            listViewItem5 = new ListViewItem(new string[] { lblResources.Items[4].ToString() },
                 -1,
                SystemColors.WindowText,
                SystemColors.Window,
                new Font("Microsoft Sans Serif", 8.25F));

            listViewItem6 = new ListViewItem(new string[] { lblResources.Items[5].ToString() },
                 -1,
                SystemColors.WindowText,
                SystemColors.Window,
                new Font("Microsoft Sans Serif", 8.25F));
            listViewItem7 = new ListViewItem(new string[] { lblResources.Items[6].ToString() },
                -1,
                Color.Black,
                SystemColors.Window,
                new Font("Microsoft Sans Serif", 8.25F));
            listViewItem8 = new ListViewItem(new string[] { lblResources.Items[7].ToString() },
                 -1,
                SystemColors.WindowText,
                SystemColors.Window,
                new Font("Microsoft Sans Serif", 8.25F));
            listViewItem9 = new ListViewItem(new string[] { lblResources.Items[8].ToString() },
                 -1,
                Color.Black,
                SystemColors.Window,
                new Font("Microsoft Sans Serif", 8.25F));

            listViewItem10 = new ListViewItem(new string[] { lblResources.Items[9].ToString() },
                 -1,
                SystemColors.WindowText,
                SystemColors.Window,
                new Font("Microsoft Sans Serif", 8.25F));
            listViewItem11 = new ListViewItem(new string[] { lblResources.Items[10].ToString() },
                 -1,
                SystemColors.WindowText,
                SystemColors.Window,
                new Font("Microsoft Sans Serif", 8.25F));
            listViewItem12 = new ListViewItem(new string[] { lblResources.Items[11].ToString() },
                 -1,
                SystemColors.WindowText,
                SystemColors.Window,
                new Font("Microsoft Sans Serif", 8.25F));
            listViewItem13 = new ListViewItem(new string[] { lblResources.Items[12].ToString() },
                 -1,
                SystemColors.WindowText,
                SystemColors.Window,
                new Font("Microsoft Sans Serif", 8.25F));
            listViewItem14 = new ListViewItem(new string[] { lblResources.Items[13].ToString() },
                 -1,
                SystemColors.WindowText,
                SystemColors.Window,
                new Font("Microsoft Sans Serif", 8.25F));
            listViewItem15 = new ListViewItem(new string[] { lblResources.Items[14].ToString() },
                 -1,
                SystemColors.WindowText,
                SystemColors.Window,
                new Font("Microsoft Sans Serif", 8.25F));
            listViewItem16 = new ListViewItem(new string[] { lblResources.Items[15].ToString() },
                 -1,
                SystemColors.WindowText,
                SystemColors.Window,
                new Font("Microsoft Sans Serif", 8.25F));
            listViewItem17 = new ListViewItem(new string[] { lblResources.Items[16].ToString() },
                 -1,
                SystemColors.WindowText,
                SystemColors.Window,
                new Font("Microsoft Sans Serif", 8.25F));
            listViewItem18 = new ListViewItem(new string[] { lblResources.Items[17].ToString() },
                 -1,
                SystemColors.WindowText,
                SystemColors.Window,
                new Font("Microsoft Sans Serif", 8.25F));
            listViewItem19 = new ListViewItem(new string[] { lblResources.Items[18].ToString() },
                 -1,
                SystemColors.WindowText,
                SystemColors.Window,
                new Font("Microsoft Sans Serif", 8.25F));
            listViewItem20 = new ListViewItem(new string[] { lblResources.Items[19].ToString() },
                 -1,
                SystemColors.WindowText,
                SystemColors.Window,
                new Font("Microsoft Sans Serif", 8.25F));
            listViewItem21 = new ListViewItem(new string[] { lblResources.Items[20].ToString() },
                 -1,
                SystemColors.WindowText,
                SystemColors.Window,
                new Font("Microsoft Sans Serif", 8.25F));
            listViewItem22 = new ListViewItem(new string[] { lblResources.Items[21].ToString() },
                 -1,
                SystemColors.WindowText,
                SystemColors.Window,
                new Font("Microsoft Sans Serif", 8.25F));
            listViewItem23 = new ListViewItem(new string[] { lblResources.Items[22].ToString() },
                 -1,
                SystemColors.WindowText,
                SystemColors.Window,
                new Font("Microsoft Sans Serif", 8.25F));
            listViewItem24 = new ListViewItem(new string[] { lblResources.Items[23].ToString() },
                 -1,
                SystemColors.WindowText,
                SystemColors.Window,
                new Font("Microsoft Sans Serif", 8.25F));
            listViewItem25 = new ListViewItem(new string[] { lblResources.Items[24].ToString() },
                 -1,
                SystemColors.WindowText,
                SystemColors.Window,
                new Font("Microsoft Sans Serif", 8.25F));
            listViewItem26 = new ListViewItem(new string[] { lblResources.Items[25].ToString() },
                 -1,
                SystemColors.WindowText,
                SystemColors.Window,
                new Font("Microsoft Sans Serif", 8.25F));
            listViewItem27 = new ListViewItem(new string[] { lblResources.Items[26].ToString() },
                 -1,
                SystemColors.WindowText,
                SystemColors.Window,
                new Font("Microsoft Sans Serif", 8.25F));
            listViewItem28 = new ListViewItem(new string[] { lblResources.Items[27].ToString() },
                 -1,
                SystemColors.WindowText,
                SystemColors.Window,
                new Font("Microsoft Sans Serif", 8.25F));
            listViewItem29 = new ListViewItem(new string[] { lblResources.Items[28].ToString() },
                 -1,
                SystemColors.WindowText,
                SystemColors.Window,
                new Font("Microsoft Sans Serif", 8.25F));
            listViewItem30 = new ListViewItem(new string[] { lblResources.Items[29].ToString() },
                 -1,
                SystemColors.WindowText,
                SystemColors.Window,
                new Font("Microsoft Sans Serif", 8.25F));
            listViewItem31 = new ListViewItem(new string[] { lblResources.Items[30].ToString() },
                 -1,
                SystemColors.WindowText,
                SystemColors.Window,
                new Font("Microsoft Sans Serif", 8.25F));
            listViewItem32 = new ListViewItem(new string[] { lblResources.Items[31].ToString() },
                 -1,
                SystemColors.WindowText,
                SystemColors.Window,
                new Font("Microsoft Sans Serif", 8.25F));
            listViewItem33 = new ListViewItem(new string[] { lblResources.Items[32].ToString() },
                 -1,
                SystemColors.WindowText,
                SystemColors.Window,
                new Font("Microsoft Sans Serif", 8.25F));
            listViewItem34 = new ListViewItem(new string[] { lblResources.Items[33].ToString() },
                 -1,
                SystemColors.WindowText,
                SystemColors.Window,
                new Font("Microsoft Sans Serif", 8.25F));
            listViewItem35 = new ListViewItem(new string[] { lblResources.Items[34].ToString() },
                 -1,
                SystemColors.WindowText,
                SystemColors.Window,
                new Font("Microsoft Sans Serif", 8.25F));
            listViewItem36 = new ListViewItem(new string[] { lblResources.Items[35].ToString() },
                 -1,
                SystemColors.WindowText,
                SystemColors.Window,
                new Font("Microsoft Sans Serif", 8.25F));
            listViewItem37 = new ListViewItem(new string[] { lblResources.Items[36].ToString() },
                 -1,
                SystemColors.WindowText,
                SystemColors.Window,
                new Font("Microsoft Sans Serif", 8.25F));
            listViewItem38 = new ListViewItem(new string[] { lblResources.Items[37].ToString() },
                 -1,
                SystemColors.WindowText,
                SystemColors.Window,
                new Font("Microsoft Sans Serif", 8.25F));
            listViewItem39 = new ListViewItem(new string[] { lblResources.Items[38].ToString() },
                 -1,
                SystemColors.WindowText,
                SystemColors.Window,
                new Font("Microsoft Sans Serif", 8.25F));
            listViewItem40 = new ListViewItem(new string[] { lblResources.Items[39].ToString() },
                 -1,
                SystemColors.WindowText,
                SystemColors.Window,
                new Font("Microsoft Sans Serif", 8.25F));

            listViewItem1.Checked = true;
            // checkBox1 takes its caption from entry 5, the same string as listViewItem6, which
            // carries the same AckSelected tag.
            this.checkBox1.Text = lblResources.Items[5].ToString();

            // The three trailing spaces keep the caption clear of the arrow image drawn at the
            // right edge. checkBox2, checkBox4, checkBox13 and checkBox17 all get this, and each
            // of them enables a matching list.
            this.checkBox2.Text = lblResources.Items[6].ToString() + "   ";
            checkBox2.Image = ArchestrA.AlarmGrid.Properties.Resources.RightArrow;
            checkBox2.ImageAlign = ContentAlignment.MiddleRight;;

            checkBox3.Text = lblResources.Items[7].ToString();

            this.checkBox4.Text = lblResources.Items[8].ToString() + "   ";
            checkBox4.Image = ArchestrA.AlarmGrid.Properties.Resources.RightArrow;
            checkBox4.ImageAlign = ContentAlignment.MiddleRight;;

            checkBox5.Text = lblResources.Items[9].ToString();
            checkBox6.Text = lblResources.Items[10].ToString();
            checkBox7.Text = lblResources.Items[11].ToString();
            checkBox8.Text = lblResources.Items[12].ToString();
            checkBox9.Text = lblResources.Items[13].ToString();
            checkBox10.Text = lblResources.Items[14].ToString();
            checkBox11.Text = lblResources.Items[15].ToString();
            // Entries 16 to 27 caption the items of lstHide and lstShelve, so checkbox captions
            // jump from entry 15 to 28.
            checkBox12.Text = lblResources.Items[28].ToString();


            this.checkBox13.Text = lblResources.Items[29].ToString() + "   ";
            checkBox13.Image = ArchestrA.AlarmGrid.Properties.Resources.RightArrow;
            checkBox13.ImageAlign = ContentAlignment.MiddleRight;;

            checkBox16.Text = lblResources.Items[38].ToString();
            this.checkBox17.Text = lblResources.Items[39].ToString() + "   ";
            checkBox17.Image = ArchestrA.AlarmGrid.Properties.Resources.RightArrow;
            checkBox17.ImageAlign = ContentAlignment.MiddleRight;;


            // The designer leaves these unchecked, so checking them here raises CheckedChanged.
            // For checkBox2, checkBox4, checkBox13 and checkBox17, that stores true in the Tag of
            // lstAct, lstHide, lstShelve and lstUnshelve and enables them.
            checkBox1.Checked = true;
            checkBox2.Checked = true;
            checkBox3.Checked = true;
            checkBox4.Checked = true;
            checkBox5.Checked = true;
            checkBox6.Checked = true;
            checkBox7.Checked = true;
            checkBox8.Checked = true;
            checkBox9.Checked = true;
            checkBox10.Checked = true;
            checkBox11.Checked = true;
            checkBox12.Checked = true;
            checkBox13.Checked = true;
            checkBox16.Checked = true;
            checkBox17.Checked = true;


            // Each tag must equal a public property name on ContextMenu. The reflection helpers
            // look it up with the case-sensitive Type.GetProperty and throw ContextMenuException
            // with CANT_FIND_PROPERTY when the names stop matching.
            checkBox1.Tag = "AckSelected";
            checkBox2.Tag = "AckOthers";
            checkBox12.Tag = "ShelveSelected";
            checkBox13.Tag = "ShelveOthers";
            checkBox16.Tag = "UnshelveSelected";
            checkBox17.Tag = "UnshelveOthers";
            checkBox3.Tag = "HideSelected";
            checkBox4.Tag = "HideOthers";
            checkBox5.Tag = "Hidden";
            checkBox6.Tag = "Sort";
            checkBox7.Tag = "Favorites";
            checkBox8.Tag = "Freeze";
            checkBox9.Tag = "Statistics";
            checkBox10.Tag = "Requery";
            checkBox11.Tag = "Reset";

            listViewItem1.Checked = true;
            // With CheckBoxes on, state image 1 is the checked-box image, matching Checked = true.
            listViewItem1.StateImageIndex = 1;
            listViewItem1.Tag = "AckAll";

            listViewItem2.Checked = true;
            listViewItem2.StateImageIndex = 1;
            listViewItem2.Tag = "AckVisible";

            
            listViewItem3.Checked = true;
            listViewItem3.StateImageIndex = 1;
            listViewItem3.Tag = "AckSelectedGroups";

            listViewItem4.Checked = true;
            listViewItem4.StateImageIndex = 1;
            listViewItem4.Tag = "AckSelectedTags";

            listViewItem5.Checked = true;
            listViewItem5.StateImageIndex = 1;
            listViewItem5.Tag = "AckSelectedPriorities";

            // lstAct receives the five items tagged AckAll to AckSelectedPriorities.
            // m_isLoadedData is still false, so the ItemChecked handlers force nothing back on
            // while items are added.
            lstAct.Items.AddRange(new ListViewItem[] {
            listViewItem1,
            listViewItem2,
            listViewItem3,
            listViewItem4,
            listViewItem5});

            listViewItem6.Checked = true;
            listViewItem6.StateImageIndex = 1;
            listViewItem6.Tag = "AckSelected";
            listViewItem7.Checked = true;
            listViewItem7.StateImageIndex = 1;
            listViewItem7.Tag = "AckOthers";

            listViewItem8.Checked = true;
            listViewItem8.StateImageIndex = 1;
            listViewItem8.Tag = "HideSelected";
            listViewItem9.Checked = true;
            listViewItem9.StateImageIndex = 1;
            listViewItem9.Tag = "HideOthers";
            listViewItem10.Checked = true;
            listViewItem10.StateImageIndex = 1;
            listViewItem10.Tag = "Hidden";
            listViewItem11.Checked = true;
            listViewItem11.StateImageIndex = 1;
            listViewItem11.Tag = "Sort";
            listViewItem12.Checked = true;
            listViewItem12.StateImageIndex = 1;
            listViewItem12.Tag = "Favorites";
            listViewItem13.Checked = true;
            listViewItem13.StateImageIndex = 1;
            listViewItem13.Tag = "Freeze";
            listViewItem14.Checked = true;
            listViewItem14.StateImageIndex = 1;
            listViewItem14.Tag = "Statistics";
            listViewItem15.Checked = true;
            listViewItem15.StateImageIndex = 1;
            listViewItem15.Tag = "Requery";
            listViewItem16.Checked = true;
            listViewItem16.StateImageIndex = 1;
            listViewItem16.Tag = "Reset";

            listViewItem17.Checked = true;
            listViewItem17.StateImageIndex = 1;
            listViewItem17.Tag = "HideAll";

            listViewItem18.Checked = true;
            listViewItem18.StateImageIndex = 1;
            listViewItem18.Tag = "HideVisible";


            listViewItem19.Checked = true;
            listViewItem19.StateImageIndex = 1;
            listViewItem19.Tag = "HideSelectedGroups";

            listViewItem20.Checked = true;
            listViewItem20.StateImageIndex = 1;
            listViewItem20.Tag = "HideSelectedTags";

            listViewItem21.Checked = true;
            listViewItem21.StateImageIndex = 1;
            listViewItem21.Tag = "HideSelectedPriorities";

            listViewItem22.Checked = true;
            listViewItem22.StateImageIndex = 1;
            listViewItem22.Tag = "UnhideAll";

            // lstHide gets items 17 to 22, tagged HideAll through UnhideAll.
            lstHide.Items.AddRange(new ListViewItem[] {
            listViewItem17,
            listViewItem18,
            listViewItem19,
            listViewItem20,
            listViewItem21,
            listViewItem22});


            listViewItem23.Checked = true;
            listViewItem23.StateImageIndex = 1;
            listViewItem23.Tag = "ShelveAll";

            listViewItem24.Checked = true;
            listViewItem24.StateImageIndex = 1;
            listViewItem24.Tag = "ShelveVisible";


            listViewItem25.Checked = true;
            listViewItem25.StateImageIndex = 1;
            listViewItem25.Tag = "ShelveSelectedGroups";

            listViewItem26.Checked = true;
            listViewItem26.StateImageIndex = 1;
            listViewItem26.Tag = "ShelveSelectedTags";

            listViewItem27.Checked = true;
            listViewItem27.StateImageIndex = 1;
            listViewItem27.Tag = "ShelveSelectedPriorities";

            listViewItem28.Checked = true;
            listViewItem28.StateImageIndex = 1;
            listViewItem28.Tag = "ShelveSelectedSeverities";

            // lstShelve gets items 23 to 28, tagged ShelveAll through ShelveSelectedSeverities.
            lstShelve.Items.AddRange(new ListViewItem[] {
            listViewItem23,
            listViewItem24,
            listViewItem25,
            listViewItem26,
            listViewItem27,
            listViewItem28});
            // Widens the single header-less column to fit the longest caption. lstUnshelve does
            // the same below, while lstAct and lstHide keep the width from resources.
            this.lstShelve.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);

            listViewItem29.Checked = true;
            listViewItem29.StateImageIndex = 1;
            listViewItem29.Tag = "ShelveSelected";
            listViewItem30.Checked = true;
            listViewItem30.StateImageIndex = 1;
            listViewItem30.Tag = "ShelveOthers";
            listViewItem31.Checked = true;
            listViewItem31.StateImageIndex = 1;
            listViewItem31.Tag = "Shelved";
            listViewItem32.Checked = true;
            listViewItem32.StateImageIndex = 1;
            listViewItem32.Tag = "Unshelved";

            listViewItem33.Checked = true;
            listViewItem33.StateImageIndex = 1;
            listViewItem33.Tag = "UnshelveAll";

            listViewItem34.Checked = true;
            listViewItem34.StateImageIndex = 1;
            listViewItem34.Tag = "UnshelveVisible";


            listViewItem35.Checked = true;
            listViewItem35.StateImageIndex = 1;
            listViewItem35.Tag = "UnshelveSelectedGroups";

            listViewItem36.Checked = true;
            listViewItem36.StateImageIndex = 1;
            listViewItem36.Tag = "UnshelveSelectedTags";

            listViewItem37.Checked = true;
            listViewItem37.StateImageIndex = 1;
            listViewItem37.Tag = "UnshelveSelectedPriorities";

            listViewItem38.Checked = true;
            listViewItem38.StateImageIndex = 1;
            listViewItem38.Tag = "UnshelveSelectedSeverities";

            // lstUnshelve gets items 33 to 38, tagged UnshelveAll through
            // UnshelveSelectedSeverities.
            lstUnshelve.Items.AddRange(new ListViewItem[] {
            listViewItem33,
            listViewItem34,
            listViewItem35,
            listViewItem36,
            listViewItem37,
            listViewItem38});
            this.lstUnshelve.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
            listViewItem39.Checked = true;
            listViewItem39.StateImageIndex = 1;
            listViewItem39.Tag = "UnshelveSelected";
            listViewItem40.Checked = true;
            listViewItem40.StateImageIndex = 1;
            listViewItem40.Tag = "UnshelveOthers";
        }

        /// <summary>
        /// Routes a checked item by its tag to the method that enables the matching list. It
        /// compares against each of the four "others" tags, and any other tag does nothing.
        /// </summary>
        private void lstContextMenu_ItemChecked(object sender, ItemCheckedEventArgs e)
        {

            if (sender == null || e.Item.Tag == null)
                return;
            string itemTag= e.Item.Tag.ToString();
            if (itemTag == "AckOthers")
            {
                AckOtherCheckedChange(e.Item.Checked);
            }
            if (itemTag == "HideOthers")
            {
                HideOthersCheckedChanged(e.Item.Checked);
            }
            if (itemTag == "ShelveOthers")
            {
                ShelveOthersCheckedChanged(e.Item.Checked);
            }
            if (itemTag == "UnshelveOthers")
            {
                UnshelveOthersCheckedChanged(e.Item.Checked);
            }
        }

        /// <summary>
        /// Tag remembers the wanted state, so lstAct_EnabledChanged can keep the list disabled
        /// whenever anything else enables it. Setting Enabled raises that handler, which also
        /// requires pnlContextMenu to be enabled: with the context menu turned off, passing true
        /// still leaves lstAct disabled.
        /// </summary>
        private void AckOtherCheckedChange(bool checkStatus)
        {
            lstAct.Tag = checkStatus;
            lstAct.Enabled = checkStatus;
        }

        /// <summary>
        /// Same pattern for lstShelve, paired with lstShelve_EnabledChanged.
        /// </summary>
        private void ShelveOthersCheckedChanged(bool checkStatus)
        {
            lstShelve.Tag = checkStatus;
            lstShelve.Enabled = checkStatus;
        }
        /// <summary>
        /// Same pattern for lstUnshelve, paired with lstUnshelve_EnabledChanged.
        /// </summary>
        private void UnshelveOthersCheckedChanged(bool checkStatus)
        {
            lstUnshelve.Tag = checkStatus;
            lstUnshelve.Enabled = checkStatus;
        }

        /// <summary>
        /// Same pattern for lstHide, paired with lstHide_EnabledChanged.
        /// </summary>
        private void HideOthersCheckedChanged(bool checkStatus)
        {
            lstHide.Tag = checkStatus;
            lstHide.Enabled = checkStatus;
        }

        #endregion

       

        private void RuntimeBehaviorControl_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Returns the result of ValidateAlarmGridItemSettings, which has already shown any message
        /// box.
        /// </summary>
        private bool ValidateItems()
        {

            return ValidateAlarmGridItemSettings();
            
        }

        /// <summary>
        /// Reloads every control from the grid; a grid must be set, since every step reads
        /// GridControl.
        /// </summary>
        public void LoadData()
        {
            LoadCheckBoxItemsValue();
            // Each checkbox takes the bool of the ContextMenu property named by its Tag. A missing
            // tag, an unknown name or a non-bool value throws ContextMenuException and stops the
            // load partway.
            SetCheckBoxValue(GridControl.ContextMenu, this.checkBox1);
            SetCheckBoxValue(GridControl.ContextMenu, this.checkBox2);
            SetCheckBoxValue(GridControl.ContextMenu, this.checkBox3);
            SetCheckBoxValue(GridControl.ContextMenu, this.checkBox4);
            SetCheckBoxValue(GridControl.ContextMenu, this.checkBox5);
            SetCheckBoxValue(GridControl.ContextMenu, this.checkBox6);
            SetCheckBoxValue(GridControl.ContextMenu, this.checkBox7);
            SetCheckBoxValue(GridControl.ContextMenu, this.checkBox8);
            SetCheckBoxValue(GridControl.ContextMenu, this.checkBox9);
            SetCheckBoxValue(GridControl.ContextMenu, this.checkBox10);
            SetCheckBoxValue(GridControl.ContextMenu, this.checkBox11);
            SetCheckBoxValue(GridControl.ContextMenu, this.checkBox12);
            SetCheckBoxValue(GridControl.ContextMenu, this.checkBox13);
            SetCheckBoxValue(GridControl.ContextMenu, this.checkBox16);
            SetCheckBoxValue(GridControl.ContextMenu, this.checkBox17);
            // Applies each "others" state to its list again whether or not loading changed the
            // checkbox, since CheckedChanged fires only on a change.
            AckOtherCheckedChange(checkBox2.Checked);
            HideOthersCheckedChanged(checkBox4.Checked);
            ShelveOthersCheckedChanged(checkBox13.Checked);
            UnshelveOthersCheckedChanged(checkBox17.Checked);

            // List items load the same way. On the first load a list may end with every item
            // unchecked. On later loads the ItemChecked rule re-checks the last item a load tries
            // to uncheck.
            foreach (ListViewItem item in lstAct.Items)
            {
                SetListViewItemValue2(GridControl.ContextMenu, item);
            }
            foreach (ListViewItem item in lstHide.Items)
            {

                SetListViewItemValue2(GridControl.ContextMenu, item);

            }
            foreach (ListViewItem item in lstShelve.Items)
            {

                SetListViewItemValue2(GridControl.ContextMenu, item);

            }
            foreach (ListViewItem item in lstUnshelve.Items)
            {

                SetListViewItemValue2(GridControl.ContextMenu, item);

            }
            // Set only after the lists load, so stored all-false lists survive the first load.
            // From here on, the ItemChecked handlers keep at least one item checked in each list.
            this.m_isLoadedData = true;

            // Seeds the UIContext entry under TempRuntimeBehaviorsEntity with the grid's
            // ShowHeading and ShowGrid, replacing any entry the CheckedChanged handlers wrote
            // during loading. chkShowHeading_CheckedChanged and chkShowGrid_CheckedChanged then
            // keep it in step with edits before Commit.
            RuntimeBehaviorProperty runtimeBehaviorTempEntity = new RuntimeBehaviorProperty();
            runtimeBehaviorTempEntity.ShowHeading = this.m_gridControl.ShowHeading;
            runtimeBehaviorTempEntity.ShowGrid = this.m_gridControl.ShowGrid;
            this.GridControl.UIContext.AddParameter(ContextKey.TempRuntimeBehaviorsEntity.ToString(), runtimeBehaviorTempEntity);
        }

        public bool ValidationResult
        {
            get { return m_validationResult; }
        }

        private void txtSeconds_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Unchecking also writes "0", so the Int32.Parse calls in Validate and SaveData still get
        /// a number while the box is disabled.
        /// </summary>
        private void chkAutoResumeAfter_CheckedChanged(object sender, EventArgs e)
        {
            txtSeconds.Enabled = this.chkAutoResumeAfter.Checked;
            if (!this.chkAutoResumeAfter.Checked)
                txtSeconds.Text = "0";
        }

        private void chkShowCustomNoRecordsMessage_CheckedChanged(object sender, EventArgs e)
        {
            this.txtNoRecordsMessage.Enabled = this.chkShowCustomNoRecordsMessage.Checked;
        }

        /// <summary>
        /// Reads the ContextMenu property named by cb.Tag into cb.Checked through reflection.
        /// Throws ContextMenuException with CANT_SET_ITEM, CANT_FIND_PROPERTY or
        /// PROPERTY_BOOLEAN_TYPE_ERROR when the tag is missing, names no public property, or the
        /// value is not a bool. Setting Checked may fire the checkbox's CheckedChanged handler.
        /// </summary>
        private void SetCheckBoxValue(ContextMenu contextMenu, CheckBox cb)
        {
            if (cb == null || cb.Tag == null)
                throw new ContextMenuException(StringUtil.GetErrorMessage("CANT_SET_ITEM"));

            Type type = contextMenu.GetType();
            Reflection.PropertyInfo pi = type.GetProperty(cb.Tag.ToString());
            if (pi == null)
                throw new ContextMenuException(StringUtil.GetErrorMessage("CANT_FIND_PROPERTY"));

            object value = pi.GetValue(contextMenu, null);
            if (value is bool)
            {
                cb.Checked = (bool)value;
            }
            else
            {
                throw new ContextMenuException(StringUtil.GetErrorMessage("PROPERTY_BOOLEAN_TYPE_ERROR"));
            }
        }

        /// <summary>
        /// Same lookup as SetCheckBoxValue for a list item; changing Checked raises the owning
        /// list's ItemChecked handler.
        /// </summary>
        private void SetListViewItemValue2(ContextMenu contextMenu, ListViewItem item)
        {
            if (item == null || item.Tag == null)
                throw new ContextMenuException(StringUtil.GetErrorMessage("CANT_SET_ITEM"));

            Type type = contextMenu.GetType();
            Reflection.PropertyInfo pi = type.GetProperty(item.Tag.ToString());
            if (pi == null)
                throw new ContextMenuException(StringUtil.GetErrorMessage("CANT_FIND_PROPERTY"));

            object value = pi.GetValue(contextMenu, null);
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
        /// Writes cb.Checked into the property named by cb.Tag. PropertyInfo.SetValue throws
        /// ArgumentException when the property is not a bool or has no setter.
        /// </summary>
        private void SaveCheckBoxValue(ContextMenu contextMenu, CheckBox cb)
        {
            if (cb == null || cb.Tag == null)
                throw new ContextMenuException(StringUtil.GetErrorMessage("CANT_SET_ITEM"));

            Type type = contextMenu.GetType();
            Reflection.PropertyInfo pi = type.GetProperty(cb.Tag.ToString());
            if (pi == null)
                throw new ContextMenuException(StringUtil.GetErrorMessage("CANT_FIND_PROPERTY"));

            pi.SetValue(contextMenu, cb.Checked, null);
        }

        /// <summary>
        /// List-item counterpart of SaveCheckBoxValue, with the same exceptions.
        /// </summary>
        private void SaveListViewItemValue2(ContextMenu contextMenu, ListViewItem item)
        {
            if (item == null || item.Tag == null)
                throw new ContextMenuException(StringUtil.GetErrorMessage("CANT_SET_ITEM"));

            Type type = contextMenu.GetType();
            Reflection.PropertyInfo pi = type.GetProperty(item.Tag.ToString());
            if (pi == null)
                throw new ContextMenuException(StringUtil.GetErrorMessage("CANT_FIND_PROPERTY"));

            pi.SetValue(contextMenu, item.Checked, null);
        }

        /// <summary>
        /// Builds a fresh ContextMenu and RuntimeBehaviorProperty from the controls and assigns the
        /// result to the grid. Any ContextMenu property without a tagged control keeps what the
        /// ContextMenu constructor gives it. The Int32.Parse calls on the seconds and priority
        /// boxes throw on non-numeric text.
        /// </summary>
        public void SaveData()
        {

            // A new instance, so nothing is written into the object the grid's ContextMenu
            // property currently returns.
            ContextMenu contextMenuEntity = new ContextMenu();

            SaveCheckBoxValue(contextMenuEntity, this.checkBox1);
            SaveCheckBoxValue(contextMenuEntity, this.checkBox2);
            SaveCheckBoxValue(contextMenuEntity, this.checkBox3);
            SaveCheckBoxValue(contextMenuEntity, this.checkBox4);
            SaveCheckBoxValue(contextMenuEntity, this.checkBox5);
            SaveCheckBoxValue(contextMenuEntity, this.checkBox6);
            SaveCheckBoxValue(contextMenuEntity, this.checkBox7);
            SaveCheckBoxValue(contextMenuEntity, this.checkBox8);
            SaveCheckBoxValue(contextMenuEntity, this.checkBox9);
            SaveCheckBoxValue(contextMenuEntity, this.checkBox10);
            SaveCheckBoxValue(contextMenuEntity, this.checkBox11);
            SaveCheckBoxValue(contextMenuEntity, this.checkBox12);
            SaveCheckBoxValue(contextMenuEntity, this.checkBox13);
            SaveCheckBoxValue(contextMenuEntity, this.checkBox16);
            SaveCheckBoxValue(contextMenuEntity, this.checkBox17);
            foreach (ListViewItem item in lstAct.Items)
            {
                SaveListViewItemValue2(contextMenuEntity, item);
            }
            foreach (ListViewItem item in lstHide.Items)
            {

                SaveListViewItemValue2(contextMenuEntity, item);

            }
            foreach (ListViewItem item in lstShelve.Items)
            {

                SaveListViewItemValue2(contextMenuEntity, item);

            }
            foreach (ListViewItem item in lstUnshelve.Items)
            {

                SaveListViewItemValue2(contextMenuEntity, item);

            }

            m_RuntimeBehaviorProperty.ContextMenu = contextMenuEntity;
            m_RuntimeBehaviorProperty.ShowHeading = this.chkShowHeading.Checked;
            m_RuntimeBehaviorProperty.ShowStatusBar = this.chkShowStatusBar.Checked;
            m_RuntimeBehaviorProperty.ShowGrid = this.chkShowGrid.Checked;
            m_RuntimeBehaviorProperty.ShowMessage = this.chkShowCustomNoRecordsMessage.Checked;
            m_RuntimeBehaviorProperty.CustomMessage.CustomMessage = this.txtNoRecordsMessage.Text;

            m_RuntimeBehaviorProperty.ShowContextMenu = this.chkShowContextMenu.Checked;
            m_RuntimeBehaviorProperty.QueryStartup = this.chkQueryOnStartup.Checked;
            m_RuntimeBehaviorProperty.HideErrors = this.chkHideErrorsandWarnings.Checked;
            m_RuntimeBehaviorProperty.RetainHidden = this.chkEnableRetainHidden.Checked;
            m_RuntimeBehaviorProperty.AutoScroll = this.chkAutoScrolltoNewAlarms.Checked;
            // Row headers are always turned off by this page.
            m_RuntimeBehaviorProperty.ShowRowHeader = false;

            // An index of -1 (no selection) falls to "Single" here.
            if (cmbRowSelection.SelectedIndex == ROW_SELECTION_NO)
            {
                m_RuntimeBehaviorProperty.RowSelection = "No";
            }
            else
            {
                if (cmbRowSelection.SelectedIndex == ROW_SELECTION_MULTIPLE)
                {
                    m_RuntimeBehaviorProperty.RowSelection = "Multiple";
                }
                else
                {
                    m_RuntimeBehaviorProperty.RowSelection = "Single";
                }
            }

            // Allow Column Resizing
            m_RuntimeBehaviorProperty.AllowColumnResize = this.chkAllowColumnResizing.Checked;

            // Auto Resume.
            if (!chkAutoResumeAfter.Checked)
                m_RuntimeBehaviorProperty.AutoResumeDuration = 0;
            else
            {
                // A checked box holding 0 is stored as -1, which LoadAutoResume reads back as
                // checked with "0". Worked: checked "30" stores 30, checked "0" stores -1,
                // unchecked stores 0.
                m_RuntimeBehaviorProperty.AutoResumeDuration = Int32.Parse(txtSeconds.Text);
                if (m_RuntimeBehaviorProperty.AutoResumeDuration == 0)
                    m_RuntimeBehaviorProperty.AutoResumeDuration = -1;
            }
            m_RuntimeBehaviorProperty.RequiresACKSignature = this.chkRequiresACKSignature.Checked;
            // An inverted range is replaced by 1 to 999 rather than rejected: From 500 and To 100
            // are saved as 1 and 999. Validate flags the same case on txtFromPriority.
            m_RuntimeBehaviorProperty.FromPriority = Int32.Parse(this.txtFromPriority.Text);
            m_RuntimeBehaviorProperty.ToPriority = Int32.Parse(this.txtToPriority.Text);
            if (m_RuntimeBehaviorProperty.FromPriority > m_RuntimeBehaviorProperty.ToPriority)
            {
                m_RuntimeBehaviorProperty.FromPriority = 1;
                m_RuntimeBehaviorProperty.ToPriority = 999;
            }
            m_RuntimeBehaviorProperty.RequiresShelveSignature = chkRequiredShelveSignature.Checked;

            // The whole property object, including the ContextMenu built above, goes to the grid
            // in one assignment.
            m_gridControl.RuntimeBehaviorProperty = m_RuntimeBehaviorProperty;
        }

        private void chkAllowRowSelection_CheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// pnlContextMenu holds the checkboxes and is disabled as a group, but the four lists sit
        /// in panel5, so each one is set here. Their EnabledChanged handlers then turn a list back
        /// off when its Tag is false. Worked: turning the context menu back on with checkBox4
        /// unchecked leaves lstHide disabled.
        /// </summary>
        private void chkShowContextMenu_CheckedChanged(object sender, EventArgs e)
        {
            this.pnlContextMenu.Enabled = this.chkShowContextMenu.Checked;
            lstAct.Enabled = this.chkShowContextMenu.Checked;
            lstShelve.Enabled = this.chkShowContextMenu.Checked;
            lstUnshelve.Enabled = this.chkShowContextMenu.Checked;
            lstHide.Enabled = this.chkShowContextMenu.Checked;
        }

        /// <summary>
        /// Runs on every Enabled change of lstAct, including the ones it makes itself. The list
        /// stays enabled only when its Tag holds true (bool.ToString gives "True", lower-cased for
        /// the test) and pnlContextMenu is enabled. Turning it off raises the event once more, and
        /// that second pass already finds it off, so it settles. A null Tag leaves the change as
        /// is.
        /// </summary>
        private void lstAct_EnabledChanged(object sender, EventArgs e)
        {
            if (this.lstAct.Tag == null)
                return;
            if (this.lstAct.Tag.ToString().ToLower() == "true" && this.pnlContextMenu.Enabled)
                this.lstAct.Enabled = true;
            else
                this.lstAct.Enabled = false;
        }

        /// <summary>
        /// Same rule for lstShelve.
        /// </summary>
        private void lstShelve_EnabledChanged(object sender, EventArgs e)
        {
            if (this.lstShelve.Tag == null)
                return;
            if (this.lstShelve.Tag.ToString().ToLower() == "true" && this.pnlContextMenu.Enabled)
                this.lstShelve.Enabled = true;
            else
                this.lstShelve.Enabled = false;
        }
        /// <summary>
        /// Same rule for lstUnshelve.
        /// </summary>
        private void lstUnshelve_EnabledChanged(object sender, EventArgs e)
        {
            if (this.lstUnshelve.Tag == null)
                return;
            if (this.lstUnshelve.Tag.ToString().ToLower() == "true" && this.pnlContextMenu.Enabled)
                this.lstUnshelve.Enabled = true;
            else
                this.lstUnshelve.Enabled = false;
        }
        
        /// <summary>
        /// Same rule for lstHide.
        /// </summary>
        private void lstHide_EnabledChanged(object sender, EventArgs e)
        {
            if (this.lstHide.Tag == null)
                return;
            if (this.lstHide.Tag.ToString().ToLower() == "true" && this.pnlContextMenu.Enabled)
                this.lstHide.Enabled = true;
            else
                this.lstHide.Enabled = false;
        }

        /// <summary>
        /// Keeps at least one item in lstAct checked once data is loaded. If the change leaves none
        /// checked, the item just unchecked is checked again, which raises this handler once more
        /// with a count of 1. pnlContextMenu gets 16 controls in InitializeComponent, so the
        /// Controls.Count test passes after construction.
        /// </summary>
        private void lstAct_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            int count = 0;
            foreach (ListViewItem item in this.lstAct.Items)
            {
                if (item != null && item.Checked)
                    count++;
            }
            if (this.pnlContextMenu.Controls.Count > 0 && count == 0)
            {
                if (m_isLoadedData)
                {
                    e.Item.Checked = true;

                }
            }
        }
       

        /// <summary>
        /// Same rule for lstShelve; the loop stops at the first checked item, since only "none"
        /// matters.
        /// </summary>
        private void lstShelve_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            int count = 0;
            foreach (ListViewItem item in this.lstShelve.Items)
            {
                if (item != null && item.Checked)
                {
                    count++;
                    break;
                }
            }
            if (this.pnlContextMenu.Controls.Count > 0 && count == 0)
            {
                if (m_isLoadedData)
                {
                    e.Item.Checked = true;

                }
            }
        }

        /// <summary>
        /// Same as lstShelve_ItemChecked, for lstUnshelve.
        /// </summary>
        private void lstUnshelve_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            int count = 0;
            foreach (ListViewItem item in this.lstUnshelve.Items)
            {
                if (item != null && item.Checked)
                {
                    count++;
                    break;
                }
            }
            if (this.pnlContextMenu.Controls.Count > 0 && count == 0)
            {
                if (m_isLoadedData)
                {
                    e.Item.Checked = true;

                }
            }
        }

        /// <summary>
        /// Same rule for lstHide, counting every checked item.
        /// </summary>
        private void lstHide_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            int count = 0;
            foreach (ListViewItem item in this.lstHide.Items)
            {
                if (item != null && item.Checked)
                    count++;
            }
            if (this.pnlContextMenu.Controls.Count > 0 && count == 0)
            {
                if (m_isLoadedData)
                {
                    e.Item.Checked = true;

                }
            }
        }

        /// <summary>
        /// grid control contain this control.
        /// </summary>
        public AlarmClient GridControl
        {
            get { return m_gridControl; }
            // Assigning a non-null grid reloads every control from it at once; null is stored
            // without loading.
            set 
            { 
                m_gridControl = value;
                if (value != null) {
                    this.LoadData();
                }
            }
        }

    
        /// <summary>
        /// Edits stay in the controls until Commit calls SaveData, so there is nothing to roll back
        /// here.
        /// </summary>
        public void Cancel()
        {
        }
        /// <summary>
        /// Discards unsaved edits by reloading from the grid.
        /// </summary>
        public void Clear()
        {
            this.LoadData();
        }
        /// <summary>
        /// Performs no checks of its own; run Validate and read HasErrors first, since SaveData
        /// parses the number boxes.
        /// </summary>
        public void Commit()
        {
            this.SaveData();
        }
        public bool HasErrors
        {
            get { return m_haserror; }
        }
        /// <summary>
        /// editorSite is not used; the page loads from the grid already set.
        /// </summary>
        public void Initialize(ICustomConfigurationSite editorSite)
        {
            this.LoadData();
        }
        public void UpdateThemeColors()
        {

        }

        #region Action

        /// <summary>
        /// Clears the error color on all four boxes, then flags only the first failing check, in
        /// this order: seconds, custom message, To priority, From priority, then From greater than
        /// To. A failure sets HasErrors and colors one box; if all pass, HasErrors is cleared.
        /// </summary>
        public void Validate()
        {
            UIUtil.SetControlColor(txtSeconds, false);
            UIUtil.SetControlColor(txtNoRecordsMessage, false);
            UIUtil.SetControlColor(txtToPriority, false);
            UIUtil.SetControlColor(txtFromPriority, false);
            // The || short-circuits, so Int32.Parse runs only when AutoResumeSecond accepted the
            // text. That includes auto-resume being off, when the loaders and
            // chkAutoResumeAfter_CheckedChanged leave "0" in the box.
            if (!AutoResumeSecond(txtSeconds.Text,chkAutoResumeAfter.Checked)
                            || Int32.Parse(txtSeconds.Text) > 9999)
            {
                m_haserror = true;
                UIUtil.SetControlColor(txtSeconds, true);
            }
            else if (!CustomMessage(txtNoRecordsMessage.Text,chkShowCustomNoRecordsMessage.Checked))
            {
                m_haserror = true;
                UIUtil.SetControlColor(txtNoRecordsMessage, true);
            }
            else if (!CheckRequiresACKSignature(txtToPriority.Text, chkRequiresACKSignature.Checked))
            {
                // With the signature off, both priority checks pass. The boxes then hold "1" and
                // "999" from chkRequiresACKSignature_CheckedChanged, or the stored range, which
                // the comparison below parses.
                m_haserror = true;
                UIUtil.SetControlColor(txtToPriority, true);
            }
            else if (!CheckRequiresACKSignature(txtFromPriority.Text, chkRequiresACKSignature.Checked))
            {
                m_haserror = true;
                UIUtil.SetControlColor(txtFromPriority, true);
            }
            else if (Int32.Parse(this.txtFromPriority.Text) > Int32.Parse(this.txtToPriority.Text))
            {
                // Worked: From "500" and To "100" land here and color txtFromPriority, whereas
                // SaveData would store 1 to 999.
                m_haserror = true;
                UIUtil.SetControlColor(txtFromPriority, true);
            }
            else
            {
                m_haserror = false;
            }
        }

        /// <summary>
        /// Returns the entry LoadData stored in UIContext, or a new empty RuntimeBehaviorProperty
        /// if none is there. The callers store the result back, so the first edit creates the
        /// entry.
        /// </summary>
        private RuntimeBehaviorProperty GetTempRuntimeBehaviorProperty()
        {
            RuntimeBehaviorProperty result = null;
            object paramObj = this.m_gridControl.UIContext.GetParameter(ContextKey.TempRuntimeBehaviorsEntity.ToString());
            if (paramObj == null)
            {
                result = new RuntimeBehaviorProperty();
            }
            else 
            { 
                result = paramObj as RuntimeBehaviorProperty;
            }
            return result;
        }

        /// <summary>
        /// Read-modify-write on the shared entry, so the ShowGrid value already in it is kept.
        /// GridControl must be set, since UIContext is read from it. The designer sets
        /// chkShowHeading.Checked before wiring this handler, so InitializeComponent does not call
        /// it.
        /// </summary>
        private void chkShowHeading_CheckedChanged(object sender, EventArgs e)
        {
            RuntimeBehaviorProperty temp = this.GetTempRuntimeBehaviorProperty();
            temp.ShowHeading = this.chkShowHeading.Checked;
            this.GridControl.UIContext.AddParameter(ContextKey.TempRuntimeBehaviorsEntity.ToString(), temp);
        }

        /// <summary>
        /// Same for ShowGrid, keeping the ShowHeading already in the entry.
        /// </summary>
        private void chkShowGrid_CheckedChanged(object sender, EventArgs e)
        {
            RuntimeBehaviorProperty temp = this.GetTempRuntimeBehaviorProperty();
            temp.ShowGrid = this.chkShowGrid.Checked;
            this.GridControl.UIContext.AddParameter(ContextKey.TempRuntimeBehaviorsEntity.ToString(), temp);
        }


        #endregion

        /// <summary>
        /// Wired in the designer; checkBox2 carries the AckOthers tag and controls lstAct.
        /// </summary>
        private void checkBox2_CheckedChanged(object sender, EventArgs e)
        {
            this.AckOtherCheckedChange(this.checkBox2.Checked);
        }

        /// <summary>
        /// checkBox4 carries the HideOthers tag and controls lstHide.
        /// </summary>
        private void checkBox4_CheckedChanged(object sender, EventArgs e)
        {
            this.HideOthersCheckedChanged(this.checkBox4.Checked);
        }

        /// <summary>
        /// checkBox13 carries the ShelveOthers tag and controls lstShelve.
        /// </summary>
        private void checkBox13_CheckedChanged(object sender, EventArgs e)
        {
            this.ShelveOthersCheckedChanged(this.checkBox13.Checked);
        }

        /// <summary>
        /// checkBox17 carries the UnshelveOthers tag and controls lstUnshelve.
        /// </summary>
        private void checkBox17_CheckedChanged(object sender, EventArgs e)
        {
            this.UnshelveOthersCheckedChanged(this.checkBox17.Checked);
        }

        /// <summary>
        /// Turning the option off resets the range to 1 and 999, which pass every priority check in
        /// Validate and the inverted-range test in SaveData.
        /// </summary>
        private void chkRequiresACKSignature_CheckedChanged(object sender, EventArgs e)
        {
            this.txtFromPriority.Enabled = this.chkRequiresACKSignature.Checked;
            this.txtToPriority.Enabled = this.chkRequiresACKSignature.Checked;
            if (!this.chkRequiresACKSignature.Checked)
            {
                this.txtFromPriority.Text = "1";
                this.txtToPriority.Text = "999";
            }
        }
        
    }
}
