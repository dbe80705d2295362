// Stand-in for Windows.Storage.StorageFolder, StorageFile and their interfaces and options: each wraps a path on disk.
using System.IO;
using System.Threading.Tasks;

namespace Windows.Storage
{
	public interface IStorageFolder
	{
	}

	public interface IStorageFile
	{
	}

	public enum CreationCollisionOption { OpenIfExists }

	public enum NameCollisionOption { ReplaceExisting }

	public sealed class StorageFolder : IStorageFolder
	{
		internal StorageFolder(string path, bool nested = false) { FullPath = path; this.nested = nested; }

		readonly bool nested;

		internal string FullPath { get; }

		// Below the local folder, names join with '\\' as the app's isolated-store paths do ("gpx\\a.gpx"), so both name one file.
		internal string Child(string name) => nested ? FullPath + "\\" + name : Path.Combine(FullPath, name);

		public Task<StorageFolder> CreateFolderAsync(string desiredName, CreationCollisionOption options)
		{
			return Task.FromResult(new StorageFolder(Directory.CreateDirectory(Child(desiredName)).FullName, true));
		}
	}

	internal sealed class StorageFile : IStorageFile
	{
		internal StorageFile(string path) { FullPath = path; }

		internal string FullPath { get; }
	}
}
