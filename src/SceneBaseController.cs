using UnityEngine;
using System;

/// <summary>
/// The regulations:
///     1, Every gui scene should be a class which derives from SceneBaseController, and
///         there should be only one derived class per scene.
///     2, Instantiate all the sub gameObject, send messages to those gameObject, access their components
///         or utilized their functions all in Initialize() function.But, when register events or
///         add listeners, that should be called in Awake() or Start().
///     3, Call the dispose Function manually for these gameObjects which will not be destroyed 
///         automatically when the controller itself was destroyed.
///     4, If the derived class inherit any other classes which also derive from SceneBaseController, only
///         the top-level parent SceneBaseController should be called..
/// </summary>
public abstract class SceneBaseController : MonoBehaviour, IDisposable
{
    private void Awake()
    {
        // Every scene controller registers itself with the navigator on Awake, before any
        // Initialize call.
        SceneNavigator.ChangeScene(this);
        BroadcastMessage("OnCreate", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Initialize with the specified context.
    /// </summary>
    /// <param name="context">Context.</param>
    public virtual void Initialize(SceneContext context)
    {
    }

    /// <summary>
    /// Dispose the current scene.
    /// </summary>
    public virtual void Dispose()
    {
    }

    protected virtual void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
			OnEscape();
        }

    }

	protected virtual void OnEscape()
	{
	    // Escape is ignored during scene transitions; otherwise it first closes the top dialog,
	    // and only falls through to GoBack when no dialog took it.
	    if (!TransitionBase.IsInTransition())
	    {
            if (!DialogManager.TryToCloseDialog())
            {
                GoBack();
            }
        }
	}

    protected abstract void GoBack();

}

public abstract class SceneBaseController<T> : SceneBaseController where T : SceneContext
{

    protected T sceneContext;


    public override void Initialize(SceneContext context)
    {
        // Becomes null if the context is not a T.
        sceneContext = context as T;
        base.Initialize(context);
    }


    public override void Dispose()
    {
        // The base Dispose runs before sceneContext is cleared.
        base.Dispose();
        sceneContext = null;
    }

}
