using Tests.HistClientPart;
using Xunit;

namespace Tests.DataAccessPart
{
    /// <summary>The SQL data provider's connection test (028) through the data access class's connection string, as the connection manager opens it (password hidden in the log).</summary>
    public class ConnectionStringTests
    {
        [Fact]
        public void TestConnectionOpensTheTrustedOrSqlLoginConnectionStringAndReportsTheFailure()
        {
            using (var run = new HistClientRun())
            {
                string server = "127.0.0.1," + HistClientRun.FreePort();
                var test = run.Run(server, "sql-test", "Plant", "timeout=2");
                Assert.Equal(1, test.ExitCode);
                Assert.StartsWith("TestConnection: False", test.Output);
                string trusted = test.Log;
                Assert.Contains("SELECT sys.databases.name FROM sys.databases WHERE sys.databases.name = N'Plant'", trusted);
                Assert.Contains("Open() of DCMConnection failed", trusted);
                Assert.Contains("data source=" + server + ";initial catalog=Plant;integrated security=true;", trusted);
                Assert.Contains("connect timeout=2;encrypt=True;trustservercertificate=True;application name=ActiveFactory", trusted);

                string sql = run.Run(server, "sql-test", "Plant", "operator", "pw", "timeout=2").Log;
                Assert.Contains("integrated security=False;persist security info=False;user id=operator;password=***;", sql);
                Assert.DoesNotContain("pw;", sql);
            }
        }
    }
}
