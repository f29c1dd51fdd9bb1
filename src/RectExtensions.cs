using UnityEngine;

public static class RectExtensions
{
	// Moves every edge outward by amount; a negative amount shrinks the rectangle.
	public static Rect Expand(this Rect rect, float amount)
	{
		return Rect.MinMaxRect(rect.xMin - amount, rect.yMin - amount, rect.xMax + amount, rect.yMax + amount);
	}
}
