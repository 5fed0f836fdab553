/*
 * Acknowledges alarms shown in the alarm grid, chosen by scope. The scope can be every row, the
 * rows in view, the selected rows, alarms sharing group, priority or tag with selected rows, or an
 * explicit provider, group, tag and priority range. Each entry point scans grid rows, maps each
 * row to an Alarm through ColumnsManager, filters it, and applies the requested comment with
 * CheckAndSubstitueEmptyComment. The collected list goes to AckAlarms, which stamps the operator
 * identity and sends it to DistributeAlarmManager, and then RebindForHide is called on the grid.
 * Nothing is sent and no rebind happens when no alarm qualifies.
 */
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.Common.Util;
using ArchestrA.AlarmGrid.Entity.Alarm;
using ArchestrA.AlarmGrid.Entity.Configuration;
using ArchestrA.AlarmGrid.Logic.AlarmManager;
using ArchestrA.AlarmGrid.UI.Grid.GridManager;
using Infragistics.Win.UltraWinGrid;
using System;
using System.Collections.Generic;

namespace ArchestrA.AlarmGrid.UI.Grid.GridManager
{
    public class AcknowledgeManager : BaseManager
    {
        
        #region Construcotr
        /// <summary>
        /// This constructor leaves GridControl unset, and every method here reads GridControl, so
        /// an instance made this way cannot acknowledge anything until GridControl is set.
        /// </summary>
        AcknowledgeManager()
        { }

        public AcknowledgeManager(AlarmClient controlGrid)
        {
            GridControl = controlGrid;
        }
        #endregion

        #region Public Methods
        /// <summary>
        ///  rebind to make sure hide tag and group work after acked
        /// </summary>
        public void AckAll(string comment)
        {
            // Every row in the grid's Rows collection is considered, not just the rows in view.
            // Rows that map to no Alarm are skipped, as are alarms that CheckACKExist rejects
            // while the grid is frozen.
            Alarm currentAlarm = null;
            List<Alarm> alarmList = new List<Alarm>();
            foreach (UltraGridRow currentRow in GridControl.GetGridFENTEVEX().Rows)
            {
                currentAlarm = GridControl.ColumnsManager.GetAlarmFromRow(currentRow);
                if (currentAlarm == null)
                {
                    continue;
                }

                if (!CheckACKExist(currentAlarm))
                {
                    continue;
                }

                CheckAndSubstitueEmptyComment(comment, currentAlarm);
                alarmList.Add(currentAlarm);
               
            }

            // Acknowledging and rebinding only when at least one alarm qualified avoids an empty
            // call to the alarm service and a needless rebind.
            if (alarmList.Count > 0)
            {
                AckAlarms(alarmList);
                GridControl.RebindForHide();
            }
        }


        /// <summary>
        /// ack all current visible alarms
        /// </summary>
        public void AckVisible(String comment)
        {
            Alarm currentAlarm = null;
            List<Alarm> alarmList = new List<Alarm>();
            // The method works out how many rows fit in the scroll region's usable height, then
            // acknowledges at most that many entries of VisibleRows. A row only partly shown at
            // the bottom is left out unless at least 70% of it fits.
            int gridHeight = GridControl.GetGridFENTEVEX().ActiveRowScrollRegion.Height;
            int rows = 0;
            if (GridControl.ShowHeading)
                gridHeight = gridHeight - 26;

            //when horizonal scroller is at bottom, row calculation is wrong, so minus 16 to make it right.
            if (GridControl.AlarmStatusManager.HasHorizontalScrollBar(GridControl.GetGridFENTEVEX()))
                gridHeight = gridHeight - 16;

            // With no first row there is no row height to divide by, so the method returns without
            // acknowledging anything.
            if (GridControl.GetGridFENTEVEX().ActiveRowScrollRegion.FirstRow == null)
                return;
            double rowCross = (double)gridHeight / (double)GridControl.GetGridFENTEVEX().ActiveRowScrollRegion.FirstRow.Height;
            // Example: a usable height of 136 with rows 20 high gives 6.8. The fraction 0.8 is at
            // least 0.7, so Math.Round gives 7 rows. A height of 130 gives 6.5, and the fraction
            // 0.5 is below 0.7, so the count stays at 6.
            int showRowInt = (int)rowCross;
            
            //the varable rowCross have a substep line in viewport, so make sure one substep line can hide correctly
            //exp: vertical scroller is in middle, show row 6 as normal, and make row 7 invisible.
            //     vertical scroller is at end, show row 6 as normal(one substep line is invisible)
            if(rowCross-showRowInt >=0.7)
                rows = Convert.ToInt32(Math.Round(rowCross));
            else            
                rows = showRowInt;
            // rowCount counts VisibleRows entries from the top, including entries whose row maps
            // to no Alarm, so those still use up a slot of the limit.
            int rowCount = 0;
            foreach (VisibleRow row in GridControl.GetGridFENTEVEX().ActiveRowScrollRegion.VisibleRows)
            {
                rowCount++;
                if (rowCount > rows)
                {
                    break;
                }
                currentAlarm = GridControl.ColumnsManager.GetAlarmFromRow(row.Row);
                if (currentAlarm == null)
                {
                    continue;
                }

                if (!CheckACKExist(currentAlarm))
                {
                    continue;
                }

                CheckAndSubstitueEmptyComment(comment, currentAlarm);
                alarmList.Add(currentAlarm);
            }

            if (alarmList.Count > 0)
            {
                AckAlarms(alarmList);
                GridControl.RebindForHide();
            }
        }


