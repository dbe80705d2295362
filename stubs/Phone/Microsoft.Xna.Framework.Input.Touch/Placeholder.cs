// Stand-in for Microsoft.Xna.Framework.Input.Touch: the code only names the namespace, so it holds no type of XNA.
namespace Microsoft.Xna.Framework.Input.Touch
{
	internal static class Placeholder
	{
	}
}
