/*
 * Runs a prize wheel on a 3×3 grid: the centre is an empty slot, and the highlight steps round the
 * eight outer slots until it stops on a weighted random target. Initialize builds the slots, plays
 * a pop-in, and starts a free first spin. Update drives the stepping on real time, and
 * OnSpinStopped then GetReward grant the prize. AfterGetReward offers one more spin that needs a
 * completed rewarded video. Won slots have their chance set to 0, so a later spin can't land on
 * them by the roll. After the second spin the dialog closes, or shows an OK button for coin
 * prizes.
 */
using System;
using System.Collections.Generic;
using Core.Event;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SpinRewardDialogContext : DialogContext {
    public SpinRewardDialogContext(string from = null) : base(from) {
    }
}

public class SpinRewardDialog : DialogBase<SpinRewardDialogContext> {
    [SerializeField]
    protected RectTransform dialogContainer;

    [SerializeField]
    private Button spinButton;

    [SerializeField]
    private Button spinOK;

    [SerializeField]
    private Image loadingImage;

    [SerializeField]
    private Image videoIconImage;

    [SerializeField]
    private Transform contentTransform;

    [SerializeField]
    private SpinRewardItem itemPrefab;

    /// <summary>
    /// Starting wait between highlight steps, in seconds; it grows as the spin slows down.
    /// </summary>
    private static float DURATION = 0.08f;
    private static int CenterIndex = 4;

    private List<SpinRewardItemValue> itemValues;
    private List<SpinRewardItem> items;
    private float lastTime;
    private int selectedItemIndex;
    private int selectedSortItemIndex;
    private int spinTargetIndex;
    private float switchDuration;
    private int switchCount;
    private bool isSpinning;
    private int spinTimes;
    private bool isRewarded;
    private bool isFreeSpinGot;

    private List<int> indexSortList;

    public SpinRewardDialog() {
        selectedItemIndex = -1;
        selectedSortItemIndex = -1;
        switchDuration = DURATION;
        // Visits 0,1,2,5,8,7,6,3, which in a row-major 3×3 grid is the outer ring in order,
        // skipping the centre slot 4.
        indexSortList = new List<int>() {0, 1, 2, 5, 8, 7, 6, 3};

        // Positions in the 8-slot array before the centre is inserted. After Insert at 4, coins
        // end up at 1,3,5,7 (edges) and other prizes at 0,2,6,8 (corners).
        coinsIndex = new List<int>() {1, 3, 4, 6};
        itemsIndex = new List<int>() {0, 2, 5, 7};
    }

    private DialogType _dialogType;

    public override DialogType DialogType {
        get {
            return DialogType.SpinRewardDialog;
        }
    }

    private List<int> coinsIndex;
    private List<int> itemsIndex;

    public override void Initialize(DialogContext context) {
        base.Initialize(context);

        GenerateItemValues();
        GenerateItems();

        // Vector3.forward is (0,0,1), so the panel grows in x and y from zero to full size.
        dialogContainer.localScale = Vector3.forward;
        Sequence sequence = DOTween.Sequence();
        sequence.Append(dialogContainer.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack));
        sequence.SetUpdate(true);

        lastTime = Time.realtimeSinceStartup;
        // The first spin starts on open without any button press or video.
        Spin();

        Reg.EventBus.AddEventListener("levelclear_loaded", OnVideoLoaded);
        Reg.EventBus.AddEventListener("levelclear_rewarded", OnVideoReward);
        Reg.EventBus.AddEventListener("levelclear_closed", OnVideoClosed);

