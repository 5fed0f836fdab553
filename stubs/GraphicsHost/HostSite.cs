// Stands in for the graphics editor's and viewer's services to a client control: the site that answers
// GetService (undo/redo, expression creator and subscription, update-error status), the host's expressions with
// values the user sets, and the reader and writer of the saved graphic's binary form.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using ArchestrA.Visualization.GraphicLibraryPublic;

namespace GraphicsHost
{
    /// <summary>The control's site: the host's services, and design or run time.</summary>
    public class HostSite : IGraphicSite, IUpdateErrorStatus
    {
        public readonly UndoRedoService Undo = new UndoRedoService();
        public readonly Expressions Expressions;
        public bool Design = true;

        public HostSite(Expressions expressions)
        {
            Expressions = expressions;
        }

        public object GetService(Type serviceType)
        {
            foreach (object service in new object[] { Undo, Expressions, this })
                if (serviceType.IsInstanceOfType(service))
                    return service;
            return null;
        }

        public bool DesignMode
        {
            get { return Design; }
        }
    }

    /// <summary>
    /// Undo and redo of the control's edits. Each step holds the values the control recorded (the state before its
    /// change) during one edit, e.g. one OK of the configuration dialog. Undoing a step hands the values back to the
    /// control; what it records meanwhile (the state it replaces) becomes the redo step, and the other way round.
    /// </summary>
    public class UndoRedoService : IUndoRedoService
    {
        private class Entry
        {
            public string Property;
            public object Value;
            public string Description;
            public IUndoRedo Owner;
        }

        private readonly Stack<List<Entry>> undo = new Stack<List<Entry>>();
        private readonly Stack<List<Entry>> redo = new Stack<List<Entry>>();
        private List<Entry> step;
        private bool undoing, redoing;

        public void AddUndoRedo(string property, object value, string description, IUndoRedo owner)
        {
            Entry entry = new Entry { Property = property, Value = value, Description = description, Owner = owner };
            if (step != null)
            {
                step.Add(entry);
                return;
            }
            // An edit made outside a step is a step of its own.
            BeginStep();
            step.Add(entry);
            EndStep();
        }

        public void BeginStep()
        {
            step = new List<Entry>();
        }

        public void EndStep()
        {
            List<Entry> done = step;
            step = null;
            if (done.Count == 0)
                return;
            if (undoing)
                redo.Push(done);
            else
            {
                undo.Push(done);
                if (!redoing)
                {
                    // A new edit: what could be redone is dropped.
                    foreach (List<Entry> dropped in redo)
                        Dispose(dropped);
                    redo.Clear();
                }
            }
        }

        /// <summary>Undoes the last step; the description of what was undone, or null.</summary>
        public string DoUndo()
        {
            if (undo.Count == 0)
                return null;
            undoing = true;
            try { return Process(undo.Pop()); }
            finally { undoing = false; }
        }

        public string DoRedo()
        {
            if (redo.Count == 0)
                return null;
            redoing = true;
            try { return Process(redo.Pop()); }
            finally { redoing = false; }
        }

        private string Process(List<Entry> entries)
        {
            List<string> descriptions = new List<string>();
            BeginStep();
            try
            {
                for (int i = entries.Count - 1; i >= 0; i--)
                {
                    entries[i].Owner.ProcessUndoRedo(entries[i].Property, entries[i].Value);
                    if (!descriptions.Contains(entries[i].Description))
                        descriptions.Add(entries[i].Description);
                }
            }
            finally
            {
                EndStep();
            }
            return string.Join(", ", descriptions.ToArray());
        }

        /// <summary>Tells the owners that the steps' values are no longer kept (the editor closes).</summary>
        public void Clear()
        {
            foreach (List<Entry> s in undo)
                Dispose(s);
            foreach (List<Entry> s in redo)
                Dispose(s);
            undo.Clear();
            redo.Clear();
        }

        private static void Dispose(List<Entry> entries)
        {
            foreach (Entry e in entries)
                e.Owner.Dispose(e.Property, e.Value);
        }
    }

    /// <summary>
    /// The host's expressions: references to values the host holds (set by the user with "set reference value").
    /// "me." names the owning object: "me.tagname" is its name, "me.x" its attribute x. A subscription is told of
    /// its expression's value when it is activated and whenever the value changes while it is active.
    /// </summary>
    public class Expressions : IExpressionCreator, IExpressionSubscription
    {
        private class Subscription
        {
            public HostExpression Expression;
            public IExpressionDataChangeCallback Callback;
            public int UserData;
            public bool Active;
        }

        private readonly Control ui;
        private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<int, Subscription> subscriptions = new Dictionary<int, Subscription>();
        private int lastHandle;
        public string Owner = "";

        public Expressions(Control ui)
        {
            this.ui = ui;
        }

        public IExpression CreateExpression()
        {
            return new HostExpression(this);
        }

        /// <summary>The value the reference has now, or null when the host has none.</summary>
        public string ValueOf(string reference)
        {
            string name = Resolve(reference);
            if (reference.Trim().Equals("me.tagname", StringComparison.OrdinalIgnoreCase))
                return Owner.Length > 0 ? Owner : null;
            string value;
            return values.TryGetValue(name, out value) ? value : null;
        }

        private string Resolve(string reference)
        {
            string r = reference.Trim();
            if (r.StartsWith("me.", StringComparison.OrdinalIgnoreCase) && Owner.Length > 0)
                return Owner + r.Substring(2);
            return r;
        }

        public void Set(string reference, string value)
        {
            values[Resolve(reference)] = value;
            Changed();
        }

        /// <summary>The owning object changes: "me." references get its values.</summary>
        public void SetOwner(string owner)
        {
            Owner = owner;
            Changed();
        }

