/*
 * Announces a received gift item. Initialize shows the bomb sprite when ItemName is exactly "bomb"
 * and the hint sprite for any other name. It then sizes the image to that sprite and writes the
 * item name plus a "Got N name" line. Both buttons only close the dialog, and WillClose removes
 * their listeners.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GiftRemindDialogContext : DialogContext
{
    public GiftRemindDialogContext() : base(null)
    {

    }

    public string ItemName { get; set; }

    public int ItemCount { get; set; }
}

public class GiftRemindDialog : DialogBase<GiftRemindDialogContext>
{
    [SerializeField]
    private Image image;

    [SerializeField]
    private Text remindText;

    [SerializeField]
    private Text messageText;

    [SerializeField]
    public Button claimBtn;

    [SerializeField]
    public Button closeBtn;

    [SerializeField]
    private Sprite bombSprite;

    [SerializeField]
    private Sprite hintSprite;

    private bool isRewarded;

    public override DialogType DialogType
    {
        get
        {
            return DialogType.GiftRemindDialog;
        }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);

        // The comparison is exact and case-sensitive, so "Bomb" or null falls through to the hint
        // sprite.
        if (dialogContext.ItemName == "bomb") 
        {
            image.sprite = bombSprite;
        }
        else 
        {
            image.sprite = hintSprite;
        }
        
        image.SetNativeSize();

        remindText.text = dialogContext.ItemName;
        // "s" is added only when the count is above 1: count 3 with "bomb" gives "Got 3 bombs",
        // while count 1 gives "Got 1 bomb".
        messageText.text = string.Format("Got {0} {1}{2}", dialogContext.ItemCount, dialogContext.ItemName, dialogContext.ItemCount > 1 ? "s" : string.Empty);
        
        closeBtn.onClick.AddListener(OnCloseClicked);
        claimBtn.onClick.AddListener(OnCloseClicked);
    }

    public void OnCloseClicked() 
    {
        Close();
    }

    protected override void WillClose()
    {
        base.WillClose();
        closeBtn.onClick.RemoveAllListeners();
        claimBtn.onClick.RemoveAllListeners();
    }
}
