using UnityEngine;

/// <summary>
/// One difference of a find level: its position from the picture's centre and whether it is found.
/// </summary>
public class PictureAnswer
{
	public PictureAnswer(Vector2 position)
	{
		Position = position;
	}

	public Vector2 Position { get; private set; }
	public bool Matched { get; set; }
}
