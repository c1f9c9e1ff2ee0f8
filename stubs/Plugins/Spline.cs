// Replacement of the spline-component asset: a closed Catmull-Rom curve through the spline object's children (its control
// points, in order, in world space), walked by a parameter from 0 to 1 proportional to the distance along it.
using System.Collections.Generic;
using UnityEngine;

public class Spline : MonoBehaviour
{
	const int Steps = 16;

	public float Length { get { return LengthOf(Sample()); } }

	public Vector3 GetPositionOnSpline(float param)
	{
		List<Vector3> points = Sample();
		return PositionOn(points, LengthOf(points), param);
	}

	static Vector3 PositionOn(List<Vector3> points, float length, float param)
	{
		float left = Mathf.Repeat(param, 1f) * length;
		for (int i = 1; i < points.Count; i++)
		{
			float d = (points[i] - points[i - 1]).magnitude;
			if (left <= d && d > 0f)
				return Vector3.Lerp(points[i - 1], points[i], left / d);
			left -= d;
		}
		return points[points.Count - 1];
	}

	// The normal in the curve's plane (xy), pointing out of the loop.
	public Vector3 GetNormalToSpline(float param)
	{
		float delta = 1f / (Steps * transform.childCount * 4);
		List<Vector3> points = Sample();
		float length = LengthOf(points);
		Vector3 tangent = PositionOn(points, length, param + delta) - PositionOn(points, length, param - delta);
		float area = 0f;
		for (int i = 1; i < points.Count; i++)
			area += points[i - 1].x * points[i].y - points[i].x * points[i - 1].y;
		Vector3 normal = area > 0f ? new Vector3(tangent.y, -tangent.x, 0f) : new Vector3(-tangent.y, tangent.x, 0f);
		return normal.normalized;
	}

	// Scans [start, end] by step for the nearest point, then halves the step around it for the given iterations.
	public float GetClosestPointParam(Vector3 point, int iterations, float start, float end, float step)
	{
		List<Vector3> points = Sample();
		float length = LengthOf(points);
		float best = start;
		float bestDistance = float.MaxValue;
		for (int i = 0; i <= iterations; i++)
		{
			for (float p = start; p <= end; p += step)
			{
				float d = (PositionOn(points, length, p) - point).sqrMagnitude;
				if (d < bestDistance)
				{
					bestDistance = d;
					best = p;
				}
			}
			start = Mathf.Max(0f, best - step);
			end = Mathf.Min(1f, best + step);
			step *= 0.5f;
		}
		return best;
	}

	static float LengthOf(List<Vector3> points)
	{
		float length = 0f;
		for (int i = 1; i < points.Count; i++)
			length += (points[i] - points[i - 1]).magnitude;
		return length;
	}

	// The closed curve as a polyline, first point repeated at the end.
	List<Vector3> Sample()
	{
		List<Vector3> c = new List<Vector3>();
		foreach (Transform child in transform)
			c.Add(child.position);
		List<Vector3> points = new List<Vector3>();
		int n = c.Count;
		for (int i = 0; i < n; i++)
		{
			Vector3 p0 = c[(i + n - 1) % n], p1 = c[i], p2 = c[(i + 1) % n], p3 = c[(i + 2) % n];
			for (int s = 0; s < Steps; s++)
			{
				float t = (float)s / Steps, t2 = t * t, t3 = t2 * t;
				points.Add(0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3));
			}
		}
		points.Add(points[0]);
		return points;
	}
}
