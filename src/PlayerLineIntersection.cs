/*
 * Each frame, stores two segments in static fields so any caller can test a line against the
 * player: one swept from the last position to the current one, one between two assigned points.
 */
using UnityEngine;

public class PlayerLineIntersection : MonoBehaviour {

	public static Vector3 pointA;
	public static Vector3 pointB;
	public static Vector3 pointC;
	public static Vector3 pointD;

	public Transform AdditionalPointA;
	public Transform AdditionalPointB;

	private Vector3 prevPos;

	void Update () {
		var normal = (prevPos - transform.position).normalized;
		// Both ends are pushed past the travel path by half the collider height, so the swept
		// segment covers the body and not just its center.
		pointA = transform.position - normal*collider2D.bounds.extents.y;
		pointB = prevPos + normal*collider2D.bounds.extents.y;
		pointC = AdditionalPointA.position;
		pointD = AdditionalPointB.position;

		prevPos = transform.position;
	}

	public static bool Intersects(Vector2 a, Vector2 b) {
		return (
				Game.FasterLineSegmentIntersection(a, b, pointA, pointB) ||
				Game.FasterLineSegmentIntersection(a, b, pointC, pointD)
			);
	}

}
