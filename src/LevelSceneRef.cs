/// <summary>
/// The scene a level is built in, by name.
/// </summary>
[System.Serializable]
public class LevelSceneRef
{
	public string name;
}
