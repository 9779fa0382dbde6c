using UnityEngine;

/// <summary>
/// On/off look of a switch button: one of two children is shown.
/// </summary>
public class Switch : MonoBehaviour
{
	[SerializeField]
	private GameObject onObject;
	[SerializeField]
	private GameObject offObject;

	/// <summary>
	/// Shows the on look for true and the off look for false.
	/// </summary>
	public void Reset(bool isOn)
	{
		onObject.SetActive(isOn);
		offObject.SetActive(!isOn);
	}
}
