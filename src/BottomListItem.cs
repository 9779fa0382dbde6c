/*
 * One slot in the bottom progress row. It starts on the first background sprite with its icon
 * hidden. Bingo waits, switches to the second background, shows either the star sprite or the
 * given clue sprite, pops it in with a bounce and fade, and spawns a particle effect under itself.
 * Bingo sets the scale target before the delayed show reads it in PlayAnim.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BottomListItem : MonoBehaviour
{
    [SerializeField]
    private Image bgImg;
    [SerializeField]
    private Image starImg;

    [SerializeField]
    private Sprite[] bgSprites;
    [SerializeField]
    private Sprite starSprites;
    
    private float imgTargetScale = 2f;

    void Start()
    {
        bgImg.sprite = bgSprites[0];
        starImg.gameObject.SetActive(false);
        starImg.SetNativeSize();
    }

    public void Bingo(Sprite clueSprite)
    {
        imgTargetScale = 0.62f;

        // With a null clue the star shows after 1 s at scale 0.62. Otherwise the clue shows after
        // 2.5 s at 0.25, because the first assignment is overwritten.
        if (clueSprite == null)
        {
            ShowImageDelay(starSprites, 1f);
        }
        else
        {
            imgTargetScale = 0.25f;
            ShowImageDelay(clueSprite, 2.5f);
        }
    }

    private void ShowImageDelay(Sprite clueSprite, float delay)
    {
        Timer.Schedule(delay, () =>
        {
            bgImg.sprite = bgSprites[1];
            starImg.gameObject.SetActive(true);
            ShowImage(clueSprite);
        }, this);
    }

    private void ShowImage(Sprite sprite)
    {
        starImg.sprite = sprite;
        starImg.SetNativeSize();

        PlayAnim();
    }

    private void PlayAnim()
    {
        //重置
        starImg.transform.localScale = Vector2.zero;
        Color color = starImg.color;
        color.a = 0;
        starImg.color = color;

        Sequence seq = DOTween.Sequence();
        //缩放
        seq.Append(starImg.transform.DOScale(imgTargetScale, .5f)
            .SetEase(Ease.OutBounce));
        //渐显
        seq.Join(starImg.DOFade(1f, .5f)
            .SetEase(Ease.OutBounce));

        AddEffects();
    }

    private void AddEffects()
    {
        GameObject prefabs = Resources.Load<GameObject>("Prefabs/CorrectParticle");
        prefabs = Instantiate(prefabs, transform);
        // Halves whatever scale the spawned instance has, so 1 becomes 0.5.
        prefabs.transform.localScale = prefabs.transform.localScale / 2f;
    }
}
