/*
 * Moves a runner character that either follows a node's surface or flies freely after a jump.
 * FixedUpdate advances the active mode. On a surface it computes a target position and up vector
 * (trueMove, trueUp) from a circle around the node's collider or from its spline. In the air it
 * moves the rigidbody directly, using jump, fall and acceleration terms. Update and LateUpdate
 * ease the transform toward those targets, choose look-at targets and turn the rocket mesh from
 * the animator state. Land, Jump, UnSurface, StopJump and Die switch modes and reset the shared
 * counters, and speeds scale with Game.gameSpeed and with the perk read in Start.
 */
using System;
using UnityEngine;

public class BasePlayer : MonoBehaviour
{
	public ParagonPerk CurrentPerk;
	public CollectCapsule OnCapsuleCollected;
	/// <summary>
	/// Number of probe rounds ValidateUp makes before it gives up and returns the up vector
	/// unchanged.
	/// </summary>
	private const int valIterations = 8;
	/// <summary>
	/// Offset along the surface normal at which the player is placed above a node.
	/// </summary>
	protected const float playerDistFromGround = 3.45f;
	/// <summary>
	/// Scale for ValidateUp's probe distance: Lerp(0, 5, 0.625) puts each probe 3.125 units from
	/// the sampled point.
	/// </summary>
	private const float valRange = 5f;
	public float rayCastRange = 2f;
	private float speedAccelerationRate = 1.1f;
	/// <summary>
	/// Multiplier on constantFallSpeed while airborne. Land and Jump reset it to 1, and it grows
	/// each step, clamped to maxFallAcceleration * gameSpeed.
	/// </summary>
	private float fallAcceleration = 1f;
	public float fallAccelerationRate = 0.2f;
	public float maxFallAcceleration = 10f;
	private float constantFallSpeed = 0.5f;
	public float upVectorCalculationFactor = 0.2f;
	private float jumpTimer = 1f;
	public float jumpTime = 1f;
	/// <summary>
	/// Set to maxJumps on Land and to 0 in Start and LooseFooting. Jump passes whether it is below
	/// 1 to the jetpack.
	/// </summary>
	protected int jumps = 2;
	public int maxJumps = 2;
	private float maxJumpSpeed = 300f;
	public float playerJumpGravityThresh = 0.4f;
	private float verticalJumpSpeed = 2f;
	public Vector3 playerDir = Vector3.zero;
	/// <summary>
	/// Animator state name seen last frame ("Run", "Jump", "Impact" or "Invalid"). Setting it to
	/// "Invalid" makes the next state check count as a change.
	/// </summary>
	private string prevState = string.Empty;
	/// <summary>
	/// Tracks the physics and render cycle: 1 after a surfaced FixedUpdate, 0 after the next
	/// Update, 2 once a half step has run. So at most one HalfUpdate runs between physics steps.
	/// </summary>
	private int updateState = -1;
	/// <summary>
	/// Cycles 1, 2, 3 to pick the pickup sound clip.
	/// </summary>
	private int pickupSoundIndex = 1;
	public float jumpStopSpeedModifier = 1f;
	private bool _ignoreJumpDirForRocket;
	public SkinnedMeshRenderer SuitRenderer;
	public MeshFilter RocketMesh;
	public Transform LookAtTransform;
	/// <summary>
	/// Shared by all players, but only the local player writes it, once per Update.
	/// </summary>
	public static Vector3 SplayerPosition;
	public PlayerAngleHandler playerAngleHandler;
	public Animator MeshAnimator;
	public Transform MeshParent;
	[HideInInspector]
	public TutorialCanvas tutorialCanvas;
	public JetPackHandler jetPack;
	public bool isSurfaced;
	public bool flipped;
	/// <summary>
	/// Smoothed up vector. UpdateBalanceAngle compares each new up against it to detect sharp
	/// turns.
	/// </summary>
	protected Vector3 balanceAngle;
	/// <summary>
	/// 1 while the surface direction is steady, down to 0.1 on sharp turns. It scales surface
	/// progress and animation speed.
	/// </summary>
	private float speedBalance;
	protected Node lastSurfacedNode;
	/// <summary>
	/// Run-speed factor kept in 0..1 after each surfaced step. Flips and landings reset it, and it
	/// then eases back toward 1.
	/// </summary>
	private float speedAcceleration;
	public PlayerSpeedHelper speedHelper;
	public AnimationCurve jumpFallof;
	public bool jumping;
	public LayerMask nodeMask;
	private float horizontalJumpSpeed;
	[HideInInspector]
	public bool isDead;
	private Vector3 prevPos;
	public Transform RocketTransform;
	protected SkinHandler.Suit suit;
	protected SkinHandler.Rocket rocket;
	protected float lookWeight;
	private float landingLerp;
	protected bool isLocalPlayer;
	public Transform RocketLookAtTransform;
	private float rocketUpLerp;
	public Transform AllGraphicsParent;
	private Vector3 prevRocketUp;
	public Vector2 prevMove;
	public float prevDirChange;
	/// <summary>
	/// Normalized 0..1 position along the node's spline or around its collider circle. Mathf.Repeat
	/// wraps it, so running past the end continues from the start.
	/// </summary>
	public float currentSplineLength;
	public float positionParam;
	public float prevPositionParam;
	/// <summary>
	/// Target position and up vector from the last surfaced step. SurfacedLateUpdate eases the
	/// transform toward them.
	/// </summary>
	protected Vector2 trueMove;
	protected Vector2 trueUp;
	/// <summary>
	/// Set by Land and consumed by SurfacedLateUpdate. While set it also blocks HalfUpdate.
	/// </summary>
	protected bool landedThisFrame;
	private float maxHorizontalJumpSpeed;
	private float accFallMod;
	private float lastSurfaceTime;
	private float landTime;
	public PlayerTargetTransformHandler TransformHandler;
	private Vector2 curJumpAngle;
	private float curJumpSpeed;
	private Vector2 lastJumpUp;
	private float targetFallBlend;
	private float curFallBlend;
	/// <summary>
	/// Time the last boost ended. NonSurfacedUpdate ramps animator speed up over the 0.8 s after
	/// it.
	/// </summary>
	private float lastStopJump;
	/// <summary>
	/// Per-player run speed in units per second at gameSpeed 1, before speedAcceleration.
	/// </summary>
	private float baseSpeed = 92f;

