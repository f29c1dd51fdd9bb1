using UnityEngine;
using System.Collections.Generic;
using System.IO;


/// <summary>
/// The level's switch: held while at least one body (a PhysicsSimulatedObject) is inside its trigger
/// collider. Every ITriggerable on the target objects gets Trigger(true) when it becomes held and
/// Trigger(false) when the last body has left.
/// </summary>
[RequireComponent(typeof(Collider2D))]
public class Switch : MonoBehaviour, IResettable
{
    public GameObject[] targets;

    private bool held;
    // The colliders of the bodies inside.
    private HashSet<Collider2D> inside = new HashSet<Collider2D>();


    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.GetComponent<PhysicsSimulatedObject>())
        {
            inside.Add(other);
            Follow();
        }
    }


    private void OnTriggerExit2D(Collider2D other)
    {
        inside.Remove(other);
        Follow();
    }


    /// <summary>
    /// Sends to the targets only when held changes.
    /// </summary>
    private void Follow()
    {
        if (held != inside.Count > 0)
        {
            held = !held;
            foreach (GameObject target in targets)
            {
                foreach (ITriggerable triggerable in target.GetComponents<ITriggerable>())
                {
                    triggerable.Trigger(held);
                }
            }
        }
    }


    public void SaveObjectState(BinaryWriter writer)
    {
        writer.Write(held);
    }


    /// <summary>
    /// The targets restore their own state. Every body has left during the freeze before a restore,
    /// and those resting on the switch enter again at the next physics step; a switch held at the
    /// start is held again then without sending, so a target such as a toggle is not switched twice.
    /// </summary>
    public void RestoreObjectState(BinaryReader reader)
    {
        held = reader.ReadBoolean();
    }
}
