/*
 * Caps a PhysicsSimulatedObject's speed at elevatorSpeed while the main player rests on it and the
 * two have roughly opposite gravity, so the block carries the player at a limited pace. The enter
 * and stay collision callbacks re-run the checks on every contact, and any check that fails
 * restores the speed limit read at Start. On the first qualifying contact of a ride, the player's
 * velocity along the gravity axis is zeroed once.
 */
using System.Collections.Generic;
using UnityEngine;

public class BigBlockElevator : MonoBehaviour
{
    [Tooltip("Maximum speed of the BigSpikeBlock when the player rides on it [in units per second]")]
    public float elevatorSpeed = 2.6f;
    float regularSpeedLimit;
    bool playerVelocityReset;
    PhysicsSimulatedObject myPhysBody;
    List<BoxCollider2D> myColliders;
    Player player;
    Collider2D playerCollider;

    void Start()
    {
        player = FindObjectOfType<MainPlayer>();
        playerCollider = player.GetComponent<Collider2D>();
        myPhysBody = this.RequireComponent<PhysicsSimulatedObject>();
        myColliders = new List<BoxCollider2D>();
        // Only solid box colliders count as surfaces to stand on; triggers are left out.
        foreach (var col in myPhysBody.GetComponents<BoxCollider2D>())
            if (!col.isTrigger)
                myColliders.Add(col);

        regularSpeedLimit = myPhysBody.maxSpeed;
        playerVelocityReset = false;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        OnCollisionStay2D(collision);
    }

    void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.gameObject != player.gameObject)
            return;

        Vector2 g1 = myPhysBody.GetGravityVector();
        Vector2 g2 = player.GetGravityVector();
        // A dot product of -0.5 or lower means the gravities point mostly against each other (for
        // unit vectors, more than 120 degrees apart); otherwise the block keeps its regular limit.
        if (Vector2.Dot(g1, g2) >= -0.5f)
        {
            myPhysBody.maxSpeed = regularSpeedLimit;
            playerVelocityReset = false;
            return;
        }

        bool touchesPlayer = false;
        foreach (var col in myColliders)
        {
            // The player must touch one of the block's colliders in the player's own gravity
            // direction, that is, be resting on it.
            if (Utilities.DoObjectsTouchInDirection(playerCollider, col, g2))
            {
                touchesPlayer = true;
                break;
            }
        }

        if (!touchesPlayer)
        {
            myPhysBody.maxSpeed = regularSpeedLimit;
            playerVelocityReset = false;
            return;
        }

        myPhysBody.maxSpeed = elevatorSpeed;

        // playerVelocityReset makes this happen once per ride; every path that ends the ride
        // clears it.
        if (!playerVelocityReset)
        {
            Vector2 vel = player.Rigidbody().velocity;
            // Gravity with any x component is treated as horizontal, so x is cleared; otherwise y
            // is cleared.
            if (Mathf.Abs(g2.x) > 0f)
                vel.x = 0f;
            else
                vel.y = 0f;
            player.Rigidbody().velocity = vel;

            playerVelocityReset = true;
        }
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject == player.gameObject)
        {
            myPhysBody.maxSpeed = regularSpeedLimit;
            playerVelocityReset = false;
        }
    }
}
