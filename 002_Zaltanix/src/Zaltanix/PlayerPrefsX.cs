using System.Linq;
using UnityEngine;

/// <summary>
/// PlayerPrefs for the types PlayerPrefs lacks: a bool is kept as the int 1 or 0, an int array
/// as its values joined by commas.
/// </summary>
public static class PlayerPrefsX
{
	public static bool GetBool(string key, bool defaultValue = false) {
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
	}

	public static void SetBool(string key, bool value) {
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	/// <summary>
	/// An unset key gives defaultSize copies of defaultValue.
	/// </summary>
	public static int[] GetIntArray(string key, int defaultValue, int defaultSize) {
		string stored = PlayerPrefs.GetString(key, string.Empty);
		if (stored.Length == 0) {
			return Enumerable.Repeat(defaultValue, defaultSize).ToArray();
		}
		return stored.Split(',').Select(int.Parse).ToArray();
	}

	public static void SetIntArray(string key, int[] values) {
		PlayerPrefs.SetString(key, string.Join(",", values));
	}
}
