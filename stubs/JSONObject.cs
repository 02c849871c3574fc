// Replacement for the JSONObject library, written from its callers: src/Services.cs, src/Profiles.cs, src/ItemHandler.cs, src/Leagues.cs, src/EventManager.cs, src/WWWRequest.cs and src/Request.cs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

public class JSONObject
{
	public enum Type
	{
		NULL,
		STRING,
		NUMBER,
		OBJECT,
		ARRAY,
		BOOL
	}

	public Type type;
	public List<JSONObject> list;
	public List<string> keys;
	public string str;
	public double n;
	public bool b;

	public JSONObject() : this(Type.OBJECT)
	{
	}

	public JSONObject(Type t)
	{
		type = t;
		if (t == Type.OBJECT || t == Type.ARRAY)
		{
			list = new List<JSONObject>();
		}
		if (t == Type.OBJECT)
		{
			keys = new List<string>();
		}
	}

	public JSONObject(string json)
	{
		JsonDocument document;
		try
		{
			document = JsonDocument.Parse(json);
		}
		catch (JsonException)
		{
			type = Type.NULL;
			return;
		}
		using (document)
		{
			Read(document.RootElement);
		}
	}

	private JSONObject(JsonElement element)
	{
		Read(element);
	}

	// The flags are taken as the callers pass them and change nothing.
	public static JSONObject Create(string json, int maxDepth, bool storeExcessLevels, bool strict, bool lastFlag)
	{
		return new JSONObject(json);
	}

	public bool IsNull
	{
		get { return type == Type.NULL; }
	}

	public JSONObject this[string key]
	{
		get
		{
			int index = IndexOf(key);
			return index < 0 ? null : list[index];
		}
	}

	public bool HasField(string name)
	{
		return IndexOf(name) >= 0;
	}

	public void AddField(string name, string value)
	{
		AddField(name, new JSONObject(Type.STRING) { str = value });
	}

	public void AddField(string name, int value)
	{
		AddField(name, new JSONObject(Type.NUMBER) { n = value });
	}

	public void AddField(string name, bool value)
	{
		AddField(name, new JSONObject(Type.BOOL) { b = value });
	}

	public void AddField(string name, JSONObject value)
	{
		// Unlike the JSONObject library, which keeps an array's items under the keys "0", "1" and
		// so on when it turns the array into an object, and which ignores a null value, this
		// version drops an array's items and stores a null value as a field.
		if (type != Type.OBJECT)
		{
			type = Type.OBJECT;
			list = new List<JSONObject>();
			keys = new List<string>();
		}
		keys.Add(name);
		list.Add(value);
	}

	public void Add(string value)
	{
		Add(new JSONObject(Type.STRING) { str = value });
	}

	/// <summary>
	/// Add leaves the type as it is here, whereas the library first turns a value that is not an
	/// array into an array, and skips a null value.
	/// </summary>
	public void Add(JSONObject value)
	{
		list.Add(value);
	}

	public Dictionary<string, string> ToDictionary()
	{
		Dictionary<string, string> result = new Dictionary<string, string>();
		if (type != Type.OBJECT)
		{
			return result;
		}
		for (int i = 0; i < keys.Count; i++)
		{
			if (list[i].type == Type.STRING)
			{
				result[keys[i]] = list[i].str;
			}
			else if (list[i].type == Type.NUMBER)
			{
				result[keys[i]] = FormatNumber(list[i].n);
			}
		}
		return result;
	}

	public override string ToString()
	{
		StringBuilder builder = new StringBuilder();
		Write(builder);
		return builder.ToString();
	}

	private int IndexOf(string key)
	{
		return type == Type.OBJECT ? keys.IndexOf(key) : -1;
	}

	private void Read(JsonElement element)
	{
		switch (element.ValueKind)
		{
			case JsonValueKind.Object:
				type = Type.OBJECT;
				list = new List<JSONObject>();
				keys = new List<string>();
				foreach (JsonProperty property in element.EnumerateObject())
				{
					keys.Add(property.Name);
					list.Add(new JSONObject(property.Value));
				}
				break;
			case JsonValueKind.Array:
				type = Type.ARRAY;
				list = new List<JSONObject>();
				foreach (JsonElement item in element.EnumerateArray())
				{
					list.Add(new JSONObject(item));
				}
				break;
			case JsonValueKind.String:
				type = Type.STRING;
				str = element.GetString();
				break;
			case JsonValueKind.Number:
				type = Type.NUMBER;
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

	// Strings and keys go out exactly as stored: the callers escape what they send themselves.
	private void Write(StringBuilder builder)
	{
		switch (type)
		{
			case Type.STRING:
				builder.Append('"').Append(str).Append('"');
				break;
			case Type.NUMBER:
				builder.Append(FormatNumber(n));
				break;
			case Type.BOOL:
				builder.Append(b ? "true" : "false");
				break;
			case Type.OBJECT:
				builder.Append('{');
				for (int i = 0; i < list.Count; i++)
				{
					if (i > 0)
					{
						builder.Append(',');
					}
					builder.Append('"').Append(keys[i]).Append("\":");
					list[i].Write(builder);
				}
				builder.Append('}');
				break;
			case Type.ARRAY:
				builder.Append('[');
				for (int i = 0; i < list.Count; i++)
				{
					if (i > 0)
					{
						builder.Append(',');
					}
					list[i].Write(builder);
				}
				builder.Append(']');
				break;
			default:
				builder.Append("null");
				break;
		}
	}

	private static string FormatNumber(double value)
	{
		if (value == Math.Floor(value))
		{
			return value.ToString("0", CultureInfo.InvariantCulture);
		}
		return value.ToString("R", CultureInfo.InvariantCulture);
	}
}
