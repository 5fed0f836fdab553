using System;
using ArchestrA.AlarmGrid.UI.Grid;
using ArchestrA.AlarmGrid.UI.Grid.Properties;

namespace ArchestrA.AlarmGrid.UI.UnredoEntity
{
    /// <summary>The Alarm Mode page's settings as one undo/redo step.</summary>
    internal class AlarmModeEntity : ICloneable, IDisposable
    {
        private readonly AlarmClient m_GridControl;

        /// <summary>A new entity starts from copies of the grid's settings, which the Alarm Mode page then changes.</summary>
        public AlarmModeEntity(AlarmClient gridControl)
        {
            m_GridControl = gridControl;
            ClientMode = gridControl.ClientMode;
            AckComment = gridControl.AckComment == null ? null : (AckComment)gridControl.AckComment.Clone();
            AlarmQuery = gridControl.AlarmQuery_Internal;
            Database = gridControl.Database == null ? null : (ArchestrA.AlarmGrid.UI.Grid.Properties.Database)gridControl.Database.MemberwiseCopy();
            Domain = gridControl.Domain;
            MaxDatabaseRecords = gridControl.MaxDatabaseRecords;
            TimeRangePicker = gridControl.TimeSelector == null ? null : (ArchestrA.AlarmGrid.UI.Grid.Properties.TimeRangePicker)gridControl.TimeSelector.Clone();
            UpdateToCurrentTime = gridControl.UpdateToCurrentTime;
        }

        public int ClientMode { get; set; }
        public AckComment AckComment { get; set; }
        public string AlarmQuery { get; set; }
        public ArchestrA.AlarmGrid.UI.Grid.Properties.Database Database { get; set; }
        public string Domain { get; set; }
        public int MaxDatabaseRecords { get; set; }
        public ArchestrA.AlarmGrid.UI.Grid.Properties.TimeRangePicker TimeRangePicker { get; set; }
        public bool UpdateToCurrentTime { get; set; }

        public object Clone()
        {
            AlarmModeEntity entity = new AlarmModeEntity(m_GridControl);
            entity.ClientMode = ClientMode;
            entity.AckComment = AckComment == null ? null : (AckComment)AckComment.Clone();
            entity.AlarmQuery = AlarmQuery;
            entity.Database = Database == null ? null : (ArchestrA.AlarmGrid.UI.Grid.Properties.Database)Database.MemberwiseCopy();
            entity.Domain = Domain;
            entity.MaxDatabaseRecords = MaxDatabaseRecords;
            entity.TimeRangePicker = TimeRangePicker == null ? null : (ArchestrA.AlarmGrid.UI.Grid.Properties.TimeRangePicker)TimeRangePicker.Clone();
            entity.UpdateToCurrentTime = UpdateToCurrentTime;
            return entity;
        }

        public void Dispose()
        {
        }
    }

    /// <summary>The Columns Detail page's settings (columns and the three sort columns) as one undo/redo step.</summary>
    internal class ColumnsDetailEntity : ICloneable, IDisposable
    {
        public System.Collections.Generic.List<ArchestrA.AlarmGrid.Entity.Configuration.Column> ColumnList { get; set; }
        public ArchestrA.AlarmGrid.UI.Grid.Properties.SortColumn SortColumn { get; set; }
        public ArchestrA.AlarmGrid.UI.Grid.Properties.SortOrder SortOrder { get; set; }

        public object Clone()
        {
            ColumnsDetailEntity entity = new ColumnsDetailEntity();
            if (ColumnList != null)
                entity.ColumnList = ColumnList.ConvertAll(c => (ArchestrA.AlarmGrid.Entity.Configuration.Column)c.Clone());
            entity.SortColumn = SortColumn == null ? null : (ArchestrA.AlarmGrid.UI.Grid.Properties.SortColumn)SortColumn.Clone();
            entity.SortOrder = SortOrder == null ? null : (ArchestrA.AlarmGrid.UI.Grid.Properties.SortOrder)SortOrder.Clone();
            return entity;
        }

        public void Dispose()
        {
        }
    }

    /// <summary>The Time Format and Zone page's settings as one undo/redo step.</summary>
    internal class TimeFormatAndZoneEntity : ICloneable, IDisposable
    {
        public string TimeZone { get; set; }
        public string TimeFormat { get; set; }
        public ElleLix.AlarmGrid.Common.Constants.TimeFormatType TimeFormatType { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }

        public void Dispose()
        {
        }
    }
}
