/// <summary>
/// Plain value pair of two public integers, Level and Times.
/// </summary>
public struct AdMultipleInfo
{
	public int Level;
	public int Times;
}
