using UnityEngine;

/// <summary>
/// Overrides the level gravity for the objects inside it.
/// </summary>
public class GravityController : MonoBehaviour
{
	// The strength of the level gravity, turned to this controller's own down.
	public virtual Vector2 ModifyGravity(Vector2 levelGravity)
	{
		Vector2 down = -transform.up;
		return down * levelGravity.magnitude;
	}
}
