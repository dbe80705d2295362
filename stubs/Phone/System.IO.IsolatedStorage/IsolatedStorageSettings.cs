// Stand-in for System.IO.IsolatedStorage.IsolatedStorageSettings: a dictionary that Save writes to the isolated store and the next start reads back.
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace System.IO.IsolatedStorage
{
	/// <summary>
	/// Only the indexer, Contains and Save exist here, while the real class is a full IDictionary
	/// that also has TryGetValue, Remove and Clear.
	/// </summary>
	public sealed class IsolatedStorageSettings
	{
		const string FileName = "IsolatedStorageSettings.xml";
		static IsolatedStorageSettings application;
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		readonly DataContractSerializer serializer = new DataContractSerializer(typeof(Dictionary<string, object>));

		IsolatedStorageSettings()
		{
			using (var store = IsolatedStorageFile.GetUserStoreForApplication())
			{
				if (!store.FileExists(FileName)) return;
				using (var stream = store.OpenFile(FileName, FileMode.Open, FileAccess.Read))
					values = (Dictionary<string, object>)serializer.ReadObject(stream);
			}
		}

		public static IsolatedStorageSettings ApplicationSettings => application ??= new IsolatedStorageSettings();

		public object this[string key]
		{
			get => values[key];
			set => values[key] = value;
		}

		public bool Contains(string key) => values.ContainsKey(key);

		public void Save()
		{
			using (var store = IsolatedStorageFile.GetUserStoreForApplication())
			using (var stream = store.CreateFile(FileName))
				serializer.WriteObject(stream, values);
		}
	}
}
