/*
 * Shows a progress slider on a CanvasGroup that stays hidden for an initial delay, fades in, and
 * fades out once progress reaches 1. Start records the start time and requests a fade-in. Update
 * runs the fadeIn, fadeOut and inTransition flags on unscaled time, so fades still advance while
 * Time.timeScale is 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingBar : MonoBehaviour
{
	public Slider slider;
	public float transitionTime  = 0.5f;
	public float generalDelay	 = 0.4f;
	public bool fadeIn;
	public bool fadeOut;
	bool inTransition;
    float time;
	float delayTime;
	bool shouldStayInvisible;

    // Canvas Group
    CanvasGroup cGroup; 

	void Start () {
		cGroup = GetComponent<CanvasGroup>();
		slider.normalizedValue = 0f;
		fadeIn = true;

		delayTime = Time.unscaledTime;
	}
	
	void Update () {

		 // If fadeOut is raised before the delay ends, shouldStayInvisible latches true and the
		 // bar never appears.
		 if( Time.unscaledTime < delayTime+generalDelay || shouldStayInvisible == true ){
			// Do nothing except stay invisible
			if( fadeOut == true )
				shouldStayInvisible = true;
			cGroup.alpha = 0.0f;
		}
		else {	
		
			// fadeIn is tested first, so a fadeOut raised mid fade-in waits until the fade-in
			// finishes.
			if( fadeIn ) {
				if( !inTransition ) {
					// The first frame of a transition only stamps its start time, and alpha
					// changes from the next frame.
					inTransition = true;
					time = Time.unscaledTime;
				}
				else if( Time.unscaledTime < time+transitionTime ) {
					// Alpha is rounded to hundredths; with transitionTime 0.5, 0.2 s in, Remap
					// gives 0.4.
					float alpha = Mathf.Round( Remap(Time.unscaledTime, time, time+transitionTime, 0.0f , 1.0f)*100.0f ) / 100.0f;
	    			cGroup.alpha = alpha;
				}
				else {
					cGroup.alpha = 1.0f;
					fadeIn = false;
					inTransition = false;
				}
			}
			else if( fadeOut ) {
				if( !inTransition ) {
					inTransition = true;
					time = Time.unscaledTime;
				}
				else if( Time.unscaledTime < time+transitionTime ) {
					float alpha = Mathf.Round( Remap(Time.unscaledTime, time, time+transitionTime, 0.0f , 1.0f)*100.0f ) / 100.0f;
	    			cGroup.alpha = 1.0f - alpha;
				}
				else {
					cGroup.alpha = 0.0f;
					fadeOut = false;
					inTransition = false;
				}
			}
		}
	}

	float Remap(float value, float from1, float to1, float from2, float to2) {
	    return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
	}

	void ProgressUpdate( float inProgress ){
		slider.normalizedValue = inProgress;
		if( inProgress >= 1.0f )
			fadeOut = true;
	}
}
