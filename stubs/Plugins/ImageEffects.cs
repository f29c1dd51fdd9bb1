// Stand-in for Unity Standard Assets' image effects: src only imports the namespace.
namespace UnityStandardAssets.ImageEffects
{
	internal static class Placeholder { }
}
