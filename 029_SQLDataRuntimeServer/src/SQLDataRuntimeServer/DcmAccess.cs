/*
 * Builds the T-SQL text for reading, inserting, updating and deleting rows of one configured
 * table. It also builds the scripts that create the database, the main table and a side table of
 * per-column quality values, and it handles every asynchronous command completion for these. Query
 * results are copied into a local DataSet, and one selected row is mirrored into the DbColumn
 * objects as value plus quality. Initialization runs as a chain: database and main-table creation,
 * a column type lookup, and then quality-table creation, which may start an append that was
 * waiting. Shared state such as the DataSet, selection, flags and command references is changed
 * under lock(this).
 */
using System;
using System.Data.SqlTypes;
using System.Diagnostics;
using ArchestrA;
using ArchestrA.Core;
using ElleLix.Diagnostics;
using System.Collections.Generic;
using ElleLix.Database.ConnectionManager;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace SQLDataRuntimeServer
{
  public partial class DcmAccess : IDisposable
  {
    /// <summary>
    /// Returns a SELECT of at most MaxRecords rows. The identity column comes first, then every
    /// accessible column once. When the quality table and an identity both exist, each column also
    /// gets a "&lt;name&gt;_aaQuality" value from its own left-joined alias of the quality table. A
    /// left join is used so that a missing quality row gives NULL rather than dropping the main
    /// row. AppendQuery and UpdateQuery append a WHERE clause to this text.
    /// </summary>
    private string SelectQuery()
    {
      StringBuilder s = new StringBuilder();
      s.AppendLine("-- SQLData Select Query");
      s.AppendLine("select TOP " + MaxRecords);
      if (IdentityColumnDefined())
        s.AppendLine("  tbl.[" + EscapeBrackets(identityColumnName) + "],");
      // The identity column is skipped here because it was already emitted above, so it never
      // appears twice in the select list.
      foreach (DbColumn col in columns.Values)
      {
        if (col.AccessMode != AccessMode.None && col.Name != identityColumnName)
        {
          s.AppendLine("  tbl.[" + EscapeBrackets(col.Name) + "],");
          if (QualityTableExists && IdentityColumnDefined())
            s.AppendLine("  [quality_" + EscapeBrackets(col.Name) + "].Quality [" + EscapeBrackets(col.Name) + "_aaQuality],");
        }
      }
      // Drop the trailing comma
      if (s.Length > 0)
        s.Remove(s.Length - (Environment.NewLine.Length + 1), 1);
      s.AppendLine(" ");
      s.AppendLine("from " + TableNameWithExplicitSchema(table, false) + " tbl");
      s.AppendLine(" ");
      // Each accessible column gets its own join alias "[quality_<name>]", matched on both the row
      // identity and the column name. This is why SelectRow reads one quality value per column.
      if (QualityTableExists && IdentityColumnDefined())
      {
        foreach (DbColumn col in columns.Values)
        {
          if (col.AccessMode != AccessMode.None && col.Name != identityColumnName)
          {
            s.AppendLine("left outer join " + TableNameWithExplicitSchema(table, true) + " [quality_" + EscapeBrackets(col.Name) + "] on");
            s.AppendLine("  tbl.[" + EscapeBrackets(identityColumnName) + "] = [quality_" + EscapeBrackets(col.Name) + "].QualityTableIdentity and");
            // The column name is written here as a string literal, so single quotes are doubled
            // instead of brackets.
            s.AppendLine("  [quality_" + EscapeBrackets(col.Name) + "].ColumnName = '" + col.Name.Replace("'", "''") + "'");
            s.AppendLine(" ");
          }
        }
      }
      return s.ToString();
    }

    /// <summary>
    /// Builds an INSERT of all ReadWrite columns. When an identity column is defined, the same
    /// batch then selects the new row back by its identity, with the caller's WhereClause added.
    /// Command_ExecuteCompleted counts the returned rows, and exactly one row means the new record
    /// meets the query criterion.
    /// </summary>
    private string AppendQuery(string WhereClause)
    {
      StringBuilder s = new StringBuilder();
      s.AppendLine("-- SQLData Append Query");
      // NOCOUNT suppresses the "rows affected" messages, so the only result the caller reads is
      // the trailing select.
      s.AppendLine("SET NOCOUNT ON");
      s.AppendLine(" ");
      s.AppendLine("Insert into " + TableNameWithExplicitSchema(table, false));
      s.Append("(");
      s.Append(AllNamesCommaSeparated());
      s.AppendLine(")");
      s.AppendLine(" ");
      s.Append("Values (");
      s.Append(AllValuesCommaSeparated());
      s.AppendLine(")");
      if (IdentityColumnDefined())
      {
        // A writeable identity has a value supplied by the client, so @NewIdentity is declared
        // with that column's own SQL type and set to the value being inserted. A read-only
        // identity is generated by the server instead, and SCOPE_IDENTITY() fetches the value that
        // this insert produced.
        if (IdentityColumnIsWriteable())
        {
          s.AppendLine("declare @NewIdentity " + DbColumn.SqlFormattedType(sqlOdbcDataTypes[identityColumnName], sqlOdbcDataTypesLength[identityColumnName]));
          s.AppendLine("Set @NewIdentity = " + DbColumn.SQLFormattedValue(columns[identityColumnName].DbValue, sqlDataTypes[identityColumnName]));
        }
        else
        {
          s.AppendLine(" ");
          s.AppendLine("declare @NewIdentity int");
          s.AppendLine("Set @NewIdentity = (Select SCOPE_IDENTITY())");
        }
        // Quality rows are written only when at least one ReadWrite value is not good. An absent
        // quality row is read back as NULL, and SelectRow then falls back to judging the value
        // itself.
        if (QualityTableExists && !AllValuesAreGood())
        {
          InsertQualityRows(s, "@NewIdentity");
          s.AppendLine(" ");
        }
        s.AppendLine(SelectQuery());
        s.AppendLine("where tbl.[" + EscapeBrackets(identityColumnName) + "] = @NewIdentity ");
        if (WhereClause != "")
          s.AppendLine("and " + WhereClause);
      }
      s.AppendLine(" ");
      s.AppendLine("SET NOCOUNT OFF");
      return s.ToString();
    }

    /// <summary>
    /// Updates the selected row, which is found by the identity value cached in selectedIdentity.
    /// The row's quality rows are then rewritten, and the row is selected again, filtered by
    /// WhereClause. The number of rows returned tells the completion handler whether the row still
    /// meets the query criterion.
    /// </summary>
    private string UpdateQuery(string WhereClause)
    {
      StringBuilder s = new StringBuilder();
      s.AppendLine("-- SQLData Update Query");
      s.AppendLine("SET NOCOUNT ON");
      s.AppendLine(" ");
      s.AppendLine("Update " + TableNameWithExplicitSchema(table, false));
      s.Append("Set ");
      s.AppendLine(AllAssignsCommaSeparated());
      s.AppendLine("Where [" + EscapeBrackets(identityColumnName) + "] = " + SQLFormattedSelectedIdentityValue());
      s.AppendLine(" ");
      // Quality is replaced rather than merged. All rows for this identity are deleted, and only
      // the columns whose quality is currently not good are inserted again.
      if (QualityTableExists)
      {
        RemoveExistingQualityRows(s);
        if (!AllValuesAreGood())
          InsertQualityRows(s, SQLFormattedSelectedIdentityValue());
      }
      s.AppendLine(" ");
      s.AppendLine(SelectQuery());
      s.AppendLine("where tbl.[" + EscapeBrackets(identityColumnName) + "] = " + SQLFormattedSelectedIdentityValue());
      if (WhereClause != "")
        s.AppendLine("and " + WhereClause);
      s.AppendLine(" ");
      s.AppendLine("SET NOCOUNT OFF");
      return s.ToString();
    }

    /// <summary>
    /// Quality rows are deleted before the main row they reference. This keeps the main-row delete
    /// from depending on the quality table's foreign key.
    /// </summary>
    private string DeleteQuery()
    {
      StringBuilder s = new StringBuilder();
      s.AppendLine("-- SQLData Delete Query");
      s.AppendLine("SET NOCOUNT ON");
      s.AppendLine(" ");
      if (QualityTableExists)
        RemoveExistingQualityRows(s);
      s.AppendLine(" ");
      s.AppendLine("Delete From " + TableNameWithExplicitSchema(table, false));
      s.AppendLine("Where [" + EscapeBrackets(identityColumnName) + "] = " + SQLFormattedSelectedIdentityValue());
      s.AppendLine(" ");
      s.AppendLine("SET NOCOUNT OFF");
      return s.ToString();
    }

    /// <summary>
    /// Uses the identity of the currently selected row, so selectedIdentity must have been set by
    /// SelectRow first.
    /// </summary>
    private void RemoveExistingQualityRows(StringBuilder s)
    {
      // Remove all existing quality rows
      s.AppendLine("Delete from  " + TableNameWithExplicitSchema(table, true) + " ");
      s.AppendLine("Where QualityTableIdentity = " + SQLFormattedSelectedIdentityValue());
      s.AppendLine(" ");
    }

    private void InsertQualityRows(StringBuilder s, string idColumnFormattedValue)
    {
      // Insert a new quality row for each bad quality value in the dataset
      DateTime updateTimestamp = DateTime.Now;
      foreach (DbColumn col in columns.Values)
      {
        if (col.AccessMode == AccessMode.ReadWrite)
        {
          aaQuality qual;
          // A column that has no quality object yet is treated as Initializing. That is not good,
          // so it always gets a quality row.
          if (col.DbQuality == null)
            qual = new aaQuality(DataQuality.Initializing);
          else
            qual = new aaQuality(col.DbQuality.Quality);
          if (!qual.IsGood())
          {
            s.AppendLine(" ");
            s.Append("Insert into " + TableNameWithExplicitSchema(table, true) + " ");
            s.AppendLine("(QualityTableIdentity, ColumnName, Timestamp, Quality)");
            // The timestamp is formatted with the invariant culture as a fixed
            // year-month-day-T-time pattern, so the literal does not depend on the server
            // process's regional settings.
            s.AppendLine("Values (" + idColumnFormattedValue + ", '" + col.Name.Replace("'", "''") + "', '" + updateTimestamp.ToString("yyyy-MM-dd'T'HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture) + "', " + qual.Quality + ")");
          }
        }
      }
    }

    /// <summary>
    /// Only ReadWrite columns are checked, which matches what InsertQualityRows would write. A null
    /// DbQuality counts as not good, so a column that was never assigned makes this return false.
    /// </summary>
    private bool AllValuesAreGood()
    {
      foreach (DbColumn col in columns.Values)
      {
        if (col.AccessMode == AccessMode.ReadWrite)
          if (col.DbQuality == null || !col.DbQuality.IsGood())
            return false;
      }
      return true;
    }

    /// <summary>
    /// The order of names here matches AllValuesCommaSeparated because both iterate columns.Values
    /// with the same filter. An INSERT depends on this pairing, and changing the filter in only one
    /// of them would misalign names and values.
    /// </summary>
    private string AllNamesCommaSeparated()
    {
      StringBuilder s = new StringBuilder();
      foreach (DbColumn col in columns.Values)
      {
        if (col.AccessMode == AccessMode.ReadWrite)
          s.Append("[" + EscapeBrackets(col.Name) + "],");
      }
      // Drops the final comma. If no column is ReadWrite the builder stays empty and nothing is
      // removed.
      if (s.Length > 0)
        s.Remove(s.Length - 1, 1);
      return s.ToString();
    }

    private string AllValuesCommaSeparated()
    {
      StringBuilder s = new StringBuilder();
      foreach (DbColumn col in columns.Values)
      {
        if (col.AccessMode == AccessMode.ReadWrite)
          s.Append(col.SqlFormattedValue + ",");
      }
      if (s.Length > 0)
        s.Remove(s.Length - 1, 1);
      return s.ToString();
    }

    /// <summary>
    /// Produces "[a] = v1,[b] = v2" for the SET list of UpdateQuery, covering ReadWrite columns
    /// only.
    /// </summary>
    private string AllAssignsCommaSeparated()
    {
      StringBuilder s = new StringBuilder();
      foreach (DbColumn col in columns.Values)
      {
        if (col.AccessMode == AccessMode.ReadWrite)
          s.Append("[" + EscapeBrackets(col.Name) + "] = " + col.SqlFormattedValue + ",");
      }
      if (s.Length > 0)
        s.Remove(s.Length - 1, 1);
      return s.ToString();
    }

    /// <summary>
    /// Copies row Index of the local DataSet into the DbColumn objects and caches its identity
    /// value for later update, delete and quality statements. Index must be a valid row position,
    /// because there is no bounds check.
    /// </summary>
    private void SelectRow(int Index)
    {
      lock (this)
      {
        selectedIndex = Index;
        DataRow row = dataSet.Tables[0].Rows[selectedIndex];
        if (IdentityColumnDefined())
          selectedIdentity = row[identityColumnName];
        foreach (DbColumn col in columns.Values)
        {
          if (col.AccessMode != AccessMode.None)
          {
            // Trailing spaces are trimmed from string values, so padded fixed-width character data
            // reads back without the padding.
            col.DbValue = row[col.Name];
            if (col.DbValue.GetType() == typeof(string))
              col.DbValue = ((string)col.DbValue).TrimEnd(' ');
            // Quality is chosen in order. The identity column is Good unless its value is NULL.
            // Next, a non-null stored quality from the joined quality table is used. Otherwise a
            // NULL value is Initializing and any other value is Good.
            if (col.Name == identityColumnName)
              col.DbQuality = new aaQuality(col.DbValue.GetType() != typeof(DBNull) ? DataQuality.Good : DataQuality.Initializing);
            else if (QualityTableExists && IdentityColumnDefined() && !row.IsNull(col.Name + "_aaQuality"))
              col.DbQuality = aaQuality.FromShort((short)row[col.Name + "_aaQuality"]);
            else if (col.DbValue.GetType() == typeof(DBNull))
              col.DbQuality = new aaQuality(DataQuality.Initializing);
            else
              col.DbQuality = new aaQuality(DataQuality.Good);
            // DBNull becomes null only after quality has been decided, because the checks above
            // depend on seeing DBNull.
            if (col.DbValue.GetType() == typeof(DBNull))
              col.DbValue = null;
          }
        }
      }
    }

    /// <summary>
    /// Removes the selected row and keeps the selection valid. For example, with 3 rows and row 2
    /// selected, rowCount becomes 2 and the selection moves to row 1. Removing the only row clears
    /// the selection and sets the index to -1.
    /// </summary>
    private void DeleteRowFromDataSet()
    {
      lock (this)
      {
        DataRow row = dataSet.Tables[0].Rows[selectedIndex];
        dataSet.Tables[0].Rows.Remove(row);
        rowCount--;
        if (selectedIndex >= rowCount)
          selectedIndex--;
        if (rowCount > 0)
          SelectRow(selectedIndex);
        else
          ClearSelection();
      }
    }

    /// <summary>
    /// Runs on each command's completion and dispatches on the Command value stored in Tag. The
    /// first try block folds the result into local state. The second records the status, disposes
    /// the command and drops the matching field reference. After both, the handler checks whether
    /// the initialization chain has finished.
    /// </summary>
    private void Command_ExecuteCompleted(object sender, DCMCommandExecuteCompletedEventArgs e)
    {
      Logger.LogEntryExit(ConnectionName + " Command_ExecuteCompleted Enter");
      // Returns before taking the lock, so a completion that arrives during shutdown does not
      // touch disposed state.
      if (shuttingDown)
      {
        Logger.LogEntryExit(ConnectionName + " Command_ExecuteCompleted Exit. Object is shutting down");
        return;
      }

      lock (this)
      {
        try
        {
          if (!e.Command.isValid)
          {
            Logger.LogEntryExit(ConnectionName + " Command_ExecuteCompleted Exit. Command is not valid");
            lastCommandStatus = DCMCommandStatus.Failed;
            lastCommandException = new Exception("Invalid Command Response");
            return;
          }

          switch ((Command)e.Command.Tag)
          {
            // A failed query leaves an empty DataSet and a cleared selection instead of stale
            // rows. A successful one keeps a copy of the result, so the command's own DataSet can
            // be disposed later.
            case Command.Query:
              if (e.Command.CommandStatus != DCMCommandStatus.Success)
              {
                if (dataSet != null)
                  dataSet.Dispose();
                dataSet = new DataSet();
                rowCount = 0;
                ClearSelection();
              }
              else
              {
                if (dataSet != null)
                  dataSet.Dispose();
                dataSet = e.Command.CommandDataSet.Copy();
                rowCount = dataSet.Tables.Count == 0 ? 0 : dataSet.Tables[0].Rows.Count;
                if (rowCount == 0)
                  ClearSelection();
                else
                  SelectRow(0);
              }
              QueryCommandProcessed = true;
              break;
            case Command.Update:
              // An update returns the re-selected row when it still meets the criterion, and
              // returns no rows when it does not.
              if (e.Command.CommandStatus == DCMCommandStatus.Success)
              {
                DataTableCollection tables = e.Command.CommandDataSet.Tables;
                int rows = tables.Count == 0 ? 0 : tables[0].Rows.Count;
                lastInsertOrUpdateMetQueryCriterion = rows == 1;
                // Without an identity the batch cannot return the updated row, so the values the
                // client wrote are stored into the local row directly.
                if (!IdentityColumnDefined())
                {
                  DataRow row = dataSet.Tables[0].Rows[selectedIndex];
                  foreach (DbColumn col in columns.Values)
                  {
                    if (col.AccessMode != AccessMode.None)
                      row[col.Name] = col.DbValue;
                  }
                  break;
                }
                // With updateSelectionOnAppendReplace set, a row that no longer meets the
                // criterion is dropped from the local set. Otherwise the local row is refreshed
                // from the server's copy and reselected.
                if (updateSelectionOnAppendReplace && !lastInsertOrUpdateMetQueryCriterion)
                  DeleteRowFromDataSet();
                else
                {
                  DataRow row = dataSet.Tables[0].Rows[selectedIndex];
                  foreach (DbColumn col in columns.Values)
                  {
                    if (col.AccessMode != AccessMode.None)
                    {
                      row[col.Name] = tables[0].Rows[0][col.Name];
                      if (row[col.Name].GetType() == typeof(string))
                        row[col.Name] = ((string)row[col.Name]).TrimEnd(' ');
                      if (QualityTableExists && IdentityColumnDefined() && col.Name != identityColumnName)
                        row[col.Name + "_aaQuality"] = tables[0].Rows[0][col.Name + "_aaQuality"];
                    }
                  }
                  SelectRow(selectedIndex);
                }
              }
              break;
            case Command.Append:
              if (e.Command.CommandStatus == DCMCommandStatus.Success)
              {
                DataTableCollection tables = e.Command.CommandDataSet.Tables;
                int rows = tables.Count == 0 ? 0 : tables[0].Rows.Count;
                lastInsertOrUpdateMetQueryCriterion = rows == 1;
                // The appended row is added locally only when it can be identified, it meets the
                // criterion, and the selection is meant to follow appends.
                if (IdentityColumnDefined() && lastInsertOrUpdateMetQueryCriterion && updateSelectionOnAppendReplace)
                {
                  if (dataSet == null)
                  {
                    dataSet = e.Command.CommandDataSet.Copy();
                    rowCount = dataSet.Tables.Count == 0 ? 0 : dataSet.Tables[0].Rows.Count;
                    SelectRow(rowCount - 1);
                  }
                  else if (rowCount >= MaxRecords)
                  {
                    Logger.LogWarning("The " + ConnectionName + " record set can no longer be updated by append commands as it has exceeded the MaxRecords value of " + MaxRecords + ". Turn AutoUpdateSelection off or increase the value of MaxRecords.");
                  }
                  else
                  {
                    // The new row is added to the table before its fields are filled. Its values
                    // and quality columns come from the single row that AppendQuery's trailing
                    // select returned.
                    DataRow newRow = dataSet.Tables[0].NewRow();
                    dataSet.Tables[0].Rows.Add(newRow);
                    rowCount++;
                    newRow[identityColumnName] = tables[0].Rows[0][identityColumnName];
                    foreach (DbColumn col in columns.Values)
                    {
                      if (col.AccessMode != AccessMode.None)
                      {
                        newRow[col.Name] = tables[0].Rows[0][col.Name];
                        if (newRow[col.Name].GetType() == typeof(string))
                          newRow[col.Name] = ((string)newRow[col.Name]).TrimEnd(' ');
                        if (QualityTableExists && IdentityColumnDefined() && col.Name != identityColumnName)
                          newRow[col.Name + "_aaQuality"] = tables[0].Rows[0][col.Name + "_aaQuality"];
                      }
                    }
                    SelectRow(rowCount - 1);
                  }
                }
              }
              break;
            case Command.Delete:
              if (e.Command.CommandStatus == DCMCommandStatus.Success)
                DeleteRowFromDataSet();
              break;
            // CreateDB is the first initialization step, so it sets lastCommandStatus
            // unconditionally. The later steps overwrite it only while it is still Success, which
            // keeps the first failure's status and exception.
            case Command.CreateDB:
              lastCommandStatus = e.Command.CommandStatus;
              if (lastCommandStatus != DCMCommandStatus.Cancelled)
                lastCommandException = e.Command.CommandException;
              break;
            case Command.CreateMainTable:
              if (lastCommandStatus == DCMCommandStatus.Success)
              {
                lastCommandException = e.Command.CommandException;
                lastCommandStatus = e.Command.CommandStatus;
              }
              break;
            case Command.CreateQualityTable:
              if (lastCommandStatus == DCMCommandStatus.Success)
              {
                lastCommandException = e.Command.CommandException;
                lastCommandStatus = e.Command.CommandStatus;
              }
              // In read-only mode the quality-table command only lists the table's columns, so the
              // table is taken to exist when that listing returned any rows.
              QualityTableExists =
                e.Command.CommandStatus == DCMCommandStatus.Success &&
                (!readonlyAccess || e.Command.CommandDataSet.Tables[0].Rows.Count != 0);
              if (!QualityTableExists)
                Logger.LogWarning(ConnectionName + " " + table + "_aaQuality does not exist and could not be created. Object will run in degraded mode.");
              // An append that was requested before initialization finished is started here, once
              // it is known whether quality rows can be written. A type conversion failure is
              // reported through lastCommandStatus instead of being thrown.
              if (PendingCommandType == Command.Append)
              {
                try
                {
                  BeginAppendRowCommand(PendingWhereClause);
                }
                catch (SqlDatatypeConversionException ex)
                {
                  lastCommandException = new Exception(ex.Message);
                  lastCommandStatus = DCMCommandStatus.Failed;
                }
              }
              PendingCommandType = Command.Query;
              PendingWhereClause = "";
              ConnectionComplete = true;
              break;
            case Command.GetSqlDataTypes:
              if (lastCommandStatus == DCMCommandStatus.Success)
              {
                lastCommandException = e.Command.CommandException;
                lastCommandStatus = e.Command.CommandStatus;
              }
              // A failed type lookup, or a lookup that returns no columns, marks the connection to
              // be closed after initialization. It also discards any pending append.
              if (e.Command.CommandStatus != DCMCommandStatus.Success)
              {
                closeConnection = true;
                PendingCommandType = Command.Query;
                PendingWhereClause = "";
              }
              else
              {
                DataTable tbl = e.Command.CommandDataSet.Tables[0];
                if (tbl.Rows.Count == 0)
                {
                  closeConnection = true;
                  PendingCommandType = Command.Query;
                  PendingWhereClause = "";
                  Logger.LogWarning(ConnectionName + " " + table + " does not exist and could not be created");
                }
                else
                {
                  // The three type maps are rebuilt from the catalog rows. They are keyed by
                  // column name, and formatting values and declaring the identity type later both
                  // depend on them.
                  sqlDataTypes.Clear();
                  sqlOdbcDataTypes.Clear();
                  sqlOdbcDataTypesLength.Clear();
                  foreach (DataRow r in tbl.Rows)
                  {
                    string colName = (string)r["COLUMN_NAME"];
                    OdbcType dataType = (OdbcType)(short)r["DATA_TYPE"];
                    sqlOdbcDataTypes.Add(colName, dataType);
                    sqlOdbcDataTypesLength.Add(colName, (int)r["LENGTH"]);
                    MxDataType mxType = ConvertOdbcTypeToMxType(dataType);
                    sqlDataTypes.Add(colName, mxType);
                    if (columns.ContainsKey(colName))
                      columns[colName].Nullable = (short)r["NULLABLE"] == 1;
                  }
                  // A configured identity column that the table does not have is cleared to an
                  // empty name. Every IdentityColumnDefined check then turns off identity-based
                  // features instead of failing.
                  if (identityColumnName != "" && !sqlDataTypes.ContainsKey(identityColumnName))
                  {
                    lastCommandException = new Exception("The specified identity column '" + identityColumnName + "' does not exist. The object will run with reduced functionality.");
                    lastCommandStatus = DCMCommandStatus.Failed;
                    identityColumnName = "";
                  }
                  // The quality table is created only after column types are known, because its
                  // key column copies the identity column's SQL type.
                  CreateQualityTableIfMissing();
                }
              }
              break;
          }
        }
        catch (Exception ex)
        {
          // A command disposed while it was running is logged as a warning. Every other exception
          // is logged with its stack trace, and the handler then continues to cleanup.
          if (ex.Message.Contains("Cannot access a disposed object"))
            Logger.LogWarning(ConnectionName + " Command_ExecuteCompleted: Command has been disposed unexpectedly");
          else
            Logger.LogError(ConnectionName + " " + ex.Message + ": " + Environment.NewLine + ex.StackTrace);
        }

        try
        {

          if (e.Command.CommandStatus != DCMCommandStatus.Success && e.Command.CommandException != null)
            Logger.LogWarning(ConnectionName + " Command Failure - " + e.Command.CommandException.Message);

          // Initialization commands set their step's completion flag. All other commands record
          // their final status, and each is disposed and its field reference cleared only when the
          // field still points at this same command.
          switch ((Command)e.Command.Tag)
          {
            case Command.CreateDB:
              e.Command.Dispose();
              if ((object)e.Command == databaseCreationCommand)
                databaseCreationCommand = null;
              createDBCommandCompleted = true;
              break;
            case Command.CreateMainTable:
              e.Command.Dispose();
              if ((object)e.Command == mainTableCreationCommand)
                mainTableCreationCommand = null;
              createTablesCommandCompleted = true;
              break;
            case Command.CreateQualityTable:
              e.Command.Dispose();
              if ((object)e.Command == qualityTableCreationCommand)
                qualityTableCreationCommand = null;
              break;
            case Command.GetSqlDataTypes:
              e.Command.Dispose();
              if ((object)e.Command == getSqlDataTypesCommand)
                getSqlDataTypesCommand = null;
              getSQLDatatypesCommandCompleted = true;
              break;
            default:
              lastCommandStatus = e.Command.CommandStatus;
              if (lastCommandStatus != DCMCommandStatus.Cancelled)
                lastCommandException = e.Command.CommandException;
              e.Command.Dispose();
              if ((object)e.Command == command)
                command = null;
              if ((object)e.Command == queryCommand)
                queryCommand = null;
              break;
          }
        }
        catch
        {
          Logger.LogWarning(ConnectionName + " Command_ExecuteCompleted Cleanup: Command has already been disposed");
        }
        lastCommandDuration = DateTime.Now - lastCommandStartTime;

        // Initialization counts as finished when no user command is active and either all three
        // steps have completed or, in read-only mode, the type lookup has completed. The flags are
        // then reset, and a connection marked for closing is closed.
        if (command == null)
        {
          if ((createDBCommandCompleted && createTablesCommandCompleted && getSQLDatatypesCommandCompleted) ||
            (getSQLDatatypesCommandCompleted && readonlyAccess))
          {
            createDBCommandCompleted = false;
            createTablesCommandCompleted = false;
            getSQLDatatypesCommandCompleted = false;
            initializingCommandsRunning = false;

            if (closeConnection)
            {
              CloseConnection();
              closeConnection = false;
              ConnectionComplete = true;
            }
          }
        }

        Logger.LogEntryExit(ConnectionName + " Command_ExecuteCompleted Exit");
      }
    }

    /// <summary>
    /// Index -1 means no row is selected. Each column's value and quality are reset to null, which
    /// InsertQualityRows and AllValuesAreGood treat as not good.
    /// </summary>
    private void ClearSelection()
    {
      selectedIndex = -1;
      foreach (DbColumn col in columns.Values)
      {
        col.DbValue = null;
        col.DbQuality = null;
      }
    }

    private void CreateDbAndMainTableIfMissing()
    {
      string dbSql = CreateDbIfNotFoundSQL();
      StringBuilder s;

      s = new StringBuilder();
      s.AppendLine("-- Create main table if missing");
      s.AppendLine("USE [" + EscapeBrackets(database) + "]");
      s.AppendLine("SET ANSI_NULLS ON");
      s.AppendLine("SET QUOTED_IDENTIFIER ON");
      s.AppendLine("");
      s.AppendLine("declare @VersionNum nvarchar(80)");
      s.AppendLine("Set @VersionNum = (SELECT CONVERT(nvarchar(80), SERVERPROPERTY('productversion')))");
      s.AppendLine("");
      s.AppendLine("declare @tableName nvarchar(80)");
      s.AppendLine("");
      string tableSql = s.ToString();

      if (!isView)
        tableSql += CreateMainTableIfNotFoundSQL();

      // Both commands are created and started under the lock. The completion handler takes the
      // same lock, so it cannot compare against these fields before both have been assigned.
      lock (this)
      {
        if (!CreateConnectionIfNull())
          return;
        databaseCreationCommand = connection.CreateCommand(DCMExecuteType.ExecuteNonQuery);
        databaseCreationCommand.CommandType = DCMCommandType.Text;
        databaseCreationCommand.CommandText = dbSql;
        databaseCreationCommand.Tag = Command.CreateDB;
        databaseCreationCommand.CommandTimeout = CommandTimeout;
        databaseCreationCommand.ExecuteCompleted += new DCMCommandExecuteCompletedEventHandler(Command_ExecuteCompleted);
        databaseCreationCommand.ExecuteAsync();

        mainTableCreationCommand = connection.CreateCommand(DCMExecuteType.ExecuteNonQuery);
        mainTableCreationCommand.CommandType = DCMCommandType.Text;
        mainTableCreationCommand.CommandText = tableSql;
        mainTableCreationCommand.Tag = Command.CreateMainTable;
        mainTableCreationCommand.CommandTimeout = CommandTimeout;
        mainTableCreationCommand.ExecuteCompleted += new DCMCommandExecuteCompletedEventHandler(Command_ExecuteCompleted);
        mainTableCreationCommand.ExecuteAsync();
      }
    }

    /// <summary>
    /// Called after the column type lookup succeeds. When writable, it runs the shared preamble
    /// and, if an identity exists, the create script. When read-only, it only lists the quality
    /// table's columns through sp_columns, which needs a reader so that rows come back.
    /// </summary>
    private void CreateQualityTableIfMissing()
    {
      if (!CreateConnectionIfNull())
        return;

      StringBuilder s = new StringBuilder();
      string qualityTableSql = "";
      if (!readonlyAccess)
      {
        s.AppendLine("-- Create quality table if missing");
        s.AppendLine("USE [" + EscapeBrackets(database) + "]");
        s.AppendLine("SET ANSI_NULLS ON");
        s.AppendLine("SET QUOTED_IDENTIFIER ON");
        s.AppendLine("");
        s.AppendLine("declare @VersionNum nvarchar(80)");
        s.AppendLine("Set @VersionNum = (SELECT CONVERT(nvarchar(80), SERVERPROPERTY('productversion')))");
        s.AppendLine("");
        s.AppendLine("declare @tableName nvarchar(80)");
        s.AppendLine("");
        qualityTableSql = s.ToString();
        if (IdentityColumnDefined())
          qualityTableSql += CreateQualityTableIfNotFoundSQL();
      }
      else
      {
        string schemaName;
        string tableNameNoSchema;
        // sp_columns takes the bare table name and the owner as separate parameters, so the
        // configured name is split at its first dot.
        splitSchemaAndName(table, out schemaName, out tableNameNoSchema);
        qualityTableSql =
          "USE [" + EscapeBrackets(database) + "];" +
          Environment.NewLine +
          "exec sp_columns @table_name = '" + tableNameNoSchema.Replace("'", "''") + "_aaQuality'" + (schemaName == "" ? "" : ", @table_owner = '" + schemaName.Replace("'", "''") + "'");
      }

      qualityTableCreationCommand = connection.CreateCommand(readonlyAccess ? DCMExecuteType.ExecuteReader : DCMExecuteType.ExecuteNonQuery);
      qualityTableCreationCommand.CommandType = DCMCommandType.Text;
      qualityTableCreationCommand.CommandText = qualityTableSql;
      qualityTableCreationCommand.Tag = Command.CreateQualityTable;
      qualityTableCreationCommand.CommandTimeout = CommandTimeout;
      qualityTableCreationCommand.ExecuteCompleted += new DCMCommandExecuteCompletedEventHandler(Command_ExecuteCompleted);
      qualityTableCreationCommand.ExecuteAsync();
    }

    /// <summary>
    /// The database name appears as a quoted literal in the existence check and as a bracketed
    /// identifier in CREATE DATABASE, so each is escaped in its own way.
    /// </summary>
    private string CreateDbIfNotFoundSQL()
    {
      StringBuilder s = new StringBuilder();
      s.AppendLine("-- Create the Database if it isn't present");
      s.AppendLine("USE master");
      s.AppendLine("IF NOT EXISTS (SELECT sysdatabases.name FROM master.dbo.sysdatabases WHERE sysdatabases.name = '" + database.Replace("'", "''") + "')");
      s.AppendLine("    CREATE DATABASE [" + EscapeBrackets(database) + "]");
      s.AppendLine("");
      return s.ToString();
    }

    /// <summary>
    /// Builds a conditional CREATE TABLE. An integer identity that is not writeable becomes a
    /// server-generated IDENTITY column, and other identities use the column's declared type. The
    /// identity column is the clustered primary key, and columns marked Unique get their own
    /// constraint. The &lt;...&gt; placeholders are filled in at the end.
    /// </summary>
    private string CreateMainTableIfNotFoundSQL()
    {
      StringBuilder s = new StringBuilder();
      s.AppendLine("-- Create the Main Table if it isn't present");
      s.AppendLine("");
      s.AppendLine(CheckIfTableExistsSQL(table));
      s.AppendLine("IF @tableName is null");
      s.AppendLine("BEGIN");
      s.AppendLine("    CREATE TABLE <DelimitedTableName>");
      s.AppendLine("    (");
      if (IdentityColumnDefined())
      {
        if (IntegerReadonlyIdentityColumnDefined())
          s.AppendLine(String.Format("        [{0}] [int] IDENTITY NOT NULL,", EscapeBrackets(identityColumnName)));
        else
          s.AppendLine(String.Format("        [{0}] {1} NOT NULL,", EscapeBrackets(identityColumnName), columns[identityColumnName].SqlFormattedType()));
        s.AppendLine("        CONSTRAINT [PK_<TTT>] PRIMARY KEY CLUSTERED ([<III>] ASC),");
        s.AppendLine(" ");
      }
      foreach (DbColumn col in columns.Values)
      {
        if (col.Name != identityColumnName)
        {
          string columnStatement = String.Format("        [{0}] {1},", EscapeBrackets(col.Name), col.SqlFormattedType());
          s.AppendLine(columnStatement);
          if (col.Unique)
            s.AppendLine("        CONSTRAINT [UNIQUE_<TTT>_" + EscapeBrackets(col.Name) + "] UNIQUE NONCLUSTERED ([" + EscapeBrackets(col.Name) + "] ASC),");
          s.AppendLine(" ");
        }
      }
      // Removes the trailing comma and the blank line after the last column. With a two-character
      // newline, six characters are cut, which are ",\r\n \r\n". The closing parenthesis then
      // follows the final column directly.
      if (s.Length > 0)
        s.Remove(s.Length - ((Environment.NewLine.Length + 1) * 2), (Environment.NewLine.Length + 1) * 2);
      s.AppendLine("    )");
      s.AppendLine("    ON [PRIMARY]");
      s.AppendLine("END");
      s.AppendLine("");
      return s.ToString()
        .Replace("<TTT>", EscapeBrackets(table))
        .Replace("<DelimitedTableName>", TableNameWithExplicitSchema(table, false))
        .Replace("<DDD>", EscapeBrackets(database))
        .Replace("<III>", EscapeBrackets(identityColumnName));
    }

    /// <summary>
    /// The quality table is keyed on the row identity and the column name, so it holds at most one
    /// quality per cell. Its foreign key to the main table cascades deletes, and the identity type
    /// is read from sqlOdbcDataTypes, so that map must already hold the identity column.
    /// </summary>
    private string CreateQualityTableIfNotFoundSQL()
    {
      StringBuilder s = new StringBuilder();
      s.AppendLine("-- Create the Quality Table if it isn't present");
      s.AppendLine("");
      s.AppendLine(CheckIfTableExistsSQL(table + "_aaQuality"));
      s.AppendLine("IF @tableName is null");
      s.AppendLine("BEGIN");
      s.AppendLine("    CREATE TABLE <DelimitedQualityTableName>");
      s.AppendLine("    (");
      s.AppendLine("        [QualityTableIdentity] <ICT> NOT NULL,");
      s.AppendLine("        [ColumnName] [sysname] NOT NULL,");
      s.AppendLine("        [Timestamp] [datetime] NOT NULL,");
      s.AppendLine("        [Quality] [smallint] NOT NULL,");
      s.AppendLine("");
      s.AppendLine("        CONSTRAINT [PK_<TTT>_aaQuality] PRIMARY KEY CLUSTERED");
      s.AppendLine("        (");
      s.AppendLine("            [QualityTableIdentity] ASC,");
      s.AppendLine("            [ColumnName] ASC");
      s.AppendLine("        )");
      s.AppendLine("    )");
      s.AppendLine("    ON [PRIMARY]");
      s.AppendLine("");
      s.AppendLine("    ALTER TABLE <DelimitedQualityTableName> WITH CHECK ADD CONSTRAINT [FK_<TTT>]");
      s.AppendLine("    FOREIGN KEY([QualityTableIdentity]) REFERENCES <DelimitedTableName>([<III>]) ON DELETE CASCADE");
      s.AppendLine("");
      s.AppendLine("    ALTER TABLE <DelimitedQualityTableName> CHECK CONSTRAINT [FK_<TTT>]");
      s.AppendLine("END");
      return s.ToString()
        .Replace("<TTT>", EscapeBrackets(table))
        .Replace("<DelimitedTableName>", TableNameWithExplicitSchema(table, false))
        .Replace("<DelimitedQualityTableName>", TableNameWithExplicitSchema(table, true))
        .Replace("<DDD>", EscapeBrackets(database))
        .Replace("<III>", EscapeBrackets(identityColumnName))
        .Replace("<ICT>", DbColumn.SqlFormattedType(sqlOdbcDataTypes[identityColumnName], sqlOdbcDataTypesLength[identityColumnName]));
    }

    private string CheckIfTableExistsSQL(string FullTableName)
    {
      StringBuilder s = new StringBuilder();
      s.AppendLine("--See if <TTT> Exists");
      s.AppendLine("declare @tempVer nvarchar(3)");
      s.AppendLine("declare @MajorVer int");
      s.AppendLine("set @tempVer = SUBSTRING(@VersionNum, 1, CHARINDEX(N'.', @VersionNum) - 1 )");
      s.AppendLine("Set @MajorVer = CONVERT(int, @tempVer, 0)");
      s.AppendLine("if (@MajorVer > 8)");
      s.AppendLine("  Set @tableName = (Select sys.schemas.name + '.' + sys.tables.name as 'Table' from sys.tables");
      s.AppendLine("    Join sys.schemas on sys.tables.schema_id = sys.schemas.schema_id");
      s.AppendLine("    where sys.schemas.name = <schemaName> and sys.tables.name = '<tableName>')");
      s.AppendLine("else");
      s.AppendLine("  Set @tableName = (SELECT name FROM dbo.sysobjects where xtype='U' and name = '<TTT>')");
      string schemaName;
      string tableNameNoSchema;
      splitSchemaAndName(FullTableName, out schemaName, out tableNameNoSchema);
      return s.ToString()
        .Replace("<DDD>", database)
        .Replace("<TTT>", tableNameNoSchema.Replace("'", "''"))
        .Replace("<schemaName>", schemaName == "" ? "SCHEMA_NAME()" : "'" + schemaName.Replace("'", "''") + "'")
        .Replace("<tableName>", tableNameNoSchema.Replace("'", "''"));
    }

    /// <summary>
    /// Whether to split is decided by the table field. For example, a table "orders" gives
    /// "[orders]", and "sales.orders" for the quality table gives "[sales].[orders_aaQuality]".
    /// </summary>
    private string TableNameWithExplicitSchema(string tableFullName, bool isQualityTable)
    {
      if (table.IndexOf(".") == -1)
        return "[" + EscapeBrackets(table) + (isQualityTable ? "_aaQuality" : "") + "]";
      else
      {
        string schemaName;
        string tableNameNoSchema;
        splitSchemaAndName(tableFullName, out schemaName, out tableNameNoSchema);
        return "[" + EscapeBrackets(schemaName) + "].[" + EscapeBrackets(tableNameNoSchema) + (isQualityTable ? "_aaQuality" : "") + "]";
      }
    }

    /// <summary>
    /// Splits at the first dot only. For example, "a.b.c" yields schema "a" and name "b.c", and a
    /// name without a dot yields an empty schema.
    /// </summary>
    private void splitSchemaAndName(string fullName, out string schema, out string name)
    {
      int i = fullName.IndexOf(".");
      if (i != -1)
      {
        schema = fullName.Substring(0, i);
        name = fullName.Substring(i + 1);
      }
      else
      {
        schema = "";
        name = fullName;
      }
    }

    /// <summary>
    /// Doubles closing brackets so a name can sit inside [ ]. For example, "a]b" becomes "a]]b",
    /// and null is returned unchanged.
    /// </summary>
    private static string EscapeBrackets(string name)
    {
      return name == null ? name : name.Replace("]", "]]");
    }

    /// <summary>
    /// An empty identityColumnName means no identity. The completion handler sets it to empty when
    /// the configured column is missing from the table.
    /// </summary>
    private bool IdentityColumnDefined()
    {
      return identityColumnName != "";
    }

    /// <summary>
    /// Formats the cached identity of the selected row as a SQL literal, using the type found by
    /// the catalog lookup.
    /// </summary>
    private string SQLFormattedSelectedIdentityValue()
    {
      return DbColumn.SQLFormattedValue(selectedIdentity, sqlDataTypes[identityColumnName]);
    }

    private bool IntegerReadonlyIdentityColumnDefined()
    {
      if (!IdentityColumnDefined())
        return false;
      return IdentityColumnType() == SqlDbType.Int && !IdentityColumnIsWriteable();
    }

    /// <summary>
    /// Variant means no identity is configured. An identity that has no matching DbColumn is
    /// assumed to be Int.
    /// </summary>
    private SqlDbType IdentityColumnType()
    {
      if (!IdentityColumnDefined())
        return SqlDbType.Variant;

      DbColumn col;
      if (columns.TryGetValue(identityColumnName, out col) == false)
      {
        return SqlDbType.Int;
      }

      return col.DataType;
    }

    private bool IdentityColumnIsWriteable()
    {
      if (!IdentityColumnDefined())
        return false;

      DbColumn col;
      if (columns.TryGetValue(identityColumnName, out col) == false)
      {
        return false;
      }

      return col.AccessMode == AccessMode.ReadWrite;
    }

    /// <summary>
    /// Maps catalog column types to the runtime data types. All integer widths map to integer, the
    /// character types and UID map to string, and the long text types map to big string. Decimal,
    /// float and real map to float, date-time and time map to time, and anything else maps to no
    /// data.
    /// </summary>
    private MxDataType ConvertOdbcTypeToMxType(OdbcType dataType)
    {
      switch (dataType)
      {
        case OdbcType.Int:
        case OdbcType.TinyInt:
        case OdbcType.SmallInt: return MxDataType.MxInteger;
        case OdbcType.Bit: return MxDataType.MxBoolean;
        case OdbcType.Char:
        case OdbcType.VarChar:
        case OdbcType.NVarChar:
        case OdbcType.NChar:
        case OdbcType.UID: return MxDataType.MxString;
        case OdbcType.LongVarChar:
        case OdbcType.NText: return MxDataType.MxBigString;
        case OdbcType.Decimal:
        case OdbcType.Float:
        case OdbcType.Real: return MxDataType.MxFloat;
        case OdbcType.DateTime:
        case OdbcType.Time: return MxDataType.MxTime;
        default: return MxDataType.MxNoData;
      }
    }

  }
}
