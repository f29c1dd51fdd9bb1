using UnityEngine;

namespace Trollpants
{
	// The game is drawn into a smaller image that is scaled back up to the screen.
	public class ScreenUpsampler : MonoBehaviour
	{
		public const int downSampleFactor = 2;

		private static RenderTexture s_downSampledImage;

		// Made on first use, at the screen size divided by downSampleFactor.
		public static RenderTexture downSampledImage
		{
			get
			{
				if (s_downSampledImage == null)
				{
					s_downSampledImage = new RenderTexture(Screen.width / downSampleFactor, Screen.height / downSampleFactor, 24);
				}
				return s_downSampledImage;
			}
		}
	}
}
