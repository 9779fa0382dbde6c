/*
 * Builds the shop screen: a watch-ad tile, then one purchase tile per SKU from SkuManager, plus a
 * remove-ads header shown only to users who are not ad-free. Initialize creates the tiles and
 * subscribes to scroll, button and event-bus events, and WillClose removes those same
 * subscriptions, so the two lists must stay paired. The rewarded-ad flow runs through
 * OnShopAdClicked, OnShopAdRewarded and OnShopAdClosed. These share isAdReward and isClickedReward
 * so that 60 currency is granted only when a reward arrived, and so the dialog cannot close while
 * the video plays. Any currency change plays a diamond animation that flies to the currency
 * counter.
 */
using System.Collections.Generic;
using DG.Tweening;
using IAP;
using UnityEngine;
using UnityEngine.UI;

public class ShopDialog : DialogBase<DialogContext> {

    [SerializeField]
    private ScrollRect scrollRect;

    [SerializeField]
    private Button closeButton;

    [SerializeField]
    private ShopItem itemPrefab;

    [SerializeField]
    private ShopWatchAd watchAdPrefab;

    [SerializeField]
    private GameObject target;

    [SerializeField]
    private Image flyDiamondsImage;

    [SerializeField]
    protected RectTransform removeAdGroup;

    [SerializeField]
    protected Button removeAdButton;

    [SerializeField]
    protected VerticalLayoutGroup verticalLayoutGroup;

    /// <summary>
    /// Filled once in Initialize in SKU order; the tiles are children of the scroll content.
    /// </summary>
    private List<ShopItem> shopItems;
    private ShopWatchAd shopWatchAdItem;

    public override DialogType DialogType {
        get {
            return DialogType.ShopDialog;
        }
    }

    public override void Initialize(DialogContext context) {
        base.Initialize(context);

        CheckShowNoAds();

        // The watch-ad tile is parented before the SKU tiles, so it sits first in the scroll
        // content.
        shopWatchAdItem = GameObject.Instantiate(watchAdPrefab);
        shopWatchAdItem.gameObject.SetActive(true);
        shopWatchAdItem.transform.SetParent(scrollRect.content, false);
        shopWatchAdItem.SetData(() => {
            isAdReward = false;
            OnShopAdClicked();
        });

        // A load is requested here if none is ready. IsLoadedWhenShow then decides the button
        // state. When it reports no ad, the button is disabled and another load is requested, and
        // OnShopAdLoaded re-enables the button once the "shopads_loaded" event fires.
        if (!AppHintRewardAd.ShopAd.IsLoaded() ) {
            AppHintRewardAd.ShopAd.LoadAd();
        }

        bool isLoaded = AppHintRewardAd.ShopAd.IsLoadedWhenShow();
        if (isLoaded) {
            shopWatchAdItem.ShowButton();
        } else {
            shopWatchAdItem.HideButton();
            AppHintRewardAd.ShopAd.LoadAd();
        }

        shopItems = new List<ShopItem>();
        List<SkuInfo> skus = SkuManager.GetAllSkuInfos();
        foreach (var sku in skus) {
            ShopItem item = GameObject.Instantiate(itemPrefab);
            item.MyTransform.SetParent(scrollRect.content, false);
            item.SetInfo(sku);
            shopItems.Add(item);
        }

        // Runs once before any scroll event so the remove-ad header starts at the right offset.
        CalculateVisibleRowRange();

        scrollRect.onValueChanged.AddListener(OnValueChanged);
        closeButton.onClick.AddListener(OnCloseClicked);
        removeAdButton.onClick.AddListener(OnRemoveAdClicked);

        // Each listener added here has a matching removal in WillClose; a missing removal would
        // leave the bus calling into a closed dialog.
        Reg.EventBus.AddEventListener("currency_amount_changed", OnDiamondsChanged);
        Reg.EventBus.AddEventListener("payment_succeed", OnPaymentSucceed);
        Reg.EventBus.AddEventListener("payment_failed", OnPaymentFailed);

        Reg.EventBus.AddEventListener("shopads_loaded", OnShopAdLoaded);
        Reg.EventBus.AddEventListener("shopads_rewarded", OnShopAdRewarded);
        Reg.EventBus.AddEventListener("fshopads_closed", OnShopAdClosed);

        Reg.PlatformAPI.ReportEvent("shop", "show", string.Empty);
    }

