using UnityEngine;

/// <summary>
/// A platform that stays invisible until a player first touches it. Players do not ride it.
/// </summary>
public class HiddenPlatform : MonoBehaviour
{
	private Renderer myRenderer;


	void Awake()
	{
		myRenderer = GetComponentInChildren<Renderer>();
		if (myRenderer != null)
		{
			myRenderer.enabled = false;
		}
	}

	void OnCollisionEnter2D(Collision2D collision)
	{
		if (myRenderer != null && collision.gameObject.GetComponent<Player>())
		{
			myRenderer.enabled = true;
		}
	}
}
