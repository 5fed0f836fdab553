using System;
using System.Windows.Forms;
using System.Data;
using System.Xml;

using ArchestrA.AlarmGrid.UI.Grid;
using Infragistics.Win.UltraWinGrid;
using ArchestrA.AlarmGrid.UI.Shared.Context;
using ArchestrA.AlarmGrid.UI.Shared.Util;
using ArchestrA.AlarmGrid.UI.PopupWindow;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.Common.Localization;
using ArchestrA.Security;
using System.IO;

namespace ArchestrA.AlarmGrid.UI.Action
{
    public class RuntimeAction : BaseAction
    {

        private IGridMgr gridMgr = null;
        /// <summary>
        /// Store current acknowledgement operation type.
        /// </summary>
        private AlarmACKType eAckType = AlarmACKType.AckNone;
        /// <summary>
        /// Store current shelve operation type
        /// </summary>
        private AlarmShelveType eShelveType = AlarmShelveType.ShelveNone;

        private AlarmUnshelveType eUnshelveType = AlarmUnshelveType.UnshelveNone;
        /// <summary>
        /// smart card is enable or not
        /// Added as part of Signed Ack  and Shelve
        /// </summary>
        private bool m_bIsSmartCardEnable = false;
        /// <summary>
        /// smart card is conditions are meets or not
        /// Added as part of Signed Ack and Shelve
        /// </summary>
        private bool m_bAreSmartConditionsMeet = false;
        /// <summary>
        /// signed ack is enable or not
        /// Added as part of Signed Ack  and Shelve
        /// </summary>
        private bool m_bIsSignedACKEnable = false;

        private string m_loginUserName = string.Empty;

        private string m_loginUserDomain = string.Empty;

        private bool m_IsMultipleAlarms = false;

        #region members used in standard case
        /// <summary>
        /// ack comment status
        /// Only for std ACK case. In standard ack, not signed ack, user did not open ack comment window to enter comment
        /// Instead, use inledt Expandbar on AlarmExpand to enter comment and use this field to pass the ack comment
        /// status is used to indicate whether the ack comment is valid or not
        /// </summary>
        private bool m_standardAckStatus = false;
        /// <summary>
        /// ack comment string
        /// Only for std ACK case. In standard ack, not signed ack, user did not open ack comment window to enter comment
        /// Instead, use inledt Expandbar on AlarmExpand to enter comment and use this field to pass the ack comment
        /// </summary>
        private string m_standardAckComment = string.Empty;
        /// <summary>
        /// shelve comment status
        /// Only for std SHELVE case. In standard SHELVE mode , not signed Shelve, user did not open Shelve comment
        /// window to enter comment
        /// Instead, use inledt Expandbar on AlarmExpand to enter comment and use this field to pass the Shelve comment
        /// status is used to indicate whether the Shelve comment is valid or not
        /// </summary>
        private bool m_standardShelveStatus = false;
        /// <summary>
        /// Shelve comment string
        /// Only for std SHELVE case. In standard Shelve mode, not signed Shelve, user did not open Shelve comment window
        /// to enter comment
        /// Instead, use inldt Expandbar on AlarmExpand to enter comment and use this field to pass the Shelve comment
        /// </summary>
        private string m_standardShelveComment = string.Empty;

        internal bool standardAckStatus
        {
            get
            {
                return m_standardAckStatus;
            }
            set
            {
                m_standardAckStatus = value;
            }
        }
        internal string standardAckComment
        {
            get
            {
                return m_standardAckComment;
            }
            set
            {
                m_standardAckComment = value;
            }
        }

        internal bool ShelveSignatureRequired
        {
            get
            {
                if (GridControl != null)
                {
                    return GridControl.RequiresShelveSignature;
                }
                else
                    return false;
            }
        }

        internal bool StandardShelveStatus
        {
            get
            {
                return m_standardShelveStatus;
            }
            set
            {
                m_standardShelveStatus = value;
            }
        }
        internal string StandardShelveComment
        {
            get
            {
                return m_standardShelveComment;
            }
            set
            {
                m_standardShelveComment = value;
            }

        }
        #endregion

        /// <summary>
        /// Authentication mode for the galaxy
        /// </summary>
        private ArchestrA.Security.EAUTHMODE m_eAuthenticateMode = ArchestrA.Security.EAUTHMODE.NONE;