	public virtual void Start()
	{
		base.rigidbody2D.interpolation = RigidbodyInterpolation2D.Interpolate;
		isLocalPlayer = (this is LocalPlayer);
		jumps = 0;
		accFallMod = 1f;
		maxJumps = GameSettings.MaxJumps;
		maxJumpSpeed = GameSettings.MaxJumpSpeed;
		// The BoostTime perk stretches the jump by 20%: a JumpTime of 1 becomes 1.2.
		jumpTime = GameSettings.JumpTime * ((this.CurrentPerk != ParagonPerk.BoostTime) ? 1f : 1.2f);
		lastStopJump = Time.time;
		// The FallSpeed perk scales the constant fall term to 70%.
		constantFallSpeed = GameSettings.ConstantFallSpeed * ((this.CurrentPerk != ParagonPerk.FallSpeed) ? 1f : 0.7f);
		prevPos = base.transform.position;
		balanceAngle = base.transform.up;
		jumpTimer = 0.4f;
		maxHorizontalJumpSpeed = 1f;
		horizontalJumpSpeed = 0.5f;
		prevRocketUp = this.RocketTransform.up;
		curFallBlend = 0f;
		targetFallBlend = 1f;
		// Each player has its own base speed, set anew each time Start runs (a ghost's Start runs
		// again for a newly loaded file), so the perk gives 92 * 1.15 ≈ 105.8 for that player only.
		this.baseSpeed = 92f;
		if (this.CurrentPerk == ParagonPerk.RunSpeed)
		{
			this.baseSpeed *= 1.15f;
		}
	}

	public void SetApparel(SkinHandler.Suit s, SkinHandler.Rocket r, bool localPlayer)
	{
		this.suit = s;
		this.rocket = r;
		// Meshes and materials come from Resources under skins/meshes and skins/materials. The
		// local player gets the normal materials, with the visor in the second slot. Every other
		// player gets the ghost material in both slots.
		SuitSkin suit = SkinHandler.GetSuit(s);
		RocketSkin rocket = SkinHandler.GetRocket(r);
		this.SuitRenderer.sharedMesh = Resources.Load<Mesh>("skins/meshes/" + suit.Mesh);
		this.RocketMesh.mesh = Resources.Load<Mesh>("skins/meshes/" + rocket.Mesh);
		Material bodyMaterial = (!localPlayer) ? Resources.Load<Material>("skins/materials/" + suit.GhostMaterial) : Resources.Load<Material>("skins/materials/" + suit.Material);
		// With no visor material named, the visor slot falls back to the suit's body material.
		Material visorMaterial = Resources.Load<Material>(string.IsNullOrEmpty(suit.VisorMaterial) ? ("skins/materials/" + suit.Material) : ("skins/materials/" + suit.VisorMaterial));
		this.SuitRenderer.materials = new Material[]
		{
			bodyMaterial,
			(!localPlayer) ? bodyMaterial : visorMaterial
		};
		this.RocketMesh.renderer.material = ((!localPlayer) ? Resources.Load<Material>("skins/materials/" + rocket.GhostMaterial) : Resources.Load<Material>("skins/materials/" + rocket.Material));
		this.lookWeight = suit.LookWeight;
		this._ignoreJumpDirForRocket = rocket.IgnoreJumpDir;
	}

	public virtual void FixedUpdate()
	{
		// Surfaced players move along the node by parameter. Airborne players are moved through
		// the rigidbody.
		if (this.isSurfaced)
		{
			this.SurfacedUpdate(false);
			this.updateState = 1;
		}
		else
		{
			this.NonSurfacedUpdate();
		}
	}

