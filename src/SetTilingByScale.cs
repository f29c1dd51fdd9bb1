/*
 * Each frame sets this object's X/Y local scale to scale, and sets the named texture's tiling to
 * scale divided by textureRatio on the axes enabled by scaleX and scaleY. Other axes get a tiling
 * of 1, so the texture repeats instead of stretching.
 */
using UnityEngine;

public class SetTilingByScale : MonoBehaviour {

    public Vector2 scale = Vector2.one; 
    public Vector2 textureRatio = new Vector2(1,1);
    public MeshRenderer meshRenderer;
    public string textureName = "_MainTex";
    public bool scaleX, scaleY;
    public bool integralIncrement;

    public void UpdateScale(Vector2 newScale)
    {
        if (integralIncrement)
        {
            // Floor rounds down, so 2.7 becomes 2 and -0.5 becomes -1, for both the transform and
            // the tiling.
            newScale = new Vector2(Mathf.Floor(newScale.x), Mathf.Floor(newScale.y));
        }
        
        Vector2 newTiling = new Vector2();

        if (scaleX)
        {
            newTiling.x = newScale.x / textureRatio.x;
        }
        else
            newTiling.x = 1;

        if (scaleY)
        {
            newTiling.y = newScale.y / textureRatio.y;
        }
        else
            newTiling.y = 1;

        

        this.transform.localScale = new Vector3(newScale.x, newScale.y, this.transform.localScale.z);
        meshRenderer.material.SetTextureScale(textureName, newTiling); 
    }

	void Update ()
	{
        //procedural workflow
        UpdateScale(scale); 
	}
}
