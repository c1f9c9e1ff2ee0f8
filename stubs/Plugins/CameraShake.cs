// Replacement of the camera-shake asset: plain, as rendering is here; a shake moves nothing.
using UnityEngine;

namespace Thinksquirrel.Utilities
{
	public class CameraShake : MonoBehaviour
	{
		public enum ShakeType { LocalPosition }

		public static void ShakeAll(ShakeType shakeType, int numberOfShakes, Vector3 shakeAmount, Vector3 rotationAmount,
			float distance, float speed, float decay, float uiShakeModifier, bool scaleWithTime = true) { }
	}
}