        private RuntimeAction( ) { }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="controlGrid">Reference to the grid on which all the actions are invoked.</param>
        public RuntimeAction( AlarmClient controlGrid )
        {
            GridControl = controlGrid;
            //initialize the mgr
            gridMgr = new GridMgr( controlGrid );

            // These flags are evaluated once, at construction; later changes to security settings
            // or to menu.bin are not seen until a new RuntimeAction is created.
            m_bIsSmartCardEnable = IsSmartCardAuthenticationConfigured();
            m_bIsSignedACKEnable = IsSignedAckEnable();
            // This reports true only when security is enabled and the mode is smart card or
            // biometric; the signed form uses the smart card UI only when this and the menu.bin
            // check both hold.
            m_bAreSmartConditionsMeet = AreSmartConditionsMet();
            // The mode stays NONE if the query throws, and NONE turns off both signed ack and
            // signed shelve.
            GetGalaxyAuthenticatioMode();

        }
        public void AckAll()
        {
            this.eAckType = AlarmACKType.AckAll;
            DialogResult dialogResult = DialogResult.OK;
            string comments = GetComment(ref dialogResult);
            if (dialogResult == DialogResult.Cancel)
            {
                return;
            }
            gridMgr.AckAll( comments );
        }

        public void AckSelected()
        {
            // This check runs before the dialog, so an ack with no unacked alarm selected shows no
            // prompt at all. The other ack variants do not check first.
            if (!HasUnackedAlarm())
            {
                return;
            }
            this.eAckType = AlarmACKType.AckSelected;
            DialogResult dialogResult = DialogResult.OK;
            string comments = GetComment(ref dialogResult);
            if (dialogResult == DialogResult.Cancel)
            {
                return;
            }
            gridMgr.AckSelected( comments );
        }

        public void AckSelectedGroups()
        {
            this.eAckType = AlarmACKType.AckSelectedGroup;
            DialogResult dialogResult = DialogResult.OK;
            string comments = GetComment(ref dialogResult);
            if (dialogResult == DialogResult.Cancel)
            {
                return;
            }
            gridMgr.AckSelectedGroup(comments);
        }

        public void AckSelectedPriorities()
        {
            this.eAckType = AlarmACKType.AckSelectedPriorites;
            DialogResult dialogResult = DialogResult.OK;
            string comments = GetComment(ref dialogResult);
            if (dialogResult == DialogResult.Cancel)
            {
                return;
            }
            gridMgr.AckSelectedPriority( comments );
        }

        public void AckSelectedTags()
        {
            this.eAckType = AlarmACKType.AckSelectedTags;
            DialogResult dialogResult = DialogResult.OK;
            string comments = GetComment(ref dialogResult);
            if (dialogResult == DialogResult.Cancel)
            {
                return;
            }
            gridMgr.AckSelectedTag( comments );
        }

        public void AckVisible()
        {
            this.eAckType = AlarmACKType.AckVisible;
            DialogResult dialogResult = DialogResult.OK;
            string comments = GetComment(ref dialogResult);
            if (dialogResult == DialogResult.Cancel)
            {
                return;
            }
            gridMgr.AckVisible( comments );
        }

        public void Freeze()
        {
            bool frozen = GridControl.AlarmStatusManager.IsFrozen();
            // The grid's own status, not a local field, is the source of the current freeze state,
            // so each call flips whatever state the grid reports.
            frozen = !frozen;
            gridMgr.FreezeDisplay( frozen );
        }

        public void HideAll()
        {
            // The hide variants show an error and do nothing once the filter limit is exceeded;
            // unhide and show hidden are not limited.
            if (this.IsExceedFilterLimit())
                return;
            gridMgr.HideAll( );
        }

        public void HideSelected()
        {
            if (this.IsExceedFilterLimit())
                return;
            gridMgr.HideSelected( );
        }

        public void HideSelectedGroups()
        {
            if (this.IsExceedFilterLimit())
                return;
            gridMgr.HideSelectedGroup( );
        }

        public void HideSelectedPriorities()
        {
            if (this.IsExceedFilterLimit())
                return;
            gridMgr.HideSelectedPriority( );
        }

        public void HideSelectedTags()
        {
            if (this.IsExceedFilterLimit())
                return;
            gridMgr.HideSelectedTag( );
        }

        public void HideVisible()
        {
            if (this.IsExceedFilterLimit())
                return;
            gridMgr.HideVisible( );
        }

        public void QueryFilters()
        {
            gridMgr.ShowQueryFavorites();
        }

        public void Requery()
        {
            // Modes up to Connect already have a connection and only requery; higher modes connect
            // first. This relies on the enum order of AlarmClientMode.
            if (GridControl.ClientMode <= (int)AlarmClientMode.Connect )
                gridMgr.Requery( );
            else
                gridMgr.Connect();
        }

        public void ResetWidths()
        {
            gridMgr.Reset();
        }

        public void ShowHidden()
        {
            gridMgr.ShowHidden( );
        }

        public void Sort()
        {
            gridMgr.ShowSort( );
        }

        public void Statistics()
        {
            gridMgr.ShowStatistics();
        }

        public void UnhideAll()
        {
            gridMgr.UnHideAll( );
        }

