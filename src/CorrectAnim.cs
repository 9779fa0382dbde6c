using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Fills a circular image from empty to full when started, then stops.
/// </summary>
public class CorrectAnim : MonoBehaviour {

    private Image circleImg;
    private bool isStart = false;
    public float speed = 1;
    private float timeCounter = 0;

    void Start ()
    {
        circleImg = this.GetComponent<Image>();
        this.Play();
	}
	
	// Update is called once per frame
	void Update () {
        timeCounter += Time.deltaTime * speed;
        if (isStart)
        {
            // The step follows a sine of the time since Play, so it is not linear.
            circleImg.fillAmount += Mathf.Sin(timeCounter);
            if (circleImg.fillAmount >= 1)
            {
                isStart = false;
            }
        }
    }

    public void Play()
    {
        circleImg.fillAmount = 0;
        timeCounter = 0;
        isStart = true;
    }

    public void Stop()
    {
        circleImg.fillAmount = 1;
        isStart = false;
    }
}
