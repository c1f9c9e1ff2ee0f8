/*
 * Plays a continuous ambient loop and occasional one-shot clips from a small pool of AudioSources
 * under this object. Start builds the pool and launches PlayAmbient, which crossfades each run
 * into the next by starting a fresh copy of itself near the clip's end. Update fires RandomEvent
 * at random intervals, and both paths draw sources through the shared cursor in GetNextAvailable.
 */
using UnityEngine;
using System.Collections;

public class AmbientManager : MonoBehaviour {

	public AudioClip[] RandomEventClips;
	public AudioClip AmbientClip;
	public float randomEventRate = 30f;

	private AudioSource[] audioSources;
	private int current;

	/// <summary>
	/// Read on every use, so a Settings.Volume change reaches the fading loop on the next frame;
	/// 0.7 gives 0.525.
	/// </summary>
	private float volume {
		get { return Settings.Volume * 0.75f; }
	}

	private float nextRandomEvent;

	private static AmbientManager instance;

	void Start() {
		var source = GetComponentInChildren<AudioSource>();
		for (var i = 0; i <  10; i++) {
			Instantiate(source.gameObject).transform.parent = transform;
		}
		
		audioSources = GetComponentsInChildren<AudioSource>();
		
		current = 0;

		SetNextRandomEvent();

		StartCoroutine(PlayAmbient(0.01f));
	}

	IEnumerator PlayAmbient(float fadeTime) {
		var source = GetNextAvailable();
		source.clip = AmbientClip;
		source.bypassEffects = true;
		source.volume = 0f;

		source.Play();
		
		var t = 0f;
		while (t < 1) {
			source.volume = Mathf.Lerp(0, volume, t);
			t += Time.deltaTime / fadeTime;
			yield return null;
		}

		// Holds for the clip length minus 2 seconds. For a 60-second clip that is 58 seconds; the
		// next copy then fades in over 2 seconds while this one fades out over the same 2 seconds,
		// since t grows by half of each frame's delta.
		t = 0f;
		while(t < 1) {
			source.volume = volume;
			yield return null;
			t += Time.deltaTime / (AmbientClip.length - 2f);
		}

		StartCoroutine(PlayAmbient(2f));

		t = 0f;
		while(t < 1) {
			source.volume = Mathf.Lerp(volume, 0, t);
			t += Time.deltaTime * 0.5f;
			yield return null;
		}
	}

	void SetNextRandomEvent() {
		// With the default 30, the next event lands 21 to 60 seconds ahead.
		nextRandomEvent = Time.time + Random.Range(randomEventRate * 0.7f, randomEventRate * 2f);
	}

	void RandomEvent() {
		SetNextRandomEvent();
		var source = GetNextAvailable();

		source.bypassEffects = false;

		var clip = RandomEventClips[Random.Range(0, RandomEventClips.Length)];
		source.clip = clip;
		source.volume = volume;
		source.transform.position = transform.position + Random.insideUnitSphere.normalized * Random.Range(650f, 750f);
		source.pitch = Random.Range(0.9f, 1.0f);
		source.Play();
	}
	
	private AudioSource GetNextAvailable()
	{
		// Scans from the last slot used and wraps around once. It returns null when every source
		// is playing, and the cursor stays on the returned source so the next call steps past it.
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

	void Update() {
        // While volume is near zero no event fires and the timer stays put, so once volume returns
        // an overdue event fires at once.
        if (Mathf.Approximately(Settings.Volume, 0)) return;

        if (Time.time > nextRandomEvent) RandomEvent();
	}

	void OnLevelWasLoaded() {
	}
}
