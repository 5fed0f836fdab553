/*
 * Shelves alarms shown in the alarm grid. Each public entry point picks candidate rows in one of
 * three ways: every row, the rows that fit in the visible scroll region, or the selected rows. It
 * may also match every row against provider, group, tag, priority or severity criteria, or against
 * rules built from the selected rows. Qualifying alarms have their comment set by
 * CheckAndSubstitueEmptyComment and are stamped with the operator identity by ShelveAlarms. They
 * are then sent to a DistributeAlarmManager, after which the grid is rebound. Operator and
 * signature state is shared with the grid control, and ShelveAlarms clears that signature state on
 * each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ArchestrA.AlarmGrid.UI.Grid.GridManager
{
	using ArchestrA.AlarmGrid.Common.Constants;
	using ArchestrA.AlarmGrid.Common.Log;
	using ArchestrA.AlarmGrid.Common.Util;
	using ArchestrA.AlarmGrid.Entity.Alarm;
	using ArchestrA.AlarmGrid.Entity.Configuration;
	using ArchestrA.AlarmGrid.Logic.AlarmManager;
	


	using Infragistics.Win.UltraWinGrid;

	public class ShelveManager : BaseManager
	{
		private ShelveManager()
		{
		}

		/// <summary>
		/// GridControl, inherited from BaseManager, must be set here, because every method reaches
		/// the grid rows, the columns manager and the operator state through it.
		/// </summary>
		public ShelveManager(AlarmClient controlGrid)
		{
			GridControl = controlGrid;
		}

		public void ShelveAll(string comment)
		{
			Alarm currentAlarm = null;
			List<Alarm> alarmsToShelve = new List<Alarm>();

			foreach (UltraGridRow row in GridControl.GetGridFENTEVEX().Rows)
			{
				// Rows that GetAlarmFromRow cannot map to an alarm are skipped.
				currentAlarm = GridControl.ColumnsManager.GetAlarmFromRow(row);

				if (currentAlarm == null)
					continue;

				if (!CheckShelveExist(currentAlarm))
					continue;

				CheckAndSubstitueEmptyComment(comment, currentAlarm);

				alarmsToShelve.Add(currentAlarm);
			}

			// When nothing qualified, for example on an empty grid, no shelve request is sent and
			// the grid isn't rebound.
			if (alarmsToShelve.Count > 0)
			{
				ShelveAlarms(alarmsToShelve);
				GridControl.RebindForHide();
			}
		}

		public void ShelveVisible(string comment)
		{
			Alarm currentAlarm = null;
			List<Alarm> alarmsToShelve = new List<Alarm>();

			// The usable height is the scroll region height minus 42 with headings shown, or minus
			// 17 without.
			int height = GridControl.ShowHeading? GridControl.GetGridFENTEVEX().ActiveRowScrollRegion.Height - 42 : GridControl.GetGridFENTEVEX().ActiveRowScrollRegion.Height - 17;

			// Worked example: with headings off, a 300-pixel region gives 283, and with 20-pixel
			// rows that is 14.15 rows, truncated to 14. This assumes FirstRow exists; an empty
			// region would leave it missing.
			double dRowsCountDouble = (double)height / (double)GridControl.GetGridFENTEVEX().ActiveRowScrollRegion.FirstRow.Height;
			int iRowsCount = (int)dRowsCountDouble;
			// Only without headings does a partly shown last row count: 14.75 has a fraction of at
			// least 0.7, so it rounds to 15, while 14.65 stays 14. With headings the count is
			// always truncated.
			if (!GridControl.ShowHeading && ((dRowsCountDouble - iRowsCount) >= 0.7))
			{
				iRowsCount = Convert.ToInt32(Math.Round(dRowsCountDouble));
			}
			else
			{
				iRowsCount = (int)dRowsCountDouble;
			}

			int iCount = 0;
			foreach (VisibleRow vRow in GridControl.GetGridFENTEVEX().ActiveRowScrollRegion.VisibleRows)
			{
				iCount++;
				// VisibleRows can list more rows than fit the computed height, so counting stops
				// once iRowsCount rows have been examined, including rows with no alarm.
				if(iCount > iRowsCount)
				{
					break;
				}
				currentAlarm = GridControl.ColumnsManager.GetAlarmFromRow(vRow.Row);

				if (currentAlarm == null)
					continue;

				if (!CheckShelveExist(currentAlarm))
					continue;

				CheckAndSubstitueEmptyComment(comment, currentAlarm);

				alarmsToShelve.Add(currentAlarm);
			}

			if (alarmsToShelve.Count > 0)
			{
				ShelveAlarms(alarmsToShelve);
				GridControl.RebindForHide();
			}
		}

		public void ShelveSelected(string comment)
		{
			Alarm currentAlarm = null;
			List<Alarm> alarmsToShelve = new List<Alarm>();

			foreach (UltraGridRow row in GridControl.GetGridFENTEVEX().Selected.Rows)
			{
				currentAlarm = GridControl.ColumnsManager.GetAlarmFromRow(row);

				if (currentAlarm == null)
					continue;

				if (!CheckShelveExist(currentAlarm))
					continue;

				CheckAndSubstitueEmptyComment(comment, currentAlarm);

				alarmsToShelve.Add(currentAlarm);
			}

			if (alarmsToShelve.Count > 0)
			{
				ShelveAlarms(alarmsToShelve);
				GridControl.RebindForHide();
			}
		}

		/// <summary>
		/// Sets the alarm comment in place. The two ACK prefix values are prepended to the alarm's
		/// existing comment, so "Std ACK - " with an existing "pump" gives "Std ACK - pump". Any
		/// other non-empty comment replaces the existing one, and a null or empty comment leaves it
		/// unchanged.
		/// </summary>
		private static void CheckAndSubstitueEmptyComment(string comment, Alarm currentAlarm)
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
				{
					currentAlarm.AlarmComment = comment;
				}
			}
		}

		public void ShelveSelectedGroup(string comment)
		{
			List<ShelveRule> shelveRuleList = new List<ShelveRule>();
			// The selected rows only supply the rules: ShelveAlarmsByType then scans all grid
			// rows, so unselected alarms in the same provider and group are shelved too. Two
			// selected rows with the same group add duplicate rules, which is harmless because
			// matching stops at the first hit.
			foreach (UltraGridRow row in GridControl.GetGridFENTEVEX().Selected.Rows)
			{
				ShelveRule shelveRule = GetShelveRuleFromRow(row, ShelveRuleType.Group);
				shelveRuleList.Add(shelveRule);
			}

			ShelveAlarmsByType(ShelveRuleType.Group, comment, shelveRuleList);
		}

		public void ShelveSelectedPriority(string comment)
		{
			List<ShelveRule> shelveRuleList = new List<ShelveRule>();
			foreach (UltraGridRow row in GridControl.GetGridFENTEVEX().Selected.Rows)
			{
				ShelveRule shelveRule = GetShelveRuleFromRow(row, ShelveRuleType.Priority);
				shelveRuleList.Add(shelveRule);
			}

			ShelveAlarmsByType(ShelveRuleType.Priority, comment, shelveRuleList);
		}

		public void ShelveSelectedSeverity(string comment)
		{
			List<ShelveRule> shelveRuleList = new List<ShelveRule>();
			foreach (UltraGridRow row in GridControl.GetGridFENTEVEX().Selected.Rows)
			{
				ShelveRule shelveRule = GetShelveRuleFromRow(row, ShelveRuleType.Severity);
				shelveRuleList.Add(shelveRule);
			}

			ShelveAlarmsByType(ShelveRuleType.Severity, comment, shelveRuleList);
		}

		public void ShelveSelectedTag(string comment)
		{
			List<ShelveRule> shelveRuleList = new List<ShelveRule>();
			foreach ( UltraGridRow row in GridControl.GetGridFENTEVEX().Selected.Rows )
			{
				ShelveRule shelveRule = GetShelveRuleFromRow(row, ShelveRuleType.Tag);
				shelveRuleList.Add(shelveRule);
			}

			ShelveAlarmsByType(ShelveRuleType.Tag, comment, shelveRuleList);
		}

		public void ShelveGroup(string providerName, string groupName, string comment)
		{
			this.ShelveRows(providerName, groupName, "", 0, 0, comment);
		}

		public void ShelvePriority(string providerName, string groupName, string comment, int fromPiority, int toPiority)
		{
			this.ShelveRows(providerName, groupName, "", fromPiority, toPiority, comment);
		}

		public void ShelveSeverity(string providerName, string groupName, int severity, string comment)
		{
			this.ShelveRows(providerName, groupName, "", 0, 0, comment, severity);
		}

		public void ShelveTag(string providerName, string groupName, string tag, int fromPiority, int toPiority, string comment)
		{
			this.ShelveRows(providerName, groupName, tag, fromPiority, toPiority, comment);
		}

		/// <summary>
		/// Returns true on the first rule that matches the alarm, and false for an empty list.
		/// Provider, group and tag are compared case-insensitively using ToLower. Unlike
		/// ShelveRows, the alarm's own Provider property is used here, not
		/// IAlarmManager.GetProviderName.
		/// </summary>
		public bool AlarmInShelveRuleList(Alarm alarm, List<ShelveRule> shelveRuleList, ShelveRuleType shelveRuleType)
		{
			foreach (ShelveRule shelveRule in shelveRuleList)
			{
				if (shelveRuleType == ShelveRuleType.Group)
				{
					if (alarm.Provider.ToLower().Equals(shelveRule.Provider.ToLower()) && alarm.Group.ToLower().Equals(shelveRule.Group.ToLower()))
					{
						return true;
					}
				}
				else if (shelveRuleType == ShelveRuleType.Priority)
				{
					// The priority range is inclusive at both ends. Rules built from rows have
					// FromPriority equal to ToPriority, so a rule from a priority-500 row matches
					// only priority 500 in that provider and group.
					if (alarm.Provider.ToLower().Equals(shelveRule.Provider.ToLower()) && alarm.Group.ToLower().Equals(shelveRule.Group.ToLower()) && alarm.Priority >= shelveRule.FromPriority && alarm.Priority <= shelveRule.ToPriority)
					{
						return true;
					}
				}
				else if (shelveRuleType == ShelveRuleType.Tag)
				{
					if (alarm.Provider.ToLower().Equals(shelveRule.Provider.ToLower()) && alarm.Group.ToLower().Equals(shelveRule.Group.ToLower()) && alarm.Priority >= shelveRule.FromPriority && alarm.Priority <= shelveRule.ToPriority && alarm.TagName.ToLower().Equals(shelveRule.Name.ToLower()))
					{
						return true;
					}
				}
				else if (shelveRuleType == ShelveRuleType.Severity)
				{
					// Severity is held in the alarm's User1 field and compared with the integer
					// parsed from the row's User1 cell.
					if (alarm.Provider.ToLower().Equals(shelveRule.Provider.ToLower()) && alarm.Group.ToLower().Equals(shelveRule.Group.ToLower()) && alarm.User1 == shelveRule.Severity)
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Applies each filter in turn, and any one of them can clear isToBeShelved. Provider and
		/// group must always match. Tag is checked only when non-empty, each priority bound only
		/// when above zero, and severity only when above zero. For example, ShelvePriority with
		/// bounds 2 and 5 keeps priority 3 and drops 1 and 6. ShelveGroup passes zeros, so only
		/// provider and group decide.
		/// </summary>
		private void ShelveRows(string providerName, string groupName, string tag, int fromPiority, int toPiority, string comment, int severity = 0)
		{
			bool isToBeShelved = false;
			Alarm alarm = null;
			List<Alarm> alarmsToShelve = new List<Alarm>();
			IAlarmManager newAlarmManager = new AlarmManager();

			foreach (UltraGridRow row in GridControl.GetGridFENTEVEX().Rows)
			{
				isToBeShelved = false;

				alarm = GridControl.ColumnsManager.GetAlarmFromRow(row);

				if (alarm == null)
					continue;

				// The provider name comes from a new AlarmManager rather than from alarm.Provider,
				// and is compared case-insensitively with providerName.
				string provider = newAlarmManager.GetProviderName(alarm);
				if (provider.ToLower().Equals(providerName.ToLower()) && alarm.Group.ToLower().Equals(groupName.ToLower()))
				{
					isToBeShelved = true;
				}

				if (isToBeShelved)
				{
					if (!String.IsNullOrEmpty(tag))
					{
						if (alarm.TagName.ToLower().Equals(tag.ToLower()))
						{
							isToBeShelved = true;
						}
						else
						{
							isToBeShelved = false;
						}
					}
				}

				if (isToBeShelved)
				{
					if (fromPiority > 0)
					{
						if (alarm.Priority >= fromPiority)
						{
							isToBeShelved = true;
						}
						else
						{
							isToBeShelved = false;
						}
					}
				}

				if (isToBeShelved)
				{
					if (toPiority > 0)
					{
						if (alarm.Priority <= toPiority)
						{
							isToBeShelved = true;
						}
						else
						{
							isToBeShelved = false;
						}
					}
				}

				if (isToBeShelved)
				{
					if (severity > 0)
					{
						if (alarm.User1 == severity)
						{
							isToBeShelved = true;
						}
						else
						{
							isToBeShelved = false;
						}
					}
				}

				if (isToBeShelved)
				{
					CheckAndSubstitueEmptyComment(comment, alarm);

					alarmsToShelve.Add(alarm);
				}
			}

            if (alarmsToShelve.Count > 0)
            {
                ShelveAlarms(alarmsToShelve);

                GridControl.RebindForHide();
            }
        }

		/// <summary>
		/// Copies only the cells that the given rule type compares. The Priority and User1 cells go
		/// through int.Parse, which throws FormatException if a cell's text isn't an integer, so
		/// one such selected row aborts the whole selection.
		/// </summary>
		private ShelveRule GetShelveRuleFromRow(UltraGridRow row, ShelveRuleType shelveRuleType)
		{
			ShelveRule shelveRule = new ShelveRule();

			if (shelveRuleType == ShelveRuleType.Tag)
			{
				shelveRule.Item = ShelveRuleType.Tag.ToString();
				shelveRule.Provider = row.Cells["Provider"].Text;
				shelveRule.Group = row.Cells["Group"].Text;
				// From and to are both set to the row's priority, which makes the rule an
				// exact-priority match.
				shelveRule.FromPriority = int.Parse(row.Cells["Priority"].Text);
				shelveRule.ToPriority = int.Parse(row.Cells["Priority"].Text);
				shelveRule.Name = row.Cells["Name"].Text;
			}
			else if (shelveRuleType == ShelveRuleType.Priority)
			{
				shelveRule.Item = ShelveRuleType.Priority.ToString();
				shelveRule.Provider = row.Cells["Provider"].Text;
				shelveRule.Group = row.Cells["Group"].Text;
				shelveRule.FromPriority = int.Parse(row.Cells["Priority"].Text);
				shelveRule.ToPriority = int.Parse(row.Cells["Priority"].Text);
			}
			else if (shelveRuleType == ShelveRuleType.Group)
			{
				shelveRule.Item = ShelveRuleType.Group.ToString();
				shelveRule.Provider = row.Cells["Provider"].Text;
				shelveRule.Group = row.Cells["Group"].Text;
			}
			else if (shelveRuleType == ShelveRuleType.Severity)
			{
				shelveRule.Item = ShelveRuleType.Severity.ToString();
				shelveRule.Provider = row.Cells["Provider"].Text;
				shelveRule.Group = row.Cells["Group"].Text;
				shelveRule.Severity = int.Parse(row.Cells["User1"].Text);
			}

			return shelveRule;
		}

		/// <summary>
		/// Scans every grid row, drops rows with no alarm or rows rejected by CheckShelveExist, and
		/// keeps the alarms that match any of the rules built from the selection.
		/// </summary>
		private void ShelveAlarmsByType(ShelveRuleType shelveRuleType, string comment, List<ShelveRule> shelveRuleList)
		{
			Alarm alarm = null;
			List<Alarm> alarmsToShelve = new List<Alarm>();

			foreach (UltraGridRow row in GridControl.GetGridFENTEVEX().Rows)
			{
				alarm = GridControl.ColumnsManager.GetAlarmFromRow(row);

				if (alarm == null)
					continue;

				if (!CheckShelveExist(alarm))
					continue;

				bool inRuleList = AlarmInShelveRuleList(alarm, shelveRuleList, shelveRuleType);
				if (inRuleList)
				{
					CheckAndSubstitueEmptyComment(comment, alarm);
					alarmsToShelve.Add(alarm);
				}
			}

			if (alarmsToShelve.Count > 0)
			{
				ShelveAlarms(alarmsToShelve);
				GridControl.RebindForHide();
			}
		}

		/// <summary>
		/// Decides one operator identity and stamps it on every alarm before sending. The return
		/// value is always true and the callers here ignore it.
		/// </summary>
		private bool ShelveAlarms(List<Alarm> alarmList)
		{
			IDistributeAlarmManager newAlarmManager = new DistributeAlarmManager(GridControl.GetDataProvider());
			string loginOperator = "";
			string loginOperatorName = "";
			string loginOperatorDomain = "";

			if (GridControl.IsSignatureComment)
			{
				if (GridControl.SigLoginOperatorName.Contains("\\"))
				{
					string[] name = GridControl.SigLoginOperatorName.Split('\\');
					if ((name != null) && (name.Length > 1))
					{
						loginOperator = name[1];
						loginOperatorName = GridControl.SigLoginOperatorName;
						loginOperatorDomain = name[0];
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
				// Without a signature, each value comes from the UI context parameter of the same
				// key, and any missing parameter leaves that field empty.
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

			foreach (Alarm alarm2Shelve in alarmList)
			{
				alarm2Shelve.Operator = loginOperator;
				alarm2Shelve.OperatorFullName = loginOperatorName;
				alarm2Shelve.OperatorDomain = loginOperatorDomain;
			}

			// The signature and smart-card state is cleared before the alarms are sent, so one
			// signature covers only this one shelve call.
			GridControl.SigLoginOperatorName = string.Empty;
			GridControl.SigLoginOpeatorDomain = string.Empty;
			GridControl.IsSignatureComment = false;
			GridControl.IsSmartCardLogin = false;
            
			newAlarmManager.ShelveAlarms(alarmList);
			return true;
		}

		/// <summary>
		/// While the alarm status manager reports the grid as frozen, an alarm passes only if
		/// GetVisibleAlarmExist finds it. When the grid isn't frozen, every alarm passes.
		/// </summary>
		private bool CheckShelveExist(Alarm alarm)
		{
			if (GridControl.AlarmStatusManager.IsFrozen())
			{				
				Alarm existingAlarm = GridControl.ColumnsManager.GetVisibleAlarmExist(alarm);
				if (existingAlarm == null)
				{
					return false;
				}
			}

			return true;
		}
	}
}
