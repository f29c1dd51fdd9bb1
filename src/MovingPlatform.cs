using UnityEngine;
using System.IO;


/// <summary>
/// Platform that is moved by the Player walking on it.
/// It will move on the given axis, by the distance the player walked.
/// </summary>
public class MovingPlatform : MonoBehaviour, IResettable
{
    /// Axis in which the platform is moving
    public GlobalEnums.Axis axis;
    private bool isMovingThisFrame;

    public PhysicsMaterial2D materialNormal;
    public PhysicsMaterial2D materialLowFriction;

    /// <summary>
    /// Indexed by (int)axis, so the first Axis value must be horizontal and the second vertical.
    /// </summary>
    private static readonly Vector3[] axisVector = new Vector3[2] { Vector3.right, Vector3.up };

    /// Should that axis movement be inverted?
    public bool inverted = true;

    /// compensate for speed difference between level metric and physics engine
    public float speedFactor = 1.0f;

    private Rigidbody2D myRigidbody;
    private Collider2D myCollider;
    private AudioSource myAudioSource;


    void Awake()
    {
        myRigidbody = this.RequireComponent<Rigidbody2D>();
        myCollider = this.RequireComponent<Collider2D>();
        myAudioSource = this.RequireComponent<AudioSource>();
    }


    void Start()
    {
        Utilities.LockObjectOnAxis(gameObject, axis);
    }


    void FixedUpdate()
    {
        // the setting of the Kinematic rigidbody is done to allow the player to bump into the platform, which
        // it does not in kinematic mode. This is reset once the player stops moving.
        if (!this.isMovingThisFrame)
        {
            myRigidbody.isKinematic = true;

            if (myAudioSource.isPlaying)
                myAudioSource.Stop();
        }

        // Cleared every step; PlayerWalked must set it again each step to keep the platform
        // moving.
        this.isMovingThisFrame = false;
    }


    public void PlayerWalked(float distance, GlobalEnums.Axis playerAxis)
    {
        if (playerAxis != this.axis)
        {
            return;
        }

        if (Mathf.Approximately(distance, 0.0f))
        {
            return;
        }

        // With inverted true the platform moves opposite to the player, e.g. walking 0.5 with
        // speedFactor 2 moves it -1.
        Vector3 translation = axisVector[(int)this.axis] * distance * speedFactor * (inverted ? -1 : 1);

        myRigidbody.MovePosition(transform.position + translation);
        myRigidbody.isKinematic = false;

        this.isMovingThisFrame = true;

        if (!myAudioSource.isPlaying)
            myAudioSource.Play();
    }


    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.GetComponent<Player>())
        {
            myCollider.sharedMaterial = this.materialLowFriction;
            // The collider is turned off and on so the new material takes effect at once.
            myCollider.enabled = false;
            myCollider.enabled = true;
        }
    }


    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.GetComponent<Player>())
        {
            myCollider.sharedMaterial = this.materialNormal;
            myCollider.enabled = false;
            myCollider.enabled = true;
        }
    }


    public void SaveObjectState(BinaryWriter writer)
    {
        writer.WriteTransform(transform);
        writer.Write(this.isMovingThisFrame);

        Animation anim = GetComponent<Animation>();
        if (anim != null)
        {
            writer.Write(anim[anim.clip.name].time);
        }
    }


    public void RestoreObjectState(BinaryReader reader)
    {
        reader.ReadTransform(transform);
        this.isMovingThisFrame = reader.ReadBoolean();

        // Assumes the player is not inside the trigger after a restore.
        myCollider.sharedMaterial = this.materialNormal;

        Animation anim = GetComponent<Animation>();
        if (anim != null)
        {
            anim[anim.clip.name].time = reader.ReadSingle();
        }
    }
}
