/*
 * Keeps a scene-persistent pool of AudioSources and plays named clips from it. Init instantiates
 * the AudioManager resource once and stores it in Instance. Start then clones the child source
 * into the pool and indexes both clip arrays by clip name, so the static calls depend on Start
 * having run. Update derives the shared volume from Settings.Volume and FadeManager.alpha. Each
 * PlaySound overload takes the next idle source, sets pitch, volume, doppler and clip, and plays
 * it at a point, following a transform, or in place; it returns silently when no source is idle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
	public static AudioManager Instance;

	private Dictionary<string, AudioClip> loopingClips;
	private Dictionary<string, AudioClip> nonLoopingClips;

	public AudioClip[] NonLoopingClips;
	public AudioClip[] LoopingClips;
	
	private static AudioSource[] audioSources;

	public static float volume = 1;

	private static int current;

	public static void Init(){
		if (Instance != null) return;

		var go = Instantiate(ResourceManager.Load("AudioManager")) as GameObject;
		Instance = go.GetComponent<AudioManager>();
	}

	void Start(){
		DontDestroyOnLoad(gameObject);
		var source = GetComponentInChildren<AudioSource>();
		// Forty-five clones plus the original child source.
		for (var i = 0; i <  45; i++) {
			Instantiate(source.gameObject).transform.parent = transform;
		}
		
		audioSources = GetComponentsInChildren<AudioSource>();
		
		current = 0;

		nonLoopingClips = new Dictionary<string, AudioClip>();
		loopingClips = new Dictionary<string, AudioClip>();

		// Dictionary.Add throws if two clips in one array share a name.
		foreach (AudioClip clip in NonLoopingClips)
		{
			nonLoopingClips.Add(clip.name, clip);
		}
		foreach (AudioClip clip in LoopingClips)
		{
			loopingClips.Add(clip.name, clip);
		}

	}

	public static AudioClip GetLooping(string name) {
		// Throws KeyNotFoundException for an unknown name; the PlaySound overloads index
		// nonLoopingClips the same way.
		return Instance.loopingClips[name];
	}
	
	void OnLevelWasLoaded () {
		// Stops follow coroutines, so sources still playing stay where they last were.
		StopAllCoroutines();
	}

	void Update() {
		if (Game.player && Game.player.isDead) {
			// After death the volume eases toward min(0.1, Settings.Volume) times the fade alpha:
			// with 0.7 and alpha 1 it drifts down to 0.1 instead of jumping.
			volume = Mathf.Lerp(volume, Mathf.Min(0.1f, Settings.Volume) * FadeManager.alpha, Time.deltaTime * 0.75f);
		} else {
			volume = Settings.Volume * FadeManager.alpha;
		}
	}
	
	private void PlayAtPosition(AudioSource source, Vector3 position)
	{
		source.transform.position = position;
		source.Play();
	}

	IEnumerator PlayFromTransform(AudioSource source, Transform followTransform)
	{
		source.Play();
		// The do-while places the source once before any check; following ends when the clip
		// finishes or the transform is destroyed.
		do
		{
			source.transform.position = followTransform.position;
			yield return null;
		} while (source.isPlaying && followTransform != null);
	}

	public static AudioSource GetNextAvailable()
	{
		var start = current;
		while (audioSources[current].isPlaying)
		{
			current++;
			if (current >= audioSources.Length)
			{
				current = 0;
			}

			if (current == start)
			{
				break;
			}
		}

		if (audioSources[current].isPlaying) return null;

		return audioSources[current];
	}
	
	public static void PlaySound(string name, Vector3 position, float randomPitchOffset = 0f, float doppler = 0.5f, bool nonRandomOffset = false, float volumeMod = 1)
	{
		var source = GetNextAvailable();
		if (source == null)
		{
			return;
		}

		// With nonRandomOffset the offset is fixed, so 0.2 gives pitch 1.2; otherwise the pitch is
		// random between 0.8 and 1.2.
		if (nonRandomOffset)
		{
			source.pitch = randomPitchOffset + 1;
		} 
		else 
		{
			source.pitch = Random.Range(-randomPitchOffset, randomPitchOffset) + 1;
		}
		source.volume = volume * volumeMod;
		source.dopplerLevel = doppler;
		source.clip = Instance.nonLoopingClips[name];
		
		Instance.PlayAtPosition(source, position);
		
	}
	
	public static void PlaySound(string name, Transform followTransform, float randomPitchOffset = 0f, float doppler = 0.5f, bool nonRandomOffset = false, float volumeMod = 1)
	{
		var source = GetNextAvailable();
		if (source == null)
		{
			return;
		}

		if (nonRandomOffset)
		{
			source.pitch = randomPitchOffset + 1;
		} 
		else 
		{
			source.pitch = Random.Range(-randomPitchOffset, randomPitchOffset) + 1;
		}
		source.volume = volume * volumeMod;
		source.dopplerLevel = doppler;
		source.clip = Instance.nonLoopingClips[name];
		Instance.StartCoroutine(Instance.PlayFromTransform(source, followTransform));
	}
	
	public static void PlaySound(string name, float randomPitchOffset = 0f, float doppler = 0.5f, float volumeMod = 1)
	{
		var source = GetNextAvailable();
		if (source == null)
		{
			return;
		}

		source.pitch = Random.Range(-randomPitchOffset, randomPitchOffset) + 1;
		source.clip = Instance.nonLoopingClips[name];
		// No position is set, so the source plays wherever its last use left it.
		source.pan = 0;
		source.volume = volume * volumeMod;
		source.dopplerLevel = doppler;
		source.Play();
	}
	
	public static void UpdateVolume(float vol)
	{
		Settings.Volume = vol;
		volume = vol;
		// Sets every pooled source to vol directly, dropping any volumeMod; the next Update
		// recomputes the shared volume from Settings.Volume and the fade alpha.
		foreach (var src in audioSources)
		{
			src.volume = vol;
		}
	}
}
