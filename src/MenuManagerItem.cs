/*
 * Holds a menu entry's Animator, using its own if allowed and none is set.
 */
using UnityEngine;

public class MenuManagerItem : MonoBehaviour
{
    public Animator animator;
    public bool useOwnAnimator = false;

    void Awake()
    {
        if (animator == null && useOwnAnimator)
            animator = transform.GetComponent<Animator>();
    }
}
