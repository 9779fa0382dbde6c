/*
 * A diary list entry: SetData sizes the background, writes the date and message, and shows the
 * property icon only when showProperty is true, which is off by default. The public
 * auto-properties are separate from the serialized fields, and SetData never sets them.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CollectItem: MonoBehaviour
{
    [SerializeField]
    private Text date;
    [SerializeField]
    private Image bgImage;
    [SerializeField]
    private Text message;
    [SerializeField]
    private Image propertyImage;


    public Text Date { get; set; }
    public Image BgImage { get; set; }
    public Text Message { get; set; }
    public Image PropertyImage { get; set; }

    public void SetData(Vector2 sizeDelta, string date, string message, Sprite propertySprite, bool showProperty = false)
    {
        bgImage.rectTransform.sizeDelta = sizeDelta;
        this.date.text = date;
        this.message.text = message;
        propertyImage.sprite = propertySprite;
        propertyImage.gameObject.SetActive(showProperty);
    }
}
