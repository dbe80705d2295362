// Stand-in for Microsoft.Xna.Framework.GamerServices: the code only names the namespace, so it holds no type of XNA.
namespace Microsoft.Xna.Framework.GamerServices
{
	internal static class Placeholder
	{
	}
}
