/*
 * Runs the dialog shown after a level is cleared. Initialize reads the context, sets the diamond
 * reward (16 at a chapter end, 4 otherwise), builds the chapter's lock row, lays out the video
 * button for the current gift type and listens to one family of ad events. DoOpenAction plays the
 * entrance tweens and pays the base reward on a first pass. The isCoinAdded flag makes sure
 * WillClose only pays what no animation has already paid. Tapping the video button stops the Next
 * button from showing an interstitial. A rewarded-then-closed ad pays a bonus or opens the spin
 * dialog.
 */
using System;
using Boo.Lang;
using Core.Event;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level clear dialog.
/// </summary>
public class LevelClearDialog : DialogBase<LevelClearDialogContext>
{
	// Ref
	[SerializeField] private GameObject TitleImage;
	[SerializeField] private Image levelImage;
	[SerializeField] private Button nextLevelButton;
	[SerializeField] private Button DiaryButton;
	[SerializeField] private Button levelListButton;
	[SerializeField] private Button addCoinsButton;
	[SerializeField] private Text nextLevelText;
	[SerializeField] private Text rewardText;
	[SerializeField] private Text levelText;

	[SerializeField] private ParticleSystem levelClearParticle;

	[Header("Video ad")]
	[SerializeField] public Button watchVideoBtn;
	[SerializeField] public Image videoImage;
	[SerializeField] public Image watchVideoLoading;
	[SerializeField] public Text coinText;
	[SerializeField] public Image coinImageInVideoBtn;
	[SerializeField] private Text reminderTextInVideoBtn;
	[SerializeField] private Text levelPage;
	[SerializeField] private GameObject luckySpinContainer;
	[SerializeField] private LuckySpinButton luckySpin;
	[SerializeField] private Sprite boxIcon;

	[SerializeField] protected ParticleSystem videoImageParticle;
	[SerializeField] private GameObject middlePart;
	[SerializeField] private GameObject levelUnlock;
	[SerializeField] private LockItem lockItem;

	// Data
	private int willAddDiamonds;
	private int currentLevelOrder;
	private bool isAdRewarded;
	/// <summary>
	/// Set by any tap on the video button, even when no ad is loaded; once set, OnNextButtonClicked
	/// skips the interstitial.
	/// </summary>
	private bool isAdButtonClicked;
	private bool isShowAdBtn;
	private bool isChapterEnd;
	private bool isLoaded;
	private bool isLastLevel;
	/// <summary>
	/// Set at the end of WillClose; AdLoaded and the delayed reward-text shrink check it so they
	/// don't touch a closing dialog.
	/// </summary>
	private bool isDestroy;
	/// <summary>
	/// The default is replaced in SetVideoButtonType during Initialize.
	/// </summary>
	private GiftType mCurGiftType = GiftType.Coin_25;
	private int diamondCount = 1;

	private string levelName;

	/// <summary>
	/// The lock item that the pulse tween at 2 s fades; it stays null when SetPageAndLevel builds
	/// nothing.
	/// </summary>
	private LockItem lastActiveLevel;

	// Tweening
	private Sequence watchVideo;
	private Sequence buttonSeq;
	private Sequence lightTweener;
	/// <summary>
	/// Loops forever once started, so it has to be killed in WillClose.
	/// </summary>
	private Sequence backgroundSequence;

	/// <summary>
	/// Guards against paying twice; AdClosed clears it so the ad bonus can still be paid.
	/// </summary>
	private bool isCoinAdded;

	/// <summary>
	/// Gets the type of the dialog.
	/// </summary>
	/// <value>The type of the dialog.</value>
	public override DialogType DialogType { get { return DialogType.LevelClearDialog; } }

