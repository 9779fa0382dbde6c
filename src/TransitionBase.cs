/*
 * Base class for full-screen transitions that are loaded from Resources and played as enter, then
 * exit. DoTransition wires the callbacks: when enter finishes, the caller's callback runs once and
 * exit starts; when exit finishes, the object is destroyed. A static counter tracks transitions
 * between OnEnter and their exit or destruction, so IsInTransition can report whether any is in
 * progress.
 */
using System;
using DG.Tweening;
using UnityEngine;

public abstract class TransitionBase : MonoBehaviour
{
	public Action <TransitionType> OnEnterDidFinish;
	public Action <TransitionType> OnExitDidFinish;
	protected Sequence tweener;

	static int currentCount = 0;
	/// <summary>
	/// isAdded makes each instance count at most once, however many times OnEnter runs.
	/// </summary>
	private bool isAdded = false;

	public abstract TransitionType TransitionType { get; }

	public static void DoTransition(TransitionType transitionType, Action callback = null)
	{
		// The prefab path is "Transitions/" plus the enum name; a missing prefab makes Instantiate
		// fail.
		TransitionBase pfb =	Resources.Load<TransitionBase>(string.Format("Transitions/{0}", transitionType));
		TransitionBase transition = GameObject.Instantiate<TransitionBase>(pfb);
		transition.Initialize ();
        transition.OnEnterDidFinish = transType =>
        {
            callback?.Invoke();
			// Cleared so that a second enter completion cannot run the callback again.
			callback = null;
            transition.OnExit();
        };
        transition.OnExitDidFinish = transType =>
        {
            transition.DestroySelf();
            transition = null;
        };
        transition.OnEnter();
	}

	public static bool IsInTransition()
	{
		return currentCount > 0;
	}

    public virtual void Initialize()
    {
        
    }

	protected virtual void OnDestroy()
	{
		KillTween ();
		if(isAdded)
		{
			currentCount--;
			isAdded = false;
		}

		if(null != OnEnterDidFinish)
		{
			OnEnterDidFinish = null;
		}
		if(null != OnExitDidFinish)
		{
			OnExitDidFinish = null;
		}
	}

	protected virtual void Awake()
	{
		// Needs a Canvas on the same object; otherwise canvas is null and the next line throws.
		Canvas canvas = GetComponent<Canvas> ();
		canvas.worldCamera = Camera.main;
		canvas.sortingLayerName = "Transition";
	}

	protected void KillTween()
	{
		tweener?.Kill ();
		tweener = null;
	}

	public virtual void OnEnter ()
	{
		if(!isAdded)
		{
			isAdded = true;
			currentCount++;
		}
	}

	public virtual void OnExit()
	{
	}

	protected virtual void OnEnterComplete ()
	{
		OnEnterDidFinish?.Invoke (TransitionType);
	}

	protected virtual void OnExitComplete()
	{
		if(isAdded)
		{
			currentCount--;
			isAdded = false;
		}
		OnExitDidFinish?.Invoke (TransitionType);
	}

	public void DestroySelf()
	{
		Destroy (gameObject);
	}

	protected void SetActive (bool active)
	{
		gameObject.SetActive (active);
	}
}
