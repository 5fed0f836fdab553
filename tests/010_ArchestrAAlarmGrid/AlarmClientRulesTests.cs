using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.Entity.Alarm;
using ArchestrA.AlarmGrid.Entity.Configuration;
using ArchestrA.AlarmGrid.Logic.RuleManager;
using ArchestrA.AlarmGrid.UI.Grid;
using ArchestrA.AlarmGrid.UI.Grid.GridManager;
using ArchestrA.Visualization.GraphicLibraryPublic;
using Xunit;

namespace Tests.AlarmGridPart
{
    public class AlarmClientRulesTests
    {
        static AlarmClient NewControl()
        {
            TestPaths.IsolateRegistry();
            return new AlarmClient { HideErrors = true };
        }

        static XmlElement Settings(AlarmClient control)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Graphic");
            doc.AppendChild(root);
            ((IWellKnownClientControl)control).Save(doc, root);
            return root;
        }

        static void SetSort(XmlElement root, string element, string column, string order)
        {
            XmlElement sorting = (XmlElement)root.SelectSingleNode("//Sorting");
            XmlElement node = (XmlElement)sorting.SelectSingleNode(element) ?? (XmlElement)sorting.AppendChild(root.OwnerDocument.CreateElement(element));
            node.SetAttribute("Column", column);
            node.SetAttribute("Sort", order);
        }

        [Fact]
        public void ThreeSortColumnsLoadInOrderAndGiveTheSortClause()
        {
            XmlElement root = Settings(NewControl());
            SetSort(root, "FirstSortColumn", "Priority", "Descending");
            SetSort(root, "SecondSortColumn", "Group", "Ascending");
            SetSort(root, "ThirdSortColumn", "Name", "Descending");
            AlarmClient control = NewControl();
            ((IWellKnownClientControl)control).Load(root);
            Assert.Equal("Priority Desc,[Group] Asc,Name Desc", new SortingManager(control).GetSortScript());

            // A later sort column that repeats an earlier one, or names a hidden column, is left out.
            SetSort(root, "SecondSortColumn", "Priority", "Ascending");
            control = NewControl();
            ((IWellKnownClientControl)control).Load(root);
            Assert.Equal("Priority Desc", new SortingManager(control).GetSortScript());
        }

        [Fact]
        public void EventRowsTakeTheEventColourWhateverTheirPriority()
        {
            AlarmClient control = NewControl();
            control.AlarmColor.Unack.BackGround[1] = Color.Red;
            control.EventColor.BackGround = Color.LightGray;

            DataTable rows = new DataTable();
            rows.Columns.Add("StateBak");
            rows.Columns.Add("ClassBak");
            rows.Columns.Add("Priority", typeof(int));
            rows.Rows.Add("UNACK_ALM", "VALUE", 10);
            rows.Rows.Add("", "Event", 10);
            FENTEVEXGrid grid = control.Controls.OfType<FENTEVEXGrid>().Single();
            grid.DataSource = rows;
            new ColorManager(control).SetGridControlColor(ColorProperties.All);

            Assert.Equal(Color.Red.ToArgb(), grid.Rows[0].Appearance.BackColor.ToArgb());
            Assert.Equal(Color.LightGray.ToArgb(), grid.Rows[1].Appearance.BackColor.ToArgb());
        }

        static Alarm NewAlarm(string provider, string group, string tag, int priority)
        {
            return new Alarm { Node = "N1", Provider = provider, Group = group, TagName = tag, Priority = priority };
        }

        [Fact]
        public void HideRulesHideByGroupPriorityRangeAndTag()
        {
            List<Alarm> alarms = new List<Alarm>
            {
                NewAlarm("P1", "G1", "T1", 100),
                NewAlarm("P1", "G1", "T2", 600),
                NewAlarm("P1", "G2", "T1", 100),
                NewAlarm("P2", "G1", "T1", 100),
            };
            RuleManager rules = new RuleManager();
            Func<List<HideRule>, string> shown = hide => string.Join(",", rules.FilterByHideRuleList(alarms, hide).Select(a => a.Provider + a.Group + a.TagName));

            Assert.Equal("P1G2T1,P2G1T1", shown(rules.GetHideRuleListFromParameters("N1", "P1", "G1", 0, 0, null, HideRuleType.Group)));
            Assert.Equal("P1G1T2,P1G2T1,P2G1T1", shown(rules.GetHideRuleListFromParameters("N1", "P1", "G1", 1, 500, null, HideRuleType.Priority)));
            Assert.Equal("P1G1T2,P1G2T1,P2G1T1", shown(rules.GetHideRuleListFromParameters("N1", "P1", "G1", 1, 999, "T1", HideRuleType.Tag)));
            Assert.Equal("P1G1T1,P1G1T2,P1G2T1,P2G1T1", shown(rules.GetHideRuleListFromParameters("N2", "P1", "G1", 1, 999, "T1", HideRuleType.Tag)));
            List<HideRule> both = rules.GetHideRuleListFromParameters("N1", "P1", "G2", 0, 0, null, HideRuleType.Group);
            both.AddRange(rules.GetHideRuleListFromParameters("N1", "P2", "G1", 0, 0, null, HideRuleType.Group));
            Assert.True(rules.HideRuleInHideRuleList(both[1], both));
            Assert.Equal("P1G1T1,P1G1T2", shown(both));
        }

        [Fact]
        public void SwitchToPercentFormatKeepsTheTextAndZoneTimesConvertBackToUtc()
        {
            AlarmClient control = NewControl();
            TimeFormatManager times = new TimeFormatManager(control);
            DateTime time = new DateTime(2024, 3, 5, 14, 7, 9, 250);

            control.Time.Type = false;
            control.Time.Format = "yyyy-MM-dd HH:mm:ss.fff";

            // Switching to the user-defined kind rewrites the format in "%" tokens; it shows the same.
            control.Time.Type = true;
            Assert.Equal("%Y-%m-%d %H:%M:%S.%s", control.Time.Format);
            Assert.Equal("2024-03-05 14:07:09.250", times.GetTimeString(time));
            control.Time.Format = "%d/%m/%y %I:%M %p";
            Assert.Equal(time.ToString("dd/MM/yy hh:mm tt"), times.GetTimeString(time));

            // A zone without daylight saving: its times are nine hours after UTC.
            control.TimeZone.TimeZone = TimeZoneInfo.FindSystemTimeZoneById("Asia/Tokyo").DisplayName;
            Assert.Equal(new DateTime(2024, 3, 5, 1, 0, 0), times.GetUTCTimeFromLocal(new DateTime(2024, 3, 5, 10, 0, 0)));
        }
    }
}
