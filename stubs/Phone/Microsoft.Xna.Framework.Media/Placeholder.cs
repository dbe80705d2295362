// Stand-in for Microsoft.Xna.Framework.Media: the code only names the namespace, so it holds no type of XNA.
namespace Microsoft.Xna.Framework.Media
{
	internal static class Placeholder
	{
	}
}
