/*
 * Pulses a circular trigger's radius between minRadius and maxRadius along a sine wave driven by
 * currentTime, and scales and spins a child visual to match. An optional Animation is played or
 * paused each frame from animationBehavior and the flag set by Trigger. In LateUpdate every spot
 * feeds its position, strength and radius into one shared shatter effect. Saved state is the
 * position, the pulse time, the trigger flag and, when an Animation exists, its clip time.
 */
using UnityEngine;
using System.IO;


/// <summary>
/// Zone that pulsates its radius between a minimum and a maximum
/// </summary>
public class LocalAngerSpot : MonoBehaviour, ITriggerable, IResettable
{
    public float minRadius = 5.0f;
    public float maxRadius = 5.0f;
    public float pulsateCycleDuration = 1.0f;
    public float shatterStrength = 5.0f;
    public float currentTime = 0.0f;
    public StartSize simpleStartSize = StartSize.FromCurrentTime;
    public AnimationBehavior animationBehavior = AnimationBehavior.AlwaysPlay;
    
    private bool isTriggered = false;

    private CircleCollider2D circleCollider;
    private Transform visuals;
    private Material visualsMaterial;
    private Animation myAnim;
    /// <summary>
    /// Clip time kept across a disable; -1 means OnEnable has nothing to put back.
    /// </summary>
    private float storedAnimationTime = -1;

    // One AngerSpot effect over the level's objects serves every spot; it is made again once a restore has
    // finished it. Players are left out, so their own death shatter is not parked.
    private static Shatterizer angerEffect;

    public enum StartSize
    {
        FromCurrentTime,
        Small,
        Big,
        MediumAndGrowing,
        MediumAndShrinking
    }

    public enum AnimationBehavior
    {
        AlwaysPlay,
        PlayWhenTriggered,
        PauseWhenTriggered
    }


    private void Awake ()
    {
        this.myAnim = GetComponent<Animation>();

        this.circleCollider = GetComponent<CircleCollider2D>();
        this.circleCollider.isTrigger = true;

        this.visuals = transform.Find("Visuals_Radius");
        this.visualsMaterial = this.visuals.GetComponent<Renderer>().material;
    }


    void Start () 
    {
        // Each preset sets the phase of the sine. Phase 0 gives the middle radius while growing, a
        // quarter cycle the maximum, a half cycle the middle while shrinking, and three quarters
        // the minimum. For example, with min 2, max 6 and a 4 s cycle, Small sets the time to 3,
        // so the phase is 0.75 and the radius is 2.
        switch (this.simpleStartSize)
        {
            case StartSize.FromCurrentTime:
                // do nothing, just react to the currentTime already set
                break;
            case StartSize.Small:
                this.currentTime = 3.0f * this.pulsateCycleDuration / 4.0f;
                break;
            case StartSize.Big:
                this.currentTime = this.pulsateCycleDuration / 4.0f;
                break;
            case StartSize.MediumAndGrowing:
                this.currentTime = 0.0f;
                break;
            case StartSize.MediumAndShrinking:
                this.currentTime = this.pulsateCycleDuration / 2.0f;
                break;
        }
        UpdateSize();
    }


    void Update ()
    {
        if (this.myAnim != null)
        {
            StartStopAnimation();
        }

        this.visuals.Rotate(Vector3.forward, Time.deltaTime * 10);

        this.currentTime += Time.deltaTime;

        float radius = UpdateSize();

        // Start only resizes the visuals, so the collider keeps its authored radius until the
        // first Update.
        circleCollider.radius = radius;

        this.visualsMaterial.SetFloat("_NoiseMoveFactor", radius);
    }


    /// <summary>
    /// Runs after the effect's Update has parked the shatter point, so the nearest spot over a mesh moves it there.
    /// </summary>
    void LateUpdate ()
    {
        if (angerEffect == null)
        {
            // Built by whichever spot runs LateUpdate first and shared by all of them.
            // FindObjectsOfType returns only active objects, so roots that are inactive at this
            // moment are not added.
            angerEffect = Shatterizer.New(Shatterizer.ShatterMode.AngerSpot);
            foreach (Transform root in FindObjectsOfType<Transform>())
            {
                if (root.parent == null && !root.GetComponent<Player>())
                {
                    angerEffect.AddObject(root.gameObject);
                }
            }
            angerEffect.Run();
        }
        angerEffect.UpdateLocally(this.circleCollider, this.transform.position, this.shatterStrength, this.circleCollider.radius);
    }


