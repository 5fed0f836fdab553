using System.Reflection;
using System.Xml;
using ArchestrA.Visualization.GraphicLibraryPublic;

namespace ArchestrA.AlarmGrid.UI.Grid.Properties
{
    /// <summary>
    /// Which items the run-time context menu shows (all, when new). Saved in the graphic in this order: the
    /// acknowledge, hide and view items (the layout of versions 100 and 101), then the shelve items; in XML one
    /// element per item.
    /// </summary>
    public class ContextMenu
    {
        private static readonly string[] OldItems = { "AckAll", "AckVisible", "AckSelected", "AckSelectedGroups", "AckSelectedPriorities", "AckSelectedTags", "AckOthers", "HideAll", "HideVisible", "HideSelected", "HideSelectedGroups", "HideSelectedPriorities", "HideSelectedTags", "HideOthers", "UnhideAll", "Favorites", "Freeze", "Hidden", "Requery", "Reset", "Sort", "Statistics" };
        private static readonly string[] ShelveItems = { "ShelveAll", "ShelveVisible", "ShelveSelected", "ShelveSelectedGroups", "ShelveSelectedPriorities", "ShelveSelectedSeverities", "ShelveSelectedTags", "ShelveOthers", "UnshelveAll", "UnshelveVisible", "UnshelveSelected", "UnshelveSelectedGroups", "UnshelveSelectedPriorities", "UnshelveSelectedSeverities", "UnshelveSelectedTags", "UnshelveOthers" };

        public ContextMenu()
        {
            foreach (string item in OldItems)
                Set(item, true);
            foreach (string item in ShelveItems)
                Set(item, true);
        }

        public bool AckAll { get; set; }
        public bool AckVisible { get; set; }
        public bool AckSelected { get; set; }
        public bool AckSelectedGroups { get; set; }
        public bool AckSelectedPriorities { get; set; }
        public bool AckSelectedTags { get; set; }
        public bool AckOthers { get; set; }
        public bool HideAll { get; set; }
        public bool HideVisible { get; set; }
        public bool HideSelected { get; set; }
        public bool HideSelectedGroups { get; set; }
        public bool HideSelectedPriorities { get; set; }
        public bool HideSelectedTags { get; set; }
        public bool HideOthers { get; set; }
        public bool UnhideAll { get; set; }
        public bool Favorites { get; set; }
        public bool Freeze { get; set; }
        public bool Hidden { get; set; }
        public bool Requery { get; set; }
        public bool Reset { get; set; }
        public bool Sort { get; set; }
        public bool Statistics { get; set; }
        public bool ShelveAll { get; set; }
        public bool ShelveVisible { get; set; }
        public bool ShelveSelected { get; set; }
        public bool ShelveSelectedGroups { get; set; }
        public bool ShelveSelectedPriorities { get; set; }
        public bool ShelveSelectedSeverities { get; set; }
        public bool ShelveSelectedTags { get; set; }
        public bool ShelveOthers { get; set; }
        public bool UnshelveAll { get; set; }
        public bool UnshelveVisible { get; set; }
        public bool UnshelveSelected { get; set; }
        public bool UnshelveSelectedGroups { get; set; }
        public bool UnshelveSelectedPriorities { get; set; }
        public bool UnshelveSelectedSeverities { get; set; }
        public bool UnshelveSelectedTags { get; set; }
        public bool UnshelveOthers { get; set; }

        private bool Get(string item)
        {
            return (bool)GetType().GetProperty(item).GetValue(this, null);
        }

        private void Set(string item, bool value)
        {
            GetType().GetProperty(item).SetValue(this, value, null);
        }

        /// <summary>Items saved by versions 100 and 101 (no shelve items).</summary>
        public void LoadOldVersion(IBinaryReader reader)
        {
            foreach (string item in OldItems)
                Set(item, reader.ReadBoolean());
        }

        public void Load(IBinaryReader reader)
        {
            LoadOldVersion(reader);
            foreach (string item in ShelveItems)
                Set(item, reader.ReadBoolean());
        }

        public void Save(IBinaryWriter writer)
        {
            foreach (string item in OldItems)
                writer.Write(Get(item));
            foreach (string item in ShelveItems)
                writer.Write(Get(item));
        }

        /// <summary>Items found under the node; missing ones keep their value.</summary>
        public void Load(XmlNode node)
        {
            foreach (string item in OldItems)
                LoadItem(node, item);
            foreach (string item in ShelveItems)
                LoadItem(node, item);
        }

        private void LoadItem(XmlNode node, string item)
        {
            XmlNode child = node.SelectSingleNode(item);
            bool value;
            if (child != null && bool.TryParse(child.InnerText, out value))
                Set(item, value);
        }

        public void Save(XmlDocument doc, XmlNode node)
        {
            foreach (string item in OldItems)
                node.AppendChild(doc.CreateElement(item)).InnerText = Get(item).ToString();
            foreach (string item in ShelveItems)
                node.AppendChild(doc.CreateElement(item)).InnerText = Get(item).ToString();
        }
    }
}
