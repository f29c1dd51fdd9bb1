using System.IO;

using UnityEngine;


/// <summary>
/// This class represents any generic player. 
/// </summary>
public class Player : PhysicsSimulatedObject 
{
	public enum CauseOfDeath 
	{
		DeathTrigger, 
		DeathCollider, 
		HeadHitByObject,
		BlackWall,
		CrushedByDoor,
		CrushedVertical,
		CrushedHorizontal,
		Depression
	}
	
	#region Attributes
	
	// CONSTANTS

	protected enum GravityZoneAttempt { None, Enter, Leave }

	/// <summary>
	/// Seconds airborne before the falling animation is shown, so short drops do not flicker it.
	/// </summary>
	protected const float fallAnimationDelay = .15f;
	protected const float pushAnimationDelay = .0833f;
	protected const float headHitDelay = .3f;
	/// <summary>
	/// Shrinks test boxes so touching faces and rounding errors are not counted as overlaps.
	/// </summary>
	private const float collisionBoxTolerance = .025f;

	
	// VARIABLES
	public Animator visualsPrefab;

	public float maxOrthogonalSpeed = 10f;
	public float acceleration = 20f;
	public bool invertedControls;

	protected bool grounded;
	protected float fallAnimationCounter;
	protected float pushAnimationCounter;
	protected bool platformFlag;
	protected float headHitCounter;

	protected int angle;
	protected bool flipped;
	protected Vector3 previousPosition;
	protected bool isDead;
	protected bool isInvulnerable;
	protected int collisionLayerMask;
	

	private AutomatedPlatform standOnPlatform;
	
	// COMPONENTS
	protected Animator myAnimator;
	protected Collider2D myCollider;
	Puppet2D_GlobalControl puppet;
	#endregion
	
	#region Accessors
	
	#endregion
	
	#region Life Cycle

	/// <summary>
	/// Visuals are spawned as a child with a fixed local offset; the collider, animator and puppet
	/// are looked up afterwards because they may live on the spawned visuals.
	/// </summary>
	public void Awake()
	{
		base.Awake();

		GameObject vis = Instantiate(visualsPrefab.gameObject, transform.position, Quaternion.identity);
		vis.transform.parent = transform;
		vis.transform.localPosition = new Vector3( -.08f, -1.5f, 0);
		vis.transform.localRotation = Quaternion.Euler(Vector3.zero);

		myCollider = this.RequireComponent<Collider2D>();
		myAnimator = GetComponentInChildren<Animator>();
		puppet = GetComponentInChildren<Puppet2D_GlobalControl>();
		
		collisionLayerMask = LayerMask.GetMask("Static Level", "Solid Objects", "Semi-Kinematic");
		
		PushToGround();
		previousPosition = transform.position;
	}

	/// <summary>
	/// Snaps the player onto ground found within 3 units past half the collider's largest side,
	/// e.g. size 1x3 casts 1.5 + 3 = 4.5 units and moves by hit.distance - 1.5.
	/// </summary>
	public void PushToGround()
	{
		// Cast a ray from inside player, 3 units beyond the collider in local down direction
		float range = 3f;
		Vector2 origin = (Vector2) myCollider.bounds.center;
		float distance = Mathf.Max(myCollider.bounds.size.x, myCollider.bounds.size.y) / 2;
		RaycastHit2D hit = Physics2D.Raycast(origin, -transform.up, distance + range, collisionLayerMask);
		
		
		// If ground is found, move onto it
		if (hit.collider != null)
		{
			transform.position += (hit.distance - distance) * -transform.up;
		}
	}

	public void Start()
	{
		// Set initial angle
		Quaternion rotation = transform.rotation;
		// Angle is kept as a whole number of degrees in 0-359; rotations are assumed to be
		// multiples of 90.
		angle = Mathf.RoundToInt(rotation.eulerAngles.z);
	}

