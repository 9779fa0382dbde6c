/*
 * Keeps a scene-wide static handle to a panel that starts hidden and is toggled with Show and
 * Hide.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlockLayer : MonoBehaviour
{
	public static BlockLayer Instance{ get; private set;}

	[SerializeField]
	private Canvas canvas;

	[SerializeField]
	private Image panel;

	// Use this for initialization
	void Awake()
	{
		Instance = this;
		panel.gameObject.SetActive(false);
	}

	void OnDestroy () 
	{
		Instance = null;
	}

	public void Show()
	{
		// The canvas camera is reassigned on every Show, so it follows whichever camera is main at
		// that moment.
		canvas.worldCamera = Camera.main;
		if(!panel.gameObject.activeSelf)
		{
			panel.gameObject.SetActive(true);
		}
	}

	public void Hide()
	{
		if(panel.gameObject.activeSelf)
		{
			panel.gameObject.SetActive(false);
		}
	}
}
