/*
 * Shows one tool icon, using the assigned default sprite or else the ObjectList sprite for Id,
 * sized to the sprite's native pixel size.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 操作区的每个道具
/// </summary>
public class Tool : MonoBehaviour {
    public int Id;
    [SerializeField]
    private Image iconImage;
    [SerializeField]
    private Sprite defaultSprite;

    private void Awake() {
        this.iconImage.sprite = null != this.defaultSprite ? this.defaultSprite : MonoSingleton<ObjectList>.Instance.GetToolSprite(this.Id);
        this.iconImage.SetNativeSize();
    }

    public void ChangeSprite(Sprite sprite) {
        this.iconImage.sprite = sprite;
        this.iconImage.SetNativeSize();
    }
}
