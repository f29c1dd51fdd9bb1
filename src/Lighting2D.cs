/// <summary>
/// The 2D lighting of the loaded scene. Nothing is drawn here, so re-initialising only brings the
/// light level back to full.
/// </summary>
public static class Lighting2D
{
	public static void ReInitialize()
	{
		LightFade.level = 1f;
	}
}
