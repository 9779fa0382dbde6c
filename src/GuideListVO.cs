using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tutorial groups, read from Guide/Guide.
/// </summary>
public class GuideListVO : ScriptableObject
{
	public List<GuideGroupVO> Groups;
}
