// Stand-in for the JSONObject library: a JSON value tree read from text by System.Text.Json or built field by field, printed back as JSON text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	Type type;
	readonly List<JSONObject> list = new List<JSONObject>();
	readonly List<string> keys = new List<string>();
	double n;
	long i;
	bool useInt;
	bool b;

	/// <summary>
	/// The text of a STRING value; null for any other type.
	/// </summary>
	public string str;

	public JSONObject() : this(Type.OBJECT)
	{
	}

	public JSONObject(Type t)
	{
		type = t;
	}

	/// <summary>
	/// Parses JSON text; blank or unreadable text gives a NULL value with a Count of 0.
	/// </summary>
	public JSONObject(string text)
	{
		if (string.IsNullOrWhiteSpace(text))
			return;
		try
		{
			using (JsonDocument document = JsonDocument.Parse(text))
				Read(document.RootElement);
		}
		catch (JsonException)
		{
		}
	}

	JSONObject(JsonElement element)
	{
		Read(element);
	}

	void Read(JsonElement element)
	{
		switch (element.ValueKind)
		{
		case JsonValueKind.Object:
			type = Type.OBJECT;
			foreach (JsonProperty property in element.EnumerateObject())
			{
				keys.Add(property.Name);
				list.Add(new JSONObject(property.Value));
			}
			break;
		case JsonValueKind.Array:
			type = Type.ARRAY;
			foreach (JsonElement item in element.EnumerateArray())
				list.Add(new JSONObject(item));
			break;
		case JsonValueKind.String:
			type = Type.STRING;
			str = element.GetString();
			break;
		case JsonValueKind.Number:
			type = Type.NUMBER;
			useInt = element.TryGetInt64(out i);
			n = element.GetDouble();
			break;
		case JsonValueKind.True:
		case JsonValueKind.False:
			type = Type.BOOL;
			b = element.GetBoolean();
			break;
		default:
			type = Type.NULL;
			break;
		}
	}

	/// <summary>
	/// Number of fields of an object or items of an array; 0 for any other value.
	/// </summary>
	public int Count
	{
		get { return list.Count; }
	}

	public JSONObject this[int index]
	{
		get { return list[index]; }
	}

	/// <summary>
	/// The value of the named field, or null when there is no such field.
	/// </summary>
	public JSONObject GetField(string name)
	{
		int index = keys.IndexOf(name);
		return index < 0 ? null : list[index];
	}

	public void AddField(string name, int value)
	{
		AddField(name, new JSONObject(Type.NUMBER) { i = value, n = value, useInt = true });
	}

	public void AddField(string name, string value)
	{
		AddField(name, value == null ? new JSONObject(Type.NULL) : new JSONObject(Type.STRING) { str = value });
	}

	public void AddField(string name, JSONObject value)
	{
		type = Type.OBJECT;
		keys.Add(name);
		list.Add(value);
	}

	public void Add(string value)
	{
		Add(new JSONObject(Type.STRING) { str = value });
	}

	public void Add(JSONObject value)
	{
		type = Type.ARRAY;
		list.Add(value);
	}

	/// <summary>
	/// JSON text of this value, indented when pretty is true.
	/// </summary>
	public string Print(bool pretty)
	{
		using (MemoryStream stream = new MemoryStream())
		{
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = pretty, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				Write(writer);
			return Encoding.UTF8.GetString(stream.ToArray());
		}
	}

	void Write(Utf8JsonWriter writer)
	{
		switch (type)
		{
		case Type.OBJECT:
			writer.WriteStartObject();
			for (int k = 0; k < list.Count; k++)
			{
				writer.WritePropertyName(keys[k]);
				list[k].Write(writer);
			}
			writer.WriteEndObject();
			break;
		case Type.ARRAY:
			writer.WriteStartArray();
			foreach (JSONObject item in list)
				item.Write(writer);
			writer.WriteEndArray();
			break;
		case Type.STRING:
			writer.WriteStringValue(str);
			break;
		case Type.NUMBER:
			if (useInt)
				writer.WriteNumberValue(i);
			else
				writer.WriteNumberValue(n);
			break;
		case Type.BOOL:
			writer.WriteBooleanValue(b);
			break;
		default:
			writer.WriteNullValue();
			break;
		}
	}

	public override string ToString()
	{
		return Print(false);
	}
}
