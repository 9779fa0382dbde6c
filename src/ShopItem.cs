/*
 * Shows one purchasable SKU as a shop tile and starts payment when its buy button is pressed.
 * Awake starts an endless light rotation and wires the button, and OnDestroy undoes both. SetInfo
 * must run before a click, because OnBuyClicked reads SkuInfo.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using IAP;

public class ShopItem : MonoBehaviour {
    public RectTransform MyTransform;

    [SerializeField]
    private Image coinImage;

    [SerializeField]
    private Image noAdFlagIcon;

    [SerializeField]
    private Text priceText;

    [SerializeField]
    private Text coinsText;

    [SerializeField]
    private Text extraText;

    [SerializeField]
    private Button buyButton;

    [SerializeField]
    private Sprite[] stateSprites;

    [SerializeField]
    private Sprite[] coinsSprites;

    public SkuInfo SkuInfo { get; protected set; }

    [SerializeField]
    private Image coinsBgLight;
    private Tweener coinLightTweener;

    private void Awake() {
        buyButton.onClick.AddListener(OnBuyClicked);

        // Incremental loops add 10° each second, so the light keeps turning instead of snapping
        // back.
        coinLightTweener = coinsBgLight.rectTransform.DORotate(Vector3.forward * 10f, 1f);
        coinLightTweener.SetEase(Ease.Linear);
        coinLightTweener.SetLoops(-1, LoopType.Incremental);
    }

    private void OnDestroy() {
        if (coinLightTweener != null) {
            coinLightTweener.Kill();
        }

        buyButton.onClick.RemoveAllListeners();
    }

    public void SetInfo(SkuInfo info) {
        SkuInfo = info;

        // Index is 1-based here: Index 1 uses coinsSprites[0], so Index must lie between 1 and the
        // array length.
        coinImage.sprite = coinsSprites[SkuInfo.Index - 1];

        string price = Reg.PlatformAPI.GetSkuPrice(SkuInfo.Sku);
        // A store-provided price string wins. Without one, the configured price is shown, e.g.
        // 4.99 becomes "$ 4.99".
        if (string.IsNullOrEmpty(price)) {
            priceText.text = string.Format("$ {0:F2}", SkuInfo.Price);
        } else {
            priceText.text = price;
        }

        noAdFlagIcon.gameObject.SetActive(SkuInfo.NoAds);

        coinsText.text = string.Format("{0}", SkuInfo.Amount);

        if (SkuInfo.HasExtra) {
            // Extra is a fraction: 0.25 is shown as "25% EXTRA", and F0 rounds to a whole percent.
            extraText.text = string.Format("{0:F0}% EXTRA", SkuInfo.Extra * 100);
            extraText.gameObject.SetActive(true);
        } else {
            extraText.gameObject.SetActive(false);
        }
    }

    private void OnBuyClicked() {
        PaymentController.Instance.GotoPayment(SkuInfo);
        SoundHelper.Button();

        Reg.PlatformAPI.ReportEvent("shop", "click", SkuInfo.Sku);
        UserBehaviorUtil.TrackUserBehavior("shop", "click", SkuInfo.Sku);
    }
}
