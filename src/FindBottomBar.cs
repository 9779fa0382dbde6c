/*
 * Drives the bar under the pictures. It builds one slot per difference, marks the slots in order
 * as differences are found, and keeps a found/total label current. It also wires the hint and
 * free-coins buttons and listens on the event bus for the free-coins ad being loaded, rewarded and
 * closed. Init adds these listeners and Dispose removes them, so the two calls must be paired. The
 * follow-up dialog shows only if the rewarded event arrives before the closed event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Core.Event;

public class FindBottomBar : MonoBehaviour
{
    [SerializeField]
	private Canvas canvas;
    [SerializeField]
    private HorizontalLayoutGroup list;
    [SerializeField]
    private GameObject listItemPrefab;
    [SerializeField]
    private Text foundCount;
	[SerializeField]
	public FindHintButton HintButton;
	[SerializeField]
	private FreeCoinsButton freeCoinsButton;


    int differencesCount;

    int bingoCount;

    BottomListItem[] _bottomItems;
    bool isFreeCoinRewarded;
    bool isHintOnGoing;


    public void Init()
    {
		freeCoinsButton.MyButton.onClick.AddListener(OnFreeCoinsClicked);
        HintButton.myButton.onClick.AddListener(OnHintClicked);
		Reg.EventBus.AddEventListener("freecoins_loaded", OnFreeCoinsLoaded);
		Reg.EventBus.AddEventListener("freecoins_rewarded", OnFreeCoinsRewarded);
        Reg.EventBus.AddEventListener("freecoins_closed", OnFreeCoinsClosed);
    }

    public void Dispose()
    {
        freeCoinsButton.MyButton.onClick.RemoveAllListeners();
        HintButton.myButton.onClick.RemoveAllListeners();
		Reg.EventBus.RemoveEventListener("freecoins_loaded", OnFreeCoinsLoaded);
		Reg.EventBus.RemoveEventListener("freecoins_rewarded", OnFreeCoinsRewarded);
        Reg.EventBus.RemoveEventListener("freecoins_closed", OnFreeCoinsClosed);
    }

    /// <summary>
    /// Call once per level; every call replaces the slots under the list.
    /// </summary>
    public void SetDifferencesCount(int count)
    {
        differencesCount = count;
        bingoCount = 0;
        UpdateFoundCount();
        GenDiffListItems();
    }

    void GenDiffListItems()
    {
        // Slots from the previous level are destroyed before new ones are made, so the row holds
        // only the current level's items.
        if (_bottomItems != null)
        {
            foreach (var old in _bottomItems)
            {
                Destroy(old.gameObject);
            }
        }
        _bottomItems = new BottomListItem[differencesCount];
        for (int i = 0; i < differencesCount; i++)
        {
            GameObject item = Instantiate(listItemPrefab, list.transform);
            var listItem = item.GetComponent<BottomListItem>();
            _bottomItems[i] = listItem;
        }
    }

    public BottomListItem Bingo(Sprite clueSprite)
    {
        // Slots fill left to right in found order. With 5 differences, the third call marks index
        // 2 and shows (3/5). Calls past the count return null and change nothing.
        if (bingoCount < differencesCount)
        {
            bingoCount++;

            var item = _bottomItems[bingoCount - 1];
            item.Bingo(clueSprite);
            UpdateFoundCount();

            return item;
        }
        return null;
    }

    void UpdateFoundCount()
    {
        foundCount.text = string.Format("({0}/{1})", bingoCount, differencesCount);
    }

    void OnFreeCoinsClicked()
    {
        SoundHelper.Button();

        // The stored flag defaults to true, so the reminder dialog shows until it is cleared. Only
        // after that does a tap go straight to the ad, or show a toast if no ad is loaded.
        if (CPlayerPrefs.GetBool("is_free_coin_remind_show", true))
        {
            DialogManager.ShowDialog(DialogType.FreeCoinsDialog, new DialogContext("find"), DialogShowOption.STACK);
            isFreeCoinRewarded = false;
        }
        else if(AppHintRewardAd.FreeHint.IsLoadedWhenShow())
        {
            MonoSingleton<FreeCoinRewardUtil>.Instance.AdjustCounterOnWatching();
            isFreeCoinRewarded = false;
            VideoController.Instance.TryLookVideo("free_coins");
			Reg.PlatformAPI.ReportEvent("find_page", "click_free_coins", "success");
			UserBehaviorUtil.TrackUserBehavior ("find", "free_hint", true);
        }else
		{
			Reg.PlatformAPI.ShowToast("Ads Not Ready!");
			Reg.PlatformAPI.ReportEvent("find_page", "click_free_coins", "ads_not_ready");
		}
			
        // Every branch disables the button, and only the loaded event turns it back on.
        freeCoinsButton.SetInteractable(false);
    }

    void OnHintClicked()
    {
        Reg.EventBus.DispatchEvent("click_hint");
    }

    void OnFreeCoinsLoaded(AppEvent evt)
    {
        if (AppHintRewardAd.FreeHint.IsLoadedWhenShow())
        {
            freeCoinsButton.SetInteractable(true);
            Reg.PlatformAPI.ReportEvent("find_page", "freehint", "show");
        }
        else
        {
            freeCoinsButton.SetInteractable(false);
        }
    }

    void OnFreeCoinsRewarded(AppEvent evt)
    {
        isFreeCoinRewarded = true;
    }

    void OnFreeCoinsClosed(AppEvent evt)
    {
        // The flag is cleared on click and on close, so a reward from one viewing cannot trigger
        // the dialog after a later one.
        if (isFreeCoinRewarded)
        {
            isFreeCoinRewarded = false;
            DialogManager.ShowDialog(DialogType.FreeCoinsClamDialog, new DialogContext("game"), DialogShowOption.STACK);
			isFreeCoinRewarded = false;
        }
    }
}
