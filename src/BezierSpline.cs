using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A smooth path through points (local to this object; without points of its own, the level
/// markers of the WorldMapTheme above it): cubic Bezier segments whose handles follow the
/// neighbouring points. GetPointByDistance takes the fraction of the path's length, 0 to 1.
/// </summary>
public class BezierSpline : MonoBehaviour
{
	public Vector3[] points;

	const int Steps = 16;

	public Vector3 GetPointByDistance(float t)
	{
		var pts = Points();
		if (pts.Length == 0) return transform.position;
		if (pts.Length == 1) return transform.TransformPoint(pts[0]);
		var samples = new List<Vector3>();
		for (int i = 0; i < pts.Length - 1; i++)
		{
			var p0 = pts[i];
			var p3 = pts[i + 1];
			var p1 = p0 + (p3 - (i > 0 ? pts[i - 1] : p0)) / 6f;
			var p2 = p3 - ((i + 2 < pts.Length ? pts[i + 2] : p3) - p0) / 6f;
			for (int s = i == 0 ? 0 : 1; s <= Steps; s++)
			{
				float u = (float)s / Steps, v = 1 - u;
				samples.Add(p0 * (v * v * v) + p1 * (3 * v * v * u) + p2 * (3 * v * u * u) + p3 * (u * u * u));
			}
		}
		var lengths = new float[samples.Count];
		for (int i = 1; i < samples.Count; i++) lengths[i] = lengths[i - 1] + Vector3.Distance(samples[i - 1], samples[i]);
		float target = Mathf.Clamp01(t) * lengths[lengths.Length - 1];
		int k = 1;
		while (k < lengths.Length - 1 && lengths[k] < target) k++;
		float seg = lengths[k] - lengths[k - 1];
		var point = Vector3.Lerp(samples[k - 1], samples[k], seg > 0 ? (target - lengths[k - 1]) / seg : 0);
		return transform.TransformPoint(point);
	}

	Vector3[] Points()
	{
		if (points != null && points.Length > 0) return points;
		for (var t = transform.parent; t != null; t = t.parent)
		{
			var theme = t.GetComponent<WorldMapTheme>();
			if (theme != null) return theme.levelPositions;
		}
		return new Vector3[0];
	}
}
