/*
 * Base class that forwards 2D trigger events to overridable OnEnter, OnStay and OnExit, but only
 * for one tracked Transform. Awake falls back to the scene's StoryPlayer when none is assigned, so
 * overriding Awake must call base.Awake.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class PlayOnTrigger : MonoBehaviour
{    
    [Tooltip("The object to check the collision on.")]
    public Transform triggerObject;

    protected virtual void Awake()
    {
        if (triggerObject == null)
            triggerObject = FindObjectOfType<StoryPlayer>().transform;
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        // Compares the collider's own transform, so colliders on children of triggerObject are
        // ignored.
        if (other.transform != triggerObject) return;
        OnEnter(other);
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (other.transform != triggerObject) return;
        OnStay(other);
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.transform != triggerObject) return;
        OnExit(other);
    }

    protected virtual void OnEnter(Collider2D other)
    {
        // virtual stub
    }

    protected virtual void OnStay(Collider2D other)
    {
        // virtual stub
    }

    protected virtual void OnExit(Collider2D other)
    {
        // virtual stub
    }
}
