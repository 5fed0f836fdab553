using Tests.HistClientPart;
using Xunit;

namespace Tests.DataAccessPart
{
    /// <summary>The data access class's connection string, as the connection manager opens it (password hidden in the log).</summary>
    public class ConnectionStringTests
    {
        [Fact]
        public void TrustedAndSqlLoginsBuildTheirConnectionStrings()
        {
            using (var run = new HistClientRun())
            {
                string server = "127.0.0.1," + HistClientRun.FreePort();
                string trusted = run.Run(server, "sql-test", "Plant", "timeout=2").Log;
                Assert.Contains("data source=" + server + ";initial catalog=Plant;integrated security=true;", trusted);
                Assert.Contains("connect timeout=2;encrypt=True;trustservercertificate=True;application name=ActiveFactory", trusted);

                string sql = run.Run(server, "sql-test", "Plant", "operator", "pw", "timeout=2").Log;
                Assert.Contains("integrated security=False;persist security info=False;user id=operator;password=***;", sql);
                Assert.DoesNotContain("pw;", sql);
            }
        }
    }
}
