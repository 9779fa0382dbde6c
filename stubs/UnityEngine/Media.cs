// Stand-in for Unity's Sprite, Texture, Texture2D, Material and ParticleSystem (UnityEngine): blank art and play state, nothing is drawn.
namespace UnityEngine
{
	public class Sprite : Object
	{
		// The Resources path of loaded art (null for auto-made placeholders); `show` prints it.
		internal string loadedPath;
	}

	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D()
		{
		}

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		// Takes the size from a PNG header; the pixels are not kept.
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
			{
				return false;
			}
			width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			return true;
		}
	}

	public class Material : Object
	{
		public Vector2 mainTextureOffset { get; set; }
	}

	public class ParticleSystem : Component
	{
		private bool playing;

		public bool isPlaying
		{
			get { return playing; }
		}

		public void Play()
		{
			playing = true;
		}

		public void Stop()
		{
			playing = false;
		}
	}
}
