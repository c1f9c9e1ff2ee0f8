/*
 * Drives a beam that sweeps sideways across the screen, kills the player once it passes the
 * player's x, and removes itself when its timer ends. Initiate must run first: it sets the
 * direction, colours or removes the lights, and starts a looping sound at zero volume. Update then
 * moves the beam, flickers its width, eases the sound toward AudioManager.volume and starts the
 * Destroy coroutine when the timer runs out. Real lights or FakeLight's scale carry the glow,
 * depending on Settings.UseLights.
 */
using UnityEngine;
using System.Collections;

public class SideRay : MonoBehaviour {

	public LineRenderer lineRenderer;
	private bool left;
	public Light[] lights;

	public float minWidth = 10f, maxWidth = 30f;
	public float speed = 1.5f;
	public float maxLightIntensity = 10f;
    public GameObject FakeLight;
	
	private bool initiated;
	private float timer;
    private bool destroying;

	private static readonly string[] DeathDescriptions = new[] { "death_sideray1", "death_sideray2" };

	public void Initiate(bool _left, float _timer) {
		if (_left) {
			// A left ray moves toward negative x.
			speed = -speed;
			left = true;
		}

	    foreach (var light in lights) {
	        if (Settings.UseLights) {
				light.color = Background.Instance.SideRayColor;
			} else {
				// Destroyed lights stay in the array, which is why later light loops check
				// Settings.UseLights first.
				Destroy(light);
			}
	    }
		
		timer = _timer;
		initiated = true;
		transform.Translate(0,0,5);

	    if (Settings.UseLights) {
			foreach (var light in lights) {
				light.intensity = maxLightIntensity;
			}
			FakeLight.SetActive(false);
		} else {
			FakeLight.transform.localScale = Vector3.one;
		}

        audio.clip = AudioManager.GetLooping("Big Lazor loop");
		audio.volume = 0f;
		audio.Play();
	}

	void Update() {
		if (!initiated) return;

		if (audio.volume < AudioManager.volume && !destroying) {
			// Lerping by deltaTime closes about one sixtieth of the gap per frame at 60 fps.
			audio.volume = Mathf.Lerp(audio.volume, AudioManager.volume, Time.deltaTime);
		}
		if (Game.player && Game.player.isDead) {
			// After the player dies, the sound eases toward min(0.1, Settings.Volume) times the
			// fade alpha, matching AudioManager.
			audio.volume = Mathf.Lerp(audio.volume, Mathf.Min(0.1f, Settings.Volume) * FadeManager.alpha, Time.deltaTime * 0.75f);
		}
		
		// A left-moving ray kills once its x drops below the player's; a right-moving one once its
		// x rises above it.
		if (left) {
			if (transform.position.x < Game.player.transform.position.x) {
				Game.player.Die(DeathDescriptions[Random.Range(0, DeathDescriptions.Length)]);
				PlayerPrefs.SetInt("death_" + DeathAchievements.SideRay, 1);
			}
		} 
		if (!left) {
			if (transform.position.x > Game.player.transform.position.x) {
				Game.player.Die(DeathDescriptions[Random.Range(0, DeathDescriptions.Length)]);
				PlayerPrefs.SetInt("death_" + DeathAchievements.SideRay, 1);
			}
		}
		
		// x advances by speed times gameSpeed per second, and the y step snaps the ray to the
		// frame centre each frame.
		transform.Translate(Time.deltaTime * speed * Game.gameSpeed, Game.centerOfFrame.y - transform.position.y, 0);
		
		if (!destroying) {
			// Width flickers each frame, anywhere from 10 to 30 with the defaults.
			var widthMod = Mathf.Lerp(minWidth, maxWidth, Random.value);
			lineRenderer.SetWidth(widthMod, widthMod);
		}
		
		timer -= Time.deltaTime;
		if (timer < 0 && !destroying) {
			// Started by name. Destroy sets destroying before its first yield, so this fires only
			// once.
			StartCoroutine("Destroy");
		}

		audio.pitch = Random.Range(0.9f, 1.1f);
	}
	
	IEnumerator LightLerp() {
		var t = 0f;
		while (t < 1) {
			t += Time.deltaTime / (1.2f);
			var width = Mathf.Lerp(0, maxWidth, t);
			
			lineRenderer.SetWidth(width, width);

			if (Settings.UseLights) {
				foreach (var light in lights) {
					light.intensity = Mathf.Lerp(-0.1f, maxLightIntensity, t);
				}
			} else {
				FakeLight.transform.localScale = Vector3.one * Mathf.Lerp(0f, 1f, t);
			}

			yield return null;
			// Volume is capped at t, so the sound cannot get ahead of the 1.2-second grow.
			audio.volume = Mathf.Clamp(audio.volume, 0, t);
		}
	}
	
	IEnumerator Destroy() {
		destroying = true;
		var t = 0f;

		while (t < 1) {
			t += Time.deltaTime / (1.2f);
			var width = Mathf.Lerp(maxWidth, 0, t);
			
			lineRenderer.SetWidth(width, width);

			if (Settings.UseLights) {
				foreach (var light in lights) {
					light.intensity = Mathf.Lerp(maxLightIntensity, -0.1f, t);
				}
			} else {
				FakeLight.transform.localScale = Vector3.one * Mathf.Lerp(1f, 0f, t);
			}

			yield return null;
			// Capping at 1 - t brings the sound to zero as the beam shrinks over 1.2 seconds; it
			// then stops, and the object is destroyed a frame later.
			audio.volume = Mathf.Clamp(audio.volume, 0, 1 - t);
		}

		audio.Stop();
		yield return null;
		Destroy(gameObject);
	}
}
