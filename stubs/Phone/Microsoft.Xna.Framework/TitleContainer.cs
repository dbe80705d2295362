// Stand-in for Microsoft.Xna.Framework.TitleContainer and FrameworkDispatcher: content files are read from the app's output folder.
using System;
using System.IO;

namespace Microsoft.Xna.Framework
{
	public static class TitleContainer
	{
		public static Stream OpenStream(string name) => File.OpenRead(Path.Combine(AppContext.BaseDirectory, name.Replace('\\', '/')));
	}

	public static class FrameworkDispatcher
	{
		public static void Update()
		{
		}
	}
}
