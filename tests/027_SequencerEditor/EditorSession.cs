using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ArchestraEditorFramework;
using ObjectEditorHost;

namespace Tests.SequencerEditorPart
{
    /// <summary>A sample object file (stubs/ObjectEditorHost) copied to a temp folder and opened in the stand-in editor host, as a user opens it, driven through the editor's own handlers.</summary>
    public sealed class EditorSession : IDisposable
    {
        public readonly string FilePath;
        public ObjectFile Object;
        public HostForm Host;

        public EditorSession(string sampleName)
        {
            string dir = Path.Combine(Path.GetTempPath(), "seqeditor-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            FilePath = Path.Combine(dir, sampleName);
            File.Copy(Path.Combine(TestPaths.Root, "stubs", "ObjectEditorHost", sampleName), FilePath);
        }

        /// <summary>Sets attribute values or locks before the host opens the file.</summary>
        public EditorSession With(string attribute, string property, string value)
        {
            ObjectFile obj = ObjectFile.Load(FilePath);
            obj.SetData(attribute, property, value);
            obj.Save();
            return this;
        }

        public EditorSession Open()
        {
            // Mono's file dialogs open on the desktop folder (or the last folder used, while it exists) and
            // stop with a message box where it is missing, as on a fresh machine.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
            Object = ObjectFile.Load(FilePath);
            Host = new HostForm(Object);
            Host.Show();
            Pump(300);
            return this;
        }

        public aaBaseEditorForm Editor { get { return Host.Editor; } }

        public object Chart { get { return Get(Editor, "m_SeqPinChart"); } }

        public static object Get(object o, string field)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null)
                    return f.GetValue(o);
            }
            throw new MissingFieldException(o.GetType().Name, field);
        }

        public static T Get<T>(object o, string field)
        {
            return (T)Get(o, field);
        }

        public static object Call(object o, string method, params object[] args)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m != null)
                    return m.Invoke(o, args);
            }
            throw new MissingMethodException(o.GetType().Name, method);
        }

        public static void Pump(int ms)
        {
            Stopwatch sw = Stopwatch.StartNew();
            do
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            while (sw.ElapsedMilliseconds < ms);
        }

        /// <summary>A click with the mouse on a cell of a list: down, then up.</summary>
        public static void ClickCell(ListView list, int row, int col, MouseButtons button)
        {
            System.Drawing.Rectangle r = list.Items[row].Bounds;
            int x = r.X + 4;
            for (int i = 0; i < col; i++)
                x += list.Columns[i].Width;
            MouseEventArgs e = new MouseEventArgs(button, 1, x, r.Y + r.Height / 2, 0);
            Call(list, "OnMouseDown", e);
            Call(list, "OnMouseUp", e);
        }

        /// <summary>
        /// Runs act on the modal window (dialog, message box) that the next call opens, or on null
        /// for a menu, once it is up; act closes it.
        /// </summary>
        public void WhenModal(Action<Form> act)
        {
            System.Collections.Generic.List<Form> before = new System.Collections.Generic.List<Form>();
            foreach (Form f in Application.OpenForms)
                before.Add(f);
            int tries = 50;
            MethodInvoker look = null;
            look = delegate
            {
                Form top = null;
                foreach (Form f in Application.OpenForms)
                    if (!before.Contains(f) && f.Visible)
                        top = f;
                if (top == null && --tries > 0)
                    After(200, look);
                else
                    act(top);
            };
            After(400, look);
        }

        /// <summary>Runs a on the host's thread after ms, also while a menu or dialog is up.</summary>
        public void After(int ms, MethodInvoker a)
        {
            Thread t = new Thread(() => { Thread.Sleep(ms); Host.BeginInvoke(a); });
            t.IsBackground = true;
            t.Start();
        }

        /// <summary>Clicks the button with the given text on a window.</summary>
        public static void Press(Control window, string text)
        {
            Button b = FindButton(window, text);
            if (b == null)
                throw new ArgumentException("no button '" + text + "' on " + window.Text);
            b.PerformClick();
        }

        static Button FindButton(Control c, string text)
        {
            foreach (Control child in c.Controls)
            {
                if (child is Button && child.Text.Replace("&", "") == text)
                    return (Button)child;
                Button b = FindButton(child, text);
                if (b != null)
                    return b;
            }
            return null;
        }

        public void Dispose()
        {
            if (Host != null)
                Host.Dispose();
            Directory.Delete(Path.GetDirectoryName(FilePath), true);
        }
    }
}
