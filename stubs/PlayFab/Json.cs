// Stand-in for the SimpleJson part of the PlayFab SDK (no registry serves it): every value goes
// through the serializer strategy; System.Text.Json reads and writes the JSON text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace PlayFab.Internal {
	public static class PlayFabUtil {
		/// <summary>ISO 8601 forms read back; [2] is the one written.</summary>
		public static readonly string[] _defaultDateTimeFormats = {
			"yyyy-MM-ddTHH:mm:ss.FFFFFFF'Z'", "yyyy-MM-ddTHH:mm:ss.FFFFFF'Z'", "yyyy-MM-ddTHH:mm:ss.fff'Z'",
			"yyyy-MM-ddTHH:mm:ss'Z'", "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyy-MM-ddTHH:mm:ss"
		};
		public static DateTimeStyles DateTimeStyles = DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal;
	}
}

namespace PlayFab.Json {
	public interface ISerializer {
		T DeserializeObject<T>(string json);
		T DeserializeObject<T>(string json, object jsonSerializerStrategy);
		object DeserializeObject(string json);
		string SerializeObject(object json);
		string SerializeObject(object json, object jsonSerializerStrategy);
	}

	public interface IJsonSerializerStrategy {
		bool TrySerializeNonPrimitiveObject(object input, out object output);
		object DeserializeObject(object value, Type type);
	}

	public static class WsaReflectionExtensions {
		public static Type GetTypeInfo(Type type) {
			return type;
		}
	}

	/// <summary>Plain objects to and from parsed JSON values: dictionaries, lists, strings, numbers, bools.</summary>
	public class PocoJsonSerializerStrategy : IJsonSerializerStrategy {
		static IEnumerable<(string name, Type type, Action<object, object> set, Func<object, object> get)> members(Type type) =>
			type.GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => (f.Name, f.FieldType, (Action<object, object>)f.SetValue, (Func<object, object>)f.GetValue))
			.Concat(type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
				.Select(p => (p.Name, p.PropertyType, (Action<object, object>)p.SetValue, (Func<object, object>)p.GetValue)));

		public virtual object DeserializeObject(object value, Type type) {
			if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type.IsInstanceOfType(value)) return value;
			Type underlying = Nullable.GetUnderlyingType(type);
			if (underlying != null) return DeserializeObject(value, underlying);
			if (type.IsEnum) return Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
			if (value is IDictionary<string, object> fields) {
				object obj = Activator.CreateInstance(type);
				foreach (var m in members(type))
					if (fields.TryGetValue(m.name, out object v)) m.set(obj, DeserializeObject(v, m.type));
				return obj;
			}
			if (value is IList<object> items) {
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in items) list.Add(DeserializeObject(item, type.GetGenericArguments()[0]));
				return list;
			}
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		public bool TrySerializeNonPrimitiveObject(object input, out object output) {
			return TrySerializeKnownTypes(input, out output) || TrySerializeUnknownTypes(input, out output);
		}

		/// <summary>
		/// Converts nothing in this stub; SimpleJson's strategy turns DateTime, Guid, Uri and enum
		/// values into strings or numbers at this step.
		/// </summary>
		protected virtual bool TrySerializeKnownTypes(object input, out object output) {
			output = null;
			return false;
		}

		protected virtual bool TrySerializeUnknownTypes(object input, out object output) {
			output = members(input.GetType()).ToDictionary(m => m.name, m => m.get(input));
			return true;
		}
	}

	public static class PlayFabSimpleJson {
		static object write(object value, IJsonSerializerStrategy strategy) {
			if (value == null || value is string || value is bool || value.GetType().IsPrimitive || value is decimal) return value;
			if (value is IDictionary dict) {
				Dictionary<string, object> res = new Dictionary<string, object>();
				foreach (DictionaryEntry e in dict) res[e.Key.ToString()] = write(e.Value, strategy);
				return res;
			}
			if (value is IEnumerable list) return list.Cast<object>().Select(v => write(v, strategy)).ToList();
			return strategy.TrySerializeNonPrimitiveObject(value, out object output) ? write(output, strategy) : null;
		}

		static object read(JsonElement e) {
			switch (e.ValueKind) {
				case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => read(p.Value));
				case JsonValueKind.Array: return e.EnumerateArray().Select(read).ToList();
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt64(out long l) ? l : (object)e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		public static string SerializeObject(object json, IJsonSerializerStrategy jsonSerializerStrategy) {
			return JsonSerializer.Serialize(write(json, jsonSerializerStrategy));
		}

		public static object DeserializeObject(string json, Type type, IJsonSerializerStrategy jsonSerializerStrategy) {
			using (JsonDocument doc = JsonDocument.Parse(json)) return jsonSerializerStrategy.DeserializeObject(read(doc.RootElement), type);
		}

		public static T DeserializeObject<T>(string json, IJsonSerializerStrategy jsonSerializerStrategy) {
			return (T)DeserializeObject(json, typeof(T), jsonSerializerStrategy);
		}
	}
}
