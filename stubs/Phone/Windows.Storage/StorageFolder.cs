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

	/// <summary>
	/// Only OpenIfExists here; the Windows enum also has GenerateUniqueName, ReplaceExisting and
	/// FailIfExists.
	/// </summary>
	public enum CreationCollisionOption { OpenIfExists }

	public enum NameCollisionOption { ReplaceExisting }

	public sealed class StorageFolder : IStorageFolder
	{
		internal StorageFolder(string path) { FullPath = path; }

		internal string FullPath { get; }

		internal string Child(string name) => Path.Combine(FullPath, name);

		public Task<StorageFolder> CreateFolderAsync(string desiredName, CreationCollisionOption options)
		{
			return Task.FromResult(new StorageFolder(Directory.CreateDirectory(Child(desiredName)).FullName));
		}
	}

	internal sealed class StorageFile : IStorageFile
	{
		internal StorageFile(string path) { FullPath = path; }

		internal string FullPath { get; }
	}
}
