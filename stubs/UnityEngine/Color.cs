// Stand-in for Unity's Color and ColorUtility (UnityEngine): RGBA floats in 0..1 and HTML colour strings.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Color : IEquatable<Color>
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }

		/// <summary>
		/// This stub lets each channel differ by just under 1e-5. Unity compares the four channels
		/// as one vector, so the summed squared difference must stay under about 1e-10.
		/// </summary>
		public static bool operator ==(Color x, Color y)
		{
			return Math.Abs(x.r - y.r) < 1e-5f && Math.Abs(x.g - y.g) < 1e-5f && Math.Abs(x.b - y.b) < 1e-5f && Math.Abs(x.a - y.a) < 1e-5f;
		}

		public static bool operator !=(Color x, Color y) { return !(x == y); }

		public bool Equals(Color other) { return r.Equals(other.r) && g.Equals(other.g) && b.Equals(other.b) && a.Equals(other.a); }
		public override bool Equals(object other) { return other is Color && Equals((Color)other); }
		public override int GetHashCode() { return HashCode.Combine(r, g, b, a); }
		public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public static class ColorUtility
	{
		// "#RGB", "#RGBA", "#RRGGBB", "#RRGGBBAA" or a few colour names; false (and clear) otherwise.
		public static bool TryParseHtmlString(string htmlString, out Color color)
		{
			color = new Color(0f, 0f, 0f, 0f);
			if (string.IsNullOrEmpty(htmlString))
			{
				return false;
			}
			string s = htmlString.Trim();
			if (s[0] != '#')
			{
				switch (s.ToLowerInvariant())
				{
					case "white": color = Color.white; return true;
					case "black": color = Color.black; return true;
					case "red": color = Color.red; return true;
					case "green": color = new Color(0f, 128f / 255f, 0f, 1f); return true;
					case "blue": color = Color.blue; return true;
					case "yellow": color = new Color(1f, 1f, 0f, 1f); return true;
					case "grey":
					case "gray": color = new Color(128f / 255f, 128f / 255f, 128f / 255f, 1f); return true;
					case "clear": return true;
					default: return false;
				}
			}
			string hex = s.Substring(1);
			if (hex.Length == 3 || hex.Length == 4)
			{
				string wide = "";
				foreach (char c in hex)
				{
					wide += new string(c, 2);
				}
				hex = wide;
			}
			if (hex.Length != 6 && hex.Length != 8)
			{
				return false;
			}
			uint v;
			if (!uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out v))
			{
				return false;
			}
			if (hex.Length == 6)
			{
				v = (v << 8) | 0xFF;
			}
			color = new Color(((v >> 24) & 0xFF) / 255f, ((v >> 16) & 0xFF) / 255f, ((v >> 8) & 0xFF) / 255f, (v & 0xFF) / 255f);
			return true;
		}
	}
}