	public bool IsDead()
	{
		return isDead;
	}

	// Apply custom controller physics: Translate input directly to velocity with clamped acceleration.
	public override Vector2 PhysicsUpdate(Vector2 velocity)
	{
		// Find target velocity
		Vector3 direction = (Vector3)GetGravityVector();
		int inversion = invertedControls ? -1 : 1;
		float desiredLRSpeed = InputManager.GetAxis("LeftRight") * maxOrthogonalSpeed * inversion;
		float desiredUDSpeed = InputManager.GetAxis("UpDown") * maxOrthogonalSpeed * inversion;

		// Relative walk forward/backward speed
		float walkSpeed = desiredLRSpeed * (-direction.y) + desiredUDSpeed * (direction.x);

		if(standOnPlatform != null)
		{
			Vector2 platformVelocity = standOnPlatform.GetVelocity();
			desiredLRSpeed += platformVelocity.x;
			desiredUDSpeed += platformVelocity.y;
		}

		// Update facing direction and run animation from actual movement
		Vector3 moved = transform.position - previousPosition;
		float movedSpeed = moved.x * (-direction.y) + moved.y * (direction.x);
		// Facing only flips when the player actually moved and moved in the same direction as the
		// input, so being pushed does not turn the character.
		if (Mathf.Abs(movedSpeed) >= .01f && walkSpeed * movedSpeed >= .01f)
		{
			flipped = movedSpeed < 0f;
			puppet.flip = flipped;
		}
		if (Mathf.Abs(walkSpeed) < .01f)
		{
			movedSpeed = 0f;
		}
		myAnimator.SetFloat("RunSpeed", Mathf.Abs(movedSpeed));

		// Acceleration in both horizontal and vertical directions is clamped
		float maxAcceleration = acceleration * Time.deltaTime;
		float LRdelta = Mathf.Clamp(desiredLRSpeed - velocity.x, -maxAcceleration, maxAcceleration);
		float UDdelta = Mathf.Clamp(desiredUDSpeed - velocity.y, -maxAcceleration, maxAcceleration);
		
		// Because velocity is reset every frame, we need to run animation checks before updating velocity.
		velocity.x += LRdelta * Mathf.Abs(direction.y);
		velocity.y += UDdelta * Mathf.Abs(direction.x);

		velocity = WalkUpSteps(velocity);
		
		if (gravityOverride != null)
		{
			GravityZone zone = gravityOverride as GravityZone;
			if (!zone.Contains(GetCenter()))
			{
				LeaveGravityZone(zone);
			}
		}
		
		// Must be the last step since facing, falling and platform checks measure movement from
		// this position.
		previousPosition = transform.position;
		
		return velocity;
	}
	
	/// <summary>
	/// Lets the player climb low ledges up to 0.2 units by lifting the position when a box raised
	/// by that height would fit after moving forward.
	/// </summary>
	private Vector2 WalkUpSteps(Vector2 velocity)
	{
		Vector2 gVector = GetGravityVector();
		
		// Only keep movement in local horizontal direction
		Vector2 changedVelocity = new Vector2(Mathf.Abs(gVector.y), Mathf.Abs(gVector.x));
		Vector2 move = Vector2.Scale(velocity, changedVelocity);

		float range = .2f;
		Vector2 futureBoxOrigin = (Vector2) myCollider.bounds.center + move * Time.fixedDeltaTime + (Vector2)transform.up * range;
		Vector2 futureBoxSize = (Vector2) myCollider.bounds.size;

		// Only attempt to step up when moving fast enough
		if (Mathf.Abs(move.x + move.y) < 2f)
		{
			return velocity;
		}

		// Check if something will block our desired movement
		RaycastHit2D hitInfo = Physics2D.BoxCast(futureBoxOrigin, futureBoxSize, 0, gVector, range, collisionLayerMask);
		if (hitInfo.collider == null)
		{
			return velocity;
		}

		// Adjust forward range to shortest allowed distance
		float adjustedRange = (hitInfo.fraction*range);
		futureBoxOrigin += gVector * (adjustedRange - 0.02f);
		if (Mathf.Abs(adjustedRange) < Mathf.Epsilon)
		{
			return velocity;
		}

		// Check that the raised position is free
		Collider2D colliderInbetween = Physics2D.OverlapArea(futureBoxOrigin - futureBoxSize*.5f, 
		                                                     futureBoxOrigin + futureBoxSize*.5f, 
		                                                     collisionLayerMask);
		if (colliderInbetween != null)
		{
			return velocity;
		}

		// If all conditions are met, raise position in local up direction, subtract its gravity from next frame velocity.
		// We need to subtract extra range in forward distance, because rounding errors cause player to attempt to go up stairs for a single frame quite often.
		transform.position += transform.up * (range - adjustedRange + 0.02f);
		// Cancels one step of gravity so the lift is not immediately undone.
		velocity -= LevelManager.Instance().gravityAmount * gravityFactor * gVector;

		return velocity;
	}

