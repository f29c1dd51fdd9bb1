/*
 * Base for trigger zones that blend a value as the tracked object crosses the box. Start works out
 * the box's world left and right edges. The first entry calls the subclass Setup once and notes
 * which side the object came from. Each later stay maps the object's x across the box to a factor
 * from 0 to 1, shapes it by mode and passes it to DoAction.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public abstract class FadeBase : MonoBehaviour {

	public enum Mode{
		ZeroOneZero,
		OneZeroOne,
		ZeroOne,
		OneZero
	}

	public Mode mode = Mode.ZeroOne;
	public Transform trackObject;

	private BoxCollider2D boxCollider2D;
	private bool leftRight = true;
	private Vector2 leftRightX = Vector2.zero;
	private bool isSetup;

	protected abstract void Setup ();
	protected abstract void DoAction (float lerpFactor);

	protected virtual void Start () {
		boxCollider2D = GetComponent<BoxCollider2D>();
		boxCollider2D.isTrigger = true;

		if(trackObject == null){
			trackObject = FindObjectOfType<StoryPlayer>().transform;
		}

		leftRightX.x = transform.position.x + boxCollider2D.offset.x - (boxCollider2D.size.x * 0.5f);
		leftRightX.y = transform.position.x + boxCollider2D.offset.x + (boxCollider2D.size.x * 0.5f);
	}

	private void OnTriggerEnter2D(Collider2D other){
		// isSetup is never reset, so Setup runs once and the entry side stays fixed.
		if(isSetup){
			return;
		}

		if(other.transform == trackObject){
			Setup();

			if(other.transform.position.x > transform.position.x){
				// Entering from the right reverses the factor, so the blend runs from the entry
				// side toward the far side.
				leftRight = false;
			}
			isSetup = true;
		}
	}

	private void OnTriggerStay2D(Collider2D other){
		if(!isSetup){
			return;
		}

		if(other.transform == trackObject){

			// Example: box width 4 with left edge at 10 and object at x 11 gives 0.25; ZeroOneZero
			// turns that into sin(0.25π) ≈ 0.71.
			float lerpFactor = Mathf.Clamp01( (trackObject.position.x - leftRightX.x) / boxCollider2D.size.x );

			if(mode == Mode.ZeroOneZero){
				lerpFactor = Mathf.Sin(lerpFactor * Mathf.PI);
				lerpFactor = Mathf.Max(lerpFactor, 0f);
			}
			if(mode == Mode.OneZeroOne){
				lerpFactor = Mathf.Sin(lerpFactor * Mathf.PI);
				lerpFactor = 1f - Mathf.Max(lerpFactor, 0f);
			}
			if(mode == Mode.OneZero){
				lerpFactor = 1f - lerpFactor;
			}

			if(leftRight){
				DoAction(lerpFactor);
			}else{
				DoAction(1f - lerpFactor);
			}
		}
	}
}
