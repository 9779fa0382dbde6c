// Stand-in for Unity's Random (UnityEngine): one shared generator.
using System;

namespace UnityEngine
{
	public static class Random
	{
		private static readonly System.Random rng = new System.Random();

		// Max exclusive (min when the range is empty).
		public static int Range(int min, int max)
		{
			if (max <= min)
			{
				return min;
			}
			return rng.Next(min, max);
		}

		// Max inclusive.
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		public static float value { get { return (float)rng.Next(0, 16777217) / 16777216f; } }

		public static Vector2 insideUnitCircle
		{
			get
			{
				double angle = rng.NextDouble() * 2.0 * Math.PI;
				double r = Math.Sqrt(rng.NextDouble());
				return new Vector2((float)(r * Math.Cos(angle)), (float)(r * Math.Sin(angle)));
			}
		}
	}
}
