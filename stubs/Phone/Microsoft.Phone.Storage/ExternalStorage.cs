// Stand-in for Microsoft.Phone.Storage (ExternalStorage, ExternalStorageDevice, ExternalStorageFolder, ExternalStorageFile): the SD card is the folder the host names (CardFolder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Microsoft.Phone.Storage
{
	public static class ExternalStorage
	{
		/// <summary>Host: the folder that is the SD card; null (or a missing folder) means no card.</summary>
		public static string CardFolder { get; set; }

		public static Task<IEnumerable<ExternalStorageDevice>> GetExternalStorageDevicesAsync()
		{
			var devices = new List<ExternalStorageDevice>();
			if (CardFolder != null && Directory.Exists(CardFolder)) devices.Add(new ExternalStorageDevice(Path.GetFullPath(CardFolder)));
			return Task.FromResult<IEnumerable<ExternalStorageDevice>>(devices);
		}
	}

	public sealed class ExternalStorageDevice
	{
		readonly string root;

		internal ExternalStorageDevice(string root) { this.root = root; }

		public ExternalStorageFolder RootFolder => new ExternalStorageFolder(root, root);

		// The code names paths on the card with \ or /, relative to its root.
		string Full(string path) => Path.Combine(root, path.Replace('\\', '/').TrimStart('/'));

		public Task<ExternalStorageFolder> GetFolderAsync(string folderPath)
		{
			string full = Full(folderPath);
			if (!Directory.Exists(full)) throw new DirectoryNotFoundException(folderPath);
			return Task.FromResult(new ExternalStorageFolder(root, full));
		}

		public Task<ExternalStorageFile> GetFileAsync(string filePath)
		{
			string full = Full(filePath);
			if (!File.Exists(full)) throw new FileNotFoundException(filePath);
			return Task.FromResult(new ExternalStorageFile(full));
		}
	}

	public sealed class ExternalStorageFolder
	{
		readonly string root, full;

		internal ExternalStorageFolder(string root, string full)
		{
			this.root = root;
			this.full = full;
			Name = System.IO.Path.GetFileName(full);
			Path = root == full ? "" : System.IO.Path.GetRelativePath(root, full).Replace('/', '\\');
		}

		public string Name { get; }
		/// <summary>The path from the card's root, with \ between folders; the root's is empty.</summary>
		public string Path { get; }
		public DateTimeOffset DateModified => Directory.GetLastWriteTime(full);

		public Task<IEnumerable<ExternalStorageFolder>> GetFoldersAsync()
		{
			return Task.FromResult(Directory.GetDirectories(full).OrderBy(d => d).Select(d => new ExternalStorageFolder(root, d)));
		}

		public Task<IEnumerable<ExternalStorageFile>> GetFilesAsync()
		{
			return Task.FromResult(Directory.GetFiles(full).OrderBy(f => f).Select(f => new ExternalStorageFile(f)));
		}
	}

	public sealed class ExternalStorageFile
	{
		readonly string full;

		internal ExternalStorageFile(string full) { this.full = full; }

		public string Name => Path.GetFileName(full);
		public DateTimeOffset DateModified => File.GetLastWriteTime(full);

		public Task<Stream> OpenForReadAsync() => Task.FromResult<Stream>(File.OpenRead(full));
	}
}
