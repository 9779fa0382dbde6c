/*
 * Carries level-clear data for a dialog: the level order and name, plus last-level and first-pass
 * flags, with from passed on to DialogContext.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class LevelClearDialogContext : DialogContext
{
	public LevelClearDialogContext(int levelOrder, string levelName, bool isLastLevel, bool isFirstPassed, string from = null) : base(from)
	{
		LevelOrder = levelOrder;
		IsLastLevel = isLastLevel;
		IsFirstPassed = isFirstPassed;
		LevelName = levelName;
	}

    public int LevelOrder { get; private set; }

	public string LevelName { get; private set; }

	public bool IsLastLevel { get; private set; }

	public bool IsFirstPassed { get; private set; }
}
