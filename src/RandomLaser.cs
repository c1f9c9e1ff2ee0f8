/*
 * Spawns laser beams. Spawn picks a point and a direction unlike the last two, then reuses an idle
 * instance or creates one. That instance runs a coroutine that shows a thin warning line, then a
 * full beam that kills the player on touching the player's segments, and finally marks itself
 * available. Reset must run before any instance's Start, because Start adds to the list Reset
 * creates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class RandomLaser : MonoBehaviour {
	/// <summary>
	/// Registry of every instance, searched by Spawn for an idle one; Reset replaces it, dropping
	/// earlier instances from reuse.
	/// </summary>
	private static List<RandomLaser> randomLasers;

	public LineRenderer lineRenderer = null;

	public static List<Color> RandomColors;
	private Color nonDangerColor;
	
	private float curWidth;

	public float maxWidth = 4;

	public float animationTime = 2;
	public float dangerTime = 2;

	private bool isAvailable = true;

    static readonly string[] DeathDescriptions = {"death_randomlaser1", "death_randomlaser2"};

	void Awake() {
		if(RandomColors == null) {
			RandomColors = new List<Color>();
			RandomColors.AddRange(new Color[] {
				Color.red,
				Color.blue,
				Color.yellow,
				Color.green,
				Color.cyan,
				Color.magenta,
			});
		}

		// Half-brightness cyan with alpha restored to 1, used for the warning line.
		nonDangerColor = Color.cyan;
		nonDangerColor *= 0.5f;
		nonDangerColor.a = 1f;
	}

	void Start () {
		randomLasers.Add(this);
	}

	/// <summary>
	/// The two most recent spawn directions, newest first.
	/// </summary>
	static List<Vector2> prevDirections = new List<Vector2>();

	public bool IsAvailable() {
		return isAvailable;
	}

	void Initiate(Vector2 intersectionPoint, Vector2 direction) {
		StartCoroutine(Run(intersectionPoint, direction));
	}
	
	IEnumerator Run(Vector2 intersectionPoint, Vector2 direction) {
		if(GameSettings.CurrentMode == GameMode.SecretA) {
			var c = RandomColors[Random.Range(0, RandomColors.Count)];
			lineRenderer.SetColors(c, c);
		}
		else {
			lineRenderer.SetColors(nonDangerColor, nonDangerColor);
		}
		
		isAvailable = false;

		lineRenderer.SetWidth (0, 0);

		AudioManager.PlaySound("small_laser_A_" + Random.Range(1,5), (Vector3)intersectionPoint + Vector3.forward*1000, Mathf.Max(1, Game.gameSpeed - 1) * 0.2f, 0.2f, true, 0.9f);

		var pointA = intersectionPoint + direction*1000;
		var pointB = intersectionPoint + -direction*1000;

		lineRenderer.SetPosition(0, new Vector3(pointA.x, pointA.y, 10));
		lineRenderer.SetPosition(1, new Vector3(pointB.x, pointB.y, 10));

		// Higher game speed shortens the warning; at speed 4.2 it is halved.
		float timeVariable = animationTime / Mathf.Max(1, Game.gameSpeed - 2.2f);
		
		// Warning phase: grows to 15% width over 30% of the time, shrinks over 40%, then waits the
		// last 30%.
		yield return StartCoroutine(LerpWidth(0, maxWidth *0.15f, timeVariable * 0.3f));
		
		
		yield return StartCoroutine(LerpWidth(maxWidth * 0.15f, 0, timeVariable * 0.4f));

		yield return new WaitForSeconds(timeVariable * 0.3f);
		
		if(GameSettings.CurrentMode != GameMode.SecretA) {
			lineRenderer.SetColors(Color.white, Color.white);
		}

		AudioManager.PlaySound("small_laser_B_" + Random.Range(1,5), (Vector3)intersectionPoint + Vector3.forward*1300, Mathf.Max(1, (Game.gameSpeed-1) * 0.17f), 0.07f, true, Random.Range(0.75f, 0.8f));


		// Not awaited, so the 0.1 s widening overlaps the hit checks.
		StartCoroutine(LerpWidth(0, maxWidth, 0.1f));


		yield return StartCoroutine(CheckPlayerIntersection(pointA, pointB, dangerTime / Mathf.Max(1, Game.gameSpeed - 2)));
		
		yield return StartCoroutine(LerpWidth(maxWidth, 0, 0.2f));
		
		isAvailable = true;
	}
	
	IEnumerator LerpWidth(float start, float target, float time) {
		var t = 0f;

		// curWidth restarts at 0 whatever the start value is.
		curWidth = 0;

		while(t < 1) {
			t += Time.deltaTime / time;
			curWidth = Mathf.Lerp(start, target, t);

			yield return null;
		}

		yield return true;
	}

	void Update() {
		// Only while a run is active does the width flicker between 80% and 120% of curWidth.
		if(isAvailable) return;

		float flicker = curWidth * Random.Range(0.8f, 1.2f);

		lineRenderer.SetWidth(flicker, flicker);
	}

	IEnumerator CheckPlayerIntersection(Vector2 pointA, Vector2 pointB, float time) {
		// A short grace delay before the beam can kill.
		yield return new WaitForSeconds(0.08f);

		var t = 0f;

		while(t < 1) {
			t += Time.deltaTime / time;

			// Checked every frame for the whole danger time, so Die can be called on more than one
			// frame.
			if(PlayerLineIntersection.Intersects(pointA, pointB)) {
				Game.player.Die(DeathDescriptions[Random.Range(0, DeathDescriptions.Length)]);
                PlayerPrefs.SetInt("death_" + DeathAchievements.RandomLaser, 1);
			}

			yield return null;
		}
	}

	public static void Reset() {
		prevDirections.Clear();
		randomLasers = new List<RandomLaser>(10);
	}

	public static void Spawn(System.Random rand) {

		var offset = new Vector2(BRAVAFENRandom.RandomFloatRange(-1, 1, rand), BRAVAFENRandom.RandomFloatRange(-1, 1, rand)).normalized*100;
		Vector2 point;
		Vector2 direction = new Vector2(BRAVAFENRandom.RandomFloatRange(-1, 1, rand), BRAVAFENRandom.RandomFloatRange(-1, 1, rand)).normalized;

		if(GameSettings.CurrentMode == GameMode.OneNode) {
			// In OneNode the beam passes 116 units from the origin, perpendicular to the radius
			// there.
			point = direction*116;
			direction = new Vector2(-direction.y, direction.x);
		}
		else {
			point = offset + (Game.centerOfFrame  + (Vector2)Game.player.playerDir * BRAVAFENRandom.RandomFloatRange(0, 10, rand)  + Vector2.up*BRAVAFENRandom.RandomFloatRange(0, 20, rand));
		}

		// Redraws the direction until it differs enough from the recent ones; OneNode abandons the
		// spawn instead.
		while(ContainsPrevDirection(direction)) {
			if(GameSettings.CurrentMode == GameMode.OneNode) {
				return;
			}
			direction = new Vector2(BRAVAFENRandom.RandomFloatRange(-1, 1, rand), BRAVAFENRandom.RandomFloatRange(-1, 1, rand)).normalized;
		}

		
		prevDirections.Insert(0, direction);

		if(prevDirections.Count > 2) {
			prevDirections.RemoveRange(2, prevDirections.Count - 2);
		}


		bool initiated = false;


		foreach(var laser in randomLasers) {
			if(laser.IsAvailable()) {
				laser.Initiate(point, direction);
				initiated = true;
				break;
			}
		}

		if(initiated) return;

		// No idle instance was found, so a new one is created and started right away.
		var laserGo = Instantiate(Game.library.randomLaser);
		var actualLaser = laserGo.GetComponent<RandomLaser>();
		
		actualLaser.Initiate(point, direction);
	}
	
	static bool ContainsPrevDirection(Vector2 direction) {
		// Uses the absolute dot product, so opposite directions count as the same line; 0.9
		// rejects within about 26 degrees, and 0.98 within about 11.
		double thresh = GameSettings.CurrentMode == GameMode.OneNode ? 0.98 : 0.9;

		return prevDirections.Any(prevDirection => { return Mathf.Abs(Vector2.Dot(prevDirection, direction)) > thresh; });
	}
}
