/// <summary>
/// The scene a level is built in, by name.
/// </summary>
public class LevelSceneRef
{
	public string name;
}
