// Stand-in for Windows.Storage.ApplicationData: LocalFolder is the folder of the app's isolated store.
using System.IO.IsolatedStorage;

namespace Windows.Storage
{
	public sealed class ApplicationData
	{
		public static ApplicationData Current { get; } = new ApplicationData();

		public StorageFolder LocalFolder => new StorageFolder(IsolatedStorageFile.Root);
	}
}
