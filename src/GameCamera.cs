/*
 * Keeps a camera rig centred on the player in x and y, pulling back along z as game speed rises;
 * Awake places the rig and picks the zoom curve, then LateUpdate eases it toward the target each
 * frame.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour 
{
	
	public Transform player;
	public float lerpSpeed = 0.2f;
	
	public AnimationCurve zoomCurve;
	public AnimationCurve nightMareZoomCurve;
	public BackgroundCamera backgroundCamera;
	
	private Camera camera;
	public Vector3 curShake;
	public float maxShakeIntensity;
	
	public static float CameraReachDistance = 100;
	public float jumpFollowSpeed = 10;
	public float surfacedFollowSpeed = 15;
	public float fallingFollowSpeed = 20;
	
	public float maxFOV = 16;
	public float minFOV = 9;
	
	public float minDistance = 10;
	
	#pragma warning disable 414
	private float followSpeed = 100;
	#pragma warning restore 414
	
	private float distance = 10;
	
	public Transform listener;
	public float listenerDistance = 50;
	
	void Awake(){
		if (!player)
			player = GameObject.Find("Player").transform;
		
		camera = gameObject.GetComponentInChildren<Camera>();
		
		transform.position = new Vector3(player.transform.position.x, player.transform.position.y, player.transform.position.z - minDistance);
		
		if (GameSettings.UseFastCameraZoom) {
			zoomCurve = nightMareZoomCurve;
		}
	}
	
	private Vector2 velocity = Vector3.zero;
	float dampTime = 0.05f;
	
	
	void LateUpdate ()
	{
		
		// Damping drifts toward 0.2 while surfaced and 0.07 otherwise, so follow tightness changes
		// gradually.
		dampTime = Game.player.isSurfaced? Mathf.Lerp(dampTime, 0.2f, Time.deltaTime * 2) : Mathf.Lerp(dampTime, 0.07f, Time.deltaTime * 3);
		
		
		float zoomPoint = zoomCurve.Evaluate(Game.gameSpeedLerp * 1.5f);
		
		// Mathf.Lerp clamps zoomPoint to 0..1, keeping distance between minDistance and
		// MaxCameraDistance.
		distance = Mathf.Lerp(minDistance, GameSettings.MaxCameraDistance, zoomPoint);
		
		
		Vector3 position = BasePlayer.SplayerPosition;
		
		if (GameSettings.CurrentMode == GameMode.OneNode) {
			position = Vector3.down * 20;
		}
		
		// Offset from the viewport-centre world point to the target; added to the rig position, it
		// gives the desired rig position.
		Vector3 camToPlayerVector = position - camera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0));
		
		Vector3 newPos = transform.position + camToPlayerVector;
		
		// SmoothDamp eases x and y only, keeping velocity across frames; the Vector2 cast zeroes
		// z, so z ends exactly at -distance.
		transform.position = (Vector3)Vector2.SmoothDamp(transform.position, newPos, ref velocity, dampTime) - Vector3.forward * distance;
			  
	}
	
	
	
	
}
