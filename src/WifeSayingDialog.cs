/*
 * Shows one line from the wife, either picked at random or taken from the diary for a cleared
 * level. After a scene transition it opens LevelClearDialog with the level clear context carried
 * in its own context. The text background pops in, the line is typed out, and the next image
 * appears when typing ends.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class WifeSayingDialogContext: DialogContext
{
    public LevelClearDialogContext levelClearContext;
    public bool isRandom;
    /// <summary>
    /// The base is given null as its from value.
    /// </summary>
    public WifeSayingDialogContext() : base(null)
    {

    }
}
public class WifeSayingDialog : DialogBase<WifeSayingDialogContext> {
    [SerializeField]
    private Button nextButton;
    [SerializeField]
    private Image textBg;
    [SerializeField]
    private Image nextImg;
    [SerializeField]
    private TextUpdateAnimation text;
    private Sequence playTweener;

    private string[] textRandomStrings = new string[]
    {
        "Good Weather? Let's solve more levels today!",
        "Great job! you are on the way to beat this game.",
        "Come on! See you in next chapter!",
        "I want to swim! Do you come with me?",
        "What a good game! I love it so much.",
        "Come to eat and drink, to swim, to party!",
        "It is an occasion for you to celebrate!",
        "Pass next 10 level and you will beyond 1000 players.",
        "You're so good at this puzzle, I will make more difficult."
    };
    public override DialogType DialogType
    {
        get
        {
            return DialogType.WifeSayingDialog;
        }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);

        // The listener is live from the start, so the player can leave before typing ends.
        nextButton.onClick.AddListener(OnCloseClicked);

        ShowStory();
    }

    private void ShowStory()
    {
        string content = string.Empty;
        if(dialogContext.isRandom)
        {
            // Integer Range excludes the max, so the index is 0 to 8 for the nine lines.
            int randomIndex = Random.Range(0, textRandomStrings.Length);
            content = textRandomStrings[randomIndex];
        }
        else
        {
            // On this path levelClearContext must be set, because its LevelOrder picks the diary
            // entry.
            DiaryVO vo = GameData.GetCurrentDiaryVo(dialogContext.levelClearContext.LevelOrder);
            content = vo.Sentence;
        }

        playTweener = DOTween.Sequence();
        playTweener.Append(textBg.DOFade(1, 0.15f));
        // Join starts the 0.5 s OutBack scale together with the 0.15 s fade, so the callback runs
        // when the longer scale ends, about 0.5 s in.
        playTweener.Join(textBg.rectTransform.DOScale(1f, 0.5f).SetEase(Ease.OutBack));
        playTweener.AppendCallback(() =>
       {
           text.StartEffect(content, () =>
           {
               nextImg.gameObject.SetActive(true);
           });
       });
    }

    public override void OnOpen()
    {
    }

    public override void OnHide()
    {
    }

    protected override void WillClose()
    {
        base.WillClose();
        nextButton.onClick.RemoveAllListeners();
        // A background tween still running would start the text on the closed dialog.
        playTweener.Kill();
    }

    private void OnCloseClicked()
    {
        Close();
        // Read here, before the transition, and used inside its callback.
        var levelClearContext = dialogContext.levelClearContext;

        SceneNavigator.ShowTransation(() => {

        //切换完场景再弹对话框,防止转场动画遮罩挡在最上层
        if (!DialogManager.IsDialogShowing())
        {
            // The level clear dialog is skipped if another dialog is already showing when the
            // transition ends.
            DialogManager.ShowDialog(DialogType.LevelClearDialog, levelClearContext, DialogShowOption.STACK);

        }
        });
    }
}