        if (!AppHintRewardAd.LevelClear.IsLoaded() ) {
            AppHintRewardAd.LevelClear.LoadAd();
        }
    }

    protected override void WillClose() {
        Reg.EventBus.RemoveEventListener("levelclear_loaded", OnVideoLoaded);
        Reg.EventBus.RemoveEventListener("levelclear_rewarded", OnVideoReward);
        Reg.EventBus.RemoveEventListener("levelclear_closed", OnVideoClosed);

        base.WillClose();
    }

    private void Update() {
        // lastTime is refreshed while idle, so the first step of the next spin waits a full
        // switchDuration.
        if (!isSpinning) {
            lastTime = Time.realtimeSinceStartup;
            return;
        }

        float now = Time.realtimeSinceStartup;
        // Real time is used, so the wheel keeps stepping even when the time scale is changed.
        if (now - lastTime >= switchDuration) {
            SelectItem(selectedSortItemIndex + 1);
            lastTime = now;

            // The first 26 steps each wait 0.08s; after that, every further wait is 0.025s longer
            // than the one before.
            if (switchCount > 24) {
                switchDuration += 0.025f;
            }

            // At least 36 steps (four and a half laps) run before the wheel may stop on the
            // target.
            if (switchCount > 34 && selectedItemIndex == spinTargetIndex) {
                isSpinning = false;
                OnSpinStopped();
            }

            ++switchCount;
        }
    }

    private void GenerateItemValues() {
        int id1 = GiftManager.Instance.GetRandomBoostObjct1();
        int id2 = GiftManager.Instance.GetRandomBoostObjct2();
        // Weights total 496. The Random slot has weight 0, so the roll never lands on it.
        itemValues = new List<SpinRewardItemValue>() {
            new SpinRewardItemValue(){ itemType = SpinRewardItemType.EscapeObject, itemValue = id1, chance = 8},
            new SpinRewardItemValue(){ itemType = SpinRewardItemType.EscapeObject, itemValue = id2, chance = 400},
            new SpinRewardItemValue(){ itemType = SpinRewardItemType.Hint, itemValue = 1, chance = 8},
            new SpinRewardItemValue(){ itemType = SpinRewardItemType.CoinPack, itemValue = 100, chance = 10},
            new SpinRewardItemValue(){ itemType = SpinRewardItemType.CoinPack, itemValue = 30, chance = 15},
            new SpinRewardItemValue(){ itemType = SpinRewardItemType.CoinPack, itemValue = 50, chance = 35},
            new SpinRewardItemValue(){ itemType = SpinRewardItemType.CoinPack, itemValue = 70, chance = 20},
            new SpinRewardItemValue(){ itemType = SpinRewardItemType.Random, itemValue = 1, chance = 0}, };

        // Shuffling sets which coin pack and which other prize takes each edge or corner slot.
        // There are four coin packs and four other entries, matching the four positions in each
        // index list.
        itemValues.Shuffle();

        coinsIndex.Shuffle();
        itemsIndex.Shuffle();
        int coinIndex = 0;
        int itemIndex = 0;

        SpinRewardItemValue[] array = new SpinRewardItemValue[8];
        for (int index = 0; index < itemValues.Count; ++index) {
            if (SpinRewardItemType.CoinPack == itemValues[index].itemType) {
                array[coinsIndex[coinIndex]] = itemValues[index];
                ++coinIndex;
            } else {
                array[itemsIndex[itemIndex]] = itemValues[index];
                ++itemIndex;
            }
        }
        itemValues.Clear();
        itemValues = new List<SpinRewardItemValue>(array);

        SpinRewardItemValue spinRewardItemValue = new SpinRewardItemValue() { itemType = SpinRewardItemType.Empty, itemValue = 0, chance = 0 };
        // The centre slot gets the Empty entry, giving 9 values that line up with the 9 grid
        // items.
        itemValues.Insert(CenterIndex, spinRewardItemValue);
    }

    private void RemoveSmallCoinsChance() {
        for (int index = 0; index < itemValues.Count; ++index) {
            SpinRewardItemValue item = itemValues[index];
            // Called before the paid spin so the 30-coin pack can't be won; the changed copy is
            // written back into the list.
            if (SpinRewardItemType.CoinPack == item.itemType && item.itemValue == 30) {
                item.chance = 0;
                itemValues[index] = item;
            }
        }
    }

    private void GenerateItems() {
        items = new List<SpinRewardItem>();
        for (int index = 0; index < itemValues.Count; ++index) {
            var value = itemValues[index];
            var item = Instantiate(itemPrefab, contentTransform);
            if (value.itemType == SpinRewardItemType.EscapeObject) {
                item.SetItemValue(value);
            } else {
                item.SetItemValue(value);
            }
            items.Add(item);
        }
    }

    private void SelectItem(int index) {
        // The modulo wraps the ring. selectedSortItemIndex starts at -1, so the first step
        // highlights ring slot 0.
        selectedSortItemIndex = index % indexSortList.Count;
        selectedItemIndex = indexSortList[selectedSortItemIndex];
        for (int i = 0; i < items.Count; ++i) {
            // The centre slot is never highlighted.
            if (i == CenterIndex) {
                continue;
            }
            items[i].SetHilightShowing(i == selectedItemIndex);
        }
    }

    private void SpinToItem(int index) {
        switchCount = 0;
        spinTargetIndex = index;
        switchDuration = DURATION;
        isSpinning = true;
    }

    private void OnSpinStopped() {
        items[selectedItemIndex].SetLightSprite();
        // The reward waits 0.5s of real time so the stopped highlight stays visible first.
        Timer.ScheduleRealtime(0.5f, GetReward, this);

        Reg.PlatformAPI.ReportEvent("spinreward", "stop", selectedItemIndex.ToString());
    }

    private void Spin() {
        spinButton.gameObject.SetActive(false);

        int index = 0;

        float totalChance = 0;
        foreach (var itemValue in itemValues) {
            totalChance += itemValue.chance;
        }
        // Weighted pick: each weight is subtracted until the roll falls below one. Example with
        // weights 8 then 400: a roll of 100 passes the first (92 left) and picks the second.
        var chance = UnityEngine.Random.Range(0, totalChance);
        for (int i = 0; i < itemValues.Count; ++i) {
            SpinRewardItemValue itemValue = itemValues[i];
            if (SpinRewardItemType.Empty == itemValue.itemType) {
                continue;
            }
            if (chance < itemValue.chance) {
                index = i;
                break;
            } else {
                chance -= itemValue.chance;
            }
        }

        // Counted per spin; GetReward allows another spin only while this is below 2.
        ++spinTimes;
        SpinToItem(index);
    }

    public void OnSpinClicked() {
        bool isAdLoaded = AppHintRewardAd.LevelClear.IsLoadedWhenShow();
        if (isAdLoaded) {
            // The video spin starts only once the video closes with a reward. Before that, the old
            // highlight is cleared and the 30-coin pack removed.
            items[selectedItemIndex].Reset();
            RemoveSmallCoinsChance();
            isRewarded = false;
            VideoController.Instance.TryLookVideo("level_clear");
        }

        Reg.PlatformAPI.ReportEvent("spinreward", "click_spin_again", isAdLoaded.ToString());
    }

    private void GetReward() {
        SpinRewardItemValue itemValue = itemValues[selectedItemIndex];
        // Zeroing the won slot's chance keeps the weighted roll from landing on it again.
        itemValue.chance = 0f;
        itemValues[selectedItemIndex] = itemValue;

        bool isDelayClose = false;
        bool canSpinAgain = (spinTimes < 2);

        Sequence appearSequence = DOTween.Sequence();
        appearSequence.AppendInterval(1.0f);
        switch (itemValue.itemType) {
        case SpinRewardItemType.CoinPack:
            // Coins fly in with an animation; on the last spin the OK button is shown afterwards
            // instead of closing at once.
            if (!canSpinAgain) {
                isDelayClose = true;
            }
            AddCoinsAnimate.AddCoins(itemValue.itemValue, () => {
                AfterGetReward(canSpinAgain, isDelayClose);
            });
            break;
        case SpinRewardItemType.EscapeObject: {
                BoostObject guiObjectBaseData = GiftManager.Instance.GetboostObjectbyId(itemValue.itemValue);
                CurrencyManager.AddFreeBomb(itemValue.itemValue);
                // The reminder dialog is stacked over this one; AfterGetReward then runs straight
                // away, which closes this dialog after the last spin.
                DialogManager.ShowDialog(DialogType.GiftRemindDialog, new GiftRemindDialogContext() { ItemName = "bomb", ItemCount = itemValue.itemValue }, DialogShowOption.STACK);    
                AfterGetReward(canSpinAgain, isDelayClose);
            }
            break;
        case SpinRewardItemType.Hint: {
                CurrencyManager.AddFreeHint(itemValue.itemValue);
                DialogManager.ShowDialog(DialogType.GiftRemindDialog, new GiftRemindDialogContext(){ ItemName = "hint", ItemCount = itemValue.itemValue }, DialogShowOption.STACK);
                AfterGetReward(canSpinAgain, isDelayClose);
            }
            break;
        default:
            break;
        }

        Reg.EventBus.DispatchEvent("get_reward");
    }

    private void AfterGetReward(bool canSpinAgain, bool isDelayClose) {
        if (canSpinAgain) {
            spinButton.gameObject.SetActive(true);
            bool isAdLoaded = AppHintRewardAd.LevelClear.IsLoadedWhenShow();
            // The button is shown either way but pressable only when a video is ready. If no video
            // is ready, a loading icon shows until OnVideoLoaded enables the button.
            spinButton.interactable = isAdLoaded;
            loadingImage.gameObject.SetActive(!isAdLoaded);
            videoIconImage.gameObject.SetActive(isAdLoaded);

            Reg.PlatformAPI.ReportEvent("spinreward", "show_spin_again", isAdLoaded.ToString());
        } else {
            if (isDelayClose) {
                spinOK.gameObject.SetActive(true);
            } else {
                Close();
            }
        }
    }

    private void OnVideoLoaded(AppEvent evt) {
        // The button is only enabled when it is already showing, so a video that loads during a
        // spin has no effect.
        if (spinButton.gameObject.activeSelf) {
            spinButton.interactable = true;

            loadingImage.gameObject.SetActive(false);
            videoIconImage.gameObject.SetActive(true);

            Reg.PlatformAPI.ReportEvent("spinreward", "show_spin_again", "wait_loaded");
        }
    }

    private void OnVideoReward(AppEvent evt) {
        isRewarded = true;
    }

    private void OnVideoClosed(AppEvent evt) {
        // Spins only when the video granted its reward; closing early does nothing.
        if (isRewarded) {
            isRewarded = false;
            Spin();
        }
    }

    public override bool Closable() {
        // Generic close is refused. The dialog closes from AfterGetReward or by its close button.
        return false;
    }
}
