/*
 * Pages this RectTransform horizontally to follow the EventSystem's selected SelectorButton. Each
 * page is one rect width, and the buttons are found under the grandparent. _counter holds the
 * fractional page the slide starts from, and counter holds the target page. Motion follows the
 * curve for the time of its last key.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PreviewSlider : MonoBehaviour
{

    private RectTransform rTrans;

    public AnimationCurve curve;

    public int counter;
    private float _counter;

    private float timer;
    private bool animating;

    private float startTime;

    public EventSystem eventSystem;

    private SelectorButton[] buttons;

    // Use this for initialization
    void Start()
    {
        rTrans = GetComponent<RectTransform>();
        // Button order under the grandparent defines the page index of each button.
        buttons = transform.parent.parent.GetComponentsInChildren<SelectorButton>();
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        GameObject go = eventSystem.currentSelectedGameObject;

        if (go != null)
        {
            Debug.Log(go.name);
        }

        if (go != null)
        {
            if (go.GetComponent<SelectorButton>())
            {
                SelectorButton sBtn = go.GetComponent<SelectorButton>();
                for (int i = 0; i < buttons.Length; i++)
                {
                    if (sBtn == buttons[i])
                    {
                        if (i != counter)
                        {
                            // When the target changes mid-slide, the slide restarts from the
                            // current fractional page. For example, x = -150 with width 100 gives
                            // 1.5.
                            _counter = animating ? -rTrans.anchoredPosition.x / rTrans.rect.width : counter;
                            counter = i;
                            animating = true;
                            startTime = Time.time;
                            timer = 0f;
                        }
                        break;
                    }
                }
            }
        }

        // Also starts a slide when counter was set directly through the public field.
        if (_counter != counter)
        {
            if (!animating)
            {
                animating = true;
                startTime = Time.time;
                timer = 0f;
            }
        }

        if (animating)
        {
            float pagesToMove = 0;
            if (counter > _counter)
            {
                // Negative when moving right. For example, 1 to 3 gives -2 widths.
                pagesToMove = -(counter - _counter);
            }
            else if (counter < _counter)
            {
                pagesToMove = _counter - counter;
            }

            // The slide lasts as long as the time of the curve's last key.
            if ((Time.time - startTime) < curve.keys[curve.keys.Length - 1].time)
            {
                Vector2 aPos = rTrans.anchoredPosition;
                // Position is the start page plus the curve value times the page delta. With width
                // 100 and a move from 1 to 3, x starts at -100, and a curve value of 1 reaches
                // -100 + 1 * (-200) = -300.
                aPos.x = (-_counter * rTrans.rect.width) + (curve.Evaluate(timer) * (pagesToMove * rTrans.rect.width));
                rTrans.anchoredPosition = aPos;
                timer += Time.deltaTime;
            }
            else
            {
                animating = false;
                // The slide ends by adopting the target as the new start page, and no further
                // position is written.
                _counter = counter;
            }
        }
    }
}
