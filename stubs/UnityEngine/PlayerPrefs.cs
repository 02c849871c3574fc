// Stand-in for Unity's PlayerPrefs: kept in memory.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Values vanish when the process ends, unlike Unity, which keeps them between runs.
	/// </summary>
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static bool HasKey(string key) => values.ContainsKey(key);

		public static int GetInt(string key) => GetInt(key, 0);

		public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out object value) && value is int number ? number : defaultValue;

		public static void SetInt(string key, int value) => values[key] = value;

		public static string GetString(string key) => GetString(key, "");

		public static string GetString(string key, string defaultValue) => values.TryGetValue(key, out object value) && value is string text ? text : defaultValue;

		public static void SetString(string key, string value) => values[key] = value;

		public static void DeleteAll() => values.Clear();
	}
}
