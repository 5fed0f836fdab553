using System.Windows.Forms;
using Tests.SequencerEditorPart;
using Xunit;

namespace Tests.RedundantDIObjectEditorPart
{
    [Collection("EditorHost")]
    public class RedundantDIObjectEditorTests
    {
        [Fact]
        public void HostOpensTheEditorItsProgIdNames()
        {
            using (EditorSession s = new EditorSession("RedundantDI1.xml").Open())
            {
                Assert.Equal("RedundantDIObjectEditor._RedundantDIObjectEditor", s.Editor.GetType().FullName);
                Assert.Equal("ArchestrA:RedundantDIObject2.aaDCT", s.Editor.Dictionary);
                Assert.Same(s.Editor, s.Editor.MainTabControl.Parent);
                s.Host.Apply();
            }
        }
    }
}
