using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Persistent holder of the letter art: gives the sprite of a letter, loaded once from
/// Resources "Alphabet/&lt;LETTER&gt;".
/// </summary>
public class Alphabet : MonoSingleton<Alphabet>
{
	private Dictionary<char, Sprite> letterSprites = new Dictionary<char, Sprite>();

	public Sprite GetLetterSprite(char letter)
	{
		char key = char.ToUpper(letter);
		Sprite sprite;
		if (!letterSprites.TryGetValue(key, out sprite))
		{
			sprite = Resources.Load<Sprite>(string.Format("Alphabet/{0}", key));
			letterSprites.Add(key, sprite);
		}
		return sprite;
	}
}
