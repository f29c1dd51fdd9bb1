/*
 * Runs the player the user controls. On top of Player, it loads per-scene start and death voice
 * lines, makes its own AudioListener the enabled one, and reports its walking displacement to
 * moving platforms. It also turns gravity input into a rotation of itself and the mirror player.
 * Gravity changes only when the player is grounded and both rotations succeed. Platforms and the
 * mirror are looked up once in Start.
 */
using UnityEngine;
using System.IO;
using UnityEngine.SceneManagement;


/// <summary>
/// Main player, that can represent Eve, Shadow, or Adam (depending on options menu).
/// </summary>
public class MainPlayer : Player
{
	#region Attributes
	
	// VARIABLES
	private MovingPlatform[] platforms;
	private MirrorPlayer mirrorPlayer;
	private AudioListener myListener;

	#endregion
	#region Accessors
	
	#endregion

	#region Life Cycle
	
	public void Awake()
	{
		base.Awake();
		// Clip names are the active scene name plus a suffix, so a scene named Level3 gives
		// Level3_start and Level3_death.
		string name = SceneManager.GetActiveScene().name;
		startVoiceClipName = name + "_start";
		deathVoiceClipName = name + "_death";
		startVoiceClip = VoiceOverCore.LoadVoiceFile(startVoiceClipName);
		deathVoiceClip = VoiceOverCore.LoadVoiceFile(deathVoiceClipName);
		myListener = GetComponentInChildren<AudioListener>();
	}

	public void Start()
	{
		base.Start();
		mirrorPlayer = FindObjectOfType<MirrorPlayer>();
		platforms = FindObjectsOfType(typeof(MovingPlatform)) as MovingPlatform[];
		if(startVoicePlayed == false)
		{
			// Plays the start line after 1.5 seconds; the flag keeps this instance from scheduling
			// it twice.
			Invoke("PlayVoiceOver", 1.5f);
			startVoicePlayed = true;
		}
	}

	private string startVoiceClipName;
	private string deathVoiceClipName;
	private AudioClip startVoiceClip;
	private AudioClip deathVoiceClip;
	private bool startVoicePlayed;
	private bool deathVoicePlayed;
	private void PlayVoiceOver()
	{
		VoiceOverCore.Play(startVoiceClipName, startVoiceClip);
	}

	public void OnEnable()
	{
		// Turns off every listener in the scene, this one included, then turns this player's back
		// on, leaving it as the listener in use.
		AudioListener[] listeners = FindObjectsOfType<AudioListener>();
		foreach(AudioListener ea in listeners)
		{
			ea.enabled = false;
		}
		myListener.enabled = true;
	}

	#endregion

	#region Functions
	
	#endregion

	#region General Logic
	
	#endregion
	#region Physics

	public override Vector2 PhysicsUpdate(Vector2 velocity)
	{
		if (platformFlag)
		{
			// Displacement since the last step, read before base.PhysicsUpdate overwrites
			// previousPosition. With horizontal gravity, such as (1,0), the walk axis is vertical,
			// so a change of (0,0.3) sends 0.3 on the vertical axis to each platform.
			Vector3 change = transform.position - previousPosition;
			Vector2 gVector = GetGravityVector();
			foreach (MovingPlatform ea in platforms)
			{
				if (Mathf.Approximately(gVector.y, 0))
				{
					ea.PlayerWalked(change.y, GlobalEnums.Axis.Vertical);
				}
				else
				{
					ea.PlayerWalked(change.x, GlobalEnums.Axis.Horizontal);
				}
			}
		}
		velocity = base.PhysicsUpdate(velocity);
		
		return velocity;
	}

	#endregion
	#region Animation

	#endregion
	#region Character Controller

	private void Update()
	{
		if (LevelManager.Instance().freezeObjects)
		{
			myAnimator.SetFloat("RunSpeed", 0f);
			return;
		}

		PerimeterCheck();
		SpecialAnimationCheck();

		if (grounded)
		{
			// Decide new gravity direction based on input
			Vector2 newGVector = LevelManager.Instance().gravityVector;
			float groundLRInput = InputManager.GetAxisRaw("GravityLeftRight");
			float groundUDInput = InputManager.GetAxisRaw("GravityUpDown");
			// Checks run in a fixed order with a 0.5 threshold, so on diagonal input up beats
			// left, left beats down and down beats right; below 0.5 the current gravity stays and
			// nothing rotates.
			if (groundUDInput >= 0.5f)
			{
				newGVector = Vector2.up;
			}
			else if (groundLRInput <= -0.5f)
			{
				newGVector = -Vector2.right;
			}
			else if (groundUDInput <= -0.5f)
			{
				newGVector = -Vector2.up;
			}
			else if (groundLRInput >= 0.5f)
			{
				newGVector = Vector2.right;
			}
			
			if (newGVector != LevelManager.Instance().gravityVector)
			{
				// Mirror player rotation
				bool rotationSuccess = true;
				if (mirrorPlayer)
				{
					// The mirror rotates first; if it fails, the && below skips this player's
					// rotation entirely.
					rotationSuccess = mirrorPlayer.DoRotation(newGVector);
				}
				
				// My rotation
				int newAngle = GetGravityAngle(newGVector);
				if(rotationSuccess && !TryRotatingTo(newAngle))
				{
					// My rotation failed, so undo mirror rotation and abort
					if (mirrorPlayer)
					{
						mirrorPlayer.UndoRotation();
					}
					rotationSuccess = false;
				}
				
				// Both rotations succeeded, so do gravity change
				if (rotationSuccess)
				{
					LevelManager.Instance().SetGravity(newGVector);
					AudioManager.Instance().Play2D("gravity-changed");
					OnChangeGravity();
					if (mirrorPlayer)
					{
						mirrorPlayer.OnChangeGravity();
					}

					// Sets the listener's world rotation back to zero after the player has turned.
					myListener.gameObject.transform.eulerAngles = Vector3.zero;
				}
			}
		}

	}

	#endregion

	#region GameObject Interaction

	public override void OnLevelCompleted()
	{
		base.OnLevelCompleted();
		
		// If in Bargaining level, force Upright angle.
		if (LevelManager.Instance().IsBargainingLevel())
		{
			transform.rotation = Quaternion.identity;
		}
	}

	public override void RestoreObjectState (BinaryReader reader)
	{
		base.RestoreObjectState(reader);
		if(deathVoicePlayed == false)
		{
			VoiceOverCore.Play(deathVoiceClipName, deathVoiceClip);
			deathVoicePlayed = true;
		}
	}

	#endregion


}
