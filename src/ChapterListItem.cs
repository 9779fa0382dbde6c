/*
 * Fills one chapter row from a ChapterInfo and opens that chapter's level list dialog when tapped.
 * Init compares the next playable level, GameData.MaxPassedLevel + 1, with the chapter's first
 * level order. Locked rows show "???", get no click handler and have a transparent cover. Dispose
 * clears the listeners Init added.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChapterListItem : MonoBehaviour
{
    [SerializeField]
    private Button myButton;
    [SerializeField]
    private Text chapterText;
    [SerializeField]
    private Text storyText;
    [SerializeField]
    private Image storyImage;

    private int startNumber;
    private int endNumber;
    private ChapterInfo _chapterInfo;

    public void Init(ChapterInfo chapterInfo)
    {
        _chapterInfo=chapterInfo;
        startNumber = chapterInfo.StartLevelOrder;
        endNumber = chapterInfo.EndLevelOrder;
        int index = chapterInfo.Index;
        string converPage = chapterInfo.ConverPage;
        string chapterName = chapterInfo.ChapterName;
        chapterText.text = $"{index.ToString()}.";
        // With MaxPassedLevel 9, a chapter starting at 10 unlocks (10 < 10 is false), while one
        // starting at 11 stays locked.
        if((GameData.MaxPassedLevel+1) < startNumber)
        {
            storyText.text = "???";
        }
        else
        {
            storyText.text = $"{chapterName}";
            myButton.onClick.AddListener(OnButtonClicked);
        }

        Sprite sprite = Resources.Load<Sprite>("GameStory/" + converPage);
        // The cover needs both a sprite under Resources/GameStory and an unlocked chapter.
        if (sprite != null && GameData.MaxPassedLevel + 1 >= startNumber)
            this.storyImage.sprite = sprite;
        else
            UnityUtil.SetAlpha(this.storyImage, 0);
    }

    public void Dispose()
    {
        myButton.onClick.RemoveAllListeners();
    }

    public void OnButtonClicked()
    {
        SoundHelper.Button();
        LevelListDialogContext context = new LevelListDialogContext(GameData.CurrentLevelOrder >= GameData.GetLevelsCount(), _chapterInfo, null);
        SceneNavigator.ShowTransation(null);
        DialogManager.ShowDialog(DialogType.LevelListDialog, context, DialogShowOption.STACK);
    }
}
