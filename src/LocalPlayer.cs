/*
 * Player driven by the user. It turns collisions and triggers into deaths or landings and jump
 * input into jumps. Each jump, flip, stop-jump, landing and death goes to the Recorder, whose
 * timing the ghost Playback later replays. A landing derives a surface parameter, an acceleration
 * and a direction sign from the contact geometry and the speed tracked in FixedUpdate. On death it
 * scores the run, saves and uploads a recording on a new highscore, and keeps the best run of the
 * session for the ghost.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Thinksquirrel.Utilities;
using Random = UnityEngine.Random;

public class LocalPlayer : BasePlayer {

    public Recorder Recorder;
	public Collider2D[] LandingColliders;

    public Transform ClosestPosTransform;
    
    /// <summary>
    /// Displacement over the last fixed step, and a smoothed copy of it that landings use as the
    /// incoming speed and direction.
    /// </summary>
    Vector2 fixedUpdatePrevPos;
	Vector2 fixedUpdatePlayerDir;
	Vector2 prevFixedUpdatePlayerDir;

	public bool Invincible;

    Transform testTransform;

    /// <summary>
    /// Floored start height and ceiled best height, in world units; Die turns their difference into
    /// a climb count.
    /// </summary>
    int startPos;
    int highestPos;

    private float _lastSurfaceTime;
    /// <summary>
    /// Set on leaving a surface; Surface uses it to ignore touching the same node again straight
    /// away.
    /// </summary>
    private float lastUnsurfaceTime;

    public override void Start()
	{
        CurrentPerk = (ParagonPerk) PlayerPrefs.GetInt("currentPerk", 0);
        CameraShake.ShakeAll(CameraShake.ShakeType.LocalPosition, Settings.MaxCameraShakesAtOnce, Vector3.up, Random.insideUnitSphere * 0.1f, 1, 1, 1, 1);

        // Child transform used as scratch space: setting its up gives a matching right vector for
        // the landing maths.
        testTransform = new GameObject("testTransform").transform;
        testTransform.SetParent(transform);
        testTransform.localPosition = Vector3.zero;

		Game.InitAllSingletons();

		// Singletons are set up before this check, so they exist even when the ghost plays the
		// local role.
		if (GhostPlayer.ViewMode)
		{
			Destroy(gameObject);
			return;
		}

		if (GameSettings.CurrentMode == GameMode.DontTouchGround)
		{
		    foreach (var collider in LandingColliders) {
                ((CircleCollider2D)collider).radius *= 0.8f;     // No landingcolliders when ground is desabled
            }
		}

		Game.player = this;

		// The start height is taken before apparel and base setup.
		startPos = Mathf.FloorToInt(transform.position.y);

        var suit = SkinHandler.SelectedSuit;
        var rocket = SkinHandler.SelectedRocket;

		SetApparel(suit, rocket, true);
		base.Start();

		// Set after base.Start; JumpInput never spends jumps in this mode, so the count stays at
		// the maximum.
		if (GameSettings.CurrentMode == GameMode.DontTouchGround)
		{
			jumps = maxJumps;
		}
	}

	public void Awake()
	{
		SplayerPosition = transform.position;
	}

    public override void FixedUpdate()
	{
		base.FixedUpdate();
		// The smoothing reads the previous step's displacement before it is replaced, so it lags
		// one step and moves 20% toward it each step.
		prevFixedUpdatePlayerDir = Vector2.Lerp(prevFixedUpdatePlayerDir, fixedUpdatePlayerDir, 0.2f);

		fixedUpdatePlayerDir = (Vector2)transform.position - fixedUpdatePrevPos;

		fixedUpdatePrevPos = (Vector2)transform.position;
	}

    public override void Update()
	{
		// Falling 30 units below the pool counts as death in the pool.
		if (transform.position.y < Game.poolPos - 30)
		{
			Die("death_pool");
			PlayerPrefs.SetInt("death_" + DeathAchievements.Pool, 1);
		}

		if (transform.position.y > highestPos)
		{
			highestPos = Mathf.CeilToInt(transform.position.y);
		}
		base.Update();
	}

	public void CollisionRelay(Collision2D col)
	{
		// Player-tagged contacts are ignored; any tag other than Dangerous or Player is treated as
		// a surface.
		switch (col.gameObject.tag)
		{
			case "Dangerous":
				if (col.gameObject.GetComponent<Boulder>())
				{
					Die("death_boulder");
					PlayerPrefs.SetInt("death_" + DeathAchievements.Boulder, 1);
				}
				else if (col.gameObject.GetComponent<NodeRingObject>())
				{
					Die("death_nodering");
					PlayerPrefs.SetInt("death_" + DeathAchievements.NodeRing, 1);
				}
				else
				{
					Die("death_deatharea");
					PlayerPrefs.SetInt("death_" + DeathAchievements.DeathArea, 1);
				}
				break;
			case "Player":
				break;
			default:
				Surface(col);
				break;
		}
	}

	public void JumpInput()
	{
		if (jumps < 1 || jumping) return;
		isSurfaced = false;

		if (GameSettings.CurrentMode != GameMode.DontTouchGround)
			jumps--;

		// The integer Random.Range(1, 3) picks sound 1 or 2.
		if (jumps < 1)
		{
			AudioManager.PlaySound("no_more_jumps" + Random.Range(1, 3), transform.position, 0.1f, 0, false, 0.6f);
		}

		var angle = playerAngleHandler.GetJumpAngle();
		// The jump is recorded before any flip, so a flip lands in the recording right after it
		// with a zero gap.
		Recorder.RecordJump(angle);

		// Turn to face the jump when its horizontal part points against the current facing.
		if ((angle.x < 0 && !flipped)||(angle.x > 0 && flipped)) 
			Flip();

		Jump(angle);
	}

	public void Surface(Collision2D col)
	{
		var node = GetNodeOfSurface(col);
		// Touching the node just left within three fixed steps (0.06 s at 0.02 s steps) is
		// ignored, as is any contact while already surfaced.
		if(isSurfaced || (node == lastSurfacedNode && lastUnsurfaceTime > Time.time - Time.fixedDeltaTime * 3)) return;

	    // Unique nodes are marked as found both for the current mode and across all modes.
	    if (node.isUnique)
	    {
	        PlayerPrefs.SetInt(GameSettings.CurrentMode + "_unique_node_" + node.UniqueIdentifier, 1);
	        PlayerPrefs.SetInt("base_unique_node_" + node.UniqueIdentifier, 1);
	    }

        if(GameSettings.CurrentMode == GameMode.DontTouchGround)
		{
			Die("death_touched_ground");
			PlayerPrefs.SetInt("death_" + DeathAchievements.TouchedGround, 1);
			return;
		}

		audio.Stop();

		if (node.spline != null)
		{
			Surface(node, col);
			return;
		}

		isSurfaced = true;
		// Up points from the node centre to the midpoint of the closest-point marker and the first
		// contact.
		testTransform.up = (Vector2.Lerp(ClosestPosTransform.position, col.contacts[0].point, 0.5f) - (Vector2) node.transform.position).normalized;

        var sign = node.flipped ? 1 : -1;

		// Measures how well the motion runs along the surface tangent. When jumping or not falling
		// steeply and moving against it, the dot and the sign are both reversed.
		var dotProduct = Vector2.Dot((testTransform.right * GetAbsoluteSpeed()).normalized, playerDir.normalized);

		if ((jumping || prevFixedUpdatePlayerDir.normalized.y > -0.45) && dotProduct < 0)
		{
		    dotProduct = -dotProduct;
		    sign = node.flipped ? -1 : 1;
		}

	    dotProduct = Mathf.Clamp01(dotProduct);
	    // Eases x as x - sin(2πx)/2π: 0, 0.5 and 1 stay put, while 0.25 becomes about 0.091.
	    dotProduct -= Mathf.Sin(dotProduct * Mathf.PI * 2)/(Mathf.PI * 2);

	    var currUp = testTransform.up;
        // Angles are in turns: up (0,1) gives 0.25, and a node turned 90° takes 0.25 off, giving
        // 0; Repeat wraps the result into [0,1).
        var currAngle = Mathf.Atan2(currUp.y, currUp.x) * Mathf.Rad2Deg / 360f;
        var nodeAngle = -node.rigidbody2D.rotation / 360f;
        currAngle = Mathf.Repeat(nodeAngle + currAngle, 1);

	    var maxSpeed = GetAbsoluteSpeedPerSeconds();
		// Speed per second from the smoothed step, scaled by 1.1. At exactly the maximum speed and
		// a dot of 1 this gives 1.1, clamped to 0.8.
		var currentSpeed = prevFixedUpdatePlayerDir.magnitude/Time.fixedDeltaTime*1.1f;
        var speedFactor = Mathf.Clamp(currentSpeed / maxSpeed, 0, 2);
		var accel = dotProduct * speedFactor;
		accel = Mathf.Clamp(accel, 0f, 0.8f);

        JObject debugObj = new JObject();

		Land(node, currAngle, accel, sign, dotProduct, testTransform.up, debugObj);
	}

	void Surface(Node node, Collision2D col)
	{
		if(isSurfaced) return;

		node.spline.gameObject.SetActive(true);
		// Same midpoint as the round-node case, located as a parameter on the spline.
		var normalizedParam = node.spline.GetClosestPointParam(Vector2.Lerp(ClosestPosTransform.position, col.contacts[0].point, 0.5f), 7, 0, 1, 0.01f);
		testTransform.up = ValidateUp(node.collider2D, GetAngle(col.contacts), node.spline.GetPositionOnSpline(normalizedParam));




		// Unlike the round-node case this uses the smoothed direction and a stricter -0.15
		// threshold for reversing.
		var dotProduct = Vector2.Dot((testTransform.right * GetAbsoluteSpeed()).normalized, prevFixedUpdatePlayerDir.normalized);

		var sign = node.flipped ? 1 : -1;
		if((jumping || prevFixedUpdatePlayerDir.normalized.y > -0.15) && dotProduct < 0)
		{
			dotProduct = -dotProduct;
			sign = node.flipped ? -1 : 1;
		}
		dotProduct = Mathf.Clamp01(dotProduct);
		dotProduct -= Mathf.Sin(dotProduct * Mathf.PI * 2)/(Mathf.PI * 2);

		var maxSpeed = GetAbsoluteSpeedPerSeconds();
		var currentSpeed = prevFixedUpdatePlayerDir.magnitude/Time.fixedDeltaTime*1.1f;
		var speedFactor = Mathf.Clamp(currentSpeed / maxSpeed, 0, 2);
		var accel = dotProduct * speedFactor;
		accel = Mathf.Clamp(accel, 0f, 0.8f);

		JObject debugObj = new JObject();

		Land(node, normalizedParam, accel, sign, dotProduct, testTransform.up, debugObj);
	}

    public override void Land(Node n, float normalizedParam, float acceleration, float landLerp, float landValue, Vector2 up, JObject debugObj)
	{
		if (jumping)
		{
			if(tutorialCanvas) tutorialCanvas.StopJumpInput();
			audio.Stop();
		}

        _lastSurfaceTime = Time.time;

        var gridX = n.GridX;
        var gridY = n.GridY;
        // The node is identified by grid square and its index in that square's SpawnedNodes, which
        // Playback uses to find it again.
        var sqrNode = Game.grid.GetSquareFromGridPosition(gridX, gridY).SpawnedNodes.IndexOf(n);

        Recorder.RecordSurface(gridX, gridY, sqrNode, normalizedParam, acceleration, landLerp, landValue, up, debugObj);



        if (Settings.CameraShakesEnabled) {
            var shakeDirection = (playerDir - (Vector3) Random.insideUnitCircle).normalized;
            // 25 to 100 units per second maps to 0 to 1 and is scaled by 1 - landValue; 62.5 u/s
            // with landValue 0.2 gives 0.4.
            var shakeStrength = Mathf.InverseLerp(25, 100, prevFixedUpdatePlayerDir.magnitude/Time.fixedDeltaTime);
            shakeStrength *= (1 - landValue);
            shakeStrength = Mathf.Clamp01(shakeStrength);
            CameraShake.ShakeAll(CameraShake.ShakeType.LocalPosition, Settings.MaxCameraShakesAtOnce, shakeDirection * shakeStrength, Random.insideUnitSphere * 0.2f * shakeStrength, 1, 45, 1, 1);
        }

        base.Land(n, normalizedParam, acceleration, landLerp, landValue, up, debugObj);

        // Landing colliders are off while surfaced; UnSurface turns them back on.
        foreach (var landingCollider in LandingColliders) {
            landingCollider.enabled = false;
        }
	}

    public override void UnSurface()
    {
        lastUnsurfaceTime = Time.time;

        foreach (var landingCollider in LandingColliders) {
            landingCollider.enabled = true;
        }
        
        base.UnSurface();
    }

    public override void StopJump()
	{
		if (!jumping) return;

		if(tutorialCanvas) tutorialCanvas.StopJumpInput();

        Recorder.RecordStopJump();
		base.StopJump();
	}

	public override void Die(string deathString)
	{
		// Death is handled once, and not at all while Invincible.
		if (isDead || Invincible) return;
		Time.timeScale = 0.65f;


	    Recorder.RecordDeath();

		MusicManagerPlus.StartMusic("Death");
		AudioManager.PlaySound("Death", 0f, 0.5f, 1f);
		// Highscores
	    float score = GameSettings.CurrentMode == GameMode.OnlyCapsules ? Game.BonusTime : (Game.timer + Game.BonusTime);

		if (score > 30)
		{
			PlayerPrefs.SetInt("hasCompleted30Sec", 1);
		}
	    

        var newHighscoreType = LocalHighscores.Set(GameSettings.CurrentMode, score);
		Game.Instance.Timer.gameObject.SetActive(false);

		if (newHighscoreType != NewHighscoreType.None && GameSettings.CurrentMode != GameMode.Tutorial)
		{
			// Saved compressed; stored locally only for all-time or current-version highscores,
			// and uploaded in hundredths, so 12.345 becomes 1234.
			var recording = Recorder.Save((int)suit, (int)rocket, (int)CurrentPerk);
			recording = OFCIO.ZipRecording(recording);

            if (newHighscoreType == NewHighscoreType.AlltimeHighscore
                || newHighscoreType == NewHighscoreType.CurrentVersionHighscore) {
				PlayerPrefs.SetString(GameSettings.CurrentMode + "_recording", recording);
				PlayerPrefs.SetInt(GameSettings.CurrentMode + "_highscoreSeed", Game.Seed);
			}
			if (!Application.isEditor)
				HighscoreService.UploadNewHighscore(GameSettings.CurrentMode, Game.Seed, (int)(score * 100), recording);
			ShowPopupIfBeatFriend(score);
		}

		// The session ghost is replaced when the mode changes or this run scores higher; it is
		// kept uncompressed.
		if(GameSettings.CurrentMode != GhostPlayer.TempRecordingGameMode || score > GhostPlayer.TempRecordingCurrentScore) {
			GhostPlayer.TempRecordingCurrentScore = score;
			GhostPlayer.TempRecordingGameMode = GameSettings.CurrentMode;
			GhostPlayer.TempRecording = Recorder.Save((int)suit, (int)rocket, (int)CurrentPerk);
		}

	    var totalClimb = highestPos - startPos;
        // Integer division: a climb of 100 units gives 11.
        totalClimb /= 9;

	    Game.Instance.EndgameMenu.Open(deathString, score, newHighscoreType == NewHighscoreType.AlltimeHighscore, totalClimb);
		base.Die(deathString);
	}

	/// <summary>
	/// Picks the highest friend score still below this score, skipping the user's own entry and
	/// friends with no score in this mode.
	/// </summary>
	void ShowPopupIfBeatFriend(double score)
	{
		GlobalHighscores.HighscoreContainer friend = null;

		if(FriendsWrapper.BRAVAFENFriendInitiated)
			foreach (var m in GlobalHighscores.FacebookHighscores)
			{
				if (m.Key == BRAVAFENAuthWizard.Instance.UserId)
					continue;
				if (!m.Value.ContainsKey(GameSettings.CurrentMode))
					continue;
				var h = m.Value[GameSettings.CurrentMode];
				if (friend != null && h.Score <= friend.Score)
					continue;
				if (h.Score < score)
				{
					friend = h;
				}
			}

		if (friend != null)
		{
			BeatFriendPopup.Open(friend.Username);
		}
	}

    Node GetNodeOfSurface(Collision2D col)
    {
        return col.gameObject.GetComponentInParent<Node>();
    }

    public override void Flip(bool flipDirectly = false)
    {
        if (jumping)
		{
		    // Flipping mid-jump first ends the jump, which also records a stop-jump.
		    StopJump();
		}

        // Direct flips are not recorded.
        if (!flipDirectly) Recorder.RecordFlip();
        base.Flip(flipDirectly);
	}
	
	/// <summary>
	/// Triggers use the same death mapping as collisions; non-dangerous triggers are ignored.
	/// </summary>
	public void TriggerRelay(Collider2D col)
	{
		if (col.tag == "Dangerous")
		{
			if (col.gameObject.GetComponent<Boulder>())
			{
				Die("death_boulder");
				PlayerPrefs.SetInt("death_" + DeathAchievements.Boulder, 1);
			}
			else if (col.gameObject.GetComponent<NodeRingObject>())
			{
				Die("death_nodering");
				PlayerPrefs.SetInt("death_" + DeathAchievements.NodeRing, 1);
			}
			else
			{
				Die("death_deatharea");
				PlayerPrefs.SetInt("death_" + DeathAchievements.DeathArea, 1);
			}
		}
	}

	/// <summary>
	/// Returns the mean contact normal, not an angle.
	/// </summary>
	Vector2 GetAngle(ContactPoint2D[] points)
	{
	    var avaragePoint = new Vector2();
		
		foreach (var c in points)
		{
		    avaragePoint += c.normal;
		}

		return avaragePoint/points.Length;
	}

	Vector2 GetAvaragePoint(ContactPoint2D[] points)
	{
	    var avaragePoint = new Vector2();

		foreach (var c in points)
		{
		    avaragePoint += c.point;
		}
		
		avaragePoint /= points.Length;

		return avaragePoint;
	}

	public void NodeDestroyed(Node n)
	{
		// Destroying the node the player stands on moves the player to its centre and kills them.
		if (n == lastSurfacedNode && isSurfaced)
		{
		    transform.position = n.transform.position;
		    Die("death_explosion");
            PlayerPrefs.SetInt("death_" + DeathAchievements.Explosion, 1);
		}
	}
}
