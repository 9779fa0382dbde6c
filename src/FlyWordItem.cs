/*
 * Shows a letter sprite and, when opened, sends one copy of its lowercase text flying to each
 * target word prefab with DOTween, then reveals each target's own text. Init must run before
 * DoOpenAction, because Init creates the list that the clones are added to. The background spin is
 * kept in a field so that Dispose can kill it.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FlyWordItem : MonoBehaviour
{
    [SerializeField]
    private Image showImage;
    [SerializeField]
    private Text flyText;

    [SerializeField]
    private Image wordBG;
    public char word;
    private Sequence tweener;

    private bool isFirst = true;
    private List<Text> flyTextList;
    public void Init()
    {
        SetShowImage(word);
        flyText.text = char.ToLower(word).ToString();
        // Vector3.forward is the scale (0,0,1), so the template text has no width or height until
        // a clone's tween scales it to 0.65.
        flyText.transform.localScale = Vector3.forward;
        flyTextList = new List<Text>();
    }

    private void SetShowImage(char value)
    {
        showImage.sprite = Alphabet.Instance.GetLetterSprite(value);
    }

    public void DoOpenAction(List<WordPrefab> wordPrefabs)
    {
        for (int i = 0; i < wordPrefabs.Count; i++)
        {
            // Each clone copies the template's zero x and y scale and starts out invisible.
            var flyTempText = Instantiate(flyText, transform);
            flyTempText.gameObject.SetActive(true);
            flyTempText.GetComponent<RectTransform>().pivot =
                new Vector2(0.27f, 0.73f);
            flyTextList.Add(flyTempText);
        }

        for (int i = 0; i < wordPrefabs.Count; i++)
        {
            // A local copy gives each closure its own index rather than the shared loop variable.
            int index = i;
            Sequence flySequence = DOTween.Sequence();
            flySequence.Append(flyTextList[index].transform.DOScale(0.65f, 0.15f));
            // Every target's sequence runs this callback at 0.15s. With three targets, each
            // FlyText gets Init three times and RotateAnim restarts three times.
            flySequence.AppendCallback(() =>
            {
                foreach (var item in flyTextList)
                {
                    item.GetComponent<FlyText>().Init();
                }
                RotateAnim();

            });
            flySequence.Append(flyTextList[index].transform.DOMove(wordPrefabs[index].transform.position, 0.5f));
            flySequence.AppendCallback(() =>
            {
                foreach (var item in flyTextList)
                {
                    item.GetComponent<FlyText>().Dispose();
                }
            });
            // Leaves a 0.1s pause between arrival and the target's text appearing.
            flySequence.AppendInterval(0.1f);
            flySequence.AppendCallback(() =>
            {
                wordPrefabs[index].SetWordText();
                wordPrefabs[index].WordTextAnim();
            });
            flySequence.AppendCallback(() =>
            {
                flyTextList[index].gameObject.SetActive(false);

            });
        }
    }

    private void RotateAnim()
    {
        tweener = DOTween.Sequence();
        // Two linear 180° steps make one full turn in 0.5s, since a single 360° target would not
        // rotate.
        tweener.Append(wordBG.transform.DORotate(new Vector3(0, 0, 180), 0.25f).SetEase(Ease.Linear));
        tweener.Append(wordBG.transform.DORotate(new Vector3(0, 0, 360), 0.25f).SetEase(Ease.Linear));
    }

    public void Dispose()
    {
        if (tweener != null)
        {
            tweener.Kill();
            tweener = null;
        }
    }
}
