// Stand-in for System.IO.IsolatedStorage.IsolatedStorageFile and IsolatedStorageFileStream: the app's store as the phone's,
// a folder on disk where '\' and '/' alike separate folders and the listings give bare names.
using System.Linq;
using System.Reflection;

namespace System.IO.IsolatedStorage
{
	public sealed class IsolatedStorageFile : IDisposable
	{
		static string root;

		// The folder that .NET's own isolated store gives this application (below the data folder).
		internal static string Root => root ??= FrameworkRoot();

		static string FrameworkRoot()
		{
			Type store = Type.GetType("System.IO.IsolatedStorage.IsolatedStorageFile, System.IO.IsolatedStorage", true);
			using (var framework = (IDisposable)store.GetMethod("GetUserStoreForApplication").Invoke(null, null))
				return (string)store.GetProperty("RootDirectory", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(framework);
		}

		public static IsolatedStorageFile GetUserStoreForApplication() => new IsolatedStorageFile();

		internal string FullPath(string path) => Path.Combine(Root, path.Replace('\\', '/').TrimStart('/'));

		public bool FileExists(string path) => File.Exists(FullPath(path));

		public bool DirectoryExists(string path) => Directory.Exists(FullPath(path));

		public void CreateDirectory(string dir) => Directory.CreateDirectory(FullPath(dir));

		public IsolatedStorageFileStream CreateFile(string path) => new IsolatedStorageFileStream(path, FileMode.Create, this);

		public IsolatedStorageFileStream OpenFile(string path, FileMode mode) => new IsolatedStorageFileStream(path, mode, this);

		public IsolatedStorageFileStream OpenFile(string path, FileMode mode, FileAccess access) => new IsolatedStorageFileStream(path, mode, access, this);

		public void DeleteFile(string file) => File.Delete(FullPath(file));

		// "dir\*.*": the bare names of what matches the last part, in the folder before it.
		public string[] GetFileNames(string searchPattern) => Names(searchPattern, Directory.GetFiles);

		public string[] GetDirectoryNames(string searchPattern) => Names(searchPattern, Directory.GetDirectories);

		string[] Names(string searchPattern, Func<string, string, string[]> list)
		{
			string full = FullPath(searchPattern);
			return list(Path.GetDirectoryName(full), Path.GetFileName(full)).Select(Path.GetFileName).ToArray();
		}

		public DateTimeOffset GetCreationTime(string path) => File.GetCreationTime(FullPath(path));

		public void Dispose()
		{
		}
	}

	public class IsolatedStorageFileStream : FileStream
	{
		public IsolatedStorageFileStream(string path, FileMode mode, IsolatedStorageFile isf)
			: this(path, mode, FileAccess.ReadWrite, isf)
		{
		}

		public IsolatedStorageFileStream(string path, FileMode mode, FileAccess access, IsolatedStorageFile isf)
			: base(isf.FullPath(path), mode, access, access == FileAccess.Read ? FileShare.Read : FileShare.None)
		{
		}
	}
}
