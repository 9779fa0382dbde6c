/*
 * Shows one level button in the level list and picks its look by comparing its level order with
 * the highest passed level. SetData must run before the owning page reads IsUnlocked or
 * LevelOrder. Dispose removes the click listeners that the page adds.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///    标准的关卡列表Item
/// </summary>
public class LevelListItem : MonoBehaviour
{
    [SerializeField]
    private Text levelText;

    [SerializeField]
    private Image stateImage; // 背景图

    [SerializeField]
    private Image passImage;

    [SerializeField]
    private Image maskImage;

    [SerializeField]
    private Image lockImage;

    [SerializeField]
    private Image findImage;

    [SerializeField]
    private Sprite[] stateSprites;

    public LevelVO LevelVo { get; private set; }
    public int LevelOrder { get; private set; }
    public bool IsUnlocked { get; private set; }
    public Button MyButton;

    public void SetData(int levelOrder)
    {
        LevelOrder = levelOrder;
        LevelVo = GameData.GetLevelInfoByOrder(LevelOrder);

        // The level after the highest passed one is playable too. With 5 passed, orders 1 to 6 are
        // unlocked, 1 to 5 also get the pass mark, and 7 onward are locked.
        int nextLevelOrder =  GameData.MaxPassedLevel + 1;
        if (LevelOrder <= nextLevelOrder)
        {
            IsUnlocked = true;
            stateImage.sprite = stateSprites[0];
            levelText.text = LevelOrder.ToString();

            if (LevelOrder < nextLevelOrder)
            {
                passImage.gameObject.SetActive(true);
            }

            if (GameData.GetLevelInfoByOrder(LevelOrder).isFindeMode())
            {
                findImage.gameObject.SetActive(true);
            }
        }
        else
        {
            levelText.text = string.Empty;
            // Locked items also lose interaction here, on top of getting no click listener from
            // the page.
            MyButton.interactable = false;
            stateImage.sprite = stateSprites[1];
        }
        stateImage.SetNativeSize();
    }

    public void Dispose()
    {
        MyButton.onClick.RemoveAllListeners();
        LevelVo = null;
    }
}
