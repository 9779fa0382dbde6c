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
	}

	public class Texture2D : Texture
	{
	}

	public class Material : Object
	{
		public Vector2 mainTextureOffset { get; set; }
	}

	public class ParticleSystem : Component
	{
		public void Play()
		{
		}

		public void Stop()
		{
		}
	}
}
