/// <summary>
/// One level of the collection; its id is the build index of its scene, -1 for none.
/// </summary>
[System.Serializable]
public class LevelCollectionLevel
{
	public string name;
	public string guid;
	public int id = -1;
	public LevelSceneRef scene = new LevelSceneRef();
}
