/*
 * Drives a three-slot level preview carousel over a set of SelectorButtons. Input from an
 * InputIntervalManager and from swipes is reduced to a changeValue of -1 or +1. Update consumes it
 * once per frame through SelectButton, which wraps the index and plays a slide animation. When a
 * state with PreviewControllerBehavior exits, OnAnimationEnd copies the new sprite into the centre
 * slot and allows the next move. The IsActive and IsEnabled flags decide which of the first two
 * children is shown and whether moves and loads are accepted.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PreviewController : MonoBehaviour
{

    public EventSystem eventSystem;

    public MenuAudio menuAudio;

    SelectorButton[] buttons;

    Animator animator;

    InputIntervalManager intervalManager;

    /// <summary>
    /// Slot 0 receives the incoming sprite when moving left, slot 2 when moving right, and slot 1
    /// is the centre.
    /// </summary>
    PreviewElement[] previews;

    int counter = 0;
    /// <summary>
    /// Set by MoveLeft and MoveRight and cleared only by OnAnimationEnd, so no new move starts
    /// mid-slide.
    /// </summary>
    bool animating = false;

    private bool _IsEnabled = false;
    public bool IsEnabled
    {
        get
        {
            return _IsEnabled;
        }
        set
        {
            _IsEnabled = value;
        }
    }

    private bool _IsActive = false;
    public bool IsActive
    {
        get
        {
            return _IsActive;
        }
        set
        {
            // Active and enabled shows child 0. Active but disabled shows child 1. Inactive hides
            // both.
            if (value == true)
            {
                if (IsEnabled)
                {
                    transform.GetChild(0).gameObject.SetActive(true);
                    transform.GetChild(1).gameObject.SetActive(false);
                }
                else
                {
                    transform.GetChild(0).gameObject.SetActive(false);
                    transform.GetChild(1).gameObject.SetActive(true);
                }
            }
            else
            {
                transform.GetChild(0).gameObject.SetActive(false);
                transform.GetChild(1).gameObject.SetActive(false);
            }
            _IsActive = value;
        }
    }

    /// <summary>
    /// Pending move for this frame, written by input handlers and cleared at the end of every
    /// Update, so requests made during an animation are dropped rather than queued.
    /// </summary>
    int changeValue = 0;

    public SelectorButton GetSelectedButton()
    {
        if (IsActive && IsEnabled)
        {
            return buttons[counter];
        }
        return null;
    }

    void SetButtonAnimation(int c)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            if (i != c)
            {
                buttons[i].GetComponent<Animator>().Play("Normal");
            }
            else
            {
                buttons[i].GetComponent<Animator>().Play("Highlighted");
            }
        }
    }

    public void SelectButton(int c, bool ShouldPlaySound = false)
    {
        // Wraps at both ends. With 4 buttons and counter 3, c = 4 sets counter to 0 and slides
        // right. With counter 0, c = -1 sets counter to 3 and slides left. A value of c equal to
        // counter takes the left branch.
        if (c > counter)
        {
            if (c > buttons.Length - 1)
            {
                counter = 0;
            }
            else
            {
                counter = c;
            }

            MoveRight(ShouldPlaySound);
        }
        else
        {
            if (c < 0)
            {
                counter = (buttons.Length - 1);
            }
            else
            {
                counter = c;
            }
            MoveLeft(ShouldPlaySound);
        }

        SetButtonAnimation(counter);
    }

    public void OnSwipe(SwipeGesture.Info info)
    {
        SwipeGesture.Info.Direction intention = info.intention;
        // Swipes made during a slide are ignored, and they only set a move while the controller is
        // active.
        if (intention != SwipeGesture.Info.Direction.None && !animating)
        {
            if (intention == SwipeGesture.Info.Direction.Left)
            {
                intention = SwipeGesture.Info.Direction.None;

                if (IsActive)
                {
                    changeValue = -1;
                }
            }
            else if (intention == SwipeGesture.Info.Direction.Right)
            {
                intention = SwipeGesture.Info.Direction.None;

                if (IsActive)
                {
                    changeValue = 1;
                }
            }
        }
    }

    void Awake()
    {
        animator = GetComponent<Animator>();
        previews = GetComponentsInChildren<PreviewElement>();
        intervalManager = new InputIntervalManager();
        menuAudio = GetComponent<MenuAudio>();

        if(eventSystem == null)
        {
            eventSystem = FindObjectOfType<EventSystem>();
        }

        // The action button tries to load the current level and plays the select or error sound
        // through LoadLevel's callbacks. When disabled, it only plays the error sound.
        intervalManager.OnActionPressed = () =>
        {
            if (IsEnabled)
            {
                buttons[counter].LoadLevel(delegate
                {
                    menuAudio.PlaySelectRaw();
                }, delegate {
                    menuAudio.PlayErrorRaw();
                });
            }
            else
            {
                menuAudio.PlayErrorRaw();
            }
        };

        intervalManager.OnLeftRightPressed = (float v) =>
        {
            // Only the sign matters: any positive value moves right and any negative value moves
            // left.
            if(v == 0)
            {
                return;
            }

            if (v > 0)
            {
                changeValue = 1;
            }
            else
            {
                changeValue = -1;
            }
        };
    }

    public void SetPreviewControllerButtons(SelectorButton[] btns)
    {
        buttons = btns;
        if(buttons.Length > 0)
        {
            // Fills the centre slot with the first level so the carousel shows something before
            // any move.
            previews[1].sprite = buttons[0].levelSprite;
        }
    }

    public void MoveLeft(bool shouldPlaySound)
    {
        animating = true;
        previews[0].sprite = buttons[counter].levelSprite;
        // The target index is stored on the animator so OnAnimationEnd can read it back.
        animator.SetInteger("counter", counter);
        animator.Play("A_ui_previewLeftIn"); 
        if(!shouldPlaySound)
        {
            return;
        }
        menuAudio.PlayDownRaw();
    }

    public void MoveRight(bool shouldPlaySound)
    {
        animating = true;
        previews[2].sprite = buttons[counter].levelSprite;
        animator.SetInteger("counter", counter);
        animator.Play("A_ui_previewRightIn");
        if (!shouldPlaySound)
        {
            return;
        }
        menuAudio.PlayUpRaw();
    }

    void Update()
    {
        if(IsActive)
        {
            // Input is polled only while active, but a swipe can still set changeValue on its own.
            intervalManager.Update();
        }

        if(IsAllowedToChange())
        {
            if(changeValue != 0)
            {
                SelectButton(counter + changeValue, true);
                UILockedNotification.Hide();
            }
        }
        else
        {
            // A move requested while disabled gives error feedback. A move dropped because a slide
            // is running is silent.
            if(!IsEnabled && changeValue != 0)
            {
                menuAudio.PlayErrorRaw();
            }
        }

        changeValue = 0;

        // Keeps every button in its Normal animation state while the carousel is disabled or
        // inactive.
        if (!IsEnabled || !IsActive)
        {
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].GetComponent<Animator>().Play("Normal");
            }
        }
    }

    bool IsAllowedToChange()
    {
        if (buttons == null)
        {
            return false;
        }

        if (!IsEnabled)
        {
            return false;
        }

        if (!animating)
        {
            return true;
        }

        return false;
    }

    public void OnAnimationEnd()
    {
        // The index comes from the animator parameter set in MoveLeft or MoveRight, not from the
        // field.
        int counter = animator.GetInteger("counter");
        previews[1].sprite = buttons[counter].levelSprite;
        animating = false;
    }
}
