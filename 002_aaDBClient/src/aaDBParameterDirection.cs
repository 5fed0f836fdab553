/// <summary>
/// Parameter directions, with explicit values zero to three.
/// </summary>
public enum aaDBParameterDirection
{
	Input = 0,
	InputOutput = 1,
	Output = 2,
	ReturnValue = 3,
}
