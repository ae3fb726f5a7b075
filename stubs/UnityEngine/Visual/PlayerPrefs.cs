// Stands in for the game engine's PlayerPrefs: keys kept in a JSON file (the path in the environment variable
// PLAYERPREFS_FILE, else playerprefs.json in the working folder), written on every change and read again when
// the engine is reset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
	public static class PlayerPrefs {
		class Store {
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Store store;
		static string path;

		static PlayerPrefs() {
			EngineHost.Resetting += Load;
			Load();
		}

		static void Load() {
			string file = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
			path = Path.GetFullPath(string.IsNullOrEmpty(file) ? "playerprefs.json" : file);
			store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) ?? new Store() : new Store();
		}

		public static void Save() {
			string dir = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.WriteAllText(path, JsonSerializer.Serialize(store, new JsonSerializerOptions { WriteIndented = true }));
		}

		// A key holds one value, of one type.
		static void Drop(string key) {
			store.ints.Remove(key);
			store.floats.Remove(key);
			store.strings.Remove(key);
		}

		public static void SetInt(string key, int value) { Drop(key); store.ints[key] = value; Save(); }
		public static void SetFloat(string key, float value) { Drop(key); store.floats[key] = value; Save(); }
		public static void SetString(string key, string value) { Drop(key); store.strings[key] = value ?? ""; Save(); }

		public static int GetInt(string key, int defaultValue = 0) {
			return store.ints.TryGetValue(key, out int v) ? v : defaultValue;
		}
		public static float GetFloat(string key, float defaultValue = 0f) {
			return store.floats.TryGetValue(key, out float v) ? v : defaultValue;
		}
		public static string GetString(string key, string defaultValue = "") {
			return store.strings.TryGetValue(key, out string v) ? v : defaultValue;
		}

		public static bool HasKey(string key) {
			return store.ints.ContainsKey(key) || store.floats.ContainsKey(key) || store.strings.ContainsKey(key);
		}
		public static void DeleteKey(string key) { Drop(key); Save(); }
	}
}
