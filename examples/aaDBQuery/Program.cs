using System;
using aaDBClient;

/// <summary>
/// Runs one statement through the database client and prints what it returned:
///   aaDBQuery query|nonquery "connection string" "sql" [value for each ? marker ...]
/// </summary>
static class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 3 || (args[0] != "query" && args[0] != "nonquery"))
        {
            Console.Error.WriteLine("usage: aaDBQuery query|nonquery \"connection string\" \"sql\" [parameter values ...]");
            return 2;
        }
        aaDBConnection connection = aaDBAccess.CreateConnection(args[1]);
        aaDBCommand command = connection.CreateCommand(args[2], aaDBCommandType.SqlStatement, args[0] == "query");
        if (command == null)
        {
            Console.WriteLine("LastError: " + connection.LastError);
            return 1;
        }
        for (int i = 3; i < args.Length; i++)
            command.SetParameter(i - 2, args[i], aaDBParameterDirection.Input);

        int result = command.ExecuteSync();
        Console.WriteLine("ExecuteSync: " + result);
        Console.WriteLine("ExecutionState: " + command.ExecutionState);
        Console.WriteLine("ConnectionState: " + connection.ConnectionState);
        if (command.ExecutionState == aaDBCommandState.Completed)
        {
            if (args[0] == "query")
            {
                Console.WriteLine("Rows: " + command.RowCount);
                for (int r = 0; r < command.RowCount; r++)
                {
                    aaDBRow row = command.GetRow(r);
                    if (r == 0)
                        Console.WriteLine(string.Join("\t", row.ColumnNames.ToArray()));
                    Console.WriteLine(string.Join("\t", row.ColumnValues.ToArray()));
                }
            }
            else
            {
                Console.WriteLine("RecordsAffected: " + command.RecordsAffected);
            }
        }
        else
        {
            Console.WriteLine("LastExecutionError: " + command.LastExecutionError);
            Console.WriteLine("LastError: " + connection.LastError);
        }
        bool completed = command.ExecutionState == aaDBCommandState.Completed;
        connection.Dispose();
        return completed ? 0 : 1;
    }
}
