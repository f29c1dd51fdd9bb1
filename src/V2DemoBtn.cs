using UnityEngine;

/// <summary>
/// ChapterController finds these by type, so they only mark which children act as indicators.
/// </summary>
public class V2DemoBtn : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
}
