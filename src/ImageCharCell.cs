/*
 * Draws a character as a sprite from the Alphabet singleton and tints that image with an HTML
 * colour string.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageCharCell : CharCell
{
    [SerializeField]
    private Image cellImage;

    public override void SetData(char value)
    {
        cellImage.sprite = MonoSingleton<Alphabet>.Instance.GetLetterSprite(value);
    }

    public override void SetColor(string htmlColor)
    {
        UnityUtil.SetColor(cellImage, htmlColor);
    }
}
