// Replacement for the outside save store PreviewLabs.PlayerPrefs, written from its callers in src/.
// Values live in memory; the file PlayerPrefs.prefs in Application.persistentDataPath is read on
// first use (and again when that folder changes) and written by Flush, so what one run flushed the
// next run reads. One line a value: type, key and value, separated by tabs.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace PreviewLabs
{
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string loadedFrom;

		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.prefs");

		static Dictionary<string, object> Store
		{
			get
			{
				if (loadedFrom == Application.persistentDataPath) return values;
				loadedFrom = Application.persistentDataPath;
				values.Clear();
				if (File.Exists(FilePath))
					foreach (string[] f in File.ReadAllLines(FilePath).Select(l => l.Split('\t')).Where(f => f.Length == 3))
						values[f[1]] = f[0] == "int" ? int.Parse(f[2], CultureInfo.InvariantCulture)
							: f[0] == "float" ? float.Parse(f[2], CultureInfo.InvariantCulture)
							: f[0] == "bool" ? bool.Parse(f[2]) : (object)f[2];
				return values;
			}
		}

		public static bool HasKey(string key) => Store.ContainsKey(key);
		public static void DeleteKey(string key) => Store.Remove(key);

		static T Get<T>(string key) => Store.TryGetValue(key, out object v) && v is T t ? t : default;
		public static int GetInt(string key) => Get<int>(key);
		public static float GetFloat(string key) => Get<float>(key);
		public static string GetString(string key) => Get<string>(key) ?? "";
		public static bool GetBool(string key) => Get<bool>(key);

		public static void SetInt(string key, int value) => Store[key] = value;
		public static void SetFloat(string key, float value) => Store[key] = value;
		public static void SetString(string key, string value) => Store[key] = value;
		public static void SetBool(string key, bool value) => Store[key] = value;

		public static void Flush()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, Store.Select(kv =>
				(kv.Value is int ? "int" : kv.Value is float ? "float" : kv.Value is bool ? "bool" : "string") + "\t" + kv.Key + "\t"
				+ (kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : kv.Value.ToString())));
		}
	}
}
