/*
 * Shows the currency amount on a CurrencyCanvas, counting up toward a new target over half a
 * second and dropping to a lower target at once. Targets arrive through SetAmount or the
 * "currency_amount_changed" event, and Update moves the shown value each frame while countDownTime
 * is positive.
 */
using UnityEngine;
using static Reg;
using Core.Event;

public class CurrencyAnim : MonoBehaviour
{
    [SerializeField]
    private CurrencyCanvas canvas;

    [SerializeField]
    private bool autoSet = true;

    private float animationDuration = 0.5f;
    private float countDownTime;
    private float lastTime;

    private int targetAmount;

    private void Awake()
    {
        if(null == canvas)
        {
            canvas = GetComponent<CurrencyCanvas>();
        }

        if(autoSet)
        {
            // The first value is written at once and with force, so there is no count-up on load.
            SetAmount(CurrencyManager.CurrencyAmount, false, true);
        }

        // The matching removal is in OnDestroy.
        EventBus.AddEventListener("currency_amount_changed", OnCurrencyAmountChanged, 0);
    }

    private void OnDestroy()
    {
        EventBus.RemoveEventListener("currency_amount_changed", OnCurrencyAmountChanged);
    }

    public void SetAmount(int amount, bool animated = true, bool force = false)
    {
        targetAmount = amount;

        lastTime = Time.realtimeSinceStartup;

        UpdateAmount(animated, force);
    }

    private void OnCurrencyAmountChanged(AppEvent evt)
    {
        targetAmount = evt.GetValue<int>();

        UpdateAmount(true);
    }

    private void Update()
    {
        if(countDownTime > 0f)
        {
            float delta = Time.realtimeSinceStartup - lastTime;

            int value = canvas.GetValue();

            // Each frame covers the share delta/countDownTime of the remaining gap. Example:
            // showing 100, target 200, 0.5 s left, 0.1 s frame gives (int)(0.1/0.5*100) = 20, so
            // 120 is shown with 0.4 s left.
            var amount = (int)(delta / countDownTime * (targetAmount - value));

            countDownTime -= delta;

            if(countDownTime <= 0)
            {
                canvas.SetValue(targetAmount);
            }
            else
            {
                canvas.SetValue(value + amount);
            }

        }

        // lastTime advances on every frame, idle ones included, because the event path does not
        // reset it; without this the first delta of a count-up would span all the idle time.
        lastTime = Time.realtimeSinceStartup;
    }

    private void UpdateAmount(bool animated,bool force = false)
    {
        if(animated)
        {
            int value = canvas.GetValue();

            // Decreases skip the count and snap straight to the target.
            if(value > targetAmount)
            {
                canvas.SetValue(targetAmount,force);
            }
            else
            {
                countDownTime = animationDuration;
            }
        }
        else
        {
            canvas.SetValue(targetAmount,force);
        }

        
    }

}
