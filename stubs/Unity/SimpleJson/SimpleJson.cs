// Stand-in for the SimpleJson library: JSON text to and from JsonObject/JsonArray trees, parsed and written by System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJson
{
	/// <summary>
	/// A JSON object; reading a missing key throws KeyNotFoundException. ToString gives compact JSON text.
	/// </summary>
	public class JsonObject : Dictionary<string, object>
	{
		public override string ToString()
		{
			return SimpleJson.SerializeObject(this);
		}
	}

	/// <summary>
	/// A JSON array. ToString gives compact JSON text.
	/// </summary>
	public class JsonArray : List<object>
	{
		public override string ToString()
		{
			return SimpleJson.SerializeObject(this);
		}
	}

	public static class SimpleJson
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		/// <summary>
		/// Parses JSON text into string, bool, null, long (integers), double, JsonObject or JsonArray.
		/// </summary>
		public static object DeserializeObject(string json)
		{
			// Malformed text throws System.Text.Json's JsonException here, where SimpleJson throws
			// SerializationException.
			using (JsonDocument document = JsonDocument.Parse(json))
			{
				return ToValue(document.RootElement);
			}
		}

		public static T DeserializeObject<T>(string json)
		{
			object value = DeserializeObject(json);
			if (value == null)
				return default(T);
			if (value is T)
				return (T)value;
			return JsonSerializer.Deserialize<T>(json, options);
		}

		public static string SerializeObject(object value)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = options.Encoder }))
				{
					Write(writer, value);
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		static object ToValue(JsonElement element)
		{
			switch (element.ValueKind)
			{
			case JsonValueKind.Object:
				JsonObject obj = new JsonObject();
				foreach (JsonProperty property in element.EnumerateObject())
					obj[property.Name] = ToValue(property.Value);
				return obj;
			case JsonValueKind.Array:
				JsonArray array = new JsonArray();
				foreach (JsonElement item in element.EnumerateArray())
					array.Add(ToValue(item));
				return array;
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Number:
				long integer;
				if (element.TryGetInt64(out integer))
					return integer;
				return element.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}

		static void Write(Utf8JsonWriter writer, object value)
		{
			if (value == null)
				writer.WriteNullValue();
			else if (value is string || value is char)
				writer.WriteStringValue(value.ToString());
			else if (value is bool)
				writer.WriteBooleanValue((bool)value);
			else if (value is Enum || value is int || value is long || value is short || value is sbyte || value is byte || value is ushort || value is uint)
				writer.WriteNumberValue(Convert.ToInt64(value));
			else if (value is ulong)
				writer.WriteNumberValue((ulong)value);
			else if (value is float)
				writer.WriteNumberValue((float)value);
			else if (value is double)
				writer.WriteNumberValue((double)value);
			else if (value is decimal)
				writer.WriteNumberValue((decimal)value);
			else if (value is IDictionary<string, object>)
			{
				writer.WriteStartObject();
				foreach (KeyValuePair<string, object> pair in (IDictionary<string, object>)value)
				{
					writer.WritePropertyName(pair.Key);
					Write(writer, pair.Value);
				}
				writer.WriteEndObject();
			}
			else if (value is IDictionary)
			{
				writer.WriteStartObject();
				foreach (DictionaryEntry entry in (IDictionary)value)
				{
					writer.WritePropertyName(entry.Key.ToString());
					Write(writer, entry.Value);
				}
				writer.WriteEndObject();
			}
			else if (value is IEnumerable)
			{
				writer.WriteStartArray();
				foreach (object item in (IEnumerable)value)
					Write(writer, item);
				writer.WriteEndArray();
			}
			else
				JsonSerializer.Serialize(writer, value, value.GetType(), options);
		}
	}
}