	public virtual void Update()
	{
		// A second Update after one physics step runs a half step, which smooths motion when the
		// frame rate is above the physics rate. The landing frame is skipped so its snapped
		// position stands.
		if (this.updateState == 0 && this.isSurfaced && !this.landedThisFrame)
		{
			this.HalfUpdate();
			this.updateState = 2;
		}
		else if (this.updateState != 2 && this.isSurfaced)
		{
			this.updateState = 0;
		}
		if (this.isSurfaced)
		{
			this.SurfacedLateUpdate();
		}
		// Per-frame displacement. StopJump, NonSurfacedUpdate and Die read it.
		this.playerDir = base.transform.position - this.prevPos;
		this.prevPos = base.transform.position;
		this.playerAngleHandler.DoUpdate(this.trueUp);
		if (this.isLocalPlayer)
		{
			BasePlayer.SplayerPosition = base.transform.position;
		}
		if (this.jumping)
		{
			this.TransformHandler.SetLookPosition(this.TransformHandler.LookAtBoosting);
		}
		else if (!this.isSurfaced)
		{
			this.TransformHandler.SetLookPosition(this.TransformHandler.LookAtFalling);
		}
		else
		{
			this.TransformHandler.SetLookPosition(this.TransformHandler.LookAtRunning);
		}
		this.MeshAnimator.SetLookAtPosition(this.LookAtTransform.position);
		// Head look weight ramps from 0 to lookWeight over one second after landing. With
		// lookWeight 0.8, half a second after landing it is 0.4.
		this.MeshAnimator.SetLookAtWeight(this.lookWeight * Mathf.InverseLerp(0f, 1f, Time.time - this.landTime));
	}

	public virtual void LateUpdate()
	{
		this.UpdateJumpingRocketAngle();
	}

	private void UpdateJumpingRocketAngle()
	{
		if (this.isSurfaced)
		{
			// On a surface the graphics lean 55% of the way from the body's up toward the aim
			// angle.
			this.AllGraphicsParent.up = Vector2.Lerp(base.transform.up, this.playerAngleHandler.GetJumpAngle(), 0.55f);
		}
		// Rockets flagged IgnoreJumpDir skip all rocket aiming and the animator-state tracking
		// below.
		if (this._ignoreJumpDirForRocket)
		{
			return;
		}
		AnimatorStateInfo currentAnimatorStateInfo = this.MeshAnimator.GetCurrentAnimatorStateInfo(0);
		// The rocket is aimed only while the animator stays in the same state as last frame, or is
		// in Jump. Otherwise its up is captured and the landing blend is reset.
		if (currentAnimatorStateInfo.IsName(this.prevState) || currentAnimatorStateInfo.IsName("Jump"))
		{
			if (this.jumping)
			{
				this.prevRocketUp = Vector3.Lerp(this.prevRocketUp, this.AllGraphicsParent.transform.up, Time.deltaTime * 20f);
			}
			else if (!this.isSurfaced)
			{
				this.prevRocketUp = Vector2.Lerp(this.prevRocketUp, this.playerAngleHandler.GetJumpAngle(), Time.deltaTime * 6f);
			}
			else
			{
				// rocketUpLerp grows by 1 per second while surfaced, so the rocket settles onto
				// the aim angle fully within about a second.
				this.rocketUpLerp += Time.deltaTime * 1f;
				this.prevRocketUp = Vector2.Lerp(this.prevRocketUp, this.playerAngleHandler.GetJumpAngle(), this.rocketUpLerp);
			}
			this.RocketLookAtTransform.up = Vector3.Lerp(this.RocketLookAtTransform.up, this.prevRocketUp, Time.deltaTime * 10f);
			this.RocketTransform.up = this.RocketLookAtTransform.up;
			// The rocket is spun about its own up by the angle between its forward and the
			// direction from its parent. The spin is mirrored when the mesh faces away, and
			// jittered by up to 5 degrees while boosting.
			float rocketAngle = Vector3.Angle(this.RocketTransform.forward, (this.RocketTransform.position - this.RocketTransform.parent.position).normalized);
			float facing = Vector3.Dot(this.MeshParent.forward, Vector3.forward);
			if (this.jumping)
			{
				rocketAngle -= UnityEngine.Random.Range(-5f, 5f);
			}
			this.RocketTransform.RotateAround(this.RocketTransform.position, this.RocketTransform.up, (facing >= 0f) ? rocketAngle : (-rocketAngle));
		}
		else
		{
			this.prevRocketUp = this.RocketLookAtTransform.up;
			this.rocketUpLerp = 0f;
		}
		bool groundState = false;
		bool stateUnchanged = currentAnimatorStateInfo.IsName(this.prevState);
		if (currentAnimatorStateInfo.IsName("Run"))
		{
			this.prevState = "Run";
			groundState = true;
		}
		else if (currentAnimatorStateInfo.IsName("Jump"))
		{
			this.prevState = "Jump";
		}
		else if (currentAnimatorStateInfo.IsName("Impact"))
		{
			groundState = true;
			this.prevState = "Impact";
		}
		else
		{
			this.prevState = "Invalid";
		}
		// If a ground state (Run or Impact) persists for a frame after leaving the surface, Jump
		// is forced so the body stops running in the air.
		if (groundState && !this.isSurfaced && stateUnchanged)
		{
			this.MeshAnimator.Play("Jump");
			this.prevState = "Invalid";
		}
	}

