/*
 * Hides a material's tint at Start and lets Glow pulse the tint alpha from 0 up to 1 and back.
 */
using UnityEngine;
using System.Collections;

public class BgLighting : MonoBehaviour 
{
	void Start () 
	{
		Color setter = renderer.material.GetColor("_TintColor");
		setter.a=0;
		renderer.material.SetColor("_TintColor",setter);
	}


	public void Glow()
	{
		StartCoroutine(DoGlow());
	}

	public IEnumerator DoGlow()
	{
		float t = 0f;
		while(t < 2)
		{
			Color setter = renderer.material.GetColor("_TintColor");
			// t runs from 0 to 2 at 2.5 per second, so one pulse takes 0.8 seconds.
			setter.a = Mathf.PingPong(t,1f) ;
			t+=(Time.deltaTime*2.5f);
			
			
			yield return null;
			
			renderer.material.SetColor("_TintColor",setter);
		}
	}

}
