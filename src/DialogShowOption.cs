/// <summary>
/// STACK is 0, so an unset option reads as STACK.
/// </summary>
public enum DialogShowOption
{
	STACK,
	REPLACE_CURRENT,
	DONT_SHOW_IF_OTHERS_SHOWING,
	TOAST
}
