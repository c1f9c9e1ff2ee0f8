/*
 * Draws a two-point line between two nodes that flickers by random width changes and kills the
 * player who crosses it while visible. Enable starts a loop that runs every 0.03 seconds, follows
 * the nodes' positions and calls Remove once either node is null or inactive. Remove shrinks the
 * line away if it is on screen and otherwise despawns it at once. OnDespawned clears the links and
 * flags, so a reused instance needs SetNodes and Enable again.
 */
using UnityEngine;
using System.Collections;
using System;

public class Electricity : MonoBehaviour {

	public LineRenderer lineRenderer;
	public Vector3 start;
	public Vector3 end;
	public float jitter = 5f;
	private int vertexCount;
	private bool isEnabled;
	[NonSerialized]
	public LinkedNode fromNode;
	public Node toNode;
	public float playerCheckThreshold = 0.2f;
	private static readonly string[] DeathDescriptions = new[] { "death_electricity1", "death_electricity2" };
	private static float animationRate = 0.03f;
	public float midWidth = 6f;

	public void Enable() {
		vertexCount = 2;
		lineRenderer.SetVertexCount(vertexCount);
		lineRenderer.SetPosition(0, start);
		lineRenderer.SetPosition(vertexCount - 1, end);

		ElectricityUpdate();

		lineRenderer.enabled = true;
		isEnabled = true;

		StartCoroutine(TryElectricityUpdate());
	}

	private void Update() {
		if (renderer.isVisible) {
			// This angle test runs before the exact intersection. With the default threshold of
			// 0.2, the unit directions' dot product must exceed 0.8, which is roughly within 37
			// degrees of the line as seen from start.
			if (Vector2.Dot((end - start).normalized, (Game.player.transform.position - start).normalized) >
			    1f - playerCheckThreshold) {
				if (PlayerLineIntersection.Intersects(start, end)) {
					Game.player.Die(DeathDescriptions[UnityEngine.Random.Range(0, DeathDescriptions.Length)]);

					PlayerPrefs.SetInt("death_" + DeathAchievements.Electricity, 1);
				}
			}
		}
	}

	IEnumerator TryElectricityUpdate() {
		yield return null;
		while (true) {
			if (isEnabled) {
				if (fromNode == null || toNode == null || !fromNode.gameObject.activeSelf || !toNode.gameObject.activeSelf) {
					Remove();
					break;
				} else {
					start = fromNode.transform.position;
					end = toNode.transform.position;
					lineRenderer.SetPosition(0, start);
					lineRenderer.SetPosition(vertexCount - 1, end);

					if (renderer.isVisible) {
						ElectricityUpdate();
					}
				}
			} else {
				break;
			}

			yield return new WaitForSeconds(animationRate);
		}
	}

	private void ElectricityUpdate() {
		// Start and end widths are picked independently from 0.2 to 5 times midWidth, which is 1.2
		// to 30 with the default 6.
		lineRenderer.SetWidth(UnityEngine.Random.Range(midWidth * 0.2f, midWidth * 5f),
		                                    UnityEngine.Random.Range(midWidth * 0.2f, midWidth * 5f));
	}

	public void SetNodes(LinkedNode from, Node otherNode) {
		fromNode = from;
		toNode = otherNode;
	}

	public void Remove() {
		// Stops the update loop and any earlier shrink, so only one coroutine drives the line.
		StopAllCoroutines();
		if (renderer.isVisible) {
			StartCoroutine(Disintigrate());
		} else {
			Game.Despawner.Despawn(transform);
		}
	}

	private IEnumerator Disintigrate() {
		float t = 0f;
		while (t < 1f) {
			// The width drops from midWidth to zero in about an eighth of a second.
			t += Time.deltaTime * 8f;
			lineRenderer.SetWidth(Mathf.Lerp(midWidth, 0f, t), Mathf.Lerp(midWidth, 0f, t));
			yield return null;
		}
		Game.Despawner.Despawn(transform);
	}

	private void OnDespawned() {
		lineRenderer.enabled = false;
		fromNode = null;
		toNode = null;
		isEnabled = false;
	}
}