	private void UpdateBalanceAngle(Vector2 newAngle, bool halfUpdate = false)
	{
		// 1 - dot grows with the turn angle. At 10 degrees it is about 0.015, and times 15 that is
		// 0.228, giving speedBalance ≈ 1 - 0.9 * 0.228 ≈ 0.79. From about 21 degrees (1 - dot ≥
		// 1/15) Lerp clamps and speedBalance stays at 0.1.
		float angleDifference = Mathf.Abs(1f - Vector2.Dot(newAngle, this.balanceAngle));
		this.speedBalance = Mathf.Lerp(1f, 0.1f, angleDifference * 15f);
		// Half steps turn the smoothed up half as far.
		this.balanceAngle = Vector2.Lerp(this.balanceAngle, newAngle, Time.fixedDeltaTime * 19f * ((!halfUpdate) ? 1f : 0.5f)).normalized;
	}

	private void HalfUpdate()
	{
		// Within half a second of landing, the position is not extrapolated.
		if (this.lastSurfaceTime > Time.time - 0.5)
		{
			return;
		}
		// Advances the target by half of the last physics step's movement.
		this.trueMove += this.prevMove * 0.5f;
	}

	private void SurfacedUpdate(bool halfUpdate = false)
	{
		// Saved so prevMove and prevDirChange can be derived at the end of the step.
		Vector2 previousMove = this.trueMove;
		Vector2 previousUp = this.trueUp;
		this.prevPositionParam = this.positionParam;
		if (this.landingLerp > 0f)
		{
			this.landingLerp -= Time.fixedDeltaTime * 3f;
		}
		if (!this.lastSurfacedNode)
		{
			return;
		}
		if (this.isLocalPlayer)
		{
			// Only the local player reports per-step contact to the node.
			this.lastSurfacedNode.PlayerSurfacedUpdate(this);
		}
		if (this.lastSurfacedNode.spline == null)
		{
			// A node whose collider is disabled holds the player still until it is enabled again.
			if (!this.lastSurfacedNode.collider2D.enabled)
			{
				return;
			}
			Bounds bounds = this.lastSurfacedNode.collider2D.bounds;
			// Circle case: a speed in units is turned into a fraction of the circumference, bounds
			// width × π. With width 20 (circumference ≈ 62.8) and a speed of 1.84 per step, the
			// parameter moves about 0.029 per step. The sign is negated, so positive speed lowers
			// the angle.
			this.positionParam = Mathf.Repeat(this.positionParam + -(this.GetSpeed() * ((!halfUpdate) ? 1f : 0.5f)) / (bounds.size.x * Mathf.PI) * this.speedBalance, 1f);
			float angle = 6.28318548f * this.positionParam;
			// The node's body rotation is taken out of the angle so the player rides along as the
			// node turns.
			float nodeRotation = Mathf.Deg2Rad * -this.lastSurfacedNode.rigidbody2D.rotation;
			angle -= nodeRotation;
			Vector2 direction = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
			// The target lies on a circle of radius extents.x + 3.45 around the collider's centre.
			this.trueMove = bounds.center + (Vector3)direction * (bounds.extents.x + playerDistFromGround);
			Vector3 up = this.ValidateUp(this.lastSurfacedNode.collider2D, direction, base.transform.position);
			up.z = 0f;
			this.trueUp = up.normalized;
			this.UpdateBalanceAngle(up.normalized, halfUpdate);
		}
		else
		{
			// Spline case: the parameter advances by speed over spline length, so the speed stays
			// in units whatever the spline's size.
			this.positionParam = Mathf.Repeat(this.positionParam + this.GetSpeed() * ((!halfUpdate) ? 1f : 0.5f) / this.currentSplineLength * this.speedBalance, 1f);
			Vector3 positionOnSpline = this.lastSurfacedNode.spline.GetPositionOnSpline(this.positionParam);
			// Points upVectorCalculationFactor units ahead and behind are sampled, so the normal
			// reflects local curvature.
			Vector3 nextPositionOnSpline = this.lastSurfacedNode.spline.GetPositionOnSpline(Mathf.Repeat(this.positionParam + this.upVectorCalculationFactor / this.currentSplineLength, 1f));
			Vector3 prevPositionOnSpline = this.lastSurfacedNode.spline.GetPositionOnSpline(Mathf.Repeat(this.positionParam - this.upVectorCalculationFactor / this.currentSplineLength, 1f));
			Vector3 splineUp = this.ValidateUp(this.lastSurfacedNode.collider2D, this.GetUpVectorFromPoints(base.transform.up, positionOnSpline, nextPositionOnSpline, prevPositionOnSpline), positionOnSpline);
			splineUp.z = 0f;
			this.trueUp = splineUp.normalized;
			this.UpdateBalanceAngle(splineUp.normalized, halfUpdate);
			// The offset uses the transform's current, eased up rather than trueUp, so the
			// position follows the smoothed rotation.
			this.trueMove = positionOnSpline + base.transform.up * playerDistFromGround;
		}
		// Values above 1, which Land can set, are pulled down ten times faster, then clamped into
		// 0..1.
		this.speedAcceleration = ((this.speedAcceleration <= 1f) ? Mathf.Lerp(this.speedAcceleration, 1f, this.speedAccelerationRate * Time.fixedDeltaTime) : Mathf.Lerp(this.speedAcceleration, 1f, this.speedAccelerationRate * Time.fixedDeltaTime * 10f));
		this.speedAcceleration = Mathf.Clamp01(this.speedAcceleration);
		this.MeshAnimator.speed = Mathf.Clamp(this.speedAcceleration * Game.gameSpeed * 1.2f, 0.7f, 3.5f) * this.speedBalance;
		// Adds a sine wobble to the run blend. At speedAcceleration 1 and gameSpeed 1: sin(0.8 ×
		// 2π) ≈ -0.951, so runSpeed ≈ 1 + 0.151 = 1.151.
		float runSpeed = this.speedAcceleration - Mathf.Sin(this.speedAcceleration * Game.gameSpeed * 0.8f * 6.28318548f) / 6.28318548f;
		this.MeshAnimator.SetFloat("RunSpeed", runSpeed * this.speedBalance);
		// prevMove feeds HalfUpdate's extrapolation.
		this.prevMove = this.trueMove - previousMove;
		this.prevDirChange = -Vector2.Angle(this.trueUp, previousUp);
	}

