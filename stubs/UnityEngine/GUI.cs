// Stand-in for the Unity engine: immediate-mode GUI (nothing is drawn) and CanvasGroup (holds its values).
namespace UnityEngine
{
	public class GUI
	{
		public static Color backgroundColor { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;

		public static string TextArea(Rect position, string text) { return text; }
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
	}
}