	/// <summary>
	/// Casts a box in each of four directions, starting with gravity and turning 90 degrees each
	/// pass, so index 0 is below, 2 is above, and 1 and 3 are the sides.
	/// </summary>
	protected void PerimeterCheck()
	{
		bool doorCrushChargeFlag = false;
		grounded = false;
		platformFlag = false;
		// A large negative start means "nothing pushing"; opposite sides are summed, so a crush
		// needs both to push inward with positive total speed.
		float[] crushDistances = new float[4] {-10000f, -10000f, -10000f, -10000f};
		float[] masses = new float[4];
		
		// Check for contact with other gameobjects on all four sides
		Vector2 directionVector = GetGravityVector();
		Vector2 origin = (Vector2) myCollider.bounds.center;
		for (int i = 0; i < 4; i++)
		{
			Vector2 boxSize = (Vector2) myCollider.bounds.size;
			// The box is narrowed by 0.8 along the cast axis so only faces in that direction are
			// hit.
			boxSize.x -= Mathf.Abs(directionVector.x) * 0.8f;
			boxSize.y -= Mathf.Abs(directionVector.y) * 0.8f;
			RaycastHit2D[] hits = Physics2D.BoxCastAll(origin, boxSize, 0, directionVector, 0.45f,
			                                           collisionLayerMask);
			foreach (RaycastHit2D hitObject in hits)
			{
				if (i == 0 && IsSolidGround(hitObject))
				{
					grounded = true;
					if (TriggersPlatformMovement(hitObject.collider.gameObject))
					{
						platformFlag = true;
					}
				}
				
				float speed;
				float force;
				bool check = GetSpeedAndForce(hitObject, -directionVector, out speed, out force);
				if (speed > crushDistances[i])
				{
					crushDistances[i] = speed;
				}
				if (force > masses[i])
				{
					masses[i] = force;
				}
				if (check)
				{
					if (i == 1 || i == 3)
					{
						if (hitObject.collider.GetComponent<FaceBox>())
						{
							doorCrushChargeFlag = true;
						}
					}
				}
			}

			// Rotate input to use direction relative to the player
			directionVector = new Vector2(directionVector.y, -directionVector.x);
		}
		// The push animation requires ground contact.
		if (!grounded)
		{
			doorCrushChargeFlag = false;
		}
		
		
		// Layer 2's weight is the fall strength: seconds airborne past the fall delay, up to 1 (a
		// gravity turn starts at 1). Set before a landing resets the counter, so it holds on that frame.
		myAnimator.SetLayerWeight(2, Mathf.Clamp01(fallAnimationCounter - fallAnimationDelay));

		// Check if falling animation should play
		bool moving = Vector2.Dot(directionVector, transform.position - previousPosition) > .01f;
		if( !grounded && (moving || crushDistances[0] <= -.01f))
		{
			fallAnimationCounter += Time.deltaTime;
		}
		else
		{
			fallAnimationCounter = 0;
		}
		// Check if push animation should play
		if (doorCrushChargeFlag)
		{
			pushAnimationCounter += Time.deltaTime;
		}
		else
		{
			pushAnimationCounter = 0;
		}

		myAnimator.SetBool("Grounded", fallAnimationCounter < fallAnimationDelay);
		myAnimator.SetBool("Push", pushAnimationCounter > pushAnimationDelay);

		const float massThreshold = 1f;
		// Crushing needs combined closing speed above zero and combined force above 1; a hit only
		// from above kills after headHitDelay seconds.
		if (crushDistances[0]+crushDistances[2] > 0f && masses[0]+masses[2] > massThreshold)
		{
			Kill(CauseOfDeath.CrushedVertical);
		}
		else if (crushDistances[1]+crushDistances[3] > 0f && masses[1]+masses[3] > massThreshold)
		{
			Kill(CauseOfDeath.CrushedHorizontal);
		}
		// Check if head hit by blocker
		else if(crushDistances[2] > 0f && masses[2] > massThreshold)
		{
			headHitCounter += Time.deltaTime;
			
			if (headHitCounter > headHitDelay)
			{
				Kill(CauseOfDeath.HeadHitByObject);
			}
		}
		else
		{
			headHitCounter = 0;
		}
	}

