/*
 * Plays looping hand-and-halo tutorial animations with DOTween: either a tap on one point or a
 * move from one point to another. Each play call goes through SetActive, which kills the running
 * sequence first.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HandAnim : MonoBehaviour {

	#region Serialize Fields
	[SerializeField] private Image hand;
	[SerializeField] private Image halo;
	#endregion

	Sequence tweener;

	#region Public Methods
	public void SetActive(bool value) {
		tweener.Kill();
		tweener = null;
		hand.gameObject.SetActive(value);
		halo.gameObject.SetActive(value);
	}

	public void PlayHandMoveAnim(Vector3 clickPosition, Vector3 target) {
		SetActive(true);
		// Both ends get the same (1, -1) offset, so the path keeps the hand's distance from the
		// points.
		target += new Vector3(1, -1);

		hand.transform.position = clickPosition + new Vector3(1, -1);
		hand.transform.localScale = Vector3.one;
		UnityUtil.SetAlpha(hand, 1);

		halo.rectTransform.anchoredPosition = hand.rectTransform.anchoredPosition + new Vector2(-75, 72);
		halo.transform.localScale = Vector3.zero;
		UnityUtil.SetAlpha(halo, 1);

		// One loop lasts 1.4 s: a 0.2 s wait, a 1 s block in which the halo grows and fades while
		// the hand moves, then a 0.2 s hand fade. On each repeat, the callback restores the hand's
		// alpha after that fade.
		tweener = DOTween.Sequence();
		tweener.AppendInterval(0.2f);
		tweener.AppendCallback(() => {
			UnityUtil.SetAlpha(hand, 1);
		});
		tweener.Append(halo.transform.DOScale(Vector3.one * 1, 0.4f));
		tweener.Join(halo.DOFade(0, 0.4f));
		tweener.Join(hand.transform.DOMove(target, 1));
		tweener.Append(hand.DOFade(0, 0.2f));
		tweener.SetLoops(-1);
	}

	public void PlayHandClickAnim(Vector3 clickPosition) {
		SetActive(true);
		hand.transform.position = clickPosition + new Vector3(1, -1);
		UnityUtil.SetAlpha(hand, 1);

		halo.rectTransform.anchoredPosition = hand.rectTransform.anchoredPosition + new Vector2(-75, 72);
		halo.transform.localScale = Vector3.zero;
		UnityUtil.SetAlpha(halo, 1);

		tweener = DOTween.Sequence();
		// One tap loop lasts 0.8 s: the hand shrinks to 0.9, then grows back while the halo
		// pulses.
		tweener.Append(hand.transform.DOScale(Vector3.one * 0.9f, 0.4f));
		tweener.Append(halo.transform.DOScale(Vector3.one * 1, 0.4f));
		tweener.Join(halo.DOFade(0, 0.4f));
		tweener.Join(hand.transform.DOScale(Vector3.one, 0.4f));
		tweener.SetLoops(-1);
	}
	#endregion

}