	protected void SurfacedLateUpdate()
	{
		if (this.landedThisFrame)
		{
			// On the landing frame the targets snap to the transform, so no easing starts from
			// stale values.
			this.trueMove = base.transform.position;
			this.trueUp = base.transform.up;
			this.landedThisFrame = false;
			return;
		}
		// A NaN target, for example from a zero-length spline, leaves the transform untouched.
		if (float.IsNaN(this.trueMove[0]))
		{
			return;
		}
		// Halves the remaining distance and rotation each frame.
		base.transform.position = Vector3.Lerp(base.transform.position, this.trueMove, 0.5f);
		base.transform.up = Vector3.RotateTowards(base.transform.up, this.trueUp, Vector3.Angle(base.transform.up, this.trueUp) * 0.5f, 0f);
		// When the body has turned to face away, up is nudged in x and set directly instead of
		// eased.
		if (Vector3.Dot(base.transform.forward, Vector3.forward) < 0f)
		{
			this.trueUp.x = this.trueUp.x + 0.1f;
			base.transform.up = this.trueUp;
		}
	}

	private void NonSurfacedUpdate()
	{
		if (this.jumping)
		{
			// While boosting, the fall damping is held at zero.
			this.accFallMod = 0f;
		}
		// The timer counts fractions of jumpTime, sped up once gameSpeed exceeds about 1.43. With
		// jumpTime 1, a 0.02 s step and gameSpeed 2, it gains 0.028 per step.
		float jumpTimerStep = Time.fixedDeltaTime / this.jumpTime * Mathf.Max(Game.gameSpeed * 0.7f, 1f);
		this.jumpTimer += jumpTimerStep;
		if (this.jumping)
		{
			this.MeshAnimator.speed = Mathf.Max(1.3f, Game.gameSpeed * 0.8f) * Mathf.Lerp(1f, 0.2f, this.jumpFallof.Evaluate(this.jumpTimer));
		}
		else
		{
			this.MeshAnimator.speed = Mathf.Max(1.2f, Game.gameSpeed * 0.7f) * Mathf.Lerp(0.2f, 1f, Mathf.InverseLerp(this.lastStopJump, this.lastStopJump + 0.8f, Time.time));
		}
		if (this.isLocalPlayer)
		{
			base.audio.pitch = Mathf.Lerp(1.05f, 0.5f, this.jumpFallof.Evaluate(this.jumpTimer));
		}
		// Vertical speed drops by maxJumpSpeed over each jumpTime, so a straight-up boost of 300
		// runs out after one jumpTime.
		this.verticalJumpSpeed -= Time.fixedDeltaTime / this.jumpTime * this.maxJumpSpeed * Mathf.Max(1f, Game.gameSpeed * 0.7f);
		float verticalSpeed = this.verticalJumpSpeed;
		// After an upward boost is released, vertical speed is scaled by 1 - accFallMod, so it
		// fades to nothing as accFallMod reaches 1.
		if (!this.jumping && this.lastJumpUp.y > 0f)
		{
			verticalSpeed *= 1f - this.accFallMod;
		}
		// Horizontal speed blends from its start toward 85% of its launch value along the falloff
		// curve.
		float horizontalSpeed = Mathf.Lerp(this.horizontalJumpSpeed, this.maxHorizontalJumpSpeed * 0.85f, this.jumpFallof.Evaluate(this.jumpTimer));
		Vector2 newPosition = base.rigidbody2D.position + new Vector2(horizontalSpeed, verticalSpeed) * Time.fixedDeltaTime;
		newPosition.y += this.constantFallSpeed * this.fallAcceleration * Time.fixedDeltaTime * Mathf.Max(1f, Game.gameSpeed * 0.7f);
		this.fallAcceleration += Time.fixedDeltaTime * (this.fallAccelerationRate * Mathf.Max(1f, Game.gameSpeed * 0.45f));
		base.rigidbody2D.MovePosition(newPosition);
		// Fall damping builds when not boosting, or when moving more than 0.4 units per frame in
		// negative y. After a release it builds more slowly the longer the jump has run.
		if (!this.jumping || this.playerDir.y < -0.4)
		{
			float fallRate = (!this.jumping) ? Mathf.Lerp(1f, 0.2f, this.jumpTimer) : 1f;
			this.accFallMod = Mathf.Clamp01(this.accFallMod + Time.fixedDeltaTime * (3f * fallRate) * Mathf.Max(Game.gameSpeed * 0.7f, 1f));
			this.fallAcceleration += Time.fixedDeltaTime * this.accFallMod * 120f;
		}
		if (!this.jumping)
		{
			this.AllGraphicsParent.transform.up = Vector2.Lerp(this.AllGraphicsParent.transform.up, this.playerAngleHandler.GetJumpAngle(), 10f * Time.fixedDeltaTime);
		}
		else
		{
			this.AllGraphicsParent.transform.up = Vector2.Lerp(this.AllGraphicsParent.transform.up, this.playerDir.normalized, Time.fixedDeltaTime * 10f);
		}
		this.fallAcceleration = Mathf.Clamp(this.fallAcceleration, 0f, this.maxFallAcceleration * Game.gameSpeed);
		// Velocity is cleared so only MovePosition moves the body.
		base.rigidbody2D.velocity = Vector3.zero;
		// Time.deltaTime here, inside FixedUpdate, is the fixed step.
		this.curFallBlend = Mathf.Lerp(this.curFallBlend, this.targetFallBlend, Time.deltaTime * 0.8f * Game.gameSpeed);
		this.MeshAnimator.SetFloat("JumpFallValue", this.curFallBlend);
	}

