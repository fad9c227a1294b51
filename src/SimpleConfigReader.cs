using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Downloads a JSON object file (URL relative to the page) and reads its values by key.
/// </summary>
public class SimpleConfigReader {
	public class Data {
		Hashtable table;

		public Data(Hashtable table) {
			this.table = table ?? new Hashtable();
		}

		/// <summary>
		/// A missing key, or a value that does not convert to T, reads as defaultValue.
		/// </summary>
		public T Read<T>(string key, T defaultValue) {
			if (!table.ContainsKey(key)) {
				return defaultValue;
			}
			object value = table[key];
			if (value is T) {
				return (T)value;
			}
			try {
				return (T)Convert.ChangeType(value, typeof(T));
			} catch (Exception) {
				return defaultValue;
			}
		}
	}

	/// <summary>
	/// Null until the file is loaded; an unreadable file gives empty data.
	/// </summary>
	public Data data { get; private set; }

	public SimpleConfigReader(string fileName) {
		Coroutines.Run(Load(fileName));
	}

	IEnumerator Load(string fileName) {
		WWW www = new WWW(fileName);
		yield return www;
		Hashtable table = null;
		if (string.IsNullOrEmpty(www.error)) {
			table = JSON.JsonDecode(www.text) as Hashtable;
		}
		if (table == null) {
			Debug.LogError("Could not read config '" + fileName + "': " + www.error);
		}
		data = new Data(table);
	}

	public Coroutine WaitForData() {
		return Coroutines.Run(WaitImpl());
	}

	IEnumerator WaitImpl() {
		while (data == null) {
			yield return null;
		}
	}
}
