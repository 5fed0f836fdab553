// Stands in for the alarm manager's data provider (the COM object that serves current alarms and alarm changes
// under the provider contract of part 016). No alarm manager runs on this machine: the alarms come from a plain
// text alarm list file named by the environment variable ALARM_LIST_FILE, re-read on every poll, one alarm a line:
//   id|tag|group|provider|priority|state|class|type|alarm time|ack time|return time|value|limit|description|comment|operator|ack operator
// ('#' starts a comment line; times "yyyy-MM-dd HH:mm:ss" local, empty when not set; state an AlmSTATE name).
// Acknowledge, shelve and unshelve write the alarm's new state back to the file. Without ALARM_LIST_FILE a subscription fails.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;

namespace AlarmMgrDataProviderCOM
{
    public class AlarmMgrDataProvider
    {
        private const string TimeFormat = "yyyy-MM-dd HH:mm:ss";
        private const int FieldCount = 17;

        private readonly object sync = new object();
        private bool subscribed;
        private string[] queries = new string[0];
        private short fromPri;
        private short toPri = 999;
        private eQueryType queryType = eQueryType.qtSummary;
        private eSortFlags sortFlags;
        private eAlarmFilterState filterState;
        private Dictionary<Guid, AlarmRecord> lastSent = new Dictionary<Guid, AlarmRecord>();

        public event GetActiveAlarmsCompletedEventHandler GetActiveAlarmsCompleted;
        public event GetAlarmChangesCompletedEventHandler GetAlarmChangesCompleted;

        private static string ListFile
        {
            get { return Environment.GetEnvironmentVariable("ALARM_LIST_FILE"); }
        }

        public bool SubscribeAlarm(int hWnd_handle, string ApplicationName, string query, short fromPriority, short toPriority, eQueryType queryType, eSortFlags sortFlags, eAlarmFilterState alarmState, bool retainHiddenAlarms)
        {
            lock (sync)
            {
                subscribed = !string.IsNullOrEmpty(ListFile);
                queries = (query ?? "").Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                fromPri = fromPriority;
                toPri = toPriority;
                this.queryType = queryType;
                this.sortFlags = sortFlags;
                filterState = alarmState;
                lastSent = new Dictionary<Guid, AlarmRecord>();
                return subscribed;
            }
        }

        public bool UnSubscribeAlarm()
        {
            lock (sync)
            {
                subscribed = false;
                lastSent = new Dictionary<Guid, AlarmRecord>();
                return true;
            }
        }

        public bool IsRegistered()
        {
            return subscribed;
        }

        public bool IsSubscriptionFailedDueToFailureToLockAlarmList()
        {
            return false;
        }

        /// <summary>The alarms of the subscription as the list file holds them now.</summary>
        public AlarmRecord[] GetActiveAlarms(out int percQuery)
        {
            percQuery = 100;
            lock (sync)
            {
                if (!subscribed)
                    return null;
                List<AlarmRecord> alarms = Query();
                lastSent = new Dictionary<Guid, AlarmRecord>();
                foreach (AlarmRecord rec in alarms)
                    lastSent[rec.ar_AlarmID] = rec;
                return alarms.ToArray();
            }
        }

        /// <summary>The alarms that came, changed or left since the last call, each with its transition.</summary>
        public AlarmRecord[] GetAlarmChanges(out int percQuery, out AlmTRANSITION[] changeCodes)
        {
            percQuery = 100;
            changeCodes = new AlmTRANSITION[0];
            lock (sync)
            {
                if (!subscribed)
                    return null;
                List<AlarmRecord> changes = new List<AlarmRecord>();
                Dictionary<Guid, AlarmRecord> now = new Dictionary<Guid, AlarmRecord>();
                foreach (AlarmRecord rec in Query())
                {
                    now[rec.ar_AlarmID] = rec;
                    AlarmRecord old;
                    if (!lastSent.TryGetValue(rec.ar_AlarmID, out old) || Line(old) != Line(rec))
                        changes.Add(rec);
                }
                foreach (KeyValuePair<Guid, AlarmRecord> old in lastSent)
                {
                    if (!now.ContainsKey(old.Key))
                    {
                        AlarmRecord gone = old.Value;
                        gone.ar_Transition = AlmTRANSITION.REMOVE;
                        changes.Add(gone);
                    }
                }
                lastSent = now;
                changeCodes = new AlmTRANSITION[changes.Count];
                for (int i = 0; i < changes.Count; i++)
                    changeCodes[i] = changes[i].ar_Transition;
                return changes.ToArray();
            }
        }

        public void GetActiveAlarmsAsync()
        {
            ThreadPool.QueueUserWorkItem(delegate
            {
                int perc;
                Exception error = null;
                AlarmRecord[] alarms = null;
                try { alarms = GetActiveAlarms(out perc); }
                catch (Exception e) { error = e; perc = 0; }
                GetActiveAlarmsCompletedEventHandler handler = GetActiveAlarmsCompleted;
                if (handler != null)
                    handler(this, new GetAlarmsCompletedEventArgs(error, false, perc, alarms));
            });
        }

