/*
 * Builds a level-select list at start. It adds and loads a LevelCollectionContainer on this
 * object, then for each chapter places a header button followed by one button per level that loads
 * that level's scene. Buttons are placed by hand on 100-unit rows, five level buttons to a row,
 * and the scroll view's height is finally set to the total height used.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpawnButton : MonoBehaviour {

    public GameObject prefab;
    public GameObject scrollView;
    LevelCollectionContainer lCollection;
    GameObject parent;
    RectTransform canvasTransform;

    Vector2 pos = new Vector2();

    void Start()
    {
        pos = new Vector2();
        parent = this.gameObject;
        lCollection = parent.AddComponent<LevelCollectionContainer>();

        lCollection.Load();
        canvasTransform = GetComponent<RectTransform>();

        foreach (LevelCollectionChapter c in lCollection.chapters)
        {
            // Each chapter starts at the left with its header row, then its level rows, then a
            // 100-unit gap before the next chapter.
            pos.x = 0;

            GameObject button = Instantiate(prefab);
            button.transform.SetParent(scrollView.transform,false);
            Text headerText = button.transform.GetChild(0).GetComponent<Text>();
            headerText.text = c.displayName;

            button.transform.localPosition = new Vector3(pos.x, pos.y, 0f);

            pos.y -= 100;

            foreach (LevelCollectionLevel l in c.levels)
            {
                // Wrap once x reaches the canvas width. Each level button is one fifth of the
                // width, so a 1000-wide canvas places buttons at x 0, 200, 400, 600 and 800 before
                // wrapping.
                if (pos.x >= canvasTransform.sizeDelta.x)
                {
                    pos.x = 0;
                    pos.y -= 100;
                }

                button = Instantiate(prefab);
                button.transform.SetParent(scrollView.transform,false);
                RectTransform rect = button.GetComponent<RectTransform>();
                rect.sizeDelta = new Vector2(canvasTransform.sizeDelta.x / 5, 100f);

                
                Text text = button.transform.GetChild(0).GetComponent<Text>();
                text.text = l.scene.name;

                button.transform.localPosition = new Vector3(pos.x, pos.y, 0f);

                // The name is copied for each button, so each click loads its own scene;
                // Lighting2D.ReInitialize is passed to the loader along with it.
                string scene = l.scene.name;
                button.GetComponent<Button>().onClick.AddListener(() => SceneLoader.Loader.Load(scene, Lighting2D.ReInitialize));
                pos.x += canvasTransform.sizeDelta.x / 5;
            }
            pos.y -= 100;
        }

        (scrollView.transform as RectTransform).sizeDelta = new Vector2(0,Mathf.Abs(pos.y)); 
    }

    void Update()
    {

    }
}
