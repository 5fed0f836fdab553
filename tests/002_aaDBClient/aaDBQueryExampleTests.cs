using System.Diagnostics;
using System.IO;
using Tests.DatabaseConnectionManagerPart;
using Xunit;

namespace Tests.DatabaseClientPart
{
    [Collection("Database")]
    public class aaDBQueryExampleTests
    {
        static string RunExample(params string[] args)
        {
            string quoted = "";
            foreach (string a in args)
                quoted += " \"" + a.Replace("\"", "\\\"") + "\"";
            var info = new ProcessStartInfo("mono", Path.Combine(TestPaths.Bin, "aaDBQuery.exe") + quoted)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            using (Process p = Process.Start(info))
            {
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output.Replace("\r", "");
            }
        }

        [Fact]
        public void ExamplePrintsTheRowsOrTheErrorTheClientReturned()
        {
            string output = RunExample("query", TestDatabase.ConnectionString, "select ? as tag, 2 * 21 as answer", "FT-101");
            Assert.Contains("ExecutionState: Completed\n", output);
            Assert.Contains("Rows: 1\ntag\tanswer\nFT-101\t42\n", output);

            output = RunExample("nonquery", TestDatabase.ConnectionString, "update no_such_table_ex set a = 1");
            Assert.Contains("ExecutionState: Failed\n", output);
            Assert.Contains("LastExecutionError: ERROR [42P01]", output);
        }
    }
}
