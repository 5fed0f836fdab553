using System;
using System.Data;
using System.Linq;
using System.Threading;
using ElleLix.Database.ConnectionManager;
using Xunit;

namespace Tests.DatabaseConnectionManagerPart
{
    /// <summary>The PostgreSQL database the tests use, through ODBC (README, .ci/run).</summary>
    public static class TestDatabase
    {
        public static string ConnectionString
        {
            get
            {
                return Environment.GetEnvironmentVariable("PARTS_ODBC_CONNECTION")
                    ?? "Driver=PostgreSQL;Server=127.0.0.1;Port=5432;Database=dcm;Uid=dcm;Pwd=dcm";
            }
        }

        /// <summary>A table name no other test uses.</summary>
        public static string NewTableName(string prefix)
        {
            return prefix + "_" + Guid.NewGuid().ToString("N").Substring(0, 12);
        }
    }

    [Collection("Database")]
    public class DCMConnectionMgrTests
    {
        static DCMConnection Connect()
        {
            DCMConnection conn = DCMConnectionMgr.Instance().CreateConnection(DCMProviderType.DCM_DB_PROVIDER_ODBC, TestDatabase.ConnectionString);
            Assert.NotNull(conn);
            return conn;
        }

        static DCMCommand Run(DCMConnection conn, DCMExecuteType type, string sql, params object[] values)
        {
            DCMCommand cmd = conn.CreateCommand(type);
            cmd.CommandText = sql;
            foreach (object v in values)
            {
                DCMParameter p = cmd.CreateParameter();
                p.Value = v;
                cmd.Parameters.Add(p);
            }
            cmd.Execute();
            return cmd;
        }

        static int Count(DCMConnection conn, string table)
        {
            DCMCommand cmd = Run(conn, DCMExecuteType.Query, "select count(*) from " + table);
            Assert.Equal(DCMCommandStatus.Success, cmd.CommandStatus);
            return Convert.ToInt32(cmd.CommandDataSet.Tables[0].Rows[0][0]);
        }

        static object Diagnostic(DataTable table, string name)
        {
            return table.Rows.Cast<DataRow>().Single(r => (string)r["Name"] == name)["Value"];
        }

        [Fact]
        public void QueryNonQueryAndParametersRunOnTheServer()
        {
            string table = TestDatabase.NewTableName("dcm_plant");
            using (DCMConnection conn = Connect())
            {
                Assert.Equal(DCMConnectionStatus.Created, conn.ConnectionStatus);
                Assert.Equal("System.Data.Odbc.OdbcConnection", conn.ADODbConnection.GetType().FullName);

                DCMCommand create = Run(conn, DCMExecuteType.NonQuery, "create table " + table + " (id int, name varchar(40))");
                Assert.Equal(DCMCommandStatus.Success, create.CommandStatus);
                Assert.Equal(DCMConnectionStatus.Connected, conn.ConnectionStatus);

                DCMCommand insert = Run(conn, DCMExecuteType.NonQuery, "insert into " + table + " values (?, ?), (?, ?)", 1, "Boiler", 2, "Pump");
                Assert.Equal(DCMCommandStatus.Success, insert.CommandStatus);
                Assert.Equal(2, insert.RowsAffected);

                DCMCommand query = Run(conn, DCMExecuteType.Query, "select name from " + table + " where id = ?", 2);
                Assert.Equal(DCMCommandStatus.Success, query.CommandStatus);
                Assert.Null(query.CommandException);
                Assert.Equal("Pump", query.CommandDataSet.Tables[0].Rows.Cast<DataRow>().Single()["name"]);

                // a command cancelled before runs when it is executed again
                query.Cancel();
                query.Execute();
                Assert.Equal(DCMCommandStatus.Success, query.CommandStatus);

                Run(conn, DCMExecuteType.NonQuery, "drop table " + table);
            }
        }

