using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;

namespace ElleLix.Database.ConnectionManager
{
    /// <summary>
    /// One diagnostic value of the manager or of a connection: a name, a description, units and a value.
    /// Callers hold the manager's diagnostics lock while they use it.
    /// </summary>
    internal abstract class DCMDiagnostic
    {
        internal string m_name;
        internal string m_description;
        internal string m_units;
        protected object m_value;
        private Stopwatch m_timer = new Stopwatch();

        protected DCMDiagnostic(string name, string description, string units, object initialValue)
        {
            m_name = name;
            m_description = description;
            m_units = units;
            m_value = initialValue;
            CanReset = true;
        }

        /// <summary>False keeps the value through Reset().</summary>
        internal bool CanReset { get; set; }

        internal virtual object Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        /// <summary>Takes a value measured elsewhere (milliseconds), as Stop() does with its own timer.</summary>
        internal double SetCalculatedValue
        {
            set { Record(value); }
        }

        internal virtual void Increment() { }
        internal virtual void Decrement() { }

        /// <summary>Starts the timer; Stop() records the milliseconds since.</summary>
        internal virtual void Start()
        {
            m_timer.Reset();
            m_timer.Start();
        }

        internal void Stop()
        {
            m_timer.Stop();
            Record(m_timer.Elapsed.TotalMilliseconds);
        }

        /// <summary>Records the last duration measured by another timer.</summary>
        internal void Add(DCMDiagnostic timer)
        {
            Record((double)timer.Value);
        }

        protected virtual void Record(double milliseconds) { }

        internal abstract void ResetValue();
    }

    internal class DCMDiagnosticCounter : DCMDiagnostic
    {
        internal DCMDiagnosticCounter(string name, string description, string units) : base(name, description, units, 0) { }
        internal override void Increment() { m_value = (int)m_value + 1; }
        internal override void Decrement() { m_value = (int)m_value - 1; }
        internal override void ResetValue() { m_value = 0; }
    }

    /// <summary>Follows a level up and down; its value is the highest level since the last reset.</summary>
    internal class DCMDiagnosticCounterMax : DCMDiagnostic
    {
        private int m_current;
        internal DCMDiagnosticCounterMax(string name, string description, string units) : base(name, description, units, 0) { }
        internal override void Increment()
        {
            m_current++;
            if (m_current > (int)m_value)
                m_value = m_current;
        }
        internal override void Decrement() { m_current--; }
        internal override void ResetValue() { m_value = m_current; }
    }

    /// <summary>The last duration recorded, in milliseconds.</summary>
    internal class DCMDiagnosticDuration : DCMDiagnostic
    {
        internal DCMDiagnosticDuration(string name, string description, string units) : base(name, description, units, 0.0) { }
        protected override void Record(double milliseconds) { m_value = milliseconds; }
        internal override void ResetValue() { m_value = 0.0; }
    }

    /// <summary>The average of the durations recorded since the last reset.</summary>
    internal class DCMDiagnosticDurationAvg : DCMDiagnostic
    {
        private double m_total;
        private int m_count;
        internal DCMDiagnosticDurationAvg(string name, string description, string units) : base(name, description, units, 0.0) { }
        protected override void Record(double milliseconds)
        {
            m_total += milliseconds;
            m_count++;
            m_value = m_total / m_count;
        }
        internal override void ResetValue()
        {
            m_total = 0;
            m_count = 0;
            m_value = 0.0;
        }
    }

    /// <summary>The longest duration recorded since the last reset.</summary>
    internal class DCMDiagnosticDurationMax : DCMDiagnostic
    {
        internal DCMDiagnosticDurationMax(string name, string description, string units) : base(name, description, units, 0.0) { }
        protected override void Record(double milliseconds)
        {
            if (milliseconds > (double)m_value)
                m_value = milliseconds;
        }
        internal override void ResetValue() { m_value = 0.0; }
    }

    /// <summary>A point in time, at first the base time given; Start() sets it to now.</summary>
    internal class DCMDiagnosticAbsoluteTime : DCMDiagnostic
    {
        private DateTime m_base;
        internal DCMDiagnosticAbsoluteTime(DateTime baseTime, string name, string description, string units) : base(name, description, units, baseTime)
        {
            m_base = baseTime;
        }
        internal override void Start() { m_value = DateTime.Now; }
        internal override void ResetValue() { m_value = m_base; }
    }

    internal class DCMDiagnosticString : DCMDiagnostic
    {
        internal DCMDiagnosticString(string name, string description, string units) : base(name, description, units, "") { }
        internal override void ResetValue() { m_value = ""; }
    }

    /// <summary>The current value of a performance counter.</summary>
    internal class DCMDiagnosticPerfCounter : DCMDiagnostic
    {
        private PerformanceCounter m_counter;
        internal DCMDiagnosticPerfCounter(PerformanceCounter counter, string name, string description, string units) : base(name, description, units, 0f)
        {
            m_counter = counter;
        }
        internal override object Value
        {
            get { return m_counter.NextValue(); }
            set { }
        }
        internal override void ResetValue() { }
    }

    /// <summary>The diagnostics of the manager or of one connection, in the order they were added.</summary>
    internal class DCMDiagnosticCollection : IDisposable
    {
        private List<DCMDiagnostic> m_items = new List<DCMDiagnostic>();

        internal void Add(DCMDiagnostic diagnostic)
        {
            m_items.Add(diagnostic);
        }

        internal DCMDiagnostic this[int index]
        {
            get { return m_items[index]; }
        }

        /// <summary>Resets every diagnostic that can be reset.</summary>
        internal void Reset()
        {
            foreach (DCMDiagnostic d in m_items)
            {
                if (d.CanReset)
                    d.ResetValue();
            }
        }

        /// <summary>One row per diagnostic: Name, Value, Units, Description.</summary>
        internal DataTable CreateDataTable(string name)
        {
            DataTable table = new DataTable(name);
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Value", typeof(object));
            table.Columns.Add("Units", typeof(string));
            table.Columns.Add("Description", typeof(string));
            foreach (DCMDiagnostic d in m_items)
            {
                table.Rows.Add(d.m_name, d.Value, d.m_units, d.m_description);
            }
            return table;
        }

        public void Dispose()
        {
            m_items.Clear();
        }
    }
}
