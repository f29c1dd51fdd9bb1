/*
 * Scrubs a sprite animation by the player's horizontal position inside this object's 2D trigger.
 * On entry it saves the current animation name and whether it was playing, stops it and switches
 * to animationName. While the player stays, the player's x is mapped across the collider bounds to
 * a frame index that the animation jumps to. On exit it plays playAfterName if set, otherwise
 * restores the saved animation and resumes it only if it had been playing.
 */
using UnityEngine;

public class PlaySpriteAnimationByDistance : MonoBehaviour
{
	public AnimateTiledTextureAdvanced spriteAnimation;
	public string playAfterName = string.Empty;
	public string animationName;
	public Mode mode;
	[System.Serializable]
	public enum Mode { forward, pingPong, reverse }

	string restoreAnimName = string.Empty;

	/// <summary>
	/// Blocks a second entry from overwriting the saved animation before an exit.
	/// </summary>
	bool _triggered;
	Player player;

	float posX;
	bool shouldPlay;

	void Awake()
	{
		// Needs a Collider2D on this object, which is forced to act as a trigger.
		GetComponent<Collider2D>().isTrigger = true;
	}

	void Update()
	{
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (_triggered) return;

		if (other.gameObject.GetComponent<Player>() != null)
		{
			_triggered = true;
			restoreAnimName = spriteAnimation.GetAnimation();
			shouldPlay = spriteAnimation.Playing();

			spriteAnimation.Stop();
			spriteAnimation.SetAnimation(animationName);
			player = other.gameObject.GetComponent<Player>();
		}
	}

	void OnTriggerExit2D(Collider2D other)
	{
		if (!_triggered) return;

		if (other.gameObject.GetComponent<Player>() != null)
		{
			_triggered = false;
			if (playAfterName != string.Empty)
			{
				spriteAnimation.SetAnimation(playAfterName);
				spriteAnimation.Play();
			}
			else
			{
				spriteAnimation.SetAnimation(restoreAnimName);
				if (shouldPlay)
					spriteAnimation.Play();
			}

			player = null;
			posX = 0f;
		}
	}

	void OnTriggerStay2D(Collider2D other)
	{
		// Scrubbing stops as soon as something switches the animation away from animationName.
		if (player != null && spriteAnimation.GetAnimation() == animationName)
		{
			posX = player.transform.position.x;

			if (mode == Mode.pingPong)
			{
				// Right half maps center to max from the x of GetAnimationPosition() back to
				// startIndex, while the left half maps min to center the other way, so frames rise
				// toward the center and fall after it.
				if (posX > GetComponent<Collider2D>().bounds.center.x)
				{
					posX = SuperLerp(spriteAnimation.GetAnimationPosition().x, spriteAnimation.startIndex, GetComponent<Collider2D>().bounds.center.x, GetComponent<Collider2D>().bounds.max.x, posX);
				}
				else
				{
					posX = SuperLerp(spriteAnimation.startIndex, spriteAnimation.GetAnimationPosition().x, GetComponent<Collider2D>().bounds.min.x, GetComponent<Collider2D>().bounds.center.x, posX);
				}
			}
			else if (mode == Mode.forward)
			{
				posX = SuperLerp(spriteAnimation.startIndex, spriteAnimation.GetAnimationPosition().x, GetComponent<Collider2D>().bounds.min.x, GetComponent<Collider2D>().bounds.max.x, posX);
			}
			else if (mode == Mode.reverse)
			{
				posX = SuperLerp(spriteAnimation.GetAnimationPosition().x, spriteAnimation.startIndex, GetComponent<Collider2D>().bounds.min.x, GetComponent<Collider2D>().bounds.max.x, posX);
			}
			
			// The cast truncates toward zero, so 4.9 goes to frame 4.
			spriteAnimation.GoTo((int)posX);
		}
	}

	/// <summary>
	/// Clamped linear remap of value from [from2, to2] onto [from, to]: with from 0, to 10 and
	/// bounds 2 to 6, value 4 gives 10 * (2 / 4) = 5, and any value at or past 6 gives 10. Equal
	/// bounds never reach the division, because the first two tests already return.
	/// </summary>
	public float SuperLerp(float from, float to, float from2, float to2, float value)
	{
		if (value <= from2)
			return from;
		else if (value >= to2)
			return to;
		return (to - from) * ((value - from2) / (to2 - from2)) + from;
	}
}
