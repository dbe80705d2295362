// Stand-in for DropNet.DropNetClient: a plain client over the local folder the host names (Folder); each callback runs before the call returns.
using System;
using System.IO;
using System.Linq;
using DropNet.Exceptions;
using DropNet.Models;
using RestSharp;

namespace DropNet
{
	public class DropNetClient
	{
		/// <summary>Host: the folder that stands for the Dropbox account; null means no account can be reached.</summary>
		public static string Folder { get; set; }

		string token, secret;

		/// <summary>
		/// This stub ignores both arguments, whereas DropNet's client keeps the app key and secret
		/// to sign its requests to Dropbox.
		/// </summary>
		public DropNetClient(string apiKey, string appSecret)
		{
		}

		public DropNetClient(string apiKey, string appSecret, string userToken, string userSecret)
		{
			token = userToken;
			secret = userSecret;
		}

		/// <summary>
		/// No request goes out here: any missing token or secret is made up from a new GUID,
		/// whereas DropNet asks Dropbox for a token.
		/// </summary>
		public void GetTokenAsync(Action<UserLogin> success, Action<DropboxException> failure) => Run(Login, success, failure);

		public string BuildAuthorizeUrl() => "http://www.dropbox.com/1/oauth/authorize?oauth_token=" + token;

		public void GetAccessTokenAsync(Action<UserLogin> success, Action<DropboxException> failure) => Run(Login, success, failure);

		public void GetMetaDataAsync(string path, Action<MetaData> success, Action<DropboxException> failure)
		{
			Run(() => Meta(Full(path), true), success, failure);
		}

		public void GetFileAsync(string path, Action<IRestResponse> success, Action<DropboxException> failure)
		{
			Run<IRestResponse>(() => new RestResponse { RawBytes = File.ReadAllBytes(Full(path)) }, success, failure);
		}

		public void UploadFileAsync(string path, string filename, byte[] fileData, Action<MetaData> success, Action<DropboxException> failure)
		{
			Run(() =>
			{
				string file = Path.Combine(Full(path), filename);
				File.WriteAllBytes(file, fileData);
				return Meta(file, false);
			}, success, failure);
		}

		UserLogin Login()
		{
			Full("/");
			token ??= Guid.NewGuid().ToString("N");
			secret ??= Guid.NewGuid().ToString("N");
			return new UserLogin { Token = token, Secret = secret };
		}

		static string Full(string path)
		{
			if (Folder == null || !Directory.Exists(Folder)) throw new DropboxException("No Dropbox folder can be reached.");
			return Path.Combine(Path.GetFullPath(Folder), path.TrimStart('/'));
		}

		static MetaData Meta(string full, bool withContents)
		{
			bool dir = Directory.Exists(full);
			if (!dir && !File.Exists(full)) throw new FileNotFoundException("Not found: " + full);
			string relative = Path.GetRelativePath(Path.GetFullPath(Folder), full);
			var meta = new MetaData
			{
				Name = Path.GetFileName(full.TrimEnd('/')),
				Path = "/" + (relative == "." ? "" : relative),
				Extension = dir ? "" : Path.GetExtension(full),
				Size = (dir ? 0 : new FileInfo(full).Length) + " bytes",
				Is_Dir = dir,
				ModifiedDate = dir ? Directory.GetLastWriteTime(full) : File.GetLastWriteTime(full),
			};
			if (dir && withContents) meta.Contents = Directory.GetFileSystemEntries(full).OrderBy(e => e).Select(e => Meta(e, false)).ToList();
			return meta;
		}

		static void Run<T>(Func<T> call, Action<T> success, Action<DropboxException> failure)
		{
			T result;
			try
			{
				result = call();
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is DropboxException)
			{
				failure(e as DropboxException ?? new DropboxException(e.Message));
				return;
			}
			success(result);
		}
	}
}
