using UnityEngine;

/// <summary>
/// Music and sound settings, kept in PlayerPrefs ("Music", "Sounds": 1 enabled, the default), and
/// the one music source now playing.
/// </summary>
public static class AudioController
{
	private static AudioSource MusicSource;

	public static bool IsMusicEnabled()
	{
		return PlayerPrefs.GetInt("Music", 1) == 1;
	}

	public static bool IsSoundsEnabled()
	{
		return PlayerPrefs.GetInt("Sounds", 1) == 1;
	}

	/// <summary>
	/// Muting stops the music now playing; unmuting starts it again.
	/// </summary>
	public static void EnableMusic(bool param)
	{
		PlayerPrefs.SetInt("Music", param ? 1 : 0);
		if (MusicSource != null)
		{
			if (param)
				MusicSource.Play();
			else
				MusicSource.Stop();
		}
	}

	public static void EnableSounds(bool param)
	{
		PlayerPrefs.SetInt("Sounds", param ? 1 : 0);
	}

	/// <summary>
	/// The source becomes the music now playing, even when muted, so unmuting plays it.
	/// </summary>
	public static void PlayMusic(AudioSource source, AudioClip clip, bool loop)
	{
		if (MusicSource != null && MusicSource != source && MusicSource.isPlaying)
		{
			MusicSource.Stop();
		}
		MusicSource = source;
		MusicSource.clip = clip;
		MusicSource.loop = loop;
		if (IsMusicEnabled())
		{
			MusicSource.Play();
		}
	}

	public static void PlaySound(AudioClip clip, Vector3 pos = default(Vector3))
	{
		if (clip != null && IsSoundsEnabled())
		{
			AudioSource.PlayClipAtPoint(clip, pos);
		}
	}
}
