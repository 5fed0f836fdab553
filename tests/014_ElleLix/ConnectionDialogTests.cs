using Tests.HistClientDialogsPart;
using Xunit;

namespace Tests.ServerConnectionPart
{
    /// <summary>
    /// The server connection dialog and the server notices (014), through the dialogs example on a server whose
    /// saved settings differ from the dialog's defaults (timeouts 10 and 60, SQL login, password not remembered).
    /// </summary>
    public class ConnectionDialogTests
    {
        const int DirectAccess = 66, SqlLogin = 171, OkX = 248, CancelX = 334, ButtonsY = 355;

        static string Dialog(DialogsSession s)
        {
            DialogsSession.Click(s.Main, 300, 22, 1, 1000);
            return DialogsSession.Window("Server Connection");
        }

        /// <summary>Selects the number in a timeout box and types another.</summary>
        static void Timeout(string dialog, int x, string value)
        {
            DialogsSession.Click(dialog, x, 306);
            DialogsSession.Key("End BackSpace BackSpace BackSpace BackSpace");
            DialogsSession.Type(value);
        }

        [Fact]
        public void OkWritesTheFilledAndEditedValuesBack()
        {
            using (var s = new DialogsSession(DialogsSession.SqlLoginServer).Open())
            {
                string dialog = Dialog(s);
                DialogsSession.Click(dialog, 26, DirectAccess);
                Timeout(dialog, 290, "30");
                DialogsSession.Click(dialog, OkX, ButtonsY);
                // Filled from the server: connection timeout 10, password kept, not remembered; the on-premise web
                // address made the login Windows integrated.
                Assert.Equal("Connection OK: HIST2: type=aaSQLServer trusted=True login=operator password=secret remember=False timeout=10 query=30 domain= http=True url=" + Url(s) + " unc=", s.Line("Connection"));
            }
        }

        [Fact]
        public void TypedLoginNameIsKeptThroughOk()
        {
            using (var s = new DialogsSession(DialogsSession.SqlLoginServer).Open())
            {
                string dialog = Dialog(s);
                DialogsSession.Click(dialog, 26, DirectAccess);
                DialogsSession.Click(dialog, 27, SqlLogin);
                DialogsSession.Click(dialog, 254, SqlLogin);
                DialogsSession.Key("End BackSpace BackSpace BackSpace BackSpace BackSpace BackSpace BackSpace BackSpace");
                DialogsSession.Type("shiftlead");
                DialogsSession.Click(dialog, OkX, ButtonsY);
                Assert.StartsWith("Connection OK: HIST2: type=aaSQLServer trusted=False login=shiftlead password=secret ", s.Line("Connection"));
            }
        }

        [Fact]
        public void CancelKeepsTheServersValues()
        {
            using (var s = new DialogsSession(DialogsSession.SqlLoginServer).Open())
            {
                string dialog = Dialog(s);
                DialogsSession.Click(dialog, 26, DirectAccess);
                Timeout(dialog, 290, "30");
                DialogsSession.Click(dialog, CancelX, ButtonsY);
                Assert.Equal("Connection Cancel: HIST2: type=aaSQLServer trusted=False login=operator password=secret remember=False timeout=10 query=60 domain= http=True url=" + Url(s) + " unc=", s.Line("Connection"));
            }
        }

        [Fact]
        public void TimeoutAboveTheLimitIsTakenAsTheLimit()
        {
            using (var s = new DialogsSession(DialogsSession.SqlLoginServer).Open())
            {
                string dialog = Dialog(s);
                DialogsSession.Click(dialog, 26, DirectAccess);
                Timeout(dialog, 120, "900");
                DialogsSession.Click(dialog, OkX, ButtonsY);
                Assert.Contains(" timeout=600 query=60 ", s.Line("Connection OK"));
            }
        }

        [Fact]
        public void ErrorNoticeIsShownAndHandled()
        {
            using (var s = new DialogsSession(DialogsSession.SqlLoginServer).Open())
            {
                DialogsSession.Click(s.Main, 300, 94, 1, 1000);
                DialogsSession.Window("Historian Client");
                DialogsSession.Key("Return");
                Assert.Equal("Notify error: True", s.Line("Notify"));
            }
        }

        [Fact]
        public void LostConnectionNoticeGivesANewServerFromTheDialog()
        {
            using (var s = new DialogsSession(DialogsSession.SqlLoginServer).Open())
            {
                DialogsSession.Click(s.Main, 300, 130, 1, 2000);
                DialogsSession.Key("Return");
                string dialog = DialogsSession.Window("Server Connection");
                DialogsSession.Click(dialog, 26, DirectAccess);
                Timeout(dialog, 290, "45");
                DialogsSession.Click(dialog, OkX, ButtonsY);
                Assert.Equal("Notify connection down: True new server HIST2: type=Historian trusted=True login=N/A password=secret remember=False timeout=10 query=45 domain= http=True url=" + Url(s) + " unc=", s.Line("Notify"));
            }
        }

        [Fact]
        public void LostConnectionNoticeCancelledGivesNoServer()
        {
            using (var s = new DialogsSession(DialogsSession.SqlLoginServer).Open())
            {
                DialogsSession.Click(s.Main, 300, 130, 1, 2000);
                DialogsSession.Key("Return");
                string dialog = DialogsSession.Window("Server Connection");
                DialogsSession.Click(dialog, CancelX, ButtonsY);
                Assert.Equal("Notify connection down: False no new server", s.Line("Notify"));
            }
        }

        static string Url(DialogsSession s)
        {
            return s.ServerUrl;
        }
    }
}
