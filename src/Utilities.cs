using UnityEngine;
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Various static utility functions
/// </summary>
public static class Utilities
{
	#region Methods
	public static void LockObjectOnAxis(GameObject obj, GlobalEnums.Axis availableAxis)
	{
		// Adds a new joint on every call, so calling it twice on one object stacks joints.
		SliderJoint2D joint = obj.AddComponent<SliderJoint2D>(); // This can be replaced by another type of Joint
		joint.connectedBody = null;
		joint.connectedAnchor = new Vector2(obj.transform.position.x, obj.transform.position.y);
		// The angle is corrected by the object's own rotation so that the axis holds in world
		// space.
		joint.angle = (availableAxis == GlobalEnums.Axis.Horizontal ? 0 : 90) - obj.transform.eulerAngles.z;
		joint.anchor = new Vector2(0.0f, 0.0f);
		joint.enabled = true;
		joint.enableCollision = true;
		joint.useLimits = false;
		joint.useMotor = false;
}

	// direction of a and b must be same and normalized
	public static bool DoObjectsTouchInDirection(this Collider2D a, Collider2D b, Vector2 direction)
	{
		// Bounds are compared as boxes, so for rotated or non-box colliders this only
		// approximates.
		Vector2 distance = b.bounds.center - a.bounds.center; // distance between centers
		Vector2 expand = (b.bounds.size + a.bounds.size) * 0.5f;

		float t1 = Vector2.Dot(direction, distance);
		float t2 = Mathf.Abs(Vector2.Dot(direction, expand));

		// True when the gap along the direction is near zero: up to 0.08 of overlap or 0.05 of
		// separation. The two margins differ.
		return t2 - 0.08f <= t1 && t1 <= t2 + 0.05f;
	}

	// circle intersects rect (rect axis-aligned), http://stackoverflow.com/questions/21089959/detecting-collision-of-rectangle-with-circle
	public static bool DoIntersect(CircleCollider2D circle, Bounds rect)
	{
		Vector2 circleDistance = circle.bounds.center - rect.center;
		circleDistance.x = Mathf.Abs(circleDistance.x);
		circleDistance.y = Mathf.Abs(circleDistance.y);

		// circle too far to the right
		if (circleDistance.x > (rect.extents.x + circle.radius)) { return false; }
		// circle too high
		if (circleDistance.y > (rect.extents.y + circle.radius)) { return false; }

		// these are the two cases where a collision can definitely occur - 1. circle has same x within rect x bounds and 2. circle has same y within rect y bounds
		if (circleDistance.x <= rect.extents.x) { return true; }
		if (circleDistance.y <= rect.extents.y) { return true; }

		// calculate where the circle is relative to where the rect is
		float cornerDistance_sq = (circleDistance.x - rect.extents.x) * (circleDistance.x - rect.extents.x);
		cornerDistance_sq += (circleDistance.y - rect.extents.y) * (circleDistance.y - rect.extents.y);

		// check if the circle is close enough to the corner of the rect to collide
		return (cornerDistance_sq <= (circle.radius * circle.radius));
	}

	/// <summary>
	/// Per-axis tolerance of 0.05; for example, (0, -9.81) and (0.04, -9.78) count as equal.
	/// </summary>
	public static bool GravityEqual(Vector2 gvec1, Vector2 gvec2) 
	{
		return Mathf.Abs(gvec1.x - gvec2.x) <= 0.05f && Mathf.Abs(gvec1.y - gvec2.y) <= 0.05f; 
	}

	/// <summary>
	/// Turns "Foo(Clone)" into "Foo#1" and "Foo#3(Clone)" into "Foo#4". A name without the
	/// "(Clone)" suffix is returned unchanged.
	/// </summary>
	public static string FixInstantiatedObjectName(string name)  {
		if (name.Length < 7 || name.Substring(name.Length - 7) != "(Clone)")
			return name;

		name = name.Substring(0, name.Length - 7);
		int hash = name.LastIndexOf('#'); // index of last '#'

		if (hash >= 0) // if '#' found, then check if it has a number after it and increment that number
		{
			try
			{
				// Any text after '#' that is not a number is left as it is; the exception is
				// swallowed and only "(Clone)" is removed.
				int num = Convert.ToInt32(name.Substring(hash + 1));
				name = name.Substring(0, hash + 1) + (num + 1);
			}
			catch { }
		}
		else
			name += "#1"; // otherwise add a #1 to the end

		return name;
	}


