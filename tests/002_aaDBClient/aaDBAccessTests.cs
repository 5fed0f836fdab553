using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using aaDBClient;
using Tests.DatabaseConnectionManagerPart;
using Xunit;

namespace Tests.DatabaseClientPart
{
    [Collection("Database")]
    public class aaDBAccessTests
    {
        static aaDBCommand Run(aaDBConnection conn, string sql, bool returnDataset, params object[] values)
        {
            aaDBCommand cmd = conn.CreateCommand(sql, aaDBCommandType.SqlStatement, returnDataset);
            for (int i = 0; i < values.Length; i++)
                Assert.Equal(0, cmd.SetParameter(i + 1, values[i], aaDBParameterDirection.Input));
            Assert.Equal(0, cmd.ExecuteSync());
            return cmd;
        }

        static int Count(aaDBConnection conn, string table)
        {
            aaDBCommand cmd = Run(conn, "select count(*) as n from " + table, true);
            return Convert.ToInt32(cmd.GetRow(0).GetColumnValue(0));
        }

        [Fact]
        public void CommandsReadRowsAndChangeDataWithParameters()
        {
            string table = TestDatabase.NewTableName("db_tank");
            using (aaDBConnection conn = aaDBAccess.CreateConnection(TestDatabase.ConnectionString))
            {
                Assert.Equal(aaDBConnectionState.Created, conn.ConnectionState);
                Assert.StartsWith("SQLScriptConnection", conn.ConnectionName);

                Assert.Equal(aaDBCommandState.Completed, Run(conn, "create table " + table + " (id int, name varchar(40), level float)", false).ExecutionState);
                aaDBCommand insert = Run(conn, "insert into " + table + " values (?, ?, ?)", false, 1, "Tank A", 2.5);
                Assert.Equal(aaDBCommandState.Completed, insert.ExecutionState);
                Assert.Equal(1, insert.RecordsAffected);
                Run(conn, "insert into " + table + " values (?, ?, ?)", false, 2, "Tank B", 7.0);
                Assert.Equal(aaDBConnectionState.Connected, conn.ConnectionState);

                aaDBCommand query = Run(conn, "select name, level from " + table + " where level > ? order by id", true, 1.0);
                Assert.Equal(aaDBCommandState.Completed, query.ExecutionState);
                Assert.Equal(2, query.RowCount);
                aaDBRow row = query.GetRow(1);
                Assert.Equal(2, row.ColumnCount);
                Assert.Equal("name", row.GetColumnName(0));
                Assert.Equal("Tank B", row.GetColumnValue(0));
                Assert.Equal(7.0, row.GetColumnValue(1));
                Assert.Null(query.GetRow(2));

                // a gap in the parameter positions is refused before anything is sent
                aaDBCommand gap = conn.CreateCommand("select ?, ?", aaDBCommandType.SqlStatement, true);
                gap.SetParameter(2, 1, aaDBParameterDirection.Input);
                Assert.Equal(1008, gap.ExecuteSync());
                Assert.Equal(1009, gap.SetParameter("name", 1, aaDBParameterDirection.Input));

                Run(conn, "drop table " + table, false);
            }
        }

        [Fact]
        public void ExecuteAsyncCompletesTheCommand()
        {
            using (aaDBConnection conn = aaDBAccess.CreateConnection(TestDatabase.ConnectionString))
            {
                aaDBCommand cmd = conn.CreateCommand("select 'async' as how", aaDBCommandType.SqlStatement, true);
                Assert.Equal(0, cmd.ExecuteAsync());
                for (int i = 0; i < 2000 && cmd.ExecutionState != aaDBCommandState.Completed; i++)
                    Thread.Sleep(10);
                Assert.Equal(aaDBCommandState.Completed, cmd.ExecutionState);
                Assert.Equal("async", cmd.GetRow(0).GetColumnValue(0));
                Assert.NotEqual(0, cmd.ExecuteAsyncCancel());
            }
        }

        [Fact]
        public void GetConnectionSharesOneConnectionPerString()
        {
            aaDBConnection shared = aaDBAccess.GetConnection(TestDatabase.ConnectionString);
            Assert.Same(shared, aaDBAccess.GetConnection(TestDatabase.ConnectionString, aaDBConnectionType.Sql));
            Assert.NotSame(shared, aaDBAccess.CreateConnection(TestDatabase.ConnectionString));
            Assert.Equal("1", Run(shared, "select '1' as one", true).GetRow(0).GetColumnValue(0));

            // a disposed connection leaves the shared table; the next call makes a new one
            shared.Dispose();
            Assert.NotSame(shared, aaDBAccess.GetConnection(TestDatabase.ConnectionString));
        }

