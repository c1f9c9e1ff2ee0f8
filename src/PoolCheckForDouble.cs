/*
 * Destroys its object when a pool named stringToCheck already exists; otherwise it removes just
 * this component.
 */
using UnityEngine;

public class PoolCheckForDouble : MonoBehaviour {

	public string stringToCheck;

	private void OnEnable() {
		if(PoolManager.Pools.ContainsKey(stringToCheck)) {
			Destroy(gameObject);
		}
		else {
			Destroy(this);
		}
	}
	
}
