using UnityEngine;
using System.IO;


/// <summary>
/// An object that is interacting with the custom physics. Handles direct control overs, activity, gravity, speed, etc.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class PhysicsSimulatedObject : MonoBehaviour, IResettable
{
    /// Local gravity controller that modifies the level gravity for this object
    protected GravityController gravityOverride;
    /// <summary>
    /// Assigned in Awake; subclasses that override Awake must call this one first.
    /// </summary>
    protected Rigidbody2D myRigidbody;

    /// Factor to multiply the LevelManager gravity vector by
    public float gravityFactor = 1.0f;
    public GlobalEnums.GravityMode gravityHorizontal = GlobalEnums.GravityMode.Regular;
    public GlobalEnums.GravityMode gravityVertical = GlobalEnums.GravityMode.Regular;

    /// If no gravity is applied at the moment, should the object keep it's last direction?
    public bool rememberGravity = true;

    public float maxSpeed = 1000.0f;

    /// Simulated setting to revert to, if level gets unfrozen.
    private bool storeSimulated = true;
    protected bool activePhysics = true;

    /// Last non-zero gravityvector, to be used when rememberGravity is true
    private Vector2 lastGravity = Vector2.zero;


    public void Awake()
    {
        myRigidbody = this.RequireComponent<Rigidbody2D>();

        // A locked axis is fixed in place once and then counts as having no gravity along that
        // axis.
        if (this.gravityHorizontal == GlobalEnums.GravityMode.Locked)
        {
            Utilities.LockObjectOnAxis(gameObject, GlobalEnums.Axis.Vertical);
            this.gravityHorizontal = GlobalEnums.GravityMode.None;
        }

        if (this.gravityVertical == GlobalEnums.GravityMode.Locked)
        {
            Utilities.LockObjectOnAxis(gameObject, GlobalEnums.Axis.Horizontal);
            this.gravityVertical = GlobalEnums.GravityMode.None;
        }
    }


    public Rigidbody2D Rigidbody()
    {
        return myRigidbody;
    }


    public virtual void FixedUpdate()
    {
        PhysicsUpdateStart();
    }


    /// Called at the start of every physic frame. Stores the frame's velocity, for post calculcation via PhysicsUpdate(),
    /// and then re-applies the modified velocity
    protected void PhysicsUpdateStart()
    {
        // While the level is frozen, velocity is left untouched.
        if (LevelManager.Instance().freezeObjects)
        {
            return;
        }

        var velocity = myRigidbody.velocity;
        // When inactive, the velocity is written back unchanged, with no gravity and no subclass
        // changes.
        if (activePhysics)
        {
            velocity = PhysicsUpdate(velocity);
            ApplyGravity(ref velocity);
        }

        myRigidbody.velocity = velocity;
    }


    /// Called each frame the physics are active and allows child classes to apply their own velocity changes
    public virtual Vector2 PhysicsUpdate(Vector2 velocity)
    {
        return velocity;
    }


    /// Makes the current velocity subject to the current level's gravity
    public void ApplyGravity(ref Vector2 velocity)
    {
        Vector2 gravity = GetGravityVector();
        // Remembers the direction before scaling, so a zero gravityAmount does not erase it.
        if (!Mathf.Approximately(gravity.magnitude, 0.0f))
        {
            this.lastGravity = gravity;
        }

        gravity *= LevelManager.Instance().gravityAmount * gravityFactor;

        Debug.DrawRay(this.transform.position, gravity * 3.0f, Color.cyan);
        
        velocity += gravity;
        // Velocity is capped after gravity, so one step never exceeds maxSpeed.
        velocity = Vector2.ClampMagnitude(velocity, this.maxSpeed);
    }


    /// Returns the current gravity vector applied for this object (may be (0, 0))
    public Vector2 GetGravityVector()
    {
        return GetGravityVector(LevelManager.Instance().gravityVector, this.gravityOverride);
    }


    public Vector2 GetGravityVector(Vector2 levelGravity)
    {
        return GetGravityVector(levelGravity, this.gravityOverride);
    }


    /// Returns the gravity vector that should apply for this object, respecting whether or not the object is
    /// ignoring the level gravity.
    public Vector2 GetGravityVector(Vector2 levelGravity, GravityController gravityController)
    {
        // The mode enum is used as a multiplier, so its values give the scale applied on each
        // axis.
        levelGravity.x *= (int)this.gravityHorizontal;
        levelGravity.y *= (int)this.gravityVertical;

        if (gravityController)
        {
            levelGravity = gravityController.ModifyGravity(levelGravity);
        }

        // With no gravity and rememberGravity set, the last nonzero direction is used, so objects
        // keep moving instead of floating.
        if (Mathf.Approximately(levelGravity.magnitude, 0.0f) && this.rememberGravity)
        {
            levelGravity = this.lastGravity;
        }

        return levelGravity;
    }


    public int GetGravityAngle()
    {
        return GetGravityAngle(LevelManager.Instance().gravityVector, this.gravityOverride);
    }


    public int GetGravityAngle(Vector2 levelGravity)
    {
        return GetGravityAngle(levelGravity, this.gravityOverride);
    }


    public int GetGravityAngle(Vector2 levelGravity, GravityController gravityController)
    {
        Vector2 gravityVector = GetGravityVector(levelGravity, gravityController);

        // Thresholds of 0.5 check y before x, so a diagonal like (0.7, -0.7) resolves to 0
        // degrees; a weak vector falls back to 0.
        if (gravityVector.y < -0.5f)
        {
            return 0;
        }
        else if (gravityVector.x > 0.5f)
        {
            return 90;
        }
        else if (gravityVector.y > 0.5f)
        {
            return 180;
        }
        else if (gravityVector.x < -0.5f)
        {
            return 270;
        }
        else
        {
            return 0;
        }
    }


    public virtual void SetGravityController(GravityController controller)
    {
        gravityOverride = controller; // force set
    }


    public virtual void RemoveGravityController(GravityController controller)
    {
        if (gravityOverride == controller)
        {
            gravityOverride = null;
        }
    }


    public bool HasGravityController(GravityController controller)
    {
        return gravityOverride == controller;
    }


    public void OnLevelFreeze()
    {
        // Saves the current flag so unfreezing puts back a body that was already disabled.
        storeSimulated = myRigidbody.simulated;
        myRigidbody.simulated = false;
    }


    public void OnLevelUnfreeze()
    {
        myRigidbody.simulated = storeSimulated;  
    }


    /// <summary>
    /// Order must match RestoreObjectState; subclasses append their own fields after this.
    /// </summary>
    public virtual void SaveObjectState(BinaryWriter writer)
    {
        writer.WriteTransform(transform);
        writer.Write(myRigidbody.velocity);
        writer.Write(myRigidbody.isKinematic);
        writer.Write(myRigidbody.simulated);

        writer.Write(this.storeSimulated);
        writer.Write(this.lastGravity);
        writer.Write(this.activePhysics);
        writer.WriteReference(gravityOverride);
    }


    public virtual void RestoreObjectState(BinaryReader reader)
    {
        reader.ReadTransform(transform);
        myRigidbody.velocity = reader.ReadVector2();
        myRigidbody.isKinematic = reader.ReadBoolean();
        myRigidbody.simulated = reader.ReadBoolean();

        this.storeSimulated = reader.ReadBoolean();
        this.lastGravity = reader.ReadVector2();
        this.activePhysics = reader.ReadBoolean();
        this.gravityOverride = reader.ReadReference<GravityController>();
    }
}
