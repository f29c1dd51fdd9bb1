/*
 * A physics box that slows its sliding and plays a scrape sound against static walls, and moves
 * between four states: Normal, Stuck on spikes, Killed and Respawning. Each physics step the base
 * class calls PhysicsUpdate, which casts a short probe toward gravity. Trigger contacts choose
 * between getting stuck and being killed. OnFinishRespawn and OnFinishKilled end the respawn and
 * death sequences. OnEnable and RestoreObjectState both re-run the setup for the stored state, so
 * the rigidbody, physics flag and animator agree with it again.
 */
using System;
using System.IO;
using UnityEngine;


/// <summary>
/// Box with a face that reacts to the player, can get stuck on spikes and be killed or respawned.
/// </summary>
public class FaceBox : PhysicsSimulatedObject
{
    /// <summary>
    /// Set on player contact and cleared on contact exit or respawn; the scrape sound plays only
    /// while it is true.
    /// </summary>
    private bool touchedByPlayer;
    private BoxState state;
    /// <summary>
    /// Position at the start of the last PhysicsUpdate; OnTriggerEnter2D compares it with the
    /// current position to find which way the box moved into spikes.
    /// </summary>
    private Vector3 previousPosition;

    private Animator myAnimator;
    private AudioSource myAudio;
    private Collider2D myCollider;

    enum BoxState { Normal, Stuck, Killed, Respawning }
    /// <summary>
    /// Shared by all boxes and filled by the first Awake; -1 marks them as not yet computed.
    /// </summary>
    private static int collisionLayers = -1;
    private static int wallLayer = -1;


    public void Awake()
    {
        base.Awake();

        myAnimator = this.RequireComponent<Animator>();
        myCollider = this.RequireComponent<Collider2D>();

        // set the layers once
        if (collisionLayers == -1)
        {
            collisionLayers = LayerMask.GetMask("Solid Objects", "Semi-Kinematic", "Player");
            wallLayer = LayerMask.GetMask("Static Level");
        }

        this.state = BoxState.Normal;
        // Each box gets its own positional source holding the scrape clip, which PhysicsUpdate
        // starts and stops.
        myAudio = AudioManager.Instance().Add3DSource(this.gameObject);
        AudioClip scrapeSound;

        AudioManager.Instance().FindClip("box-move", out scrapeSound);
        myAudio.clip = scrapeSound;
    }


    public override Vector2 PhysicsUpdate(Vector2 velocity)
    {
        this.previousPosition = this.transform.position;

        Vector2 center, size;
        center = (Vector2)myCollider.bounds.center;
        size = (Vector2)myCollider.bounds.size;

        Vector2 gravity = GetGravityVector();

        float dist = 0;
        float speed = 0;
        bool collision = false;

        // cut down the box size a bit, so it isnt too easy to trigger the sliding sound
        if (Mathf.Abs(gravity.x) > 0.5f)
        {
            // With sideways gravity the probe is thinned along x and the scrape speed is the y
            // velocity; the else branch swaps the axes. With a 1×1 collider and gravity (0,-1),
            // the probe is 0.9×0.5 and dist is 0.3, so its far edge reaches 0.55 below center,
            // 0.05 past the collider's bottom.
            size.x *= 0.5f;
            size.y *= 0.9f;
            dist = size.x / 2 + 0.05f;
            speed = Mathf.Abs(velocity.y);
        }
        else
        {
            size.x *= 0.9f;
            size.y *= 0.5f;
            dist = size.y / 2 + 0.05f;
            speed = Mathf.Abs(velocity.x);
        }
        

        // Only the Static Level layer counts as wall, so resting on other boxes or on the player
        // neither slows nor scrapes.
        RaycastHit2D hit = Physics2D.BoxCast(center, size, 0, gravity, dist, wallLayer);

        // With gravity (0,-1), x is scaled by 0.9 and y by 1.0, so only the motion along the wall
        // loses 10% each step.
        if (hit.collider != null)
        {
            // reduce some velocity when colliding against a wall
            velocity.x *= Mathf.Abs(gravity.x) * 0.1f + 0.9f;
            velocity.y *= Mathf.Abs(gravity.y) * 0.1f + 0.9f;
            collision = true;
        }

        // The 0.02 threshold keeps a resting box silent; any step that fails a condition stops the
        // clip.
        if (collision && touchedByPlayer && speed > 0.02f)
        {
            AudioManager.Instance().Play(myAudio, 0.65f, 1.0f, randomPitch: true);
        }
        else
        {
            myAudio.Stop();
        }

        // Reads the rigidbody velocity from before this step, since PhysicsUpdateStart assigns the
        // returned velocity only after adding gravity.
        myAnimator.SetFloat("Speed", myRigidbody.velocity.magnitude);

        return velocity;
    }


    /// Re-applies the current state when the object gets reactivated.
    private void OnEnable()
    {
        if (this.state == BoxState.Killed)
        {
            // Forced because the state is already Killed and an unforced call would return early.
            Kill(true);
        }
        else if (this.state == BoxState.Stuck)
        {
            MakeStuck();
        }
        else if (this.state == BoxState.Respawning)
        {
            Respawn(this.transform.position);
        }
    }


