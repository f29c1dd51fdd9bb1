/*
 * Plays AudioSources as the tracked object enters, stays in and leaves this object's 2D trigger,
 * using the filtering from PlayOnTrigger. Awake gives each assigned source an SFXVolumeControl if
 * it lacks one, stops it, and can start the exit clip at once. Enter and exit stop all three
 * sources before playing their own clip, so a new enter or exit cuts off whatever was still
 * sounding. The stay clip restarts only after it has stopped.
 */
using UnityEngine;

public class PlayAudioOnTrigger : PlayOnTrigger
{
    [Tooltip("Name of the clip on trigger enter")]
    [DividerAttribute(2f, 3f, 3f)]
    public AudioSource onEnter;

    [Tooltip("Name of the clip while in trigger")]
    public AudioSource onStay;

    [Tooltip("Name of the clip on trigger exit")]
    public AudioSource onExit;

    public bool playOnExitAtStart;

    protected override void Awake()
    {
        // Runs first so triggerObject is resolved before the sources are prepared.
        base.Awake();
        if (onEnter != null)
        {
            if (!onEnter.GetComponent<SFXVolumeControl>())
                onEnter.gameObject.AddComponent<SFXVolumeControl>();
            onEnter.Stop();
        }

        if (onStay != null)
        {
            if (!onStay.GetComponent<SFXVolumeControl>())
                onStay.gameObject.AddComponent<SFXVolumeControl>();

            onStay.Stop();
        }

        if (onExit != null)
        {
            if (!onExit.GetComponent<SFXVolumeControl>())
                onExit.gameObject.AddComponent<SFXVolumeControl>();

            onExit.Stop();

            // Only applies when onExit is assigned, since it sits inside that null check.
            if (playOnExitAtStart)
                onExit.Play();
        }
    }

    void StopAll()
    {
        if (onEnter != null)
            onEnter.Stop();

        if (onStay != null)
            onStay.Stop();

        if (onExit != null)
            onExit.Stop();
    }

    protected override void OnEnter(Collider2D other)
    {
        // Stopping first means re-entering cuts off a still-playing exit or stay clip.
        StopAll();
        if (onEnter == null) return;
        onEnter.Play();
    }

    protected override void OnStay(Collider2D other)
    {
        if (onStay == null) return;
        // Runs every physics step while inside; the clip is started only when it is not playing.
        if (!onStay.isPlaying)
            onStay.Play();
    }

    protected override void OnExit(Collider2D other)
    {
        StopAll();
        if (onExit == null) return;
        onExit.Play();
    }
}
