/// <summary>
/// Three transition styles; None is the zero default, then Flash and Blind.
/// </summary>
public enum TransitionType
{
	None,
	Flash,
	Blind
}
