/*
 * Holds the alarm grid's runtime behavior settings: display switches, row selection, auto-resume
 * duration, a custom message object, context-menu options, and the acknowledge and shelve
 * signature requirements. Setters guard the acknowledge priority range. They accept values from 1
 * to 999 only while RequiresACKSignature is true, and otherwise fall back to 1 and 999, so the
 * signature flag must be set before the range. Clone builds a fresh instance under these rules,
 * copies the context menu member by member, and resets an inverted range. Dispose releases the
 * custom message object.
 */
using System;
using ArchestrA.Visualization.GraphicLibraryPublic;
using ArchestrA.AlarmGrid.UI.Grid;
using ArchestrA.AlarmGrid.UI.Grid.Properties;

namespace ArchestrA.AlarmGrid.Entity.Configuration
{
    public class RuntimeBehaviorProperty: ICloneable, IDisposable
    {
        /// <summary>
        /// All display and behavior switches start off; RowSelection starts null and
        /// AutoResumeDuration starts at zero until assigned.
        /// </summary>
        bool m_ShowHeading = false;
        bool m_ShowStatusBar = false;
        bool m_ShowGrid = false;
        bool m_ShowMessage = false;
        bool m_ShowContextMenu = false;
        bool m_QueryStartup = false;
        bool m_HideErrors = false;
        bool m_RetainHidden = false;
        bool m_AutoScroll = false;
        string m_RowSelection;
        bool m_AllowColumnResize = false;
        int m_AutoResumeDuration;
        bool m_ShowRowHeader = false;

        /// <summary>
        /// Each instance owns one of these from construction, and Clone copies only its
        /// CustomMessage value across.
        /// </summary>
        ArchestrA.AlarmGrid.UI.Grid.Properties.ShowMessage m_CustomMessage = new ArchestrA.AlarmGrid.UI.Grid.Properties.ShowMessage();
        bool m_bRequiresACKSignature = false;
        /// <summary>
        /// These defaults equal the fallback values the priority setters use, so a fresh instance
        /// already spans the full 1 to 999 range.
        /// </summary>
        int m_iFromPriority = 1;
        int m_iToPriority = 999;

        /// <summary>
        /// Created with the instance; the ContextMenu getter recreates it if it is later set to
        /// null.
        /// </summary>
        ArchestrA.AlarmGrid.UI.Grid.Properties.ContextMenu m_ContextMenu = new ArchestrA.AlarmGrid.UI.Grid.Properties.ContextMenu();

        bool m_bRequiresShelveSignature = false;

        public bool ShowHeading
        {
            get { return m_ShowHeading; }
            set { m_ShowHeading = value; }
        }

        public bool ShowRowHeader
        {
            get { return m_ShowRowHeader; }
            set { m_ShowRowHeader = value; }
        }
        public bool ShowStatusBar
        {
            get { return m_ShowStatusBar; }
            set { m_ShowStatusBar = value; }
        }

        public bool ShowGrid
        {
            get { return m_ShowGrid; }
            set { m_ShowGrid = value; }
        }
        public bool ShowMessage
        {
            get { return m_ShowMessage; }
            set {
                m_ShowMessage = value; }
        }

        public ShowMessage CustomMessage
        {
            get { return m_CustomMessage; }
            set { m_CustomMessage = value; }
        }
        public bool ShowContextMenu
        {
            get { return m_ShowContextMenu; }
            set { m_ShowContextMenu = value; }
        }
        public bool QueryStartup
        {
            get { return m_QueryStartup; }
            set { m_QueryStartup = value; }
        }
        public bool HideErrors
        {
            get { return m_HideErrors; }
            set { m_HideErrors = value; }
        }
        public bool RetainHidden
        {
            get { return m_RetainHidden; }
            set { m_RetainHidden = value; }
        }
        public bool AutoScroll
        {
            get { return m_AutoScroll; }
            set { m_AutoScroll = value; }
        }
        public string RowSelection
        {
            get { return m_RowSelection; }
            set { m_RowSelection = value; }
        }
        public bool AllowColumnResize
        {
            get { return m_AllowColumnResize; }
            set { m_AllowColumnResize = value; }
        }
        public int AutoResumeDuration
        {
            get { return m_AutoResumeDuration; }
            set { m_AutoResumeDuration = value; }
        }
        public ArchestrA.AlarmGrid.UI.Grid.Properties.ContextMenu ContextMenu
        {
            get
            {
                // A null assignment is replaced here, so readers such as Clone always get a menu
                // object.
                if (m_ContextMenu == null)
                {
                    m_ContextMenu = new ArchestrA.AlarmGrid.UI.Grid.Properties.ContextMenu();
                }
                return m_ContextMenu;
            }
            set
            {
                m_ContextMenu = value;
            }
        }

        #region ICloneable Members
        /// <summary>
        /// Must be assigned before FromPriority and ToPriority, because their setters accept values
        /// only while this is true.
        /// </summary>
        public bool  RequiresACKSignature
        {
            get { return m_bRequiresACKSignature; }
            set { m_bRequiresACKSignature = value; }
        }

        public bool RequiresShelveSignature
        {
            get { return m_bRequiresShelveSignature; }
            set { m_bRequiresShelveSignature = value; }
        }

        /// <summary>
        /// Defines the range of priority alarms for which operator account to be authenticated while acknowledging the alarm
        /// </summary>
        public int FromPriority
        {
            get { return m_iFromPriority; }

            set
            {
                // A rejected value becomes 1 instead of raising an error: 0 gives 1, and 50 also
                // gives 1 when no signature is required.
                if (ValidatePriority(value))
                    m_iFromPriority = value;
                else
                    m_iFromPriority = 1;
            }
        }