	public void CollectTimeCapsule(TimeCapsule c)
	{
		Transform transform = c.transform;
		// Unparented before it returns to the pool.
		transform.parent = null;
		// The CapsuleBonus perk adds 20% to the bonus, except in the OnlyCapsules mode.
		float bonusMultiplier = (this.CurrentPerk != ParagonPerk.CapsuleBonus || GameSettings.CurrentMode == GameMode.OnlyCapsules) ? 1f : 1.2f;
		// A capsule of scale 5 gives 0.6 bonus time, or 0.72 with the perk.
		Game.BonusTime += Math.Abs(c.Scale * 0.12f) * bonusMultiplier;
		Game.Instance.TimerBoost();
		if (this.pickupSoundIndex > 3)
		{
			this.pickupSoundIndex = 1;
		}
		if (this.OnCapsuleCollected != null)
		{
			this.OnCapsuleCollected();
		}
		AudioManager.PlaySound("pickup_" + this.pickupSoundIndex, Camera.main.transform.position, 0f, 0f, false, 0.6f);
		this.pickupSoundIndex++;
		PoolManager.Pools["Objects"].Despawn(transform);
	}

	public void LandAnimation(float landValue)
	{
		this.MeshAnimator.SetBool("Boost", false);
		// Hard landings are below 0.6, and soft ones below 0.85 or when running below 0.6 speed.
		// Anything else plays the flowing sound.
		if (landValue < 0.6)
		{
			if (this.jetPack)
			{
				this.jetPack.HardHit();
			}
			if (this.isLocalPlayer)
			{
				AudioManager.PlaySound("Land " + UnityEngine.Random.Range(1, 6), base.transform, 0.15f, 0f, false, 1f);
			}
		}
		else if (landValue < 0.85 || this.speedAcceleration < 0.6)
		{
			if (this.jetPack)
			{
				this.jetPack.LightHit();
			}
			if (this.isLocalPlayer)
			{
				AudioManager.PlaySound("Land softish " + UnityEngine.Random.Range(1, 5), base.transform, 0.15f, 0f, false, 1f);
			}
		}
		else if (this.isLocalPlayer)
		{
			AudioManager.PlaySound("Flow", base.transform, 0.1f, 0f, false, 1f);
		}
		this.MeshAnimator.SetFloat("Impact Value", landValue);
		this.MeshAnimator.SetTrigger("Impact");
		// Rocket rotations are zeroed so aiming restarts from the landed pose.
		this.RocketTransform.localEulerAngles = Vector3.zero;
		this.RocketLookAtTransform.localEulerAngles = Vector3.zero;
		this.prevRocketUp = this.RocketTransform.up;
	}

	public virtual void Land(Node n, float normalizedParam, float acceleration, float landLerp, float landValue, Vector2 up, Newtonsoft.Json.Linq.JObject debugObj)
	{
		// Clears the boost state and restores the fall multiplier and jump count before the
		// surfaced fields are set for the node.
		this.jumping = false;
		n.PlayerSurfaced(this.isLocalPlayer);
		this.fallAcceleration = 1f;
		if (this.jetPack)
		{
			this.jetPack.EndBoost();
		}
		this.jumps = this.maxJumps;
		this.isSurfaced = true;
		this.MeshAnimator.SetBool("Boost", false);
		this.MeshAnimator.SetBool("Surfaced", true);
		base.rigidbody2D.isKinematic = false;
		this.prevPositionParam = normalizedParam;
		this.lastSurfaceTime = Time.time;
		this.lastSurfacedNode = n;
		this.positionParam = normalizedParam;
		this.speedAcceleration = acceleration;
		// A positive landLerp flips the facing at once. Otherwise only the facing target is reset,
		// directly.
		if (landLerp > 0f)
		{
			this.Flip(true);
		}
		else
		{
			this.SetFlipTarget(true);
		}
		// Only splines need a length. Circles use the collider bounds instead.
		if (n.spline != null)
		{
			this.currentSplineLength = n.spline.Length;
		}
		// balanceAngle is set first, so UpdateBalanceAngle sees no turn and speedBalance starts at
		// 1.
		this.balanceAngle = up;
		this.UpdateBalanceAngle(up, false);
		this.playerAngleHandler.SetDirectly(up);
		this.LandAnimation(landValue);
		this.landedThisFrame = true;
		this.landTime = Time.time;
	}

