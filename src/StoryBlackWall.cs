using UnityEngine;

/// <summary>
/// The wall of black in story levels. It advances along wallDirection and, while doesRetreat is
/// set, backs off whenever the story player looks back at it.
/// </summary>
public class StoryBlackWall : MonoBehaviour
{
	public bool doesRetreat = true;
	public Vector2 wallDirection = Vector2.right;
	public float advanceSpeed = 3.5f;
	public float retreatSpeed = 1.5f;

	private StoryPlayer player;


	void Start()
	{
		player = FindObjectOfType<StoryPlayer>();
	}

	void Update()
	{
		if (player == null)
		{
			return;
		}
		bool lookingBack = Vector2.Dot(player.GetFacing(), wallDirection) < -0.5f;
		float speed = doesRetreat && lookingBack ? -retreatSpeed : advanceSpeed;
		transform.Translate(Time.deltaTime * speed * wallDirection, Space.World);
	}
}
