/*
 * Switches an AnimateTiledTexture clip by name when the tracked object enters, stays in or leaves
 * the trigger, and also runs in the editor to list the available clips. In play mode Awake makes
 * the BoxCollider2D a trigger and falls back to an AnimateTiledTexture on the same object. In edit
 * mode it fills the read-only animations array, which Update rebuilds whenever the clip count
 * changes.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class PlaySpriteAnimationOnTrigger : PlayOnTrigger
{
    [DividerAttribute(2f, 3f, 3f)]
    [Tooltip("Reference to the AnimateTiledTexture script")]
    public AnimateTiledTexture tiledTextureScript;

    [DividerAttribute(2f, 3f, 3f)]
    [Tooltip("Name of the clip on trigger enter")]
    public string onEnter;

    [Tooltip("Name of the clip while in trigger")]
    public string onStay;

    [Tooltip("Name of the clip on trigger exit")]
    public string onExit;

    [ReadOnlyAttribute][DividerAttribute(2f,3f,3f)]
    [Tooltip("See all available animations here")]
    public string[] animations;
    /// <summary>
    /// Clip count at the last rebuild; renaming a clip without changing the count does not refresh
    /// the list.
    /// </summary>
    int animationsCount;

    BoxCollider2D boxCollider;


    protected override void Awake()
    {
        base.Awake();

        // ExecuteInEditMode makes Awake run in the editor too, so collider and reference setup is
        // limited to play mode.
        if (Application.isPlaying)
        {
            boxCollider = GetComponent<BoxCollider2D>();
            boxCollider.isTrigger = true;


            if (tiledTextureScript == null)
                tiledTextureScript = GetComponent<AnimateTiledTexture>();

            if (tiledTextureScript == null)
                Debug.LogWarning("No AnimateTiledTexture component present!");
        }
        else
            ConvertAnimations();

    }

    void ConvertAnimations()
    {
        if (tiledTextureScript != null)
        {
            List<AnimateTiledTexture.SpriteAnimation> nativeAnims = tiledTextureScript.spriteAnimations;

            string[] anims = new string[nativeAnims.Count];
            for (int i = 0; i < nativeAnims.Count; i++)
                anims[i] = nativeAnims[i].name + " | " + nativeAnims[i].mode.ToString();



            animations = anims;
            animationsCount = anims.Length;
        }
    }

    /// <summary>
    /// In edit mode, the list is rebuilt whenever the clip count no longer matches the cached count.
    /// </summary>
    void Update()
    {
        if (Application.isPlaying == false)
        {
            if (tiledTextureScript != null && animationsCount != tiledTextureScript.spriteAnimations.Count)
                ConvertAnimations();
        }
    }

    protected override void OnEnter(Collider2D other)
    {
        // An empty or null name leaves the current clip untouched.
        if (string.IsNullOrEmpty(onEnter)) return;
        tiledTextureScript.SetAnimation(onEnter);
    }

    protected override void OnStay(Collider2D other)
    {
        if (string.IsNullOrEmpty(onStay)) return;
        // Called every physics step while inside, so SetAnimation repeats with the same name each
        // time.
        tiledTextureScript.SetAnimation(onStay);
    }

    protected override void OnExit(Collider2D other)
    {
        if (string.IsNullOrEmpty(onExit)) return;
        tiledTextureScript.SetAnimation(onExit);
    }

}
