/*
 * Shows a popup for a found clue. Collect instantiates the popup prefab under a parent, stores the
 * completion action and fills the image and text. The popup grows and fades in over animDuration.
 * It hides five seconds later or when tapped, whichever comes first, and isHiding turns the second
 * request into a no-op. Hiding fades and shrinks everything and destroys the object when the tween
 * ends.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ClueCollection : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup canvasGroup;
    [SerializeField]
    private Image clueImage;
    [SerializeField]
    private Text clueText;

    private bool isHiding = false;
    private Action onCompletion;
    private float animDuration = 0.4f;

    public static void Collect(Transform parent, int storyId, Sprite clueSprite, Clue clue, Action completion)
    {
        GameObject prefab = Resources.Load<GameObject>("Prefabs/ClueCollection");
        prefab = Instantiate(prefab, parent);

        ClueCollection clueCollection = prefab.GetComponent<ClueCollection>();
        clueCollection.onCompletion = completion;
        clueCollection.ShowClue(storyId, clueSprite, clue.Text);
    }

    public void ShowClue(int storyId, Sprite clueSprite, string text)
    {
        //显示
        clueImage.sprite = clueSprite;
        // A null or empty clue text falls back to a placeholder, so the label does not show blank.
        clueText.text = string.IsNullOrEmpty(text) ? "Emmm..." : text;

        PlayAnim();
    }

    private void PlayAnim()
    {
        //重置
        clueImage.transform.localScale = Vector2.one/5;
        clueImage.SetAlpha(0);
        clueText.SetAlpha(0);
        canvasGroup.alpha = 0;

        Sequence seq = DOTween.Sequence();
        //缩放
        seq.Append(clueImage.transform.DOScale(1, animDuration).SetEase(Ease.OutFlash))
            .Join(clueImage.DOFade(1, animDuration).SetEase(Ease.OutFlash))
            .Join(canvasGroup.DOFade(1, animDuration))
            .Join(clueText.DOFade(1, animDuration));

        //5秒后自动隐藏
        Timer.Schedule(5, () =>
        {
            HideAnim();
        }, this);
    }

    private void HideAnim()
    {
        if (isHiding)
        {
            return;
        }
        isHiding = true;

        Sequence seq = DOTween.Sequence();
        seq.Join(clueText.DOFade(0, animDuration))
            .Join(clueImage.transform.DOScale(0, animDuration).SetEase(Ease.InBack))
            .Join(clueImage.DOFade(0, animDuration).SetEase(Ease.InBack))
            .Join(canvasGroup.DOFade(0, animDuration))
            .OnComplete(() =>
            {
                Destroy(this.gameObject);
            });

        if (onCompletion != null)
        {
            // With animDuration at 0.4 the completion runs 0.2 s after hiding starts, halfway
            // through the hide tween. The caller can therefore react before the popup is gone.
            Timer.Schedule(animDuration - 0.2f, onCompletion, this);
        }
    }

    //点击后隐藏提示
    public void OnTap()
    {
        //隐藏
        HideAnim();
    }

}
