/*
 * Plays a story as a series of turns, each showing a speaking character on the left or right,
 * typing its sentences one by one and showing the turn's items. Initialize loads the StoryVO for
 * the context's StoryId, sets the background and shows the first turn; DoOpenAction slides the
 * speech panel in and fades the items in. talkCount indexes turns and sayingCount the sentence
 * within a turn. Next advances both, and past the last turn, or on Skip, CloseAndOpen closes the
 * dialog and dispatches a story-complete event.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Fields are set after construction: StoryId picks the story, IsEnter picks which completion event
/// fires, and isGotoFind picks the background and the police car follow-up.
/// </summary>
public class PlotDialogContext : DialogContext
{
    public int StoryId;
    public bool IsEnter;
    public bool isGotoFind;
  
    public PlotDialogContext() : base(null)
    {
    }
}

public class PlotDialog : DialogBase<PlotDialogContext>
{
    [SerializeField]
    private Sprite homeBg;
    [SerializeField]
    private Sprite policeBg;
    [SerializeField]
    private Image BgImg;
    [SerializeField]
    private Image leftPeopleContainer;
    [SerializeField]
    private Image leftPeopleImage;
    [SerializeField]
    private Image leftNameImage;
    [SerializeField]
    private Text leftNameText;
    [SerializeField]
    private Image rightPeopleContainer;
    [SerializeField]
    private Image rightPeopleImage;
    [SerializeField]
    private Image rightNameImage;
    [SerializeField]
    private Text rightNameText;
    [SerializeField]
    private Button skipButton;
    [SerializeField]
    private Button nextButton;
    [SerializeField]
    private Text sayingText;
    [SerializeField]
    private Image triangleImage;
    [SerializeField]
    private GameObject[] items;
    [SerializeField]
    private Image[] itemImages;
    [SerializeField]
    private Text[] itemTexts;
    [SerializeField]
    private GameObject saying;

    private StoryVO currentStoryVo;
    private Sequence triangleTweener;
    private Sequence sayingTweener;
    private Sequence headTweener;
    private Color falseColor;
    private StoryVO.ContentVO previousContent;
    private StoryVO.ContentVO currentContent;
    private string sayingStr;
    private Vector3 sayingPosition;
    private float sayingRectX;
    /// <summary>
    /// One-based index of the sentence shown in the current turn.
    /// </summary>
    private int sayingCount = 1;//记录分段兑凯的数量
    /// <summary>
    /// Zero-based index into the story's Contents for the current turn.
    /// </summary>
    private int talkCount;
    private bool isFirstEnter;

    public override DialogType DialogType
    {
        get
        {
            return DialogType.PlotDialog;
        }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);

        // Grey tint given to the character who is not speaking.
        ColorUtility.TryParseHtmlString("#999999", out falseColor);
        sayingPosition = saying.transform.localPosition;
        // The panel starts off-screen right: with a screen width of 720, sayingRectX is 660 and
        // the panel starts at X 1020; DoOpenAction slides it to 0 and DoCloseAction back out.
        sayingRectX = Reg.ScreenSize.x - 60;
        saying.transform.localPosition = new Vector3(sayingRectX + (Reg.ScreenSize.x / 2), saying.transform.localPosition.y, 0);
        // Must run before SetBg and PeopleInit, which both read currentStoryVo.
        GetStoryVOById();

        SetBg();

        skipButton.onClick.AddListener(SkipButtonClicked);
        nextButton.onClick.AddListener(NextButtonClicked);

        // Left empty here; TriangleAnim fills it when the dialog opens.
        triangleTweener = DOTween.Sequence();
        PeopleInit(talkCount);
    }

    private void SetBg()
    {
        if (dialogContext.isGotoFind)
        {
            UnityUtil.SetAlpha(BgImg, 1);
            if (StringUtil.IsEqualToIgnoreCase(currentStoryVo.Scene, "home"))
            {
                BgImg.sprite = homeBg;
            }else
            {
                BgImg.sprite = policeBg;
            }
        }
        else
        {
            UnityUtil.SetAlpha(BgImg, 0);
        }
    }

    private void PeopleInit(int talkIndex)
    {
        // Only the first call hides both characters; later turns keep the listener visible in
        // grey.
        if (!isFirstEnter)
        {
            leftPeopleContainer.gameObject.SetActive(false);
            rightPeopleContainer.gameObject.SetActive(false);
            isFirstEnter = true;
        }

        // talkIndex must be below Contents.Count. Index 0 is read on open.
        currentContent = currentStoryVo.Contents[talkIndex];
        PeopleImageScaleChange();
        SayingChange();
    }

    private string GetName(string character)
    {
        return character;
    }

    private void PeopleImageScaleChange()
    {
        if (currentContent.IsLeft)
        {
            leftPeopleContainer.gameObject.SetActive(true);
            // The portrait loads from Resources at People/<Character>; the container sits half its
            // width left of centre, so a 400-wide container is at X -200.
            leftPeopleImage.sprite = Resources.Load<Sprite>(string.Format("People/{0}", currentContent.Character));
            leftPeopleImage.SetNativeSize();
            var width = leftPeopleContainer.rectTransform.sizeDelta.x;
            leftPeopleContainer.rectTransform.anchoredPosition = new Vector3(-width / 2, -63f, 0);
            leftNameText.text = GetName(currentContent.Character);
            ImageScaleChange(leftPeopleContainer, leftPeopleImage, rightPeopleContainer, rightPeopleImage, leftNameImage, rightNameImage);
        }
        else
        {
            rightPeopleContainer.gameObject.SetActive(true);
            rightPeopleImage.sprite = Resources.Load<Sprite>(string.Format("People/{0}", currentContent.Character));
            rightPeopleImage.SetNativeSize();
            var width = rightPeopleContainer.rectTransform.sizeDelta.x;
            rightPeopleContainer.rectTransform.anchoredPosition = new Vector3(width / 2, -63f, 0);
            rightNameText.text = GetName(currentContent.Character);
            Vector3 v3 = new Vector3(0, 180, 0);
            // Right portraits are turned 180 degrees about Y, which mirrors the image.
            rightPeopleImage.transform.rotation = Quaternion.Euler(v3);
            ImageScaleChange(rightPeopleContainer, rightPeopleImage, leftPeopleContainer, leftPeopleImage, rightNameImage, leftNameImage);
        }
    }

    /// <summary>
    /// The first pair is the speaker and gets full colour, scale 1 and its name plate; the other
    /// pair gets the grey tint, a hidden name plate and a 0.3 s shrink to 0.7.
    /// </summary>
    private void ImageScaleChange(Image normalImage, Image normalImage2, Image reduceImage, Image reduceImage2, Image normalNameImage, Image reduceNameImage)
    {
        normalNameImage.gameObject.SetActive(true);
        normalImage.color = Color.white;
        normalImage2.color = Color.white;

        reduceNameImage.gameObject.SetActive(false);
        reduceImage.color = falseColor;
        reduceImage2.color = falseColor;

        headTweener = DOTween.Sequence();
        headTweener.Append(normalImage.transform.DOScale(Vector3.one, 0.3f));
        headTweener.Join(reduceImage.transform.DOScale(new Vector3(0.7f, 0.7f, 0.7f), 0.3f));
    }

    private void SayingChange()
    {
        // With no sentences, sayingStr keeps whatever it held before.
        if (currentContent.Sentences.Count > 0)
        {
            sayingStr = currentContent.Sentences[0];
        }
        if (currentContent.Items.Count > 0)
        {
            Sprite itemSprite = null;
            // The loop runs over itemImages, so items and itemTexts must be at least as long;
            // slots past the turn's item count are hidden.
            for (int j = 0; j < itemImages.Length; j++) //针对有些道具特意放到level
            {
                if (j < currentContent.Items.Count)
                {
                    // Sprites are looked up in lowercase under Items, then under Levels if
                    // missing, while the label shows the name as written.
                    itemSprite = Resources.Load<Sprite>(string.Format("Items/{0}", currentContent.Items[j].ToLower()));
                    if (null == itemSprite)
                    {
                        itemSprite = Resources.Load<Sprite>(string.Format("Levels/{0}", currentContent.Items[j].ToLower()));
                    }
                    itemImages[j].sprite = itemSprite;
                    itemTexts[j].text = currentContent.Items[j];
                    itemImages[j].SetNativeSize();

                    var ratio = ItemRatio(itemImages[j]);
                    itemImages[j].transform.localScale = new Vector3(ratio, ratio, ratio);
                    items[j].SetActive(true);
                }
                else
                {
                    items[j].SetActive(false);
                }
            }
        }
        else
        {
            foreach (var item in items)
            {
                item.SetActive(false);
            }
        }
    }

    private float ItemRatio(Image itemImage)
    {
        var width = itemImage.rectTransform.sizeDelta.x;
        var height = itemImage.rectTransform.sizeDelta.y;
        var max = Mathf.Max(width, height);
        // Scales the larger side to 159 units: a 318 by 200 image gives 0.5.
        return 159 / max;
    }


    private void GetStoryVOById()
    {
        currentStoryVo = GameData.GetStoryVoByStoryId(dialogContext.StoryId);

    }
   

    protected override void DoOpenAction()
    {
        tweener = DOTween.Sequence();
        // Panel slide and item entries share one sequence; typing starts separately in SayingAnim,
        // so it does not wait for the slide.
        tweener.Append(saying.transform.DOLocalMoveX(0, 0.5f).SetEase(Ease.OutCubic));
        TriangleAnim();

        foreach (var item in items)
        {
            var pos = item.transform.localPosition;
            // Every item is shifted 36 units left and made transparent; the loop below slides each
            // back while fading it in, one after another.
            item.transform.localPosition = new Vector3(pos.x - 36f, pos.y, pos.z);
            item.GetComponent<CanvasGroup>().alpha = 0;

        }
        SayingAnim();
        for (int i = 0; i < items.Length; i++)
        {
            var pos = items[i].transform.localPosition;
            tweener.Append(items[i].transform.DOLocalMoveX(pos.x + 36f, 0.65f).SetEase(Ease.OutBack));
            tweener.Join(items[i].GetComponent<CanvasGroup>().DOFade(1, 0.45f));
        }
    }

    protected override void DoCloseAction()
    {
        var itemXs = new float[items.Length];
        var times = new float[items.Length];
        for (var i = 0; i < items.Length; i++)
        {
            var rect = items[i].GetComponent<RectTransform>();
            // Each item moves far enough to pass the left edge: screen width 720, X 100 and width
            // 160 give -620. Durations scale with distance relative to the first item, which takes
            // 0.35 s, so an item needing -820 takes about 0.46 s.
            itemXs[i] = -(Reg.ScreenSize.x / 2 + rect.anchoredPosition.x + rect.sizeDelta.x);
            times[i] = (itemXs[i] / itemXs[0]) * 0.35f;
        }

        tweener = DOTween.Sequence();
        tweener.Append(saying.transform.DOLocalMoveX(sayingRectX + (Reg.ScreenSize.x / 2), 0.7f).SetEase(Ease.OutBack));
        // Items 0 to 2 are indexed directly, so at least three items are expected.
        tweener.Join(items[0].transform.DOLocalMoveX(items[0].transform.localPosition.x + itemXs[0], times[0]));
        tweener.Join(items[1].transform.DOLocalMoveX(items[1].transform.localPosition.x + itemXs[1], times[1]));
        tweener.Join(items[2].transform.DOLocalMoveX(items[2].transform.localPosition.x + itemXs[2], times[2]));
        tweener.Join(canvasGroup.DOFade(0, 0.65f));
        // DidClose is reported only after the whole close sequence completes.
        tweener.OnComplete(() =>
        {
            DidClose();
        });
    }

    protected override void WillClose()
    {
        triangleTweener.Kill();
        triangleTweener = null;
        sayingTweener.Kill();
        sayingTweener = null;
        headTweener.Kill();
        headTweener = null;
        tweener.Kill();
        tweener = null;
        skipButton.onClick.RemoveAllListeners();
        nextButton.onClick.RemoveAllListeners();
        base.WillClose();

    }

    private void TriangleAnim()
    {
        triangleTweener.Append(DOTweenModuleUI.DOFade(triangleImage, 0, 0.85f));
        triangleTweener.Append(DOTweenModuleUI.DOFade(triangleImage, 1, 0.85f));
        // Fades out over 0.85 s and back in over 0.85 s, looping until WillClose kills it.
        triangleTweener.SetLoops(-1);
    }


    private void NextButtonClicked()
    {
        SoundHelper.DialogAppear();
        sayingTweener.Kill();
        sayingTweener = null;
        sayingText.text = string.Empty;
        // With three sentences, clicks take sayingCount to 2 and 3 (indices 1 and 2); the next
        // makes it 4, which moves to the next turn and resets it to 1.
        sayingCount++;
        if (sayingCount <= currentContent.Sentences.Count)
        {
            sayingStr = currentContent.Sentences[sayingCount - 1];
        }
        else
        {
            talkCount++;
            sayingCount = 1;
            // After the last turn the story ends through CloseAndOpen.
            if (talkCount < currentStoryVo.Contents.Count)
            {
                PeopleInit(talkCount);
                // Replays the entrance tweens for the new turn, which type its first sentence.
                DoOpenAction();
                return;
            }
            else
            {
                CloseAndOpen();
                return;
            }
        }
        SayingAnim();

    }

    private void SkipButtonClicked()
    {
        SoundHelper.DialogAppear();
        CloseAndOpen();
    }

    private void SayingAnim()
    {
        //通过文字长度来计算打字的时间
        float t = (sayingStr.Length / 80f) * 1.5f;
        sayingTweener = DOTween.Sequence();
        sayingTweener.Append(sayingText.DOText(sayingStr, t, true));
    }

    private void CloseAndOpen()
    {
        if (dialogContext.IsEnter)
        {
            Close();
            // The police car dialog appears only for find-mode entries past the first level,
            // carrying the story's transition text.
            if (dialogContext.isGotoFind&& GameData.CurrentLevelOrder > 1)
            {
                SceneNavigator.ShowTransation(null);

                PoliceCarDialogContext context = new PoliceCarDialogContext{text=currentStoryVo.TranstionText };

                DialogManager.ShowDialog(DialogType.PoliceCarDialog, context, DialogShowOption.STACK);
            }
            // Entry stories fire the begin event and all others the end event, each after Close is
            // called.
            Reg.EventBus.DispatchEvent("on_begin_story_complete");
        }
        else
        {
            Close();
            Reg.EventBus.DispatchEvent("on_end_story_complete");
        }
    }
}
