/*
 * Shows a message that fades in over 0.2 s, stays for 5 s and then hides itself. A message that
 * arrives while another is showing is dropped, and an empty one hides the tip at once.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 操作区的提示
/// </summary>
public class Tip : MonoBehaviour {
    [SerializeField]
    private CanvasGroup canvasGroup;
    [SerializeField]
    private Text messageText;

    private Sequence tweener;

    public void ShowMessage(string message) {
        if (string.IsNullOrEmpty(message)) {
            this.Hide();
        } else if (null == this.tweener) {
            this.canvasGroup.alpha = 0;
            this.messageText.text = message;
            this.gameObject.SetActive(true);
            this.tweener = DOTween.Sequence();
            this.tweener.Append(this.canvasGroup.DOFade(1, 0.2f));
            this.tweener.AppendInterval(5);
            this.tweener.OnComplete(() => this.Hide());
        }
    }

    public void Hide() {
        // Killed without completing, so OnComplete does not call Hide a second time.
        this.tweener.Kill(false);
        this.tweener = null;
        this.gameObject.SetActive(false);
    }
}