    /// <summary>
    /// Uses RemoveAllListeners on the UI events. This also clears a close listener that
    /// OnShopAdClosed may have added again.
    /// </summary>
    protected override void WillClose() {
        scrollRect.onValueChanged.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();
        removeAdButton.onClick.RemoveAllListeners();

        Reg.EventBus.RemoveEventListener("currency_amount_changed", OnDiamondsChanged);
        Reg.EventBus.RemoveEventListener("payment_succeed", OnPaymentSucceed);
        Reg.EventBus.RemoveEventListener("payment_failed", OnPaymentFailed);

        Reg.EventBus.RemoveEventListener("shopads_loaded", OnShopAdLoaded);
        Reg.EventBus.RemoveEventListener("shopads_rewarded", OnShopAdRewarded);
        Reg.EventBus.RemoveEventListener("fshopads_closed", OnShopAdClosed);

        base.WillClose();
    }

    private void OnValueChanged(Vector2 value) {
        CalculateVisibleRowRange();
    }

    private void CalculateVisibleRowRange() {
        float height = scrollRect.viewport.rect.height;
        float contentY = scrollRect.content.anchoredPosition.y;
        float contentHeight = scrollRect.content.rect.height;

        UpdateListHeaderPosition(height, contentY, contentHeight);
    }

    private void UpdateListHeaderPosition(float viewportHeight, float offset, float contentHeight) {
        // Keeps the header locked to the content's scroll offset, half its own height plus 40
        // above it. Example: content y 100 and group height 400 give 100 - 200 - 40 = -140.
        float moveOffset = offset - removeAdGroup.rect.height / 2 - 40;

        removeAdGroup.anchoredPosition = new Vector2(0, moveOffset);
    }

    private void OnCloseClicked() {
        SoundHelper.Button();
        Close();
    }

    /// <summary>
    /// With the header visible, the list's top padding is 480 so the first tile starts below it;
    /// without it the padding drops to 40. This runs again after a successful "no_ads" purchase.
    /// </summary>
    private void CheckShowNoAds() {
        if (!Reg.PlatformAPI.IsAdFreeUser()) {
            removeAdGroup.gameObject.SetActive(true);
            verticalLayoutGroup.padding.top = 480;
        } else {
            removeAdGroup.gameObject.SetActive(false);
            verticalLayoutGroup.padding.top = 40;
        }
    }

    private void OnRemoveAdClicked() {
        SoundHelper.Button();
        PaymentController.Instance.GotoPayment(new SkuInfo { Sku = "no_ads", Type = SkuType.RemoveAds });
    }

    private void OnDiamondsChanged(Core.Event.AppEvent evt) {
        AddDiamondAnim(evt);
    }

    /// <summary>
    /// Only the "no_ads" SKU changes this dialog; the comparison ignores case.
    /// </summary>
    private void OnPaymentSucceed(Core.Event.AppEvent evt) {
        string sku = evt.GetValue<string>();
        if ( StringUtil.IsEqualToIgnoreCase(sku, "no_ads") ) {
            CheckShowNoAds();
        }
    }

    private void OnPaymentFailed(Core.Event.AppEvent evt) {
    }

    /// <summary>
    /// isAdReward is set by the rewarded event and read on close. isClickedReward is false while an
    /// ad video is in progress, which blocks escape-closing.
    /// </summary>
    private bool isAdReward;
    private bool isClickedReward = true;
    private void OnShopAdClicked() {
        SoundHelper.Button();

        isAdReward = false;
        // The close-button listener is removed and the watch button disabled until OnShopAdClosed
        // restores them, so the dialog can't be dismissed or the ad restarted mid-video.
        if (AppHintRewardAd.ShopAd.IsLoadedWhenShow()) {
            closeButton.onClick.RemoveAllListeners();
            isClickedReward = false;
            shopWatchAdItem.HideButton();
            VideoController.Instance.TryLookVideo("shopad");
            Reg.PlatformAPI.ReportEvent("shop", "watch_ad", "1");
            UserBehaviorUtil.TrackUserBehavior("shop", "watch_ad", string.Empty);
        } else {
            Reg.PlatformAPI.ReportEvent("shop", "watch_ad", "0");
        }
    }

