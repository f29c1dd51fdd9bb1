using UnityEngine;

// Scrolls the texture of the renderer's material.
public class AnimateTextureOffset : MonoBehaviour
{
	public Vector2 speed = new Vector2(0.1f, 0f);	//!< texture widths per second
	public string textureName = "_MainTex";

	Material material;
	Vector2 offset;

	void Awake()
	{
		// Renderer.material gives this renderer its own copy, so other renderers sharing the
		// material don't scroll.
		material = GetComponent<Renderer>().material;
	}

	void Update()
	{
		offset += speed * Time.deltaTime;
		// Kept in [0,1) so float precision holds over long play; an x of 1.05 becomes 0.05.
		offset = new Vector2(Mathf.Repeat(offset.x, 1f), Mathf.Repeat(offset.y, 1f));
		material.SetTextureOffset(textureName, offset);
	}
}
