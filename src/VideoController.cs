/*
 * Connects five rewarded-video ad instances to the event bus and lets callers show them by a
 * source name. Setup gives each instance callbacks that dispatch its own loaded, rewarded, closed
 * and clicked event names, such as "freecoins_loaded", which FreeCoinRewardUtil listens for; the
 * events flow only after Setup has run. GetVideoInstance maps a source constant to its instance.
 * IsLoaded and TryLookVideo both go through it, so an unknown source counts as not loaded.
 */
using Core.Event;

public class VideoController
{
    public const string FreeCoins = "free_coins";
    public const string LevelClear = "level_clear";
    public const string ChapterClear = "chapter_clear";
    public const string ShopAds = "shopad";
    public const string LuckySpin = "lucky_spin";
    

    /// <summary>
    /// The instance.
    /// </summary>
    public static VideoController Instance { get; private set; }

    static VideoController()
    {
        // Creates the single shared instance the first time the class is used.
        Instance = new VideoController();
    }

    private static void Init(AppHintRewardAd obj, string videoLoaded, string videoRewarded, string videoClosed, string videoClicked)
    {
        // Replaces any callbacks the instance already had with ones that dispatch the given event
        // names.
        obj.OnVideoLoaded = () => { Reg.EventBus.DispatchEvent(videoLoaded); };
        obj.OnVideoRewarded = () => { Reg.EventBus.DispatchEvent(videoRewarded); };
        obj.OnVideoClosed = () => { Reg.EventBus.DispatchEvent(videoClosed); };
        obj.OnVideoClicked = () => { Reg.EventBus.DispatchEvent(videoClicked); };
    }

    private static void Destroy(AppHintRewardAd obj)
    {
        // Clears all four callbacks, so the instance stops dispatching events.
        obj.OnVideoLoaded = null;
        obj.OnVideoRewarded = null;
        obj.OnVideoClosed = null;
        obj.OnVideoClicked = null;
    }

    private static AppHintRewardAd GetVideoInstance(string source)
    {
        switch (source)
        {
            case FreeCoins:
                return AppHintRewardAd.FreeHint;
            case LevelClear:
                return AppHintRewardAd.LevelClear;
            case ChapterClear:
                return AppHintRewardAd.ChapterClear;
            case LuckySpin:
                return AppHintRewardAd.LuckySpin;
            case ShopAds:
                return AppHintRewardAd.ShopAd;
            default:
                // Unknown sources give null, which IsLoaded turns into false.
                return null;
        }
    }

    public void Setup()
    {
        Init(AppHintRewardAd.FreeHint, "freecoins_loaded","freecoins_rewarded","freecoins_closed", "freecoins_clicked");
        Init(AppHintRewardAd.LevelClear, "levelclear_loaded","levelclear_rewarded","levelclear_closed", "levelclear_clicked");
        Init(AppHintRewardAd.ChapterClear, "chapterclear_loaded","chapterclear_rewarded","chapterclear_closed", "chapterclear_clicked");
        Init(AppHintRewardAd.ShopAd, "shopads_loaded","shopads_rewarded","fshopads_closed", "shopads_clicked");
        Init(AppHintRewardAd.LuckySpin, "luckyspin_loaded", "luckyspin_rewarded", "luckyspin_closed", "luckyspin_clicked");
    }

    public bool TryLookVideo(string source)
    {
        bool result = false;

        // The ad is shown only when IsLoaded reports it ready. The return value says whether
        // ShowAd was called, not whether a reward was granted.
        if (IsLoaded(source))
        {
            result = true;

            GetVideoInstance(source).ShowAd();
        }

        return result;
    }

    public bool IsLoaded(string source)
    {
        bool result = false;

        AppHintRewardAd ad = GetVideoInstance(source);
        if (ad != null)
        {
            // Readiness comes from IsLoadedWhenShow on the matched instance.
            result = ad.IsLoadedWhenShow();
        }

        return result;
    }

    void OnDestroy()
    {
        Destroy(AppHintRewardAd.FreeHint);
        Destroy(AppHintRewardAd.LevelClear);
        Destroy(AppHintRewardAd.ChapterClear);
        Destroy(AppHintRewardAd.LuckySpin);
        Destroy(AppHintRewardAd.ShopAd);
    }
    
}