	/// <summary>
	/// Example: pos (0,0), behind (-1,0), forward (1,0) give toBehind (-1,0) and toForward (1,0),
	/// so upVector is (0,2), normalized to (0,1). It is returned as is if up points upward, or as
	/// (0,-1) if up points down.
	/// </summary>
	public Vector3 GetUpVectorFromPoints(Vector2 up, Vector2 pos, Vector2 behind, Vector2 forward)
	{
		Vector2 toBehind = (behind - pos).normalized;
		Vector2 toForward = (forward - pos).normalized;
		// At right angles to toForward - toBehind: the bisector's direction at a bend, and still the
		// normal where the two samples lie on a straight line and the bisector would be zero.
		Vector2 upVector = new Vector2(toBehind.y - toForward.y, toForward.x - toBehind.x).normalized;
		// The normal can point into the surface. It is flipped to agree with the current up.
		if (Vector2.Dot(up, upVector) < 0f)
		{
			upVector = -upVector;
		}
		return upVector;
	}

	public virtual void Flip(bool flipDirectly = false)
	{
		this.flipped = !this.flipped;
		this.TransformHandler.Flip();
		this.SetFlipTarget(flipDirectly);
		this.prevState = "Invalid";
		if (!flipDirectly)
		{
			// The ChangeDirSpeed perk restarts a surfaced turn at 0.35 speed instead of 0.1. An
			// airborne flip sets it to 0.
			float flipAcceleration = (this.CurrentPerk != ParagonPerk.ChangeDirSpeed) ? 0.1f : 0.35f;
			this.speedAcceleration = ((!this.isSurfaced) ? 0f : flipAcceleration);
		}
	}

	/// <summary>
	/// Picks the Left or Right target from flipped, with the two swapped on a node marked flipped.
	/// A direct set skips easing, and a turn while running also triggers the slide animation.
	/// </summary>
	public void SetFlipTarget(bool flippedDirectly = false)
	{
		if (flippedDirectly)
		{
			if (this.isSurfaced && this.lastSurfacedNode.flipped)
			{
				this.TransformHandler.SetTargetDirectly(this.flipped ? this.TransformHandler.Right : this.TransformHandler.Left);
			}
			else
			{
				this.TransformHandler.SetTargetDirectly(this.flipped ? this.TransformHandler.Left : this.TransformHandler.Right);
			}
		}
		else if (this.isSurfaced && this.prevState == "Run")
		{
			if (this.isSurfaced && this.lastSurfacedNode.flipped)
			{
				this.TransformHandler.SetTarget(this.flipped ? this.TransformHandler.Right : this.TransformHandler.Left);
			}
			else
			{
				this.TransformHandler.SetTarget(this.flipped ? this.TransformHandler.Left : this.TransformHandler.Right);
			}
			this.MeshAnimator.SetTrigger("Slide");
		}
		else if (this.isSurfaced && this.lastSurfacedNode.flipped)
		{
			this.TransformHandler.SetTarget(this.flipped ? this.TransformHandler.Right : this.TransformHandler.Left);
		}
		else
		{
			this.TransformHandler.SetTarget(this.flipped ? this.TransformHandler.Left : this.TransformHandler.Right);
		}
	}

	public virtual void Jump(Vector2 jumpAngle)
	{
		this.UnSurface();
		this.MeshAnimator.ResetTrigger("Slide");
		this.lastJumpUp = jumpAngle;
		// With jumpAngle (0.6, 0.8), maxJumpSpeed 300 and gameSpeed 1, vertical speed is 240 and
		// horizontal speed 180. At gameSpeed 2 the 1.4 factor makes them 336 and 252.
		this.verticalJumpSpeed = jumpAngle.y * this.maxJumpSpeed * Mathf.Max(Game.gameSpeed * 0.7f, 1f);
		// Horizontal launch is capped at 80% of maxJumpSpeed whatever the angle.
		this.horizontalJumpSpeed = Mathf.Clamp(jumpAngle.x, -0.8f, 0.8f) * this.maxJumpSpeed * Mathf.Max(Game.gameSpeed * 0.7f, 1f);
		this.maxHorizontalJumpSpeed = this.horizontalJumpSpeed;
		this.jumping = true;
		if (this.jetPack)
		{
			this.jetPack.StartBoost(jumpAngle, this.jumps < 1);
		}
		this.fallAcceleration = 1f;
		this.jumpTimer = 0f;
		this.MeshAnimator.speed = Mathf.Max(1.5f, Game.gameSpeed);
		this.MeshAnimator.SetBool("Boost", true);
		this.targetFallBlend = 0f;
		this.curFallBlend = 0f;
		this.MeshAnimator.Play("Jump");
		if (this.isLocalPlayer)
		{
			// The sound source sits 100 units behind the player on the z axis.
			AudioManager.PlaySound("Jump " + UnityEngine.Random.Range(1, 7), base.transform.position - Vector3.forward * 100f, 0.015f, 0.5f, false, 0.7f);
			base.audio.volume = Settings.Volume * 0.45f;
			base.audio.Play();
		}
	}

