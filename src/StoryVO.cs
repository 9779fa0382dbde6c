using System;
using System.Collections.Generic;

/// <summary>
/// One story told in PlotDialog: a turn per ContentVO, each with its speaker's sentences and the
/// items shown beside them.
/// </summary>
[Serializable]
public class StoryVO
{
	public int Id;
	public string Scene;
	public string TranstionText;
	public List<ContentVO> Contents;

	[Serializable]
	public class ContentVO
	{
		public bool IsLeft;
		public string Character;
		public List<string> Sentences;
		public List<string> Items;
	}
}