	/// <summary>
	/// Initialize with specified context.
	/// </summary>
	/// <param name="context">General relative information.</param>
	public override void Initialize(DialogContext context)
	{
		base.Initialize(context);
		// The open animation shows the reward text again only on a first pass, so replays show no
		// "+N".
		if (!dialogContext.IsFirstPassed)
		{
			rewardText.gameObject.SetActive(false);
		}
		currentLevelOrder = dialogContext.LevelOrder;
		// isChapterEnd is set only here, so RegEvents and UnRegEvents always pick the same event
		// family.
		isChapterEnd = UserStrategy.IsChapterEnd(currentLevelOrder);
		isLastLevel = dialogContext.IsLastLevel;
		levelName = dialogContext.LevelName;
		levelText.text = string.Format("{0}", currentLevelOrder);
		// The reward
		diamondCount = isChapterEnd ? 16 : 4;// 16:4 diamonds
		willAddDiamonds = diamondCount;
		SetViewStatus();
		SetPageAndLevel();
		RegEvents();
	}

	private void SetPageAndLevel()
	{
		// Levels at or past the start of the last chapter build no lock items, and lastActiveLevel
		// stays null, so the pulse at 2 s has nothing to pulse.
		if (currentLevelOrder >= GameData.GetLastChapter().StartLevelOrder)
		{
			return;
		}
		ChapterInfo curChapter = GameData.GetChapterByLevelOrder(currentLevelOrder);
		int thisPageLevelCount = curChapter.Levels.Count;

		List<LockItem> lockList = new List<LockItem>();
		int level = 0;
		for (int i = 0; i < thisPageLevelCount; i++)
		{
			LockItem levelLockItem = GameObject.Instantiate(lockItem, levelUnlock.transform);
			// Items whose index is below the level's offset in the chapter are unlocked. Example:
			// chapter start 10, current 12, offset 2: items 0 and 1 are unlocked and
			// lastActiveLevel ends on item 1.
			if (currentLevelOrder - curChapter.StartLevelOrder > level)
			{
				levelLockItem.Unlock.SetActive(true);
				lastActiveLevel = levelLockItem;
			}
			else
			{
				levelLockItem.Unlock.SetActive(false);
			}
			lockList.Add(levelLockItem);
			// At the chapter's first level the offset is 0, so the test above unlocks nothing and
			// this case unlocks item 0.
			if (currentLevelOrder == curChapter.StartLevelOrder && level == 0)
			{
				levelLockItem.Unlock.SetActive(true);
				lastActiveLevel = levelLockItem;
			}
			if (currentLevelOrder == curChapter.EndLevelOrder && level == thisPageLevelCount - 1)
			{
				levelLockItem.Unlock.SetActive(true);
				lastActiveLevel = levelLockItem;
			}
			level++;
		}
		levelPage.text = curChapter.Index.ToString();
	}

	private void SetViewStatus()
	{
		rewardText.text = string.Format("+{0}", diamondCount);
		isShowAdBtn = UserStrategy.ShouldShowLevelClearAd(currentLevelOrder);
		// The ad slot is picked by chapter end; the button stays non-interactive with a loading
		// image until the slot is loaded or AdLoaded fires.
		isLoaded = isChapterEnd ? AppHintRewardAd.ChapterClear.IsLoadedWhenShow() : AppHintRewardAd.LevelClear.IsLoadedWhenShow();
		if (isShowAdBtn)
		{
			watchVideoBtn.gameObject.SetActive(true);
			watchVideoBtn.interactable = isLoaded;
			watchVideoLoading.gameObject.SetActive(!isLoaded);
			videoImage.gameObject.SetActive(isLoaded);
			Reg.PlatformAPI.ReportEvent("level_clear", "show_adbtn", isChapterEnd.ToString());
		}
		else
		{
			watchVideoBtn.gameObject.SetActive(false);
		}
		SetVideoButtonType();
		if (isLastLevel) //show replay button
		{
			nextLevelText.text = "ALL LEVELS CLEARED";
			nextLevelButton.gameObject.SetActive(true);
		}
		else
		{
			nextLevelText.text = "NEXT";
		}
		// Below 11 passed levels the diary button is hidden, and Next takes the video button's
		// width while keeping its own height.
		if (GameData.MaxPassedLevel >= 11) {
			DiaryButton.gameObject.SetActive(true);
		} else {
			DiaryButton.gameObject.SetActive(false);
			Vector2 sizeDelta = watchVideoBtn.GetComponent<RectTransform>().sizeDelta;
			Vector2 nextBtnSizeDelta = nextLevelButton.GetComponent<RectTransform>().sizeDelta;
			nextLevelButton.GetComponent<RectTransform>().sizeDelta = new Vector2(sizeDelta.x, nextBtnSizeDelta.y);
		}

		// Listeners are added once per Initialize; RemoveAllButtonHandlers clears them in
		// WillClose.
		nextLevelButton.onClick.AddListener(OnNextButtonClicked);
		watchVideoBtn.onClick.AddListener(OnWatchAdClicked);
		levelListButton.onClick.AddListener(OnLevelListClicked);
		DiaryButton.onClick.AddListener(OnDiaryClicked);
		addCoinsButton.onClick.AddListener(OnAddCoinsClicked);
	}

