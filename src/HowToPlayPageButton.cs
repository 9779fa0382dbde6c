using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A page button of the how-to-play dialog: a click sends "which_how_to_play_anim_to_play" with
/// its page (0, 1 or 2).
/// </summary>
public class HowToPlayPageButton : MonoBehaviour
{
	[SerializeField]
	private int page;

	private void Start()
	{
		GetComponent<Button>().onClick.AddListener(OnClicked);
	}

	private void OnClicked()
	{
		Reg.EventBus.DispatchEvent<int>("which_how_to_play_anim_to_play", page);
	}
}
