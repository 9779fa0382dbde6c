using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every level, read from Configs/Levels.
/// </summary>
public class GameLevelVOList : ScriptableObject
{
	public List<LevelVO> Levels;
}