	/// <summary>
	/// Returns false only when the hit does not touch in the given direction, reporting -10000
	/// speed so it never counts toward crushing.
	/// </summary>
	private bool GetSpeedAndForce(RaycastHit2D hitInfo, Vector2 direction, out float speed, out float force)
	{
		// We don't care about static colliders; they don't apply speed or mass in any way
		if (!hitInfo.rigidbody)
		{
			speed = force = 0;
			return true;
		}
		
		
		// If colliders are not touching in direction, ignore this hit
		if (!hitInfo.collider.DoObjectsTouchInDirection(myCollider, direction))
		{
			speed = -10000;
			force = 0;
			return false;
		}
		
		
		// Determine speed and force based on rigidbody speed and mass
		speed = Vector2.Dot(direction, hitInfo.rigidbody.velocity);
		force = speed*hitInfo.rigidbody.mass;

		
		// If this is a physics simulated object, we also compensate for gravity (which is applied after this script)
		var sim = hitInfo.rigidbody.gameObject.GetComponent<PhysicsSimulatedObject>();
		if (sim)
		{
			float acc = Vector2.Dot(direction, sim.GetGravityVector());
			if (acc > 0)
			{
				speed += acc * Time.deltaTime;
				force += acc * hitInfo.rigidbody.mass;
			}
		}
		return true;
	}

	protected void SpecialAnimationCheck()
	{
		Vector2 gVector = GetGravityVector();
		if (grounded)
		{
			CornerAnimationCheck(gVector);
			LookUpCheck(gVector);
		}
		else
		{
			myAnimator.SetBool("EdgeFwd", false);
			myAnimator.SetBool("EdgeBwd", false);
			myAnimator.SetBool("LookUp", false);
		}
	}
	
