// Stands in for the game engine's JsonUtility: JSON of an object's public and [SerializeField] fields (not its
// properties), through System.Text.Json.
#pragma warning disable SYSLIB0050 // the NonSerialized flag is what the engine reads
using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine {
	public static class JsonUtility {
		static readonly JsonSerializerOptions plain = Options(false), pretty = Options(true);

		static JsonSerializerOptions Options(bool indented) {
			var resolver = new DefaultJsonTypeInfoResolver();
			resolver.Modifiers.Add(SerializedFields);
			return new JsonSerializerOptions {
				IncludeFields = true, WriteIndented = indented, TypeInfoResolver = resolver,
				NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
			};
		}

		static void SerializedFields(JsonTypeInfo info) {
			// Only object types get the field rules; dictionaries and top-level arrays go to
			// System.Text.Json unchanged, although the engine's JsonUtility supports neither.
			if (info.Kind != JsonTypeInfoKind.Object) return;
			for (int i = info.Properties.Count - 1; i >= 0; i--)
				if (!(info.Properties[i].AttributeProvider is FieldInfo f) || Skipped(f)) info.Properties.RemoveAt(i);
			foreach (FieldInfo f in info.Type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic)) {
				if (!f.IsDefined(typeof(SerializeField)) || Skipped(f)) continue;
				JsonPropertyInfo p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
				p.Get = o => f.GetValue(o);
				p.Set = (o, v) => f.SetValue(o, v);
				info.Properties.Add(p);
			}
		}

		static bool Skipped(FieldInfo f) { return (f.Attributes & FieldAttributes.NotSerialized) != 0; }

		public static string ToJson(object obj, bool prettyPrint = false) {
			return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : plain);
		}

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

		public static object FromJson(string json, Type type) {
			return string.IsNullOrEmpty(json) ? null : JsonSerializer.Deserialize(json, type, plain);
		}
	}
}
