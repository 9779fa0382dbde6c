/*
 * Static wrappers around AndroidAdBridge.Instance for ads picked by view id. For ad-free users,
 * loads and shows are skipped and both queries return false, without the bridge ever being
 * touched.
 */
using UnityEngine;

public class AppInterstialAd
{
    public static void LoadAd(int viewId)
    {
        if (Reg.PlatformAPI.IsAdFreeUser()) return;
        AndroidAdBridge.Instance.LoadAd(viewId);
    }

    public static void ShowAd(int viewId)
    {
        if (Reg.PlatformAPI.IsAdFreeUser()) return;
        AndroidAdBridge.Instance.ShowAd(viewId);
    }

    public static bool isAdLoaded(int viewId)
    {
        if (Reg.PlatformAPI.IsAdFreeUser()) return false;
        return AndroidAdBridge.Instance.IsAdLoaded(viewId);
    }
    
    public static bool isAdLoadedWhenShow(int viewId)
    {
        if(Reg.PlatformAPI.IsAdFreeUser()) return false;
        return AndroidAdBridge.Instance.IsAdLoadedWhenShow(viewId);
    }
}
