/// <summary>
/// The states indicate whether the connection was able to
/// connect successfully, is in the process of connecting, or
/// has failed to connect.
/// </summary>
public enum aaDBConnectionState
{
	/// <summary>
	/// A connection object has been created but has not
	/// yet attempted to connect.
	/// </summary>
	Created = 0,

	/// <summary>
	/// The connection is not connected to its database target.
	/// </summary>
	Disconnected,

	/// <summary>
	/// The connection is in the process of connecting
	/// to its database target
	/// </summary>
	Connecting,

	/// <summary>
	/// The connection has successfully connected to
	/// its database target.
	/// </summary>
	Connected,

	/// <summary>
	/// The connection has been disposed.
	/// </summary>
	Disposed,
}
