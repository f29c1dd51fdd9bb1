/*
 * Plays one voice-over clip the first time a StoryPlayer or Player collider stays inside this
 * object's 2D trigger. The clip name is the active scene's name, an underscore and localClipID.
 * Awake turns the attached Collider2D into a trigger and preloads the clip, which also records its
 * language. In debug builds, OnGUI labels the trigger's screen position with that name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class VoiceOverTrigger : MonoBehaviour
{
    public string localClipID = "0";

    private string voiceClipName;
    private AudioClip voiceClip;
    private bool hasPlayed = false;

    private void Awake()
    {
        Collider2D targetCol = GetComponent<Collider2D>();
        targetCol.isTrigger = true;

        PreloadVoiceOver();
    }

    public void PreloadVoiceOver() //Should be called once we are inside a scene!
    {
        voiceClipName = SceneManager.GetActiveScene().name + "_" + localClipID;
        voiceClip = VoiceOverCore.LoadVoiceFile(voiceClipName, false);
    }

    private void OnTriggerStay2D(Collider2D other)
	{
        if (!hasPlayed)
        {
            if (other.GetComponent<StoryPlayer>() || other.GetComponent<Player>()){
                VoiceOverCore.Play(voiceClipName, voiceClip);
                // hasPlayed is never cleared, so each trigger instance plays its clip once.
                hasPlayed = true;
            }
        }
	}

    private void OnGUI(){

        if (Debug.isDebugBuild){
            Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position);

            GUI.backgroundColor = new Color(1, 1, 1, 0.75f);
            GUI.contentColor = Color.green;
            GUI.TextArea(new Rect(screenPos.x - 128, Screen.height - screenPos.y, 256, 48), "VOICE\n" + SceneManager.GetActiveScene().name + "_" + localClipID);
        }
    }
}
