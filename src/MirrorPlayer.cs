/*
 * Runs the mirror copy of the player. MainPlayer calls DoRotation before its own turn and
 * UndoRotation if that turn fails. When the mirror touches the main player, it gathers its
 * materials, disables its collider and completes the level. From then on each frame shrinks and
 * fades its visuals toward the main player.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class represents a second player that serves as a mirror image.
/// It rotates simultaneously with the main player when gravity changes.
/// When it collides with the main player, it merges into him and the level is completed.
/// </summary>
public class MirrorPlayer : Player {
	
	#region Attributes
	
	// CONSTANTS

	
	// VARIABLES
	private int undoAngle;
	private Vector3 undoPosition;
	
	public GameObject uiOverlay;
	List<Material> materials = new List<Material>();
	List<Color> orgColor = new List<Color>();
	Color fadeColor = new Color(0,0,0,0);
	Transform meeter;
	#endregion
	
	#region Accessors
	
	#endregion
	
	#region Life Cycle
	
	public void Awake()
	{
		base.Awake();
		if(uiOverlay != null)
			Instantiate(uiOverlay);
	}
	void Update(){
		if(meeter != null){
			// Runs before the freeze check, so the merge keeps going while objects are frozen.
			// Each frame the visuals move 0.1 units toward a point 1.5 units below the target,
			// turn 4 degrees and shrink by 0.05 toward a scale of 0.1.
			myAnimator.transform.position = Vector3.MoveTowards(myAnimator.transform.position, meeter.position - myAnimator.transform.up*1.5f, .1f);
			myAnimator.transform.rotation = Quaternion.RotateTowards(myAnimator.transform.rotation, meeter.rotation, 4f);
			myAnimator.transform.localScale = Vector3.MoveTowards(myAnimator.transform.localScale, Vector3.one * .1f, .05f);
			for(int i = 0; i < materials.Count; i++){
				materials[i].color = Color.Lerp(materials[i].color, fadeColor, Time.deltaTime * 6);
			}
		}

		if (LevelManager.Instance().freezeObjects)
			return;

		PerimeterCheck();
		SpecialAnimationCheck();
	}
	
	#endregion
	
	#region Functions
	
	#endregion
	
	#region General Logic
	
	#endregion
	#region Physics

	public bool DoRotation(Vector2 desiredGravity)
	{
		// Saves both angle and position because TryRotatingTo may also shift the body to avoid a
		// collision.
		undoAngle = angle;
		undoPosition = transform.position;
		int newAngle = GetGravityAngle(desiredGravity);
		return TryRotatingTo(newAngle);
	}

	public void UndoRotation()
	{
		// Rotating by undoAngle minus angle around the current center reverses the turn, and
		// restoring the saved position removes any evade shift.
		transform.RotateAround(GetCenter(), Vector3.forward, undoAngle - angle);
		angle = undoAngle;
		transform.position = undoPosition;
	}

	private void GetMaterials()
	{
		foreach(Renderer ea in GetComponentsInChildren<Renderer>())
		{
			if (!ea.material.HasProperty("_Color"))
			{
				continue;
			}
			materials.Add(ea.material);
			orgColor.Add(ea.material.color);
		}
	}

	#endregion
	#region Animation
	#endregion
	#region Character Controller
	
	#endregion
	#region GameObject Interaction

	public override void OnCollisionEnter2D(Collision2D collision)
	{
		base.OnCollisionEnter2D(collision);
		MainPlayer mPlayer;
		// The assignment inside the condition both stores and tests the component. Materials are
		// gathered only at this point, so Update has nothing to fade before the merge.
		if (mPlayer = collision.gameObject.GetComponent<MainPlayer>())
		{
			GetMaterials();
			meeter = collision.transform;
			mPlayer.GetAnimator().SetBool("Kill", true);
			GetComponent<Collider2D>().enabled = false;
			LevelManager.Instance().OnLevelCompleted();
		}
	}
	
	#endregion


}