        [Fact]
        public void ExecuteAsyncRaisesTheCompletionEventWithTheResult()
        {
            using (DCMConnection conn = Connect())
            {
                DCMCommand cmd = conn.CreateCommand(DCMExecuteType.Query);
                cmd.CommandText = "select 41 + 1 as answer";
                DCMCommandExecuteCompletedEventArgs received = null;
                int rows = -1;
                var done = new ManualResetEvent(false);
                cmd.ExecuteCompleted += (sender, e) => { received = e; rows = e.Command.CommandDataSet.Tables[0].Rows.Count; done.Set(); };
                cmd.ExecuteAsync();
                Assert.True(done.WaitOne(20000));
                Assert.Same(cmd, received.Command);
                Assert.Null(received.Error);
                Assert.False(received.Cancelled);
                Assert.Equal(1, rows);
                Assert.Equal(42, Convert.ToInt32(cmd.CommandDataSet.Tables[0].Rows[0]["answer"]));

                // bad SQL: the event carries the server's error
                done.Reset();
                cmd.CommandText = "select * from no_such_table_dcm";
                // another thread's call is refused until the first callback has returned
                Assert.True(SpinWait.SpinUntil(() => { try { cmd.ExecuteAsync(); return true; } catch (InvalidOperationException) { return false; } }, 20000));
                Assert.True(done.WaitOne(20000));
                Assert.Equal(DCMCommandStatus.Failed, cmd.CommandStatus);
                Assert.Contains("no_such_table_dcm", received.Error.Message);
                Assert.Same(cmd.CommandException, received.Error);
            }
        }

        [Fact]
        public void TransactionCommitsAllOrRollsBackOnTheFirstFailure()
        {
            string table = TestDatabase.NewTableName("dcm_trans");
            using (DCMConnection conn = Connect())
            {
                Run(conn, DCMExecuteType.NonQuery, "create table " + table + " (id int)");

                // commit, asynchronously: the event carries the transaction
                DCMTransaction commit = conn.CreateTransaction();
                foreach (int id in new[] { 1, 2 })
                {
                    DCMCommand c = commit.CreateCommand(DCMExecuteType.NonQuery);
                    c.CommandText = "insert into " + table + " values (?)";
                    DCMParameter p = c.CreateParameter();
                    p.Value = id;
                    c.Parameters.Add(p);
                }
                DCMTransactionExecuteCompletedEventArgs received = null;
                var done = new ManualResetEvent(false);
                commit.ExecuteCompleted += (s, e) => { received = e; done.Set(); };
                commit.ExecuteAsync();
                Assert.True(done.WaitOne(20000));
                Assert.Same(commit, received.Transaction);
                Assert.Null(received.Error);
                Assert.Equal(DCMTransactionStatus.Success, commit.TransactionStatus);
                Assert.Equal(2, Count(conn, table));

                // roll back: the insert before the failing statement is undone, the one after never runs
                DCMTransaction rollback = conn.CreateTransaction();
                DCMCommand first = rollback.CreateCommand(DCMExecuteType.NonQuery);
                first.CommandText = "insert into " + table + " values (3)";
                DCMCommand bad = rollback.CreateCommand(DCMExecuteType.NonQuery);
                bad.CommandText = "insert into no_such_table_dcm values (4)";
                DCMCommand last = rollback.CreateCommand(DCMExecuteType.NonQuery);
                last.CommandText = "insert into " + table + " values (5)";
                rollback.Execute();
                Assert.Equal(DCMTransactionStatus.Failed, rollback.TransactionStatus);
                Assert.Same(bad.CommandException, rollback.TransactionException);
                Assert.Equal(DCMCommandStatus.Idle, last.CommandStatus);
                Assert.Equal(2, Count(conn, table));
                Assert.Equal(3, rollback.Commands.Count);

                Run(conn, DCMExecuteType.NonQuery, "drop table " + table);
            }
        }

        [Fact]
        public void DataSetUpdateWritesTheChangedRowsWithTheBuilderQuotes()
        {
            string table = TestDatabase.NewTableName("dcm_update");
            using (DCMConnection conn = Connect())
            {
                Run(conn, DCMExecuteType.NonQuery, "create table " + table + " (id int primary key, name varchar(40))");
                DCMCommand cmd = Run(conn, DCMExecuteType.Query, "select id, name from " + table);
                cmd.ExecuteType = DCMExecuteType.DataSetUpdate;

                // nothing changed: nothing to write
                cmd.Execute();
                Assert.Equal(DCMCommandStatus.Success, cmd.CommandStatus);

                // The builder quotes names with "[" and "]" (SQL Server's); PostgreSQL refuses them, so the
                // added row ends in the server's syntax error, counted as a failed update, and nothing is written.
                cmd.CommandDataSet.Tables[0].Rows.Add(1, "Valve");
                cmd.Execute();
                Assert.Equal(DCMCommandStatus.Failed, cmd.CommandStatus);
                Assert.Contains("syntax error at or near \"[\"", cmd.CommandException.Message);
                DataTable diag = conn.GetDiagnostics().Tables[0];
                Assert.Equal(1, Diagnostic(diag, "CmdDataSetUpdateCountSuccess"));
                Assert.Equal(1, Diagnostic(diag, "CmdDataSetUpdateCountFail"));
                Assert.Equal(0, Count(conn, table));

                Run(conn, DCMExecuteType.NonQuery, "drop table " + table);
            }
        }

