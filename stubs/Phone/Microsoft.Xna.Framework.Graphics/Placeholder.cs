// Stand-in for Microsoft.Xna.Framework.Graphics: the code only names the namespace, so it holds no type of XNA.
namespace Microsoft.Xna.Framework.Graphics
{
	internal static class Placeholder
	{
	}
}