	private void SetVideoButtonType()
	{
		// A chapter end always uses DoubleCoins; otherwise GiftManager picks the gift.
		mCurGiftType = isChapterEnd ? GiftType.DoubleCoins : GiftManager.Instance.GetWinpageGiftType();
		RectTransform luckyContainerRectTransform = luckySpinContainer.GetComponent<RectTransform>();
		RectTransform coinImgRectTransform = coinImageInVideoBtn.GetComponent<RectTransform>();
		switch (mCurGiftType)
		{
			// Hint_1 and Bomb_1 share the spin layout and label.
			case GiftType.Hint_1:
			case GiftType.Bomb_1:
			case GiftType.SpinReward:
				if (luckySpin)
				{
					luckySpin.SetLoop(true);
				}
				reminderTextInVideoBtn.text = "SPIN";
				coinImageInVideoBtn.gameObject.SetActive(false);
				coinText.gameObject.SetActive(false);
				luckySpinContainer.SetActive(true);
				luckyContainerRectTransform.anchoredPosition = new Vector2(coinImgRectTransform.anchoredPosition.x,40f);
				break;
			case GiftType.SpinReward_Box:
				if (luckySpin)
				{
					luckySpin.SetLoop(true);
				}
				reminderTextInVideoBtn.text = "OPEN";
				luckySpinContainer.SetActive(false);
				coinText.gameObject.SetActive(false);
				coinImageInVideoBtn.sprite = boxIcon;
				coinImgRectTransform.sizeDelta = new Vector2(172,171);
				coinImgRectTransform.anchoredPosition = new Vector2(coinImgRectTransform.anchoredPosition.x,40f);
				break;
			case GiftType.Coin_25:
			case GiftType.DoubleCoins:
				coinImageInVideoBtn.gameObject.SetActive(true);
				coinText.gameObject.SetActive(true);
				luckySpinContainer.SetActive(false);
				RectTransform coinTextRectTransform = coinText.GetComponent<RectTransform>();
				coinTextRectTransform.anchoredPosition = new Vector2(0f,coinTextRectTransform.anchoredPosition.y);
				// At a chapter end this shows twice the base reward, 16 * 2 = 32, which is what
				// AdClosed pays.
				coinText.text = string.Format("+{0}", isChapterEnd ? diamondCount * 2 : UserStrategy.GetLevelClearRewardCount());
				reminderTextInVideoBtn.text = "CLAIM";
				coinImgRectTransform.sizeDelta = new Vector2(130,130);
				coinImgRectTransform.anchoredPosition = new Vector2(coinImgRectTransform.anchoredPosition.x , 65f);
				break;
			// Other gift types keep whatever layout the prefab has.
			default:
				break;
		}
	}

