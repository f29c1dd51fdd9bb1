using UnityEngine;

/// <summary>
/// Draws a divider line above a field in the inspector.
/// </summary>
public class DividerAttribute : PropertyAttribute
{
	public float thickness;
	public float spaceAbove;
	public float spaceBelow;

	public DividerAttribute(float thickness, float spaceAbove, float spaceBelow)
	{
		this.thickness = thickness;
		this.spaceAbove = spaceAbove;
		this.spaceBelow = spaceBelow;
	}
}
