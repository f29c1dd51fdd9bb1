/*
 * Story character controller. Awake replaces the scene collider with a small circle and a
 * rigidbody without gravity, snaps to the ground, prepares the graphics component and sets the run
 * animation rate. FixedUpdate rebuilds velocity each step from the left-right axis, and Update
 * keeps the character on the ground by raycasting down each frame. Other scripts change speed
 * through ChangeRunAnimSpeed and read the facing and the animator.
 */
using UnityEngine;

public class StoryPlayer : MonoBehaviour {

	private float groundDistance;
	private RaycastHit2D hitInfo;
	private float runSpeedReference = 10f;
	private float runAnimSpeed;

	[HideInInspector]
	public int layerMask;
	[HideInInspector]
	private bool _useInput = true;

	public bool useInput {
		get {
			return _useInput;
		}
		set { 
			if(value){
				// Turning input back on clears any leftover velocity.
				GetComponent<Rigidbody2D>().velocity = Vector2.zero;
			}
			_useInput = value;
		}
	}

	public float runSpeed = 7f;
	public bool invertedControls;
	public bool flippedOnSpawn;

	private StoryPlayerGFX playerGFX;

	#region Basic unity stuff

	private void Awake(){

		// Half the original collider's height is kept as the gap between ground and pivot before
		// that collider is destroyed.
		groundDistance = GetComponent<Collider2D>().bounds.size.y * 0.5f;

		Destroy(GetComponent<Collider2D>());

		CircleCollider2D circle = gameObject.AddComponent<CircleCollider2D>();
		circle.radius = 0.2f;
		Rigidbody2D body = gameObject.AddComponent<Rigidbody2D>();
		body.gravityScale = 0f;
		body.constraints = RigidbodyConstraints2D.FreezeRotation;

		// The mask leaves out only the Player layer, so the ground raycasts skip the character
		// itself.
		layerMask =  ~(1 << LayerMask.NameToLayer("Player"));
		
		PlaceOnGround();

		playerGFX = GetComponent<StoryPlayerGFX>();
		playerGFX.Setup(this);

		// Has to be done after setup
		runAnimSpeed = runSpeed / runSpeedReference;
		// Example: runSpeed 7 over the reference 10 gives an animation rate of 0.7.
		playerGFX.animator.SetFloat("runAnimSpeed", runAnimSpeed);

		if(flippedOnSpawn){
			playerGFX.puppet.flip = true;
		}
	}

	private void OnEnable(){

		runAnimSpeed = runSpeed / runSpeedReference;
		playerGFX.animator.SetFloat("runAnimSpeed", runAnimSpeed);

		// Every other listener is turned off and this one turned on, so audio is heard from the
		// player's position.
		AudioListener[] listeners = FindObjectsOfType<AudioListener>();
		if(listeners != null){
			foreach(AudioListener a in listeners){
				a.enabled = false;
			}
		}

		GetComponent<AudioListener>().enabled = true;
	}

	private void FixedUpdate () {

		if(playerGFX.animator == null){
			return;
		}

		// Physics
		playerGFX.animator.SetFloat("RunSpeed",Mathf.Abs(GetComponent<Rigidbody2D>().velocity.x / runSpeed));
		// Velocity is cleared each step so it comes only from current input; RunSpeed above reads
		// the previous step's velocity before it is cleared.
		GetComponent<Rigidbody2D>().velocity = Vector2.zero;

		if(useInput){
			if(invertedControls){
				GetComponent<Rigidbody2D>().velocity += -Vector2.right * InputManager.GetAxis("LeftRight") * runSpeed;
			} else {
				GetComponent<Rigidbody2D>().velocity += Vector2.right * InputManager.GetAxis("LeftRight") * runSpeed;
			}
		}

		// Slow movement counts as standing still: an axis value of 0.05 at runSpeed 7 gives 0.35
		// and is zeroed.
		if(Mathf.Abs(GetComponent<Rigidbody2D>().velocity.x) < 0.5f){
			GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		}

		//FACING
		if(GetComponent<Rigidbody2D>().velocity.x < 0f){
			// Facing changes only while moving, so at rest the last facing is kept.
			playerGFX.puppet.flip = true;
		}
		else if(GetComponent<Rigidbody2D>().velocity.x > 0f){
			playerGFX.puppet.flip = false;
		}
	}

	private void Update(){
		PlaceOnGround();
	}

	#endregion Basic unity stuff
	#region Helper methods

	private void PlaceOnGround () {
		hitInfo = Physics2D.Raycast(transform.position, -transform.up, 100f, layerMask);

		if(hitInfo) {
			// With no hit within 100 units the position is left unchanged; otherwise the character
			// sits groundDistance above the hit point.
			transform.position = new Vector3(transform.position.x, hitInfo.point.y + groundDistance, transform.position.z);
		}
	}

	private void OnCollisionStay2D(Collision2D other){
		// Any contact sets the run blend to zero for as long as it lasts.
		playerGFX.animator.SetFloat("RunSpeed",0f);
	}

	public void ChangeRunAnimSpeed(float newSpeed){
		runSpeed = newSpeed;
		runAnimSpeed = runSpeed / runSpeedReference;
		playerGFX.animator.SetFloat("runAnimSpeed", runAnimSpeed);
	}

	public Vector2 GetFacing () {
		if(playerGFX.puppet.flip){
			return -Vector2.right;
		}
		return Vector2.right;
	}

	public Animator GetAnimator () {
		return playerGFX.animator;
	}

	#endregion Helper methods
}
