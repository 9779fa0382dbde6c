using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One star of the rate-us dialog. A click on its Button sends "update_rate_star" with its star
/// count, then "where_or_not_first_click".
/// </summary>
public class RateStarButton : MonoBehaviour
{
	/// <summary>
	/// 1 to 5.
	/// </summary>
	[SerializeField]
	private int star = 1;

	private void Start()
	{
		GetComponent<Button>().onClick.AddListener(OnClicked);
	}

	private void OnClicked()
	{
		Reg.EventBus.DispatchEvent<int>("update_rate_star", star);
		Reg.EventBus.DispatchEvent("where_or_not_first_click");
	}
}
