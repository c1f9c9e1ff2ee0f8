/*
 * Removes this object's light when Settings turns lights off.
 */
using UnityEngine;

public class LightSwitch : MonoBehaviour
{
	void Awake()
	{
		if (!Settings.UseLights && light)
			Destroy (light);
	}
}
