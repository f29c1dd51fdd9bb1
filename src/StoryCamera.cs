using UnityEngine;

/// <summary>
/// Follows the story player, shifted by cameraOffset and held distance units back along z.
/// </summary>
public class StoryCamera : MonoBehaviour
{
	public Vector2 cameraOffset;
	public float distance = 10f;

	private StoryPlayer player;


	void Start()
	{
		player = FindObjectOfType<StoryPlayer>();
	}

	void LateUpdate()
	{
		if (player != null)
		{
			Vector3 target = player.transform.position;
			transform.position = new Vector3(target.x + cameraOffset.x, target.y + cameraOffset.y, target.z - distance);
		}
	}
}