        /// <summary>
        /// Acknowledge all the select alarms
        /// </summary>
        public void AckSelected(String comment)
        {
            Alarm currentAlarm = null;
            List<Alarm> alarmList = new List<Alarm>();
            // Only rows in the grid's Selected collection are considered. The filtering is the
            // same as in AckAll.
            foreach (UltraGridRow currentRow in GridControl.GetGridFENTEVEX().Selected.Rows)
            {
                currentAlarm = GridControl.ColumnsManager.GetAlarmFromRow(currentRow);
                if (currentAlarm == null)
                {
                    continue;
                }

                if (!CheckACKExist(currentAlarm))
                {
                    continue;
                }

                CheckAndSubstitueEmptyComment(comment, currentAlarm);
                alarmList.Add(currentAlarm);
            }

            if (alarmList.Count > 0)
            {
                AckAlarms(alarmList);
                GridControl.RebindForHide();
            }
        }

        /// <summary>
        /// If the comment is exactly one of the two prefixes, that prefix is put in front of the
        /// alarm's own comment after it passes through StringUtil.CheckNull. For example, "Std ACK
        /// - " with an existing comment "Pump trip" becomes "Std ACK - Pump trip". Any other
        /// non-empty comment replaces the alarm's comment. A null or empty comment leaves it
        /// untouched.
        /// </summary>
        private static void CheckAndSubstitueEmptyComment(String comment, Alarm currentAlarm)
        {
            if (comment == "Std ACK - ")
            {
                currentAlarm.AlarmComment = "Std ACK - " + StringUtil.CheckNull(currentAlarm.AlarmComment);
            }
            else if (comment == "Signed ACK - ")
            {
                currentAlarm.AlarmComment = "Signed ACK - " + StringUtil.CheckNull(currentAlarm.AlarmComment);
            }
            else
            {
                if (!String.IsNullOrEmpty(comment))
                    currentAlarm.AlarmComment = comment;
            }
        }

        /// <summary>
        /// acknowledge selected group row
        /// </summary>
        /// <param name="comment"></param>
        public void AckSelectedGroup(String comment)
        {
            // Each selected row becomes a rule holding its Provider and Group cell text.
            // AckAlarmsByType then scans all grid rows, so every alarm in the same provider and
            // group is acknowledged, not only the selected rows.
            List<AckRule> ackRuleList = new List<AckRule>();
            foreach (UltraGridRow currentRow in GridControl.GetGridFENTEVEX().Selected.Rows)
            {
                AckRule ackRule = GetAckRuleFromRow(currentRow, AckRuleType.Group);
                ackRuleList.Add(ackRule);
            }
            AckAlarmsByType(AckRuleType.Group, comment, ackRuleList);
        }

