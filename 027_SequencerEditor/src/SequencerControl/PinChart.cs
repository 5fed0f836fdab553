/*
 * Shows a sequencer program as two side-by-side grids in a WinForms user control. The step grid
 * has eleven cells per step for name, condition, trigger, timer, write-on-exit and jump data. The
 * output grid has an on-entry and an on-exit cell per alias for each step row. Clicks open context
 * menus, pickers or in-place editors, and validation handlers check or rewrite typed values. The
 * update methods copy edited cells back into the Step held in each row's Tag. Rows stay parallel
 * by index, with selection and top row mirrored, and Initialize must supply the editor and program
 * before any handler runs.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using SequencerEditor;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.IO;

namespace SequencerControl
{
	public class PinChart : System.Windows.Forms.UserControl
	{
		#region Controls

		/// <summary>
		/// Prefix of the embedded manifest resource names for the filmstrip images;
		/// GetLocaleIndependentImage appends a dot and the file name to it.
		/// </summary>
		private const string LocaleIndependentImageResourceName = 
	                          "SequencerEditor.Resources.LocaleIndependentImages";

		/// <summary>
		/// Step grid, built in the constructor rather than in InitializeComponent, with one column
		/// per eCol value in enum order.
		/// </summary>
		private StepListView StepList;
		private System.Windows.Forms.ColumnHeader StepColumnHeader1;
		private System.Windows.Forms.ColumnHeader StepColumnHeader2;
		private System.Windows.Forms.ColumnHeader StepColumnHeader3;
		private System.Windows.Forms.ColumnHeader StepColumnHeader4;
		private System.Windows.Forms.ColumnHeader StepColumnHeader5;
		private System.Windows.Forms.ColumnHeader StepColumnHeader6;
		private System.Windows.Forms.ColumnHeader StepColumnHeader7;
		private System.Windows.Forms.ColumnHeader StepColumnHeader8;
        private System.Windows.Forms.ColumnHeader StepColumnHeader9;
        private System.Windows.Forms.ColumnHeader StepColumnHeader10;
		private System.Windows.Forms.ColumnHeader StepColumnHeader11;
        /// <summary>
        /// Output grid whose rows run parallel to StepList rows by index. Each alias in
        /// m_OutputColumns owns two adjacent columns: the even one holds on-entry values and the
        /// odd one holds on-exit values.
        /// </summary>
        public ListViewH OutputList;
        private System.Windows.Forms.Panel splitter;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Splitter drag state. It is set on mouse-down and cleared on mouse-up; while it is set,
		/// MouseMove moves the splitter by the offset from m_MouseDownXPos.
		/// </summary>
		private bool m_bMouseDown;
		private int m_MouseDownXPos;
		/// <summary>
		/// Set in OutputList_CustomDraw to the X of the top item's bounds, or to 0 when the output
		/// grid has no items.
		/// </summary>
		private int m_OutputListXOrigin;
		public SequencerEditor.SequencerProgram m_SeqPrg;
		public SequencerEditor.SequencerEditor m_SeqEditor;
		private StepNameEditBox stepNameBox;
		private SequencerEditor.TextBoxWithButton m_boxTimerPresets;
		private SequencerEditor.TextBoxWithButton m_aliasSelect;
		public System.Windows.Forms.Panel OutputListHeaderPanel ;
		/// <summary>
		/// One entry per alias in output-grid order. Entry i maps to OutputList columns 2*i and
		/// 2*i+1, which is why every loop over it steps its column index by two.
		/// </summary>
		public OutputColumnCollection m_OutputColumns;
		/// <summary>
		/// Row and column of the cell last clicked or selected, or -1 when there is none. The
		/// context-menu handlers, TimerSelection and the trigger validation read them, so they must
		/// be set before those menus or editors open.
		/// </summary>
		private int m_currentRow = -1;
		private int m_currentColumn = -1;
		public System.Windows.Forms.ImageList ConditionSymbols;
		public System.Windows.Forms.ImageList OpSymbols;
		public System.Windows.Forms.ImageList TimerSymbols;
		private System.Windows.Forms.ComboBox cbTrigger;
        public System.Windows.Forms.ComboBox cbJumpStepName;
		private System.Windows.Forms.ComboBox edtValue;
		private System.Windows.Forms.ContextMenu contextMenuConditionType;
		private System.Windows.Forms.ContextMenu contextMenuStep;
		private System.Windows.Forms.ContextMenu contextMenuWriteOnExit;
		/// <summary>
		/// Sub-item indexes of a StepList row. Add fills the cells in exactly this order, and the
		/// grid code also uses the bare numbers 2 to 10 for the same columns.
		/// </summary>
		public enum eCol  {
			eStepNumber = 0,
			eStepName   = 1,
			eConType = 2,
			eTrigger = 3,
			eTimer = 4,
			eWriteOnExit = 5,
			eJmpConType = 6,
			eJmpTrigger = 7,
			eJmpTimer = 8,
			eJmpWriteOnExit = 9,
			eJmpStepName = 10
			}
		public enum eOpType  {
			eNone =0,
			eAnd  =1,
			eOr   =2,
			eDelay=3
			}
		/// <summary>
		/// Records which kind of cell the shared m_aliasSelect editor is working on, so
		/// AliasSelection and StepList_ValidateTriggerItem know which cell and which step field to
		/// write.
		/// </summary>
		public enum eAliasSelectType  {
			eNone = 0,
			eOutputList = 1,
			eStepTrigger = 2,
			eJumpTrigger = 3
			}
		private eAliasSelectType m_aliasSelectType;
		/// <summary>
		/// StepList row being edited for a trigger; StepList_MouseUp sets it together with
		/// m_aliasSelectType.
		/// </summary>
		private ListViewItem m_aliasSelectItem;

		public System.Drawing.Color	m_SelColumnColor;
		public System.Drawing.Color	m_DeselColumnColor;

		public System.Windows.Forms.ImageList TriggerSymbols;
		public System.Windows.Forms.ImageList WriteOnExitSymbols;
		public System.Windows.Forms.Panel StepListHeaderPanel;

        private System.Windows.Forms.Label StepLabel;

		private System.Windows.Forms.Label JumpLabel;

		private static System.Resources.ResourceManager m_localeDependentImageResourceManager;
		#endregion


        #region Public functions and event handler

        /// <summary>
        /// Loads an embedded image by its composed name and returns null instead of throwing when
        /// no such resource exists.
        /// </summary>
        internal static System.Drawing.Image
        GetLocaleIndependentImage(string resourceName)
        {
            Image image = null;
            Assembly assembly = Assembly.GetExecutingAssembly();
            Stream imageStream = assembly.GetManifestResourceStream(LocaleIndependentImageResourceName + "." + resourceName);
            if (imageStream != null)
            {
                image = new Bitmap(imageStream);
            }
            return image;
        }
        /// <summary>
        /// Builds a 32-bit ImageList by cutting the named strip into tiles of the given size. It
        /// returns null rather than an empty list when the resource is missing, so callers that
        /// index Images need the resource to be present.
        /// </summary>
        internal static ImageList GetLocaleIndependentImageList(int imageWidth, int imageHeight, string resourceName)
        {
            ImageList imageList = new ImageList();
            imageList.ImageSize = new Size(imageWidth, imageHeight);
            Image image = null;
            imageList.ColorDepth = ColorDepth.Depth32Bit;
            image = GetLocaleIndependentImage(resourceName);
            if (image != null)
            {
                imageList.Images.AddStrip(image);
                return imageList;
            }
            return null;
        }
        /// <summary>
        /// InitializeComponent must run first because it creates OutputList, the splitter, the edit
        /// boxes and the header panels used below. The five ImageList fields it creates are then
        /// reassigned to the lists loaded from the embedded strips.
        /// </summary>
        public PinChart()
		{
            System.Diagnostics.Debug.Listeners.Add(
                            new TextWriterTraceListener(Console.Out));
            InitializeComponent();
            ConditionSymbols = GetLocaleIndependentImageList(16, 16, "condition_filmstrip.png");
            OpSymbols = GetLocaleIndependentImageList(16, 16, "operations_filmstrip.png");
            TimerSymbols = GetLocaleIndependentImageList(16, 16, "timer_filmstrip.png");
            TriggerSymbols = GetLocaleIndependentImageList(16, 16, "trigger_filmstrip.png");
            WriteOnExitSymbols = GetLocaleIndependentImageList(16, 16, "write_filmstrip.png");
			
            // New colors 
			m_SelColumnColor   = Color.LightBlue;
			m_DeselColumnColor = Color.LightYellow;

			            //  
            // StepList
            //
            StepList = new StepListView(this);
			this.StepColumnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.StepColumnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.StepColumnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.StepColumnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.StepColumnHeader5 = new System.Windows.Forms.ColumnHeader();
			this.StepColumnHeader6 = new System.Windows.Forms.ColumnHeader();
			this.StepColumnHeader7 = new System.Windows.Forms.ColumnHeader();
			this.StepColumnHeader8 = new System.Windows.Forms.ColumnHeader();
			this.StepColumnHeader9 = new System.Windows.Forms.ColumnHeader();
			this.StepColumnHeader10 = new System.Windows.Forms.ColumnHeader();
			this.StepColumnHeader11 = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// The eleven headers are added in eCol order, so header k labels sub-item k of every
			// row.
			this.StepList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					   this.StepColumnHeader1,
																					   this.StepColumnHeader2,
																					   this.StepColumnHeader3,
																					   this.StepColumnHeader4,
																					   this.StepColumnHeader5,
																					   this.StepColumnHeader6,
																					   this.StepColumnHeader7,
																					   this.StepColumnHeader8,
																					   this.StepColumnHeader9,
																					   this.StepColumnHeader10,
																					   this.StepColumnHeader11});
			this.StepList.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.StepList.FullRowSelect = true;
			this.StepList.GridLines = true;
			this.StepList.HideSelection = false;
			this.StepList.Location = new System.Drawing.Point(0, 16);
			this.StepList.MultiSelect = false;
			this.StepList.Name = "StepList";
			// Height is still the 560 set by InitializeComponent, so the grid starts 544 high
			// below the 16-pixel header strip; after that it follows the control through its Top
			// and Bottom anchors.
			this.StepList.Size = new System.Drawing.Size(392, this.Height - 16);
			this.StepList.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Bottom;
			this.StepList.SmallImageList = this.ConditionSymbols;
			this.StepList.TabIndex = 23;
			this.StepList.View = System.Windows.Forms.View.Details;
			this.StepList.DoubleClick += new System.EventHandler(this.StepList_DoubleClick);
			this.StepList.SelectedIndexChanged += new System.EventHandler(this.StepList_SelectedIndexChanged);
			// A committed cell edit raises SubItemchanged, which copies the row back into its
			// Step. ValidateControlValue runs first and can reject or rewrite the typed value.
			this.StepList.SubItemchanged += new SubItemChangedEventHandler(this.StepList_SubItemChangedEventHandler);
			this.StepList.ValidateControlValue += new ListViewH.ValidateControlValueEvent(this.StepList_ValidateControlValue);
			this.StepList.MoveRow += new ListViewH.MoveRowEvent(this.StepList_MoveRow);
			this.StepList.CustomDraw += new PaintEvent(this.StepList_CustomDraw);
			// Scrolling in either direction ends any open in-place editor, so the editor is not
			// left over a different cell.
			this.StepList.OnHScroll += new HScrollEvent(this.EndStepList_GridEditing);
			this.StepList.OnVScroll += new VScrollEvent(this.EndStepList_GridEditing);
			this.StepList.Resize += new System.EventHandler( this.StepList_Resize );
			// 
			// StepColumnHeader1
			// 
			this.StepColumnHeader1.Text = "Step";
			this.StepColumnHeader1.Width = 36;
			// 
			// StepColumnHeader2
			// 
			this.StepColumnHeader2.Text = "Step Name";
			this.StepColumnHeader2.Width = 64;
			// 
			// StepColumnHeader3
			// 
			this.StepColumnHeader3.Text = "Condition";
			this.StepColumnHeader3.Width = 67;
			// 
			// StepColumnHeader4
			// 
			this.StepColumnHeader4.Text = "Trigger";
			this.StepColumnHeader4.Width = 68;
			// 
			// StepColumnHeader5
			// 
			this.StepColumnHeader5.Text = "Timer Preset";
			this.StepColumnHeader5.Width = 100;
			// 
			// StepColumnHeader6
			// 
			this.StepColumnHeader6.Text = "Write OnExit";
			this.StepColumnHeader6.Width = 40;
			// 
			// StepColumnHeader7
			// 
			this.StepColumnHeader7.Text = "Condition";
			this.StepColumnHeader7.Width = 73;
			// 
			// StepColumnHeader8
			// 
			this.StepColumnHeader8.Text = "Trigger";
			this.StepColumnHeader8.Width = 84;
			// 
			// StepColumnHeader9
			// 
			this.StepColumnHeader9.Text = "Timer Preset";
			this.StepColumnHeader9.Width = 100;
			// 
			// StepColumnHeader10
			// 
			this.StepColumnHeader10.Text = "Write OnExit";
			this.StepColumnHeader10.Width = 40;
			// 
			// StepColumnHeader11
			// 
			this.StepColumnHeader11.Text = "Jump To";
			this.StepColumnHeader11.Width = 100;
			this.Controls.Add(this.StepList);
			// 
			// OutputList
			// 
			this.m_OutputListXOrigin = 0;
		    this.OutputList.MouseUp += new MouseEventHandler(OutputList_MouseUp);
			this.OutputList.MouseDown += new MouseEventHandler(OutputList_MouseDown);
			// Typed output-cell values go through OutputList_ValidateControlValue before the grid
			// stores them.
			this.OutputList.ValidateControlValue += new ListViewH.ValidateControlValueEvent(this.OutputList_ValidateControlValue);
			this.StepList.MouseUp += new MouseEventHandler(StepList_MouseUp);
			this.StepList.MouseDown += new MouseEventHandler(StepList_MouseDown);

			// 
			// OutputList Columns
			// 
			m_OutputColumns = new OutputColumnCollection();

			// These can be browsed from the step list, and placed here
			m_boxTimerPresets = new SequencerEditor.TextBoxWithButton();
			m_boxTimerPresets.Visible = false;
			// The browse button on the timer box opens TimerSelection, and the button on the alias
			// box opens AliasSelection. Both boxes stay hidden until the mouse-up handlers hand
			// them to StartEditing.
			m_boxTimerPresets.Browse += new SequencerEditor.BrowseEvent(this.TimerSelection);
			this.Controls.Add(m_boxTimerPresets);
			m_aliasSelect = new SequencerEditor.TextBoxWithButton();
			m_aliasSelect.Visible = false;
			m_aliasSelect.Browse += new SequencerEditor.BrowseEvent(this.AliasSelection);
			this.Controls.Add(m_aliasSelect);

			// Lays out the splitter and OutputList against the current StepList width without
			// changing that width. With the 392-wide StepList in the 680-wide control, this puts
			// the splitter at x=392 and OutputList at 398, 282 wide.
			MoveSplitter(0);
			m_bMouseDown = false;
			this.splitter.MouseMove += new MouseEventHandler(this.splitter_MouseMove);
			this.splitter.MouseDown += new MouseEventHandler(this.splitter_MouseDown);
			this.splitter.MouseUp += new MouseEventHandler(this.splitter_MouseUp);
	
			//
			//  Context Menus
			//


			//  Condition type context menu
			// ----------------------------
			//


			SequencerEditor.ConditionMenuItem AlwaysTrue_MenuItem       = new SequencerEditor.ConditionMenuItem("111",true,false);
			// The order in which these items are added to the condition menu below fixes the
			// indexes 2 to 6 that later receive the operation submenus.
			SequencerEditor.ConditionMenuItem AlwaysFalse_MenuItem      = new SequencerEditor.ConditionMenuItem("000",true,false);
			SequencerEditor.ConditionMenuItem WhileTrue_MenuItem        = new SequencerEditor.ConditionMenuItem("T",true,false);
			SequencerEditor.ConditionMenuItem WhileFalse_MenuItem       = new SequencerEditor.ConditionMenuItem("F",true,false);
			SequencerEditor.ConditionMenuItem OnTrue_MenuItem           = new SequencerEditor.ConditionMenuItem("t",true,false);
			SequencerEditor.ConditionMenuItem OnFalse_MenuItem          = new SequencerEditor.ConditionMenuItem("f",true,false);
			SequencerEditor.ConditionMenuItem DataChange_MenuItem       = new SequencerEditor.ConditionMenuItem("c",true,false);
			SequencerEditor.ConditionMenuItem SimpleTimer_MenuItem      = new SequencerEditor.ConditionMenuItem("--S",true,false);
			SequencerEditor.ConditionMenuItem MinuteTimer_MenuItem      = new SequencerEditor.ConditionMenuItem("--m",true,false);
			SequencerEditor.ConditionMenuItem HourTimer_MenuItem        = new SequencerEditor.ConditionMenuItem("--h",true,false);
			SequencerEditor.ConditionMenuItem DayTimer_MenuItem         = new SequencerEditor.ConditionMenuItem("--d",true,false);
			SequencerEditor.ConditionMenuItem WeekTimer_MenuItem        = new SequencerEditor.ConditionMenuItem("--W",true,false);
			SequencerEditor.ConditionMenuItem MonthTimer_MenuItem       = new SequencerEditor.ConditionMenuItem("--M",true,false);

			// Icons are copied out of the filmstrip ImageLists by tile index. These lookups throw
			// if a strip is missing or holds fewer tiles than the highest index used, which is 8
			// in TimerSymbols.
			System.Drawing.Bitmap alwaystruebmp        = new System.Drawing.Bitmap(this.ConditionSymbols.Images[0]);
			System.Drawing.Bitmap alwaysfalsebmp       = new System.Drawing.Bitmap(this.ConditionSymbols.Images[1]);
			System.Drawing.Bitmap whiletruebmp         = new System.Drawing.Bitmap(this.TriggerSymbols.Images[1]);
			System.Drawing.Bitmap whilefalsebmp        = new System.Drawing.Bitmap(this.TriggerSymbols.Images[2]);
			System.Drawing.Bitmap ontruebmp            = new System.Drawing.Bitmap(this.TriggerSymbols.Images[3]);
			System.Drawing.Bitmap onfalsebmp           = new System.Drawing.Bitmap(this.TriggerSymbols.Images[4]);
			System.Drawing.Bitmap datachangebmp        = new System.Drawing.Bitmap(this.TriggerSymbols.Images[5]);
			System.Drawing.Bitmap simpletimerbmp       = new System.Drawing.Bitmap(this.TimerSymbols.Images[1]);
			System.Drawing.Bitmap minutetimerbmp       = new System.Drawing.Bitmap(this.TimerSymbols.Images[8]);
			System.Drawing.Bitmap hourtimerbmp         = new System.Drawing.Bitmap(this.TimerSymbols.Images[7]);
			System.Drawing.Bitmap daytimerbmp          = new System.Drawing.Bitmap(this.TimerSymbols.Images[6]);
			System.Drawing.Bitmap weektimerbmp         = new System.Drawing.Bitmap(this.TimerSymbols.Images[5]);
			System.Drawing.Bitmap monthtimerbmp        = new System.Drawing.Bitmap(this.TimerSymbols.Images[4]);

			AlwaysTrue_MenuItem.Bitmap          = alwaystruebmp;
			AlwaysFalse_MenuItem.Bitmap         = alwaysfalsebmp;
			WhileTrue_MenuItem.Bitmap           = whiletruebmp;
			WhileFalse_MenuItem.Bitmap          = whilefalsebmp;
			OnTrue_MenuItem.Bitmap              = ontruebmp;
			OnFalse_MenuItem.Bitmap             = onfalsebmp;
			DataChange_MenuItem.Bitmap          = datachangebmp;
			SimpleTimer_MenuItem.Bitmap         = simpletimerbmp;
			MinuteTimer_MenuItem.Bitmap         = minutetimerbmp;
			HourTimer_MenuItem.Bitmap           = hourtimerbmp;
			DayTimer_MenuItem.Bitmap            = daytimerbmp;
			WeekTimer_MenuItem.Bitmap           = weektimerbmp;
			MonthTimer_MenuItem.Bitmap          = monthtimerbmp;


			AlwaysTrue_MenuItem.Text            = "Always True";
			AlwaysFalse_MenuItem.Text           = "Always False";
			WhileTrue_MenuItem.Text             = "While True";
			WhileFalse_MenuItem.Text            = "While False";
			OnTrue_MenuItem.Text                = "On True";
			OnFalse_MenuItem.Text               = "On False";
			DataChange_MenuItem.Text            = "Data Change";
			SimpleTimer_MenuItem.Text           = "Simple timer";
			MinuteTimer_MenuItem.Text           = "Minute cyclic timer";
			HourTimer_MenuItem.Text             = "Hour cyclic timer";
			DayTimer_MenuItem.Text              = "Day cyclic timer";
			WeekTimer_MenuItem.Text             = "Week cyclic timer";
			MonthTimer_MenuItem.Text            = "Month cyclic timer";

			// Only the always-true, always-false and timer items get a Click handler. The While,
			// On and Data Change items act as parents for the operation submenus added further
			// down.
			AlwaysTrue_MenuItem.Click           += new System.EventHandler(ConditionType_Click);
			AlwaysFalse_MenuItem.Click          += new System.EventHandler(ConditionType_Click);
			SimpleTimer_MenuItem.Click          += new System.EventHandler(ConditionType_Click);
			MinuteTimer_MenuItem.Click          += new System.EventHandler(ConditionType_Click);
			HourTimer_MenuItem.Click            += new System.EventHandler(ConditionType_Click);
			DayTimer_MenuItem.Click             += new System.EventHandler(ConditionType_Click);
			WeekTimer_MenuItem.Click            += new System.EventHandler(ConditionType_Click);
			MonthTimer_MenuItem.Click           += new System.EventHandler(ConditionType_Click);
			this.contextMenuConditionType        = new System.Windows.Forms.ContextMenu();
			this.contextMenuConditionType.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] 
																		  { AlwaysTrue_MenuItem      ,
																			AlwaysFalse_MenuItem     ,
																			WhileTrue_MenuItem       ,
																			WhileFalse_MenuItem      ,
																			OnTrue_MenuItem          ,
																			OnFalse_MenuItem         ,
																			DataChange_MenuItem      ,
																			SimpleTimer_MenuItem     ,
																			MinuteTimer_MenuItem     ,
																			HourTimer_MenuItem       ,
																			DayTimer_MenuItem        ,
																			WeekTimer_MenuItem       ,
																			MonthTimer_MenuItem});
			


			//  Operations context menu
			// ------------------------
			//
			//
			SequencerEditor.ConditionMenuItem OpsOnly_MenuItem    = new SequencerEditor.ConditionMenuItem("--",       false,false);
			// Operation submenu items. Ops_MenuItem and andOps_MenuItem both show And but receive
			// different child lists below.
			SequencerEditor.ConditionMenuItem Ops_MenuItem        = new SequencerEditor.ConditionMenuItem("A",  false,false);
			SequencerEditor.ConditionMenuItem andOps_MenuItem     = new SequencerEditor.ConditionMenuItem("A", false,false);
			SequencerEditor.ConditionMenuItem orOps_MenuItem      = new SequencerEditor.ConditionMenuItem("O", false,false);
			SequencerEditor.ConditionMenuItem delayOps_MenuItem   = new SequencerEditor.ConditionMenuItem("D",   false,false);

			
			System.Drawing.Bitmap opsonlybmp         = new System.Drawing.Bitmap(this.OpSymbols.Images[0]);
			System.Drawing.Bitmap opsbmp             = new System.Drawing.Bitmap(this.OpSymbols.Images[1]);
			System.Drawing.Bitmap orbmp              = new System.Drawing.Bitmap(this.OpSymbols.Images[2]);
			System.Drawing.Bitmap delaybmp           = new System.Drawing.Bitmap(this.OpSymbols.Images[3]);

			OpsOnly_MenuItem.Bitmap         = opsonlybmp;
			Ops_MenuItem.Bitmap             = opsbmp;
			andOps_MenuItem.Bitmap          = opsbmp;
			orOps_MenuItem.Bitmap           = orbmp;
			delayOps_MenuItem.Bitmap        = delaybmp;

			OpsOnly_MenuItem.Text           = "Only     .";
			Ops_MenuItem.Text               = "And";
			andOps_MenuItem.Text            = "And";
			orOps_MenuItem.Text             = "Or";
			delayOps_MenuItem.Text          = "Delay";

			// Of the operation items, only the Only entry is clickable itself; And, Or and Delay
			// open the timer submenus that follow.
			OpsOnly_MenuItem.Click          += new System.EventHandler(ConditionType_Click);

			SequencerEditor.ConditionMenuItem SimpleTimerOps_MenuItem      = new SequencerEditor.ConditionMenuItem("S",false,false);
			SequencerEditor.ConditionMenuItem RetentiveTimerOps_MenuItem   = new SequencerEditor.ConditionMenuItem("R",false,true);
			SequencerEditor.ConditionMenuItem NRetentiveTimerOps_MenuItem  = new SequencerEditor.ConditionMenuItem("N",false,true);
			SequencerEditor.ConditionMenuItem MinuteTimerOps_MenuItem      = new SequencerEditor.ConditionMenuItem("m",false,false);
			SequencerEditor.ConditionMenuItem HourTimerOps_MenuItem        = new SequencerEditor.ConditionMenuItem("h",false,false);
			SequencerEditor.ConditionMenuItem DayTimerOps_MenuItem         = new SequencerEditor.ConditionMenuItem("d",false,false);
			SequencerEditor.ConditionMenuItem WeekTimerOps_MenuItem        = new SequencerEditor.ConditionMenuItem("W",false,false);
			SequencerEditor.ConditionMenuItem MonthTimerOps_MenuItem       = new SequencerEditor.ConditionMenuItem("M",false,false);

			System.Drawing.Bitmap simpletimeropsbmp      = new System.Drawing.Bitmap(this.TimerSymbols.Images[1]);
			System.Drawing.Bitmap rettimeropsbmp         = new System.Drawing.Bitmap(this.TimerSymbols.Images[2]);
			System.Drawing.Bitmap nonrettimeropsbmp      = new System.Drawing.Bitmap(this.TimerSymbols.Images[3]);
			System.Drawing.Bitmap minutetimeropsbmp      = new System.Drawing.Bitmap(this.TimerSymbols.Images[8]);
			System.Drawing.Bitmap hourtimeropsbmp        = new System.Drawing.Bitmap(this.TimerSymbols.Images[7]);
			System.Drawing.Bitmap daytimeropsbmp         = new System.Drawing.Bitmap(this.TimerSymbols.Images[6]);
			System.Drawing.Bitmap weektimeropsbmp        = new System.Drawing.Bitmap(this.TimerSymbols.Images[5]);
			System.Drawing.Bitmap monthtimeropsbmp       = new System.Drawing.Bitmap(this.TimerSymbols.Images[4]);


			SimpleTimerOps_MenuItem.Bitmap          = simpletimeropsbmp;
			RetentiveTimerOps_MenuItem.Bitmap       = rettimeropsbmp;
			NRetentiveTimerOps_MenuItem.Bitmap      = nonrettimeropsbmp;
			MinuteTimerOps_MenuItem.Bitmap          = minutetimeropsbmp;
			HourTimerOps_MenuItem.Bitmap            = hourtimeropsbmp;
			DayTimerOps_MenuItem.Bitmap             = daytimeropsbmp;
			WeekTimerOps_MenuItem.Bitmap            = weektimeropsbmp;
			MonthTimerOps_MenuItem.Bitmap           = monthtimeropsbmp;

			SimpleTimerOps_MenuItem.Text            = "Simple timer";
			RetentiveTimerOps_MenuItem.Text         = "Retentive timer";
			NRetentiveTimerOps_MenuItem.Text        = "NonRetentive timer";
			MinuteTimerOps_MenuItem.Text            = "Minute cyclic timer";
			HourTimerOps_MenuItem.Text              = "Hour cyclic timer";
			DayTimerOps_MenuItem.Text               = "Day cyclic timer";
			WeekTimerOps_MenuItem.Text              = "Week cyclic timer";
			MonthTimerOps_MenuItem.Text             = "Month cyclic timer";
			
			// Register Event Handlers
			SimpleTimerOps_MenuItem.Click           += new System.EventHandler(ConditionType_Click);
			RetentiveTimerOps_MenuItem.Click        += new System.EventHandler(ConditionType_Click);
			RetentiveTimerOps_MenuItem.Click        += new System.EventHandler(ConditionType_Click);
			NRetentiveTimerOps_MenuItem.Click       += new System.EventHandler(ConditionType_Click);
			MinuteTimerOps_MenuItem.Click           += new System.EventHandler(ConditionType_Click);
			HourTimerOps_MenuItem.Click             += new System.EventHandler(ConditionType_Click);
			DayTimerOps_MenuItem.Click              += new System.EventHandler(ConditionType_Click);
			WeekTimerOps_MenuItem.Click             += new System.EventHandler(ConditionType_Click);
			MonthTimerOps_MenuItem.Click            += new System.EventHandler(ConditionType_Click);

            // And under While True and While False offers the simple timer and every cyclic timer,
            // while andOps_MenuItem offers only the simple timer. Or offers the simple and cyclic
            // timers, and Delay offers the simple, retentive and non-retentive ones.
            Ops_MenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] 
																		  {SimpleTimerOps_MenuItem      ,
																			MinuteTimerOps_MenuItem     ,
																			HourTimerOps_MenuItem       ,
																			DayTimerOps_MenuItem        ,
																			WeekTimerOps_MenuItem       ,
																			MonthTimerOps_MenuItem});

			andOps_MenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] 
																		  {SimpleTimerOps_MenuItem.Clone(this,true) });

			orOps_MenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] 
																		  {SimpleTimerOps_MenuItem.Clone(this,true),
																			MinuteTimerOps_MenuItem.Clone(this,true),
																			HourTimerOps_MenuItem.Clone(this,true),
																			DayTimerOps_MenuItem.Clone(this,true),
																			WeekTimerOps_MenuItem.Clone(this,true),
																			MonthTimerOps_MenuItem.Clone(this,true)});

			delayOps_MenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] 
																		  {SimpleTimerOps_MenuItem.Clone(this,true),
																			RetentiveTimerOps_MenuItem,
																			NRetentiveTimerOps_MenuItem});

			// Add the items to the context menu
			this.contextMenuConditionType.MenuItems[2].MenuItems.AddRange(new System.Windows.Forms.MenuItem[] 
																		  { OpsOnly_MenuItem      ,
																			    Ops_MenuItem     ,
																					orOps_MenuItem       ,
																					delayOps_MenuItem     });


			// Index 2 (While True) took the original items just above. Indexes 3 to 6 take clones,
			// and On True, On False and Data Change get the And item limited to the simple timer.
			this.contextMenuConditionType.MenuItems[3].MenuItems.AddRange(new System.Windows.Forms.MenuItem[] 
																		  { OpsOnly_MenuItem.Clone(this,true),
																			    Ops_MenuItem.Clone(this,true),
																					orOps_MenuItem.Clone(this,true),
																					delayOps_MenuItem.Clone(this,true)});

			this.contextMenuConditionType.MenuItems[4].MenuItems.AddRange(new System.Windows.Forms.MenuItem[] 
																		  { OpsOnly_MenuItem.Clone(this,true),
																			    andOps_MenuItem.Clone(this,true),
																					orOps_MenuItem.Clone(this,true),
																					delayOps_MenuItem.Clone(this,false)});

			this.contextMenuConditionType.MenuItems[5].MenuItems.AddRange(new System.Windows.Forms.MenuItem[] 
																		  { OpsOnly_MenuItem.Clone(this,true),
																			    andOps_MenuItem.Clone(this,true),
																					orOps_MenuItem.Clone(this,true),
																					delayOps_MenuItem.Clone(this,false) });

			this.contextMenuConditionType.MenuItems[6].MenuItems.AddRange(new System.Windows.Forms.MenuItem[] 
																		  { OpsOnly_MenuItem.Clone(this,true),
																			    andOps_MenuItem.Clone(this,true),
																					orOps_MenuItem.Clone(this,true),
																					delayOps_MenuItem.Clone(this,false) });


			//  Write Conditions type context menu
			//

			SequencerEditor.ConditionMenuItem WriteOnExit_MenuItem          = new SequencerEditor.ConditionMenuItem("!",true,false);
			SequencerEditor.ConditionMenuItem DontWriteOnExit_MenuItem      = new SequencerEditor.ConditionMenuItem("|",true,false);


			System.Drawing.Bitmap writeonexitbmp  = new System.Drawing.Bitmap(this.WriteOnExitSymbols.Images[0]);
			System.Drawing.Bitmap dontwriteonexitbmp    = new System.Drawing.Bitmap(this.WriteOnExitSymbols.Images[1]);

			WriteOnExit_MenuItem.Bitmap          = writeonexitbmp;
			DontWriteOnExit_MenuItem.Bitmap         = dontwriteonexitbmp;

			
			WriteOnExit_MenuItem.Text            = "Write on exit";
			DontWriteOnExit_MenuItem.Text           = "Don't write on exit";



			WriteOnExit_MenuItem.Click           += new System.EventHandler(WriteOnExitType_Click);
			DontWriteOnExit_MenuItem.Click       += new System.EventHandler(WriteOnExitType_Click);
		
			this.contextMenuWriteOnExit        = new System.Windows.Forms.ContextMenu();
			this.contextMenuWriteOnExit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] 
																		  { WriteOnExit_MenuItem      ,
																			DontWriteOnExit_MenuItem     });
			

			//  Step context menu
			// ------------------
			//
			System.Windows.Forms.MenuItem InsertStep_MenuItem      = new System.Windows.Forms.MenuItem("Insert Step");
			System.Windows.Forms.MenuItem AppendStep_MenuItem      = new System.Windows.Forms.MenuItem("Append Step");
			System.Windows.Forms.MenuItem DeleteStep_MenuItem      = new System.Windows.Forms.MenuItem("Delete Step");
			System.Windows.Forms.MenuItem EditOutputs_MenuItem     = new System.Windows.Forms.MenuItem("Edit Outputs");

			InsertStep_MenuItem.Click            += new System.EventHandler(this.InsertStep_Click);
			AppendStep_MenuItem.Click            += new System.EventHandler(this.AppendStep_Click);
			DeleteStep_MenuItem.Click            += new System.EventHandler(this.DeleteStep_Click);
			EditOutputs_MenuItem.Click           += new System.EventHandler(this.EditOutputs_Click);
			
			this.contextMenuStep                 = new System.Windows.Forms.ContextMenu();
			this.contextMenuStep.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] 
			{ 
				InsertStep_MenuItem, AppendStep_MenuItem, DeleteStep_MenuItem, EditOutputs_MenuItem
			});
			

			//  End create context menus
			//
			//

            this.ResumeLayout(false);
		}
		/// <summary>
		/// Moves the row at sourceIndex to targetIndex by shifting the rows in between one place
		/// toward the source, then writing the saved cells and Step into the target. Column 0 is
		/// never copied, so step numbers stay with their positions. Example: source 1, target 3:
		/// row 1 takes row 2, row 2 takes row 3, then row 3 gets the old row 1. Equal indexes skip
		/// the loop and write the row back unchanged.
		/// </summary>
		public void Reorder(int sourceIndex, int targetIndex)
		{
		    System.Windows.Forms.ListViewItem svi = StepList.Items[sourceIndex];
            SequencerEditor.Step step = (StepList.Items[sourceIndex].Tag as SequencerEditor.Step);
			ArrayList sourceList = new ArrayList();
            for (int i = 0; i < StepList.Items[sourceIndex].SubItems.Count; ++i)
            {
                sourceList.Add(StepList.Items[sourceIndex].SubItems[i].Text);
            }
			int inc,loopStart,loopEnd;
			// determine indicies for loop, and increment
			if (sourceIndex < targetIndex)
			{
				inc = 1;
				loopStart = sourceIndex;
				loopEnd = targetIndex;
			}
			else
			{
				inc = -1;
				loopStart = sourceIndex;
				loopEnd = targetIndex;
			}
			//loop through indicies
			for (int i = loopStart; i != loopEnd; i += inc)
			{
				for (int j = 1; j < StepList.Items[i+inc].SubItems.Count; ++j)
				{
					StepList.Items[i].SubItems[j].Text = StepList.Items[i+inc].SubItems[j].Text;
				}
                StepList.Items[i].Tag = StepList.Items[i + inc].Tag;
			}
			//then set all sublist indicies to source selected values
			for (int j = 1; j < sourceList.Count; ++j)
			{
				StepList.Items[targetIndex].SubItems[j].Text = sourceList[j].ToString();
			}
            StepList.Items[targetIndex].Tag = step;
		}

		/// <summary>
		/// Stores the editor and program that nearly every handler dereferences; no grid content is
		/// loaded here.
		/// </summary>
		public void Initialize(SequencerEditor.SequencerEditor SeqEditor, 
			                   SequencerEditor.SequencerProgram SeqPrg )
		{
			m_SeqEditor =SeqEditor;
			m_SeqPrg = SeqPrg;
		}
		/// <summary>
		/// Refreshes the trigger and value combo boxes from the program's in/outs. It then renames
		/// the alias column at inx if one exists, or creates one when inx equals the column count.
		/// A negative inx does nothing.
		/// </summary>
		public void AddOrUpdateAliasNameAt(int inx, string name)
		{
			if(inx<0)return;

			this.SuspendLayout();
			m_SeqPrg.m_InOuts.UpdateComboBox(cbTrigger);
			m_SeqPrg.m_InOuts.UpdateComboBox(edtValue);

			while(inx > m_OutputColumns.Count)	// this should never happen...
			{ 
				OutputColumn tmpcol = new OutputColumn(m_OutputColumns.Count,"",this); 
			}

			// Both return paths call ResumeLayout to balance the SuspendLayout above.
			if(inx < m_OutputColumns.Count)
			{
				m_OutputColumns.SetNameAt(inx,name);	// If changed, update in this output list.
				this.ResumeLayout();
				return;
			}


			OutputColumn col = new OutputColumn(inx,name,this);
			this.ResumeLayout();


		}
		/// <summary>
		/// Replaces every case-insensitive match of oldName with newName. It does this first in all
		/// output cells, then in the program's steps (engine code and output values), and last in
		/// the trigger and jump-trigger cells of the step grid.
		/// </summary>
		public void	RenameAlias(string oldName, string newName)
		{
			// These are plain counts, and the loop visits every cell of every row, covering both
			// the entry and the exit column of each alias.
			int numRows	= int.Parse(OutputList.Items.Count.ToString());
			int numCols = int.Parse(OutputList.Columns.Count.ToString());

			// First rename all the cells in the chart output list
			for(int row=0; row< numRows; row++)
				for(int col = 0; col<numCols; col++)
					if(string.Compare(oldName,OutputList.Items[row].SubItems[col].Text,true)==0)
						OutputList.Items[row].SubItems[col].Text = newName;

			// Now rename this alias in the current program (in stepslist and hence engine code)
			m_SeqPrg.m_Steps.RenameInOuts(oldName,newName);	// renames inouts in engine code

			// update all step list widgets
			m_SeqPrg.m_Steps.UpdateOutputValues(oldName, newName);
            // renaming triggers is not part of the step list but needs updating
            numRows = StepList.Items.Count;
            int triggerCol = Convert.ToInt32(eCol.eTrigger);
            int jumptriggerCol = Convert.ToInt32(eCol.eJmpTrigger);
            for (int row = 0; row < numRows; row++)
            {
                if (string.Compare(oldName, StepList.Items[row].SubItems[triggerCol].Text, true) == 0)
                    StepList.Items[row].SubItems[triggerCol].Text = newName;
                if (string.Compare(oldName, StepList.Items[row].SubItems[jumptriggerCol].Text, true) == 0)
                    StepList.Items[row].SubItems[jumptriggerCol].Text = newName;
            }

		}
		/// <summary>
		/// Adds a column at the end and lists the name in both combo boxes without checking for an
		/// existing entry, unlike AddOrUpdateAliasNameInComboBox.
		/// </summary>
		public void	AppendAliasName(string name)
		{
			OutputColumn col = new OutputColumn(m_OutputColumns.Count,name,this);
			cbTrigger.Items.Add(name);
			edtValue.Items.Add(name);
		
		}
		/// <summary>
		/// Matches case-insensitively and overwrites an existing entry in place, so it takes the
		/// new casing. The method returns straight after the write so the loop does not go on over
		/// the changed collection; with no match, the name is appended.
		/// </summary>
		void AddOrUpdateAliasNameInComboBox(string name, System.Windows.Forms.ComboBox cb)
		{
			foreach(string s in cb.Items)
			{
				if(s.ToUpper() == name.ToUpper())
				{
					cb.Items[cb.Items.IndexOf(s)] = name;
					return;
				}
			}
			cb.Items.Add(name);
		}
		/// <summary>
		/// Finds the alias by exact, case-sensitive name while counting its first grid column in
		/// steps of two. It then removes its header control, both grid columns, both cells in every
		/// row, and the alias entry at colinx/2. An unknown name does nothing.
		/// </summary>
		public void RemoveOutputColumn(string name)
		{
			bool  bSelected =false;
			OutputColumn col=null;
			int colinx = 0;
			foreach(OutputColumn ocol in m_OutputColumns)
			{
				if(ocol.Name==name) {col=ocol;bSelected = ocol.IsSelected(); break;}
				colinx+=2;
			}
			if(col == null)return;

			OutputListHeaderPanel.Controls.Remove(col.m_outname);

			// The second RemoveAt uses the same index because the first removal shifts the exit
			// column into it. Removing the last columns also drops all rows.
			OutputList.Columns.RemoveAt(colinx);
			OutputList.Columns.RemoveAt(colinx);
			if(OutputList.Columns.Count ==0) {OutputList.Items.Clear();}
			else
			{
				foreach (ListViewItem item in OutputList.Items)
				{
					item.SubItems.RemoveAt(colinx);
					item.SubItems.RemoveAt(colinx);
				}
				
			}
			m_OutputColumns.RemoveAt(colinx/2);
	
			// When the removed column was selected, the selection passes to the column now at its
			// index, or to the previous one if it was last. Example: removing the third of three
			// (colinx 4) leaves two columns, so index 1 is selected.
			if(bSelected)
			{
				if(m_OutputColumns.Count>0)
				{
					if(m_OutputColumns.Count > colinx/2) m_OutputColumns.SetSelectAt(colinx/2);
					else                                 m_OutputColumns.SetSelectAt((colinx/2)-1);
					m_SeqEditor.EnableDeleteOutputBtn(true);
				}
				else m_SeqEditor.EnableDeleteOutputBtn(false);
			}
			if(cbTrigger.FindStringExact(name)>=0)cbTrigger.Items.Remove(name);
			if(edtValue.FindStringExact(name)>=0)edtValue.Items.Remove(name);
	
		}
		#endregion

		#region List Control event handlers
		/// <summary>
		/// Dispatches a click on the step grid. A right-click opens the step menu for the clicked
		/// row; a left-click opens the editor, menu or picker that belongs to the clicked column.
		/// Each branch that opens something marks the program dirty first.
		/// </summary>
		private void StepList_MouseUp(object sender, MouseEventArgs e)
		{
			// While the program is locked, only a right-click gets through. It opens the step menu
			// with Insert, Append and Delete disabled and Edit Outputs left enabled; once unlocked
			// they are enabled again. These positions follow the order the items are added in the
			// constructor.
			if(m_SeqEditor.IsStepPrgLocked())
			{
				if(e.Button == MouseButtons.Right)
				{
					this.contextMenuStep.MenuItems[0].Enabled = false;
					this.contextMenuStep.MenuItems[1].Enabled = false;
					this.contextMenuStep.MenuItems[2].Enabled = false;
				}
				else return;
			}
			else
			{
				this.contextMenuStep.MenuItems[0].Enabled = true;
				this.contextMenuStep.MenuItems[1].Enabled = true;
				this.contextMenuStep.MenuItems[2].Enabled = true;
			}

			// Cleared on every click so a stale name is never used. Only the step-name branch
			// records the name before editing, and StepList_SubItemChangedEventHandler later
			// passes it on as the old name.
			StepList.m_oldstepname = "";
			// m_curSubInx and m_curItem were captured by CaptureItemAt in StepList_MouseDown.
			int inx    = StepList.m_curSubInx;
			ListViewItem item = StepList.m_curItem;
			if(item != null)
			{
				if(e.Button == MouseButtons.Right) // context menus
				{
					// Row and column are stored before the menu opens because the Insert handler
					// reads m_currentRow.
					m_currentColumn = inx;
					m_currentRow    = item.Index;

					// displays the context menu 
					System.Drawing.Point menuPos = new System.Drawing.Point(e.X,e.Y);
					contextMenuStep.Show(StepList,menuPos);
					return;
				}
				if(item.Index < 0 || item.Index >= StepList.Items.Count) return;

				if(inx < StepList.Columns.Count)
				{
					StepList.GetBounds(item.Index, inx);
					System.Drawing.Point p;

					switch(inx)
					{
						case (int)PinChart.eCol.eStepName:// step name
							m_SeqEditor.SeqMarkDirty();
							stepNameBox.inx = item.Index;
							StepList.m_oldstepname = item.SubItems[1].Text;
							StepList.StartEditing(stepNameBox, item, inx, 0);
							break;
					
						case (int)PinChart.eCol.eConType:// condition type
							m_SeqEditor.SeqMarkDirty();
							p = new System.Drawing.Point(e.X,e.Y);
							contextMenuConditionType.Show(StepList,p);
							break;

						case (int)PinChart.eCol.eWriteOnExit:// write on exit
							m_SeqEditor.SeqMarkDirty();
							p = new System.Drawing.Point(e.X,e.Y);
							Step s = (Step)item.Tag;
							contextMenuWriteOnExit.Show(StepList,p);
							break;

						case (int)PinChart.eCol.eJmpConType:// Jump condition type
							m_SeqEditor.SeqMarkDirty();
							p = new System.Drawing.Point(e.X,e.Y);
							contextMenuConditionType.Show(StepList,p);
							break;

						case (int)PinChart.eCol.eJmpWriteOnExit:// Jump write on exit
							m_SeqEditor.SeqMarkDirty();
							p = new System.Drawing.Point(e.X,e.Y);
							s = (Step)item.Tag;
							contextMenuWriteOnExit.Show(StepList,p);
							break;


						// Trigger and timer cells open an editor only when the condition code
						// allows one. The program must accept the code's first character as a
						// trigger code, or its third character as a timer code.
						case (int)PinChart.eCol.eTrigger: // Trigger for step
							if(StepList.Items.Count > item.Index)
							{
								Step s2 = (Step)item.Tag;
								if(ConditionContainsTrigger(s2.m_stepcondition))
								{
									m_SeqEditor.SeqMarkDirty();
									m_aliasSelectType = eAliasSelectType.eStepTrigger;
									m_aliasSelectItem = item;
									StepList.StartEditing(m_aliasSelect, item, inx, 0);
								}
							}
							break;

						case (int)PinChart.eCol.eTimer: // Timer Presets for step
							if(StepList.Items.Count > item.Index)
							{
								Step s1 = (Step)item.Tag;
								if(ConditionContainsTimer(s1.m_stepcondition))
								{
									m_SeqEditor.SeqMarkDirty();
									StepList.StartEditing(m_boxTimerPresets, item, inx, 0);
								}
							}
							break;

						case (int)PinChart.eCol.eJmpTimer: // Timer Presets for jump
							if(StepList.Items.Count > item.Index)
							{
								Step s3 = (Step)item.Tag;
								if(ConditionContainsTimer(s3.m_jumpcondition))
								{
									m_SeqEditor.SeqMarkDirty();
									StepList.StartEditing(m_boxTimerPresets, item, inx, 0);
								}
							}
							break;
						case (int)PinChart.eCol.eJmpTrigger: // Trigger for step
							if(StepList.Items.Count > item.Index)
							{
								Step s4 = (Step)item.Tag;
								if(ConditionContainsTrigger(s4.m_jumpcondition))
								{
									m_SeqEditor.SeqMarkDirty();
									m_aliasSelectItem = item;
									m_aliasSelectType = eAliasSelectType.eJumpTrigger;
									StepList.StartEditing(m_aliasSelect, item, inx, 0);
								}

							}
							break;

						// The jump target can be edited only when the jump condition does not
						// start with 000, the code given to the Always False menu item.
						case (int)PinChart.eCol.eJmpStepName:// Step to jump to
							if(StepList.Items.Count > item.Index)
							{
								Step s5 = (Step)item.Tag;
								if(s5.m_jumpcondition.Substring(0,3)!="000")
								{
									m_SeqEditor.SeqMarkDirty();
									StepList.StartEditing(cbJumpStepName, item, inx, 0);
								
								}
							}
							break;
						case (int)PinChart.eCol.eStepNumber: break;
					}
			
						// Recorded for every left-clicked column, so the condition and
						// write-on-exit menus and TimerSelection act on the clicked cell.
						m_currentColumn = inx;
						m_currentRow    = item.Index;
				}
			}
		}
		/// <summary>
		/// Captures the cell under the pointer first so MouseUp can act on it, then commits any
		/// open editor.
		/// </summary>
		private void StepList_MouseDown(object sender, MouseEventArgs e)
		{
			StepList.CaptureItemAt(e.X,e.Y);
			StepList.EndEditing(true);
		}
		public void StepList_EndEditing()
		{
			this.StepList.EndEditing(true);
		}

		/// <summary>
		/// When the program is unlocked, any release over the output grid opens the alias box on
		/// the captured cell. eOutputList tells AliasSelection to write the result back into that
		/// output cell.
		/// </summary>
		private void OutputList_MouseUp(object sender, MouseEventArgs e)
		{

			if(m_SeqEditor.IsStepPrgLocked())return;

			m_aliasSelectType = eAliasSelectType.eOutputList;
			OutputList.StartEditing(m_aliasSelect, OutputList.m_curItem, OutputList.m_curSubInx, 0);
		}
		private void OutputList_MouseDown(object sender, MouseEventArgs e)
		{
			OutputList.EndEditing(true);
			OutputList.CaptureItemAt(e.X,e.Y);
		}
		/// <summary>
		/// e.X is relative to the splitter panel, which moves on every step, so e.X minus the press
		/// point is the increment since the last move.
		/// </summary>
		private void splitter_MouseMove(object sender, MouseEventArgs e)
		{
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.VSplit;
			if(m_bMouseDown)
			{
				MoveSplitter(e.X - m_MouseDownXPos);
			}

		}

		private void splitter_MouseDown(object sender, MouseEventArgs e)
		{
			m_bMouseDown= true;
			m_MouseDownXPos = e.X;
		}
		private void splitter_MouseUp(object sender, MouseEventArgs e)
		{
			m_bMouseDown  = false;
		}
		/// <summary>
		/// Widens StepList by xMove only when the result stays above 0 and below the control width
		/// minus 4. It then puts the splitter at the new right edge and OutputList after it,
		/// filling the rest of the width. Example: StepList 392 wide in a 680-wide control with
		/// xMove 8 becomes 400; the splitter sits at 400 and OutputList starts at 406, 274 wide.
		/// </summary>
		public void MoveSplitter(int xMove)
		{
			if(StepList.Width + xMove > 0 && StepList.Width + xMove < this.Width-4)
			{
				StepList.Width += xMove;

				Point p = new Point(StepList.Width, StepList.Location.Y);
				this.splitter.Location = p;
				p.X = this.splitter.Location.X + this.splitter.Width;
				this.OutputList.Location = p;
				// bHide is read before the width is recomputed. If OutputList had been squeezed
				// below 5 pixels, a real move redraws its header panel.
				bool bHide = (this.OutputList.Width < 5)?true:false;
				this.OutputList.Width = this.Width-this.OutputList.Location.X;
				if(xMove!=0)
				{
					if(bHide)DrawOutputHeaderPanel();
				}

			}

		}

		//
		//  actions on the grid
		//
		public void Add(SequencerEditor.Step s)
		{
		    // Builds a row with one cell per eCol column in order: the program's step number
		    // first, then cells filled from the step's own getters. The Step goes into Tag, which
		    // every handler casts back to read or update the step.
		    ListViewItem row = new ListViewItem(m_SeqPrg.GetStepNumber(s).ToString());
			row.SubItems.Add(s.m_name);
			row.SubItems.Add(s.GetStepConditionCode());
			row.SubItems.Add(s.GetStepTrigger());
			row.SubItems.Add(s.GetStepTimer());
			row.SubItems.Add(s.GetStepWriteOnExitCode());

			row.SubItems.Add(s.GetJumpConditionCode());
			row.SubItems.Add(s.GetJumpTrigger());
			row.SubItems.Add(s.GetJumpTimer());
			row.SubItems.Add(s.GetJumpWriteOnExitCode());
			row.SubItems.Add(s.m_jumpstepname);
		
            row.Tag = s;

			StepList.Items.Add(row);

			m_SeqEditor.UpdateAllStepNameComboBoxes("",s.m_name);


			// SyncStepOutputs adds the parallel output row and fills its cells from the step's
			// on-entry and on-exit outputs.
			SyncStepOutputs(s);
			return;
	
		}
		/// <summary>
		/// Finds the row by Step reference and removes it together with the output row at the same
		/// index. The break right after is required because the foreach would otherwise continue
		/// over a collection that just changed.
		/// </summary>
		public void Remove(SequencerEditor.Step s)
		{
 			foreach(ListViewItem li in StepList.Items)
			{
			    if(s == (Step)li.Tag) 
			    {
			        int index = StepList.Items.IndexOf(li);
			        if(index >= 0)
				    {
				       StepList.Items.RemoveAt(index);
				       if(index<OutputList.Items.Count)OutputList.Items.RemoveAt(index);
				       break;		// delete this
				    }
			   }
			}	
		}
		/// <summary>
		/// Asks about each selected row (MultiSelect is off, so at most one) and removes confirmed
		/// steps from the program. It then renumbers every remaining row from the program's order
		/// and selects the row now at the deleted index, or the new last row. Example: deleting
		/// index 4 of five selects index 3; deleting index 2 selects the row that moved up into
		/// index 2.
		/// </summary>
		public void DeleteSelectedStep()
		{
	
			int delinx=-1;
			foreach (ListViewItem item in StepList.SelectedItems)
			{
				if(MessageBox.Show("Are you sure you want to delete '"+((SequencerEditor.Step)item.Tag).m_name+"'?","ArchestrA IDE", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation)==DialogResult.Yes)// QARE 180205
				{
					delinx = item.Index;
					m_SeqPrg.Remove((SequencerEditor.Step)item.Tag);
				}
			}
			// Validate is disabled only once both the steps and the in/outs are gone.
			if(StepList.Items.Count==0 &&m_SeqPrg.m_InOuts.GetCount()==0) m_SeqEditor.EnableValidateButton(false);
			if(StepList.Items.Count>0)
			{
				// renumber all the rows
				foreach (ListViewItem item in StepList.Items)
				{
				    Step s = (Step)item.Tag;
				    item.Text = m_SeqPrg.GetStepNumber(s).ToString();
				}
				if(delinx>=StepList.Items.Count)
				{
					// we just deleted the last one
					StepList.Items[StepList.Items.Count-1].Selected = true;
				}
				else if(delinx>=0)
				{
					// we just deleted one in the middle, so select on here
					StepList.Items[delinx].Selected = true;
				}
				StepList.Refresh();
			}
			m_SeqEditor.SeqMarkDirty();
		}
		/// <summary>
		/// Regenerates the alias references and output cells for every row; SyncStepOutputs calls
		/// it when a single-step sync reports that the grid shape changed.
		/// </summary>
		public void UpdateAllStepInOuts()
		{
			foreach (ListViewItem item in StepList.Items)
			{
				UpdateStepInOuts((Step)item.Tag);
			}
		
		}
		/// <summary>
		/// Exact, case-sensitive replacement of the jump target name in cell 10 (eJmpStepName) of
		/// every row.
		/// </summary>
		public void UpdateAllJumpStepNames(string oldjumpsstepname, string newjumpstepname)
		{
			foreach (ListViewItem item in StepList.Items)
			{
				if(item.SubItems[10].Text == oldjumpsstepname)
					item.SubItems[10].Text = newjumpstepname;
			}
		
		}

         public void UpdateAllInOutComboBoxes()
         {
             m_SeqPrg.m_InOuts.UpdateComboBox(cbTrigger);
             m_SeqPrg.m_InOuts.UpdateComboBox(edtValue);
         }
		/// <summary>
		/// Resynchs a step with the rest of the chart by regenerating the list of aliases and output value pairs
		/// </summary>
		/// <param name="s">The step to syncronize might be created new or have any number of outstanding changes</param>
		public void SyncStepOutputs(Step s)
		{
			if(!UpdateStepInOuts(s))            // regenerates list of aliases used by step s, and 
			{                                   // if array sizes have changed it does 
												// a complete index consistancy refresh
				UpdateAllStepInOuts();			// otherwise it does nothing
			}
		}
		/// <summary>
		/// Rebuilds the step's list of referenced in/outs and then its output row. It returns false
		/// when rows or cells had to be added or removed, which tells SyncStepOutputs to resync
		/// every step.
		/// </summary>
		public bool UpdateStepInOuts(Step s)
		{
			s.GenerateAllReferencedInOuts();
			return SyncStepToAliases(s);         // makes the table indicies correct for this step
		}
		public void SyncAllStepsToAliases()
		{
			foreach (ListViewItem item in StepList.Items)
			{
				SyncStepToAliases((Step)item.Tag);
			}
		}
		/// <summary>
		/// Returns true at once when there are no alias columns and the step has no outputs or
		/// triggers. Otherwise it appends empty output rows until OutputList matches StepList and
		/// pads the step's own row to the column count. It then blanks that row and refills it from
		/// the step's outputs. Returns false when the row set or the row width changed.
		/// </summary>
		public bool SyncStepToAliases(Step s)
		{
			bool ret = true;
			if (OutputList.Columns.Count==0 && s.m_OnEntryOuts.Count==0 && s.m_OnExitOuts.Count==0 && 
				s.GetStepTrigger().Length==0 && s.GetJumpTrigger().Length==0) 
				return true;

			//
			// Ensure the output list is consistant with the step list
			//
			int lastInx = OutputList.Items.Count;
			if(lastInx != StepList.Items.Count)
			{
				for(int i=lastInx;i<StepList.Items.Count;i++)
				{
				    // ListViewItem("") already holds one cell, so Columns.Count-1 more are added
				    // to match the column count.
				    ListViewItem newrow = new ListViewItem("");
					OutputList.Items.Add(newrow);	
					for(int j=1;j<OutputList.Columns.Count;j++)
					{
						newrow.SubItems.Add("");
					}

				}
				if(lastInx > StepList.Items.Count)
				{
					ret = false;
				}
			}
			//
			// Ensure each row is consistent with the # of columns (# of aliases)
			//
			int numCols = OutputList.Columns.Count;
		    // Step numbers are 1-based, so step 1 uses output row 0. The row must exist, which the
		    // loop above ensures for every StepList row.
		    ListViewItem row	= OutputList.Items[m_SeqPrg.GetStepNumber(s)-1];
			int	numItems= row.SubItems.Count;
			if(numItems < numCols)
			{
				for(int col = numItems; col< numCols; col++)
				{
					row.SubItems.Add("");
				}
				ret = false;
			}
			else if(numItems > numCols)
			{
				for(int col = numCols-1; col>=numItems; col--)
				{
					row.SubItems.Remove(row.SubItems[col]);
				}
				ret = false;
			}

			// While the editor flags a brand-new attribute, the row is only resized here and its
			// values are left as they are.
			if(m_SeqEditor.m_bAddingBrandNewAttr)
			{
				// Dont muck with the rows as they are going to change.
				return ret;
			}

			//
			//  Now propagate the outputs in this step
			//
			foreach(ListViewItem.ListViewSubItem item in row.SubItems)
			{
				// Every cell is cleared first so outputs removed from the step do not linger in
				// the grid.
				item.Text = "";
			}


			foreach(SequencerEditor.OutVal oval in s.m_OnEntryOuts)
			{
				int	colinx = 0;
				foreach(OutputColumn col in m_OutputColumns)
				{
					// Matching is case-insensitive. Example: with aliases A, B, C, an on-entry
					// value for b lands in cell 2 (B's entry column), and an on-exit value for C
					// lands in cell 5.
					if(col.Name.ToUpper() == oval.m_name.ToUpper())
					{
						row.SubItems[colinx].Text = oval.m_value;
					}
					colinx += 2;
				}
			}
			foreach(SequencerEditor.OutVal oval in s.m_OnExitOuts)
			{
				int	colinx = 0;
				foreach(OutputColumn col in m_OutputColumns)
				{
					if(col.Name.ToUpper() == oval.m_name.ToUpper())
					{
						row.SubItems[colinx+1].Text = oval.m_value;
					}
					colinx += 2;
				}
			}

			return ret;

		}
		#endregion

		#region Step Methods common to toolbar or grid usage
		private void StepList_DoubleClick(object sender, System.EventArgs e)
		{
		}
		/// <summary>
		/// Creates a step with the default step condition 111!00:00:00:00| and jump condition
		/// 000|00:00:00:00|, laid out as GetConditionFromGrid builds them. It then rebuilds the
		/// grid from the program's steps, marks the program dirty and resyncs all in/outs. The
		/// first argument is inx+1 as text, so a row of -1 gives "0".
		/// </summary>
		private void InsertStepAt(int inx)
		{
			m_SeqPrg.CreateStep((inx+1).ToString(),"","111!00:00:00:00|","000|00:00:00:00|","", false);
			m_SeqPrg.m_Steps.UpdateStepList(m_SeqEditor);
			m_SeqEditor.SeqMarkDirty();
			m_SeqEditor.SyncAllStepInOuts();
		
		}
		/// <summary>
		/// Opens the edit dialog for the first selected row only, because the loop always breaks
		/// after one item. On OK, cell 1 is read as the old name for the combo boxes before
		/// s.UpdateStepList refreshes the row.
		/// </summary>
		private void EditStep()
		{
			System.Windows.Forms.ListView.SelectedListViewItemCollection items = StepList.SelectedItems;
			foreach(ListViewItem item in items)
			{
				SequencerEditor.Step s = (SequencerEditor.Step)item.Tag;
				if(s!=null)
				{
					EditStepForm dlg = new EditStepForm(s,m_SeqPrg);
					if(dlg.ShowDialog(this) == DialogResult.OK)
					{
						m_SeqEditor.UpdateAllStepNameComboBoxes(item.SubItems[1].Text, s.m_name);// QARE 180205
						s.UpdateStepList(item);
						SyncStepOutputs(s);
						m_SeqEditor.SeqMarkDirty();
					}
				}
				break;
			}
		}
		/// <summary>
		/// Opens the name editor on the row whose Tag is s, first scrolling horizontally when the
		/// name cell starts left of the visible area. stepNameBox.inx and m_oldstepname are set for
		/// the later uniqueness check and rename.
		/// </summary>
		public void EditStepName(Step s)
		{
			for(int i =0;i<StepList.Items.Count;i++)
			{
                ListViewItem item = StepList.Items[i];
				if((Step)item.Tag == s) 
				{
					stepNameBox.inx = item.Index;
					StepList.m_oldstepname = item.SubItems[1].Text;
					Rectangle rect = StepList.GetSubItemBounds(item, 1);
					if(rect.X<0) StepList.Scroll(rect.X,0);
					item.Selected = true;
					StepList.StartEditing(stepNameBox, item, 1, 0);
					return;
				}
			}
		}
		#endregion


		#region Step Name ComboBox
		/// <summary>
		/// Mirrors a step-grid selection onto the same output row and scrolls it into view.
		/// Selected is set only when it is not already true, so this handler and
		/// OutputList_SelectedIndexChanged do not keep re-raising each other. Any exception is
		/// swallowed.
		/// </summary>
		private void StepList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
            try
            {
                if (StepList.SelectedIndices.Count > 0)
                {
                    m_SeqEditor.EnableDeleteStepBtn(true);
                    if (OutputList.Items.Count > 0)
                    {
                        if (OutputList.Items.Count > StepList.SelectedIndices[0]
                            && !OutputList.Items[StepList.SelectedIndices[0]].Selected)
                        {
                            OutputList.Items[StepList.SelectedIndices[0]].Selected = true;
                        }
                        OutputList.EnsureVisible(StepList.SelectedIndices[0]);
                    }
                }
                else
                {
                    OutputList.SelectedItems.Clear();
                    m_SeqEditor.EnableDeleteStepBtn(false);
                }
			 }
            catch(Exception exc)
            {
			    // Something happened when (possibly) unselecting all of the items. Just ignore it;
            }
        }
		/// <summary>
		/// After a committed step-grid edit, the whole row is copied into its Step. A change in the
		/// name column also replaces the old name, saved before editing, in every step-name combo
		/// box and every jump target.
		/// </summary>
		private void StepList_SubItemChangedEventHandler(object sender, SubItemChangedEventArgs e) 
		{
            try
            {
                UpdateStepInRowFromChart(e.Row);
                if (e.Column == 1)
                {
                    m_SeqEditor.UpdateAllStepNameComboBoxes(StepList.m_oldstepname,
                     StepList.Items[e.Row].SubItems[1].Text);
                    m_SeqPrg.UpdateAllJumpStepNames(StepList.m_oldstepname,
                     StepList.Items[e.Row].SubItems[1].Text);
                }
			} 
            catch(Exception exc)
            { 
			   // Sometimes the exception is pending. We are still trying to find out why,
			   // but for now we'll let the Chart cell disappear. No need to crash.
		   } 
		} 
		/// <summary>
		/// After an output-cell edit, copies the row's entry and exit outputs into its Step and
		/// recounts alias references across all steps.
		/// </summary>
		private void OutputList_SubItemChangedEventHandler(object sender, SubItemChangedEventArgs e) 
		{
            try
            {
                UpdateStepOutputsInRowFromChart(e.Row);
                m_SeqPrg.UpdateAllOutputStepReferenceCounts();
			}    
			catch(Exception exc) 
			{
			   // Sometimes the exception is pending. We are still trying to find out why,
			   // but for now we'll let the Chart cell disappear. No need to crash.
  		    }
		}


		#endregion Step Name ComboBox

		#region Output List
		/// <summary>
		/// Reverse of StepList_SelectedIndexChanged. It also records the selected row as
		/// m_currentRow, or -1 when nothing is selected.
		/// </summary>
		private void OutputList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
            if (OutputList.SelectedIndices.Count > 0)
            {
                if (StepList.Items.Count > OutputList.SelectedIndices[0]
                    && !StepList.Items[OutputList.SelectedIndices[0]].Selected)
                {
                    StepList.Items[OutputList.SelectedIndices[0]].Selected = true;
                }
                m_currentRow = OutputList.SelectedIndices[0];
            }
            else
            {
                StepList.SelectedItems.Clear();
                m_currentRow = -1;
            }
        }
		#endregion Output List

		/// <summary>
		/// Validates the value of the table column for the current step
		/// </summary>
		/// <returns>false if validation failed</returns>
		#region Control validation
		private bool OutputList_ValidateControlValue(ref string strValue)
		{


			if(strValue.Length>0)
			{
				// A Quoted string value? Or Boolean value?
				if(strValue.Length>=2)
				{
					if(strValue[0] == '"' && strValue[strValue.Length-1] =='"')return true;
					if(string.Compare(strValue,"true",true) == 0)return true;
					if(string.Compare(strValue,"false",true) == 0)return true;
				}
                // is a numeric value?
                bool valIsNum = true;
                string strNum = strValue.Trim();
                try
                {
                    System.Convert.ToDouble(strNum);
                }
                catch (OverflowException)
                {
                    valIsNum = false;
                }
                catch (FormatException)
                {
                    valIsNum = false;
                }
                catch (ArgumentException)
                {
                    valIsNum = false;
                }
                catch (Exception)
                {
                    valIsNum = false;
                }

                if (valIsNum)
                {
                    strValue = strNum;	// put it back into the string passed in 
                    return true;
                }
			
                // Must be an idenifier, then...
				string errString="";
				// An invalid identifier is rejected with the localized error; returning false
				// stops the grid from storing the typed value itself.
				if(!m_SeqEditor.ValidateName(strValue,ref errString))
				{
                    MessageBox.Show(String.Format(System.Convert.ToString(m_SeqEditor.GetLocalizedText("OutputAliasNameError", "ArchestrA:Sequencer1.aadct")), strValue, errString),
							        System.Convert.ToString(m_SeqEditor.GetLocalizedText("AAIDE", "ArchestrA:Sequencer1.aadct")),
							        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return false;
				}

                // Oh Oh - existing name, non-existing name, newly renamed, newly created????
                string curName = OutputList.m_curItem.SubItems[OutputList.m_curSubInx].Text;
				// For an existing alias there are three cases against the cell's current text:
				// identical, different by more than case, or the same apart from case. The first
				// does nothing; the other two write the cell themselves. All three return false.
				if(m_SeqPrg.m_InOuts.ContainsKey(strValue))
				{

					if(string.Compare(strValue,curName)==0)
					{
						// do nothing - user has entered an existing aliase into the same field.
						return false;                          
					}
					else if (string.Compare(strValue,curName,true)!=0)
					{
						// First we will check if the entered value is a case insensitive variation
						// of an existing aliasname...ie the user wants to change to this aliasname.
						// But we are typing faster than the locals...so we need to ensure we
						// get the default case as per the already existing aliasname.
						string casename = strValue;
						// Looks up the stored spelling so the cell shows the alias in its
						// canonical casing; if no in/out matches, the typed text is kept.
						for(int i=0;i<m_SeqPrg.m_InOuts.GetCount();i++)
						{
							if(string.Compare(strValue,m_SeqPrg.m_InOuts[i].m_name,true)==0)
							{
								casename = m_SeqPrg.m_InOuts[i].m_name;
								break;
							}
						}
                        OutputList.m_curItem.SubItems[OutputList.m_curSubInx].Text = casename;

						// OK. So we have existing alias, new name to give it in the output list.
                        UpdateStepOutputsInRowFromChart(OutputList.m_curItem.Index);
						m_SeqPrg.m_InOuts.UpdateEditor(m_SeqEditor);
						m_SeqPrg.UpdateAllOutputStepReferenceCounts();
						return false;
					}
					else if(string.Compare(strValue,curName,true)==0)
					{
						// A current name that is not an alias is blanked before the dialog, so the
						// dialog gets an empty old name.
						if(curName.Length>0 && !m_SeqPrg.m_InOuts.ContainsKey(curName)) curName="";
						// AliasChange...what do we do? Create a new one, and rename the current one, or Rename!
						// Call the handy dialog AliasRenameCreateDlg
						AliasRenameCreateDlg renameDlg = new AliasRenameCreateDlg(strValue,curName,ref m_SeqEditor);

						// Cancel restores the old text. Rename renames the in/out in the program
						// and, only if that succeeds, cascades through RenameAlias. Any other
						// result also restores the old text.
						if(renameDlg.ShowDialog() == DialogResult.Cancel)
						{
							OutputList.m_curItem.SubItems[OutputList.m_curSubInx].Text = curName;
						}
						else if(renameDlg.ReturnCode == AliasRenameCreateDlgReturnCode.Rename)
						{
							
							// rename command...cascade rename to script code sink and source, and
							// on column heading
							if(m_SeqPrg.RenameInOut(curName,strValue))
							{
								RenameAlias(curName,strValue);
							}
						}
                        else OutputList.m_curItem.SubItems[OutputList.m_curSubInx].Text = curName;
						
						UpdateStepOutputsInRowFromChart(OutputList.m_curItem.Index);
						m_SeqPrg.m_InOuts.UpdateEditor(m_SeqEditor);
						m_SeqPrg.UpdateAllOutputStepReferenceCounts();
						return false;                   // don't let table control handle it!!!!
					} 
				}
				
				// so we have a new output column name.
				if(m_SeqPrg.m_PrgAliasConfigLockedInParent)
				{
					// When the program's alias configuration is flagged locked in the parent, the
					// new name is refused with a localized message.
					string m1 = System.Convert.ToString(m_SeqEditor.GetLocalizedText("CannotCreateRenameAlias_Locked","ArchestrA:Sequencer1.aadct"));
					string capt = System.Convert.ToString(m_SeqEditor.GetLocalizedText("AAIDE","ArchestrA:Sequencer1.aadct"));
					MessageBox.Show(m1, capt, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return false;
				}


				if(curName.Length>0 && !m_SeqPrg.m_InOuts.ContainsKey(curName)) curName="";
				// For a new name, the dialog decides. Rename turns the cell's current alias into
				// the typed name, and Create makes an in/out with a generated name and renames it
				// to the typed one. Cancel returns false; the other paths return true, so the grid
				// stores the typed text.
				AliasRenameCreateDlg dlg = new AliasRenameCreateDlg(strValue,curName,ref m_SeqEditor);
				if(dlg.ShowDialog() == DialogResult.Cancel) 
				{
					return false;
				}
				else if(dlg.ReturnCode == AliasRenameCreateDlgReturnCode.Rename)
				{
					string oldName = OutputList.m_curItem.SubItems[OutputList.m_curSubInx].Text;
					if(m_SeqPrg.RenameInOut(oldName,strValue))
					{
						RenameAlias(oldName,strValue);
					}

				}
				else if(dlg.ReturnCode == AliasRenameCreateDlgReturnCode.Create)
				{
					//Create a new one
					string aliasName = m_SeqPrg.CreateNewIO("Alias");
					m_SeqPrg.RenameInOut(aliasName,strValue);

				}

				UpdateStepOutputsInRowFromChart(OutputList.m_curItem.Index);
				m_SeqPrg.m_InOuts.UpdateEditor(m_SeqEditor);
				m_SeqPrg.UpdateAllOutputStepReferenceCounts();
			}
			return true;
		}
		/// <summary>
		/// Trigger-cell counterpart of the output validation, with curName taken from the trigger
		/// or jump-trigger cell of m_aliasSelectItem. An existing alias equal to curName is a
		/// no-op. One differing by more than case is set, in its stored casing, on the matching
		/// step. A case-only variant of curName, or a name that is not yet an alias, goes on to the
		/// lock check and the rename/create dialog.
		/// </summary>
		private bool StepList_ValidateTriggerItem(ref string strValue)
		{
			if(strValue.Length>0)
			{
				// Else must be an identifier...
				string errString="";
				if(!m_SeqEditor.ValidateName(strValue,ref errString))
				{
					MessageBox.Show(String.Format(System.Convert.ToString(m_SeqEditor.GetLocalizedText("OutputAliasNameError", "ArchestrA:Sequencer1.aadct")), strValue, errString),
						            System.Convert.ToString(m_SeqEditor.GetLocalizedText("AAIDE", "ArchestrA:Sequencer1.aadct")),
					      	        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return false;
				}


				string curName="";
				if(m_aliasSelectType == eAliasSelectType.eStepTrigger)
					curName =  m_aliasSelectItem.SubItems[Convert.ToInt32(eCol.eTrigger)].Text;
				else if(m_aliasSelectType == eAliasSelectType.eJumpTrigger)
					curName =  m_aliasSelectItem.SubItems[Convert.ToInt32(eCol.eJmpTrigger)].Text;


				if(m_SeqPrg.m_InOuts.ContainsKey(strValue))
				{
					// First we will check if the entered value is a case insensitive variation
					// of an existing aliasname...ie the user wants to change to this aliasname.
					// But we are typing faster than the compiler...so we need to ensure we
					// get the default case as per the already existing aliasname.
					if(string.Compare(strValue,curName)==0)
					{
						m_SeqPrg.UpdateAllOutputStepReferenceCounts();
						return false;                          
					}
					else if (string.Compare(strValue,curName,true)!=0)
					{
						string casename = strValue;
						for(int i=0;i<m_SeqPrg.m_InOuts.GetCount();i++)
						{
							if(string.Compare(strValue,m_SeqPrg.m_InOuts[i].m_name,true)==0)
							{
								casename = m_SeqPrg.m_InOuts[i].m_name;
								break;
							}
						}
						// This would be cheap, and a run-time error if not for the following.
						string stepname = StepList.Items[m_currentRow].SubItems[Convert.ToInt32(eCol.eStepName)].Text;
						foreach(SequencerEditor.Step s in m_SeqPrg.m_Steps)
						{
							if(string.Compare(s.m_name,stepname,true)==0)
							{
								if(m_aliasSelectType == eAliasSelectType.eStepTrigger)
								{
									s.SetStepTrigger(casename);
									m_aliasSelectItem.SubItems[Convert.ToInt32(eCol.eTrigger)].Text = casename;
									m_SeqPrg.UpdateAllOutputStepReferenceCounts();
									return false;
								}
								else if(m_aliasSelectType == eAliasSelectType.eJumpTrigger)
								{
									s.SetJumpTrigger(casename);
									m_aliasSelectItem.SubItems[Convert.ToInt32(eCol.eJmpTrigger)].Text = casename;
									m_SeqPrg.UpdateAllOutputStepReferenceCounts();
									return false;
								}
							}
						}
						m_SeqPrg.UpdateAllOutputStepReferenceCounts();
						return true;
					}
				}
				if(m_SeqPrg.m_PrgAliasConfigLockedInParent)
				{
					string m1 = System.Convert.ToString(m_SeqEditor.GetLocalizedText("CannotCreateRenameAlias_Locked","ArchestrA:Sequencer1.aadct"));
					string capt = System.Convert.ToString(m_SeqEditor.GetLocalizedText("AAIDE","ArchestrA:Sequencer1.aadct"));
					MessageBox.Show(m1, capt, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return false;
				}


				// The dialog's Rename uses curName as the old name; Create adds a fresh in/out and
				// gives it the typed name.
				if(curName.Length>0 && !m_SeqPrg.m_InOuts.ContainsKey(curName)) curName="";
				AliasRenameCreateDlg dlg = new AliasRenameCreateDlg(strValue,curName,ref m_SeqEditor);
				if(dlg.ShowDialog() == DialogResult.Cancel) 
				{
					return false;
				}
				else if(dlg.ReturnCode == AliasRenameCreateDlgReturnCode.Rename)
				{
					if(m_SeqPrg.RenameInOut(curName,strValue))
					{
						RenameAlias(curName,strValue);
					}
				}
				else if(dlg.ReturnCode == AliasRenameCreateDlgReturnCode.Create)
				{
					//Create a new one
					string aliasName = m_SeqPrg.CreateNewIO("Alias");
					m_SeqPrg.RenameInOut(aliasName,strValue);

				}
				// The trigger stored on the step is taken from the alias box's text, not from
				// strValue. The step is again found by case-insensitive name from row
				// m_currentRow.
				string stepname2 = StepList.Items[m_currentRow].SubItems[Convert.ToInt32(eCol.eStepName)].Text;
				foreach(SequencerEditor.Step s2 in m_SeqPrg.m_Steps)
				{
					if(string.Compare(s2.m_name,stepname2,true)==0)
					{
						if(m_aliasSelectType == eAliasSelectType.eJumpTrigger)
						{
							s2.SetJumpTrigger(m_aliasSelect.Text);
							break;
						}
						else if(m_aliasSelectType == eAliasSelectType.eStepTrigger)
						{
							s2.SetStepTrigger(m_aliasSelect.Text);
							break;
						}
						break;
					}
				}

				m_SeqPrg.m_InOuts.UpdateEditor(m_SeqEditor);
				m_SeqPrg.UpdateAllOutputStepReferenceCounts();
			}
			return true;
		}
		/// <summary>
		/// Validates the value of the table column for the current step
		/// </summary>
		/// <returns>false if validation failed</returns>
		private bool StepList_ValidateControlValue(ref string strValue)
		{
			// Dispatches on the column being edited. Columns without a case here (condition,
			// write-on-exit and the step number) are accepted.
			bool ret = true;
			if(StepList.m_editSubItem == Convert.ToInt32(eCol.eStepName))	// Step name change
			{
				string errString="error message";
				// The name must pass the editor's identifier rules and be unique among rows
				// ignoring case; the row being edited is excluded through stepNameBox.inx.
				if(!m_SeqEditor.ValidateName(stepNameBox.Text,ref errString))
				{
					MessageBox.Show("Invalid step name: '"+stepNameBox.Text+"'\n"+errString,"Step validation",MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					ret =  false;
				}
				else
				{
					ret = IsStepNameUnique(stepNameBox.Text, stepNameBox.inx);
					if(!ret)
					{
						string m1 = String.Format(System.Convert.ToString(m_SeqEditor.GetLocalizedText("StepNameMustBeUnique","ArchestrA:Sequencer1.aadct")),stepNameBox.Text);
						MessageBox.Show(m1, "Step Validation", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					}
				}
			}
			else if(StepList.m_editSubItem == Convert.ToInt32(eCol.eTimer))  // step timer
			{
				// The timer type is the third character of the row's condition code (cell 2).
				// TimerStruct checks the value against that type, and strValue is replaced by its
				// formatted form even when the check fails.
				TimerStruct ts = new TimerStruct(strValue, StepList.m_editItem.SubItems[2].Text[2]);
				ret = ts.Valid;
				strValue = ts.GetTimeStr();
				if(!ret)
				{
					MessageBox.Show("Invalid step timer value","Step validation",MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
			else if(StepList.m_editSubItem == Convert.ToInt32(eCol.eJmpTimer))  // Jump timer
			{
				// Same check for the jump timer, using the third character of the jump condition
				// (cell 6) as the type.
				TimerStruct ts = new TimerStruct(strValue, StepList.m_editItem.SubItems[6].Text[2]);
				ret = ts.Valid;
				strValue = ts.GetTimeStr();
				if(!ret)
				{
					MessageBox.Show("Invalid jump timer value","Step validation",MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
			else if(StepList.m_editSubItem == Convert.ToInt32(eCol.eTrigger))
			{
				ret = StepList_ValidateTriggerItem(ref strValue);
			}
			else if(StepList.m_editSubItem == Convert.ToInt32(eCol.eJmpTrigger))
			{
				ret = StepList_ValidateTriggerItem(ref strValue);
			}
			else if(StepList.m_editSubItem == Convert.ToInt32(eCol.eJmpStepName))
			{
				string errString="error message";
				// An empty jump target is accepted even though it fails the name rules.
				if(!m_SeqEditor.ValidateName(strValue,ref errString))
				{
					if(strValue.Length==0) ret = true;
					else
					{
						MessageBox.Show("Invalid jump to step name: '"+strValue+"'\n"+errString,"Step validation",MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						ret = false;
					}
				}
			}
			return ret;
		}
		/// <summary>
		/// Ignored while the program is locked; otherwise the program moves the step, and the
		/// destination row is selected and scrolled into view.
		/// </summary>
		private void StepList_MoveRow(int inxto, int inxfrom)
		{
			if(!m_SeqEditor.IsStepPrgLocked())
			{
				m_SeqPrg.MoveStep(inxto,inxfrom, this.m_SeqEditor);
				StepList.Items[inxto].Selected = true;
				StepList.EnsureVisible(inxto);
				m_SeqEditor.SeqMarkDirty();
			}
		}
		/// <summary>
		/// Splits up to four colon-separated fields, right-aligned into days, hours, minutes and
		/// seconds. It then normalises the total seconds and pads each part to at least two digits.
		/// Example: "90:00" fills minutes 90 and seconds 0 for a total of 5400 s, giving
		/// "00:01:30:00"; with type 'm' this fails because hours are non-zero. A non-numeric field
		/// throws from Convert.ToUInt64.
		/// </summary>
		private bool ValidateAndFormatTimerValue(ref string strValue, char TimerType)
		{
			string[] fields = null;
			ulong[] secs = new ulong[4];
		
			fields = strValue.Split(':');
			if(fields.Length>4)return false;
		
			for(int i=fields.Length-1;i>=0;i--)
			{
				secs[4+i-fields.Length] = Convert.ToUInt64(fields[i],10);
			}
			ulong totalsecs = secs[0]*86400
				+ secs[1]*3600
				+ secs[2]*60
				+ secs[3];
			secs[0] = (totalsecs/86400);
			secs[1] = (totalsecs%86400)/3600;
			secs[2] = (totalsecs%3600)/60;
			secs[3] = (totalsecs%60);
			switch(TimerType)
			{
				// d, h and m require the value to stay below one day, one hour and one minute
				// respectively. M, N, R, S and W accept any size, and any other type character
				// fails.
				case 'd': if(secs[0]>0)return false;
					break;
				case 'h': if(secs[0]>0 || secs[1]>0)return false;
					break;
				case 'm': if(secs[0]>0 || secs[1]>0 || secs[2]>0)return false;
					break;
				case 'M':
				case 'N':
				case 'R':
				case 'S':
				case 'W':
					break;
				default:
					return false;
			}
			strValue = secs[0].ToString().PadLeft(2,'0')+":"+
				secs[1].ToString().PadLeft(2,'0')+":"+
				secs[2].ToString().PadLeft(2,'0')+":"+
				secs[3].ToString().PadLeft(2,'0');
			return true;
		}
		#endregion Control validation

		// perform the magic fitting of columns in the list control
		private void PinChart_Resize(object sender, System.EventArgs e)
		{
			// An OutputList pushed to a negative X is moved back to 50. StepList is then sized to
			// end where the splitter starts, and MoveSplitter(0) lays out the splitter and
			// OutputList against that width.
			Point p = this.OutputList.Location;
			if(p.X<0) this.OutputList.Location = new Point(50,this.OutputList.Location.Y);
			this.StepList.Size = new Size(this.OutputList.Location.X - this.StepList.Location.X - this.splitter.Width, this.StepList.Height);
			this.MoveSplitter(0);
			DrawOutputHeaderPanel();
			return;
		}
		/// <summary>
		/// Compares step names case-insensitively against every row except inx; passing -1 checks
		/// all rows.
		/// </summary>
		public bool IsStepNameUnique(string strName, int inx)
		{
			for(int i=0;i<StepList.Items.Count;i++)
			{
                ListViewItem item = StepList.Items[i];
			    if( (i != inx) && (string.Compare(item.SubItems[1].Text, strName, true) == 0))
					return false;
			}
			return true;
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}

			}
			base.Dispose( disposing );
		}
        /// <summary>
        /// Sets up the child controls other than StepList, which the constructor builds. The
        /// constructor replaces the ImageLists created here right after this method returns.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ConditionSymbols = new System.Windows.Forms.ImageList(this.components);
            this.OutputList = new ListViewH();
            this.splitter = new System.Windows.Forms.Panel();
            this.stepNameBox = new StepNameEditBox();
            this.OutputListHeaderPanel = new System.Windows.Forms.Panel();
            this.OpSymbols = new System.Windows.Forms.ImageList(this.components);
            this.TimerSymbols = new System.Windows.Forms.ImageList(this.components);
            this.cbTrigger = new System.Windows.Forms.ComboBox();
            this.cbJumpStepName = new System.Windows.Forms.ComboBox();
            this.edtValue = new System.Windows.Forms.ComboBox();
            this.TriggerSymbols = new System.Windows.Forms.ImageList(this.components);
            this.WriteOnExitSymbols = new System.Windows.Forms.ImageList(this.components);
            this.StepListHeaderPanel = new System.Windows.Forms.Panel();
            this.JumpLabel = new System.Windows.Forms.Label();
            this.StepLabel = new System.Windows.Forms.Label();
            this.StepListHeaderPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // ConditionSymbols
            // 
            this.ConditionSymbols.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.ConditionSymbols.ImageSize = new System.Drawing.Size(16, 16);
            this.ConditionSymbols.TransparentColor = System.Drawing.Color.WhiteSmoke;
            // 
            // OutputList
            // 
            this.OutputList.AllowRowDragAndDrop = false;
            this.OutputList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.OutputList.BackColor = System.Drawing.SystemColors.Info;
            this.OutputList.DeleteRowOnValidationFailure = false;
            this.OutputList.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.OutputList.FullRowSelect = true;
            this.OutputList.GridLines = true;
            this.OutputList.HideSelection = false;
            this.OutputList.Location = new System.Drawing.Point(208, 16);
            this.OutputList.MultiSelect = false;
            this.OutputList.Name = "OutputList";
            this.OutputList.SeqName = null;
            this.OutputList.Size = new System.Drawing.Size(472, 544);
            this.OutputList.SmallImageList = this.ConditionSymbols;
            this.OutputList.TabIndex = 24;
            this.OutputList.View = System.Windows.Forms.View.Details;
            this.OutputList.Resize += new System.EventHandler(this.OutputList_Resize);
            this.OutputList.SubItemchanged += new SubItemChangedEventHandler(this.OutputList_SubItemChangedEventHandler);
            this.OutputList.OnVScroll += new VScrollEvent(this.EndOutputList_GridEditing);
            this.OutputList.SelectedIndexChanged += new System.EventHandler(this.OutputList_SelectedIndexChanged);
            this.OutputList.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OutputList_MouseUp);
            this.OutputList.CustomDraw += new PaintEvent(this.OutputList_CustomDraw);
            this.OutputList.OnHScroll += new HScrollEvent(this.EndOutputList_GridEditing);
            // 
            // splitter
            // 
            this.splitter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.splitter.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.splitter.Location = new System.Drawing.Point(200, 16);
            this.splitter.Name = "splitter";
            this.splitter.Size = new System.Drawing.Size(6, 560);
            this.splitter.TabIndex = 25;
            // 
            // stepNameBox
            // 
            this.stepNameBox.inx = -1;
            this.stepNameBox.Location = new System.Drawing.Point(8, 56);
            this.stepNameBox.Name = "stepNameBox";
            this.stepNameBox.Size = new System.Drawing.Size(56, 21);
            this.stepNameBox.TabIndex = 26;
            this.stepNameBox.Text = "";
            this.stepNameBox.Visible = false;
            // 
            // OutputListHeaderPanel
            // 
            this.OutputListHeaderPanel.BackColor = System.Drawing.SystemColors.Window;
            this.OutputListHeaderPanel.Location = new System.Drawing.Point(400, 0);
            this.OutputListHeaderPanel.Name = "OutputListHeaderPanel";
            this.OutputListHeaderPanel.Size = new System.Drawing.Size(280, 16);
            this.OutputListHeaderPanel.TabIndex = 27;
            this.OutputListHeaderPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.OutputHeaderPanel_Paint);
            // 
            // OpSymbols
            // 
            this.OpSymbols.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.OpSymbols.ImageSize = new System.Drawing.Size(16, 16);
            this.OpSymbols.TransparentColor = System.Drawing.Color.WhiteSmoke;
            // 
            // TimerSymbols
            // 
            this.TimerSymbols.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.TimerSymbols.ImageSize = new System.Drawing.Size(16, 16);
            this.TimerSymbols.TransparentColor = System.Drawing.Color.WhiteSmoke;
            // 
            // cbTrigger
            // 
            this.cbTrigger.Location = new System.Drawing.Point(72, 56);
            this.cbTrigger.Name = "cbTrigger";
            this.cbTrigger.Size = new System.Drawing.Size(104, 21);
            this.cbTrigger.TabIndex = 28;
            this.cbTrigger.Visible = false;
            // 
            // cbJumpStepName
            // 
            this.cbJumpStepName.Location = new System.Drawing.Point(72, 88);
            this.cbJumpStepName.Name = "cbJumpStepName";
            this.cbJumpStepName.Size = new System.Drawing.Size(104, 21);
            this.cbJumpStepName.TabIndex = 29;
            this.cbJumpStepName.Visible = false;
            // 
            // edtValue
            // 
            this.edtValue.Location = new System.Drawing.Point(416, 48);
            this.edtValue.Name = "edtValue";
            this.edtValue.Size = new System.Drawing.Size(48, 21);
            this.edtValue.TabIndex = 30;
            this.edtValue.Visible = false;
            // 
            // TriggerSymbols
            // 
            this.TriggerSymbols.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.TriggerSymbols.ImageSize = new System.Drawing.Size(16, 16);
            this.TriggerSymbols.TransparentColor = System.Drawing.Color.WhiteSmoke;
            // 
            // WriteOnExitSymbols
            // 
            this.WriteOnExitSymbols.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.WriteOnExitSymbols.ImageSize = new System.Drawing.Size(16, 16);
            this.WriteOnExitSymbols.TransparentColor = System.Drawing.Color.WhiteSmoke;
            // 
            // StepListHeaderPanel
            // 
            this.StepListHeaderPanel.BackColor = System.Drawing.SystemColors.Window;
            this.StepListHeaderPanel.Controls.Add(this.JumpLabel);
            this.StepListHeaderPanel.Controls.Add(this.StepLabel);
            this.StepListHeaderPanel.Location = new System.Drawing.Point(0, 0);
            this.StepListHeaderPanel.Name = "StepListHeaderPanel";
            this.StepListHeaderPanel.Size = new System.Drawing.Size(280, 16);
            this.StepListHeaderPanel.TabIndex = 31;
            this.StepListHeaderPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.StepListHeaderPanel_Paint);
            // 
            // JumpLabel
            // 
            this.JumpLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.JumpLabel.Location = new System.Drawing.Point(112, 0);
            this.JumpLabel.Name = "JumpLabel";
            this.JumpLabel.Size = new System.Drawing.Size(104, 16);
            this.JumpLabel.TabIndex = 1;
            this.JumpLabel.Text = "Jump";
            this.JumpLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // StepLabel
            // 
            this.StepLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.StepLabel.Location = new System.Drawing.Point(0, 0);
            this.StepLabel.Name = "StepLabel";
            this.StepLabel.Size = new System.Drawing.Size(104, 16);
            this.StepLabel.TabIndex = 0;
            this.StepLabel.Text = "Step";
            this.StepLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // PinChart
            // 
            this.Controls.Add(this.StepListHeaderPanel);
            this.Controls.Add(this.edtValue);
            this.Controls.Add(this.cbJumpStepName);
            this.Controls.Add(this.cbTrigger);
            this.Controls.Add(this.OutputListHeaderPanel);
            this.Controls.Add(this.stepNameBox);
            this.Controls.Add(this.splitter);
            this.Controls.Add(this.OutputList);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.Name = "PinChart";
            this.Size = new System.Drawing.Size(680, 560);
            this.Resize += new System.EventHandler(this.PinChart_Resize);
            this.StepListHeaderPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#region Custom Draw routines
		/// <summary>
		/// Widens the last column (Jump To) to fill the grid minus 4 pixels. With the default
		/// widths the other ten columns total 672, so an 800-wide grid gets a 124-wide last column.
		/// </summary>
		private void StepList_CustomDraw()
		{
		    // Stretch the last column over the remaining width
			int width=0;
			for(int i=0;i<StepList.Columns.Count-1;i++)
			{
				width += StepList.Columns[i].Width;
			}
			if(StepList.Width > width)
				StepList.Columns[StepList.Columns.Count-1].Width = StepList.Width - width - 4; // ensure no hscroll!

			// Keeps both grids on the same top row. If the output grid is further down,
			// EnsureVisible on the step grid's top row scrolls it up. Otherwise it is first
			// scrolled to the last row, so the next EnsureVisible brings the target row in at the
			// top edge.
			if(StepList.TopItem!=null && OutputList.TopItem !=null && 
				StepList.TopItem.Index != -1 &&
				StepList.TopItem.Index != OutputList.TopItem.Index)
			{
				// Ensure both top indicies are on the same line...
				if(OutputList.TopItem.Index > StepList.TopItem.Index)
				{
					OutputList.EnsureVisible(StepList.TopItem.Index);
				}
				else
				{
					OutputList.EnsureVisible(StepList.Items[StepList.Items.Count-1].Index);
					OutputList.EnsureVisible(StepList.TopItem.Index);
				}
			}
			// Repainting the header runs StepListHeaderPanel_Paint again, which repositions the
			// Step and Jump labels.
			StepListHeaderPanel.Invalidate();

		}

		private void OutputList_Resize(object sender, System.EventArgs e)
		{
			OutputList.EndEditing(true);
			this.OutputListHeaderPanel.Invalidate();
			
		}
		/// <summary>
		/// Same top-row alignment as StepList_CustomDraw, driven from the output grid.
		/// </summary>
		private void OutputList_CustomDraw()
		{

			if(this.OutputList.TopItem ==null)
				m_OutputListXOrigin = 0;
			else
			{
				m_OutputListXOrigin = this.OutputList.TopItem.Bounds.X;
				if(StepList.TopItem != null && OutputList.TopItem.Index != StepList.TopItem.Index)
				{
					// Ensure both top indicies are on the same line...
					if(StepList.TopItem.Index > OutputList.TopItem.Index)
					{
						StepList.EnsureVisible(OutputList.TopItem.Index);
					}
					else
					{
						StepList.EnsureVisible(OutputList.Items[OutputList.Items.Count-1].Index);
						StepList.EnsureVisible(OutputList.TopItem.Index);
					}
				
				}
			}
			this.OutputListHeaderPanel.Invalidate();
		}


		/// <summary>
		/// Places the Step label over columns 2 to 5 and the Jump label over columns 6 to 10,
		/// following the horizontal scroll. With default widths and no scroll, the name column ends
		/// at 100 and write-on-exit at 375, so Step spans 275 pixels. The columns total 772, so
		/// Jump spans 397 until CustomDraw stretches the last column.
		/// </summary>
		private void StepListHeaderPanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			int xOrigin = 0;
			int leftOrigin=0;
			int StepWidth=0;
			int rightOrigin=0;
			int JumpWidth=0;

			xOrigin =  -this.StepList.GetHScrollPos();
			for(int col=0; col<this.StepList.Columns.Count; col++)
			{
				xOrigin+=this.StepList.Columns[col].Width;
				if(col==1)
				{
					rightOrigin = xOrigin;
				}
				if(col==5)
				{
					leftOrigin = xOrigin;
					StepWidth = xOrigin-rightOrigin;
				}
			}
			JumpWidth = xOrigin-leftOrigin;
			StepLabel.Left = rightOrigin;
			StepLabel.Width = StepWidth;
			JumpLabel.Left = leftOrigin;
			JumpLabel.Width = JumpWidth;

			StepListHeaderPanel.Location = new System.Drawing.Point(StepList.Location.X,0);
			StepListHeaderPanel.Size = new System.Drawing.Size(StepList.Width,StepListHeaderPanel.Height);
			base.OnPaint(e);
		}

		private void OutputHeaderPanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			DrawOutputHeaderPanel();
			base.OnPaint(e);
		}

		
		/// <summary>
		/// Lays each alias header over its pair of grid columns, offset by the horizontal scroll.
		/// Example with no scroll and columns 40, 50, 30, 30: the first header starts at 0 and is
		/// 90 wide; the second starts at 90 and is 60 wide.
		/// </summary>
		private void DrawOutputHeaderPanel()
		{
			int col=0;
			int xOrigin=0;
            int lastwidth=0;

		    xOrigin = 0 - this.OutputList.GetHScrollPos();

				foreach(OutputColumn ocol in m_OutputColumns)
				{
					if(col!=0) xOrigin +=lastwidth;
                    lastwidth = OutputList.Columns[col*2].Width+OutputList.Columns[col*2+1].Width;
					ocol.Move(xOrigin,lastwidth);
					col++;
				}
			OutputListHeaderPanel.Location = new System.Drawing.Point(OutputList.Location.X,0);
			OutputListHeaderPanel.Size = new System.Drawing.Size(OutputList.Width,OutputListHeaderPanel.Height);
		}
		#endregion

		#region Event handlers
		/// <summary>
		/// Opens the timer dialog for the current row's step or jump timer. It passes the box's
		/// text and the timer type, read from the third character of the matching condition cell.
		/// On OK the chosen preset goes into the editing box only.
		/// </summary>
		private void TimerSelection()
		{
			int tmrcol;
			string tmrtype;
			if(m_currentColumn == Convert.ToInt32(eCol.eTimer))  // step timer column
			{
				tmrcol = Convert.ToInt32(eCol.eConType);
				tmrtype = "step";
			}
			else if(m_currentColumn == Convert.ToInt32(eCol.eJmpTimer))  // Jump timer column
			{
				tmrcol = Convert.ToInt32(eCol.eJmpConType);
				tmrtype = "jump";
			}
			else return; // We are not in either one, so no point preceeeding...
			
			SequencerEditor.DelaySelection xdlg = new SequencerEditor.DelaySelection(m_SeqEditor,
				m_boxTimerPresets.Text,StepList.Items[m_currentRow].SubItems[tmrcol].Text[2],
				tmrtype);

			if(xdlg.ShowDialog()==DialogResult.OK)
			{
				m_boxTimerPresets.Text = xdlg.GetTimerPreset();
			}

		}
		/// <summary>
		/// Opens the alias picker, seeded with the current text of whichever cell m_aliasSelectType
		/// names. On OK it writes the result into that cell and, for triggers, into the step found
		/// by row name; a Rename result first cascades the old cell name through RenameAlias.
		/// Reference counts, the in/out editor and the box's visibility are updated even on Cancel.
		/// </summary>
		private void AliasSelection()
		{
			AliasSelectDlg dlg;
			switch(m_aliasSelectType)
			{
				case eAliasSelectType.eOutputList:
					dlg = new AliasSelectDlg(ref m_SeqPrg.m_InOuts,ref m_SeqPrg,ref m_SeqEditor,
						OutputList.m_curItem.SubItems[OutputList.m_curSubInx].Text,false);
					break;
				case eAliasSelectType.eStepTrigger:
					dlg = new AliasSelectDlg(ref m_SeqPrg.m_InOuts,ref m_SeqPrg,ref m_SeqEditor,
						m_aliasSelectItem.SubItems[Convert.ToInt32(eCol.eTrigger)].Text, true);
					break;
				case eAliasSelectType.eJumpTrigger:
					dlg = new AliasSelectDlg(ref m_SeqPrg.m_InOuts,ref m_SeqPrg,ref m_SeqEditor,
						m_aliasSelectItem.SubItems[Convert.ToInt32(eCol.eJmpTrigger)].Text, true);
					break;
				default:
					return;
			}
			if(dlg.ShowDialog()==DialogResult.OK)
			{
				m_aliasSelect.Text = dlg.ReturnValue;

				switch(m_aliasSelectType)
				{
					case eAliasSelectType.eOutputList:
						if(dlg.ReturnCode == AliasRenameCreateDlgReturnCode.Rename)
						{
							string oldName = OutputList.m_curItem.SubItems[OutputList.m_curSubInx].Text;
							RenameAlias(oldName,m_aliasSelect.Text);
						}
						OutputList.m_curItem.SubItems[OutputList.m_curSubInx].Text = m_aliasSelect.Text;
						UpdateStepOutputsInRowFromChart(OutputList.m_curItem.Index);
						break;
					case eAliasSelectType.eStepTrigger:
						if(dlg.ReturnCode == AliasRenameCreateDlgReturnCode.Rename)
						{
							string oldName = m_aliasSelectItem.SubItems[Convert.ToInt32(eCol.eTrigger)].Text;
							RenameAlias(oldName,m_aliasSelect.Text);
							
						}
						m_aliasSelectItem.SubItems[Convert.ToInt32(eCol.eTrigger)].Text = m_aliasSelect.Text;
						string stepname = StepList.Items[m_currentRow].SubItems[Convert.ToInt32(eCol.eStepName)].Text;
						foreach(SequencerEditor.Step s in m_SeqPrg.m_Steps)
						{
							if(string.Compare(s.m_name,stepname,true)==0)
							{
								s.SetStepTrigger(m_aliasSelect.Text);
								break;
							}
						}
						break;
					case eAliasSelectType.eJumpTrigger:
						if(dlg.ReturnCode == AliasRenameCreateDlgReturnCode.Rename)
						{
							string oldName = m_aliasSelectItem.SubItems[Convert.ToInt32(eCol.eJmpTrigger)].Text;
							RenameAlias(oldName,m_aliasSelect.Text);
							
						}
						m_aliasSelectItem.SubItems[Convert.ToInt32(eCol.eJmpTrigger)].Text = m_aliasSelect.Text;
						string stepname2 = StepList.Items[m_currentRow].SubItems[Convert.ToInt32(eCol.eStepName)].Text;
						foreach(SequencerEditor.Step s2 in m_SeqPrg.m_Steps)
						{
							if(string.Compare(s2.m_name,stepname2,true)==0)
							{
								s2.SetJumpTrigger(m_aliasSelect.Text);
								break;
							}
						}
						break;
					default:
						return;
				}
			}
			m_SeqPrg.UpdateAllOutputStepReferenceCounts();
			m_SeqPrg.m_InOuts.UpdateEditor(m_SeqEditor);
			m_aliasSelect.Visible = false;
		}
		/// <summary>
		/// Writes the clicked menu item's Code into the current condition cell, then copies the
		/// whole current row back into its step.
		/// </summary>
		public void ConditionType_Click(object sender, System.EventArgs e)
		{
			SetConditionTypeInGrid(((SequencerEditor.ConditionMenuItem)sender).Code);
			UpdateCurrentStepFromChart();
		}
		public void WriteOnExitType_Click(object sender, System.EventArgs e)
		{
			SetWriteOnExitCodeInGrid(((SequencerEditor.ConditionMenuItem)sender).Code);
			UpdateCurrentStepFromChart();
		}


		/// <summary>
		/// Inserts relative to the row recorded when the step menu was opened.
		/// </summary>
		public void InsertStep_Click(object sender, System.EventArgs e)
		{
			InsertStepAt(m_currentRow);
		}
		public void AppendStep_Click(object sender, System.EventArgs e)
		{
			m_SeqEditor.btnNewStep_Click(sender, e);
		}
		public void DeleteStep_Click(object sender, System.EventArgs e)
		{
			DeleteSelectedStep();
		}
		/// <summary>
		/// Opens the output editor for the step named in the clicked row. On OK, the step is found
		/// by name ignoring case, and only its output row is refreshed from the step.
		/// </summary>
		public void EditOutputs_Click(object sender, System.EventArgs e)
		{
			OutputEditDlg dlg;
			string stepname = StepList.m_curItem.SubItems[Convert.ToInt32(eCol.eStepName)].Text;
			dlg = new OutputEditDlg(stepname,ref m_SeqPrg,ref m_SeqEditor);
			SuspendLayout();
			if(dlg.ShowDialog() == DialogResult.OK)
			{
				// regenerate the outputs in the associatedstep
				// find the step
				foreach(SequencerEditor.Step s in m_SeqPrg.m_Steps)
				{
					if(string.Compare(s.m_name,stepname,true)==0)
					{
						SyncStepToAliases(s);
						m_SeqEditor.SeqMarkDirty();
						break;
					}
				}
			}
			ResumeLayout();
		}
		/// <summary>
		/// Acts on the first selected alias column. An alias that IsReferencedAsInput reports
		/// cannot be deleted. One referenced only as an output is removed after confirmation, and
		/// only while the program is unlocked; an unused one is removed after a plain confirmation.
		/// Declining that last prompt lets the loop go on to any further selected column.
		/// </summary>
		public void RemoveSelectedColumn()
		{
			foreach(OutputColumn ocol in m_OutputColumns)
			{
				if(ocol.IsSelected())
				{
					if(m_SeqPrg.IsReferencedAsInput(ocol.Name))
					{
						MessageBox.Show("Alias: '"+ocol.Name+"' is used in step/jump conditions or in the step outputs\n"+
							"and cannot be deleted","ArchestrA IDE",MessageBoxButtons.OK, MessageBoxIcon.Exclamation);// QARE 180205
						return;
					}
					else if(m_SeqPrg.IsReferencedAsOutput(ocol.Name))
					{
						if(MessageBox.Show("Alias: '"+ocol.Name+"' is referenced in step outputs.\n"+
							              "Do you want to continue and delete all step output values for this alias?","ArchestrA IDE",MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation)
							              ==DialogResult.Yes)// QARE 180205
						{
							if(!m_SeqEditor.IsStepPrgLocked())
							{
								m_SeqPrg.RemoveInOut(ocol.Name);
							}
							else
							{
								MessageBox.Show("Step program is locked. Cannot delete alias '"+ocol.Name+"'.","ArchestrA IDE",
									MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
							}
						}
						return;
					}
					else
					{
						if(MessageBox.Show("Are you sure you want to delete '"+ocol.Name+"'?","ArchestrA IDE",MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation)==DialogResult.Yes)// QARE 180205
						{
							m_SeqPrg.RemoveInOut(ocol.Name);
							return;
						}
					}
				}
			}
		}
		/// <summary>
		/// Clears all rows of both grids but keeps the alias columns.
		/// </summary>
		public void EraseSteps()
		{
			this.StepList.Items.Clear();
			this.OutputList.Items.Clear();
		}

        #endregion

        #region Update the current step fom the chart

        private void UpdateCurrentStepFromChart()
		{
			UpdateStepInRowFromChart(m_currentRow);
		}
		/// <summary>
		/// Copies a row's name, both condition codes, jump target and outputs into its Step. The
		/// conditions must be rebuilt before GetJumpStepNameFromGrid, which reads the freshly
		/// written jump condition. A negative row does nothing.
		/// </summary>
		private void UpdateStepInRowFromChart(int row)
		{
			if(row>=0)
			{
				SequencerEditor.Step s = ((SequencerEditor.Step)StepList.Items[row].Tag);
				s.m_name = StepList.Items[row].SubItems[1].Text;
				GetConditionFromGrid(s,row,eCol.eConType);
				GetConditionFromGrid(s,row,eCol.eJmpConType);
				GetJumpStepNameFromGrid(s,row);
				GetOnEntryOutputs(s,row);
				GetOnExitOutputs(s,row);
				m_SeqEditor.SeqMarkDirty();
			}
		}
		/// <summary>
		/// Outputs-only variant used after output-grid edits; the name and conditions are left
		/// untouched.
		/// </summary>
		private void UpdateStepOutputsInRowFromChart(int row)
		{
			if(row>=0)
			{
				SequencerEditor.Step s = ((SequencerEditor.Step)StepList.Items[row].Tag);
				GetOnEntryOutputs(s,row);
				GetOnExitOutputs(s,row);
				m_SeqEditor.SeqMarkDirty();
			}
		}

		#endregion

		#region Get values from the chart for steps

		/// <summary>
		/// For each alias, a non-empty entry cell (column 2*i) sets that output on the step and an
		/// empty one removes it, so clearing a cell deletes the output.
		/// </summary>
		private void GetOnEntryOutputs(SequencerEditor.Step s, int row)
		{
			int col=0;            
			if(row>=0)
			{
				foreach(OutputColumn ocol in m_OutputColumns)
				{
					if(OutputList.Items[row].SubItems[col].Text.Length >0)
					{
						s.AddOnEntryOut(ocol.Name,OutputList.Items[row].SubItems[col].Text);
					}
					else
					{
						s.m_OnEntryOuts.Remove(ocol.Name);
					}
					col+=2;
				}
			}
		}
		/// <summary>
		/// Same as GetOnEntryOutputs, for the exit column 2*i+1.
		/// </summary>
		private void GetOnExitOutputs(SequencerEditor.Step s, int row)
		{
			int col=0;            
			if(row>=0)
			{
				foreach(OutputColumn ocol in m_OutputColumns)
				{
					if(OutputList.Items[row].SubItems[col+1].Text.Length >0)
					{
						s.AddOnExitOut(ocol.Name,OutputList.Items[row].SubItems[col+1].Text);
					}
					else
					{
						s.m_OnExitOuts.Remove(ocol.Name);
					}
					col+=2;
				}
			}
		}
		/// <summary>
		/// Rebuilds a condition string from the grid: condition type, write-on-exit code, timer
		/// preset, a bar, then the trigger. Example: type 111, write code !, no timer and no
		/// trigger give 111!00:00:00:00|, the default used by InsertStepAt. The timer and trigger
		/// fall back to 00:00:00:00 and empty when the type does not call for them.
		/// </summary>
		private void GetConditionFromGrid(SequencerEditor.Step s, int row, eCol Column)
		{
			string con ="";
			if(Column == eCol.eConType)
			{
				con =	StepList.Items[row].SubItems[2].Text +
					StepList.Items[row].SubItems[5].Text  +
					GetStepTimerPreset(row) +
					"|" +
					GetStepTrigger(row);
				s.m_stepcondition = con;
			}
			else if(Column == eCol.eJmpConType)
			{
				con =	StepList.Items[row].SubItems[6].Text +
					StepList.Items[row].SubItems[9].Text  +
					GetJumpTimerPreset(row) +
					"|" +
					GetJumpTrigger(row);
				s.m_jumpcondition = con;
			}
		}
		
		#endregion

		#region Set Conditions in Chart after menu invoked

		/// <summary>
		/// Writes the code into the current condition cell and resets the cell two columns to the
		/// right to 00:00:00:00; that cell is the matching timer (2→4, 6→8).
		/// </summary>
		private void SetConditionTypeInGrid(string ConType)
		{
			if(m_currentRow>=0)
			{
				if(m_currentColumn==Convert.ToInt32(eCol.eConType))
				{
					StepList.Items[m_currentRow].SubItems[m_currentColumn].Text = ConType;
				}
				else if(m_currentColumn==Convert.ToInt32(eCol.eJmpConType))
				{
					StepList.Items[m_currentRow].SubItems[m_currentColumn].Text = ConType;
				}
				StepList.Items[m_currentRow].SubItems[m_currentColumn+2].Text = "00:00:00:00";
			}
		}
		/// <summary>
		/// Writes the code only when the current column is one of the two write-on-exit columns.
		/// </summary>
		private void SetWriteOnExitCodeInGrid(string WriteOnExitCode)
		{
			if(m_currentRow>=0)
			{
				if(m_currentColumn==Convert.ToInt32(eCol.eWriteOnExit))
				{
					StepList.Items[m_currentRow].SubItems[m_currentColumn].Text = WriteOnExitCode;
				}
				else if(m_currentColumn==Convert.ToInt32(eCol.eJmpWriteOnExit))
				{
					StepList.Items[m_currentRow].SubItems[m_currentColumn].Text = WriteOnExitCode;
				}
			}
		}

		#endregion

		#region Decipher the meaning of the chart cell contents
		/// <summary>
		/// Timer cell 4 counts only when the condition's third character is a timer code; otherwise
		/// the zero preset is returned.
		/// </summary>
		string GetStepTimerPreset(int row)
		{
			if(ConditionContainsTimer(StepList.Items[row].SubItems[2].Text))
			{

				return StepList.Items[row].SubItems[4].Text;
			}
			return "00:00:00:00";
		}
		string GetJumpTimerPreset(int row)
		{
			if(ConditionContainsTimer(StepList.Items[row].SubItems[6].Text))
			{
				return StepList.Items[row].SubItems[8].Text;
			}
			return "00:00:00:00";

		}
		/// <summary>
		/// Trigger cell 3 counts only when the condition's first character is a trigger code;
		/// otherwise the result is empty.
		/// </summary>
		string GetStepTrigger(int row)
		{
			if(ConditionContainsTrigger(StepList.Items[row].SubItems[2].Text))
			{
				return StepList.Items[row].SubItems[3].Text;
			}
			return "";

		}
		string GetJumpTrigger(int row)
		{
			if(ConditionContainsTrigger(StepList.Items[row].SubItems[6].Text))
			{
				return StepList.Items[row].SubItems[7].Text;
			}
			return "";

		}
		/// <summary>
		/// Keeps the jump target only for jump conditions not starting with 000; otherwise the
		/// stored target is cleared.
		/// </summary>
		private void GetJumpStepNameFromGrid(SequencerEditor.Step s, int row)
		{
			if(s.m_jumpcondition.Substring(0,3)!="000")
				s.m_jumpstepname = StepList.Items[row].SubItems[10].Text;
			else s.m_jumpstepname = "";
		}
		/// <summary>
		/// The trigger kind sits at index 0 of a condition code and the timer kind at index 2, so
		/// both checks need a code at least that long.
		/// </summary>
		private bool ConditionContainsTrigger(string conditioncode)
		{
			return m_SeqPrg.IsValidTriggerCode(conditioncode[0]);
		}
		private bool ConditionContainsTimer(string conditioncode)
		{
			return m_SeqPrg.IsValidTimerCode(conditioncode[2]);
		}
		private bool ConditionIsActive(string conditioncode)
		{
			return(ConditionContainsTrigger(conditioncode) || ConditionContainsTimer(conditioncode) );
		}
		/// <summary>
		/// Both compare the first three characters, so codes shorter than three characters throw.
		/// </summary>
		private bool ConditionIsAlwaysTrue(string conditioncode)
		{
			return (conditioncode.Substring(0,3)=="111");
		}
		private bool ConditionIsAlwaysFalse(string conditioncode)
		{
			return (conditioncode.Substring(0,3)=="000");
		}


		#endregion

		#region GridEditing
		/// <summary>
		/// OutputList.Clear removes its columns and rows. The header controls, the alias list and
		/// both combo boxes are emptied as well, so the chart holds no aliases afterwards.
		/// </summary>
		public void ClearOutputColumns()
		{
			OutputList.Clear();
			this.OutputListHeaderPanel.Controls.Clear();
			m_OutputColumns.Clear();
			cbTrigger.Items.Clear();
			edtValue.Items.Clear();
		}
		private void EndOutputList_GridEditing() { OutputList.EndEditing(true);}
		private void EndStepList_GridEditing() { StepList.EndEditing(true);}

		#endregion

		/// <summary>
		/// A resize ends any open editor and repaints the step header labels.
		/// </summary>
		private void StepList_Resize(object sender, System.EventArgs e)
		{
			StepList.EndEditing(true);
			StepListHeaderPanel.Invalidate();
		}
	}
}
