using UnityEngine;

// A sprite sheet animator that can also be stopped, started and set to a frame by hand.
public class AnimateTiledTextureAdvanced : AnimateTiledTexture
{
	public int startIndex;	//!< first frame of the current clip

	public override void SetAnimation(string name)
	{
		base.SetAnimation(name);
		if (current != null)
			startIndex = current.startFrame;
	}

	public string GetAnimation()
	{
		return current != null ? current.name : string.Empty;
	}

	// x: the last frame of the current clip, y: the frame shown.
	public Vector2 GetAnimationPosition()
	{
		return new Vector2(current.endFrame, frame);
	}

	public bool Playing()
	{
		return playing;
	}

	public void Play()
	{
		playing = true;
	}

	public void Stop()
	{
		playing = false;
	}

	public void GoTo(int index)
	{
		ShowFrame(Mathf.Clamp(index, startIndex, current.endFrame));
	}
}