	private void OnGiftGot()
	{
		// Spin gifts open the spin dialog; coin gifts start a video only if their slot is loaded.
		// Any other type does nothing.
		switch (mCurGiftType)
		{
			case GiftType.SpinReward:
			case GiftType.SpinReward_Box:
				DialogManager.ShowDialog(DialogType.SpinRewardDialog, new SpinRewardDialogContext("level_clear"), DialogShowOption.STACK);
				break;
			case GiftType.Coin_25:
				if (AppHintRewardAd.LevelClear.IsLoadedWhenShow())
				{
					VideoController.Instance.TryLookVideo("level_clear");
				}
				break;
			case GiftType.DoubleCoins:
				if (AppHintRewardAd.ChapterClear.IsLoadedWhenShow())
				{
					VideoController.Instance.TryLookVideo("chapter_clear");
				}
				break;
			default:
				break;
		}
	}

	protected override void WillClose()
	{
		// Each sequence is killed and cleared, so a looping tween can't keep running against
		// destroyed objects.
		if (watchVideo != null)
		{
			watchVideo.Kill();
			watchVideo = null;
		}
		if (buttonSeq != null)
		{
			buttonSeq.Kill();
			buttonSeq = null;
		}
		if (lightTweener != null)
		{
			lightTweener.Kill();
			lightTweener = null;
		}
		if (backgroundSequence != null)
		{
			backgroundSequence.Kill();
			backgroundSequence = null;
		}
		if (tweener != null)
		{
			tweener.Kill();
			tweener = null;
		}
		// Pays the base reward if the dialog closes before an add-coins animation has paid
		// anything.
		if (!isCoinAdded)
		{
			CurrencyManager.Add(willAddDiamonds, true);
			isCoinAdded = true;
		}

		RemoveAllButtonHandlers();
		UnRegEvents();
		base.WillClose();
		// Set after base.WillClose so pending callbacks see the dialog as gone.
		isDestroy = true;
	}

	/// <summary>
	/// Called when escape key is pressed.
	/// </summary>
	public override void OnEscapeClose()
	{
		
	}

	/// <summary>
	/// Listens the events.
	/// </summary>
	private void RegEvents()
	{
		// Only one event family is registered; the closed handlers and WillClose may both call
		// UnRegEvents.
		if (isChapterEnd)
		{
			Reg.EventBus.AddEventListener("chapterclear_loaded", OnChapterClearLoaded);
			Reg.EventBus.AddEventListener("chapterclear_rewarded", OnChapterClearRewarded);
			Reg.EventBus.AddEventListener("chapterclear_closed", OnChapterClearClosed);
		}
		else
		{
			Reg.EventBus.AddEventListener("levelclear_loaded", OnLevelClearLoaded);
			Reg.EventBus.AddEventListener("levelclear_rewarded", OnLevelClearRewarded);
			Reg.EventBus.AddEventListener("levelclear_closed", OnLevelClearClosed);
		}
	}

	/// <summary>
	/// Un listen the events.
	/// </summary>
	private void UnRegEvents()
	{
		if (isChapterEnd)
		{
			Reg.EventBus.RemoveEventListener("chapterclear_loaded", OnChapterClearLoaded);
			Reg.EventBus.RemoveEventListener("chapterclear_rewarded", OnChapterClearRewarded);
			Reg.EventBus.RemoveEventListener("chapterclear_closed", OnChapterClearClosed);
		}
		else
		{
			Reg.EventBus.RemoveEventListener("levelclear_loaded", OnLevelClearLoaded);
			Reg.EventBus.RemoveEventListener("levelclear_rewarded", OnLevelClearRewarded);
			Reg.EventBus.RemoveEventListener("levelclear_closed", OnLevelClearClosed);
		}
	}

