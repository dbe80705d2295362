// Stand-in for Windows.Phone.System.Memory.MemoryManager: answers with this process's figure.
namespace Windows.Phone.System.Memory
{
	public static class MemoryManager
	{
		public static ulong ProcessCommittedBytes => (ulong)global::System.Diagnostics.Process.GetCurrentProcess().PrivateMemorySize64;
	}
}
