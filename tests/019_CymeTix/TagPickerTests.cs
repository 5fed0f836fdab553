using Tests.HistClientDialogsPart;
using Xunit;

namespace Tests.TagPickerPart
{
    /// <summary>
    /// The tag picker (019) in the trend's tag browser, through the dialogs example against the stand-in historian
    /// server (its sample data): each test picks a tag with the servers tree, the tabs, the filter or the search,
    /// and reads the tag the browser returns.
    /// </summary>
    public class TagPickerTests
    {
        static string Pick(DialogsSession s, string browser, int y)
        {
            DialogsSession.Click(browser, 169, y);
            DialogsSession.Click(browser, 561, 472);
            string line = s.Line("Browse OK: ");
            return line.Substring("Browse OK: tag=".Length, line.IndexOf(" server=") - "Browse OK: tag=".Length);
        }

        /// <summary>Shows the filter pane from the list's menu, types into the box at (x, y) and applies.</summary>
        static void Filter(string browser, int x, int y, string text, bool exact = false)
        {
            DialogsSession.Click(browser, 169, 94, 3);
            DialogsSession.Click(browser, 214, 239);
            DialogsSession.Click(browser, x, y);
            DialogsSession.Type(text);
            if (exact)
                DialogsSession.Click(browser, 330, 111);
            DialogsSession.Click(browser, 471, 111, 1, 2000);
        }

        [Fact]
        public void ServersTreeGroupListsItsTags()
        {
            using (var s = new DialogsSession(DialogsSession.LocalServer).Open())
            {
                string browser = s.Browser();
                DialogsSession.Click(browser, 14, 51, 1, 2000);
                DialogsSession.Click(browser, 83, 83, 1, 2000);
                Assert.Equal("Pump1.Running", Pick(s, browser, 110));
            }
        }

        [Fact]
        public void TabListsOnlyItsTagType()
        {
            using (var s = new DialogsSession(DialogsSession.LocalServer).Open())
            {
                string browser = s.Browser();
                DialogsSession.Click(browser, 231, 53, 1, 2000);
                Assert.Equal("Pump1.Running", Pick(s, browser, 94));
            }
        }

        [Fact]
        public void FilterByNamePart()
        {
            using (var s = new DialogsSession(DialogsSession.LocalServer).Open())
            {
                string browser = s.Browser();
                Filter(browser, 202, 82, "flow");
                Assert.Equal("Pump1.Flow", Pick(s, browser, 209));
            }
        }

        [Fact]
        public void FilterByDescriptionPart()
        {
            using (var s = new DialogsSession(DialogsSession.LocalServer).Open())
            {
                string browser = s.Browser();
                Filter(browser, 501, 82, "batch name");
                Assert.Equal("Batch.Name", Pick(s, browser, 209));
            }
        }

        [Fact]
        public void ExactMatchTakesWholeNamesOnly()
        {
            using (var s = new DialogsSession(DialogsSession.LocalServer).Open())
            {
                string browser = s.Browser();
                Filter(browser, 202, 82, "pump1", true);
                Assert.Equal("", Pick(s, browser, 209));
            }
            using (var s = new DialogsSession(DialogsSession.LocalServer).Open())
            {
                string browser = s.Browser();
                Filter(browser, 202, 82, "pump1.running", true);
                Assert.Equal("Pump1.Running", Pick(s, browser, 209));
            }
        }

        [Fact]
        public void ClearListsAllTagsAgain()
        {
            using (var s = new DialogsSession(DialogsSession.LocalServer).Open())
            {
                string browser = s.Browser();
                Filter(browser, 202, 82, "flow");
                DialogsSession.Click(browser, 556, 111, 1, 2000);
                Assert.Equal("Batch.Started", Pick(s, browser, 225));
            }
        }

        [Fact]
        public void ServerThatFailsToLogOnListsNoTags()
        {
            string servers = DialogsSession.LocalServer.Replace("</Servers>", "<Server Name=\"DOWN\" BaseURLAddress=\"http://localhost:1\"><Historian /></Server></Servers>");
            using (var s = new DialogsSession(servers).Open())
            {
                string browser = s.Browser();
                DialogsSession.Click(browser, 60, 67);
                DialogsSession.Window("Could not connect to DOWN");
                DialogsSession.Key("Return");
                DialogsSession.Click(browser, 169, 110);
                DialogsSession.Click(browser, 561, 472);
                Assert.Equal("Browse OK: tag= server=DOWN type=aaSQLServer unc=", s.Line("Browse OK: "));
            }
        }

        [Fact]
        public void TypingInTheListSelectsTheFirstTagStartingSo()
        {
            using (var s = new DialogsSession(DialogsSession.LocalServer).Open())
            {
                string browser = s.Browser();
                DialogsSession.Click(browser, 169, 94);
                DialogsSession.Type("pump2");
                DialogsSession.Click(browser, 561, 472);
                Assert.StartsWith("Browse OK: tag=Pump2.Running ", s.Line("Browse OK: "));
            }
        }
    }
}
