/*
 * Watch-ad tile that stores a click callback and runs it when its button is pressed. The dialog
 * enables or disables the button as ad availability changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShopWatchAd : MonoBehaviour {

    public Button watchButton;

    public Text numText;

    public void Start() {
        // The label is fixed at 60, the amount ShopDialog grants after a rewarded shop ad.
        numText.text = "60";
        coinLightTweener = coinsBgLight.rectTransform.DORotate(Vector3.forward * 10f, 1f);
        coinLightTweener.SetEase(Ease.Linear);
        coinLightTweener.SetLoops(-1, LoopType.Incremental);
    }

    private void OnDestroy() {
        if (coinLightTweener != null) {
            coinLightTweener.Kill();
        }
    }

    private Action callback;

    public void SetData(Action action) {
        callback = action;
    }

    public void ShowButton() {
        watchButton.interactable = true;
    }

    /// <summary>
    /// Only interactable is toggled; the button stays visible.
    /// </summary>
    public void HideButton() {
        watchButton.interactable = false;
    }

    public void OnWatchADButtonClick() {
        // A click before SetData does nothing.
        if (null != callback) {
            callback();
        }
    }

    [SerializeField]
    private Image coinsBgLight;
    private Tweener coinLightTweener;
}
