/*
 * Lists every chapter as an item in a scroll view, scrolls so the chapter of the current level is
 * in view, and offers close and shop buttons. Opening hides the canvas for half a second. Closing
 * starts the trip home first and closes the dialog half a second later.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChapterListDialog : DialogBase 
{

    [SerializeField] private ChapterListItem chapterListItem;
    
    [SerializeField] private ScrollRect myScrollRect;

    [SerializeField] private Button closeButton;
    
    [SerializeField] private Button addCoinsButton;

    private List<ChapterListItem> chapters;

    private int chapterCount;

    private int startNum = 0;

    private int endNum = 0;

    public override DialogType DialogType
    {
        get { return DialogType.ChapterListDialog; }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        
        chapterCount = GameData.ChapterInfos.Count;
        chapters = new List<ChapterListItem>();
        for (int i = 0; i < chapterCount; i++)
        {
            ChapterInfo chapterInfo = GameData.ChapterInfos[i];
            ChapterListItem item = Instantiate(chapterListItem, myScrollRect.content);
            item.Init(chapterInfo);
            chapters.Add(item);
        }
        
        // Each step is one cell plus its spacing. A cell height of 200 with spacing 20 and chapter
        // index 3 moves the content up 440, while index 1 leaves it at the top.
        var currentChapterIndex = GameData.GetChapterByLevelOrder(GameData.CurrentLevelOrder).Index;

        var grid = myScrollRect.content.GetComponent<GridLayoutGroup>();
        var itemHeight = grid.cellSize.y + grid.spacing.y;
        myScrollRect.content.DOLocalMoveY(itemHeight  * (currentChapterIndex - 1), 0);

        closeButton.onClick.AddListener(CloseButtonClicked);
        addCoinsButton.onClick.AddListener(OnAddCoinsClicked);
    }

    protected override void WillClose()
    {
        base.WillClose();

        // Items created in Initialize are disposed here when the dialog closes.
        foreach (var chapterItem in chapters)
        {
            chapterItem.Dispose();
        }
        
        closeButton.onClick.RemoveAllListeners();
    }

    private void CloseButtonClicked()
    {
        // The home transition starts at once, and the dialog itself closes only after the 0.5 s
        // interval.
        SceneNavigator.GoHome(TransitionType.Blind);

        tweener = DOTween.Sequence();
        tweener.AppendInterval(0.5f);
        tweener.AppendCallback(delegate
        {
            Close();
        });
    }
    
    private void OnAddCoinsClicked()
    {
        SoundHelper.Button();
        DialogManager.ShowDialog(DialogType.ShopDialog,new DialogContext("game"),
            DialogShowOption.STACK);
        
        Reg.PlatformAPI.ReportEvent("main_page", "click_shop", string.Empty);
    }

    /// <summary>
    /// Escape follows the same path as the close button.
    /// </summary>
    public override void OnEscapeClose()
    {
        CloseButtonClicked();
    }

    protected override void DoOpenAction()
    {
        // The dialog is hidden for the first 0.5 s, then shown at once without a fade.
        canvasGroup.alpha = 0f;
        tweener = DOTween.Sequence();
        tweener.AppendInterval(0.5f);
        tweener.AppendCallback(() => {
            canvasGroup.alpha = 1f;
        });
    }
}
