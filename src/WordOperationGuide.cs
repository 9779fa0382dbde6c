/*
 * Points a hand animation at the hint, free hint or bomb target after 10 seconds without input.
 * Update measures idle time from mouse presses and releases and hides the hand on any press. Once
 * the threshold passes, Update calls CheckStatus, which picks a target from the coin balance.
 * IsActive and IsPaused gate the whole guide; turning it off or pausing it resets the timer and
 * hides the hand.
 */
using UnityEngine;
using DG.Tweening;

public class WordOperationGuide : MonoBehaviour
{
    [SerializeField]
    private HandAnim handAnim;
    [SerializeField]
    private Transform bombObj;
    [SerializeField]
    private Transform hintObj;
    [SerializeField]
    private HintWarnAnimation hintWarnAnimation;
    [SerializeField]
    private GameObject freehint;
    public bool IsActive { get; set; }
    public bool IsPaused { get; set; }

    private Sequence tweener;
    private State currentState;
    private float accumulatedTime;

    private void Awake()
    {
        handAnim.SetActive(false);
    }

    private void OnDestroy()
    {
        tweener.Kill(false);
        tweener = null;
    }

    public void Dispose()
    {
        IsActive = false;
        IsPaused = false;
    }

    private void Update()
    {
        // Levels up to 8 get no guide unless UserStrategy.IsDnyamicAnswer holds for them.
        if (GameData.CurrentLevelOrder <= 8 && !UserStrategy.IsDnyamicAnswer(GameData.CurrentLevelOrder))
            return;

        if (!IsActive || IsPaused)
        {
            if (currentState != State.None)
            {
                accumulatedTime = 0.0f;
                currentState = State.None;
                handAnim.SetActive(false);
            }
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            accumulatedTime = 0.0f;
            currentState = State.None;
            handAnim.SetActive(false);
        }

        if (Input.GetMouseButtonUp(0))
        {
            accumulatedTime = 0;
        }

        // The timer uses scaled Time.deltaTime and stops growing at 10 s. CheckStatus always
        // leaves a state other than None, so a target is chosen once per idle stretch, until the
        // next press clears it.
        if (accumulatedTime < 10.0f)
        {
            accumulatedTime += Time.deltaTime;
            return;
        }

        if (currentState == State.None)
        {
            CheckStatus();
        }
    }

    /// <summary>
    /// With 120 or more coins, the hint is chosen along with its warning animation. Below 120, an
    /// active free hint wins. Otherwise the bomb is chosen when free bombs remain or on a 50% roll;
    /// if not, the hint is chosen without the warning animation.
    /// </summary>
    private void CheckStatus()
    {
        //hint图标指引
        if (CurrencyManager.CurrencyAmount >= 120)
        {
            if (currentState != State.UseHint)
            {
                currentState = State.UseHint;
                hintWarnAnimation.DoHintAnim();
                hintWarnAnimation.ResetCurrentTime();
                handAnim.PlayHandClickAnim(hintObj.position);
            }
        }
        else if (CurrencyManager.CurrencyAmount < 120 && freehint.activeSelf)
        {
            if (currentState != State.UseFreeHint)
            {
                currentState = State.UseFreeHint;
                handAnim.PlayHandClickAnim(freehint.transform.position);
            }
        }
        else
        {
            if (CurrencyManager.GetFreeBombCount() > 0 || RandomUtil.GetBool(0.5f))
            {
                if (currentState != State.UseBomb)
                {
                    currentState = State.UseBomb;
                    handAnim.PlayHandClickAnim(bombObj.position);
                }
            }
            else
            {
                if (currentState != State.UseHint)
                {
                    currentState = State.UseHint;
                    handAnim.PlayHandClickAnim(hintObj.position);
                }
            }
        }
    }

    /// <summary>
    /// None means no target is chosen, which lets Update call CheckStatus again.
    /// </summary>
    private enum State
    {
        None = 0,
        UseHint = 1,
        UseFreeHint = 2,
        UseBomb = 3,
        UseShuffle = 4,
    }
}
