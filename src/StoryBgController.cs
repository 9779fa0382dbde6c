/*
 * Plays a three-step story intro before a level. Initialize hides the text bubbles, wires the next
 * button, starts step 1 and sets the background music. Each step pops a bubble with a DOTween
 * sequence and then types its text. Only the typing's finish callback sets isActive, so a click
 * counts only once a step is fully shown. Each accepted click advances currentStep: the first two
 * fade the mask over the screen to swap containers, and the third leaves for the game scene chosen
 * by the current level's mode.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StoryBgController : SceneBaseController<SceneContext>
{

  
    [SerializeField]
    private Button nextButton;

    [SerializeField]
    private CanvasGroup container1;
    [SerializeField]
    private CanvasGroup container2;
    [SerializeField]
    private CanvasGroup container3;

    [SerializeField]
    private Image textBg1;
    [SerializeField]
    private Image textBg2;
    [SerializeField]
    private Image textBg3_1;
    [SerializeField]
    private Image textBg3_2;
   
    [SerializeField]
    private Image mask;

    [SerializeField]
    private TextUpdateAnimation text1;
    [SerializeField]
    private TextUpdateAnimation text2;
    [SerializeField]
    private TextUpdateAnimation text3_1;
    [SerializeField]
    private TextUpdateAnimation text3_2;

    /// <summary>
    /// Holds only the most recently built sequence; each Show or Hide method replaces it.
    /// </summary>
    private Sequence playTweener;
    /// <summary>
    /// Gate for the next button: cleared on each accepted click and set again only by a text
    /// effect's finish callback, so clicks during an animation are ignored.
    /// </summary>
    private bool isActive;
    /// <summary>
    /// Counts accepted clicks from 0: 1 hides story 1, 2 hides story 2, 3 leaves the scene.
    /// </summary>
    private int currentStep;

    public override void Initialize(SceneContext context)
    {
        base.Initialize(context);
        // Must run before ShowStory1 so the first bubble starts at scale 0 and alpha 0 when its
        // tween begins.
        SetStoryView();
        isActive = false;
        RegisterUIEvents();
        ShowStory1();
        SetMusic();
    }

    private void SetMusic()
    {
        if (GameOptions.Instance.IsBgMusicOn)
        {
            SoundHelper.StartBackground();
        }
        else
        {
            SoundHelper.StopBackground();
        }
    }

    private void SetStoryView()
    {
        container1.gameObject.SetActive(true);
        container2.gameObject.SetActive(true);
        container3.gameObject.SetActive(true);

        textBg1.rectTransform.localScale = Vector3.zero;
        textBg2.rectTransform.localScale = Vector3.zero;
        textBg3_1.rectTransform.localScale = Vector3.zero;
        textBg3_2.rectTransform.localScale = Vector3.zero;
        UnityUtil.SetAlpha(textBg1,0);
        UnityUtil.SetAlpha(textBg2, 0);
        UnityUtil.SetAlpha(textBg3_1, 0);
        UnityUtil.SetAlpha(textBg3_2, 0);
    }

  
    /// <summary>
    /// show story 1
    /// </summary>
    private void ShowStory1()
    {
        container1.gameObject.SetActive(true);

        playTweener = DOTween.Sequence();
        // The 0.15s fade is joined with the 0.5s scale, so the appended callback starts typing at
        // 0.5s, once the bubble has fully popped.
        playTweener.Append(textBg1.DOFade(1, 0.15f));
        playTweener.Join(textBg1.rectTransform.DOScale(1, 0.5f).SetEase(Ease.OutBack));
        playTweener.AppendCallback(() =>
        {
            text1.StartEffect("When will you divorce?",()=> {
                isActive = true;
            });
        });
    }

    private void HideStory1()
    {
        playTweener = DOTween.Sequence();
        // The mask reaches 0.9 at 0.8s, and the callback at 0.6s swaps containers while the screen
        // is already mostly covered.
        playTweener.Append(mask.DOFade(0.9f, 0.8f));
        playTweener.InsertCallback(0.6f,()=>
        {
            container1.gameObject.SetActive(false);
            ShowStory2();
        });
    }

    private void ShowStory2()
    {
        playTweener = DOTween.Sequence();
        playTweener.Append(mask.DOFade(0, 0.8f));
        playTweener.Append(textBg2.DOFade(1, 0.15f));
        playTweener.Join(textBg2.rectTransform.DOScale(1, 0.5f).SetEase(Ease.OutBack));
        // Nested after the 0.8s mask fade and the 0.5s bubble pop, so the text starts at about
        // 1.3s.
        Sequence subTweener = DOTween.Sequence();
        subTweener.AppendCallback(() =>
        {
            text2.StartEffect(" Where is Ivy, my wife? ", () => {
                isActive = true;
            });
        });
        playTweener.Append(subTweener);
    }

    private void HideStory2()
    {
        playTweener = DOTween.Sequence();
        playTweener.Append(mask.DOFade(0.9f, 0.8f));
        playTweener.InsertCallback(0.6f, () =>
        {
            container2.gameObject.SetActive(false);
            ShowStory3();
        });
    }

    private void ShowStory3()
    {
        playTweener = DOTween.Sequence();
        playTweener.Append(mask.DOFade(0, 0.8f));
        playTweener.Append(textBg3_2.DOFade(1, 0.15f));
        playTweener.Join(textBg3_2.rectTransform.DOScale(1, 0.5f).SetEase(Ease.OutBack));
        Sequence subTweener = DOTween.Sequence();
        subTweener.AppendCallback(() =>
        {
            // Story 3 chains two bubbles: when text3_2 finishes, textBg3_1 pops, and only the end
            // of text3_1 re-enables the button.
            text3_2.StartEffect("My wife disappeared, I need your help.", () => {
                Sequence st = DOTween.Sequence();
                st.Append(textBg3_1.DOFade(1, 0.15f));
                st.Join(textBg3_1.rectTransform.DOScale(1, 0.5f).SetEase(Ease.OutBack));
                st.AppendCallback(() =>  { 
                    text3_1.StartEffect("We will be there soon.", () =>
                    {
                        isActive = true;
                    });
                    
                });
            });
        });
        playTweener.Append(subTweener);
    }
    public override void Dispose()
    {
        UnRegisterUIEvents();
        // Kills without completing, so pending callbacks such as a queued ShowStory2 do not run
        // after the scene is disposed.
        playTweener.Kill(false);
        playTweener = null;
        base.Dispose();
    }
    private void RegisterUIEvents()
    {
        nextButton.onClick.AddListener(OnNextClicked);
    }

    private void UnRegisterUIEvents()
    {
        // RemoveAllListeners clears only listeners added from code, such as OnNextClicked.
        nextButton.onClick.RemoveAllListeners();
    }

    private void OnNextClicked()
    {
        if (!isActive)
            return;
        isActive = false;
        currentStep++;
        if(currentStep == 1)
        {
            SoundHelper.DialogAppear();
            HideStory1();
        }else if(currentStep == 2)
        {
            SoundHelper.DialogAppear();
            HideStory2();
        }
        else if(currentStep == 3)
        {
            SoundHelper.DialogAppear();
            // The third step reads the level for GameData.CurrentLevelOrder to choose between the
            // find game and the regular game; both use the Blind transition.
            var vo = GameData.GetLevelInfoByOrder(GameData.CurrentLevelOrder);
            if (vo.isFindeMode())
            {
                SceneNavigator.GoFindGame(TransitionType.Blind);
            }
            else
            {
                SceneNavigator.GoGame(TransitionType.Blind);
            }
        }

    }

    /// <summary>
    /// Left empty, so pressing Escape with no dialog to close does nothing in this scene.
    /// </summary>
    protected override void GoBack()
    {
        
    }


}
