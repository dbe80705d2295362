// Stand-in for Windows.Storage.Streams: the code only names the namespace, so it holds no type of the phone.
namespace Windows.Storage.Streams
{
	internal static class Placeholder
	{
	}
}
