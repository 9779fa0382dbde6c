/*
 * Switches scenes through a static API backed by one component instance that is set in Awake.
 * GotoScene disposes the current scene controller, optionally plays a transition prefab's enter
 * animation, then clears dialogs and loads the scene asynchronously. It waits until the new scene
 * registers itself through ChangeScene, initializes it with the context, then plays the exit
 * animation. IsInTransition stays true from the start of loading until the exit finishes, or until
 * initialization when there is no transition. ShowTransation plays the Blind transition around a
 * callback without changing scenes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class SceneNavigator : MonoBehaviour {

	public static bool IsInTransition
	{
		get;
		private set;
	}

	private static SceneBaseController currentScene;
	
	/// <summary>
	/// Set in Awake; the static Go methods call through it, so the navigator's object must have
	/// woken before any navigation.
	/// </summary>
	static SceneNavigator instance;
	
	TransitionBase currentTransition;

	void Awake(){
		instance = this;
	}
	
	public static void GoHome(TransitionType transitionType = TransitionType.None)
	{
		var context = new SceneContext("home","Home");
		GotoScene(context, transitionType);
	}
	
	public static void GoGame(TransitionType transitionType = TransitionType.None)
	{
		var context = new SceneContext("main","Main");
		GotoScene(context, transitionType);
	}
	
	public static void GoFindGame(TransitionType transitionType = TransitionType.None)
	{
		var context = new SceneContext("FindGame","FindGame");
		GotoScene(context, transitionType);
	}
	
	public static void GoStoryBg(TransitionType transitionType = TransitionType.None)
	{
		var context = new SceneContext("storyBg","StoryBg");
		GotoScene(context, transitionType);
	}
	
	/// <summary>
	/// Clearing currentScene is what the later wait depends on: it stays null until the new scene
	/// calls ChangeScene.
	/// </summary>
	private static void GotoScene(SceneContext context, TransitionType transitionType = TransitionType.None)
	{
		if( null != currentScene)
		{
			currentScene.Dispose();
			currentScene = null;
		}

		instance.LoadSceneAsync(context, transitionType);
	}
	
	private void LoadSceneAsync(SceneContext context, TransitionType transitionType){
		IsInTransition = true;
		
		// The prefab path is built from the enum name, e.g. Transitions/Blind; when no prefab
		// loads, the scene loads at once without an animation.
		var transition = Resources.Load<TransitionBase>(string.Format("Transitions/{0}", transitionType));
		if(null != transition){
			currentTransition = Instantiate(transition);
			// Kept across the scene load so that its exit animation can play in the new scene.
			DontDestroyOnLoad(currentTransition.gameObject);
			currentTransition.Initialize();
			
			// The lambda captures context, so once the enter animation finishes, loading starts
			// with the requested scene.
			currentTransition.OnEnterDidFinish += (TransitionType transType) => OnTransitionEnterDidFinish(context);
			currentTransition.OnExitDidFinish += OnTransitionExit;
			currentTransition.OnEnter();
		} else {
			OnTransitionEnterDidFinish(context);
		}
		
	}
	
	void OnTransitionEnterDidFinish(SceneContext context)
	{
		DialogManager.Clear();
		StartCoroutine(DoLoadActionAsync(context));
	}
	
	void OnTransitionExit(TransitionType transitionType){
		if( null != currentTransition){
			var transition = currentTransition;
			currentTransition = null;
			transition.DestroySelf();
		}
		
		IsInTransition = false;
	}
	
	IEnumerator DoLoadActionAsync(SceneContext context){
		var operation = SceneManager.LoadSceneAsync(context.BuildName);
		operation.allowSceneActivation = true;

		// Checks every frame until the loaded scene's controller calls ChangeScene; if none does,
		// this coroutine never finishes and IsInTransition stays true.
		yield return new WaitUntil(() => null != currentScene);
		
		currentScene.Initialize(context);
		
		// With a transition, IsInTransition is cleared later by OnTransitionExit, after the exit
		// animation.
		if(null != currentTransition){
			currentTransition.OnExit();
		} else {
			IsInTransition = false;
		}
	}
	
	public static void ChangeScene(SceneBaseController scene){
		currentScene = scene;
	}

	public static void ShowTransation(System.Action callback = null)
	{
		// Not kept across scene loads and not stored in currentTransition, so IsInTransition is
		// unaffected.
		var transition = Resources.Load<TransitionBase>(string.Format("Transitions/{0}", TransitionType.Blind));
		var trans = Instantiate(transition);
		
		trans.Initialize();
		trans.OnEnter();

		// The handler is set after OnEnter has started, and the callback is nulled after it runs,
		// so a repeated finish does not run it twice.
		trans.OnEnterDidFinish = (TransitionType type) => 
		{
			if (null != callback){
				callback();
				callback = null;
			}
			
			trans.OnExit();
		};
	}
}
