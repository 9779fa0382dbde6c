/*
 * Holds one reward-ad handle per game placement, each bound to a view id, with settable Action
 * properties that game code fills in. RegisterAllAdCallbacks is called from the bridge's Awake and
 * registers one lambda per event and id; these forward bridge events to the properties. Because of
 * this, handlers can be assigned or swapped at any time afterwards. Load, query and show calls all
 * go through AndroidAdBridge.Instance.
 */
using System;
using UnityEngine;

public class AppHintRewardAd
{
    static AppHintRewardAd()
    {
        LevelClear = new AppHintRewardAd(AdViewIDConstants.LevelClear);
        FreeHint = new AppHintRewardAd(AdViewIDConstants.FreeHint);
        ChapterClear = new AppHintRewardAd(AdViewIDConstants.ChapterClear);
        ShopAd = new AppHintRewardAd(AdViewIDConstants.ShopAd);
        LuckySpin = new AppHintRewardAd(AdViewIDConstants.LuckySpin);
    }
    
    private AppHintRewardAd(int viewId)
    {
        ViewId = viewId;
    }
    
    public static AppHintRewardAd LevelClear { get; private set; }
    public static AppHintRewardAd FreeHint { get; private set; }
    public static AppHintRewardAd ChapterClear { get; private set; }
    public static AppHintRewardAd ShopAd { get; private set; }
    public static AppHintRewardAd LuckySpin { get; private set; }

    public Action OnVideoLoaded { get; set; }
    public Action OnVideoRewarded { get; set; }
    public Action OnVideoClosed { get; set; }
    public Action OnVideoClicked { get; set; }
    public Action OnVideoFailure { get; set; }
    public int ViewId { get; set; } 
    
    public static void RegisterAllAdCallbacks(AndroidAdBridge adBridge)
    {
        // If two handles share a view id, the one registered later in this array owns the bridge's
        // entries for that id.
        var rewardAds = new AppHintRewardAd[]{LevelClear,  FreeHint, ChapterClear, LuckySpin, ShopAd};
        foreach (var rewardAd in rewardAds)
        {
            rewardAd.RegisterCallbacks(adBridge);
        }
    }

    private void RegisterCallbacks(AndroidAdBridge adBridge)
    {
        // 广告加载成功的回调
        adBridge.RegisterAdLoaded(ViewId, () =>
        {
            OnVideoLoaded?.Invoke();
        });

        // 广告奖励的回调
        adBridge.RegisterAdRewarded(ViewId, () =>
        {
            OnVideoRewarded?.Invoke();
        });

        // 广告点击的回调
        adBridge.RegisterAdClicked(ViewId, () =>
        {
            OnVideoClicked?.Invoke();
        });

        // 广告加载失败的回调
        adBridge.RegisterAdFailure(ViewId, () =>
        {
            OnVideoFailure?.Invoke();
        });

        // 广告关闭的回调
        adBridge.RegisterAdClosed(ViewId, () =>
        {
            // After the game's close handler runs, the native side is asked whether to preload the
            // next ad for this id.
            OnVideoClosed?.Invoke();
            if (AndroidAdBridge.Instance.IsLoadAdOnVideoClose(ViewId))
            {
                adBridge.LoadAd(ViewId);
            }
        });
    }
    public void LoadAd()
    {
        AndroidAdBridge.Instance.LoadAd(ViewId);
    }
    
    public bool IsLoaded()
    {
        return AndroidAdBridge.Instance.IsAdLoaded(ViewId);
    }
    
    public bool IsLoadedWhenShow()
    {
        return AndroidAdBridge.Instance.IsAdLoadedWhenShow(ViewId);
    }
    
    public void ShowAd()
    {
        AndroidAdBridge.Instance.ShowAd(ViewId);
    }
}