        [Fact]
        public void TransactionCommitsOrRollsBackAndNamesTheFailedCommand()
        {
            string table = TestDatabase.NewTableName("db_trans");
            using (aaDBConnection conn = aaDBAccess.CreateConnection(TestDatabase.ConnectionString))
            {
                Run(conn, "create table " + table + " (id int)", false);

                aaDBTransaction commit = conn.CreateTransaction();
                aaDBCommand a = commit.CreateCommand("insert into " + table + " values (?)", aaDBCommandType.SqlStatement, false);
                a.SetParameter(1, 1, aaDBParameterDirection.Input);
                aaDBCommand b = commit.CreateCommand("insert into " + table + " values (2)", aaDBCommandType.SqlStatement, false);
                Assert.Equal(0, commit.ExecuteAsync());
                for (int i = 0; i < 2000 && commit.ExecutionState == aaDBTransactionState.Queued; i++)
                    Thread.Sleep(10);
                Assert.Equal(aaDBTransactionState.Completed, commit.ExecutionState);
                Assert.Equal(aaDBCommandState.Completed, a.ExecutionState);
                Assert.Equal(1, b.RecordsAffected);
                Assert.Equal("", commit.FailedCommandID);
                Assert.Equal(2, Count(conn, table));

                // a command of a transaction is run by the transaction only
                Assert.Equal(1014, a.ExecuteSync());

                aaDBTransaction rollback = conn.CreateTransaction();
                rollback.CreateCommand("insert into " + table + " values (3)", aaDBCommandType.SqlStatement, false);
                aaDBCommand bad = rollback.CreateCommand("insert into no_such_table_db values (4)", aaDBCommandType.SqlStatement, false);
                Assert.Equal(0, rollback.ExecuteSync());
                Assert.Equal(aaDBTransactionState.Failed, rollback.ExecutionState);
                Assert.Contains("no_such_table_db", rollback.LastExecutionError);
                Assert.Equal(aaDBCommandState.Failed, bad.ExecutionState);
                Assert.Equal(bad.GetID(), rollback.FailedCommandID);
                Assert.Equal(2, Count(conn, table));

                Run(conn, "drop table " + table, false);
            }
        }

        [Fact]
        public void CommandsAndTransactionsAreKeptAndRemovedByTheirID()
        {
            using (aaDBConnection conn = aaDBAccess.CreateConnection(TestDatabase.ConnectionString))
            {
                aaDBCommand cmd = conn.CreateCommand("select 1", aaDBCommandType.SqlStatement, true);
                string commandId = cmd.GetID();
                Assert.Same(cmd, aaDBAccess.GetCommand(commandId));
                Assert.Equal(commandId, cmd.GetID());
                aaDBAccess.RemoveCommand(commandId);
                Assert.True(cmd.Disposed);
                Assert.Null(aaDBAccess.GetCommand(commandId));

                aaDBTransaction tx = conn.CreateTransaction();
                string transactionId = tx.GetID();
                Assert.Same(tx, aaDBAccess.GetTransaction(transactionId));
                aaDBAccess.RemoveTransaction(transactionId);
                Assert.True(tx.Disposed);
                Assert.Null(aaDBAccess.GetTransaction(transactionId));
            }
        }

        [Fact]
        public void DiagnosticsAreLoggedReturnedAndReset()
        {
            var log = new StringWriter();
            var listener = new TextWriterTraceListener(log);
            Trace.Listeners.Add(listener);
            try
            {
                using (aaDBConnection conn = aaDBAccess.CreateConnection(TestDatabase.ConnectionString))
                {
                    Run(conn, "select 1", true);

                    aaDBAccess.LogDiagnostics();
                    string text = log.ToString();
                    Assert.Contains("----Global quaviTro Diagnostics----", text);
                    Assert.Contains("Name, Value, Units, Description, ", text);
                    Assert.Contains("DCMStartTime, ", text);
                    Assert.Contains("ConnectionName, " + conn.ConnectionName + ", ", text);

                    DataSet all = aaDBAccess.GetDiagnostics();
                    Assert.Equal("SYSTEM", all.Tables[0].TableName);
                    Assert.True(all.Tables.Count >= 2);

                    DataSet own = conn.GetDiagnostics();
                    Assert.Equal(new[] { "Global diagnostics", "Connection diagnostics" }, own.Tables.Cast<DataTable>().Select(t => t.TableName));
                    Func<DataSet, object> queries = ds => ds.Tables[1].Rows.Cast<DataRow>().Single(r => (string)r["Name"] == "CmdQueryCount")["Value"];
                    Assert.Equal(1, queries(own));

                    aaDBAccess.ResetDiagnostics();
                    Assert.Equal(0, queries(conn.GetDiagnostics()));
                }
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }
        }

        [Fact]
        public void LastErrorTellsOfBadSqlAndUnusableConnectionStrings()
        {
            using (aaDBConnection conn = aaDBAccess.CreateConnection(TestDatabase.ConnectionString))
            {
                aaDBCommand cmd = Run(conn, "select * from no_such_table_db", true);
                Assert.Equal(aaDBCommandState.Failed, cmd.ExecutionState);
                Assert.Contains("no_such_table_db", cmd.LastExecutionError);
                Assert.Equal("", conn.LastError);
            }

            // no server at the address: the connection reports why
            using (aaDBConnection conn = aaDBAccess.CreateConnection("Driver=PostgreSQL;Server=127.0.0.1;Port=1;Database=dcm;Uid=dcm;Pwd=dcm"))
            {
                aaDBCommand cmd = Run(conn, "select 1", true);
                Assert.Equal(aaDBCommandState.Failed, cmd.ExecutionState);
                Assert.Equal(aaDBConnectionState.Disconnected, conn.ConnectionState);
                Assert.Contains("127.0.0.1", conn.LastError);
            }

            // a string that does not parse: no connection and no command
            using (aaDBConnection conn = aaDBAccess.CreateConnection("not a connection string"))
            {
                Assert.Null(conn.CreateCommand("select 1", aaDBCommandType.SqlStatement, true));
                Assert.Contains("Format of the initialization string", conn.LastError);
            }
        }
    }
}
