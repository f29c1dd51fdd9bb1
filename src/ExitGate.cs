using UnityEngine;

/// <summary>
/// The way out of a story level.
/// </summary>
public class ExitGate : MonoBehaviour
{
	public void Exit()
	{
		StoryManager.instance.OnLevelCompleted();
	}
}