        /// <summary>
        /// Perform the Shelve Coment UI operation. Returns Dialog result and 
        /// </summary>
        private DialogResult ShelveComment(out string comment)
        {
            DialogResult dialogResult = DialogResult.OK;
            comment = GetShelveComment(ref dialogResult);
            if (dialogResult == DialogResult.Cancel)
            {
                return DialogResult.Cancel;
            }
            return DialogResult.OK;
        }

        public void ShelveSelected()
        {                    
            this.eShelveType = AlarmShelveType.ShelveSelected;
            string comments ;
            if (ShelveComment(out comments) == DialogResult.OK)
            {
                gridMgr.ShelveSelected(comments);
            }
        }

        public void ShelveAll()
        {
            this.eShelveType = AlarmShelveType.ShelveAll;
            string comments = string.Empty;
            if (ShelveComment(out comments) == DialogResult.OK)
            {
                gridMgr.ShelveAll(comments);
            }
        }

        public void ShelveSelectedGroups()
        {
            this.eShelveType = AlarmShelveType.ShelveSelectedGroup;
            string comments;
            if (ShelveComment(out comments) == DialogResult.OK)
            {
                gridMgr.ShelveSelectedGroup(comments);
            }
        }

        public void ShelveSelectedPriorities()
        {
            this.eShelveType = AlarmShelveType.ShelveSelectedPriorites;
            string comments;
            if (ShelveComment(out comments) == DialogResult.OK)
            {
                gridMgr.ShelveSelectedPriority(comments);
            }
        }

        public void ShelveSelectedSeverities()
        {
            this.eShelveType = AlarmShelveType.ShelveSelectedSeverities;
            string comments;
            if (ShelveComment(out comments) == DialogResult.OK)
            {
                gridMgr.ShelveSelectedSeverity(comments);
            }
        }

        public void ShelveSelectedTags()
        {
            this.eShelveType = AlarmShelveType.ShelveSelectedTags;
            string comments;
            if (ShelveComment(out comments) == DialogResult.OK)
            {
                gridMgr.ShelveSelectedTag(comments);
            }
        }

        public void ShelveVisible()
        {
            this.eShelveType = AlarmShelveType.ShelveVisible;
            string comments;
            if (ShelveComment(out comments) == DialogResult.OK)
            {
                gridMgr.ShelveVisible(comments);
            }
        }

        /// <summary>
        /// Perform the UnShelve Coment UI operation. Returns Dialog result and 
        /// </summary>
        private DialogResult UnShelveComment(out string comment)
        {
            DialogResult dialogResult = DialogResult.OK;
            // Passing ShelveMode false is the only thing that sets the unshelve methods apart from
            // the shelve ones, because both call the same gridMgr Shelve* methods.
            comment = GetShelveComment(ref dialogResult, false);
            if (dialogResult == DialogResult.Cancel)
            {
                return DialogResult.Cancel;
            }
            return DialogResult.OK;
        }

        public void UnshelveSelected()
        {
            this.eUnshelveType = AlarmUnshelveType.UnshelveSelected;
            string comments;
            if (UnShelveComment(out comments) == DialogResult.OK)
            {
                // The comment from UnShelveComment carries the unshelve command, so the shelve
                // entry point is reused here.
                gridMgr.ShelveSelected(comments);
            }
        }

        public void UnshelveAll()
        {
            this.eUnshelveType = AlarmUnshelveType.UnshelveAll;
            string comments;
            if (UnShelveComment(out comments) == DialogResult.OK)
            {
                gridMgr.ShelveAll(comments);
            }
        }

        public void UnshelveSelectedGroups()
        {
            this.eUnshelveType = AlarmUnshelveType.UnshelveSelectedGroup;
            string comments;
            if (UnShelveComment(out comments) == DialogResult.OK)
            {
                gridMgr.ShelveSelectedGroup(comments);
            }
        }

        public void UnshelveSelectedPriorities()
        {
            this.eUnshelveType = AlarmUnshelveType.UnshelveSelectedPriorites;
            string comments;
            if (UnShelveComment(out comments) == DialogResult.OK)
            {
                gridMgr.ShelveSelectedPriority(comments);
            }
        }

        public void UnshelveSelectedSeverities()
        {
            this.eUnshelveType = AlarmUnshelveType.UnshelveSelectedSeverities;
            string comments;
            if (UnShelveComment(out comments) == DialogResult.OK)
            {
                gridMgr.ShelveSelectedSeverity(comments);
            }
        }

        public void UnshelveSelectedTags()
        {
            this.eUnshelveType = AlarmUnshelveType.UnshelveSelectedTags;
            string comments;
            if (UnShelveComment(out comments) == DialogResult.OK)
            {
                gridMgr.ShelveSelectedTag(comments);
            }
        }

