using System;
using System.Data;
using System.Text;
using ElleLix.Diagnostics;
using ElleLix.Database.ConnectionManager;

/// <summary>
/// Writes connection-manager diagnostics to the log as comma-separated text, one line per header
/// and per row. Each entry point catches its own exceptions and logs a warning, so a failure part
/// way through leaves the output incomplete.
/// </summary>
class LogDCMDiagnostics
{
	private static string strGlobalDiagMessage = "----Global quaviTro Diagnostics----";
	private static string strConnectionDiagMessage = "----quaviTro Diagnostics for connection object{0}----";

    internal static void LogAllDiagnostics(DCMConnectionMgr dcmManager)
    {
        try
        {
            if (dcmManager != null)
            {
                // get all diagnostics information (2 or more data tables)
                // the first is always the global statistics
                // the rest are the statisitics for each connection
                // ie. failure to connect, hight connection counts, requests over time
                DataSet queryResults = dcmManager.GetAllDiagnostics();
                if (queryResults != null)
                {
                    // Starting at -1 gives the first table index 0, the global header. Later
                    // tables are numbered from 1, so three tables log as global, [1], [2].
                    int nTableCount = -1;

                    // log out the diagnostics
                    foreach (DataTable results in queryResults.Tables)
                    {
                        ++nTableCount;

                        if (nTableCount == 0)
                        {
                            Logger.LogInfo(strGlobalDiagMessage);
                        }
                        else
                        {
                            // log out the connection objects
                            Logger.LogInfo(string.Format(strConnectionDiagMessage, "[" + nTableCount.ToString() + "]"));
                            }
                        LogTable(results);
                    }
                }
            }
        }
        catch (Exception e)
        {
            // log the exception and continue
            Logger.LogWarning(string.Format("Failed to retrieve all quaviTro diagnostics, reason: '{0}'", e.Message));
        }

    }

    // log out the global DCM diagnostics
    internal static void LogGlobalDiagnostics(DCMConnectionMgr dcmManager, string strCustomLogMessage)
    {
        try
        {
            if (dcmManager != null)
            {
                DataSet queryResults = dcmManager.GetDiagnostics();
                if (queryResults != null && queryResults.Tables.Count > 0)
                {
                    // Only the first table is logged; any further tables in the set are ignored.
                    DataTable results = queryResults.Tables[0];

                    string strLog = strGlobalDiagMessage;
                    if (strCustomLogMessage != "")
                    {
                        strLog = strCustomLogMessage;
                    }

                    Logger.LogInfo(strLog);

                    LogTable(results);
                }
            }
        }
        catch (Exception e)
        {
            // log the exception and continue
            Logger.LogWarning(string.Format("Failed to global quaviTro diagnostics, reason: '{0}'", e.Message));
        }
    }

    // log out the diagnostics for one DCM connection object
    internal static void LogConnectionDiagnostics(DCMConnection dcmConnection, string strCustomLogMessage)
    {
        try
        {
            if (dcmConnection != null)
            {
                DataSet queryResults = dcmConnection.GetDiagnostics();
                if (queryResults != null && queryResults.Tables.Count > 0)
                {
                    // Only the first table is logged; any further tables in the set are ignored.
                    DataTable results = queryResults.Tables[0];

                    // With an empty index the header reads "----quaviTro Diagnostics for connection
                    // object----".
                    string strLog = string.Format(strConnectionDiagMessage, "");
                    if (strCustomLogMessage != "")
                    {
                        strLog = strCustomLogMessage;
                    }

                    Logger.LogInfo(strLog);

                    LogTable(results);
                }
            }
        }
        catch (Exception e)
        {
            // log the exception and continue
            Logger.LogWarning(string.Format("Failed to retrieve DCM connection diagnostics, reason: '{0}'", e.Message));
        }
    }

    // log out a given DataTable
    private static void LogTable(DataTable table)
    {
        // pull the column headers and write them out
        StringBuilder line = new StringBuilder();
        // The header line keeps its trailing ", "; only data rows have it trimmed below.
        foreach (DataColumn col in table.Columns)
        {
            line.Append(col.ColumnName);
            line.Append(", ");
        }

        // log the header row
        Logger.LogInfo(line.ToString());

        // now put out each row
        line.Remove(0, line.Length);
        DateTime dt;
        foreach (DataRow results in table.Rows)
        {
            foreach (object item in results.ItemArray)
            {
                if (item is DateTime)
                {
                    dt = (DateTime)item;
                    // Twelve-hour clock with milliseconds after a colon: 14:05:09.042 logs as
                    // 02:05:09:042 PM. The '/' and the AM/PM mark follow the current culture.
                    line.Append(dt.ToString("MM/dd/yyyy hh:mm:ss:fff tt"));
                    line.Append(", ");
                }
                else
                {
                    // DBNull values log as empty text.
                    line.Append(item.ToString());
                    line.Append(", ");
                }
            }
            // remove the trailing comma
            line.Remove(line.Length - 2, 2);
            Logger.LogInfo(line.ToString());
            line.Remove(0, line.Length);
        }
    }
}
