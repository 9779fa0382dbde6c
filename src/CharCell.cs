/*
 * Abstract base for a cell that shows one character; subclasses decide how the character and its
 * HTML color string are drawn.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class CharCell : MonoBehaviour
{
    public abstract void SetData(char value);

    public abstract void SetColor(string htmlColor);

    public void SetActive(bool value)
    {
        if (gameObject.activeSelf != value)
            gameObject.SetActive(value);
    }

    public RectTransform MyTransform;
}
