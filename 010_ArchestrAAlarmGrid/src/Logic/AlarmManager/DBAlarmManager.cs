/*
 * Declares an alarm manager with no members of its own; all behaviour comes from AlarmManager.
 */
using AlarmMgrDataProviderCOM;
using ArchestrA.AlarmGrid.Common.Exception;
using ArchestrA.AlarmGrid.Common.Util;
using ArchestrA.AlarmGrid.Entity.Alarm;
using System.Data.SqlClient;
namespace ArchestrA.AlarmGrid.Logic.AlarmManager
{
    public class DBAlarmManager : AlarmManager, IDBAlarmManager
    {
    }
}
