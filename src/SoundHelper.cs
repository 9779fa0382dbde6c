using UnityEngine;

/// <summary>
/// Plays the music and the sound effects on one AudioSource that is kept across scenes. Music
/// follows GameOptions.IsBgMusicOn and the effects follow GameOptions.IsBtnSoundOn.
/// </summary>
public static class SoundHelper
{
	static AudioSource source;

	static AudioSource Source
	{
		get
		{
			// A destroyed source compares equal to null, so a fresh engine gets a new one.
			if (source == null)
			{
				GameObject go = new GameObject("SoundHelper");
				Object.DontDestroyOnLoad(go);
				source = go.AddComponent<AudioSource>();
			}
			return source;
		}
	}

	/// <summary>
	/// Does nothing while the music is switched off or already playing, so a video closing or a
	/// scene starting never starts it twice.
	/// </summary>
	public static void StartBackground()
	{
		if (!GameOptions.Instance.IsBgMusicOn || Source.isPlaying)
		{
			return;
		}
		Source.clip = Clip("background");
		Source.loop = true;
		Source.Play();
	}

	public static void StopBackground()
	{
		if (source != null)
		{
			source.Stop();
		}
	}

	public static void Button()
	{
		PlayEffect("button");
	}

	public static void DialogAppear()
	{
		PlayEffect("dialog_appear");
	}

	public static void Collect()
	{
		PlayEffect("collect");
	}

	public static void Illegal()
	{
		PlayEffect("illegal");
	}

	public static void CorrectWord()
	{
		PlayEffect("correct_word");
	}

	public static void Shuffle()
	{
		PlayEffect("shuffle");
	}

	public static void Win()
	{
		PlayEffect("win");
	}

	static void PlayEffect(string name)
	{
		if (GameOptions.Instance.IsBtnSoundOn)
		{
			Source.PlayOneShot(Clip(name));
		}
	}

	/// <summary>
	/// The game has no sound files: each clip is a named placeholder that the engine's audio prints.
	/// </summary>
	static AudioClip Clip(string name)
	{
		AudioClip clip = new AudioClip();
		clip.name = name;
		return clip;
	}
}
