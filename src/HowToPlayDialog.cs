/*
 * Drives a how-to-play dialog that shows one looping tutorial animation at a time. Initialize
 * starts the first page's DOTween sequence and subscribes to an event-bus message carrying a page
 * number. WhichHowToPlayAnimToPlay then rebuilds the sequence for that page and kills the other
 * two, so only one loop runs. Each sequence opens with zero-duration tweens and callbacks that
 * reset the UI, then plays finger taps that toggle image objects, and loops forever. WillClose
 * unsubscribes from the event and kills all three sequences.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using Core.Event;

public class HowToPlayDialog : DialogBase<DialogContext>
{
	public override DialogType DialogType
	{
		get
		{
			return DialogType.HowToPlayDialog;
		}
	}

    /// <summary>
    /// The first page reveals these letters one per tap and later swaps each for its wrong version,
    /// so both arrays need at least 4 elements.
    /// </summary>
    [SerializeField] private GameObject[] letterImages;
    [SerializeField] private GameObject[] wrongLetterImages;
    /// <summary>
    /// The third page needs recallImages to have at least 3 elements and writeCurrectImages and
    /// greenCurrectImages at least 4, since greenCurrectImages[index + 1] reaches index 3.
    /// </summary>
    [SerializeField] private GameObject[] recallImages;
    [SerializeField] private GameObject[] writeCurrectImages;
    [SerializeField] private GameObject[] greenCurrectImages;
    [SerializeField] private GameObject finger1, finger3;
    [SerializeField] private ParticleSystem bombParticle;
    [SerializeField] private RectTransform grayImage;

    private Sequence tweenerOne, tweenerTwo, tweenerThree;
    /// <summary>
    /// index is the page whose sequence is running. It starts at 0 to match the first page started
    /// by Initialize. animIndex holds the last page number received.
    /// </summary>
    private int index, animIndex;

    public void OnCloseClicked()
	{
		Close ();
	}

	public override void Initialize (DialogContext context)
	{
		base.Initialize(context);
        
        // Starts the first page before any page event arrives, which matches index's initial value
        // of 0.
        HowToPlayAnimOne(tweenerOne);
        Reg.EventBus.AddEventListener("which_how_to_play_anim_to_play", WhichHowToPlayAnimToPlay);
    }

	protected override void WillClose()
	{
        Reg.EventBus.RemoveEventListener("which_how_to_play_anim_to_play", WhichHowToPlayAnimToPlay);
        // The endless page animations stop with the dialog.
        tweenerOne.Kill();
        tweenerTwo.Kill();
        tweenerThree.Kill();
        base.WillClose();
	}

    private void HowToPlayAnimOne(Sequence sequence)
    {
        // Builds a fresh sequence on every call; on a page switch the caller kills the old
        // tweenerOne first, so two loops never drive finger1.
        tweenerOne = DOTween.Sequence();

        // Zero-duration tweens at time 0 return finger1 to full size and its start position at the
        // start of every loop.
        tweenerOne.Join(finger1.transform.DOScale(1f, 0f));
        tweenerOne.Join(finger1.transform.DOLocalMove(new Vector3(-60f, -54f, 0f), 0f));

        // Hides every letter and its wrong version so each loop starts blank. The copy in index
        // binds each callback to its own element rather than to the shared loop variable's final
        // value.
        for (int i = 0; i < 4; i++)
        {
            var index = i;
            tweenerOne.AppendCallback(() => wrongLetterImages[index].SetActive(false));
            tweenerOne.AppendCallback(() => letterImages[index].SetActive(false));
        }

        tweenerOne.AppendInterval(0.5f);

        // Each tap shrinks the finger to 0.8, reveals the next letter and restores scale 1. The
        // finger then dips to y -135, slides to the next x (245, 381, then -239) and rises to y
        // -54 before the next tap.
        tweenerOne.Append(finger1.transform.DOScale(0.8f, 0.2f));
        tweenerOne.AppendCallback(() => letterImages[0].SetActive(true));
        tweenerOne.Append(finger1.transform.DOScale(1f, 0.2f));
        tweenerOne.Append(finger1.transform.DOLocalMoveY(-135f, 0.1f));
        tweenerOne.Append(finger1.transform.DOLocalMoveX(245f, .5f));
        tweenerOne.Append(finger1.transform.DOLocalMoveY(-54f, 0.1f));
        tweenerOne.Append(finger1.transform.DOScale(0.8f, 0.2f));
        tweenerOne.AppendCallback(() => letterImages[1].SetActive(true));
        tweenerOne.Append(finger1.transform.DOScale(1f, 0.2f));
        tweenerOne.Append(finger1.transform.DOLocalMoveY(-135f, 0.1f));
        tweenerOne.Append(finger1.transform.DOLocalMoveX(381f, .5f));
        tweenerOne.Append(finger1.transform.DOLocalMoveY(-54f, 0.1f));
        tweenerOne.Append(finger1.transform.DOScale(0.8f, 0.2f));
        tweenerOne.AppendCallback(() => letterImages[2].SetActive(true));
        tweenerOne.Append(finger1.transform.DOScale(1f, 0.2f));
        tweenerOne.Append(finger1.transform.DOLocalMoveY(-135f, 0.1f));
        tweenerOne.Append(finger1.transform.DOLocalMoveX(-239f, .5f));
        tweenerOne.Append(finger1.transform.DOLocalMoveY(-54f, 0.1f));
        tweenerOne.Append(finger1.transform.DOScale(0.8f, 0.2f));
        tweenerOne.AppendCallback(() => letterImages[3].SetActive(true));
        tweenerOne.Append(finger1.transform.DOScale(1f, 0.2f));

        tweenerOne.AppendInterval(0.4f);

        // After a 0.4 s pause every letter is swapped for its wrong version, which stays shown for
        // 1 s before the loop resets.
        for (int i = 0; i < 4; i++)
        {
            var index = i;
            tweenerOne.AppendCallback(() => wrongLetterImages[index].SetActive(true));
            tweenerOne.AppendCallback(() => letterImages[index].SetActive(false));
        }

        tweenerOne.AppendInterval(1f);
        // A loop count of -1 repeats forever, so only Kill stops the sequence.
        tweenerOne.SetLoops(-1);

    }

    private void HowToPlayAnimTwo()
    {
        tweenerTwo = DOTween.Sequence();

        // Returns the gray image to scale 1 and hides the particle at time 0, so each loop
        // restarts the pulse.
        tweenerTwo.Join(grayImage.transform.DOScale(1f, 0f));
        tweenerTwo.AppendCallback(() => bombParticle.gameObject.SetActive(false));

        tweenerTwo.AppendInterval(0.5f);

        tweenerTwo.Append(grayImage.transform.DOScale(1.1f, 0.1f));
        tweenerTwo.Append(grayImage.transform.DOScale(0f, 0.5f));
        // InsertCallback takes an absolute time. The pulse to 1.1 runs from 0.5 to 0.6 s and the
        // shrink to 0 from 0.6 to 1.1 s, so the particle plays as the pulse begins. With the
        // trailing 0.5 s interval, one loop lasts 1.6 s.
        tweenerTwo.InsertCallback(0.5f
            , () => 
            {
                bombParticle.gameObject.SetActive(true);
                bombParticle.Play();
            });

        tweenerTwo.AppendInterval(0.5f);

        tweenerTwo.SetLoops(-1);
    }

    private void HowToPlayAnimThree()
    {
        tweenerThree = DOTween.Sequence();

        // Places finger3 at its start point and full size at time 0 of each loop.
        tweenerThree.Join(finger3.transform.DOLocalMove(new Vector3(6f, 158f, 0f), 0f));
        tweenerThree.Join(finger3.transform.DOScale(1f, 0f));

        // Sets the starting state: recall images shown, all written and green images hidden.
        // greenCurrectImages[0] is hidden on every pass, and writeCurrectImages[3] is hidden after
        // the loop.
        for (int i = 0; i < 3; i++)
        {
            var index = i;
            tweenerThree.AppendCallback(() => recallImages[index].SetActive(true));
            tweenerThree.AppendCallback(() => greenCurrectImages[index + 1].SetActive(false));
            tweenerThree.AppendCallback(() => greenCurrectImages[0].SetActive(false));
            tweenerThree.AppendCallback(() => writeCurrectImages[index].SetActive(false));
        }

        tweenerThree.AppendCallback(() => writeCurrectImages[3].SetActive(false));

        tweenerThree.AppendInterval(.9f);

        // On the first press the recall images vanish and the first written image appears.
        tweenerThree.Append(finger3.transform.DOScale(0.8f, 0.2f));

        for (int i = 0; i < 3; i++)
        {
            var index = i;
            tweenerThree.AppendCallback(() => recallImages[index].SetActive(false));
        }

        tweenerThree.AppendCallback(() => writeCurrectImages[0].SetActive(true));
        tweenerThree.Append(finger3.transform.DOScale(1f, 0.2f));
        // Three more taps show written images 1 to 3: at (-234, -57), then at x 97, then at x 255.
        tweenerThree.Append(finger3.transform.DOLocalMove(new Vector3(-234f, -57f, 0f), 0.3f));
        tweenerThree.Append(finger3.transform.DOScale(0.8f, 0.2f));
        tweenerThree.AppendCallback(() => writeCurrectImages[1].SetActive(true));
        tweenerThree.Append(finger3.transform.DOScale(1f, 0.2f));
        tweenerThree.Append(finger3.transform.DOLocalMoveY(-135f, 0.1f));
        tweenerThree.Append(finger3.transform.DOLocalMoveX(97f, .5f));
        tweenerThree.Append(finger3.transform.DOLocalMoveY(-54f, 0.1f));
        tweenerThree.Append(finger3.transform.DOScale(0.8f, 0.2f));
        tweenerThree.AppendCallback(() => writeCurrectImages[2].SetActive(true));
        tweenerThree.Append(finger3.transform.DOScale(1f, 0.2f));
        tweenerThree.Append(finger3.transform.DOLocalMoveY(-135f, 0.1f));
        tweenerThree.Append(finger3.transform.DOLocalMoveX(255f, .5f));
        tweenerThree.Append(finger3.transform.DOLocalMoveY(-54f, 0.1f));
        tweenerThree.Append(finger3.transform.DOScale(0.8f, 0.2f));
        tweenerThree.AppendCallback(() => writeCurrectImages[3].SetActive(true));
        tweenerThree.Append(finger3.transform.DOScale(1f, 0.2f));
        tweenerThree.AppendInterval(0.4f);

        // Each written image is replaced by its green version, which is held for 1.3 s.
        for (int i = 0; i < 4; i++)
        {
            var index = i;
            tweenerThree.AppendCallback(() => writeCurrectImages[index].SetActive(false));
            tweenerThree.AppendCallback(() => greenCurrectImages[index].SetActive(true));
        }

        tweenerThree.AppendInterval(1.3f);

        // Restores the recall images and hides the green ones, so the frame at the end of a loop
        // matches the next loop's start.
        for (int i = 0; i < 3; i++)
        {
            var index = i;
            tweenerThree.AppendCallback(() => recallImages[index].SetActive(true));
            tweenerThree.AppendCallback(() => greenCurrectImages[index + 1].SetActive(false));
            tweenerThree.AppendCallback(() => greenCurrectImages[0].SetActive(false));
        }

        tweenerThree.SetLoops(-1);
    }

    /// <summary>
    /// Handles the page event. A value equal to index is ignored, so a running loop is not
    /// restarted. Values 0 and 1 select the first and second pages, and any other value selects the
    /// third. Example: with index 0 and an event value of 2, index becomes 2, tweenerThree is
    /// rebuilt, and tweenerOne and tweenerTwo are killed.
    /// </summary>
    void WhichHowToPlayAnimToPlay(AppEvent evt)
    {
        animIndex = evt.GetValue<int>();

        if (animIndex != index)
        {
            index = animIndex;

            if (animIndex == 0)
            {
                tweenerOne.Kill();
                HowToPlayAnimOne(tweenerOne);
                
                tweenerTwo.Kill();
                tweenerThree.Kill();
            }
            else if(animIndex == 1)
            {
                tweenerTwo.Kill();
                HowToPlayAnimTwo();

                tweenerOne.Kill();
                tweenerThree.Kill();
            }
            else
            {
                tweenerThree.Kill();
                HowToPlayAnimThree();

                tweenerOne.Kill();
                tweenerTwo.Kill();
            }
        }
    }
}
