using UnityEngine;
using UnityEngine.UI;

// A button of the level carousel that stands for one level of the collection.
public class SelectorButton : MonoBehaviour
{
	public LevelCollectionLevel level;
	public bool hasMindimage;
	// The picture the preview shows for this level.
	public Sprite levelSprite;
	public Image image;
	public Sprite defaultSprite;

	protected virtual void Awake()
	{
		image = GetComponent<Image>();
		defaultSprite = image.sprite;
	}

	// A button shown again starts from its own picture.
	protected virtual void OnEnable()
	{
		image.sprite = defaultSprite;
	}

	public virtual void LoadLevel(System.Action callbackSuccess = null, System.Action callbackFail = null)
	{
		if (callbackSuccess != null)
		{
			callbackSuccess();
		}
		MenuActivator.CloseMenu(false);
		SceneLoader.Loader.Load(level.id, Lighting2D.ReInitialize);
	}
}
