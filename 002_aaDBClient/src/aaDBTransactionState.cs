/// <summary>
/// Transaction states that use aaDBCommandState's values, plus NotSet as six.
/// </summary>
public enum aaDBTransactionState
{
	Queued = 0,
	Completed,
	Failed,
	Created,
	Canceled,
	Disposed,
	NotSet,
}