	/// <summary>
	/// Casts three short rays down at the left edge, middle and right edge; edge animations play
	/// when the middle is unsupported or one side is.
	/// </summary>
	private void CornerAnimationCheck(Vector2 gVector)
	{
		float range = .05f;
		Vector2 transformDown = (Vector2) transform.InverseTransformPoint(myCollider.bounds.center);
		Vector2 extents = (Vector2) myCollider.bounds.extents;
		if (Mathf.Abs(gVector.x) > .5f)
		{
			// With sideways gravity the world-space bounds are swapped to match the player's local
			// axes.
			Utilities.Swap(ref extents.x, ref extents.y);
		}
		
		
		bool[] edgeHits = new bool[3] {true, true, true};
		for (int i = -1; i <= 1; i++)
		{
			Vector2 origin = (Vector2) transform.TransformPoint(transformDown + new Vector2(i*extents.x*.8f, -extents.y));
			RaycastHit2D[] hits = Physics2D.RaycastAll(origin, gVector, range, collisionLayerMask);
			foreach (RaycastHit2D hitInfo in hits)
			{
				if (IsSolidGround(hitInfo))
				{
					edgeHits[i+1] = false;
					break;
				}
			}
		}
		
		
		if (!edgeHits[1] || (!edgeHits[0] && !edgeHits[2]))
		{
			myAnimator.SetBool("EdgeFwd", false);
			myAnimator.SetBool("EdgeBwd", false);
		}
		else
		{
			// Which side is over the edge is compared with facing to choose forward or backward.
			bool fwd = edgeHits[0] == flipped;
			myAnimator.SetBool("EdgeFwd", fwd);
			myAnimator.SetBool("EdgeBwd", !fwd);
		}
	}

	private void LookUpCheck(Vector2 gVector)
	{
		float leftRight = InputManager.GetAxis("LeftRight");
		float upDown = InputManager.GetAxis("UpDown");
		// Looking up means input opposite to gravity, e.g. up input with gravity (0,-1) gives -1
		// <= -0.5.
		bool lookUp = upDown * gVector.y <= -.5f || leftRight * gVector.x <= -.5f;
		myAnimator.SetBool("LookUp", lookUp);
	}

	private static bool IsSolidGround(RaycastHit2D hitInfo)
	{
		// Static colliders and objects tagged AllowGravityChange always count as ground
		if (hitInfo.rigidbody == null)
		{
			return true;
		}
		if (hitInfo.collider.gameObject.tag == "AllowGravityChange")
		{
			return true;
		}
		
		// Moving rigidbodies are not ground, so gravity cannot be changed while standing on them.
		return hitInfo.rigidbody.velocity.magnitude < .01f;
	}

