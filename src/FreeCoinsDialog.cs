/*
 * Offers coins for watching a rewarded video and has a toggle tied to the stored
 * "is_free_coin_remind_show" flag. Opening the dialog resets that flag to false. Each toggle
 * change then inverts the stored value instead of writing the toggle's state, so the flag is true
 * after an odd number of changes. The watch button reports whether the ad was ready or not, and
 * closes the dialog either way.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FreeCoinsDialog : DialogBase 
{
    [SerializeField]
    private Button affirmButton;

    [SerializeField]
    private Toggle toggle;

    [SerializeField]
    private Button closeButton;

    [SerializeField]
    private Image lightImage;

    public override DialogType DialogType
    {
        get
        {
            return DialogType.FreeCoinsDialog;
        }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);

        CPlayerPrefs.SetBool("is_free_coin_remind_show",false);

        closeButton.onClick.AddListener(OnCloseButtonClicked);
        affirmButton.onClick.AddListener(OnWatchADButtonClicked);
        // The new toggle value is ignored; OnToggleClicked flips whatever is stored.
        toggle.onValueChanged.AddListener((bool value) =>
        {
           OnToggleClicked();
        });
    }

    protected override void WillClose()
    {
        base.WillClose();
        closeButton.onClick.RemoveAllListeners();
        affirmButton.onClick.RemoveAllListeners();
        toggle.onValueChanged.RemoveAllListeners();
    }

    private void OnWatchADButtonClicked()
    {
        // The counter is adjusted and the video started only when the free-hint ad is already
        // loaded.
        if (AppHintRewardAd.FreeHint.IsLoadedWhenShow()) 
        {
            //看广告的时候计数
            FreeCoinRewardUtil.Instance.AdjustCounterOnWatching();
            //播放视频
            VideoController.Instance.TryLookVideo("free_coins");
            Reg.PlatformAPI.ReportEvent("free_coin_page", "click_watch", "success");
        }
        else
        {
            // When no ad is loaded, no reward path runs; the player gets a toast and the event is
            // reported as "ads_not_ready".
            Reg.PlatformAPI.ShowToast("Ads Not Ready!");
            Reg.PlatformAPI.ReportEvent("free_coin_page", "click_watch", "ads_not_ready");
        }
        // Runs on both branches, so the dialog never stays open after the button is tapped.
        Close();
    }


    protected override void DoOpenAction()
    {
        base.DoOpenAction();
        LightImageAnim();
    }

    public void OnToggleClicked()
    {
        bool isRemind = CPlayerPrefs.GetBool("is_free_coin_remind_show", false);
        CPlayerPrefs.SetBool("is_free_coin_remind_show",!isRemind);
    }

    private void OnCloseButtonClicked()
    {
        Close();
    }


    private void LightImageAnim() 
    {
        tweener = DOTween.Sequence();
        tweener.Append(lightImage.transform.DORotate(new Vector3(0, 0, 180), 3.8f, RotateMode.Fast).SetEase(Ease.Linear));
        tweener.SetLoops(-1);
    }
    
}
