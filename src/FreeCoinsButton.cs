/*
 * Sets whether the button can be pressed, and shows its optional particle effect only while it
 * can.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreeCoinsButton : MonoBehaviour
{
    public Button MyButton;

    [SerializeField]
    private ParticleSystem particles;

    public void SetInteractable(bool interactable)
    {
        MyButton.interactable = interactable;
        if (null != particles)
            particles.gameObject.SetActive(interactable);
    }
}