        /// <summary>
        /// acknowledge selected priority row
        /// </summary>
        /// <param name="comment"></param>
        public void AckSelectedPriority(String comment)
        {
            // Each rule sets both FromPriority and ToPriority to the row's own priority, so a
            // match needs the same provider, group and exact priority. A Priority cell whose text
            // is not an integer makes int.Parse throw before anything is acknowledged.
            List<AckRule> ackRuleList = new List<AckRule>();
            foreach (UltraGridRow currentRow in GridControl.GetGridFENTEVEX().Selected.Rows)
            {
                AckRule ackRule = GetAckRuleFromRow(currentRow, AckRuleType.Priority);
                ackRuleList.Add(ackRule);
            }
            AckAlarmsByType(AckRuleType.Priority, comment, ackRuleList);

        }

        /// <summary>
        /// acknowledge selected tag row
        /// </summary>
        /// <param name="comment"></param>
        public void AckSelectedTag(String comment)
        {
            // This adds the row's Name cell to the priority match, compared against each alarm's
            // TagName.
            List<AckRule> ackRuleList = new List<AckRule>();
            foreach (UltraGridRow currentRow in GridControl.GetGridFENTEVEX().Selected.Rows)
            {
                AckRule ackRule = GetAckRuleFromRow(currentRow, AckRuleType.Tag);
                ackRuleList.Add(ackRule);
            }
            AckAlarmsByType(AckRuleType.Tag, comment, ackRuleList);
        }

        /// <summary>
        /// Passing an empty tag and zero priorities makes AckRows skip those filters, so only
        /// provider and group decide.
        /// </summary>
        public void AckGroup(string providerName, String groupName, String comment)
        {
            AckRows(providerName, groupName, "", 0, 0, comment);
        }
        /// <summary>
        /// A bound of zero or less on either side leaves that side of the priority range open.
        /// </summary>
        public void AckPriority(string providerName, String groupName, String comment, int fromPiority, int toPiority)
        {
            AckRows(providerName, groupName, "", fromPiority, toPiority, comment);
        }
        public void AckTag(string providerName, String groupName, String tag, int fromPiority, int toPiority, String comment)
        {
            AckRows(providerName, groupName, tag, fromPiority, toPiority, comment);
        }

