// Stand-in for Unity's AudioSource and AudioClip (UnityEngine): nothing is heard; each sound played prints "[sound] name".
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		private AudioClip audioClip;
		public bool loop;
		public bool mute;
		private bool playing;

		public AudioClip clip
		{
			set { audioClip = value; }
		}

		// Looping sounds keep playing until Stop; others count as finished at once.
		public bool isPlaying
		{
			get { return playing && loop; }
		}

		public void Play()
		{
			playing = true;
			Print(audioClip);
		}

		public void PlayOneShot(AudioClip clip)
		{
			Print(clip);
		}

		public void Stop()
		{
			playing = false;
		}

		private void Print(AudioClip c)
		{
			if (c != null && !mute)
			{
				Engine.Print("[sound] " + c.name);
			}
		}
	}
}
