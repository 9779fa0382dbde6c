/*
 * Tracks a counter of recent free-coin video loads, kept within 0..6, and turns it into a coin
 * reward that shrinks as the counter grows. A "freecoins_loaded" event restarts a countdown from
 * that moment. Update then lowers the counter by one for every recoveryInterval seconds that pass,
 * and AdjustCounterOnWatching settles the counter when a video is watched. GetRewardNum reads
 * whatever Count those calls have left, so the reward depends on the order in which they run.
 */
using System;

public class FreeCoinRewardUtil : MonoSingleton<FreeCoinRewardUtil>
{
    private const int CountThreshold = 6;
    private int step = 1;

    private int maxValue;
    private int minValue;
    public int Count { get; private set; }
    private DateTime loadedTime;
    private int recoveryInterval;
    private bool isCountingDown;

    private void Start()
    {
        Count = 0;
        // MaxValue keeps the elapsed time negative until the first load event, so
        // AdjustCounterOnWatching takes the increment path before then.
        loadedTime = DateTime.MaxValue;
        recoveryInterval = 60 ;
        isCountingDown = false;
        Reg.EventBus.AddEventListener("freecoins_loaded", evt => OnFreeHintLoaded());
    }

    private void Update()
    {
        if (isCountingDown)
        {
            TimeSpan timeSpan = DateTime.Now - loadedTime;

            if (timeSpan.TotalSeconds >= recoveryInterval)
            {
                // Subtracts the number of whole intervals elapsed since loadedTime, then moves
                // loadedTime on by them, so each interval is taken once.
                int val = Count - (int)(timeSpan.TotalSeconds / recoveryInterval);
                // With a 60 s interval and 150 s elapsed, two intervals count: Count drops by 2
                // and loadedTime moves 120 s on, leaving 30 s toward the next one.
                UpdateCount(val);
                loadedTime = loadedTime.AddSeconds((int)(timeSpan.TotalSeconds / recoveryInterval) * recoveryInterval);

                if (Count <= 0)
                {
                    isCountingDown = false;
                }
            }
        }
    }

    public void AdjustCounterOnWatching()
    {
        // Stops the countdown here; only the next load event restarts it.
        isCountingDown = false;
        int val = Count;
        TimeSpan timeSpan = DateTime.Now - loadedTime;

        // If at least one whole interval has passed, the elapsed intervals are subtracted instead
        // of one being added for this watch; loadedTime is not moved here.
        if (timeSpan.TotalSeconds >= recoveryInterval)
        {
            val = val - (int)(timeSpan.TotalSeconds / recoveryInterval);
            UpdateCount(val);
        }
        else
        {
            val++;
            UpdateCount(val);
        }
    }

    private void UpdateCount(int value)
    {
        // Clamps to 0..CountThreshold, so 9 becomes 6 and -2 becomes 0.
        if (value < 0)
        {
            value = 0;
        }
        else if (value > CountThreshold)
        {
            value = CountThreshold;
        }

        Count = value;
    }

    public void OnFreeHintLoaded()
    {
        loadedTime = DateTime.Now;
        isCountingDown = true;
    }


    public int GetRewardNum()
    {
        // Config is read lazily, and read again on any later call while maxValue is still zero or
        // below.
        if (maxValue <= 0)
        {
            SimpleJSON.JSONNode jsonObj = ConfigManager.GetServerTrigger("video_reward");
            if (jsonObj != null)
            {
                maxValue = jsonObj["max_value"].AsInt;
                step     = jsonObj["step"].AsInt;
                minValue = jsonObj["min_value"].AsInt; 
            }
            else
            {
                maxValue = 62;
                step     = 4;
                minValue = 50;
            }
        }

        // With the fallback values, Count 2 gives 62 - 8 = 54, and Count 4 gives 46, which is
        // raised to the 50 floor.
        int rewardNum = maxValue - step * Count;
        if(rewardNum < minValue)
        {
            rewardNum = minValue;
        }

        return rewardNum;
    }

}