        /// <summary>
        /// Returns true on the first matching rule, and an empty rule list yields false. Text
        /// comparisons ignore case through ToLower, and priority bounds are inclusive. The
        /// ackRuleType argument, not each rule's Item string, decides which fields are compared, so
        /// Group rules ignore priority and tag.
        /// </summary>
        public bool AlarmInAckRuleList(Alarm alarm, List<AckRule> ackRuleList, AckRuleType ackRuleType)
        {
            foreach (AckRule ackRule in ackRuleList)
            {
                if(ackRuleType==AckRuleType.Group)
                {
                    if (alarm.Provider.ToLower().Equals(ackRule.Provider.ToLower()) && alarm.Group.ToLower().Equals(ackRule.Group.ToLower()))
                    {
                        return true;
                    }
                }
                else if (ackRuleType == AckRuleType.Priority)
                {
                    if (alarm.Provider.ToLower().Equals(ackRule.Provider.ToLower()) && alarm.Group.ToLower().Equals(ackRule.Group.ToLower())

                        && alarm.Priority >= ackRule.FromPriority && alarm.Priority <= ackRule.ToPriority)
                    {
                        return true;
                    }
                }
                else if (ackRuleType == AckRuleType.Tag)
                {
                    if (alarm.Provider.ToLower().Equals(ackRule.Provider.ToLower()) && alarm.Group.ToLower().Equals(ackRule.Group.ToLower())

                        && alarm.Priority >= ackRule.FromPriority && alarm.Priority <= ackRule.ToPriority && alarm.TagName.ToLower().Equals(ackRule.Name.ToLower()))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Once provider and group match, each later filter can only narrow canAck. The tag applies
        /// only when it is non-empty, and each priority bound applies only when it is above zero.
        /// Example: with bounds 100 and 500, an alarm of priority 50 fails the lower bound and one
        /// of 600 fails the upper bound. Here the provider is read through
        /// AlarmManager.GetProviderName, and CheckACKExist is not applied in this path.
        /// </summary>
        private void AckRows(string providerName, string groupName, string tag, int fromPiority, int toPiority, String comment)
        {
            bool canAck = false;
            Alarm currentAlarm = null;
            List<Alarm> alarmList = new List<Alarm>();
            IAlarmManager alarmManager = new AlarmManager();

            foreach (UltraGridRow currentRow in GridControl.GetGridFENTEVEX().Rows)
            {
                canAck = false;
                currentAlarm = GridControl.ColumnsManager.GetAlarmFromRow(currentRow);
                if (currentAlarm == null)
                {
                    continue;
                }

                String currentProviderName = alarmManager.GetProviderName(currentAlarm);
                if (currentProviderName.ToLower().Equals(providerName.ToLower()) && currentAlarm.Group.ToLower().Equals(groupName.ToLower()))
                {
                    canAck = true;
                }

                if (canAck)
                {
                    if (!String.IsNullOrEmpty(tag))
                    {
                        if (currentAlarm.TagName.ToLower().Equals(tag.ToLower()))
                        {
                            canAck = true;
                        }
                        else
                        {
                            canAck = false;
                        }
                    }
                }

                if (canAck)
                {
                    if (fromPiority > 0)
                    {
                        if (currentAlarm.Priority >= fromPiority)
                        {
                            canAck = true;
                        }
                        else
                        {
                            canAck = false;
                        }
                    }
                }

                if (canAck)
                {
                    if (toPiority > 0)
                    {
                        if (currentAlarm.Priority <= toPiority)
                        {
                            canAck = true;
                        }
                        else
                        {
                            canAck = false;
                        }
                    }
                }

                if (canAck)
                {
                    CheckAndSubstitueEmptyComment(comment, currentAlarm);
                    alarmList.Add(currentAlarm);
                }
            }

            if (alarmList.Count > 0)
            {
                AckAlarms(alarmList);
                GridControl.RebindForHide();
            }
        }

        /// <summary>
        /// Fills the rule straight from the row's Provider, Group, Priority and Name cells by key.
        /// For Group rules only provider and group are filled, so priority and name keep their
        /// defaults.
        /// </summary>
        private AckRule GetAckRuleFromRow(UltraGridRow row, AckRuleType ackRuleType)
        {
            AckRule ackRule = new AckRule();
            if (ackRuleType == AckRuleType.Tag)
            {
                ackRule.Item = AckRuleType.Tag.ToString();
                ackRule.Provider = row.Cells["Provider"].Text;
                ackRule.Group = row.Cells["Group"].Text;
                ackRule.FromPriority = int.Parse(row.Cells["Priority"].Text);
                ackRule.ToPriority = int.Parse(row.Cells["Priority"].Text);
                ackRule.Name = row.Cells["Name"].Text;
            }
            else if (ackRuleType == AckRuleType.Priority)
            {
                ackRule.Item = AckRuleType.Priority.ToString();
                ackRule.Provider = row.Cells["Provider"].Text;
                ackRule.Group = row.Cells["Group"].Text;
                ackRule.FromPriority = int.Parse(row.Cells["Priority"].Text);
                ackRule.ToPriority = int.Parse(row.Cells["Priority"].Text);
            }
            else if (ackRuleType == AckRuleType.Group)
            {
                ackRule.Item = AckRuleType.Group.ToString();
                ackRule.Provider = row.Cells["Provider"].Text;
                ackRule.Group = row.Cells["Group"].Text;
            }
            return ackRule;
        }
     

        /// <summary>
        /// Acknowledge all the alarms by different ackRuleType
        /// </summary>
        private void AckAlarmsByType(AckRuleType ackRuleType, String comment, List<AckRule> ackRuleList)
        {
            Alarm currentAlarm = null;
            List<Alarm> alarmList = new List<Alarm>();
            bool isAck;
            foreach (UltraGridRow currentRow in GridControl.GetGridFENTEVEX().Rows)
            {
                currentAlarm = GridControl.ColumnsManager.GetAlarmFromRow(currentRow);
                if (currentAlarm == null)
                {
                    continue;
                }

                if (!CheckACKExist(currentAlarm))
                {
                    continue;
                }

                isAck = AlarmInAckRuleList(currentAlarm, ackRuleList, ackRuleType);

                if (isAck)
                {
                    CheckAndSubstitueEmptyComment(comment, currentAlarm);
                    alarmList.Add(currentAlarm);
                }
            }

            if (alarmList.Count > 0)
            {
                AckAlarms(alarmList);
                GridControl.RebindForHide();
            }
        }

        /// <summary>
        /// When IsSignatureComment is set, the operator identity comes from the pending signature;
        /// otherwise it comes from the UI context's login parameters, and any parameter that is
        /// absent stays empty. Example: a signature name DOM\op1 gives operator op1, full name
        /// DOM\op1 and domain DOM. A name without a backslash is used as both operator and full
        /// name, with the domain taken from SigLoginOpeatorDomain.
        /// </summary>
        private bool AckAlarms(List<Alarm> alarmList)
        {
            IDistributeAlarmManager distributeAlarmManager = new DistributeAlarmManager(GridControl.GetDataProvider());
            String loginOperator = "";
            String loginOperatorName = "";
            String loginOperatorDomain ="";
             
            if (GridControl.IsSignatureComment)
            {

                if (GridControl.SigLoginOperatorName.Contains("\\"))
                {
                    String[] names = GridControl.SigLoginOperatorName.Split('\\');
                    if (names != null && names.Length > 1)
                    {
                        loginOperator = names[1];
                        loginOperatorName = GridControl.SigLoginOperatorName;
                        loginOperatorDomain = names[0];
                    }
                }
                else
                {
                    loginOperator = GridControl.SigLoginOperatorName;
                    loginOperatorName = GridControl.SigLoginOperatorName;
                    loginOperatorDomain = GridControl.SigLoginOpeatorDomain;
                }
            }
            else
            {
                if (GridControl.UIContext.GetParameter(ContextKey.LoginOperator.ToString()) != null)
                {
                    loginOperator = GridControl.UIContext.GetParameter(ContextKey.LoginOperator.ToString()).ToString();
                }

                if (GridControl.UIContext.GetParameter(ContextKey.LoginOperatorName.ToString()) != null)
                {
                    loginOperatorName = GridControl.UIContext.GetParameter(ContextKey.LoginOperatorName.ToString()).ToString();
                }
                if (GridControl.UIContext.GetParameter(ContextKey.LoginOperatorDomain.ToString()) != null)
                {
                    loginOperatorDomain = GridControl.UIContext.GetParameter(ContextKey.LoginOperatorDomain.ToString()).ToString();
                }
            }
           

         

            // Every alarm in the batch gets the same operator fields before it is sent.
            foreach (Alarm alarm in alarmList)
            {
                alarm.Operator = loginOperator;
                alarm.OperatorFullName = loginOperatorName;
                alarm.OperatorDomain = loginOperatorDomain;
            }
            // The signature state is cleared after it has been read and before the alarms are
            // sent. The next acknowledgement therefore uses the context login unless a new
            // signature is set. Whenever the distribute call returns, the method returns true.
            GridControl.SigLoginOperatorName = string.Empty;
            GridControl.SigLoginOpeatorDomain = string.Empty;
            GridControl.IsSignatureComment = false;
            GridControl.IsSmartCardLogin = false;

            distributeAlarmManager.AckAlarms(alarmList);
            return true;
        }

        /// <summary>
        /// When the grid is not frozen, every alarm passes. When it is frozen, the alarm is looked
        /// up with GetVisibleAlarmExist. It passes only if found and its trimmed State equals
        /// unack, unack_rtn or unack_alm, ignoring case. For example, " UNACK_ALM " passes and
        /// "ack" does not.
        /// </summary>
        private bool CheckACKExist(Alarm alarm)
        {
            if (GridControl.AlarmStatusManager.IsFrozen())
            {
                Alarm alarmExist = GridControl.ColumnsManager.GetVisibleAlarmExist(alarm); 

                if (alarmExist == null) 
                { 

                    return false; 

                } 

                else 
                { 

                    String state = alarmExist.State.Trim(); 

                    if (string.Compare(state, "unack", true) == 0 || 

                        string.Compare(state, "unack_rtn", true) == 0 || 

                        string.Compare(state, "unack_alm", true) == 0) 

                    { 

                        return true; 

                    } 

                    else 

                    { 

                        return false; 

                    } 

                }
            }
            else
            {
                return true;
            }
        }
        #endregion
    }
}
