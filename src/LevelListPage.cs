/*
 * Fills one page of the level list with items and, when an unlocked item is clicked, opens that
 * level in the find or normal game scene. SetLevelIndex must be called first, because Init reads
 * the page index and order range it stores. Init builds the items only once.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelListPage : MonoBehaviour
{
    [SerializeField]
    private LevelListItem levelListItem;

    [SerializeField]
    private ScrollRect scrollRect;

    private bool isBuilt = false;

    private int levelIndex = 0;
    private int lastChapterStartOrder = 0;
    private int startNum = 0;
    private int endNum = 0;
    private int countPerPage = 12;

    public void Init()
    {
        // A page gets 11 slots instead of 12 when the range ends before the last chapter's start
        // and begins past 12. The count is recomputed on every call, even after the page is built.
        if (endNum < lastChapterStartOrder && startNum > 12)
        {
            countPerPage = 11;
        }
        else
        {
            countPerPage = 12;
        }

        if (isBuilt) return;

        // Example: start 1, page index 2, 12 per page gives orders 25 to 36.
        int start = startNum + levelIndex * countPerPage;
        int levelCount = GameData.GetLevelsCount();

        for (int i = 0; i < countPerPage; i++)
        {
            int order = start + i;

            // Stops at the last level, so the final page can hold fewer items.
            if (order > levelCount) break;

            var item = Instantiate(levelListItem, scrollRect.content);
            item.SetData(order);

            if (item.IsUnlocked)
            {
                item.MyButton.onClick.AddListener(() => OnItemClicked(item));
            }
        }
        isBuilt = true;
    }

    private void OnItemClicked(LevelListItem item)
    {
        SoundHelper.Button();
        if (GameData.TryGotoLevel(item.LevelOrder))
        {
            LevelVO vo = GameData.GetLevelInfoByOrder(item.LevelOrder);
            if (vo.isFindeMode())
            {
                SceneNavigator.GoFindGame(TransitionType.Blind);
            }
            else
            {
                SceneNavigator.GoGame(TransitionType.Blind);
            }
        }
        else
        {
            Reg.PlatformAPI.ShowToast(string.Format("Level {0} is not unlocked", item.LevelOrder));
        }
    }

    public void SetLevelIndex(int index, int order, int start, int end)
    {
        levelIndex = index;
        lastChapterStartOrder = order;
        startNum = start;
        endNum = end;
    }
}
