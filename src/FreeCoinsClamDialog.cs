/*
 * Offers a free-coin reward. Initialize reads the amount once and shows it as "+N". The claim
 * button, the close button and the back key (through OnEscapeClose) all call OnClamClicked, which
 * adds the coins and closes. A light image spins without end while the dialog is open.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FreeCoinsClamDialog : DialogBase
{
    [SerializeField]
    private Button clamButton;

    [SerializeField]
    private Button closeButton;

    [SerializeField]
    private Text explainText;

    [SerializeField]
    private Image lightImage;
    
    private int coins;

    public override DialogType DialogType
    {
        get
        {
            return DialogType.FreeCoinsClamDialog;
        }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);

        // The amount is fixed here, so a claim later grants exactly the number shown.
        coins = FreeCoinRewardUtil.Instance.GetRewardNum();

        explainText.text = string.Format("+{0}",coins);

        clamButton.onClick.AddListener(OnClamClicked);
        // The close button (and the back key) also grants the coins, so dismissing the dialog still
        // claims the reward.
        closeButton.onClick.AddListener(OnClamClicked);
    }

    protected override void WillClose()
    {
        base.WillClose();
        clamButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();
    }

    protected override void DoOpenAction()
    {
        base.DoOpenAction();
        LightImageAnim();
    }

    public override void OnEscapeClose()
    {
        OnClamClicked();
    }

    private void OnClamClicked()
    {
        AddCoinsAnimate.AddCoins(coins);
        Close();
    }

    private void LightImageAnim() 
    {
        tweener = DOTween.Sequence();
        // Rotates the light to 180 degrees around z over 3.8 seconds at constant speed, and
        // SetLoops(-1) repeats this without end.
        tweener.Append(lightImage.transform.DORotate(new Vector3(0, 0, 180), 3.8f, RotateMode.Fast).SetEase(Ease.Linear));
        tweener.SetLoops(-1);
    }
}
