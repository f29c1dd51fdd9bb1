/*
 * Swaps the story player's puppet, run speed and walk flag depending on which side of the zone's
 * centre the player stands. The first entry records the player's current look, speed and walk
 * state. While the player is inside, the new values apply on one side and the recorded ones on the
 * other. The side that gets the new values flips when the player started to the right of the zone.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class ChangePlayerGFX : MonoBehaviour {

	public bool walk;
	public float newSpeed = 5f;
	public StoryPlayerGFX.GFXID changeTo = StoryPlayerGFX.GFXID.Anger;
	
	private StoryPlayerGFX.GFXID oldGFX;
	private float oldSpeed;
	private bool oldWalk;
	private bool inverseChange;

	private StoryPlayer player;
	private StoryPlayerGFX playerGFX;

	private void Start(){
		GetComponent<Collider2D>().isTrigger = true;

		player = FindObjectOfType<StoryPlayer>();

		if(player != null){
			playerGFX = player.GetComponent<StoryPlayerGFX>();
		}

		if(player != null && player.transform.position.x > transform.position.x){
			// A player who starts on the right gets the new values left of the centre instead.
			inverseChange = true;
		}
	}

	private void OnTriggerEnter2D (Collider2D other) {
		if(other.GetComponent<StoryPlayerGFX>()){
			// oldGFX starts at None, the enum default, so only the first entry takes the snapshot
			// and later entries keep it.
			if(oldGFX == StoryPlayerGFX.GFXID.None){
				oldGFX = other.GetComponent<StoryPlayerGFX>().currentID;
				oldSpeed = other.GetComponent<StoryPlayer>().runSpeed;
				oldWalk = other.gameObject.GetComponentInChildren<Animator>().GetBool("Walk");
			}
		}
	}

	private void OnTriggerStay2D(Collider2D other){
		if(other.GetComponent<StoryPlayerGFX>()){
			if(player.transform.position.x > transform.position.x){
				if(inverseChange){
					ChangePlayer(oldGFX, oldSpeed, oldWalk);
				}else{
					ChangePlayer(changeTo, newSpeed, walk);
				}
			}else{
				if(inverseChange){
					ChangePlayer(changeTo, newSpeed, walk);
				}else{
					ChangePlayer(oldGFX, oldSpeed, oldWalk);
				}
			}
		}
	}

	private void ChangePlayer(StoryPlayerGFX.GFXID newGFX, float speed, bool walk) {
		if(playerGFX.currentID != newGFX){
			playerGFX.ChangeGFX(newGFX);
		}

		player.ChangeRunAnimSpeed(speed);

		// Walk is set on, or cleared again when the player did not walk before the zone.
		if(walk || !oldWalk){
			player.GetComponentInChildren<Animator>().SetBool("Walk", walk);
		}
	}
}
