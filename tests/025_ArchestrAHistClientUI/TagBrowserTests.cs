using System.Linq;
using Tests.HistClientDialogsPart;
using Xunit;

namespace Tests.HistClientUIPart
{
    /// <summary>The trend's tag browser, servers and pens (025), through the dialogs example against the stand-in historian server.</summary>
    public class TagBrowserTests
    {
        [Fact]
        public void TagBrowserOkReturnsThePickedTagAndItsServer()
        {
            using (var s = new DialogsSession(DialogsSession.LocalServer).Open())
            {
                string browser = s.Browser();
                DialogsSession.Click(browser, 169, 110);
                DialogsSession.Click(browser, 561, 472);
                Assert.Equal("Browse OK: tag=Batch.Started server=LOCALHOST type=aaSQLServer unc=", s.Line("Browse"));
            }
        }

        [Fact]
        public void TagBrowserCancelReturnsNoTag()
        {
            using (var s = new DialogsSession(DialogsSession.LocalServer).Open())
            {
                string browser = s.Browser();
                DialogsSession.Click(browser, 169, 110);
                DialogsSession.Click(browser, 648, 472);
                Assert.Equal("Browse Cancel: tag= server= type=Historian unc=", s.Line("Browse"));
            }
        }

        [Fact]
        public void TagBrowserTellsWhenTheServerCannotBeReached()
        {
            using (var s = new DialogsSession(DialogsSession.LocalServer.Replace("{PORT}", "1")).Open())
            {
                string browser = s.Browser();
                DialogsSession.Window("Could not connect to LOCALHOST");
                DialogsSession.Key("Return");
                DialogsSession.Click(browser, 561, 472);
                Assert.Equal("Browse OK: tag= server=LOCALHOST type=aaSQLServer unc=", s.Line("Browse"));
            }
        }

        [Fact]
        public void ServerIsSavedAsXmlAndInBinaryAndReadBack()
        {
            using (var s = new DialogsSession(DialogsSession.SqlLoginServer + "\n"))
            {
                string[] output = s.Command("servers");
                // The XML keeps no credentials and no web address; the binary form keeps both.
                Assert.Contains("<Server Name=\"HIST2\"><Historian QueryTimeout=\"60\" ConnectionTimeout=\"10\" RememberPassword=\"False\"><AuthenticationMode><SQLServer Username=\"\" Password=\"\" PasswordEncrypted=\"False\" /></AuthenticationMode></Historian></Server>", output[0]);
                Assert.Equal("From XML: HIST2: type=aaSQLServer trusted=False login= password= remember=False timeout=10 query=60 domain= http=True url=http://localhost:32569 unc=", output[1]);
                Assert.StartsWith("From binary: HIST2: type=aaSQLServer trusted=False login=operator password=secret remember=False timeout=10 query=60 domain= http=True url=http://localhost:", output[2]);
            }
        }

        [Fact]
        public void LogFileServerKeepsItsPathBothWays()
        {
            using (var s = new DialogsSession("<Servers><Server Name=\"LOGS\"><InTouchLog UNCPath=\"\\\\plant\\logs\" /></Server></Servers>"))
            {
                string[] output = s.Command("servers");
                Assert.Equal("XML: <Servers><Server Name=\"LOGS\"><InTouchLog UNCPath=\"\\\\plant\\logs\" /></Server></Servers>", output[0]);
                Assert.EndsWith("unc=\\\\plant\\logs", output[1]);
                Assert.EndsWith("unc=\\\\plant\\logs", output[2]);
                Assert.Contains("type=WWOSS", output[2]);
            }
        }

        [Fact]
        public void PenIsSavedAsXmlAndInBinaryAndReadBack()
        {
            using (var s = new DialogsSession(DialogsSession.LocalServer))
            {
                string[] output = s.Command("pen Reactor1.Temp 0 200");
                string pen = output.First(l => l.StartsWith("Pen: ")).Substring(5);
                Assert.Equal("name=Reactor1.Temp tag=Reactor1.Temp min=0 max=200 description= units=Units color=FF0000FF show=True style=1/0/3/2 server=aaServerCurrent", pen);
                Assert.Contains("<MinLimit>0</MinLimit><MaxLimit>200</MaxLimit>", output.First(l => l.StartsWith("XML: ")));
                Assert.Equal("From XML: " + pen, output.First(l => l.StartsWith("From XML: ")));
                Assert.Equal("From binary: " + pen, output.First(l => l.StartsWith("From binary: ")));
                Assert.Equal("Valid: True", output.Last());
            }
        }

        [Fact]
        public void PenWithoutTagOrLimitFailsValidation()
        {
            using (var s = new DialogsSession(DialogsSession.LocalServer))
            {
                Assert.Equal("Valid: False", s.Command("pen \"\" 0 100").Last());
                Assert.Equal("Valid: False", s.Command("pen Reactor1.Temp 0 \"\"").Last());
            }
        }
    }
}
