// Stands in for the configuration environment (IDE) that opens an object editor: it holds one
// object's attribute values, loaded from and saved to the object file the user gives, creates the
// editor that the file names by ProgId, shows it, and saves what Apply writes back. It answers the
// editor's attribute browser request with a pick from the attributes it holds, and validates the
// sequencer step program it holds when the editor asks for it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using ArchestraEditorFramework;

namespace ObjectEditorHost
{
    /// <summary>
    /// One object's attributes, kept in the object file:
    /// &lt;object editor="ProgId" readonly="false"&gt;&lt;attribute name="…" lock="MxUnLocked"&gt;value&lt;/attribute&gt;…&lt;/object&gt;
    /// </summary>
    public class ObjectFile : IEditorSite
    {
        public string Path;
        public string Editor;
        public bool ReadOnly;
        public bool Dirty;
        public readonly Dictionary<string, Dictionary<string, string>> Attributes =
            new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
        private readonly List<string> m_order = new List<string>();
        /// <summary>Picks an attribute reference for beo:AttributeBrowser ("" on cancel).</summary>
        public Func<IEnumerable<string>, string> Browse = BrowseDialog.Show;

        public static ObjectFile Load(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(path);
            ObjectFile obj = new ObjectFile();
            obj.Path = path;
            obj.Editor = doc.DocumentElement.GetAttribute("editor");
            obj.ReadOnly = doc.DocumentElement.GetAttribute("readonly") == "true";
            foreach (XmlElement a in doc.DocumentElement.SelectNodes("attribute"))
            {
                obj.SetData(a.GetAttribute("name"), "value", a.InnerText);
                obj.SetData(a.GetAttribute("name"), "lock", a.HasAttribute("lock") ? a.GetAttribute("lock") : "MxUnLocked");
            }
            obj.Dirty = false;
            return obj;
        }

        public void Save()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("object");
            root.SetAttribute("editor", Editor);
            if (ReadOnly)
                root.SetAttribute("readonly", "true");
            doc.AppendChild(root);
            foreach (string name in m_order)
            {
                XmlElement a = doc.CreateElement("attribute");
                a.SetAttribute("name", name);
                a.SetAttribute("lock", Attributes[name]["lock"]);
                a.InnerText = Attributes[name]["value"];
                root.AppendChild(a);
            }
            doc.Save(Path);
            Dirty = false;
        }

        public object GetData(string attribute, string property)
        {
            if (attribute == "beo:AttributeBrowser")
            {
                List<string> refs = new List<string>();
                foreach (string name in m_order)
                    refs.Add("me." + name);
                return Browse(refs);
            }
            Dictionary<string, string> a;
            if (!Attributes.TryGetValue(attribute, out a) || !a.ContainsKey(property))
                return null;
            return a[property];
        }

        public void SetData(string attribute, string property, object value)
        {
            if (attribute == "_PrgStepProgramValidate")
            {
                if (Convert.ToBoolean(value))
                    SetData("_ErrorList", "value", SequencerValidation.Validate(this));
                return;
            }
            Dictionary<string, string> a;
            if (!Attributes.TryGetValue(attribute, out a))
            {
                a = new Dictionary<string, string>();
                a["lock"] = "MxUnLocked";
                Attributes[attribute] = a;
                if (!attribute.StartsWith("_"))
                    m_order.Add(attribute);
            }
            a[property] = value is bool ? ((bool)value ? "true" : "false") : Convert.ToString(value);
        }

        public void MarkDirty()
        {
            Dirty = true;
        }

        public string Value(string attribute)
        {
            return Convert.ToString(GetData(attribute, "value"));
        }
    }

    public static class EditorFactory
    {
        /// <summary>Creates the editor registered under progId by an assembly in the host's folder.</summary>
        public static aaBaseEditorForm Create(string progId)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            foreach (string dll in Directory.GetFiles(dir, "*.dll"))
            {
                Type[] types;
                try
                {
                    types = Assembly.LoadFrom(dll).GetExportedTypes();
                }
                catch (Exception)
                {
                    continue;   // not a .NET assembly, or one whose dependencies are not here
                }
                foreach (Type t in types)
                {
                    ProgIdAttribute p = (ProgIdAttribute)Attribute.GetCustomAttribute(t, typeof(ProgIdAttribute));
                    if (p != null && string.Compare(p.Value, progId, true) == 0)
                        return (aaBaseEditorForm)Activator.CreateInstance(t);
                }
            }
            throw new ArgumentException("No editor is registered as '" + progId + "'.");
        }
    }

    /// <summary>The editor window: the editor, and Apply / Close.</summary>
    public class HostForm : Form
    {
        public readonly ObjectFile Object;
        public readonly aaBaseEditorForm Editor;

        public HostForm(ObjectFile obj)
        {
            Object = obj;
            Editor = EditorFactory.Create(obj.Editor);
            Editor.Dock = DockStyle.Fill;

            Button btnApply = new Button();
            btnApply.Text = "Apply";
            btnApply.Click += delegate { Apply(); };
            Button btnClose = new Button();
            btnClose.Text = "Close";
            btnClose.Click += delegate { Close(); };
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Dock = DockStyle.Bottom;
            buttons.Height = 34;
            buttons.Controls.Add(btnClose);
            buttons.Controls.Add(btnApply);

            Text = System.IO.Path.GetFileName(obj.Path) + " - " + obj.Editor;
            ClientSize = new Size(Math.Max(Editor.Width, 480), Math.Max(Editor.Height, 320) + buttons.Height);
            Controls.Add(Editor);
            Controls.Add(buttons);
            Editor.Open(obj, obj.ReadOnly);
        }

        /// <summary>The editor writes its values back, and the host saves the object file unless it is read-only.</summary>
        public void Apply()
        {
            Editor.Apply();
            if (!Object.ReadOnly)
                Object.Save();
        }

        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: ObjectEditorHost.exe objectfile.xml");
                return 2;
            }
            Application.EnableVisualStyles();
            Application.Run(new HostForm(ObjectFile.Load(args[0])));
            return 0;
        }
    }

    /// <summary>The attribute browser: a list of the references the host knows, or one typed in.</summary>
    public static class BrowseDialog
    {
        public static string Show(IEnumerable<string> references)
        {
            using (Form dlg = new Form())
            {
                ListBox list = new ListBox();
                list.Dock = DockStyle.Fill;
                foreach (string r in references)
                    list.Items.Add(r);
                TextBox text = new TextBox();
                text.Dock = DockStyle.Bottom;
                list.SelectedIndexChanged += delegate { text.Text = Convert.ToString(list.SelectedItem); };
                Button ok = new Button();
                ok.Text = "OK";
                ok.Dock = DockStyle.Bottom;
                ok.DialogResult = DialogResult.OK;
                dlg.Text = "Attribute Browser";
                dlg.AcceptButton = ok;
                dlg.Controls.Add(list);
                dlg.Controls.Add(text);
                dlg.Controls.Add(ok);
                return dlg.ShowDialog() == DialogResult.OK ? text.Text : "";
            }
        }
    }
}
