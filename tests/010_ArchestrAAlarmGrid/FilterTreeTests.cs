using System;
using System.Collections.Generic;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.Common.Exception;
using ArchestrA.AlarmGrid.Entity.Configuration;
using ArchestrA.AlarmGrid.Entity.Filter;
using Xunit;

namespace Tests.AlarmGridPart
{
    public class FilterTreeTests
    {
        static List<Column> Columns()
        {
            return new List<Column>
            {
                new Column("Node", "Node", ColumnType.String, true, 100, 0),
                new Column("Provider", "Provider", ColumnType.String, true, 100, 1),
                new Column("Group", "Group", ColumnType.String, true, 100, 2),
                new Column("Name", "Name", ColumnType.String, true, 100, 3),
                new Column("Priority", "Priority", ColumnType.Range, true, 100, 4),
                new Column("State", "State", ColumnType.AlarmState, true, 100, 5),
                new Column("TimeLCT", "Timestamp", ColumnType.Time, true, 100, 6),
            };
        }

        [Fact]
        public void CriteriaTextGivesSqlAndRowFilter()
        {
            Filter filter = new Filter("Plant", "Provider = 'P1' AND (Priority < 100 OR Name LIKE 'Tank%')", Columns());
            Assert.Equal("(Provider = 'P1' AND (Priority < '100' OR TagName LIKE 'Tank%'))", filter.FilterValue);
            Assert.Equal("(Provider = 'P1' AND (Priority < '100' OR Name LIKE 'Tank%'))", filter.FilterScript);
            // The saved criteria parse back into the same tree.
            FilterRootNode root = filter.GetFilterTree(Columns());
            Assert.Equal(filter.FilterValue, FilterNodeFactory.CreateInstance().GetFilterNode("Plant", root.GetScriptForSave(), Columns()).GetSQLScript());
        }

        [Fact]
        public void ClassAtOrAboveAValueBeforeEventKeepsThatClassAndTheEventsInTheRestQuery()
        {
            Column column = new Column("Class", "Class", ColumnType.String, true, 100, 0);
            Assert.Equal("('Alarm_Class' ge 'Discrete' or IsAlarm eq false)", new Oper(FilterOperator.LargeOrEqualTo).GetSaveODataScript(column, "Discrete"));
            Assert.Equal("('Alarm_Class' gt 'Discrete' or IsAlarm eq false)", new Oper(FilterOperator.LargeThan).GetSaveODataScript(column, "Discrete"));
        }

        [Fact]
        public void AndBindsBeforeOr()
        {
            FilterRootNode root = FilterNodeFactory.CreateInstance().GetFilterNode("F", "Node = 'N1' OR Provider = 'P1' AND Group != 'G1'", Columns());
            Assert.Equal("(Node = 'N1' OR (Provider = 'P1' AND [Group] <> 'G1'))", root.GetSQLScript());
            Assert.Equal(3, root.Depth());
        }

        [Fact]
        public void StateGroupsExpandIntoEachStateAndTimesConvertForSql()
        {
            FilterRootNode root = FilterNodeFactory.CreateInstance().GetFilterNode("F", "State != 'All RTN Records' AND TimeLCT > '2024-05-01 08:00:00'", Columns());
            string sql = root.GetSQLScript();
            Assert.StartsWith("((State <> 'ACK_RTN' and State <> 'UNACK_RTN') AND Convert(varchar(19), TimeLCT, 120) > '", sql);
        }

        [Fact]
        public void FilterCriteriaBecomeTheAlarmQueryOfTheirProviderAndGroup()
        {
            Filter filter = new Filter("Q", "(Node = 'N1' AND Provider = 'P1' AND Group = 'G1') OR Provider = 'P2'", Columns());
            Assert.Equal("\\\\N1\\P1!G1 P2 ", new QueryFilterConverter(Columns()).ConvertFilter(filter));
            FilterRootNode fromQuery = new QueryFilterConverter(Columns()).ConvertQuery("\\\\N1\\P1!G1!T1");
            Assert.Equal("(Node = 'N1' AND Provider = 'P1' AND [Group] = 'G1' AND TagName = 'T1')", fromQuery.GetSQLScript());
        }

        [Fact]
        public void WrongCriteriaAreRefusedWithTheirError()
        {
            FilterNodeFactory factory = FilterNodeFactory.CreateInstance();
            Exception unknownColumn = Assert.ThrowsAny<UserException>(() => factory.GetFilterNode("F", "Colour = 'red'", Columns()));
            Assert.Contains("Colour", unknownColumn.Message);
            Exception openQuote = Assert.ThrowsAny<UserException>(() => factory.GetFilterNode("F", "Name = 'abc", Columns()));
            Assert.Contains("'abc", openQuote.Message);
            Assert.ThrowsAny<UserException>(() => factory.GetFilterNode("F", "Name ~ 'a'", Columns()));

            // Values are checked by the column's type: priorities 0-999, known states, times.
            Filter filter = new Filter("F", "", Columns());
            Assert.True(filter.ValidateFilterCriteria("Priority >= 500 AND State = 'UNACK_ALM'", Columns()));
            Assert.False(filter.ValidateFilterCriteria("Priority >= 5000", Columns()));
            Assert.False(filter.ValidateFilterCriteria("Name = 'x' OR State = 'BLUE'", Columns()));
            Assert.Throws<FormatException>(() => factory.GetFilterNode("F", "TimeLCT > 'yesterday'", Columns()));
            // Unparsable criteria leave the filter empty.
            filter.FilterCriteria = "Name = 'abc";
            Assert.Equal("", filter.FilterCriteria);
            Assert.Equal("", filter.FilterValue);
        }
    }
}
