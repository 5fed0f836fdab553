using System.Xml;
using ArchestrA.AlarmGrid.UI.Grid;
using ArchestrA.Visualization.GraphicLibraryPublic;
using Xunit;

namespace Tests.AlarmGridPart
{
    public class AlarmClientSettingsTests
    {
        [Fact]
        public void SettingsSavedAsXmlLoadIntoANewControl()
        {
            TestPaths.IsolateRegistry();
            AlarmClient saved = new AlarmClient();
            saved.ClientMode = 4;
            saved.Database.ServerName = "histsrv";
            saved.Database.Name = "AlarmDb";
            saved.MaxDatabaseRecords = 250;
            saved.ShowHeading = false;
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Graphic");
            doc.AppendChild(root);
            ((IWellKnownClientControl)saved).Save(doc, root);

            AlarmClient loaded = new AlarmClient();
            ((IWellKnownClientControl)loaded).Load(root);
            Assert.Equal(4, loaded.ClientMode);
            Assert.Equal("histsrv", loaded.Database.ServerName);
            Assert.Equal("AlarmDb", loaded.Database.Name);
            Assert.Equal(250, loaded.MaxDatabaseRecords);
            Assert.False(loaded.ShowHeading);
        }
    }
}
