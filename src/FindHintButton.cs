/*
 * Holds the hint button's serialized images, text and Button. FindBottomBar attaches its click
 * handler to the public myButton, and that handler dispatches the click_hint event.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FindHintButton : MonoBehaviour
{

    [SerializeField]
    private Image hintImage;
    [SerializeField]
    private Image light;
    [SerializeField]
    private Image ad;
    [SerializeField]
    private Image freeHint;
    [SerializeField]
    private Text freeHintText;
	[SerializeField]
	public Button myButton;

    Sequence seq;
    private int lastFreeHintCount;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    public void PlayAnim()
    {

    }

    public void StopAnim()
    {

    }

}