        private void Changed()
        {
            foreach (Subscription s in new List<Subscription>(subscriptions.Values))
            {
                if (!s.Active)
                    continue;
                string now = s.Expression.Text;
                if (now != s.Expression.LastTold)
                    Tell(s);
            }
        }

        /// <summary>Tells the subscriber after the current call, as a host tells it from its own update.</summary>
        private void Tell(Subscription s)
        {
            s.Expression.LastTold = s.Expression.Text;
            ui.BeginInvoke((MethodInvoker)delegate
            {
                if (s.Active)
                    s.Callback.OnExpressionDataChange(s.UserData);
            });
        }

        public void Subscribe(IExpression expression, IExpressionDataChangeCallback callback, int userData, out int handle)
        {
            handle = ++lastHandle;
            subscriptions[handle] = new Subscription { Expression = (HostExpression)expression, Callback = callback, UserData = userData };
        }

        public void Activate(int handle)
        {
            Subscription s;
            if (subscriptions.TryGetValue(handle, out s) && !s.Active)
            {
                s.Active = true;
                Tell(s);
            }
        }

        public void Suspend(int handle)
        {
            Subscription s;
            if (subscriptions.TryGetValue(handle, out s))
                s.Active = false;
        }

        public void Unsubscribe(int handle)
        {
            subscriptions.Remove(handle);
        }

        /// <summary>The subscribed expressions and their values, one a line.</summary>
        public IEnumerable<string> Describe()
        {
            foreach (KeyValuePair<int, Subscription> s in subscriptions)
                yield return s.Key + " " + s.Value.Expression.ExpressionString + " = " + (s.Value.Expression.Text ?? "(no value)")
                    + (s.Value.Active ? "" : " (suspended)");
        }
    }

    public class HostExpression : IExpression, IData, IQuality
    {
        private readonly Expressions host;
        private string text = "";
        private bool error;
        internal string LastTold;

        public HostExpression(Expressions host)
        {
            this.host = host;
        }

        public string ExpressionString
        {
            get { return text; }
            set { text = value ?? ""; }
        }

        /// <summary>A reference is a name of letters, digits and _ . : $ - (with a provider before ':').</summary>
        public void Compile(ICompiledData compiledData)
        {
            error = text.Trim().Length == 0;
            foreach (char c in text.Trim())
                if (!char.IsLetterOrDigit(c) && "_.:$-\\[]#".IndexOf(c) < 0)
                    error = true;
        }

        public bool HasError { get { return error; } }

        internal string Text { get { return error ? null : host.ValueOf(text); } }

        public IData Value { get { return Text == null ? null : this; } }

        public IQuality Quality { get { return this; } }

        public GraphicLibraryQuality GraphicLibraryQuality
        {
            get { return Text == null ? GraphicLibraryQuality.Bad : GraphicLibraryQuality.Good; }
        }

        public aaDataType DataType
        {
            get
            {
                int i;
                double d;
                if (int.TryParse(Text, out i)) return aaDataType.aaInteger;
                if (double.TryParse(Text, out d)) return aaDataType.aaDouble;
                return aaDataType.aaString;
            }
        }

        // The saved forms and kinds an expression has for the trend's pens (025); a reference here is a tag reference.
        public aaExpressionType ExpectedExpressionType { get; set; }
        public bool AllowEmptyExpressionString { get; set; }
        public bool IsExpression { get { return false; } }
        public bool IsConstant { get { return false; } }
        public string ErrorString { get { return error ? "Not a reference: " + text : ""; } }
        public IExpression Clone() { return (IExpression)MemberwiseClone(); }
        public void Save(XmlDocument document, XmlNode node) { node.InnerText = text; }
        public void Save(IBinaryWriter writer) { writer.Write(text); }
        public void Load(XmlNode node) { ExpressionString = node.InnerText; Compile(null); }
        public void Load(IBinaryReader reader) { ExpressionString = reader.ReadString(); Compile(null); }

        public double Double { get { return double.Parse(Text); } }
        public float Float { get { return float.Parse(Text); } }
        public int Integer { get { return int.Parse(Text); } }
        public string String { get { return Text; } }

        public void Dispose()
        {
        }
    }

    /// <summary>The saved graphic's binary form, read from a stream the reader can seek in.</summary>
    public class HostBinaryReader : IBinaryReader2
    {
        private readonly BinaryReader reader;

        public HostBinaryReader(Stream stream)
        {
            reader = new BinaryReader(stream);
        }

        public bool ReadBoolean() { return reader.ReadBoolean(); }
        public byte[] ReadBytes(int count) { return reader.ReadBytes(count); }
        public int ReadInt32() { return reader.ReadInt32(); }
        public string ReadString() { return reader.ReadString(); }
        public uint ReadUInt32() { return reader.ReadUInt32(); }
        public long ReadInt64() { return reader.ReadInt64(); }
        public decimal ReadDecimal() { return reader.ReadDecimal(); }
        public long GetCurrentStreamPosition() { return reader.BaseStream.Position; }
        public void SeekStream(long position) { reader.BaseStream.Seek(position, SeekOrigin.Begin); }
    }

    public class HostBinaryWriter : IBinaryWriter
    {
        private readonly BinaryWriter writer;

        public HostBinaryWriter(Stream stream)
        {
            writer = new BinaryWriter(stream);
        }

        public void Write(bool value) { writer.Write(value); }
        public void Write(byte[] value) { writer.Write(value); }
        public void Write(int value) { writer.Write(value); }
        public void Write(string value) { writer.Write(value ?? ""); }
        public void Write(uint value) { writer.Write(value); }
        public void Write(long value) { writer.Write(value); }
        public void Write(decimal value) { writer.Write(value); }
        public void Flush() { writer.Flush(); }
    }
}
