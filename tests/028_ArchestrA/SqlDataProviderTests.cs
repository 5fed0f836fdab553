using Tests.HistClientPart;
using Xunit;

namespace Tests.SqlDataProviderPart
{
    /// <summary>
    /// The SQL data provider's jobs through the example: SQL Server can't be had here, so each request reaches
    /// the data access class by its name, goes through the connection manager and ends in the connection error.
    /// </summary>
    public class SqlDataProviderTests
    {
        static string NoSqlServer()
        {
            return "127.0.0.1," + HistClientRun.FreePort();
        }

        [Fact]
        public void GetSQLDataSetSyncAndAsyncEndInTheConnectionError()
        {
            using (var run = new HistClientRun())
            {
                var sync = run.Run(NoSqlServer(), "sql-query", "SELECT 1", "timeout=2");
                Assert.Equal("No data set", sync.Lines[0]);
                Assert.Contains("Open() of DCMConnection failed", sync.Log);

                // A failed background request raises no completion event.
                var async = run.Run(NoSqlServer(), "sql-query", "SELECT 1", "async", "timeout=2", "wait=8");
                Assert.Equal(new[] { "Completed: False", "No data set" }, async.Lines);
                Assert.Contains("Open() of DCMConnection failed", async.Log);
            }
        }
    }
}
