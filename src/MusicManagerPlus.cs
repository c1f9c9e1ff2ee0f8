using UnityEngine;

/// <summary>
/// Plays one music track at a time ("Menu", "Main", "Death"), looped, on a source kept across
/// scene loads.
/// </summary>
public static class MusicManagerPlus
{
	private static AudioSource source;

	public static void StartMusic(string track)
	{
		if (source == null)
		{
			var go = new GameObject("MusicManagerPlus");
			Object.DontDestroyOnLoad(go);
			source = go.AddComponent<AudioSource>();
			source.loop = true;
		}
		source.clip = Resources.Load<AudioClip>("music/" + track);
		source.volume = Settings.MusicVolume;
		source.Play();
	}

	public static void UpdateVolume(float vol)
	{
		Settings.MusicVolume = vol;
		if (source != null)
		{
			source.volume = vol;
		}
	}
}
