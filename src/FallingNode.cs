/*
 * Moves a pooled node up and down between its spawn point and a point below it, easing at the
 * turning points and wobbling side to side, all driven by Game.timer. Init must run first. It
 * stores the renderer, rolls the per-node random values, caches the rigidbody and collider, and
 * calls EnableDistance to fix the path and period. OptUpdate is driven from outside, and it also
 * turns the collider off after two seconds off screen with no player on the node.
 */
using UnityEngine;
using System;

public class FallingNode : MonoBehaviour {

	public static float MaxDistance = 140;
	public static float Margin = 10f;

	private Vector3 bottomPos;
	private Vector3 topPos;
	private float time;

	private bool isEnabled;
	public Node node;
	private float randomDistLerp;
	private float randomTimeLerp;
	private float randomTimeOffset;
	private float randomRotationSpeedMod;
	private float baseRotation;

	private float rotationVal=20f;
	public Node Node {
		get { return node; }
		set { node = value; }
	}

	private static RaycastHit2D[] _allocArray = new RaycastHit2D[5];
	private LayerMask layerMask;

	void Awake() {
		layerMask = 1 << LayerMask.NameToLayer("Bounds");
	}

	public void SetBaseRotation() {
		baseRotation = rigidbody2D.rotation;
	}

	public void EnableDistance() {
		if (isEnabled) {
			return;
		}
		// The shared array is scanned in full below, so stale hits from an earlier cast must be
		// cleared.
		Array.Clear(_allocArray, 0, _allocArray.Length);

		int count = Physics2D.CircleCastNonAlloc(transform.position, node.Size, -Vector2.up, _allocArray, MaxDistance + node.Size, layerMask);

		topPos = transform.position;
		if (count > 0) {
			float shortestDist = MaxDistance - node.Size - Margin;
			for (int i = 0; i < _allocArray.Length; i++) {
				RaycastHit2D hit = _allocArray[i];
				if (hit.collider == null) {
					continue;
				}

				// Keeps the nearest bounds hit below the node, less Margin; the travel is then 65
				// to 90 percent of that distance.
				float distance = transform.position.y - hit.centroid.y - Margin;

				if (distance < shortestDist) {
					shortestDist = distance;
				}
			}

			float dist = shortestDist;
			
			dist = Mathf.Lerp(dist*0.65f,dist*0.9f,randomDistLerp);

			// The half-period falls from dist/5 to dist/10 seconds as randomTimeLerp goes from 0
			// to 1, for example 20 down to 10 for a dist of 100.
			time = Mathf.Lerp(dist / 5f,dist / 10f,randomTimeLerp);
			bottomPos = topPos + Vector3.down * dist;
		} else {
			float dist = Mathf.Lerp(40, MaxDistance - node.Size, randomDistLerp);
			time = Mathf.Lerp(dist / 5f,dist / 10f,randomTimeLerp);
			bottomPos = topPos + Vector3.down * dist;
		}

		time *= GameSettings.FallingTimeMod;
		rotationVal = _isStartNode ? GameSettings.WobbleRotationvalue * 0.25f : GameSettings.WobbleRotationvalue;
		randomRotationSpeedMod *= GameSettings.RotationSpeedMod;

		if (time < GameSettings.FallingTimeMin) {
			time = GameSettings.FallingTimeMin;
		}


		isEnabled = true;
	}

	private bool _isStartNode;

	public void Init(System.Random rand, Renderer r, bool isStartNode = false) {
		_isStartNode = isStartNode;
		rend = r;
		// A private generator seeded from one rand value keeps this node's own draws from
		// advancing the shared sequence any further.
		System.Random randForRandom = new System.Random(rand.Next());
		randomDistLerp = BRAVAFENRandom.RandomFloatRange(0f, 1f, randForRandom);
		randomTimeLerp = BRAVAFENRandom.RandomFloatRange(0f, 1f, randForRandom);
		randomTimeOffset = _isStartNode ? BRAVAFENRandom.RandomFloatRange(0f, 7f, randForRandom) : BRAVAFENRandom.RandomFloatRange(0f, 12f, randForRandom);
		randomRotationSpeedMod = _isStartNode ? BRAVAFENRandom.RandomFloatRange(0.13f, 0.25f, randForRandom) : BRAVAFENRandom.RandomFloatRange(0.33f, 0.55f, randForRandom);
		SetBaseRotation();
		EnableDistance();

		if (!_rigidbody2D) {
			_rigidbody2D = GetComponent<Rigidbody2D>();
		}

		if (col) {
			return;
		}

		col = GetComponent<Collider2D>();

		if (!col) {
			col = GetComponentInChildren<Collider2D>();
		}
	}

	private Collider2D col;
	private Renderer rend;
	private Rigidbody2D _rigidbody2D;
	public bool offScreenCheck;
	public float nextOffScreenTime;

	public void OptUpdate() {
		if (!isEnabled) {
			return;
		}

		if (!rend.isVisible && node.PlayersSurfaced < 1 && col.enabled && !offScreenCheck) {
			nextOffScreenTime = Time.time + 2f;
			offScreenCheck = true;
		} else if (rend.isVisible || node.PlayersSurfaced > 0) {
			offScreenCheck = false;
			col.enabled = true;
		}

		if (offScreenCheck && Time.time > nextOffScreenTime) {
			offScreenCheck = false;
			col.enabled = false;
		}

		// Scalable nodes keep the collider handling but do not move.
		if (Node.scalable) {
			return;
		}

		float t = (Game.timer + randomTimeOffset) % (time * 2f);
		// t goes from 0 to 1 and back over 2 × time seconds. Subtracting sin(2πt)/2π then eases it
		// to a stop at both ends; for example, 0.25 becomes about 0.09.
		t = Mathf.PingPong(t / time, 1f);

		float t2 = ((Game.timer + randomTimeOffset) * randomRotationSpeedMod) % (time * 2f);
		t2 = Mathf.PingPong(t2 / time, 1f);

		t -= Mathf.Sin(t * Mathf.PI * 2f) / (Mathf.PI * 2f);
		t2 -= Mathf.Sin(t2 * Mathf.PI * 2f) / (Mathf.PI * 2f);

		Vector2 pos = Vector2.Lerp(topPos, bottomPos, t);
		_rigidbody2D.position = pos;
		_rigidbody2D.rotation = baseRotation + Mathf.Lerp(-rotationVal, rotationVal, t2);
	}	

	private void OnDespawned() {
		isEnabled = false;
	}
}
