/*
 * Darkens ambient light as the frame center nears the pool. With lights enabled, it also raises
 * one light's intensity and dims the background lights. A random flicker, resampled every 0.07
 * seconds, scales the effect.
 */
using UnityEngine;

public class PoolLight : MonoBehaviour {
	public Light light = null;
	public float minDist = 300f;

	public float maxIntensity = 0f;
	private float minIntensity = 0f;

	private float flickerRate = 0.07f;

	private float flicker = 1f;

	private Color maxAmbient;

	public Light[] lights;
	private Color[] colors;

	// Use this for initialization
	void Start () {
		minIntensity = light.intensity;
		InvokeRepeating("IntensityFlicker", flickerRate, flickerRate);

		maxAmbient = RenderSettings.ambientLight;

		if(!Settings.UseLights) return;
		
		lights = Background.Instance.Lights;
		colors = new Color[lights.Length];
		for(int i = 0; i < lights.Length; i++) {
			colors[i] = lights[i].color;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// With the default minDist of 300, the ratio is 0 at 300 units above poolPos and 1 at 600.
		// After the Lerp clamps, intensity is full within 300, zero beyond 600, and half at 450.
		var lightIntensity = (Game.centerOfFrame.y - Game.poolPos - minDist) /minDist;
		lightIntensity = Mathf.Lerp(maxIntensity, 0, lightIntensity);
		lightIntensity *= flicker;

		// Increases separation so that it's not elusive, kind of cheesy but it works

		RenderSettings.ambientLight = Color.Lerp(maxAmbient, 
			Settings.UseLights ? Color.black : new Color(0.45f, 0.45f, 0.45f, 1), lightIntensity );

		if(!Settings.UseLights) return;

		// Eases 20% per frame toward the target, but stays between the light's starting intensity
		// and maxIntensity.
		light.intensity = Mathf.Clamp(Mathf.Lerp(light.intensity, lightIntensity, 0.2f), minIntensity, maxIntensity);

		if(GameSettings.CurrentMode != GameMode.NoMistakes) {
			for(int i = 0; i < lights.Length; i++) {
				lights[i].color = Color.Lerp(colors[i], Color.black, lightIntensity*0.6f);
			}
		}
	}

	void IntensityFlicker() {
		flicker = Random.Range(0.65f, 1);
	}
}
