/*
 * Bridges game code to a native Android ad plugin through static Java calls keyed by an integer
 * view id. It also routes the plugin's event messages back to per-id C# callbacks. Awake builds
 * five callback dictionaries, opens the Java class only on Android, and then lets AppHintRewardAd
 * fill the dictionaries. Each On* handler parses the id string and invokes whatever callback is
 * stored for that id. Off Android every command does nothing and every query returns false.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AndroidAdBridge : MonoBehaviour
{
    /// <summary>
    /// Stays null off Android, and every command and query checks it, so calls made in the editor
    /// do nothing.
    /// </summary>
    private AndroidJavaClass adBridgeClass;

    public static AndroidAdBridge Instance { get; private set; } // 单例

    // 存储回调函数的字典
    private Dictionary<int, Action> adLoadedActions;
    private Dictionary<int, Action> adRewardedActions;
    private Dictionary<int, Action> adClickedActions;
    private Dictionary<int, Action> adClosedActions;
    private Dictionary<int, Action> adFailureActions;

    /// <summary>
    /// Order matters here: the dictionaries must exist before RegisterAllAdCallbacks writes into
    /// them, or registration would throw a NullReferenceException.
    /// </summary>
    void Awake()
    {
        // Assigned on every Awake, so a second bridge replaces the first one as Instance.
        Instance = this;

        // 初始化回调字典
        adLoadedActions = new Dictionary<int, Action>();
        adRewardedActions = new Dictionary<int, Action>();
        adClickedActions = new Dictionary<int, Action>();
        adClosedActions = new Dictionary<int, Action>();
        adFailureActions = new Dictionary<int, Action>();

        // 检查是否在 Android 平台
        if (Application.platform == RuntimePlatform.Android)
        {
            // 初始化 AndroidJavaClass
            adBridgeClass = new AndroidJavaClass("com.game.puzzle.escape.island.story.adbridge.UnityAdBridge");
        }

        VideoController.Instance.Setup();
        AppHintRewardAd.RegisterAllAdCallbacks(this);
    }

    public void LoadAd(int viewId)
    {
        if (adBridgeClass != null)
        {
            adBridgeClass.CallStatic("loadAd", viewId);
        }
    }

    public void ShowAd(int viewId)
    {
        if (adBridgeClass != null)
        {
            adBridgeClass.CallStatic("showAd", viewId);
        }
    }

    public bool IsAdLoaded(int viewId)
    {
        if (adBridgeClass != null)
        {
            return adBridgeClass.CallStatic<bool>("isAdLoaded", viewId);
        }
        else
        {
            return false;
        }
    }

    public bool IsAdLoadedWhenShow(int viewId)
    {
        if (adBridgeClass != null)
        {
            return adBridgeClass.CallStatic<bool>("isAdLoadedWhenShow", viewId);
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Read by the close callback in AppHintRewardAd to decide whether to request the next ad for
    /// the same id as soon as one is closed.
    /// </summary>
    public bool IsLoadAdOnVideoClose(int viewId)
    {
        if (adBridgeClass != null)
        {
            return adBridgeClass.CallStatic<bool>("isLoadAdOnVideoClose", viewId);
        }
        else
        {
            return false;
        }
    }

    public void OnReUpdate()
    {
        Reg.PlatformAPI.GetConfigString(true);
    }

    // 处理广告加载成功事件
    public void OnAdLoaded(string viewIdString)
    {
        // The id arrives as a decimal string, and int.Parse throws on anything else; an id with no
        // registered callback is ignored.
        var viewId = int.Parse(viewIdString);
        if (adLoadedActions.ContainsKey(viewId))
        {
            // A key registered with a null callback is skipped by the null-conditional invoke.
            adLoadedActions[viewId]?.Invoke();
        }
    }

    // 处理广告奖励事件
    public void OnAdRewarded(string viewIdString)
    {
        var viewId = int.Parse(viewIdString);
        if (adRewardedActions.ContainsKey(viewId))
        {
            adRewardedActions[viewId]?.Invoke();
        }
    }

    // 处理广告点击事件
    public void OnAdClicked(string viewIdString)
    {
        var viewId = int.Parse(viewIdString);
        if (adClickedActions.ContainsKey(viewId))
        {
            adClickedActions[viewId]?.Invoke();
        }
    }

    // 处理广告关闭事件
    public void OnAdClosed(string viewIdString)
    {
        var viewId = int.Parse(viewIdString);
        if (adClosedActions.ContainsKey(viewId))
        {
            adClosedActions[viewId]?.Invoke();
        }
    }

    // 处理广告加载失败事件
    public void OnAdFailure(string viewIdString)
    {
        var viewId = int.Parse(viewIdString);
        if (adFailureActions.ContainsKey(viewId))
        {
            adFailureActions[viewId]?.Invoke();
        }
    }

    /// <summary>
    /// Background sound is stopped here and restarted by OnVideoClosed, so the two bracket video
    /// playback.
    /// </summary>
    public void OnVideoShown()
    {
        SoundHelper.StopBackground();
    }

    public void OnVideoClosed()
    {
        SoundHelper.StartBackground();
    }

    // 注册广告加载成功的回调函数
    public void RegisterAdLoaded(int viewId, Action callback)
    {
        // Indexer assignment keeps one callback per id per event, so registering the same id again
        // replaces the earlier callback rather than adding to it.
        adLoadedActions[viewId] = callback;
    }

    // 注册广告奖励的回调函数
    public void RegisterAdRewarded(int viewId, Action callback)
    {
        adRewardedActions[viewId] = callback;
    }

    // 注册广告点击的回调函数
    public void RegisterAdClicked(int viewId, Action callback)
    {
        adClickedActions[viewId] = callback;
    }

    // 注册广告关闭的回调函数
    public void RegisterAdClosed(int viewId, Action callback)
    {
        adClosedActions[viewId] = callback;
    }

    // 注册广告加载失败的回调函数
    public void RegisterAdFailure(int viewId, Action callback)
    {
        adFailureActions[viewId] = callback;
    }
}