	/// <summary>
	/// Returns a unit vector. The sqrt on the radius spreads the xy part evenly over the disc, and
	/// z is the matching height with a random sign.
	/// </summary>
	public static Vector3 RandomNormalVector()
	{
		float angle = UnityEngine.Random.Range(0f, Mathf.PI * 2);
		float distFromOrigin = Mathf.Sqrt(UnityEngine.Random.Range(0f, 1f));
		float z = Mathf.Sqrt(1 - distFromOrigin * distFromOrigin) * Mathf.Sign(UnityEngine.Random.value - 0.5f);

		return new Vector3(distFromOrigin * Mathf.Cos(angle), distFromOrigin * Mathf.Sin(angle), z);
	}

	public static void Swap<T>(ref T lhs, ref T rhs)
	{
		T temp = lhs;
		lhs = rhs;
		rhs = temp;
	}

	// UnityEngine.Invoke is not an option cause it uses Time.deltaTime, therefore we can't call it during Time.TimeScale == 0
	public static IEnumerator RealTimeInvoke(UnityEngine.Events.UnityAction callback, float seconds)
	{
		while (seconds > 0)
		{
			yield return null;
			seconds -= Time.unscaledDeltaTime;
		}

		callback.Invoke();
    } 

	#endregion

	#region Debug
	/// <summary>
	/// Calls are stripped unless DEBUG is defined, so the condition expression must have no side
	/// effects.
	/// </summary>
	[Conditional("DEBUG")]
	public static void Assert(bool condition) 
	{ 
		if (!condition) { UnityEngine.Debug.Break(); throw new Exception(); } 
	}

	// rect
	[Conditional("DEBUG")]
	public static void DebugRect(Rect r)                                                     { }
	[Conditional("DEBUG")]
	public static void DebugRect(Rect r, Color clr,	float duration = 0f)                     
	{ 
		UnityEngine.Debug.DrawLine(new Vector2(r.xMin, r.yMin), new Vector2(r.xMin, r.yMax), clr, duration); 
		UnityEngine.Debug.DrawLine(new Vector2(r.xMin, r.yMax), new Vector2(r.xMax, r.yMax), clr, duration); 
		UnityEngine.Debug.DrawLine(new Vector2(r.xMax, r.yMax), new Vector2(r.xMax, r.yMin), clr, duration); 
		UnityEngine.Debug.DrawLine(new Vector2(r.xMax, r.yMin), new Vector2(r.xMin, r.yMin), clr, duration); 
	}				 
	[Conditional("DEBUG")]											 
	public static void DebugRect(Bounds b)                                                   { }
	[Conditional("DEBUG")]											 
	public static void DebugRect(Bounds b, Color clr, float duration = 0f)
	{
		UnityEngine.Debug.DrawLine(new Vector2(b.min.x, b.min.y), new Vector2(b.min.x, b.max.y), clr, duration);
		UnityEngine.Debug.DrawLine(new Vector2(b.min.x, b.max.y), new Vector2(b.max.x, b.max.y), clr, duration);
		UnityEngine.Debug.DrawLine(new Vector2(b.max.x, b.max.y), new Vector2(b.max.x, b.min.y), clr, duration);
		UnityEngine.Debug.DrawLine(new Vector2(b.max.x, b.min.y), new Vector2(b.min.x, b.min.y), clr, duration);
	}
	// point
	[Conditional("DEBUG")]
	public static void DebugPoint(Vector3 point)                                             { }
	[Conditional("DEBUG")]
	public static void DebugPoint(Vector3 point, Color clr, float duration = 0f)
	{
		UnityEngine.Debug.DrawLine(point + new Vector3(0.1f, 0), point + new Vector3(-0.1f, 0), clr, duration);
		UnityEngine.Debug.DrawLine(point + new Vector3(0, 0.1f), point + new Vector3(0, -0.1f), clr, duration);
	}

	#endregion
}
