/// <summary>
/// Three word outcomes; CORRECT_ANSWER is the zero default, so an unset WordState reads as correct.
/// </summary>
public enum WordState
{
	CORRECT_ANSWER,
	WRONG_ANSWER,
	ILLEGAL_WORD
}
