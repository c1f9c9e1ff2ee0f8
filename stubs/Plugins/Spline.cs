// Replacement of the spline-component asset: a curve a player runs along, by a parameter from 0 to 1.
using UnityEngine;

public class Spline : MonoBehaviour
{
	public float Length { get { return 0f; } }
	public Vector3 GetPositionOnSpline(float param) { return Vector3.zero; }
	public Vector3 GetNormalToSpline(float param) { return Vector3.zero; }
	public float GetClosestPointParam(Vector3 point, int iterations, float start, float end, float step) { return 0f; }
}