	private void RemoveAllButtonHandlers()
	{
		nextLevelButton.onClick.RemoveAllListeners();
		watchVideoBtn.onClick.RemoveAllListeners();
		levelListButton.onClick.RemoveAllListeners();
		DiaryButton.onClick.RemoveAllListeners();
	}

	protected override void DoOpenAction()
	{
		base.DoOpenAction();
		SoundHelper.Win();
		CanvasGroup middleGroup = middlePart.GetComponent<CanvasGroup>();
		// Vector3.forward is (0,0,1), so the buttons start with zero x/y scale, invisible until
		// buttonSeq scales them to 1.
		nextLevelButton.transform.localScale = Vector3.forward;
		DiaryButton.transform.localScale = Vector3.forward;
		watchVideoBtn.transform.localScale = Vector3.forward;
		middleGroup.alpha = 0;
		levelImage.transform.localScale = Vector3.zero;
		RectTransform congratRectTransform = TitleImage.GetComponent<RectTransform>();
		congratRectTransform.localScale = Vector3.zero;

		CanvasGroup nextLevelCanvasGrp = nextLevelButton.GetComponent<CanvasGroup>();
		nextLevelCanvasGrp.alpha = 0;
		CanvasGroup diaryCanvasGrp = DiaryButton.GetComponent<CanvasGroup>();
		diaryCanvasGrp.alpha = 0;

		// Level Icon Tweening
		Sequence congratScale = DOTween.Sequence();
		congratScale.Append(levelImage.transform.DOScale(0.8f, 0.15f));
		congratScale.Append(levelImage.transform.DOScale(1.2f, 0.15f));
		congratScale.Append(levelImage.transform.DOScale(1f, 0.15f));

		// Next button activate anim
		Sequence nextLevelSequence = DOTween.Sequence();
		// Fades Next and Diary to full alpha while their scale is still zero, so they appear only
		// when buttonSeq grows them.
		nextLevelSequence.Append(nextLevelCanvasGrp.DOFade(1f, 0.25f));
		nextLevelSequence.Join(diaryCanvasGrp.DOFade(1f, 0.25f));
		nextLevelSequence.Append(congratRectTransform.DOScale(0.8f, 0.15f));
		nextLevelSequence.Append(congratRectTransform.DOScale(1.2f, 0.15f));
		nextLevelSequence.Append(congratRectTransform.DOScale(1f, 0.15f));
		nextLevelSequence.AppendCallback(() => {
			levelClearParticle.gameObject.SetActive(true);
			levelClearParticle.Play();
		});
		int number = currentLevelOrder - 1;
		// The counter only affects a local value. The label is written once, after a wait scaled
		// by the reward: 4 diamonds give 0.4 s, 16 give 1.6 s.
		nextLevelSequence.Join(DOTween.To(() => number, (x) => { number = x; }, currentLevelOrder, 0.6f));
		nextLevelSequence.AppendInterval(willAddDiamonds * 0.1f);
		nextLevelSequence.AppendCallback(() =>
		{
			levelText.text = string.Format("{0}", currentLevelOrder);
		});

		// Reward text activate anim
		Sequence rewardTextScale = DOTween.Sequence();
		rewardTextScale.AppendCallback(() =>
		{
			// On a first pass: fade in over 0.2 s, wait 0.5 s, pay the reward, then shrink and
			// fade the text 1.2 s after the coin animation ends.
			if (dialogContext.IsFirstPassed)
			{
				rewardText.GetComponent<CanvasGroup>().alpha = 0;
				rewardText.gameObject.SetActive(true);
				Sequence recurSequence = DOTween.Sequence();
				recurSequence.Append(rewardText.GetComponent<CanvasGroup>().DOFade(1f, 0.2f));
				recurSequence.AppendInterval(0.5f);
				recurSequence.AppendCallback(() =>
				{
					// The callback runs only if this call pays; when coins were already added it
					// returns early and the text is never shrunk.
					PlayAddDiamondsAnim(willAddDiamonds, () =>
					{
						if (!isDestroy)
						{
							Timer.Schedule(1.2f, () =>
							{
								if (rewardText != null)
								{
									rewardText.rectTransform.DOScale(0f, 0.5f);
									rewardText.transform.GetComponent<CanvasGroup>().DOFade(0, 0.4f);
								}
							}, this);
						}
					});
				});
			}
			else
			{
				rewardText.gameObject.SetActive(false);
			}
		});

		// Level animation
		Sequence levelRewardAnim = DOTween.Sequence();
		levelRewardAnim.Append(nextLevelSequence);
		// Relative to the start: reward text and the 3 s middle fade at 0.4 s, level-icon pop at
		// 0.5 s, pulse start at 2 s.
		levelRewardAnim.Insert(0.4f, rewardTextScale);
		levelRewardAnim.Insert(0.4f, middleGroup.DOFade(1, 3f));
		levelRewardAnim.Insert(0.5f, congratScale);
		// After 2 s the last unlocked item starts pulsing its alpha 0→1 until WillClose kills it.
		levelRewardAnim.InsertCallback(2f, () =>
		{
			if (lastActiveLevel == null)
			{
				return;
			}
			backgroundSequence = DOTween.Sequence();
			backgroundSequence.Append(lastActiveLevel.Unlock.GetComponent<Image>().DOFade(0, 0.6f).SetEase(Ease.OutQuad));
			backgroundSequence.Append(lastActiveLevel.Unlock.GetComponent<Image>().DOFade(1, 0.6f).SetEase(Ease.OutQuad));
			backgroundSequence.SetLoops(-1);
		});


		// Next button anim
		buttonSeq = DOTween.Sequence();
		// With the ad button: video button grows at 1.8 s, its pulse and particles start at 1.9 s,
		// and Next/Diary grow after a further 2 s. Without it, Next/Diary grow at 1.8 s over 0.5
		// s.
		if (isShowAdBtn)
		{
			buttonSeq.AppendInterval(1.8f);
			buttonSeq.Append(watchVideoBtn.transform.DOScale(Vector3.one, 0.1f));
			buttonSeq.AppendCallback(() =>
			{
				videoImageParticle.gameObject.SetActive(true);
				videoImageParticle.Play();
				// Must be created before WatchVideoAnim, which appends to it.
				watchVideo = DOTween.Sequence();
				WatchVideoAnim();

			});
			buttonSeq.AppendInterval(2);
			// These tweens run after the 2 s wait that follows the video button's entrance.
			buttonSeq.Append(nextLevelButton.transform.DOScale(1, 0.3f));
			buttonSeq.Join(DiaryButton.transform.DOScale(1, 0.3f));
			buttonSeq.Join(nextLevelCanvasGrp.DOFade(1f, 0.5f));
			buttonSeq.Join(diaryCanvasGrp.DOFade(1f, 0.5f));
		}
		else
		{
			buttonSeq.AppendInterval(1.8f);
			buttonSeq.Append(nextLevelButton.transform.DOScale(1, 0.5f));
			buttonSeq.Join(DiaryButton.transform.DOScale(1, 0.5f));
			buttonSeq.Join(nextLevelCanvasGrp.DOFade(1f, 0.5f));
			buttonSeq.Join(diaryCanvasGrp.DOFade(1f, 0.5f));
		}

	}

