/*
 * Displays one spin-wheel reward cell. SetItemValue picks an icon and a label for the reward type,
 * then shows or hides the image and text depending on whether each was set. SetHilightShowing
 * swaps the background between the selected and default sprites. SetSelected starts an endlessly
 * looping DOTween sequence that blinks between those sprites; it is stored in selectedAnim until
 * Reset kills it and clears the field.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SpinRewardItem : MonoBehaviour
{
    [SerializeField]
    Image itemBg;
    [SerializeField]
    Image itemImage;
    [SerializeField]
    Text itemText;
    [SerializeField]
    Image lightImage;
    [SerializeField]
    Sprite defaultBg;
    [SerializeField]
    Sprite selectedBg;
    [SerializeField]
    Sprite emptyBg;
    [SerializeField]
    Sprite coinIcon;
    [SerializeField]
    Sprite moreCoinIcon;
    [SerializeField]
    Sprite bombSprite;
    [SerializeField]
    Sprite hintSprite;
    [SerializeField]
    Image boostFlag;
    [SerializeField]
    Image questinoMarkImage;

    /// <summary>
    /// The looping blink sequence from SetSelected, or null when none has been started or after
    /// Reset.
    /// </summary>
    Sequence selectedAnim = null;

    public void SetItemValue(SpinRewardItemValue itemValue)
    {
        Sprite itemSprite = null;
        string itemStr = null;
        // Shared elements are reset first so a reused cell does not keep visibility from its
        // previous reward type.
        itemBg.gameObject.SetActive(true);
        questinoMarkImage.gameObject.SetActive(false);
        boostFlag.gameObject.SetActive(false);
        // A zero-duration fade sets alpha to 1 at once, undoing the transparent background that
        // the Empty case leaves behind.
        itemBg.DOFade(1.0f, 0);

        switch (itemValue.itemType)
        {
            case SpinRewardItemType.CoinPack:
                {
                    itemStr = string.Format("+{0}", itemValue.itemValue);                    
                    itemSprite = coinIcon;
                    // Only a value of exactly 100 gets the larger coin icon: +100 uses
                    // moreCoinIcon, while +50 keeps coinIcon.
                    if (itemValue.itemValue == 100)
                    {
                        itemSprite = moreCoinIcon;
                    }
                    itemImage.gameObject.SetActive(true);
                    this.questinoMarkImage.gameObject.SetActive(false);
                    break;
                }
            case SpinRewardItemType.RemoveAds:
                {
                    // If the resource is not found, Load returns null, and the check after the
                    // switch then hides the image.
                    itemSprite = Resources.Load<Sprite>("Images/ic_small_no_ad");
                    itemStr = "5min";
                    this.questinoMarkImage.gameObject.SetActive(false);
                    break;
                }
            case SpinRewardItemType.EscapeObject:
                {
                    itemStr = string.Format("+{0}", itemValue.itemValue);
                    itemSprite = bombSprite;
                    itemImage.gameObject.SetActive(false);
                    itemText.gameObject.SetActive(false);
                    this.itemImage.sprite = itemSprite;
                    this.itemImage.SetNativeSize();
                    break;
                }
            case SpinRewardItemType.Hint:
                {
                    itemStr = string.Format("+{0}", itemValue.itemValue);
                    itemSprite = hintSprite;
                    itemImage.gameObject.SetActive(false);
                    itemText.gameObject.SetActive(false);
                    this.itemImage.sprite = itemSprite;
                    this.itemImage.SetNativeSize();
                    break;
                }
            case SpinRewardItemType.Random:
                {
                    itemSprite = null;
                    itemStr = null;
                    this.questinoMarkImage.gameObject.SetActive(true);
                    break;
                }
            case SpinRewardItemType.Empty:
                {
                    itemSprite = null;
                    itemStr = null;
                    this.questinoMarkImage.gameObject.SetActive(false);
                    itemText.gameObject.SetActive(false);
                    this.questinoMarkImage.gameObject.SetActive(false);
                    // The Empty case turns the background fully transparent immediately.
                    itemBg.DOFade(0.0f, 0);
                    break;
                }
        }


        // Visibility is decided here from the chosen sprite and string, overriding any SetActive
        // calls made inside the switch. Random and Empty leave both null, so their image and text
        // end up hidden.
        if (null != itemSprite)
        {
            itemImage.gameObject.SetActive(true);
            itemImage.sprite = itemSprite;
        }
        else
        {
            itemImage.gameObject.SetActive(false);
        }

        if (string.IsNullOrEmpty(itemStr))
        {
            itemText.gameObject.SetActive(false);
        }
        else
        {
            itemText.text = itemStr;
            itemText.gameObject.SetActive(true);
        }

    }


    public void SetHilightShowing(bool isShowing)
    {
        if (isShowing)
        {
            itemBg.sprite = selectedBg;
        }
        else
        {
            itemBg.sprite = defaultBg;
        }
    }

    public void SetSelected()
    {
        // Each loop lasts 0.8 s. The background keeps its current sprite for 0.4 s, switches to
        // selected, and returns to default at 0.8 s.
        float interval = 0.4f;
        selectedAnim = DOTween.Sequence();
        Sequence subAnim = DOTween.Sequence();
        subAnim.AppendInterval(interval);
        subAnim.AppendCallback(()=>
            {
                itemBg.sprite = selectedBg;
            });
        subAnim.AppendInterval(interval);
        subAnim.AppendCallback(()=>
            {
                itemBg.sprite = defaultBg;
            });
        selectedAnim.Insert(0.0f, subAnim);        
        // With -1 the sequence repeats until it is killed. SetUpdate(true) runs it on unscaled
        // time, so it keeps blinking when Time.timeScale is 0.
        selectedAnim.SetLoops(-1);
        selectedAnim.SetUpdate(true);
    }

    public void SetLightSprite()
    {
        lightImage.gameObject.SetActive(true);
        // Resizes the background image to its current sprite's native pixel size.
        itemBg.SetNativeSize();
    }

    public void Reset()
    {
        // Unity also calls a method named Reset in the editor when the component is added or
        // reset. At that point selectedAnim is null, so nothing happens.
        if(null != this.selectedAnim)
        {
            this.selectedAnim.Kill();
            this.selectedAnim = null;
        }
    }
}
