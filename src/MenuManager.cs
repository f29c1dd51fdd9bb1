/*
 * Keeps one child MenuManagerItem selected in the EventSystem and playing its highlight clip,
 * moving the choice with up/down input, or left/right when useLeftRight is set, through an
 * InputIntervalManager. index is the chosen item and _index the one last applied. Update reselects
 * when these differ, when the EventSystem's selection has drifted, after focus returns, or on the
 * first frame after enabling. Every other item is set to the deselect clip on every frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MenuManager : MonoBehaviour
{
    public MenuManagerItem[] items;
    public int index = 0;
    private int _index;
    private bool focus;
    private bool start;
    public string clipToPlayOnSelect = "Highlighted";
    public string clipToPlayOnDeselect = "Normal";
    public bool useLeftRight;
    InputIntervalManager inputManager;

    void SetIndex(float val, bool invert = false)
    {
        // Positive values move toward index 0 and negative ones toward the end, wrapping at both
        // ends; invert flips the sign for horizontal input. Example: with 4 items, index 0 and val
        // 1 gives index 3.
        if (invert) val = -val;

        if (val > 0)
        {
            if (index > 0)
                index--;
            else
                index = items.Length - 1;
        }
        else if (val < 0)
        {
            if (index < items.Length - 1)
                index++;
            else
                index = 0;
        }
    }

    void Awake()
    {
        inputManager = new InputIntervalManager();
        if(!useLeftRight)
            inputManager.OnUpDownPressed = (float val) => SetIndex(val);
        else
            inputManager.OnLeftRightPressed = (float val) => SetIndex(val, true);
    }

    public void Select(GameObject item)
    {
        MenuManagerItem _item = item.GetComponent<MenuManagerItem>();
        // An item that isn't in the list leaves index unchanged.
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i] == _item)
            {
                index = i;
                break;
            }
        }
    }

    void OnEnable()
    {
        // Items are collected again on every enable, so children added while the menu was disabled
        // are included.
        items = transform.GetComponentsInChildren<MenuManagerItem>();
        start = true;
    }

    void OnDisable()
    {
        // Reset to the first item, so the menu reopens at the top.
        index = 0;
    }

    void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus)
        {
            focus = true;
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            // Clearing the selection on pause makes Update select the item again on the next
            // frame.
            EventSystem.current.SetSelectedGameObject(null);
        }
    }

    void Update()
    {
        inputManager.Update();

        // Needs at least one item; with an empty list this indexing throws.
        MenuManagerItem item = items[index];
        Animator animator = item.animator;
        GameObject obj = item.gameObject;

        if (EventSystem.current.currentSelectedGameObject != obj || _index != index || focus || start)
        {
            start = false;
            focus = false;
            _index = index;
            EventSystem.current.SetSelectedGameObject(obj);

            if (animator != null)
            {
                // The select clip starts only if it isn't already playing, so selecting again
                // doesn't restart it.
                if (!animator.GetCurrentAnimatorStateInfo(0).IsName(clipToPlayOnSelect))
                    animator.Play(clipToPlayOnSelect);
            }
        }

        for (int i = 0; i < items.Length; i++)
        {
            if (i != index)
            {
                Animator _animator = items[i].animator;
                if (_animator != null)
                    items[i].animator.Play(clipToPlayOnDeselect);
            }

        }
    }
}
