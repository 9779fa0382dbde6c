/*
 * Blinks an underline image on and off, or holds it at a fixed alpha. StartAnim builds a looping
 * sequence only when none exists, so repeated calls do not stack tweens. SetAlpha and StopAnim
 * kill the sequence, and StopAnim also hides the object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Cursor : MonoBehaviour
{
    [SerializeField]
    private Image underlineImage;

    private Sequence tweener;

    public void Dispose()
    {
        this.tweener.Kill(false);
        this.tweener = null;
    }

    public void SetAlpha(float alpha)
    {
        tweener.Kill(false);
        tweener = null;
        UnityUtil.SetAlpha(this.underlineImage, alpha);
        SetActive(true);
    }

    public void StartAnim()
    {
        if (this.tweener == null)
        {
            SetActive(true);
            // One cycle is transparent for 0.4 s, then opaque for 0.6 s, and repeats forever.
            // SetUpdate(true) keeps it running while Time.timeScale is zero.
            this.tweener = DOTween.Sequence();
            this.tweener.AppendCallback(() => UnityUtil.SetAlpha(this.underlineImage, 0));
            this.tweener.AppendInterval(0.4f);
            this.tweener.AppendCallback(() => UnityUtil.SetAlpha(this.underlineImage, 1));
            this.tweener.AppendInterval(0.6f);
            this.tweener.SetLoops(-1, LoopType.Restart);
            this.tweener.SetUpdate(true);
        }
        SetActive(true);
    }

    public void StopAnim()
    {
        this.tweener.Kill(false);
        this.tweener = null;
        SetActive(false);
    }

    public void SetActive(bool value)
    {
        if (gameObject.activeSelf != value)
            gameObject.SetActive(value);
    }
}
