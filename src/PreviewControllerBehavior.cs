/*
 * When an animator state carrying this behaviour exits, it calls OnAnimationEnd on the
 * PreviewController of the same object, ending that controller's slide.
 */
using UnityEngine;

public class PreviewControllerBehavior : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        PreviewController pc = animator.gameObject.GetComponent<PreviewController>();
        pc.OnAnimationEnd();
    }
}
