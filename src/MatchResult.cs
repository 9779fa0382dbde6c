/// <summary>
/// Internal three-outcome result; Correct is the zero default.
/// </summary>
internal enum MatchResult
{
	Correct,
	Wrong,
	AlreadyMatched
}
