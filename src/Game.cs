/*
 * Runs a play session and holds static state that other classes read: player, grid, library,
 * timer, speed and intensity. Awake applies a default mode if none is set, loads the background
 * and claims Instance. Start seeds the randomizer, fades in, prepares the pools, sets time scale
 * and the speed and intensity ranges, and builds the grid below the camera. Each fixed step
 * advances the timer, ramps speed and intensity, and updates the grid squares around the camera.
 * Reset clears the static state before another scene loads.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class Game : MonoBehaviour {
	public InputManager Input;
	public static int Seed;

	public GameMode PlayFromGameSceneGameMode = GameMode.Medium;

	public static void InitAllSingletons() {
        Settings.FillFromPlayerPrefs();
        
        if (!LocalHighscores.isInitiated) {
            LocalHighscores.Init();
        }

		AudioManager.Init();
		NotificationHandler.Init();

		LinkedNode.InitBase();
    }

	void Awake() {
		
		PlayerPrefs.Save();

		// A scene started directly, with no mode chosen, plays the mode set on this component.
		if (GameSettings.CurrentMode == GameMode.None) {
			GameSettings.SetMode(PlayFromGameSceneGameMode);
		}

		GameObject background = (GameObject)Instantiate(Resources.Load("backgrounds/" + GameSettings.BackgroundName));
		background.transform.SetParent(transform);
		background.transform.localPosition = Vector3.right * 500f;

		Instance = this;

		if (PlayerPrefs.GetInt("tutorialDone", 0) > 0) {
			MenuStateMachine.StartFromModeSelect = true;
		}
    }
    
	public static Vector2 centerOfFrame;
	public static BasePlayer player;
	public static Spawner spawner;
	public static Grid grid;
	public static float poolPos;
	public Transform camera;


	public static float gameSpeed = 0.8f;
	private float minGameSpeed = 1f;
	private float maxGameSpeed = 3f;
	private float timeToMaxSpeed = 60f;
	public static float gameSpeedLerp;

	public static float gameIntensity = 0.8f;
	private float minGameIntensity = 1f;
	private float maxGameIntensity = 3f;
	private float timeToMaxIntensity = 60f;
	public static float gameIntensityLerp;

	public static float timer = 0f;

	public static float BonusTime;

	public Text Timer;

	public static Library library;
	public static EventHandler eventHandler;
	public static Game Instance;
	public static BRAVAFENRandom GameRandomizer;

	private bool isSlowed;

	public EndGameCanvas EndgameMenu;

	public static DeSpawner Despawner;

	private void Start() {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// Every Game sets Instance in Awake, so the last one to wake is kept. Any other instance
		// removes its own component here and in the update methods.
		if (Instance != this) {
			Destroy(this);
			return;
		}

        MusicManagerPlus.StartMusic("Main");

		Timer.gameObject.SetActive(((Settings.TimerEnabled && !GhostPlayer.ViewMode)) || GameSettings.CurrentMode == GameMode.Tutorial);

		Application.targetFrameRate = Settings.TargetFrameRate;

		GameRandomizer = new BRAVAFENRandom(Seed);

		FadeManager.FadeIn(0.8f);




		// The pool prefab is created only when the pool does not exist yet. Each pooled prefab is
		// then spawned and despawned once, so an instance exists before play.
		if (!PoolManager.Pools.ContainsKey("Nodes")) {
			Object.Instantiate(library.nodesPool);
			SpawnPool pool = PoolManager.Pools["Nodes"];
			foreach (Transform prefab in pool) {
				Transform spawn = pool.Spawn(prefab);
				pool.Despawn(spawn);
			}
		}

		if (!PoolManager.Pools.ContainsKey("Objects")) {
			Object.Instantiate(library.objectsPool);
			SpawnPool pool = PoolManager.Pools["Objects"];
			foreach (Transform prefab in pool) {
				Transform spawn = pool.Spawn(prefab);
				pool.Despawn(spawn);
			}
		}
		Time.timeScale = GameSettings.TimeScale;

		ParagonPerk perk = (ParagonPerk)PlayerPrefs.GetInt("currentPerk", 0);
		if (perk == ParagonPerk.GameSpeed) {
			// The perk slows time to 90 percent, and isSlowed slows the timer by the same factor.
			Time.timeScale *= 0.9f;
			isSlowed = true;
		}

		Time.maximumDeltaTime = 0.042f;

		minGameSpeed = GameSettings.StartGameSpeed;
		maxGameSpeed = GameSettings.MaxGameSpeed;
		timeToMaxSpeed = GameSettings.TimeToMaxGameSpeed;

		minGameIntensity = GameSettings.StartGameIntensity;
		maxGameIntensity = GameSettings.BaseMaxGameIntensity;
		timeToMaxIntensity = GameSettings.TimeToBaseMaxGameIntensity;

		gameSpeed = minGameSpeed;
		centerOfFrame = camera.transform.position;

		grid = new Grid(centerOfFrame.x, centerOfFrame.y - 130);

		if (GameSettings.CurrentMode == GameMode.Tutorial) {
			if (!GhostPlayer.ViewMode) {
				Instantiate(Resources.Load("TutorialCanvas"));
			}
		}
	}

    void Update() {
		if (Instance != this) {
			Destroy(this);
			return;
		}

		grid.Update();

        if (Timer.gameObject.activeSelf) {
	        if (GameSettings.CurrentMode == GameMode.OnlyCapsules) {
                 Timer.text = string.Format("{0:0.00}", Math.Round(BonusTime, 2));
            }
	        else {
                 Timer.text = string.Format("{0:0.00}", Math.Round((timer + BonusTime),2));
            }
			Timer.transform.localScale = Vector3.Lerp(Timer.transform.localScale, Vector3.one, Time.deltaTime * 4f);
        }
    }

	private void FixedUpdate() {
		if (Instance != this) {
			Destroy(this);
			return;
		}

		// Fixed steps per real second scale with timeScale, so dividing by it counts real seconds.
		// At timeScale 0.9 with 0.02-second steps, 45 steps add 1 second, or 0.9 with the perk.
		timer += (Time.fixedDeltaTime / Time.timeScale) * (isSlowed ? 0.9f : 1f);

		if (gameSpeedLerp < 1f) {
			// The ramps use game time; for example, a 60-second ramp at 0.02-second steps ends
			// after 3000 steps.
			gameSpeedLerp += Time.fixedDeltaTime / timeToMaxSpeed;
			gameSpeed = Mathf.Lerp(minGameSpeed, maxGameSpeed, gameSpeedLerp);
		}

		if (gameIntensityLerp < 1f) {
			gameIntensityLerp += Time.fixedDeltaTime / timeToMaxIntensity;
			gameIntensity = Mathf.Lerp(minGameIntensity, maxGameIntensity, gameIntensityLerp);
		} else {
			// Past the ramp, intensity keeps rising by AdditionalIntensityPerMinute for each 60
			// seconds of game time.
			gameIntensity += Time.fixedDeltaTime * (GameSettings.AdditionalIntensityPerMinute / 60f);
		}


		centerOfFrame = camera.transform.position;
		Square sqr = grid.CheckPosition(centerOfFrame);
		// Reaching an edge square regenerates the grid around it.
		if (sqr.edge) {
			UpdateGridFromSquare(sqr);
		}

		Camera c = Camera.main;
		// The radius passed to every square is 1.1 times the distance from the frame center to the
		// viewport's top-right corner at depth 0.
		float distance = Vector2.Distance(centerOfFrame, c.ViewportToWorldPoint(new Vector3(1, 1, -c.transform.position.z))) * 1.1f;
		foreach (Square square in grid.SqrGrid) {
			square.Update(centerOfFrame, distance);
		}
	}

	private void UpdateGridFromSquare(Square s) {
		grid.UpdateAround(s, GameSettings.SqrLevels, GameSettings.SqrRandomRange, GameSettings.SqrEdgeMargin, GameSettings.NodeMinSize, GameSettings.NodeMaxSize);
	}

	public void TimerBoost() {
		Timer.transform.localScale *= 1.1f;
	}

	public static void Reset() {
		// These statics outlive the scene, so they are cleared here and both pools are emptied
		// before the next load.
		BonusTime = 0f;
		timer = 0f;
		gameSpeedLerp = 0f;
		gameIntensityLerp = 0f;
		PoolManager.Pools["Nodes"].DespawnAll();
		PoolManager.Pools["Objects"].DespawnAll();
	}

	public static void FadeOutAndLoad(string level) {
		Instance.StartCoroutine(Instance.DoFadeInAndLoad(level));
	}

	public IEnumerator DoFadeInAndLoad(string level) {
		FadeManager.FadeOut(0.5f);
		// Waits until the fade to black finishes before resetting and loading.
		while (FadeManager.IsFading) {
			yield return null;
		}
		Reset();
		Application.LoadLevelAsync(level);
	}

	public static bool IsPositionWithinFrustum(Vector3 worldPosition) {
		Vector3 vPoint = Camera.main.WorldToViewportPoint(worldPosition);
		// Only points strictly inside the viewport count; the edges are outside.
		return vPoint.y > 0 && vPoint.y < 1 && vPoint.x > 0 && vPoint.x < 1;
	}

	public static bool FasterLineSegmentIntersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4) {

		// Solves p1 + alpha·a = p3 + beta·(p4 − p3). A zero denominator means parallel or
		// collinear segments and no hit. Each parameter is checked against 0..1 by comparing its
		// numerator with the denominator, with the sign taken into account, so no division is
		// needed.
		Vector2 a = p2 - p1;
		Vector2 b = p3 - p4;
		Vector2 c = p1 - p3;

		float alphaNumerator = b.y * c.x - b.x * c.y;
		float alphaDenominator = a.y * b.x - a.x * b.y;
		float betaNumerator = a.x * c.y - a.y * c.x;
		float betaDenominator = alphaDenominator;

		bool doIntersect = true;

		if (alphaDenominator == 0 || betaDenominator == 0) {
			doIntersect = false;
		} else {

			if (alphaDenominator > 0) {
				if (alphaNumerator < 0 || alphaNumerator > alphaDenominator) {
					doIntersect = false;
				}
			} else if (alphaNumerator > 0 || alphaNumerator < alphaDenominator) {
				doIntersect = false;
			}

			if (doIntersect && betaDenominator > 0) {
				if (betaNumerator < 0 || betaNumerator > betaDenominator) {
					doIntersect = false;
				}
			} else if (betaNumerator > 0 || betaNumerator < betaDenominator) {
				doIntersect = false;
			}
		}

		return doIntersect;
	}

	private void OnApplicationFocus(bool focus)
	{
		if (focus)
		{
			TimeTier.SessionStarted();
		}
		else
		{
			// When focus is lost, sends a counter metric in the name:1|c form, tagged with the
			// time tier and mode.
			string playerCrashedBeforeEndGame = "bravafen." + Settings.LoggingVersion + ".sessionEnds." + TimeTier.GetTimeTier() + ".closedFrom" + GameSettings.CurrentMode + ":1|c";
			RealTimeTcpLogger.TrySend(playerCrashedBeforeEndGame);
		}
	}
}
