/*
 * Creates loading room buttons and containers from prefabs and parents them without changing their
 * local layout. Buttons go under mainContainer unless another transform is given. Every LateUpdate
 * copies the parent's world x onto mainContainer, so it follows horizontally after other updates
 * have moved the parent.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UILoadingRoom : MonoBehaviour
{

    public Transform parent;
    public Transform mainContainer;

    [Header("Button Prefabs")]
    public GameObject story;
    public GameObject level;
    public GameObject lastStoryLevel;
    public GameObject lastStoryLevelDoor;

    [Header("Container Prefab")]
    public GameObject container;

    void LateUpdate()
    {
        // Only x is copied from the parent, and mainContainer keeps its own y and z.
        mainContainer.position = new Vector3(parent.transform.position.x, mainContainer.position.y, mainContainer.position.z);
    }

    public GameObject AddContainer()
    {
        return InstantiateUI(container, mainContainer);
    }

    GameObject AddButton(GameObject buttonPrefab, Transform trans = null)
    {
        // A null target means mainContainer, so callers can put buttons in a container returned by
        // AddContainer or directly in the main one.
        if(trans == null)
        {
            trans = mainContainer;
        }
        return InstantiateUI(buttonPrefab, trans);
    }

    public GameObject AddStoryButton(Transform trans = null)
    {
        return AddButton(story, trans);
    }

    public GameObject AddLevelButton(Transform trans = null)
    {
        return AddButton(level, trans);
    }

    public GameObject AddLastLevelButton(Transform trans = null)
    {
        return AddButton(lastStoryLevel, trans);
    }

    public GameObject InstantiateUI(Object obj, Transform parent)
    {
        GameObject go = Instantiate(obj as GameObject);
        // Passing false keeps the prefab's local position and scale under the new parent.
        go.transform.SetParent(parent, false);
        return go;
    }
}
