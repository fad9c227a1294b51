using UnityEngine;

/// <summary>
/// The settings store over PlayerPrefs; values are kept as plain strings.
/// </summary>
public static class EncryptedPrefs {
	public static int GetInt(string key, int defaultValue) {
		int value;
		return int.TryParse(PlayerPrefs.GetString(key, string.Empty), out value) ? value : defaultValue;
	}

	public static bool GetBool(string key, bool defaultValue) {
		bool value;
		return bool.TryParse(PlayerPrefs.GetString(key, string.Empty), out value) ? value : defaultValue;
	}

	public static void Set(string key, string value) {
		PlayerPrefs.SetString(key, value);
	}
}