    /// Called from where we are being respawned with the original position from the beginning
    public void Respawn(Vector2 atLocation)
    {
        transform.position = new Vector3(atLocation.x, atLocation.y, transform.position.z);

        // do a quick check that we don't spawn into a wall
        Vector2 min = new Vector2(myCollider.bounds.min.x, myCollider.bounds.min.y);
        Vector2 max = new Vector2(myCollider.bounds.max.x, myCollider.bounds.max.y);
        // Triggers and the box's own collider are skipped below, so any other solid object,
        // semi-kinematic body or player in the area blocks the spawn and kills the box.
        Collider2D[] results = Physics2D.OverlapAreaAll(min, max, collisionLayers);

        bool foundWallCollider = false;
        for (int i = 0; i < results.Length; i++)
        {
            if (!results[i].isTrigger && results[i].gameObject != this.gameObject)
            {
                foundWallCollider = true;
                break;
            }
        }

        if (foundWallCollider)
        {
            Kill(false);
        }
        else
        {
            this.touchedByPlayer = false;
            this.state = BoxState.Respawning;
            // The box stays kinematic and outside the custom physics until OnFinishRespawn
            // switches both back on.
            myRigidbody.isKinematic = true;
            myRigidbody.velocity = Vector2.zero;
            activePhysics = false;

            myAnimator.SetTrigger("Spawn");
            AudioManager.Instance().Play2D("box-spawn");
        }
    }


    /// Disables physics and plays the death animation.
    public void Kill(bool force = false)
    {
        // Unforced repeats are ignored so the trigger is not re-issued; OnEnable and restore pass
        // true to rebuild the killed setup.
        if (!force && this.state == BoxState.Killed)
        {
            return;
        }
        this.state = BoxState.Killed;
        myRigidbody.simulated = false;
        activePhysics = false;
        myAnimator.SetTrigger("Killed");

        myAudio.Stop();
    }


    /// Called after the respawn animation ends
    public void OnFinishRespawn()
    {
        myRigidbody.isKinematic = false;
        activePhysics = true;
        this.state = BoxState.Normal;
    }


    /// Called at the end of the death animation, and it's responsible for destroying itself
    public void OnFinishKilled()
    {
        LevelManager.Instance().SafeDestroyObject(this.gameObject);
    }


    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (this.state == BoxState.Killed)
        {
            return;
        }

        // Spikes named dyn_spikes only catch a box that hits them head-on and leave it alone
        // otherwise, while every other death trigger kills it.
        if (collider.gameObject.tag == "DeathTrigger")
        {
            if (collider.gameObject.name == "dyn_spikes")
            {
                if (this.state == BoxState.Stuck)
                {
                    return;
                }

                // The movement is snapped to its dominant axis, and ties go to y. A box that did
                // not move counts as moving +y, because Mathf.Sign(0) is 1. For example, a move of
                // (0.02, -0.1) becomes (0,-1), which matches spikes whose up is (0,1).
                Vector3 movementDirection = (transform.position - this.previousPosition);

                if (Mathf.Abs(movementDirection.x) > Mathf.Abs(movementDirection.y))
                {
                    movementDirection = new Vector3(Mathf.Sign(movementDirection.x), 0, 0);
                }
                else
                {
                    movementDirection = new Vector3(0, Mathf.Sign(movementDirection.y), 0);
                }

                // if moving straight into the spikes, get stuck on them
                if (Utilities.GravityEqual(movementDirection, -collider.transform.up))
                {
                    MakeStuck();
                }
            }
            else
            {
                Kill(false);
            }
        }
    }


    private void MakeStuck()
    {
        myRigidbody.isKinematic = true;
        myRigidbody.velocity = Vector2.zero;
        activePhysics = false;

        myAnimator.SetTrigger("Stuck");

        this.state = BoxState.Stuck;

        AudioManager.Instance().Play3D("box-stuck", this.transform.position);
    }


    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.GetComponent<Player>())
        {
            myAnimator.SetBool("Touched", true);
            this.touchedByPlayer = true;

            // A stuck box still shows the touched animation but stays silent.
            if (this.state != BoxState.Stuck)
            {
                // The int overload excludes the maximum, so this picks clip 1 or 2.
                int index = UnityEngine.Random.Range(1, 3);
                AudioManager.Instance().Play2D("box-whisper-" + index);
            }
        }
    }


    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.GetComponent<Player>())
        {
            myAnimator.SetBool("Touched", false);
            this.touchedByPlayer = false;
        }
    }


    public override void SaveObjectState(BinaryWriter writer)
    {
        base.SaveObjectState(writer);

        // Written after the base data; RestoreObjectState must read these three values in the same
        // order.
        writer.Write(this.touchedByPlayer);
        writer.Write((int)this.state);
        writer.Write(this.previousPosition);
    }


    public override void RestoreObjectState(BinaryReader reader)
    {
        base.RestoreObjectState(reader);

        this.touchedByPlayer = reader.ReadBoolean();
        this.state = (BoxState)reader.ReadInt32();
        this.previousPosition = reader.ReadVector3();

        myAnimator.SetFloat("Speed", myRigidbody.velocity.magnitude);
        myAnimator.SetBool("Touched", this.touchedByPlayer);

        // A restored Respawning box replays the spawn at its restored position, and a Normal box
        // gets the Reset trigger.
        if (this.state == BoxState.Killed)
        {
            Kill(true);
        }
        else if (this.state == BoxState.Stuck)
        {
            MakeStuck();
        }
        else if (this.state == BoxState.Respawning)
        {
            Respawn(this.transform.position);
        }
        else
        {
            myAnimator.SetTrigger("Reset");
        }
    }
}
