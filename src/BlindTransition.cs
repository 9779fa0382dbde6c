/*
 * Covers the screen with a row of tall image strips that flip into view one after another and flip
 * away in reverse order, each phase driven by its own DOTween sequence.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class BlindTransition : TransitionBase
{
	[SerializeField]
	private RectTransform container;
	[SerializeField]
	private float rotation;
	[SerializeField]
	private Image cellPrefab;
    private Image[] cellList;
	[SerializeField]
	private float cellSize = 200;

    public override TransitionType TransitionType { get { return TransitionType.Blind; } }

    public override void Initialize()
    {
		if(null == container)
		{
			container = GetComponent<RectTransform>();
		}
		// The strips are as tall as the container's diagonal, and the row is at least that wide,
		// so the rotated container stays covered. Example: 1080x1920 gives height ≈ 2203, count =
		// ceil(2203/200) = 12, leftMost = -1200, and strip 0 is centered at -1100.
		Vector2 size = container.rect.size;
		float height = size.magnitude;
		int count = Mathf.CeilToInt (height / cellSize);
		float totalWidth = count * cellSize;
		float leftMost = totalWidth * -0.5f;
        cellList = new Image[count];
        for (int i = 0; i < count; ++i)
        {
			Image img = Instantiate (cellPrefab);
			img.rectTransform.SetParent (container, false);
			img.rectTransform.sizeDelta = new Vector2 (cellSize, height);
			img.rectTransform.anchoredPosition = new Vector2(leftMost+(0.5f+i)*cellSize,0);
			cellList [i] = img;
        }
		container.localEulerAngles = Vector3.forward * rotation;
    }

    public override void OnEnter ()
	{
		KillTween ();
		base.OnEnter ();
		SetActive (true);
		tweener = DOTween.Sequence ();
		int count = cellList.Length;
		for(int i=0;i<count;++i)
		{
			// A strip turned 90° about Y is edge-on and invisible. Each strip starts 0.02 s after
			// the previous one, so 12 strips finish in 0.72 s.
			cellList [i].rectTransform.localEulerAngles = Vector3.up * 90;
			tweener.Insert (i * 0.02f, cellList [i].rectTransform.DOLocalRotate (Vector3.zero, 0.5f, RotateMode.FastBeyond360));
		}
		tweener.OnComplete (OnEnterComplete);
	}

	public override void OnExit ()
	{
		KillTween ();
		tweener = DOTween.Sequence ();
		int i = 0;
		int count = cellList.Length;
		for(int c=count-1;c>=0;c--)
		{
			cellList [c].rectTransform.localEulerAngles = Vector3.zero;
			tweener.Insert (i * 0.02f, cellList [c].rectTransform.DOLocalRotate (Vector3.up * 90, 0.5f, RotateMode.FastBeyond360));
			i++;
		}
		tweener.OnComplete (OnExitComplete);
	}

	protected override void OnExitComplete ()
	{
		// Destroying the object lets the base OnDestroy release the transition count that OnEnter
		// took.
		SetActive (false);
		OnExitDidFinish?.Invoke (TransitionType);
        DestroySelf();
	}

}
