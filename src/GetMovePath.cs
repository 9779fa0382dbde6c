using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Paths for the clue fireworks: a smooth curve from the picture to the clue bar, shaped by the
/// move type.
/// </summary>
public static class GetMovePath
{
	public static List<Vector3> GetDiamondMovePath(Vector3 from, Vector3 to, ParticleMoveType type)
	{
		Vector3 middle = (from + to) * 0.5f;
		Vector3 direction = to - from;
		// A quarter of the distance, at right angles to the line, bends the path.
		Vector3 side = new Vector3(-direction.y, direction.x, 0f) * 0.25f;

		Vector3[] points;
		switch (type)
		{
			case ParticleMoveType.ShapeExplode:
				// Bursts out away from the target first, then curves in.
				points = new Vector3[] { from, from - direction * 0.15f + side, middle + side, to };
				break;
			case ParticleMoveType.Diamond:
			default:
				// One bend through a point beside the middle.
				points = new Vector3[] { from, middle - side, to };
				break;
		}

		return PathGenerator.GetSmoothPoints(points, 10);
	}
}
