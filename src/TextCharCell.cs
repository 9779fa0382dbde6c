using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Character cell that shows its letter as text (the answer slots' letter where no letter art is
/// drawn).
/// </summary>
public class TextCharCell : CharCell
{
	[SerializeField]
	private Text cellText;

	public override void SetData(char value)
	{
		cellText.text = char.ToUpper(value).ToString();
	}

	public override void SetColor(string htmlColor)
	{
		Color color;
		if (ColorUtility.TryParseHtmlString(htmlColor, out color))
		{
			cellText.color = color;
		}
	}
}