    private float UpdateSize()
    {
        // pulsateCycleDuration must be nonzero. The sine is mapped to 0..1 before the lerp, so at
        // phase 0.25 the radius is maxRadius.
        float phaseTime = Mathf.Repeat(currentTime / pulsateCycleDuration, 1.0f);
        float radius = Mathf.Lerp(minRadius, maxRadius, Mathf.Sin(phaseTime * 2.0f * Mathf.PI) * 0.5f + 0.5f);

        // The scale is the diameter plus 2.1 on every axis; a radius of 5 gives 12.1.
        this.visuals.localScale = Vector3.one * radius * 2;

        this.visuals.localScale += Vector3.one * 2.1f; // the scale of the original quad

        return radius;
    }


    private void StartStopAnimation()
    {
        // Paused means clip speed 0. A paused clip resumes under AlwaysPlay, under
        // PlayWhenTriggered only while triggered, and under PauseWhenTriggered only while not
        // triggered. A running clip is paused in the opposite cases.
        if (IsAnimationPaused())
        {
            switch (this.animationBehavior)
            {
                case AnimationBehavior.AlwaysPlay:
                    PlayAnimation();
                    break;
                case AnimationBehavior.PlayWhenTriggered:
                    if (this.isTriggered)
                    {
                        PlayAnimation();
                    }
                    break;
                case AnimationBehavior.PauseWhenTriggered:
                    if (!this.isTriggered)
                    {
                        PlayAnimation();
                    }
                    break;
            }
        }
        else
        {
            switch (this.animationBehavior)
            {
                case AnimationBehavior.AlwaysPlay:
                    // do nothing
                    break;
                case AnimationBehavior.PlayWhenTriggered:
                    if (!this.isTriggered)
                    {
                        PauseAnimation();
                    }
                    break;
                case AnimationBehavior.PauseWhenTriggered:
                    if (this.isTriggered)
                    {
                        PauseAnimation();
                    }
                    break;
            }
        }
    }


    private void PlayAnimation()
    {
        myAnim[myAnim.clip.name].speed = 1;
        myAnim.Play();
    }


    private void PauseAnimation()
    {
        // Zero speed freezes the clip at its current time instead of rewinding it.
        myAnim[myAnim.clip.name].speed = 0;
    }


    private bool IsAnimationPaused()
    {
        return myAnim[myAnim.clip.name].speed == 0;
    }


    public void Trigger(bool activated)
    {
        // Only the flag is stored; the animation reacts in the next Update.
        this.isTriggered = activated;
    }


    void OnEnable()
    {
        if (this.storedAnimationTime >= 0.0f)
        {
            myAnim[myAnim.clip.name].time = this.storedAnimationTime;
        }
    }


    void OnDisable()
    {
        if (myAnim != null)
        {
            // OnEnable puts this time back so the clip resumes where it was.
            this.storedAnimationTime = myAnim[myAnim.clip.name].time;
        }
    }


    public void SaveObjectState(BinaryWriter writer)
    {
        writer.Write(this.transform.position);
        writer.Write(this.currentTime);
        writer.Write(this.isTriggered);

        // The clip time is written only when an Animation exists, and RestoreObjectState uses the
        // same test, so the stream must be read by a spot with the same components.
        if (myAnim != null)
        {
            writer.Write(myAnim[myAnim.clip.name].time);
        }
    }


    public void RestoreObjectState(BinaryReader reader)
    {
        this.transform.position = reader.ReadVector3();
        this.currentTime = reader.ReadSingle();
        this.isTriggered = reader.ReadBoolean();

        if (myAnim != null)
        {
            myAnim[myAnim.clip.name].time = reader.ReadSingle();
            // Cleared so a later OnEnable does not overwrite the restored clip time with an older
            // one.
            this.storedAnimationTime = -1;
        }

        // The visuals are resized at once; the collider radius follows on the next Update.
        UpdateSize();
    }
}
