/*
 * Builds the level select menu from the level collection prefab. Each chapter gets a title panel
 * followed by a grid of level buttons, and each button loads its level id when clicked. Selecting
 * a button by keyboard or gamepad scrolls it into view. After building, every button gets explicit
 * navigation over a six-wide grid that also links neighbouring chapters. Update keeps each grid's
 * cell width at one sixth of the parent width whenever the parent is resized.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LevelSelection : MonoBehaviour
{

    private LevelCollectionContainer lCollection;

    public ScrollRect scrollRect;

    public Transform parent;

    public GameObject chapterPanel;
    public GameObject levelButton;
    public GameObject levelGrid;

    private Button firstButton;

    private RectTransform parentRect;
    /// <summary>
    /// Starts at zero, so the first Update always applies cell widths.
    /// </summary>
    private Vector2 sizeDelta = new Vector2();

    // Use this for initialization
    void Start()
    {
        if (parent == null)
        {
            parent = transform;
        }
        lCollection = LevelCollectionContainer.LoadByPrefab();
        parentRect = parent.GetComponent<RectTransform>();

        foreach (LevelCollectionChapter chapter in lCollection.chapters)
        {
            // Panel and grid are added in alternating order, which the scroll code relies on when
            // it takes the first and last children as the scroll bounds.
            GameObject chapterGo = InstantiateUI(chapterPanel, parent);
            GameObject gridGo = InstantiateUI(levelGrid, parent);
            GridLayoutGroup glg = gridGo.GetComponent<GridLayoutGroup>();
            // One sixth of the parent width, matching the stride of 6 used for up and down
            // navigation below.
            glg.cellSize = new Vector2(parentRect.rect.width / 6, glg.cellSize.y);

            chapterGo.GetComponentInChildren<Text>().text = chapter.displayName;

            foreach (LevelCollectionLevel level in chapter.levels)
            {
                GameObject levelGo = InstantiateUI(levelButton, gridGo.transform);
                Button btn = levelGo.GetComponent<Button>();
                if (firstButton == null)
                {
                    firstButton = btn;
                }
                Text txt = levelGo.GetComponentInChildren<Text>();

                txt.text = level.name;
                // Copied into a local so that each delegate keeps its own level's id.
                int id = level.id;
                btn.onClick.AddListener(delegate
                {
                    SceneLoader.Loader.Load(id, Lighting2D.ReInitialize);
                });



                EventTrigger trigger = levelGo.GetComponent<EventTrigger>();
                EventTrigger.Entry entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.Select;
                entry.callback = new EventTrigger.TriggerEvent();
                RectTransform bTrans = btn.GetComponent<RectTransform>();
                entry.callback.AddListener(delegate (BaseEventData eventData)
                {
                    // Selections caused by a mouse click or a touch are skipped, so only
                    // navigation selection moves the scroll view.
                    if (!Input.GetMouseButtonDown(0) && Input.touchCount == 0)
                    {
                        RectTransform top = parent.transform.GetChild(0).GetComponent<RectTransform>();
                        RectTransform bottom = parent.transform.GetChild(parent.transform.childCount - 1).GetComponent<RectTransform>();
                        // Maps the button's y between the first and last child onto 0 to 1, then
                        // inverts it because verticalNormalizedPosition 1 is the top. With top
                        // 500, bottom -500 and button 0, the result is 0.5. A button at 500 gives
                        // 1.
                        float result = 1f - Remap(bTrans.position.y, top.position.y, bottom.position.y, 0f, 1f);
                        // NaN arises as 0/0 when the top, bottom and button share one y, and such
                        // a value is not applied.
                        if (!float.IsNaN(result))
                        {
                            scrollRect.verticalNormalizedPosition = result;
                        }
                    }
                });
                trigger.triggers.Add(entry);
            }
        }

        // Grids are collected in hierarchy order, so index i - 1 and i + 1 are the previous and
        // next chapters.
        GridLayoutGroup[] glgs = parent.GetComponentsInChildren<GridLayoutGroup>();
        for (int i = 0; i < glgs.Length; i++)
        {
            GridLayoutGroup glg = glgs[i];
            Button[] bs = glg.GetComponentsInChildren<Button>();

            for (int b = 0; b < bs.Length; b++)
            {
                Button btn = bs[b];

                Navigation n = new Navigation();
                n.mode = Navigation.Mode.Explicit;
                
                // Left and right form one chain. The first button in a grid links left to the
                // previous grid's last button, and the last button links right to the next grid's
                // first button.
                if (b >= 1)
                {
                    n.selectOnLeft = bs[b - 1];
                }
                else
                {
                    if (i - 1 >= 0)
                    {
                        Button[] tBtns = glgs[i - 1].GetComponentsInChildren<Button>();
                        if (tBtns != null && tBtns.Length > 0)
                        {
                            n.selectOnLeft = tBtns[tBtns.Length - 1];
                        }
                    } 
                }
                if (b <= bs.Length - 2)
                {
                    n.selectOnRight = bs[b + 1];
                }
                else
                {
                    if (i + 1 < glgs.Length)
                    {
                        Button[] tBtns = glgs[i + 1].GetComponentsInChildren<Button>();
                        if (tBtns != null && tBtns.Length > 0)
                        {
                            n.selectOnRight = tBtns[0];
                        }
                    }
                }
                // Buttons in the first row of a grid go up to the previous grid's last button
                // rather than to a matching column.
                if (b >= 6)
                {
                    n.selectOnUp = bs[b - 6];
                }
                else
                {
                    if (i - 1 >= 0)
                    {
                        Button[] tBtns = glgs[i - 1].GetComponentsInChildren<Button>();
                        if (tBtns != null && tBtns.Length > 0)
                        {
                            n.selectOnUp = tBtns[tBtns.Length - 1];
                        }
                    }
                }
                // Down goes to b + 6 when that button exists. For example, with 10 buttons, b = 3
                // goes down to 9.
                if (b <= bs.Length - 7)
                {
                    n.selectOnDown = bs[b + 6];   
                }
                else
                {
                    // Integer division gives row numbers. With 10 buttons, b = 4 is in row 0 and
                    // the last button is in row 1, so down goes to the last button. A button
                    // already in the last row goes down to the next grid's first button.
                    if (Mathf.Ceil(b/6) != Mathf.Ceil((bs.Length - 1) / 6))
                    {
                        n.selectOnDown = bs[bs.Length - 1];
                    }
                    else
                    {
                        if (i + 1 < glgs.Length)
                        {
                            Button[] tBtns = glgs[i + 1].GetComponentsInChildren<Button>();
                            if (tBtns != null && tBtns.Length > 0)
                            {
                                n.selectOnDown = tBtns[0];
                            }
                        }
                    }
                }

                btn.navigation = n;
            }
        }

        // Gives initial focus to the first level of the first chapter that has levels.
        firstButton.Select();

    }

    public static float Remap(float value, float from1, float to1, float from2, float to2)
    {
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
    }

    public GameObject InstantiateUI(Object obj, Transform parent)
    {
        GameObject go = Instantiate(obj as GameObject);
        // Passing false keeps the prefab's local layout values instead of preserving its world
        // position.
        go.transform.SetParent(parent, false);
        return go;
    }

    void Update()
    {
        // Layout is only touched when the parent's rect size changes, not on every frame.
        if (parentRect.rect.width != sizeDelta.x || parentRect.rect.height != sizeDelta.y)
        {
            sizeDelta = new Vector2(parentRect.rect.width, parentRect.rect.height);
            GridLayoutGroup[] glgs = parent.GetComponentsInChildren<GridLayoutGroup>();
            foreach (GridLayoutGroup glg in glgs)
            {
                glg.cellSize = new Vector2(sizeDelta.x / 6, glg.cellSize.y);
            }
        }
    }
}
