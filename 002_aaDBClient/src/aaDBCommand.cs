/// <summary>
/// These states indicate whether a command was successfully
/// queued for execution or whether it failed for some reason.
/// When queued successfully, the command is inserted
/// into a queue of commands that the connection is serially
/// executing.
/// </summary>
public enum aaDBCommandState
{
	/// <summary>
	/// The command was successfully queued for execution
	/// </summary>
	Queued = 0,

	/// <summary>
	/// The command was successfully executed
	/// </summary>
	Completed,

	/// <summary>
	/// The execution of the command failed indicating that
	/// there was a SQL error and/or that the command could
	/// not be executed for some reason.
	/// </summary>
	Failed,

	/// <summary>
	/// The command object is created, and can be set up
	/// but has not yet been executed
	/// </summary>
	Created,

	/// <summary>
	/// Indicates the command was canceled
	/// </summary>
	Canceled,

	/// <summary>
	/// Indicates the command was disposed
	/// </summary>
	Disposed,
}

/// <summary>
/// Indicates the type of command being executed
/// </summary>
public enum aaDBCommandType
{
	/// <summary>
	/// A standard SQL statement, either query or modification
	/// operation
	/// </summary>
	SqlStatement = 0,

	/// <summary>
	/// The name of a stored procedure to call
	/// </summary>
	StoredProcedure,
}
