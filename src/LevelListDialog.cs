/*
 * Shows a chapter's levels as a scrollable list of buttons and lets the player start any unlocked
 * one. Initialize reads the chapter from the context, and GetCurrentPage starts a coroutine that
 * builds the items in batches over several frames and picks the starting page. DoOpenAction later
 * hides the list, waits, then shows it scrolled to that page. Clicking an item asks GameData to go
 * to its level, and closing returns to the chapter list when no other dialog is showing.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// PauseDialog builds this with IsFinalLevel true once the current level order reaches the level
/// count.
/// </summary>
public class LevelListDialogContext : DialogContext
{
    public bool IsFinalLevel { get; private set; }

    public ChapterInfo chapterInfo;

    public LevelListDialogContext(bool isFinalLevel, ChapterInfo info, string from = null) : base(from)
    {
        IsFinalLevel = isFinalLevel;
        chapterInfo = info;
    }
}

public class LevelListDialog : DialogBase<LevelListDialogContext>
{
    [SerializeField]
    private ScrollRect myScrollRect;
    [SerializeField]
    private RectTransform content;
    [SerializeField]
    private Button closeButton;
    [SerializeField]
    private LevelListItem levelListItem;
    [SerializeField]
    private Button addCoinsButton;

    //最左边位置
    private float startPointX;
    //最右边位置
    private float endPointX;
    private ChapterInfo _chapterInfo;

    /// <summary>
    /// One-based page chosen by GetCurrentPage; DoOpenAction uses it for the reveal delay and the
    /// scroll offset.
    /// </summary>
    private int CurPage = 1;
    private int perPageCount = 12;  //每页12个item
    private int countPerPage = 12;
    private bool isFirstOpen;

    private int startNum;
    private int endNum;

    private MoveDirection direction = MoveDirection.None;

    public override DialogType DialogType
    {
        get
        {
            return DialogType.LevelListDialog;
        }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);

        viewRectTransform.DOScale(new Vector3(1f, 1f, 1f), 0);

        _chapterInfo = dialogContext.chapterInfo;
        GetCurrentPage();

        closeButton.onClick.AddListener(OnCloseButtonClicked);
        addCoinsButton.onClick.AddListener(OnAddCoinsClicked);
    }

    void GetCurrentPage()
    {
        var lastChapter = GameData.GetLastChapter();
        perPageCount = GameData.CurrentLevelOrder >= lastChapter.StartLevelId ? 12 : 11;

        startNum = _chapterInfo.StartLevelOrder;
        endNum = _chapterInfo.EndLevelOrder;

        // The coroutine runs synchronously up to its first yield, so startNum and endNum must be
        // set before this call; the first batch is built before CurPage is chosen below.
        StartCoroutine(InstantiateItem());

        // A chapter that ends before the last chapter starts takes the first branch; otherwise the
        // page comes from the current level's position within this chapter.
        if (_chapterInfo.EndLevelOrder < lastChapter.StartLevelOrder)
        {
            CurPage = _chapterInfo.EndLevelOrder <= _chapterInfo.EndLevelOrder ? 1 : 2;
        }
        else
        {
            // One-based position of the current level in the chapter: with StartLevelOrder 21 and
            // CurrentLevelOrder 27, pageOrder is 7.
            var pageOrder = GameData.CurrentLevelOrder - (_chapterInfo.StartLevelOrder - 1);
            // Integer division: position 7 gives page 2; positions 1 and 2 stay on page 1.
            CurPage = Mathf.Max(pageOrder / 3, 1);       
        }
    }

    /// <summary>
    /// One item per level order from startNum to endNum, skipping orders above the total level
    /// count. Items are built in batches of 200 so one frame never builds the whole chapter. Orders
    /// 1 to 400 give CeilToInt(400 / 200f) = 2 batches: 1–200, then 201–400.
    /// </summary>
    IEnumerator InstantiateItem()
    {
        var totalLevel = GameData.GetLevelsCount();
        var count = Mathf.CeilToInt((endNum - startNum + 1) / 200.0f);
        for (var i = 0; i < count; i++)
        {
            for (int j = 0; j < 200; j++)
            {
                // Batch i covers startNum + i*200 and the 199 orders after it; with startNum 401,
                // i = 1 and j = 0 give 601.
                var level = startNum + i * 200 + j;
                // The last batch is usually partial, so orders past endNum or the total level
                // count are skipped.
                if (level <= totalLevel && level <= endNum)
                {
                    LevelListItem item = Instantiate(levelListItem, myScrollRect.content);
                    item.SetData(level);
                    // Locked items get no click handler; each iteration declares its own item, so
                    // every lambda captures its own item.
                    if (item.IsUnlocked)
                        item.MyButton.onClick.AddListener(() => { OnItemClicked(item); });
                }             
            }     
            Debug.Log(i);
            // Waits one frame before building the next batch.
            yield return null;
        }
    }

    protected override void WillClose()
    {
        closeButton.onClick.RemoveAllListeners();
        base.WillClose();
    }

    protected override void DoOpenAction()
    {
        // The list stays invisible until the callback below, and the wait is longer when it must
        // scroll past the first page.
        canvasGroup.alpha = 0;
        var t = CurPage > 1 ? 0.8f : 0.5f;

        tweener = DOTween.Sequence();
        tweener.AppendInterval(t);
        tweener.AppendCallback(() =>
        {
            canvasGroup.alpha = 1;
            // Zero-duration move of 350 units per page: CurPage 3 puts the content at Y 700.
            content.DOLocalMoveY((CurPage - 1) * 350, 0f);
        });
    }

    protected override void DoCloseAction()
    {
        tweener = DOTween.Sequence();
        tweener.AppendInterval(0.5f);
        tweener.AppendCallback(() =>
        {
            base.DoCloseAction();
        });

    }
    private void OnCloseButtonClicked()
    {
        SoundHelper.Button();
        OnBack();
    }

    private void OnAddCoinsClicked()
    {
        SoundHelper.Button();
        DialogManager.ShowDialog(DialogType.ShopDialog, new DialogContext("game"), DialogShowOption.STACK);
        Reg.PlatformAPI.ReportEvent("main_page", "click_shop", string.Empty);
    }

    public override void OnEscapeClose()
    {
        OnBack();
    }

    private void OnBack()
    {
        Close();
        SceneNavigator.ShowTransation(null);

        // The chapter list reopens, with this dialog's own context, only when no other dialog is
        // reported showing.
        if (!DialogManager.IsDialogShowing())
        {
            DialogManager.ShowDialog(DialogType.ChapterListDialog, dialogContext, DialogShowOption.STACK);
        }
    }

    private void OnItemClicked(LevelListItem item)
    {
        SoundHelper.Button();

        // A level GameData refuses gets a toast instead of a scene change.
        if (GameData.TryGotoLevel(item.LevelOrder))
        {
            var levelInfo = GameData.GetLevelInfoByOrder(item.LevelOrder);
            if (levelInfo.isFindeMode())
            {
                SceneNavigator.GoFindGame(TransitionType.Blind);
            }
            else
            {
                SceneNavigator.GoGame(TransitionType.Blind);
            }
        }
        else
        {
            Reg.PlatformAPI.ShowToast(string.Format("Level {0} is not unlocked", item.LevelOrder));
        }
    }
}
