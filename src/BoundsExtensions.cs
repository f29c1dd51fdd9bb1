using UnityEngine;

public static class BoundsExtensions
{
	// Touching boxes count as overlapping.
	public static bool Overlaps(this Bounds a, Bounds b)
	{
		return a.min.x <= b.max.x && b.min.x <= a.max.x
			&& a.min.y <= b.max.y && b.min.y <= a.max.y
			&& a.min.z <= b.max.z && b.min.z <= a.max.z;
	}

	// Distance from the point to the nearest point of the box, 0 inside.
	public static float DistanceTo(this Bounds bounds, Vector3 point)
	{
		Vector3 min = bounds.min;
		Vector3 max = bounds.max;
		Vector3 closest = new Vector3(Mathf.Clamp(point.x, min.x, max.x), Mathf.Clamp(point.y, min.y, max.y), Mathf.Clamp(point.z, min.z, max.z));
		return (point - closest).magnitude;
	}
}
