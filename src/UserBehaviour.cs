/*
 * Tracks play statistics for one level at a time and reports them. Each Record method resets all
 * counters when its level differs from the tracked one, so counts never mix levels, and each
 * getter returns 0 for any other level. RecordLevelFinish sends the counts to the platform and to
 * Firebase analytics, adds milestone events, then resets. RecordCurrentStatus reports a snapshot
 * with the coin balance and the level's answer progress.
 */
using UnityEngine;

public class UserBehaviour {
	//////////////////////////
	// singleton
	private static UserBehaviour instance = null;
	
	public static UserBehaviour Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new UserBehaviour();
			}
			return instance;
		}
	}
	
	/// <summary>
	/// The level the counters belong to; only the Record methods change it, and Reset leaves it as
	/// it is.
	/// </summary>
	private int currentLevel;
	private int wrongCount;//当前错误次数
	private int illegalCount;
	private int useHintCount;
	private int useBombCount;
	
	public void Reset()
	{
		wrongCount = 0;
		illegalCount = 0;
		useHintCount = 0;
		useBombCount = 0;
	}
	
	public void RecordIllegalLevel(int level)
	{
		// Example: after two wrong answers on level 3, an illegal move on level 4 resets the
		// counters, so level 4 shows illegal 1 and wrong 0.
		if(level != currentLevel)
			Reset();
		currentLevel = level;
		illegalCount++;
	}
	public void RecordWrongLevel(int level)
	{
		if(level != currentLevel)
			Reset();
		
		currentLevel = level;
		
		wrongCount ++;
	}
	
	public void RecordUseHint(int level)
	{
		if(level != currentLevel)
			Reset();
		currentLevel = level;
		useHintCount++;
	}
	
	public void RecordUseBomb(int level)
	{
		if(level != currentLevel)
			Reset();
		currentLevel = level;
		useBombCount++;
	}
	
	public int GetUseHintCount(int level)
	{
		if(currentLevel != level)
			return 0;

		return useHintCount;
	}
	
	public int GetUseBombCount(int level)
	{
		if(currentLevel != level)
			return 0;
		return useBombCount;
	}
	
	public int GetIllegalCount(int level)
	{
		if(currentLevel != level)
			return 0;
		return illegalCount;
	}
	
	public int GetWrongCount(int level)
	{
		if(currentLevel != level)
			return 0;
		return wrongCount;
	}
	
	public void RecordLevelFinish(int currentLevelOrder)
	{
		// The info string is illegal@wrong@(hints+bombs); e.g. 2 illegal moves, 1 wrong answer, 1
		// hint and 2 bombs give "2@1@3".
		string info = string.Format("{0}@{1}@{2}", Instance.GetIllegalCount(currentLevelOrder), 
		Instance.GetWrongCount(currentLevelOrder), 
		Instance.GetUseHintCount(currentLevelOrder) + Instance.GetUseBombCount(currentLevelOrder));
		
		Reg.PlatformAPI.ReportRealTimeEvent("level_finish", GameData.GetLevelName(currentLevelOrder),info);

		var json = new SimpleJSON.JSONObject();
		json.Add("level_name",GameData.GetLevelName(currentLevelOrder));
		json.Add("illegal",Instance.GetIllegalCount(currentLevelOrder));
		json.Add("wrong",Instance.GetWrongCount(currentLevelOrder));
		json.Add("use_hint_count",Instance.GetUseHintCount(currentLevelOrder));
		json.Add("use_bomb_count",Instance.GetUseBombCount(currentLevelOrder));

		FirebaseAnalyticsUtil.SendEvent("level_finish",json.ToString());	

		// The branches are exclusive, so one call sends at most one milestone: Facebook events at
		// 15, 25 and 50, Firebase events at 20, 35 and 60.
		if (currentLevelOrder == 15){
			Reg.PlatformAPI.RecordFbAppEvent(FbAppEventConstants.EVENT_LEVEL_WIN_15);
		}else if(currentLevelOrder == 20){
			FirebaseAnalyticsUtil.SendEvent("level_finish_20",string.Empty);
		}else if(currentLevelOrder == 25){
			Reg.PlatformAPI.RecordFbAppEvent(FbAppEventConstants.EVENT_LEVEL_WIN_25);
		}else if(currentLevelOrder == 35){
			FirebaseAnalyticsUtil.SendEvent("level_finish_35",string.Empty);
		}else if(currentLevelOrder == 50){
			Reg.PlatformAPI.RecordFbAppEvent(FbAppEventConstants.EVENT_LEVEL_WIN_50);
		}else if(currentLevelOrder == 60){
			FirebaseAnalyticsUtil.SendEvent("level_finish_60",string.Empty);
		}

		// Clears the counts after reporting but keeps currentLevel, so replaying the same level
		// counts again from zero.
		Instance.Reset();
	}
	
	public void RecordCurrentStatus()
	{
		int money = CurrencyManager.CurrencyAmount;
		string answer = string.Empty;
		string letters = string.Empty;
		//游戏状态下才上报
		if(GameData.LevelProgressInfo != null)
		{
			// Without level progress info, answer and letters are sent as empty strings.
			answer = GameData.LevelProgressInfo.Answer;
			letters=GameData.LevelProgressInfo.Letters;
			
		}
		
		LevelVO levelVO = GameData.GetLevelInfoByOrder(GameData.CurrentLevelOrder);
		// In find mode, only the coin balance, level order and bomb count carry real values; the
		// other counts and strings are sent as zero or empty.
		if(!levelVO.isFindeMode())
			Reg.PlatformAPI.RecordCurrentStatus(wrongCount, illegalCount, 
													useHintCount, money, GameData.CurrentLevelOrder, 
													answer, letters,0,string.Empty,useBombCount);
		else
			Reg.PlatformAPI.RecordCurrentStatus(0, 0, 
													0, money, GameData.CurrentLevelOrder, 
													string.Empty, string.Empty,0,string.Empty,useBombCount);
		
	}
}
