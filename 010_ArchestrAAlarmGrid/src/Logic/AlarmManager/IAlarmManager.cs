using System.Collections.Generic;
using ArchestrA.AlarmGrid.Entity.Alarm;

namespace ArchestrA.AlarmGrid.Logic.AlarmManager
{
    public interface IAlarmManager
    {
        string GetProviderName(Alarm alarm);
    }

    /// <summary>Alarm actions on the alarm manager's alarms.</summary>
    public interface IDistributeAlarmManager : IAlarmManager
    {
        void AckAlarms(List<Alarm> alarmList);
        void ShelveAlarms(List<Alarm> shelveList);
    }

    /// <summary>Alarms of the alarm database.</summary>
    public interface IDBAlarmManager : IAlarmManager
    {
    }
}
