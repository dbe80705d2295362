// Stand-in for Windows.Phone.Storage.SharedAccess.SharedStorageAccessManager: the files the host opened (AddFile), by token.
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Windows.Storage;

namespace Windows.Phone.Storage.SharedAccess
{
	public static class SharedStorageAccessManager
	{
		static readonly Dictionary<string, string> files = new Dictionary<string, string>();

		/// <summary>Host: another app hands over the file at path; returns the token for the fileToken query.</summary>
		public static string AddFile(string path)
		{
			string token = global::System.Guid.NewGuid().ToString();
			lock (files) files[token] = Path.GetFullPath(path);
			return token;
		}

		public static string GetSharedFileName(string fileToken)
		{
			lock (files) return Path.GetFileName(files[fileToken]);
		}

		public static Task<IStorageFile> CopySharedFileAsync(IStorageFolder destinationFolder, string desiredNewName, NameCollisionOption option, string existingFileToken)
		{
			string source;
			lock (files) source = files[existingFileToken];
			string target = ((StorageFolder)destinationFolder).Child(desiredNewName);
			File.Copy(source, target, option == NameCollisionOption.ReplaceExisting);
			return Task.FromResult<IStorageFile>(new StorageFile(target));
		}
	}
}