        public void GetAlarmChangesAsync()
        {
            ThreadPool.QueueUserWorkItem(delegate
            {
                int perc;
                Exception error = null;
                AlmTRANSITION[] codes = null;
                AlarmRecord[] alarms = null;
                try { alarms = GetAlarmChanges(out perc, out codes); }
                catch (Exception e) { error = e; perc = 0; }
                GetAlarmChangesCompletedEventHandler handler = GetAlarmChangesCompleted;
                if (handler != null)
                    handler(this, new GetAlarmChangesCompletedEventArgs(error, false, perc, codes, alarms));
            });
        }

        public bool AlarmAckByGUID(Guid almGuid, string ackComment, string ackOprName, string ackOprNode, string ackOprDomain, string ackOprfullName)
        {
            return Change(almGuid, delegate (string[] f)
            {
                AlmSTATE state = ParseState(f[5]);
                if (state == AlmSTATE.UNACK_ALM || state == AlmSTATE.UNACK_RTN || state == AlmSTATE.SHELVE_UNACK || state == AlmSTATE.SHELVE_UNACK_RTN)
                    f[5] = (state + 1).ToString();
                f[9] = DateTime.Now.ToString(TimeFormat, CultureInfo.InvariantCulture);
                f[14] = Clean(ackComment);
                f[16] = Clean(ackOprName);
            });
        }

        /// <summary>Shelves the alarm, or unshelves it when the comment is the grid's shelve command with a duration of 0
        /// ("Duration=0.00; Reason=\"...\";"); an alarm already so is left as it is.</summary>
        public bool AlarmShelveByGUID(Guid almGuid, string shelveComment, string shelveOprName, string shelveOprNode, string shelveOprDomain, string shelveOprfullName)
        {
            Match command = Regex.Match(shelveComment ?? "", "^Duration=([^;]*);");
            double duration;
            bool unshelve = command.Success && double.TryParse(command.Groups[1].Value, out duration) && duration == 0;
            return Change(almGuid, delegate (string[] f)
            {
                AlmSTATE state = ParseState(f[5]);
                if ((((int)state & 16) != 0) != unshelve)
                    return;
                f[5] = (unshelve ? state - 16 : state + 16).ToString();
                f[14] = Clean(shelveComment);
                f[16] = Clean(shelveOprName);
            });
        }

        private static string Clean(string text)
        {
            return (text ?? "").Replace("|", "/").Replace("\r", " ").Replace("\n", " ");
        }

        private bool Change(Guid id, Action<string[]> edit)
        {
            lock (sync)
            {
                string file = ListFile;
                if (string.IsNullOrEmpty(file) || !File.Exists(file))
                    return false;
                string[] lines = File.ReadAllLines(file);
                for (int i = 0; i < lines.Length; i++)
                {
                    string[] f = Fields(lines[i]);
                    Guid lineId;
                    if (f != null && Guid.TryParse(f[0].Trim(), out lineId) && lineId == id)
                    {
                        edit(f);
                        lines[i] = string.Join("|", f);
                        File.WriteAllLines(file, lines);
                        return true;
                    }
                }
                return false;
            }
        }

        private static string[] Fields(string line)
        {
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                return null;
            string[] parts = line.Split('|');
            string[] f = new string[Math.Max(FieldCount, parts.Length)];
            for (int i = 0; i < f.Length; i++)
                f[i] = i < parts.Length ? parts[i] : "";
            return f;
        }

        private static AlmSTATE ParseState(string text)
        {
            return (AlmSTATE)Enum.Parse(typeof(AlmSTATE), text.Trim(), true);
        }

        private static DateTime ParseTime(string text)
        {
            return text.Trim().Length == 0 ? DateTime.MinValue : DateTime.ParseExact(text.Trim(), TimeFormat, CultureInfo.InvariantCulture);
        }

        private static string Line(AlarmRecord r)
        {
            return string.Join("|", r.ar_State, r.ar_wPri, r.ar_Time, r.Value, r.Limit, r.AckComment, r.AlarmDescription, r.AckOperatorName, r.ar_Type);
        }

        private static AlarmRecord ToRecord(string[] f)
        {
            AlarmRecord r = new AlarmRecord();
            r.ar_AlarmID = new Guid(f[0].Trim());
            r.AlarmName = f[1].Trim();
            r.GroupName = f[2].Trim();
            r.ProviderName = f[3].Trim();
            r.ar_wPri = short.Parse(f[4].Trim(), CultureInfo.InvariantCulture);
            r.ar_State = ParseState(f[5]);
            r.ar_Class = f[6].Trim();
            r.ar_Type = f[7].Trim();
            r.ar_OrigTime = ParseTime(f[8]);
            r.ar_SubTime = r.ar_OrigTime;
            r.ar_AckTime = ParseTime(f[9]);
            r.ar_RtnTime = ParseTime(f[10]);
            r.ar_Time = r.ar_OrigTime;
            if (r.ar_AckTime > r.ar_Time) r.ar_Time = r.ar_AckTime;
            if (r.ar_RtnTime > r.ar_Time) r.ar_Time = r.ar_RtnTime;
            r.Value = f[11].Trim();
            r.ar_DataValue = r.Value;
            r.Limit = f[12].Trim();
            r.ar_Limit = r.Limit;
            r.AlarmDescription = f[13].Trim();
            r.AckComment = f[14].Trim();
            r.TagComment = "";
            r.UserString = "";
            r.OperatorName = f[15].Trim();
            r.AckOperatorName = f[16].Trim();
            r.AckOperatorFullName = r.AckOperatorName;
            int bits = (int)r.ar_State & 3;
            r.ar_Transition = (bits & 1) != 0 ? AlmTRANSITION.ACK : (bits & 2) != 0 ? AlmTRANSITION.ALM : AlmTRANSITION.RTN;
            r.ar_OutstandingAcks = (ushort)((bits & 1) != 0 ? 0 : 1);
            return r;
        }

