/*
 * Two JSON text layouts; Compact is the zero default, Indent the other.
 */
namespace SimpleJSON
{
    public enum JSONTextMode
    {
        Compact,
        Indent
    }
}
