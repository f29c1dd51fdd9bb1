using System.Collections.Generic;
using UnityEngine;

// Plays clips of a sprite sheet laid out in columns and rows (frame 0 top left) by moving the
// texture offset of the renderer's material.
public class AnimateTiledTexture : MonoBehaviour
{
	public enum AnimationMode
	{
		Loop,
		Once
	}

	[System.Serializable]
	public class SpriteAnimation
	{
		public string name;
		public int startFrame;
		public int endFrame;
		public AnimationMode mode;
	}

	public int columns = 1;
	public int rows = 1;
	public float framesPerSecond = 12f;
	public string textureName = "_MainTex";
	public List<SpriteAnimation> spriteAnimations = new List<SpriteAnimation>();

	protected SpriteAnimation current;
	protected int frame;
	protected bool playing = true;
	bool finished;
	float frameTime;
	Material material;

	void Awake()
	{
		material = GetComponent<Renderer>().material;
		material.SetTextureScale(textureName, new Vector2(1f / columns, 1f / rows));
		if (spriteAnimations.Count > 0)
			SetAnimation(spriteAnimations[0].name);
	}

	// Asking for the clip that is already on keeps it running; an unknown name changes nothing.
	public virtual void SetAnimation(string name)
	{
		SpriteAnimation next = spriteAnimations.Find(a => a.name == name);
		if (next == null || next == current)
			return;

		current = next;
		finished = false;
		frameTime = 0f;
		ShowFrame(current.startFrame);
	}

	void Update()
	{
		if (!playing || finished || current == null)
			return;

		frameTime += Time.deltaTime * framesPerSecond;
		for (; frameTime >= 1f; frameTime -= 1f)
			NextFrame();
	}

	// After the last frame a looping clip starts over and a clip played once stops.
	void NextFrame()
	{
		if (frame < current.endFrame)
			ShowFrame(frame + 1);
		else if (current.mode == AnimationMode.Loop)
			ShowFrame(current.startFrame);
		else
			finished = true;
	}

	protected void ShowFrame(int index)
	{
		frame = index;
		int column = index % columns;
		int row = index / columns;
		material.SetTextureOffset(textureName, new Vector2((float)column / columns, 1f - (row + 1f) / rows));
	}
}
