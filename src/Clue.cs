using System;
using UnityEngine;

/// <summary>
/// A clue of a find level, won by finding difference number Order (1-based); its picture is
/// FindClues/{SpriteName}.
/// </summary>
[Serializable]
public class Clue
{
	public int Order;
	public string Text;
	public string SpriteName;

	public Sprite GetSprite()
	{
		return Resources.Load<Sprite>("FindClues/" + SpriteName);
	}
}