    /// <summary>
    /// Escape closes the dialog only when no shop ad video is in progress.
    /// </summary>
    public override void OnEscapeClose() {
        if (isClickedReward) {
            base.OnEscapeClose();
        }
    }

    private void OnShopAdLoaded(Core.Event.AppEvent evt) {
        shopWatchAdItem.ShowButton();
    }

    private void OnShopAdRewarded(Core.Event.AppEvent evt) {
        isAdReward = true;
    }

    /// <summary>
    /// Rewarded and closed are separate events; 60 is granted only if the rewarded event came
    /// first. The flag is then cleared so a later close can't grant it again.
    /// </summary>
    private void OnShopAdClosed(Core.Event.AppEvent evt) {
        if (isAdReward) {
            CurrencyManager.Add(60, true);
            isAdReward = false;
        }
        closeButton.onClick.AddListener(OnCloseClicked);
        isClickedReward = true;
    }

    private void AddDiamondAnim(Core.Event.AppEvent evt) {
        // Without the prefab or the animation parent there is nothing to animate, so the dialog
        // closes at once instead.
        if (null == flyDiamondsImage || null == target) {
            CloseImmediate();
            return;
        }

        Vector3 targetPos = CurrencyCanvas.GetCoinPosition();

        Sequence animSeq = DOTween.Sequence();
        animSeq.AppendInterval(0.01f);

        // The number of flying diamonds comes from the changed amount carried by the event.
        int diamondCount = UserStrategy.CalculateAnimDiamond(evt.GetValue<int>());

        float appearDuration = 0.07f;
        float fadeDuration = 0.05f;

        for (int index = 1; index <= diamondCount; ++index) {
            Image diamondAnimObj = GameObject.Instantiate(flyDiamondsImage);
            diamondAnimObj.transform.SetParent(target.transform);
            diamondAnimObj.transform.localScale = Vector3.zero;
            // Each copy gets a random tilt of ±30° and a random offset of up to 0.5 world units,
            // so the copies don't stack.
            diamondAnimObj.transform.localEulerAngles = new Vector3(0.0f, 0.0f, Random.Range(-30f, 30f));
            diamondAnimObj.transform.position += (Vector3)Random.insideUnitCircle * 0.5f;
            diamondAnimObj.SetAlpha(0f);
            diamondAnimObj.gameObject.SetActive(true);


            Sequence subAnimSeq = DOTween.Sequence();
            subAnimSeq.Append(diamondAnimObj.transform.DOScale(1.2f, fadeDuration + 0.05f).SetEase(Ease.OutBack));
            subAnimSeq.Join(diamondAnimObj.DOFade(1, fadeDuration));
            // Hold time before the flight shrinks as index grows, so the last diamond to appear is
            // the first to fly. Example with 3 diamonds: holds are 0.39s, 0.22s and 0.05s. With
            // starts at 0.07, 0.14 and 0.21s plus a 0.1s pop, they leave at 0.56, 0.46 and 0.36s.
            subAnimSeq.AppendInterval(fadeDuration * diamondCount + appearDuration * (diamondCount - index) + (diamondCount - 1 - index) * 0.1f);
            subAnimSeq.Append(diamondAnimObj.transform.DOMove(targetPos, 0.4f).SetEase(Ease.InBounce));
            subAnimSeq.Join(diamondAnimObj.transform.DOScale(Vector3.one, 0.4f));

            // The copy destroys itself when its flight ends; the null check covers a copy already
            // destroyed with its parent.
            subAnimSeq.OnComplete(() => {
                if (null != diamondAnimObj) {
                    Destroy(diamondAnimObj.gameObject);
                }
            });

            // Each diamond's sequence starts index × 0.07s later, so they pop in one after
            // another.
            animSeq.Join(subAnimSeq.SetDelay(index * appearDuration));
        }

        // The collect sound plays at 0.8s and only for a gain, not a spend.
        animSeq.InsertCallback(0.8f, ()=> {
            if (evt.GetValue<int>() > 0) {
                SoundHelper.Collect();
            }
        });

        // Runs on unscaled time, so a paused or slowed time scale doesn't stall the animation.
        animSeq.SetUpdate(true);
    }
}