        [Fact]
        public void DiagnosticsCountPerConnectionAndResetKeepsCurrentLevels()
        {
            DCMConnectionMgr mgr = DCMConnectionMgr.Instance();
            using (DCMConnection conn = Connect())
            {
                conn.ConnectionName = "diagnostics test";
                Run(conn, DCMExecuteType.Query, "select 1");
                Run(conn, DCMExecuteType.Query, "select * from no_such_table_dcm");

                DataTable own = conn.GetDiagnostics().Tables[0];
                Assert.StartsWith("Connection_", own.TableName);
                Assert.Equal(2, Diagnostic(own, "CmdQueryCount"));
                Assert.Equal(1, Diagnostic(own, "CmdQueryCountSuccess"));
                Assert.Equal(1, Diagnostic(own, "CmdQueryCountFail"));
                Assert.Equal(2, Diagnostic(own, "ConnectionCountSuccess"));
                Assert.Equal(1, Diagnostic(own, "QueueMaxCount"));
                Assert.Equal(0, Diagnostic(own, "QueueCurCount"));
                Assert.IsType<DateTime>(Diagnostic(own, "CmdExecuteLastTime"));
                Assert.True((double)Diagnostic(own, "CmdExecuteMaxDuration") > 0);

                DataSet all = mgr.GetAllDiagnostics();
                Assert.Equal("SYSTEM", all.Tables[0].TableName);
                Assert.True((int)Diagnostic(all.Tables[0], "CmdQueryCount") >= 2);
                Assert.Contains(all.Tables.Cast<DataTable>(), t => t.TableName == own.TableName);

                conn.ResetDiagnostics();
                own = conn.GetDiagnostics().Tables[0];
                Assert.Equal(0, Diagnostic(own, "CmdQueryCount"));
                Assert.Equal(0.0, Diagnostic(own, "CmdExecuteMaxDuration"));
                Assert.Equal("diagnostics test", Diagnostic(own, "ConnectionName"));
                Assert.IsType<DateTime>(Diagnostic(own, "CmdExecuteLastTime"));

                mgr.ResetDiagnostics();
                Assert.Equal(0, Diagnostic(mgr.GetDiagnostics().Tables[0], "CmdQueryCountFail"));
            }
        }

        [Fact]
        public void BadConnectionStringsEndInTheErrorsReported()
        {
            DCMConnectionMgr mgr = DCMConnectionMgr.Instance();
            // a string that does not parse: no connection, the reason in LastException
            Assert.Null(mgr.CreateConnection(DCMProviderType.DCM_DB_PROVIDER_ODBC, "not a connection string"));
            Assert.IsType<ArgumentException>(mgr.LastException);

            // a server that does not answer: the command fails with the connection's error
            using (DCMConnection conn = mgr.CreateConnection(DCMProviderType.DCM_DB_PROVIDER_ODBC,
                "Driver=PostgreSQL;Server=127.0.0.1;Port=1;Database=dcm;Uid=dcm;Pwd=dcm"))
            {
                DCMCommand cmd = Run(conn, DCMExecuteType.Query, "select 1");
                Assert.Equal(DCMCommandStatus.Failed, cmd.CommandStatus);
                Assert.Equal(DCMConnectionStatus.Disconnected, conn.ConnectionStatus);
                Assert.NotNull(conn.ConnectionException);
                Assert.Same(conn.ConnectionException, cmd.CommandException);
                Assert.Equal(1, Diagnostic(conn.GetDiagnostics().Tables[0], "ConnectionCountFail"));
            }
        }

        [Fact]
        public void DisposeReleasesTheConnectionItsCommandsAndItsDiagnostics()
        {
            DCMConnectionMgr mgr = DCMConnectionMgr.Instance();
            DCMConnection conn = Connect();
            DCMCommand cmd = Run(conn, DCMExecuteType.Query, "select 1");
            DCMTransaction tx = conn.CreateTransaction();
            string diagTable = conn.GetDiagnostics().Tables[0].TableName;

            conn.Dispose();

            Assert.False(conn.isValid);
            Assert.False(cmd.isValid);
            Assert.False(tx.isValid);
            Assert.Throws<ObjectDisposedException>(() => conn.ConnectionStatus);
            Assert.DoesNotContain(mgr.GetAllDiagnostics().Tables.Cast<DataTable>(), t => t.TableName == diagTable);
        }
    }
}
