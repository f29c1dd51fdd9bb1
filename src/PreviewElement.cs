/*
 * Exposes the sprite of the first Image on this object or its children, which is found in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreviewElement : MonoBehaviour
{
    private Image image;

    public Sprite sprite
    {
        get
        {
            return image.sprite;
        }
        set
        {
            image.sprite = value;
        }
    }

    void Awake()
    {
        image = GetComponentInChildren<Image>();
    }
}