        /// <summary>The file's alarms that the subscription's query, priority range and state filter take, sorted.</summary>
        private List<AlarmRecord> Query()
        {
            List<AlarmRecord> result = new List<AlarmRecord>();
            string file = ListFile;
            if (!File.Exists(file))
                return result;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] f = Fields(line);
                if (f == null)
                    continue;
                AlarmRecord r = ToRecord(f);
                int state = (int)r.ar_State;
                bool shelved = (state & 16) != 0;
                if (r.ar_wPri < fromPri || r.ar_wPri > toPri || !Matches(r))
                    continue;
                // A summary holds alarms still in alarm or not yet acknowledged; the event history holds all.
                if (queryType == eQueryType.qtSummary && (state & 3) == (int)AlmSTATE.ACK_RTN)
                    continue;
                if ((filterState == eAlarmFilterState.asShelved && !shelved)
                    || (filterState == eAlarmFilterState.asAlarmActiveNow && (state & 2) == 0)
                    || (filterState == eAlarmFilterState.asAlarmAcked && (state & 1) == 0))
                    continue;
                result.Add(r);
            }
            bool useOrig = (sortFlags & eSortFlags.sfUseOriginatedTime) != 0;
            bool newestFirst = (sortFlags & eSortFlags.sfReturnNewestFirst) != 0;
            result.Sort(delegate (AlarmRecord a, AlarmRecord b)
            {
                int byTime = (useOrig ? a.ar_OrigTime : a.ar_Time).CompareTo(useOrig ? b.ar_OrigTime : b.ar_Time);
                if (sortFlags == eSortFlags.eSortPriority)
                    return a.ar_wPri != b.ar_wPri ? a.ar_wPri.CompareTo(b.ar_wPri) : -byTime;
                return newestFirst ? -byTime : byTime;
            });
            return result;
        }

        /// <summary>
        /// Whether one of the query's entries ([\\node]\provider[!group[!tag]], or a hot-backup pair name from
        /// Provacc.ini beside the program) takes the alarm; group $System takes every group.
        /// </summary>
        private bool Matches(AlarmRecord r)
        {
            if (queries.Length == 0)
                return true;
            foreach (string entry in queries)
            {
                foreach (string q in BackupPair(entry))
                {
                    string[] p = StripNode(q).Split('!');
                    if (!string.Equals(p[0], StripNode(r.ProviderName), StringComparison.OrdinalIgnoreCase))
                        continue;
                    if (p.Length > 1 && p[1].Length > 0 && !string.Equals(p[1], "$System", StringComparison.OrdinalIgnoreCase)
                        && !string.Equals(p[1], r.GroupName, StringComparison.OrdinalIgnoreCase))
                        continue;
                    if (p.Length > 2 && p[2].Length > 0 && !string.Equals(p[2], r.AlarmName, StringComparison.OrdinalIgnoreCase))
                        continue;
                    return true;
                }
            }
            return false;
        }

        private static string StripNode(string provider)
        {
            string p = provider.Trim();
            if (p.StartsWith("\\\\"))
            {
                int slash = p.IndexOf('\\', 2);
                p = slash < 0 ? "" : p.Substring(slash);
            }
            return p.TrimStart('\\');
        }

        /// <summary>The Primary and Alt01 queries of the pair named so in Provacc.ini, else the entry itself.</summary>
        private static IEnumerable<string> BackupPair(string entry)
        {
            string ini = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Provacc.ini");
            List<string> found = new List<string>();
            if (File.Exists(ini))
            {
                string section = null;
                foreach (string raw in File.ReadAllLines(ini))
                {
                    string line = raw.Trim();
                    if (line.StartsWith("[") && line.EndsWith("]"))
                        section = line.Substring(1, line.Length - 2).Trim();
                    else if (string.Equals(section, entry, StringComparison.OrdinalIgnoreCase) && line.Contains("="))
                    {
                        string key = line.Substring(0, line.IndexOf('=')).Trim();
                        if (key.Equals("Primary", StringComparison.OrdinalIgnoreCase) || key.Equals("Alt01", StringComparison.OrdinalIgnoreCase))
                            found.Add(line.Substring(line.IndexOf('=') + 1).Trim());
                    }
                }
            }
            if (found.Count == 0)
                found.Add(entry);
            return found;
        }
    }
}
