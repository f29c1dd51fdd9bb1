/*
 * A chapter button in the selector that shows progress on a child Slider and a glow image. It
 * loads its level only when marked playable, and otherwise shows a locked notice with the count of
 * levels still left.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChapterSelectorButton : SelectorButton
{
    /// <summary>
    /// Starts false and is set only through isPlayable or by progress reaching 1.
    /// </summary>
    private bool _playable = false;

    Slider slider;

    public Image glowImage;

    public float progress
    {
        get
        {
            return slider.normalizedValue;
        }
        set
        {
            slider.normalizedValue = value;
            // Only an exact value of 1 unlocks the chapter. Lower values never clear a flag that
            // was already set.
            if (value == 1f)
            {
                isPlayable = true;
            }
        }
    }

    public bool isPlayable
    {
        get
        {
            return _playable;
        }
        set
        {
            _playable = value;
        }
    }

    public void SetGlow(bool active)
    {
        glowImage.gameObject.SetActive(active);
    }

    protected override void Awake()
    {
        // GetComponentsInChildren includes this object's own Image, so index 2 is the third Image
        // in hierarchy order, and the glow depends on that child order.
        Image[] images = GetComponentsInChildren<Image>();

        image = GetComponent<Image>();
        defaultSprite = image.sprite;

        glowImage = images[2];
        SetGlow(false);

        slider = transform.GetComponentInChildren<Slider>();
        // Resetting progress to 0 here does not touch isPlayable, because the setter only ever
        // sets it to true.
        progress = 0f;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    public override void LoadLevel(System.Action callbackSuccess = null, System.Action callbackFail = null)
    {
        // When level.name is null, no callback runs and nothing is shown.
        if (level.name != null)
        {
            if (isPlayable)
            {
                if (callbackSuccess != null)
                {
                    // Callbacks run before the menu closes and the load starts, so a caller's
                    // sound plays while the menu is still up.
                    callbackSuccess();
                }
                MenuActivator.CloseMenu(false);
                SceneLoader.Loader.Load(level.id, Lighting2D.ReInitialize);
            }
            else
            {
                if (callbackFail != null)
                {
                    callbackFail();
                }
                // The notice gets the number of levels left for this level's guid, as counted by
                // the progress collection.
                UILockedNotification.Show(ProgressManager.pCollection.GetLevelsLeftCount(level.guid));
            }
        }
    }
}