	private void WatchVideoAnim()
	{
		// One loop lasts 1.5 s (0.5 wait, two 1.1× pulses of 0.4 s, two 0.1 s gaps). It repeats
		// until OnWatchAdClicked or WillClose kills it.
		watchVideo.AppendInterval(0.5f);
		watchVideo.Append(watchVideoBtn.gameObject.transform.DOScale(1.1f, 0.2f));
		watchVideo.Append(watchVideoBtn.gameObject.transform.DOScale(1f, 0.2f));
		watchVideo.AppendInterval(0.1f);
		watchVideo.Append(watchVideoBtn.gameObject.transform.DOScale(1.1f, 0.2f));
		watchVideo.Append(watchVideoBtn.gameObject.transform.DOScale(1f, 0.2f));
		watchVideo.AppendInterval(0.1f);
		watchVideo.SetLoops(-1);
	}

	protected override void DoCloseAction()
	{
		// Closing skips any animation and finishes straight away.
		DidClose();
	}

	private void OnLevelListClicked()
	{
		SoundHelper.Button();
		Close();
		LevelListDialogContext levelListContext = null;
		// Uses the global current level order, not the one from the context; the flag tells the
		// list whether that order has reached the level count.
		ChapterInfo curChapter = GameData.GetChapterByLevelOrder(GameData.CurrentLevelOrder);
		levelListContext = new LevelListDialogContext(GameData.CurrentLevelOrder >= GameData.GetLevelsCount(), curChapter, null);
		SceneNavigator.ShowTransation(null);
		DialogManager.ShowDialog(DialogType.LevelListDialog, levelListContext, DialogShowOption.STACK);
		Reg.PlatformAPI.ReportEvent("level_clear", "click_list", string.Empty);
		UserBehaviorUtil.TrackUserBehavior("level_clear", "click_list", levelName);
	}

