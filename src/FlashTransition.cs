/*
 * Fades a full-screen image to black on enter and back to transparent on exit, each fade taking
 * 0.16 s.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class FlashTransition : TransitionBase
{
    [SerializeField]
    private Image targetImage;

    public override TransitionType TransitionType { get { return TransitionType.Flash; } }

    public override void OnEnter()
    {
		KillTween ();
		base.OnEnter ();
        targetImage.color = Color.black;
		UnityUtil.SetAlpha (targetImage, 0);
        tweener = DOTween.Sequence();
		tweener.Append (targetImage.DOFade (1, 0.16f));
		// SetUpdate(true) runs the fade independently of Time.timeScale, so it still plays while
		// the game is paused.
		tweener.SetUpdate (true);
		tweener.OnComplete(() =>
		{
			OnEnterDidFinish?.Invoke (TransitionType);
		});
    }

    public override void OnExit()
    {
		KillTween ();
		tweener = DOTween.Sequence ();
		tweener.Append (targetImage.DOFade (0, 0.16f));
		tweener.SetUpdate (true);
		tweener.OnComplete (() =>
		{
			OnExitDidFinish?.Invoke (TransitionType);
		});		
    }
}
