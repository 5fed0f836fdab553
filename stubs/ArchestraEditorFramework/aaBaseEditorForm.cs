// Stands in for the configuration environment's editor framework: the base form that object editors
// derive from. The host hands it the object's attribute values through IEditorSite; the form reads and
// writes them (GetData/SetData), binds the aa controls that name an attribute, localizes the controls
// that name a phrase, and raises EditorLoaded and Applied when the host opens the editor and applies it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace ArchestraEditorFramework
{
    public delegate void AppliedEventHandler(object sender, EventArgs e);
    public delegate void EditorLoadedEventHandler(object sender, EventArgs e);

    /// <summary>What the host gives an editor: the object's attribute values ("value", "lock").</summary>
    public interface IEditorSite
    {
        object GetData(string attribute, string property);
        void SetData(string attribute, string property, object value);
        void MarkDirty();
    }

    public class aaBaseEditorForm : UserControl
    {
        public Panel CaptionPanel;
        public TabControl MainTabControl;
        protected ToolTip m_ToolTip;
        protected bool m_bReadOnly;
        private IEditorSite m_site;
        private Dictionary<string, Dictionary<string, string>> m_dictionaries = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        public string Dictionary { get; set; }
        public event AppliedEventHandler Applied;
        public event EditorLoadedEventHandler EditorLoaded;

        public aaBaseEditorForm()
        {
            CaptionPanel = new Panel();
            CaptionPanel.Dock = DockStyle.Top;
            CaptionPanel.Height = 32;
            MainTabControl = new TabControl();
            MainTabControl.Dock = DockStyle.Fill;
            m_ToolTip = new ToolTip();
            Controls.Add(MainTabControl);
            Controls.Add(CaptionPanel);
        }

        /// <summary>The host opens the editor on an object: texts are localized, bound controls filled, EditorLoaded raised.</summary>
        public void Open(IEditorSite site, bool readOnly)
        {
            m_site = site;
            m_bReadOnly = readOnly;
            Bind(this);
            if (EditorLoaded != null)
                EditorLoaded(this, EventArgs.Empty);
        }

        /// <summary>The host applies the editor: the editor writes its values back in its Applied handler.</summary>
        public void Apply()
        {
            if (Applied != null)
                Applied(this, EventArgs.Empty);
        }

        public object GetData(string attr)
        {
            return GetData(attr, "value");
        }

        public object GetData(string attr, string property)
        {
            return m_site == null ? null : m_site.GetData(attr, property);
        }

        public void SetData(string attr, object value)
        {
            SetData(attr, "value", value);
        }

        public void SetData(string attr, string property, object value)
        {
            if (m_site != null)
                m_site.SetData(attr, property, value);
        }

        public void MarkDirty()
        {
            if (m_site != null)
                m_site.MarkDirty();
        }

        /// <summary>
        /// The phrase of the dictionary named "Namespace:File.aadct": an XML file of Phrase elements
        /// beside the editor's assembly. "" when the dictionary or the phrase is missing.
        /// </summary>
        public object GetLocalizedText(string phraseId, string dictionary)
        {
            if (phraseId == null || dictionary == null)
                return "";
            Dictionary<string, string> phrases;
            if (!m_dictionaries.TryGetValue(dictionary, out phrases))
            {
                phrases = new Dictionary<string, string>();
                string file = dictionary.Substring(dictionary.IndexOf(':') + 1);
                string dir = Path.GetDirectoryName(new Uri(GetType().Assembly.CodeBase).LocalPath);
                foreach (string path in Directory.GetFiles(dir))
                {
                    if (string.Compare(Path.GetFileName(path), file, true) != 0)
                        continue;
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(path);
                    foreach (XmlElement phrase in doc.SelectNodes("//Phrase"))
                        phrases[phrase.GetAttribute("PhraseID")] = phrase.InnerText;
                }
                m_dictionaries[dictionary] = phrases;
            }
            string text;
            return phrases.TryGetValue(phraseId, out text) ? text : "";
        }

        internal LockState LockStateOf(string attr)
        {
            switch (Convert.ToString(GetData(attr, "lock")))
            {
                case "MxLockedInParent": return LockState.UnlockedAndLocked;
                case "MxLockedInMe": return LockState.Locked;
                default: return LockState.Unlocked;
            }
        }

        private void Bind(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                IaaControl aa = c as IaaControl;
                if (aa != null)
                {
                    if (!string.IsNullOrEmpty(aa.PhraseID))
                    {
                        string text = Convert.ToString(GetLocalizedText(aa.PhraseID, aa.Dictionary ?? Dictionary));
                        if (text != "")
                            c.Text = text;
                    }
                    if (!string.IsNullOrEmpty(aa.Attribute) && GetData(aa.Attribute) != null)
                    {
                        aa.Show(GetData(aa.Attribute));
                        if (m_bReadOnly || LockStateOf(aa.Attribute) == LockState.UnlockedAndLocked)
                            c.Enabled = false;
                        string attr = aa.Attribute;
                        aa.Changed += delegate(object value) { SetData(attr, value); MarkDirty(); };
                    }
                }
                Bind(c);
            }
        }
    }
}
