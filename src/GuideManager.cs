/*
 * Keeps the saved progress of every guide group and the guide components currently registered.
 * Init has to run before any GuideObject wakes, because components read their group and record
 * from here. It loads the group definitions from Resources and one record per group from
 * CPlayerPrefs. Records are handed out as the same instances that components change, so
 * SaveGuideRecord stores one and then recomputes the overall completion flag from all of them.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// 引导管理
/// </summary>
public static class GuideManager {
	#region Public Properties
	public static bool IsAllGuidesCompleted { get; private set; }
	public static bool IsInGuideBoost = false;

	#endregion

	#region Private Properties
	static Dictionary<string, GuideObject> guideDict = new Dictionary<string, GuideObject>();
	static Dictionary<string, GuideRecord> allGuideRecords = new Dictionary<string, GuideRecord>();
	#endregion

	static GuideListVO guideListVO;

	#region Private Methods

	public static void Init() {
		// A first launch starts with guides pending; an install that is not new but has no stored
		// flag counts as completed.
		if (UserStrategy.IsFirstLaunch()) {
			IsAllGuidesCompleted = false;
		} else if (CPlayerPrefs.HasKey("is_all_guides_completed")) {
			IsAllGuidesCompleted = CPlayerPrefs.GetBool("is_all_guides_completed", false);
		} else {
			IsAllGuidesCompleted = true;
		}

		guideListVO = Resources.Load<GuideListVO>("Guide/Guide");
		foreach (GuideGroupVO group in guideListVO.Groups) {
			GuideRecord record = LoadGuideRecord(group.Key);
			// When everything counts as completed, each record is put on its group's end step in
			// memory only, without saving.
			if (IsAllGuidesCompleted) {
				record.StepId = group.EndStepId;
			}
			allGuideRecords[group.Key] = record;
		}
		CheckAllGuidesCompleted(false);
	}

	static void CheckAllGuidesCompleted(bool broadcast = true) {
		// Completed means every record has reached its group's end step; with no records at all,
		// All yields true.
		bool isCompleted = allGuideRecords.All(x => {
			GuideGroupVO group = GetGroup(x.Value.GroupKey);
			return x.Value.StepId >= group.EndStepId;
		});
		IsAllGuidesCompleted = isCompleted;
		CPlayerPrefs.SetBool("is_all_guides_completed", IsAllGuidesCompleted);

		if (broadcast) {
			Reg.EventBus.DispatchEvent("all_guides_completed", IsAllGuidesCompleted);
		}
	}

	#endregion

	/// <summary>
	/// 注册引导，此方法由组件自动调用，不要主动调用。
	/// </summary>
	public static void Register(string groupKey, GuideObject guideObject) {
		guideDict[groupKey] = guideObject;
	}

	/// <summary>
	/// 根据分组Key获取一个引导
	/// </summary>
	/// <returns>如果未找到则返回null</returns>
	public static GuideObject Get(string groupKey) {
		return guideDict.ContainsKey(groupKey) ? guideDict[groupKey] : null;
	}

	/// <summary>
	/// 清除所有注册的引导
	/// 注意这里只是清除所有注册的引导，
	/// 并不会清除记录
	/// </summary>
	public static void Clear() {
		guideDict.Clear();
	}

	/// <summary>
	/// 触发引导
	/// </summary>
	public static void TriggerGuide() {
		// Stops at the first guide whose TryTriggerSelf returns true. Destroyed components compare
		// equal to null under Unity's operator and are skipped.
		foreach (var kv in guideDict) {
			if (null != kv.Value) {
				if (kv.Value.TryTriggerSelf()) {
					break;
				}
			}
		}
	}




	public static GuideGroupVO GetGroup(string groupKey) {
		return guideListVO.Groups.Find(x => x.Key == groupKey);
	}


	/// <summary>
	/// 获取指定分组的引导记录
	/// </summary>
	public static GuideRecord GetGuideRecord(string groupKey) {
		return allGuideRecords.ContainsKey(groupKey) ? allGuideRecords[groupKey] : null;
	}

	static GuideRecord LoadGuideRecord(string groupKey) {
		string recordJson = CPlayerPrefs.GetString("guide_" + groupKey);
		var record = JsonUtility.FromJson<GuideRecord>(recordJson);
		GuideGroupVO group = GetGroup(groupKey);
		if (null == record) {
			record = new GuideRecord {
				GroupKey = groupKey,
				StepId = group.Steps[0].Id
			};
		} else {
			// A saved record restarts from its step's ResetId, capped at the end step: ResetId 7
			// with EndStepId 5 gives 5.
			GuideStepVO step = group.GetStep(record.StepId);
			if (step.ResetId > group.EndStepId) {
				record.StepId = group.EndStepId;
			} else {
				record.StepId = step.ResetId;
			}
		}
		return record;
	}

	public static void SaveGuideRecord(string groupKey, GuideRecord record, bool autoSave = true) {
		string recordJson = JsonUtility.ToJson(record);
		CPlayerPrefs.SetString("guide_" + groupKey, recordJson);
		CheckAllGuidesCompleted(true);
		if (autoSave) {
			CPlayerPrefs.Save();
		}
	}

}
