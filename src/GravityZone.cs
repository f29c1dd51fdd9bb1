/*
 * Applies this zone's gravity controller to objects that come inside its collider bounds, and
 * takes it away when they leave or the zone is switched off. OnTriggerStay2D admits objects whose
 * reference point lies in the enter rect, which is derived from the full bounds with negative
 * padding. FixedUpdate releases objects against the full leave rect. Players go through their own
 * EnterGravityZone and LeaveGravityZone calls, while other objects get their override set and
 * removed directly. The enteredObjects set is saved with the zone's flags.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;


[RequireComponent(typeof(Collider2D))]
public class GravityZone : GravityController, ITriggerable, IResettable
{
    public float enterZonePadding = 0.2f;
    public bool stopObjects;
    public bool isActive = true;

    private bool isTriggered;

    private Rect enterZoneBounds;
    private Rect leaveZoneBounds;
    private HashSet<PhysicsSimulatedObject> enteredObjects = new HashSet<PhysicsSimulatedObject>();


    void Start ()
    {
        Collider2D collider = GetComponent<Collider2D>();

        // Bounds are captured once here, so a zone that is moved or resized later keeps its
        // starting rects.
        this.leaveZoneBounds = Rect.MinMaxRect(collider.bounds.min.x, collider.bounds.min.y, collider.bounds.max.x, collider.bounds.max.y);
        this.enterZoneBounds = leaveZoneBounds.Expand(-this.enterZonePadding);

        if (!isActive)
        {
            this.SetVisuals(false);
        }
	}


    public bool Contains(Vector3 point)
    {
        return isActive && this.leaveZoneBounds.Contains(point);
    }


    void Update()
    {
    }


    public void Trigger(bool activated)
    {
        // Only a change of signal toggles, and repeats are ignored. A zone that starts inactive is
        // switched on by Trigger(true) and off again by Trigger(false).
        if (activated != this.isTriggered)
        {
            // toggle activation
            this.isActive = !this.isActive;
            this.isTriggered = !this.isTriggered;

            SetVisuals(this.isActive);
        }
    }


    private void SetVisuals(bool onoff)
    {
        // Requires children named Base, Lines, Background and Particles, the last one carrying a
        // ParticleSystem.
        this.transform.Find("Base").gameObject.SetActive(onoff);
        this.transform.Find("Lines").gameObject.SetActive(onoff);
        this.transform.Find("Background").gameObject.SetActive(onoff);

        if (onoff)
        {
            this.transform.Find("Particles").GetComponent<ParticleSystem>().Play();
        }
        else
        {
            this.transform.Find("Particles").GetComponent<ParticleSystem>().Stop();
        }
    }


    private void FixedUpdate()
    {
        // Destroyed objects compare equal to false and are dropped before the loop dereferences
        // them.
        enteredObjects.RemoveWhere(phys => { return phys == false; });

        // remove objects that leave the leaveZone (i.e. can step outside for a bit without getting kicked out)
        foreach (PhysicsSimulatedObject phys in enteredObjects)
        {
            Player player = phys.GetComponent<Player>();
            if (player)
            {
                // Players are judged by their center and other objects by their transform
                // position, the same points used for entry.
                if (!isActive || !this.leaveZoneBounds.Contains(player.GetCenter()))
                {
                    player.LeaveGravityZone(this);
                }
            }
            else
            {
                if (!isActive || !this.leaveZoneBounds.Contains(phys.transform.position))
                {
                    phys.RemoveGravityController(this);
                }
            }
        }

        // Removal waits until after the loop, because changing a HashSet while enumerating it
        // throws. This step also drops objects whose override another zone has replaced.
        enteredObjects.RemoveWhere(phys => { return phys.HasGravityController(this) == false; });
    }


    private void OnTriggerStay2D(Collider2D other)
    {
        if (!isActive)
        {
            return;
        }

        Player player = other.GetComponent<Player>();
        if (player)
        {
            if (this.enterZoneBounds.Contains(player.GetCenter()))
            {
                // The player is recorded only if it accepted the zone.
                bool entered = player.EnterGravityZone(this);
                if (entered)
                {
                    enteredObjects.Add(player);

                    if (stopObjects)
                    {
                        other.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                    }
                }
            }
        }
        else
        {
            PhysicsSimulatedObject phys = other.GetComponent<PhysicsSimulatedObject>();
            if (phys && this.enterZoneBounds.Contains(phys.transform.position))
            {
                // Overwrites whatever override the object had, so the last zone that claims it
                // wins.
                phys.SetGravityController(this); // force set
                enteredObjects.Add(phys);
                if (stopObjects)
                {
                    phys.Rigidbody().velocity = Vector2.zero;
                }
            }
        }
    }


    public void SaveObjectState(BinaryWriter writer)
    {
        writer.Write(this.isActive);
        writer.Write(this.isTriggered);

        // Destroyed objects are dropped first, so the count matches the references written.
        enteredObjects.RemoveWhere(phys => { return phys == false; });
        writer.Write(this.enteredObjects.Count);
        foreach (PhysicsSimulatedObject phys in this.enteredObjects)
        {
            if (phys != null)
            {
                writer.WriteReference(phys.gameObject);
            }
        }
    }


    public void RestoreObjectState(BinaryReader reader)
    {
        this.isActive = reader.ReadBoolean();
        this.isTriggered = reader.ReadBoolean();
        SetVisuals(this.isActive);

        // Only membership is rebuilt here; each object's override comes back through its own
        // RestoreObjectState, which reads the gravityOverride reference.
        this.enteredObjects.Clear();

        int nrObjects = reader.ReadInt32();
        while (nrObjects-- > 0)
        {
            GameObject obj = reader.ReadReference();
            PhysicsSimulatedObject phys = obj.GetComponent<PhysicsSimulatedObject>();
            this.enteredObjects.Add(phys);
        }
    }
}