	public void OnDiaryClicked()
	{
		SoundHelper.Button();
		DialogManager.ShowDialog(DialogType.CollectDialog, null, DialogShowOption.STACK);
		Reg.PlatformAPI.ReportEvent("level_clear", "click_collect", string.Empty);
	}

	private void OnAddCoinsClicked()
	{
		SoundHelper.Button();
		DialogManager.ShowDialog(DialogType.ShopDialog, new DialogContext("game"), DialogShowOption.STACK);
		Reg.PlatformAPI.ReportEvent("main_page", "click_shop", string.Empty);
	}

	private void OnNextButtonClicked()
	{
		SoundHelper.Button();
		// Also called by name through Invoke in AdClosed, so renaming it breaks the automatic
		// advance.
		Close();
		int levelCount = GameData.GetLevelsCount();
		// No next-level event is sent when the cleared level equals the level count.
		if (levelCount != currentLevelOrder)
		{
			Reg.EventBus.DispatchEvent("next_level_click");
		}

		if (!isAdButtonClicked)
		{
			TryShowAd();
		}
		Reg.PlatformAPI.ReportEvent("level_clear", "click_next", string.Empty);
		UserBehaviorUtil.TrackUserBehavior("level_clear", "next_level", levelName);
	}

	private void OnWatchAdClicked()
	{
		isAdButtonClicked = true;
		// Loaded state is checked again at tap time because it may have changed since the dialog
		// opened.
		isLoaded = isChapterEnd ? AppHintRewardAd.ChapterClear.IsLoadedWhenShow() : AppHintRewardAd.LevelClear.IsLoadedWhenShow();
		if (isLoaded)
		{
			isAdRewarded = false;
			// Disabling the button and stopping its pulse keeps a second tap from starting another
			// video.
			watchVideoBtn.interactable = false;
			if (watchVideo != null)
			{
				watchVideo.Kill();
				watchVideo = null;
			}
			VideoController.Instance.TryLookVideo(isChapterEnd ? "chapter_clear" : "level_clear");
		}
		Reg.PlatformAPI.ReportEvent("level_clear", "click_adbtn", isChapterEnd.ToString());
		UserBehaviorUtil.TrackUserBehavior("level_clear", "watch_video", levelName);
	}

	private void OnLevelClearLoaded(AppEvent data)
	{
		AdLoaded();
	}

	private void OnLevelClearRewarded(AppEvent data)
	{
		AdRewarded();
	}

	private void OnLevelClearClosed(AppEvent data)
	{
		AdClosed();
		// Unregistering after the ad closes stops later ads on the same slot from reaching this
		// dialog.
		UnRegEvents();
	}