	public virtual void UnSurface()
	{
		// The node is told only if the player was actually on it.
		if (this.lastSurfacedNode != null && this.isSurfaced)
		{
			this.lastSurfacedNode.PlayerLeft(this.isLocalPlayer);
		}
		base.transform.parent = null;
		base.rigidbody2D.isKinematic = false;
		this.isSurfaced = false;
		this.MeshAnimator.SetBool("Surfaced", false);
		this.SetFlipTarget(false);
	}

	private void StopJump(float _speedAcceleration)
	{
		if (this.jumping)
		{
			// Switches to the fall blend and records the stop time for the animator speed ramp.
			this.targetFallBlend = 1f;
			this.MeshAnimator.SetBool("Boost", false);
			this.jumping = false;
			if (this.jetPack)
			{
				this.jetPack.EndBoost();
			}
			this.lastStopJump = Time.time;
		}
		if (this.isLocalPlayer)
		{
			base.audio.Stop();
		}
	}

	public virtual void StopJump()
	{
		this.StopJump(Mathf.Abs(this.playerDir.x) / Mathf.Abs(this.GetAbsoluteSpeed()) * this.jumpStopSpeedModifier);
	}

	public void LooseFooting()
	{
		this.UnSurface();
		// Moves the body 2 units along its up so it clears the surface, then sets facing from
		// up.x.
		base.rigidbody2D.MovePosition(base.transform.position + base.transform.up * 2f);
		this.jumps = 0;
		if (base.transform.up.x < 0f)
		{
			this.flipped = true;
		}
		else
		{
			this.flipped = false;
		}
	}

	/// <summary>
	/// Distance per physics step. At gameSpeed 1, speedAcceleration 1 and a 0.02 s step it is 92 ×
	/// 0.02 = 1.84, negated when flipped.
	/// </summary>
	public float GetSpeed()
	{
		if (this.flipped)
		{
			return -Game.gameSpeed * this.baseSpeed * this.speedAcceleration * Time.fixedDeltaTime;
		}
		return Game.gameSpeed * this.baseSpeed * this.speedAcceleration * Time.fixedDeltaTime;
	}

	/// <summary>
	/// The same signed step without speedAcceleration.
	/// </summary>
	public float GetAbsoluteSpeed()
	{
		if (this.flipped)
		{
			return -Game.gameSpeed * this.baseSpeed * Time.fixedDeltaTime;
		}
		return Game.gameSpeed * this.baseSpeed * Time.fixedDeltaTime;
	}

	/// <summary>
	/// Unsigned units per second, with no time step or acceleration.
	/// </summary>
	protected float GetAbsoluteSpeedPerSeconds()
	{
		return Game.gameSpeed * this.baseSpeed;
	}

	/// <summary>
	/// Averages the contact positions.
	/// </summary>
	public Vector3 GetContactPoint(ContactPoint[] points)
	{
		Vector3 sum = default(Vector3);
		foreach (ContactPoint contactPoint in points)
		{
			sum += contactPoint.point;
		}
		return sum / points.Length;
	}

	public virtual void Die()
	{
		this.Die("base_death");
	}

	public virtual void Die(string deathString)
	{
		// isDead makes repeat calls do nothing.
		if (this.isDead)
		{
			return;
		}
		this.isDead = true;
		this.UnSurface();
		if (this.jetPack)
		{
			this.jetPack.Detach();
		}
		// Six debris pieces, each scaled between (2,3,2) and (6,8,6) and pushed 1000 units of
		// force in a random direction plus the last frame's movement.
		for (int i = 0; i < 6; i++)
		{
			Transform transform = PoolManager.Pools["Objects"].Spawn(Game.library.deathObj.transform, base.transform.position, UnityEngine.Random.rotation);
			transform.localScale = Vector3.Lerp(new Vector3(2f, 3f, 2f), new Vector3(6f, 8f, 6f), UnityEngine.Random.value);
			transform.rigidbody2D.AddForce((Vector2)this.playerDir + 1000f * UnityEngine.Random.insideUnitCircle.normalized);
			transform.rigidbody2D.AddTorque(UnityEngine.Random.Range(-50f, 50f));
		}
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// Checks which side of the collider the up vector points to. Probes 3.125 units away on both
	/// sides: if only the one below lies inside the collider, up is kept, and if only the one above
	/// does, it is reversed. If both or neither do, it is returned unchanged.
	/// </summary>
	protected Vector2 ValidateUp(Collider2D col, Vector2 up, Vector2 position)
	{
		for (int i = 0; i < valIterations; i++)
		{
			float dist = Mathf.Lerp(0f, valRange, 0.625f);
			Vector2 above = position + up * dist;
			Vector2 below = position + -up * dist;
			bool aboveInside = col.OverlapPoint(above);
			bool belowInside = col.OverlapPoint(below);
			if (!aboveInside && belowInside)
			{
				return up;
			}
			if (aboveInside && !belowInside)
			{
				return -up;
			}
		}
		return up;
	}

	/// <summary>
	/// Signature for OnCapsuleCollected, called with no arguments after each capsule's bonus is
	/// added.
	/// </summary>
	public delegate void CollectCapsule();
}
