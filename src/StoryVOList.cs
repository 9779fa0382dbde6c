using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every story, read from Story/GameStories.
/// </summary>
public class StoryVOList : ScriptableObject
{
	public List<StoryVO> Stories;
}
