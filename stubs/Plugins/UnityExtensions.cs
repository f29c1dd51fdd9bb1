// Stand-in for Trollpants' Unity extensions: src only imports the namespace.
namespace Trollpants.UnityExtensions
{
	internal static class Placeholder { }
}