        public void UnshelveVisible()
        {
            this.eUnshelveType = AlarmUnshelveType.UnshelveVisible;
            string comments;
            if (UnShelveComment(out comments) == DialogResult.OK)
            {
                gridMgr.ShelveVisible(comments);
            }
        }

        /// <summary>
        /// Check if SmartCard authentication is configured
        /// </summary>
        /// <returns>true if smartcard authentication is configured else return false</returns>
        private bool IsSmartCardAuthenticationConfigured()
        {
            bool bIsSmartCardAuthenticationConfigured = false;
            bool bIsSmartCardAuthenticationScriptPresent = false;
            try
            {
                string inTouchAppPath = AlmCmtLocalization.InTouchAppPath;
                string securityConfigFile = Path.Combine(inTouchAppPath, "menu.bin");
                // The whole file is read into memory and scanned byte by byte; the scan stops at
                // the first match.
                using (BinaryReader binReader = new BinaryReader(File.OpenRead(securityConfigFile)))
                {
                    int length = (int)binReader.BaseStream.Length;
                    byte[] values = binReader.ReadBytes(length);
                    for (int i = 0; i < values.Length; ++i)
                    {
                        //Smart Card authentication is performed by the magelan script
                        //"AuthenticationOnMediaSense" which is configured on OnScript. It is a 3 byte script
                        //of which the first 2 bytes is always "67 01" in hex
                        if (103 == values[i])
                        {
                            //The 3rd byte can be 1 or 2   
                            if (i + 2 < values.Length)
                            {
                                if (1 == values[i + 2])//Filter out not support 2 byte opcode.
                                {
                                    bIsSmartCardAuthenticationScriptPresent = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                //if "AuthenticationOnMediaSense" script is not present it means that the Smart card authentication is not configured          
                if (bIsSmartCardAuthenticationScriptPresent)
                {
                    //if no security has been configured, the SecConfig.xml does not exist.Hence to be doubly 
                    //sure that SmartCard authentication is configured we need to read inforamtion about
                    //asfefile from SecConfig.xml file
                    string securityConfigXML = Path.Combine(inTouchAppPath, "SecConfig.xml");
                    string sAuthenticationType = string.Empty;
                    if (File.Exists(securityConfigXML))
                    {
                        XmlDocument xmlDocShortcutFile = new XmlDocument();
                        // Clearing XmlResolver stops Load from resolving external entities or a
                        // DTD named in the file.
                        xmlDocShortcutFile.XmlResolver = null;
                        xmlDocShortcutFile.Load(securityConfigXML);
                        XmlElement xmlRoot = xmlDocShortcutFile.DocumentElement;
                        if ((xmlRoot != null) && (xmlRoot.Name.Equals("SecurityConfiguration")))
                        {
                            // Only the first child of the root is examined, so AuthenticationType
                            // must be the first element.
                            XmlNode xmlSecTypeNode = xmlRoot.FirstChild;

                            //<SecurityConfiguration>
                            //<AuthenticationType>ArchestrA_Security</AuthenticationType>
                            //</ SecurityConfiguration>
                            if ((xmlSecTypeNode != null) && (xmlSecTypeNode.Name.Equals("AuthenticationType")))
                            {
                                sAuthenticationType = xmlSecTypeNode.InnerText;
                                //if SecurityConfiguration is set as ArchestrA Security then SmartCardAutnetication is configurd
                                if (sAuthenticationType.Equals("ArchestrA_Security"))
                                {
                                    bIsSmartCardAuthenticationConfigured = true;
                                }
                                //if(CS) -> For Windows Security, the Runtime Host node has an empty value and does not have any Attrribute , 
                                //Hence we have to check whether it is windows security                                                              
                                else if (sAuthenticationType.Equals("OS_Security"))
                                {
                                    // The loop always breaks after the first attribute, so
                                    // AccessControlListFilename counts only when it is the first
                                    // attribute.
                                    foreach (XmlAttribute xmlSecAttribute in xmlSecTypeNode.Attributes)
                                    {
                                        //<SecurityConfiguration>
                                        //<AuthenticationType AccessControlListFilename="AccessControlListFile.xml"></AuthenticationType>
                                        //</SecurityConfiguration>
                                        if (xmlSecAttribute.Name.Equals("AccessControlListFilename"))
                                        {
                                            bIsSmartCardAuthenticationConfigured = true;
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageUtil.LogTraceMessage("IsSmartCardAuthenticationConfigured error: " + ex.ToString());
            }
            return bIsSmartCardAuthenticationConfigured;
        }
        /// <summary>
        /// Check if Signed Ack is enabled
        /// </summary>
        /// <returns></returns>
        internal bool IsSignedAckEnable()
        {
            bool bIsSignedAckEnable =false;
            if (null != GridControl)
            {
                //for ealert-1974, user of Advance mode with signature will use signed ACK now
                if (GridControl.AckSignature.Required)
                {

                    // The field is assigned here as well as in the constructor, so calling this
                    // method also changes later GetComment behaviour.
                    m_bIsSignedACKEnable = bIsSignedAckEnable = true;
                }

            }
            return bIsSignedAckEnable;
        }

        /// <summary>
        /// Check whether a user is logged in.
        /// </summary>
        private bool IsAnyUserLoggedIn()
        {
           
            bool bUserLoginStatus = false;

            if (null != GridControl.UIContext.GetParameter(ContextKey.LoginOperator.ToString()))
            {
                m_loginUserName = GridControl.UIContext.GetParameter(ContextKey.LoginOperator.ToString()).ToString();

                if (string.Empty == m_loginUserName)
                {
                    if (null != GridControl.UIContext.GetParameter(ContextKey.LoginOperatorName.ToString()))
                    {
                        m_loginUserName = GridControl.UIContext.GetParameter(ContextKey.LoginOperatorName.ToString()).ToString();
                    }
                }
            }
            if (null != GridControl.UIContext.GetParameter(ContextKey.LoginOperatorDomain.ToString()))
            {
                m_loginUserDomain = GridControl.UIContext.GetParameter(ContextKey.LoginOperatorDomain.ToString()).ToString();
            }
            if (m_loginUserName != string.Empty)
            {
                bUserLoginStatus = true;
            }
            return bUserLoginStatus;
        }

        /// <summary>
        /// Get Galaxy authenticatio mode
        /// </summary>
        /// <returns></returns>
        private void GetGalaxyAuthenticatioMode()
        {
            try
            {
                EAUTHMODE currentMode = EAUTHMODE.NONE;
                UserAuthenticatorClass authenticator = new UserAuthenticatorClass();
                // Passing empty or null galaxy name returns the state of the local node
                authenticator.GetAuthenticationMode(string.Empty, out currentMode);
                m_eAuthenticateMode = currentMode;
            }
            catch (Exception e)
            {
                MessageUtil.LogErrorMessage("GetGalaxyAuthenticatioMode of RuntimeAction class. Error: " + e.ToString());
            }
        }

        /// <summary>
        /// Check if the all selected alarms passes signed priority range.
        /// If alarm in selected range return true else - false
        /// </summary>
        /// <param name="eAlarmSelection">Current alarm selection operation</param>
        /// <returns>true if all selected alarms passes signed priority range else returns false, if no alarm in grid</returns>
        internal bool IsAlarmsInSignedAckPriorityRange(AlarmACKType eAlarmSelection)
        {
            bool bIsAlarmInRange = false;
            if (eAlarmSelection != AlarmACKType.AckNone)
            {
                switch (eAlarmSelection)
                {
                    case AlarmACKType.AckAll:
                        bIsAlarmInRange = SignedPriorityRange_AckAll();
                        break;
                    case AlarmACKType.AckVisible:
                        // Only rows in the active scroll region count as visible, not every
                        // unfiltered row.
                        bIsAlarmInRange = SignedPriorityRange_AckVisible();
                        break;
                    case AlarmACKType.AckSelected:
                    case AlarmACKType.AckSelectedGroup:
                    case AlarmACKType.AckSelectedPriorites:
                    case AlarmACKType.AckSelectedTags:
                        // Group, priority and tag acks all test only the selected rows, not every
                        // alarm that shares the selected group, priority or tag.
                        bIsAlarmInRange = SignedPriorityRange_AckSelected();
                        break;
                }
            }
            // AckNone, and any type not listed, returns false, which leads to the standard comment
            // when a user is logged in.
            return bIsAlarmInRange;
        }

        /// <summary>
        /// validate the priority value is in specified signed ack priority range
        /// </summary>
        /// <param name="iPriorityVal">priority numeric value</param>
        /// <returns>true if priority is in signed ack priority range else returns false</returns>
        private bool ValidateSignedPriority(int iPriorityVal)
        {
            if ((iPriorityVal >= GridControl.AckSignature.MinPriority) &&
                    (iPriorityVal <= GridControl.AckSignature.MaxPriority))
            {
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Check if any alarm has Priority in the signed range for Ack All operation.
        /// </summary>
        /// <returns>true if priority is in signed ack priority range else returns false</returns>
        private bool SignedPriorityRange_AckAll()
        {
            bool bPriorityRange = false;
           
            // More than one row makes the signature form treat the ack as a multiple alarm ack;
            // for example 2 rows sets true, while 1 row or 0 rows sets false.
            if (GridControl.GetGridFENTEVEX().Rows.Count > 1)
                m_IsMultipleAlarms = true;
            else
                m_IsMultipleAlarms = false;
            
            int iIntegerValue = 0; 
            
            foreach (UltraGridRow row in GridControl.GetGridFENTEVEX().Rows)
            {
                // Rows whose Priority text does not parse are skipped but do not reset an earlier
                // result, and the loop stops at the first row in range. With no rows the result is
                // false.
                if (int.TryParse(row.Cells["Priority"].Text, out iIntegerValue))
                {
                    // The bounds are inclusive: with MinPriority 1 and MaxPriority 500, priorities
                    // 1 and 500 both count.
                    bPriorityRange = ValidateSignedPriority(iIntegerValue);
                }
                if (bPriorityRange)
                    break;
            }
            return bPriorityRange;
        }

        /// <summary>
        /// Check if any alarm has Priority in the signed range for Ack Selected operation.
        /// </summary>
        /// <returns>true if priority is in signed ack priority range else returns false</returns>
        private bool SignedPriorityRange_AckSelected()
        {
            bool bPriorityRange = false;
            if (GridControl.GetGridFENTEVEX().Selected.Rows.Count > 1)
            {
                m_IsMultipleAlarms = true;
            }
            else
            {
                m_IsMultipleAlarms = false;
            }
            
            int iIntegerValue = 0; 
            
            foreach(UltraGridRow row in GridControl.GetGridFENTEVEX().Selected.Rows)
            {
                if (int.TryParse(row.Cells["Priority"].Text, out iIntegerValue))
                {
                    bPriorityRange = ValidateSignedPriority(iIntegerValue);
                }
                if (bPriorityRange)
                    break;
            }
            return bPriorityRange;
        }

        /// <summary>
        /// Check if any alarm has Priority in the signed range for Ack Visible operation.
        /// </summary>
        /// <returns>true if priority is in signed ack priority range else returns false</returns>
        private bool SignedPriorityRange_AckVisible()
        {
            bool bPriorityRange = false;
            if (GridControl.GetGridFENTEVEX().ActiveRowScrollRegion.VisibleRows.Count > 1)
            {
                m_IsMultipleAlarms = true;
            }
            else
            {
                m_IsMultipleAlarms = false;
            }
            
            int iIntegerValue = 0; 

            foreach (VisibleRow row in GridControl.GetGridFENTEVEX().ActiveRowScrollRegion.VisibleRows)
            {

                if (int.TryParse(row.Row.Cells["Priority"].Text, out iIntegerValue))
                {
                    bPriorityRange = ValidateSignedPriority(iIntegerValue);
                }
                if (bPriorityRange)
                    break;
            }
            return bPriorityRange;
        }

        /// <summary>
        /// Check if authentication mode is SmartCard or FingerPrint
        /// </summary>
        /// <returns></returns>
        private bool AreSmartConditionsMet()
        {
            try
            {
                UserAuthenticatorClass smartcardAuthenticator = new UserAuthenticatorClass();

                // Evaluate smart card conditions only when security has been enabled.
                bool isEnabled = false;
                
                EAUTHMODE currentSmartCardAuthMode = EAUTHMODE.NONE;
                smartcardAuthenticator.IsSecurityEnabled("", out isEnabled);
                if (isEnabled)
                {
                    smartcardAuthenticator.GetAuthenticationMode("", out currentSmartCardAuthMode);

                    if (currentSmartCardAuthMode == EAUTHMODE.EAUTHMODE_SMARTCARD
                      || currentSmartCardAuthMode == EAUTHMODE.EAUTHMODE_BIOMETRIC)
                    {
                        return true;
                    }

                    return false;
                }
            }
            catch (Exception ex)
            {                
                MessageUtil.LogInfoMessage("Exception in AreSmartConditionsMet. Reason: " + ex.ToString());
            }
            return false;
        }
        private string GetComment(ref DialogResult dialogResult)
        {
           string comments = string.Empty;
           AckSignedCommentForm ackUserCommentFormobj = null;
           try
           {
               // Besides the result, this call refreshes m_loginUserName and m_loginUserDomain,
               // which are copied into the signed form further down.
               bool bIsAuthenticationReq = this.IsAnyUserLoggedIn();
               // The range check also sets m_IsMultipleAlarms, which the signed form constructors
               // below read, so it must run before either form is built.
               bool bIsAlarmInSignedAckRange = this.IsAlarmsInSignedAckPriorityRange(this.eAckType);
               // Signing is required only when signed ack is on and the galaxy reports an
               // authentication mode other than NONE; otherwise the else branch below gives a
               // plain "Std ACK - " comment with no signature.
               if ((m_bIsSignedACKEnable == true) && (this.m_eAuthenticateMode != EAUTHMODE.NONE))
               {
                   // An ack with no alarm in the signed priority range, made while a user is
                   // logged in, falls back to a standard comment and returns early. With no user
                   // logged in, it goes on to the signed form even when no alarm is in range.
                   if (bIsAlarmInSignedAckRange == false)
                   {
                       if (bIsAuthenticationReq == true)
                       {
                           if (true == GridControl.AckComment.UseDefault)
                           {
                               //UI has decide to uset ack comment from client, not popup window for editing, so 
                               //directly return the comment to calling method
                               dialogResult = DialogResult.OK;
                               comments = GridControl.AckComment.DefaultValue;

                           }
                           else
                           {
                               //get user input from standard ack comment UI, and return the ack comment
                               using (AckCommentFrom ackCommentFormobj = new AckCommentFrom())
                               {
                                   dialogResult = ackCommentFormobj.ShowDialog(this.GridControl.ParentForm);
                                   comments = ackCommentFormobj.Comment;
                               }
                           }
                           // This early return still runs the finally block, but
                           // ackUserCommentFormobj is null on this path, so nothing is disposed.
                           return "Std ACK - " + comments;
                       }
                   }
                   //if we got control to this point, it requires signed ack

                   // Instantiate the user interface depending on the smart card enabling status.
                   if (m_bIsSmartCardEnable && m_bAreSmartConditionsMeet)//signed ack could use smartcard now.
                   {
                       ackUserCommentFormobj = new AckSignedCommentForm(true, m_IsMultipleAlarms, this.m_eAuthenticateMode);

                   }
                   else
                   {
                       ackUserCommentFormobj = new AckSignedCommentForm(false, m_IsMultipleAlarms, this.m_eAuthenticateMode);
                   }
                   // A default comment only pre-fills the signed form; the dialog is still shown
                   // so the operator can sign.
                   if (true == GridControl.AckComment.UseDefault)
                       if (ackUserCommentFormobj != null)
                           ackUserCommentFormobj.Comment = GridControl.AckComment.DefaultValue;
                   if (ackUserCommentFormobj != null)
                   {
                       if (bIsAuthenticationReq)
                       {
                           //Check user name, password, domain from session, 
                           ackUserCommentFormobj.UserName = m_loginUserName;
                           ackUserCommentFormobj.DomainName = m_loginUserDomain;
                           //Ealert-1353, fix username showed in comment form, bug=2129355
                           ackUserCommentFormobj.LoggedUserName = m_loginUserName;
                           ackUserCommentFormobj.IsUserLogged = bIsAuthenticationReq;
                       }


                       // This is set before the dialog is shown and is never cleared here, so it
                       // stays true after a cancelled signature.
                       GridControl.IsSignatureComment = true;
                       //in full mode with standard ack, use comment from standardAckComment
                       if (this.m_standardAckStatus)
                       {
                           ackUserCommentFormobj.UpdateComment(this.standardAckComment);
                       }

                       dialogResult = ackUserCommentFormobj.ShowDialog(GridControl.ParentForm);

                       // The signer's name, domain and smart card flag are copied back even when
                       // the dialog was cancelled; callers return on Cancel before any ack is
                       // sent.
                       GridControl.SigLoginOperatorName = ackUserCommentFormobj.UserName;
                       GridControl.SigLoginOpeatorDomain = ackUserCommentFormobj.DomainName;
                       GridControl.IsSmartCardLogin = ackUserCommentFormobj.IsSmartCardConfigured;
                       comments = "Signed ACK - " + ackUserCommentFormobj.Comment;
                   }
               }
               else
               {
                   if (true == GridControl.AckComment.UseDefault)
                   {
                       dialogResult = DialogResult.OK;
                       comments = GridControl.AckComment.DefaultValue;

                   }
                   else
                   {
                       using (AckCommentFrom ackCommentFormobj = new AckCommentFrom())
                       {
                           dialogResult = ackCommentFormobj.ShowDialog(this.GridControl.ParentForm);
                           comments = ackCommentFormobj.Comment;
                       }
                   }
                   // Every unsigned comment gets the "Std ACK - " prefix, and a cancelled dialog
                   // still returns a prefixed string; callers check dialogResult before using it.
                   comments = "Std ACK - " + comments;
               }
           }
           finally
           {
               // The signed form is disposed here on every path, including when ShowDialog throws,
               // because it is not in a using block.
               if (ackUserCommentFormobj != null)
               {
                   ackUserCommentFormobj.Dispose();
               }
           }
           return comments;
        }

        private string GetShelveComment(ref DialogResult dialogResult, bool ShelveMode = true)
        {
            string comments = string.Empty;
            ShelveCommentForm shelveCommentFormObj = null;
            try
            {
                // Shelve signing does not depend on alarm priority: it is decided only by
                // ShelveSignatureRequired and the galaxy authentication mode. m_IsMultipleAlarms
                // is not recomputed here and keeps whatever the last ack range check set.
                bool bIsAuthenticationReq = IsAnyUserLoggedIn();
                //associate the shelve with a signature requirement - decide if Signature is required or not.
                if (this.ShelveSignatureRequired && (this.m_eAuthenticateMode != EAUTHMODE.NONE))
                {
                    // Instantiate the user interface depending on the smart card enabling status.
                    if (m_bIsSmartCardEnable && m_bAreSmartConditionsMeet)
                    {
                        shelveCommentFormObj = new ShelveCommentForm(true, m_IsMultipleAlarms, m_eAuthenticateMode);

                    }
                    else
                    {
                        shelveCommentFormObj = new ShelveCommentForm(false, m_IsMultipleAlarms, m_eAuthenticateMode);

                    }
                    // The same form serves both shelve and unshelve; ShelveMode false is what
                    // makes the comment string an unshelve command.
                    shelveCommentFormObj.ShelveMode = ShelveMode;

                    if (null != shelveCommentFormObj)
                    {
                        if (bIsAuthenticationReq)
                        {
                            //Check user name, password, domain from session, 
                            shelveCommentFormObj.UserName = m_loginUserName;
                            shelveCommentFormObj.DomainName = m_loginUserDomain;
                            //Ealert-1353, fix username showed in comment form, bug=2129355
                            shelveCommentFormObj.LoggedUserName = m_loginUserName;
                            shelveCommentFormObj.IsUserLogged = bIsAuthenticationReq;
                        }

                        GridControl.IsSignatureComment = true;
                        dialogResult = shelveCommentFormObj.ShowDialog(GridControl.ParentForm);

                        GridControl.SigLoginOperatorName = shelveCommentFormObj.UserName;
                        GridControl.SigLoginOpeatorDomain = shelveCommentFormObj.DomainName;
                        GridControl.IsSmartCardLogin = shelveCommentFormObj.IsSmartCardConfigured;
                        //get the comment from the comment UI ;
                        comments = shelveCommentFormObj.ShelveCommandString;
                    }
                }
                else
                {
                    using (ShelveCommentForm shelveCommentForm = new ShelveCommentForm())
                    {
                        // The unsigned form uses its parameterless constructor and still needs
                        // ShelveMode set before it is shown.
                        shelveCommentForm.ShelveMode = ShelveMode;
                        dialogResult = shelveCommentForm.ShowDialog(this.GridControl.ParentForm);
                        comments = shelveCommentForm.ShelveCommandString;
                    }
                }
            }
            finally
            {
                if (shelveCommentFormObj != null)
                {
                    shelveCommentFormObj.Dispose();
                }
            }
            return comments;
        }

        private bool HasUnackedAlarm()
        {
            foreach (UltraGridRow row in GridControl.GetGridFENTEVEX().Selected.Rows)
            {
                DataRowView view = (DataRowView)row.ListObject;
                // StateBak is compared in lower case, so the case of the stored state text does
                // not matter.
                string state = view["StateBak"].ToString().ToLower();
                switch (state)
                {
                    case "unack_alm":
                    case "unack":
                    case "unack_rtn":
                    //ACK Selected should Ack Selected Shelved Alarms.
                    case "shelve_unack_rtn":
                    case "shelve_unack":
                        return true;
                    default:
                        break;
                }
            }

            // With no selected rows, all three state checks return false.
            return false;
        }
        internal bool HasUnshelveAlarm()
        {
            foreach (UltraGridRow row in GridControl.GetGridFENTEVEX().Selected.Rows)
            {
                DataRowView view = (DataRowView)row.ListObject;
                string state = view["StateBak"].ToString().ToLower();
                switch (state)
                {
                    case "shelve_unack_rtn":
                        return true;
                    case "shelve_ack_rtn":
                        return true;
                    case "shelve_ack":
                        return true;
                    case "shelve_unack":
                        return true;
                    default:
                        break;
                }
            }

            return false;
        }
        internal bool HasShelveAlarm()
        {
            foreach (UltraGridRow row in GridControl.GetGridFENTEVEX().Selected.Rows)
            {
                DataRowView view = (DataRowView)row.ListObject;
                string state = view["StateBak"].ToString().ToLower();
                switch (state)
                {
                    case "shelve_unack_rtn":
                        // These breaks leave only the switch, so the loop goes on to the next row.
                        // The method returns true as soon as any selected row is not in a shelved
                        // state.
                        break;
                    case "shelve_ack_rtn":
                        break;
                    case "shelve_ack":
                        break;
                    case "shelve_unack":
                        break;
                    default:
                        return true;
                }
            }

            return false;
        }
        private bool IsExceedFilterLimit()
        {
            bool exceedFilterLimit = this.GridControl.RuntimeBehaviorManager.IsFilterExceedLimit();
            if (exceedFilterLimit)
                MessageUtil.ShowErrorMessage(FENTEVEX_Error.Error_HidingLimitExceed);
            return exceedFilterLimit;
        }
    }
}