	private static bool TriggersPlatformMovement(GameObject obj)
	{
		// Other moving platforms do not control our movement
		if (obj.GetComponent<MovingPlatform>())
		{
			return false;
		}
		if (obj.GetComponent<AutomatedPlatform>())
		{
			return false;
		}
		if (obj.GetComponent<HiddenPlatform>())
		{
			return false;
		}

		// Neither do face boxes
		if (obj.GetComponent<FaceBox>())
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Rotates around the collider center, then tries a small shift to clear overlaps; on any
	/// failure the rotation is reversed and nothing else changes.
	/// </summary>
	protected bool TryRotatingTo(int desiredAngle, GravityZoneAttempt attempt = GravityZoneAttempt.None, GravityZone zone = null)
	{
		// Rotation needed to reach the desired angle
		int newAngle = (desiredAngle - angle + 360)%360;
		if (newAngle == 0)
		{
			return true;
		}
		
		// Rotate player around reference point and see if something will get in the way
		Vector3 center = GetCenter();
		transform.RotateAround(center, Vector3.forward, newAngle);
		
		
		// Check collisions in rotated direction, if there are any, attempt to fix them.
		bool rotationSuccess = true;
		Vector2 fix;
		if (!EvadeCollision(out fix))
		{
			rotationSuccess = false;
		}
		
		
		// Check gravity zone boundaries
		if (attempt != GravityZoneAttempt.None)
		{
			bool doesFit = zone.Contains(GetCenter() + fix);
			if (attempt == GravityZoneAttempt.Enter && !doesFit)
			{
				rotationSuccess = false;
			}
			if (attempt == GravityZoneAttempt.Leave && doesFit)
			{
				rotationSuccess = false;
			}
		}
		
		// Success! Adjust angle, update animation state and cached data
		if (rotationSuccess)
		{
			angle = (angle + newAngle) % 360;
			transform.Translate(fix, Space.World);
			// A half turn reverses the local horizontal, so facing is flipped to keep the same
			// world direction.
			if (newAngle == 180)
			{
				flipped = !flipped;
				puppet.flip = flipped;
			}
			previousPosition = transform.position;
			// Grounded is cleared so another rotation cannot follow before PerimeterCheck has run
			// again.
			grounded = false;
			return true;
		}
		// Failed to rotate, undo rotation.
		else
		{
			transform.RotateAround(center, Vector3.forward, -newAngle);
			return false;
		}
	}

	private bool EvadeCollision(out Vector2 evade)
	{
		// The shift needed after a 90 degree turn is at most half the width/height difference,
		// e.g. 1x3 gives 1.
		float range = Mathf.Abs(myCollider.bounds.size.x-myCollider.bounds.size.y)*.5f;
		Vector2 front = EvadeGuess(-transform.up, range);
		if (NoCollisions(front))
		{
			evade = front;
			return true;
		}
		
		Vector2 back = EvadeGuess(transform.up, range);
		if (NoCollisions(back))
		{
			evade = back;
			return true;
		}
		evade = Vector2.zero;
		return false;
	}

	private Vector2 EvadeGuess(Vector2 direction, float distance)
	{
		// Start BoxCast halfway along the guess, shrink box and extend distance by collision box tolerance.
		Vector2 origin = (Vector2) myCollider.bounds.center + direction*distance*.5f;
		Vector2 boxSize = (Vector2) myCollider.bounds.size;
		boxSize.x -= collisionBoxTolerance;
		boxSize.y -= collisionBoxTolerance;
		distance += collisionBoxTolerance;
		if (Mathf.Abs(direction.x) > .5f)
		{
			boxSize.x -= distance;
		}
		if (Mathf.Abs(direction.y) > .5f)
		{
			boxSize.y -= distance;
		}

		// Check for collisions on the collision layers
		RaycastHit2D hitInfo = Physics2D.BoxCast(origin, boxSize, 0, -direction, distance, collisionLayerMask);
		if (hitInfo.collider != null)
		{
			return direction*(distance-hitInfo.distance);
		}

		return Vector2.zero;

	}
	
	private bool NoCollisions(Vector2 translate)
	{
		// Box is reduced by collisionBoxTolerance to account for rounding errors
		Vector2 min = (Vector2) myCollider.bounds.min + translate;
		min += new Vector2(collisionBoxTolerance, collisionBoxTolerance);

		Vector2 max = (Vector2) myCollider.bounds.max + translate;
		max -= new Vector2(collisionBoxTolerance, collisionBoxTolerance);

		
		// If any non-trigger colliders are found in box, return false.
		Collider2D[] colliders = Physics2D.OverlapAreaAll(min, max, collisionLayerMask);
		foreach (Collider2D ea in colliders)
		{
			if (!ea.isTrigger)
			{
				return false;
			}
		}
		return true;
	}

	public Vector2 GetCenter()
	{
		return (Vector2) myCollider.bounds.center;
	}

	public Vector2 GetFacing()
	{
		int inverted = puppet.flip ? -1 : 1;
		return transform.right * inverted;
	}

	public Animator GetAnimator()
	{
		return myAnimator;
	}

	public bool EnterGravityZone(GravityZone zone)
	{
		if (gravityOverride == zone)
		{
			return false;
		}
		int angle = GetGravityAngle(LevelManager.Instance().gravityVector, zone);
		bool success = TryRotatingTo(angle, GravityZoneAttempt.Enter, zone);
		if (success)
		{
			gravityOverride = zone;
		}
		return success;
	}

	public bool LeaveGravityZone(GravityZone zone)
	{
		if (gravityOverride != zone)
		{
			return false;
		}
		int angle = GetGravityAngle(LevelManager.Instance().gravityVector, null);
		bool success = TryRotatingTo(angle, GravityZoneAttempt.Leave, zone);
		if (success)
		{
			gravityOverride = null;
		}
		return success;
	}

	public void OnChangeGravity()
	{
		myRigidbody.velocity = Vector2.zero;
		fallAnimationCounter = 1.15f;
	}




	#endregion
	#region General Logic
	
	#endregion
	#region Animation
	#endregion
	#region Character Controller
	#endregion
	#region GameObject Interaction

	#region OnCollisionEnter, OnTriggerEnter, Kill

	public virtual void OnCollisionEnter2D(Collision2D collision)
	{
		if (collision.gameObject.tag == "DeathTrigger")
		{
			Kill(CauseOfDeath.DeathCollider);
		}
	}
	
	public void OnTriggerEnter2D(Collider2D collider)
	{
		OnTriggerStay2D(collider);
	}
	
	/// <summary>
	/// Spikes pointing along the player's gravity do not kill unless the player moves against their
	/// up direction by more than 0.01.
	/// </summary>
	public void OnTriggerStay2D(Collider2D collider)
	{
		if (!myCollider.bounds.Overlaps(collider.bounds))
		{
			return;
		}
		
		if(collider.gameObject.name == "dyn_spikes" || collider.gameObject.name == "spikes")
		{
			if(Utilities.GravityEqual(GetGravityVector(), collider.transform.up))
			{
				float dynamic = Vector2.Dot((Vector2) (transform.position - previousPosition), (Vector2) collider.transform.up);
				if(dynamic >= -.01f)
				{
					return;
				}
			}
		}
		
		if (collider.gameObject.tag == "DeathTrigger")
		{
			Kill(CauseOfDeath.DeathTrigger);
		}
	}

	// Mark player dead, notify the level and play the death animation.
	public void Kill(CauseOfDeath reason)
	{
		if (isDead || isInvulnerable)
		{
			return;
		}

		isDead = true;
		LevelManager.Instance().OnPlayerDeath(reason, this);
		gameObject.SendMessage("OnPlayerDeath", SendMessageOptions.DontRequireReceiver);

		myAnimator.SetFloat("RunSpeed", 0.0f);
		PlayDeathAnimation(reason);
	}

	private void PlayDeathAnimation(CauseOfDeath reason)
	{
		if (reason == CauseOfDeath.Depression)
		{
			myAnimator.SetBool("KillDepression", true);
		}
		else
		{
			myAnimator.SetBool("Kill", true);
			Invoke("Shatter", .25f);
		}
	}
	
	#endregion
	
	public virtual void OnLevelCompleted()
	{
		isInvulnerable = true;
	}

	private void Shatter()
	{
		Shatterizer shatter = Shatterizer.New(Shatterizer.ShatterMode.Destroy);
		shatter.AddObject(gameObject);
		shatter.origin = transform.position + transform.up*4;
		shatter.Run();
	}

	public void RegisterPlatform(AutomatedPlatform platform)
	{
		standOnPlatform = platform;
	}

	public void UnregisterPlatform(AutomatedPlatform platform)
	{
		if (standOnPlatform == platform)
		{
			standOnPlatform = null;
		}
	}

	/// <summary>
	/// Resets transient state on restore; the pending Shatter is cancelled so a restored player is
	/// not destroyed.
	/// </summary>
	public override void RestoreObjectState(BinaryReader reader)
	{
		base.RestoreObjectState(reader);
		grounded = false;
		platformFlag = false;
		Quaternion rotation = transform.rotation;
		angle = Mathf.RoundToInt(rotation.eulerAngles.z);
		previousPosition = transform.position;
		isDead = false;
		isInvulnerable = false;
		standOnPlatform = null;
		
		myAnimator.SetBool("Kill", false);
		myAnimator.SetBool("KillDepression", false);
		myAnimator.SetBool("Grounded", true);
		CancelInvoke("Shatter");
	}

	#endregion
}
