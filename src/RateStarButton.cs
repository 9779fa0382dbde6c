using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One star of the rate-us dialog. Pressing it sends "update_rate_star" with its star count and
/// releasing it sends "where_or_not_first_click". A click that came without a press (a tap on its
/// Button) sends both in that order.
/// </summary>
public class RateStarButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	/// <summary>
	/// 1 to 5.
	/// </summary>
	[SerializeField]
	private int star = 1;

	private bool isPressed;

	private void Start()
	{
		Button button = GetComponent<Button>();
		if (button != null)
		{
			button.onClick.AddListener(OnClicked);
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		isPressed = true;
		Reg.EventBus.DispatchEvent<int>("update_rate_star", star);
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		Reg.EventBus.DispatchEvent("where_or_not_first_click");
	}

	private void OnClicked()
	{
		if (isPressed)
		{
			// The press and the release were already sent.
			isPressed = false;
			return;
		}
		Reg.EventBus.DispatchEvent<int>("update_rate_star", star);
		Reg.EventBus.DispatchEvent("where_or_not_first_click");
	}
}
