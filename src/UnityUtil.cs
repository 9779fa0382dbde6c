using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small helpers on UI graphics and textures. SetAlpha is also an extension, so image.SetAlpha(0)
/// and UnityUtil.SetAlpha(image, 0) do the same.
/// </summary>
public static class UnityUtil
{
	public static void SetAlpha(this Graphic graphic, float alpha)
	{
		Color color = graphic.color;
		color.a = alpha;
		graphic.color = color;
	}

	/// <summary>
	/// An html colour such as "#RRGGBB"; a string that does not parse leaves the colour as it is.
	/// </summary>
	public static void SetColor(Image image, string htmlColor)
	{
		Color color;
		if (ColorUtility.TryParseHtmlString(htmlColor, out color))
		{
			image.color = color;
		}
	}

	public static Texture2D LoadTexture2D(string path)
	{
		return Resources.Load<Texture2D>(path);
	}
}