	private void OnChapterClearLoaded(AppEvent data)
	{
		if (isChapterEnd)
		{
			AdLoaded();
		}
	}

	private void OnChapterClearRewarded(AppEvent data)
	{
		AdRewarded();
	}

	private void OnChapterClearClosed(AppEvent data)
	{
		AdClosed();
		UnRegEvents();
	}

	private void AdLoaded()
	{
		if (isDestroy)
		{
			return;
		}
		// Once a reward was given the button stays hidden even if another ad loads.
		if (!isAdRewarded)
		{
			watchVideoBtn.gameObject.SetActive(true);
			watchVideoBtn.interactable = true;
			watchVideoLoading.gameObject.SetActive(false);
			videoImage.gameObject.SetActive(true);
		}
	}

	private void AdRewarded()
	{
		isAdRewarded = true;
		HideAdButton();
		Reg.PlatformAPI.ReportEvent("level_clear", "ad_rewarded", isChapterEnd.ToString());
	}

	private void AdClosed()
	{
		// A skipped or failed ad leaves the button as it is, with no bonus.
		if (!isAdRewarded)
		{
			return;
		}
		HideAdButton();

		// Unity's null check: the button may already be destroyed if the dialog went away.
		if (watchVideoBtn == null)
		{
			return;
		}
		if (isChapterEnd)
		{
			// The ad bonus is paid on top of the base reward that the open animation already paid.
			isCoinAdded = false;
			PlayAddDiamondsAnim(diamondCount * 2);
			// With 16 diamonds the bonus is 32, and Next is triggered 16 × 0.35 = 5.6 s later.
			Invoke("OnNextButtonClicked", diamondCount * 0.35f);
		}
		else
		{
			// Spin gifts open the spin dialog and don't advance on their own.
			if (mCurGiftType != GiftType.Coin_25)
			{
				DialogManager.ShowDialog(DialogType.SpinRewardDialog, new SpinRewardDialogContext("level_clear"), DialogShowOption.STACK);
			}
			else
			{
				isCoinAdded = false;
				PlayAddDiamondsAnim(UserStrategy.GetLevelClearRewardCount());
				// The delay grows with the reward; for example, a count of 20 advances after 2 s.
				Invoke("OnNextButtonClicked", UserStrategy.GetLevelClearRewardCount() * 0.1f);
			}
		}

	}

	private void HideAdButton()
	{
		// Also covers a destroyed button, since the ad close event can arrive late.
		if (watchVideoBtn != null)
		{
			watchVideoBtn.gameObject.SetActive(false);
		}
	}

	private void PlayAddDiamondsAnim(int diamonds, TweenCallback callback = null)
	{
		// Only the first call adds coins; AdClosed clears the flag so the ad bonus is paid too.
		if (isCoinAdded)
		{
			return;
		}
		AddCoinsAnimate.AddCoins(diamonds, callback, null, null);
		isCoinAdded = true;
	}

	private void TryShowAd()
	{
		// When the strategy wants an interstitial that isn't loaded, it only starts a load for
		// later and shows nothing now.
		if (UserStrategy.ShouldShowInterstialAd(currentLevelOrder))
		{
			if (AppInterstialAd.isAdLoadedWhenShow(AdViewIDConstants.Interstitial))
			{
				AppInterstialAd.ShowAd(AdViewIDConstants.Interstitial);
				// The show time is recorded only when an ad is actually shown.
				CPlayerPrefs.RecordInterstialShowTime();
				Reg.PlatformAPI.ReportEvent("level_clear", "inters", isChapterEnd.ToString());
				UserBehaviorUtil.TrackUserBehavior("level_clear", "intertitial_show", levelName);
			}
			else
			{
				AppInterstialAd.LoadAd(AdViewIDConstants.Interstitial);
			}
		}
	}
}
