/*
 * Serializable holder of one sprite per button state, assigned in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class ButtonStateSprites
{
	public Sprite NormalSprite;
	public Sprite HighlightedSprite;
	
	public Sprite PressedSprite;
	public Sprite DisabledSprite;
}
