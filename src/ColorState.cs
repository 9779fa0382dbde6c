/// <summary>
/// Five states with None as the zero default, then GREEN, YELLOW, GRAY and HINT.
/// </summary>
public enum ColorState
{
	None,
	GREEN,
	YELLOW,
	GRAY,
	HINT
}