        public int ToPriority
        {
            get { return m_iToPriority; }

            set
            {
                // A rejected value becomes 999: with the signature required, 1200 gives 999 while
                // 300 is kept.
                if (ValidatePriority(value))
                    m_iToPriority = value;
                else
                    m_iToPriority = 999;
            }
        }

        /// <summary>
        /// Ensure configured priority value should be in a valid range which is >= 1 and <= 999. 
        /// This validation should happen only if requiresACKSignature value is true.
        /// </summary>
        private bool ValidatePriority(int iValue)
        {
            // Starts false, so with RequiresACKSignature off every value is rejected whatever its
            // range. The bounds are inclusive, so 1 and 999 pass.
            bool bIsValidLength = false;

            if (this.RequiresACKSignature)
            {
                if (iValue >= 1 && iValue <= 999)
                {
                    bIsValidLength = true;
                }
                else
                {
                    bIsValidLength = false;
                }
            }

            return bIsValidLength;

        }

        public object Clone()
        {
            // The new instance starts with its own CustomMessage and ContextMenu objects from the
            // field initializers.
            RuntimeBehaviorProperty p = new RuntimeBehaviorProperty();
            p.AllowColumnResize = this.AllowColumnResize;
            p.AutoResumeDuration = this.AutoResumeDuration;
            p.AutoScroll = this.AutoScroll;
            // Copies the message value into the clone's own ShowMessage object instead of sharing
            // this instance's object.
            p.CustomMessage.CustomMessage = this.CustomMessage.CustomMessage;
            p.HideErrors = this.HideErrors;
            p.QueryStartup = this.QueryStartup;
            p.RetainHidden = this.RetainHidden;
            p.RowSelection = this.RowSelection;
            p.ShowContextMenu = this.ShowContextMenu;
            p.ShowGrid = this.ShowGrid;
            p.ShowHeading = this.ShowHeading;
            p.ShowMessage = this.ShowMessage;
            p.ShowStatusBar = this.ShowStatusBar;
            p.ShowRowHeader = this.ShowRowHeader;
            // A new ContextMenu is built member by member, so menu edits on the clone leave this
            // one unchanged.
            p.ContextMenu = this.CloneContextMenu(this.ContextMenu);
            // Copied before the priorities so their setters see the right flag; when the flag is
            // false, the clone's range becomes 1 to 999 whatever this instance held.
            p.RequiresACKSignature = RequiresACKSignature;
            p.RequiresShelveSignature = RequiresShelveSignature;
            p.FromPriority = FromPriority;
            p.ToPriority = ToPriority;
            // Resets an inverted range: From 600 with To 200 becomes 1 and 999.
            if (p.FromPriority > p.ToPriority)
            {
                p.FromPriority = 1;
                p.ToPriority = 999;
            }
            return p;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Only the custom message is released; the context menu is left as it is.
            if (this.CustomMessage != null)
            {
                this.CustomMessage.Dispose();
            }
        }

        #endregion

        private ArchestrA.AlarmGrid.UI.Grid.Properties.ContextMenu CloneContextMenu(ArchestrA.AlarmGrid.UI.Grid.Properties.ContextMenu contextMenu)
        {
            // Only the members listed here reach the copy; any other ContextMenu member keeps its
            // default value in the new object.
            return new ArchestrA.AlarmGrid.UI.Grid.Properties.ContextMenu{
                AckAll = contextMenu.AckAll,AckOthers = contextMenu.AckOthers,AckSelected = contextMenu.AckSelected,
                AckSelectedGroups = contextMenu.AckSelectedGroups,AckSelectedPriorities = contextMenu.AckSelectedPriorities,
                AckSelectedTags = contextMenu.AckSelectedTags,AckVisible = contextMenu.AckVisible,Favorites = contextMenu.Favorites,
                Freeze = contextMenu.Freeze,Hidden = contextMenu.Hidden,HideAll = contextMenu.HideAll,HideOthers = contextMenu.HideOthers,
                HideSelected = contextMenu.HideSelected,HideSelectedGroups = contextMenu.HideSelectedGroups,
                HideSelectedPriorities = contextMenu.HideSelectedPriorities,HideSelectedTags = contextMenu.HideSelectedTags,
                HideVisible = contextMenu.HideVisible,Requery = contextMenu.Requery,Reset = contextMenu.Reset,Sort = contextMenu.Sort,
                Statistics = contextMenu.Statistics,UnhideAll = contextMenu.UnhideAll,ShelveAll = contextMenu.ShelveAll,ShelveOthers = contextMenu.ShelveOthers,
                ShelveSelected = contextMenu.ShelveSelected,ShelveSelectedGroups = contextMenu.ShelveSelectedGroups,
                ShelveSelectedPriorities = contextMenu.ShelveSelectedPriorities,
                ShelveSelectedSeverities = contextMenu.ShelveSelectedSeverities,
                ShelveSelectedTags = contextMenu.ShelveSelectedTags,ShelveVisible = contextMenu.ShelveVisible,
                UnshelveAll = contextMenu.UnshelveAll,UnshelveOthers = contextMenu.UnshelveOthers,
                UnshelveSelected = contextMenu.UnshelveSelected,UnshelveSelectedGroups = contextMenu.UnshelveSelectedGroups,
                UnshelveSelectedPriorities = contextMenu.UnshelveSelectedPriorities,
                UnshelveSelectedSeverities = contextMenu.UnshelveSelectedSeverities,
                UnshelveSelectedTags = contextMenu.UnshelveSelectedTags,UnshelveVisible = contextMenu.UnshelveVisible
            };
        }
    }
}
