/*
 * Base for player-driven effects. Start caches the child Animator and the Player component, and
 * each Update refreshes protected fields that subclasses read: facing, dead flag, grounded,
 * look-up, run speed and fall weight. SetParticleSystem switches a system's emission on or off.
 */
using UnityEngine;

namespace InBetween.Effects
{
        public class PlayerEffect : MonoBehaviour {

				protected Vector2 direction = Vector2.zero;

                protected bool isDead;
                protected bool isGrounded;
                protected bool isLookingUp;
                protected float runSpeed;
				protected float falling;

				Animator animator;
				Player player;

				protected virtual void Start ()
		        {
		                animator = GetComponentInChildren<Animator>();
		                player = GetComponent<Player>();
				}

				void UpdateValues()
		        {
				direction = player.GetFacing();
						isDead = player.IsDead();
						isGrounded = animator.GetBool("Grounded");
						isLookingUp = animator.GetBool("LookUp");
						 
						runSpeed = animator.GetFloat("RunSpeed");
			
						// falling is the weight of animator layer 2, so it depends on the layer
						// order in the controller.
						falling = animator.GetLayerWeight(2);
		        }
		
		
		        protected virtual void Update()
		        {		       		
			                UpdateValues();
		        }
		
		        protected virtual void SetParticleSystem(ParticleSystem ps, bool activate = true)
		        {
							        // EmissionModule is a struct wrapper, and setting enabled on
							        // this copy still changes the system.
							        ParticleSystem.EmissionModule emission = ps.emission;
							
							        if (activate)
							                emission.enabled = true;
							        else
							                emission.enabled = false;
				}
		}
}
