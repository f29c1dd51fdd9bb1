/*
 * Moves a platform back and forth between startPosition and endPosition along an eased path,
 * steering its Rigidbody2D by velocity rather than by setting its position. currentTime is the
 * only clock: FixedUpdate advances it, PositionAtTime maps it to a point on the path, and
 * GetVelocity turns the gap to the next point into a velocity. Trigger signals switch activated
 * according to triggerBehavior. A player whose gravity runs along the platform's up axis is
 * registered with it, and the collider's friction is lowered while they stay. SaveObjectState
 * writes time then activation, and RestoreObjectState reads them back in that order.
 */
using System.IO;
using UnityEngine;

public class AutomatedPlatform : MonoBehaviour, ITriggerable, IResettable
{
    private const float wheelSpeed = 50f;

    public enum TriggerBehavior
    {
        MoveForever,
        StopForever,
        MoveWhileTriggered,
        StopWhileTriggered,
        Toggle
    }
    public Vector2 startPosition;
    public Vector2 endPosition;
    public float currentTime;
    public bool activated = true;
    public float duration = 10f;
    public bool loop = true;
    public float easingParameter = 1.5f;
    public TriggerBehavior triggerBehavior;

    public PhysicsMaterial2D materialNormal;
    public PhysicsMaterial2D materialLowFriction;

    Transform wheel;

    Rigidbody2D myRigidbody;
    Collider2D myCollider;

    void Start()
    {
        // Snap to the path point for the starting time, so the first velocity in FixedUpdate
        // doesn't include a jump from where the platform was placed in the scene.
        transform.position = PositionAtTime(currentTime);
        // Kept at 0.1 or more because EasedValue raises t and 1 - t to this power; at 0 both terms
        // become 1 and the curve flattens to a constant 0.5.
        easingParameter = Mathf.Max(0.1f, easingParameter);
        wheel = transform.Find("dyn_wheel");

        myRigidbody = GetComponent<Rigidbody2D>();
        myCollider = GetComponent<Collider2D>();
    }

    void FixedUpdate()
    {
        // While deactivated or frozen, currentTime stops too, so the platform later resumes from
        // the same point on its path.
        if (!activated || LevelManager.Instance().freezeObjects)
        {
            myRigidbody.velocity = Vector2.zero;
            return;
        }

        // Velocity is read before currentTime advances, so it aims at the point for currentTime +
        // deltaTime, the time reached at the end of this step.
        Vector2 v = GetVelocity();
        currentTime += Time.deltaTime;

        myRigidbody.velocity = v;

        // The wheel turns by the sum of motion along -right and along up, so it spins for both
        // sideways and vertical travel.
        float forwardVelocity = Vector2.Dot(v, -transform.right);
        float upVelocity = Vector2.Dot(v, transform.up);
        wheel.Rotate(0, 0, (forwardVelocity + upVelocity) * wheelSpeed * Time.deltaTime);
    }

    public Vector2 GetVelocity()
    {
        if (!activated)
        {
            return Vector2.zero;
        }
        Vector2 nextPosition = PositionAtTime(currentTime + Time.deltaTime);
        // Velocity that covers the distance to the next path point in exactly one step, which also
        // pulls the body back if it has drifted off the path. Example: a 0.02 s step with 0.1
        // units to go gives 5 units per second.
        return (nextPosition - (Vector2)transform.position) / Time.deltaTime;
    }

    Vector2 PositionAtTime(float time)
    {
        // Example: with duration 10 and time 15, t is 1.5. PingPong gives 0.5 on the way back,
        // while Clamp01 gives 1, so the platform stays at endPosition.
        float t = time / duration;
        t = loop ? Mathf.PingPong(t, 1f) : Mathf.Clamp01(t);
        t = EasedValue(t);
        return Vector2.Lerp(startPosition, endPosition, t);
    }

    float EasedValue(float t)
    {
        // A symmetric S-curve through 0, 0.5 and 1; exponents above 1 slow both ends. With
        // parameter 2 and t 0.25: 0.0625 / (0.0625 + 0.5625) = 0.1.
        float tp = Mathf.Pow(t, easingParameter);
        return tp / (tp + Mathf.Pow(1f - t, easingParameter));
    }

    public void Trigger(bool signal)
    {
        // MoveWhileTriggered and StopWhileTriggered follow both true and false signals; the other
        // three modes react only to a true signal.
        switch (triggerBehavior)
        {
            case TriggerBehavior.MoveForever:
                if (signal)
                {
                    activated = true;
                }
                break;
            case TriggerBehavior.StopForever:
                if (signal)
                {
                    activated = false;
                }
                break;
            case TriggerBehavior.MoveWhileTriggered:
                activated = signal;
                break;
            case TriggerBehavior.StopWhileTriggered:
                activated = !signal;
                break;
            case TriggerBehavior.Toggle:
                if (signal)
                {
                    activated = !activated;
                }
                break;
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        OnTriggerStay2D(other);
    }

    void OnTriggerStay2D(Collider2D other)
    {
        Player o = other.GetComponent<Player>();
        if (!o)
        {
            return;
        }
        // Players whose gravity is mostly sideways to the platform's up axis are ignored; the
        // absolute dot product must reach 0.5.
        if (Mathf.Abs(Vector2.Dot(o.GetGravityVector(), transform.up)) < 0.5f)
        {
            return;
        }
        o.RegisterPlatform(this);
        if (myCollider.sharedMaterial != materialLowFriction)
        {
            myCollider.sharedMaterial = materialLowFriction;
            // The collider is turned off and on again so that the new shared material takes
            // effect.
            myCollider.enabled = false;
            myCollider.enabled = true;
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        Player o = other.GetComponent<Player>();
        if (!o)
        {
            return;
        }
        o.UnregisterPlatform(this);
        // Normal friction comes back as soon as any player leaves, even if another is still
        // inside.
        myCollider.sharedMaterial = materialNormal;
        myCollider.enabled = false;
        myCollider.enabled = true;
    }

    public void SaveObjectState(BinaryWriter writer)
    {
        writer.Write(currentTime);
        writer.Write(activated);
    }

    public void RestoreObjectState(BinaryReader reader)
    {
        currentTime = reader.ReadSingle();
        activated = reader.ReadBoolean();
        // Position and friction material are not saved, so they are rebuilt here from the restored
        // time.
        transform.position = PositionAtTime(currentTime);
        myCollider.sharedMaterial = materialNormal;
    }
}
