// Stand-in for Windows.Storage.ApplicationData: LocalFolder is the folder of the app's isolated store.
using System.IO.IsolatedStorage;
using System.Reflection;

namespace Windows.Storage
{
	public sealed class ApplicationData
	{
		public static ApplicationData Current { get; } = new ApplicationData();

		public StorageFolder LocalFolder
		{
			get
			{
				// .NET keeps the store's folder in a non-public property.
				using (var store = IsolatedStorageFile.GetUserStoreForApplication())
					return new StorageFolder((string)typeof(IsolatedStorageFile).GetProperty("RootDirectory", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(store));
			}
		}
	}
}
