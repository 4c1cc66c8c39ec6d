using System.Collections.Generic;
using System.Text.Json;

/// <summary>
/// One node of the game's data tree. From JSON: an object fills d, an array l, a string s, a number
/// both i and f (i truncated), a boolean b. d and l are never null; on a node that is no object or
/// array they read as empty. Assigning a value makes it the node's kind, so the tree can be written
/// back to JSON (the saved globals); i and f stay in step with each other.
/// </summary>
[System.Serializable]
public class DicEntry
{
	private enum Kinds { Null, Dictionary, List, String, Number, Bool }

	private Kinds pKind = Kinds.Null;
	private Dictionary<string, DicEntry> pD;
	private List<DicEntry> pL;
	private string pS;
	private int pI;
	private float pF;
	private bool pB;

	private DicEntry()
	{
	}

	public DicEntry(string aValue)
	{
		s = aValue;
	}

	public DicEntry(int aValue)
	{
		i = aValue;
	}

	public DicEntry(Dictionary<string, DicEntry> aDictionary)
	{
		d = aDictionary;
	}

	public Dictionary<string, DicEntry> d
	{
		get { if (pD == null) pD = new Dictionary<string, DicEntry>(); return pD; }
		set { pD = value; pKind = Kinds.Dictionary; }
	}

	public List<DicEntry> l
	{
		get { if (pL == null) pL = new List<DicEntry>(); return pL; }
		set { pL = value; pKind = Kinds.List; }
	}

	public string s
	{
		get { return pS; }
		set { pS = value; pKind = Kinds.String; }
	}

	public int i
	{
		get { return pI; }
		set { pI = value; pF = value; pKind = Kinds.Number; }
	}

	public float f
	{
		get { return pF; }
		set { pF = value; pI = (int)value; pKind = Kinds.Number; }
	}

	public bool b
	{
		get { return pB; }
		set { pB = value; pKind = Kinds.Bool; }
	}

	/// <summary>
	/// Parses a JSON text (comments and trailing commas allowed). Keys keep their case and their order.
	/// </summary>
	public static DicEntry FromJson(string aJson)
	{
		JsonDocumentOptions options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
		using (JsonDocument document = JsonDocument.Parse(aJson, options))
		{
			return FromJson(document.RootElement);
		}
	}

	public static DicEntry FromJson(JsonElement anElement)
	{
		DicEntry entry = new DicEntry();
		switch (anElement.ValueKind)
		{
		case JsonValueKind.Object:
			Dictionary<string, DicEntry> dictionary = new Dictionary<string, DicEntry>();
			foreach (JsonProperty property in anElement.EnumerateObject())
			{
				// A key given twice keeps its last value.
				dictionary[property.Name] = FromJson(property.Value);
			}
			entry.d = dictionary;
			break;
		case JsonValueKind.Array:
			List<DicEntry> list = new List<DicEntry>();
			foreach (JsonElement item in anElement.EnumerateArray())
			{
				list.Add(FromJson(item));
			}
			entry.l = list;
			break;
		case JsonValueKind.String:
			entry.s = anElement.GetString();
			break;
		case JsonValueKind.Number:
			// Whole numbers keep their exact int; others are truncated toward zero.
			int whole;
			entry.f = (float)anElement.GetDouble();
			if (anElement.TryGetInt32(out whole))
				entry.pI = whole;
			break;
		case JsonValueKind.True:
		case JsonValueKind.False:
			entry.b = anElement.GetBoolean();
			break;
		}
		return entry;
	}

	/// <summary>
	/// Writes the node as its kind: a number as its int when f holds a whole value, else as f.
	/// </summary>
	public void WriteJson(Utf8JsonWriter aWriter)
	{
		switch (pKind)
		{
		case Kinds.Dictionary:
			aWriter.WriteStartObject();
			foreach (KeyValuePair<string, DicEntry> pair in d)
			{
				aWriter.WritePropertyName(pair.Key);
				pair.Value.WriteJson(aWriter);
			}
			aWriter.WriteEndObject();
			break;
		case Kinds.List:
			aWriter.WriteStartArray();
			foreach (DicEntry item in l)
			{
				item.WriteJson(aWriter);
			}
			aWriter.WriteEndArray();
			break;
		case Kinds.String:
			if (pS == null)
				aWriter.WriteNullValue();
			else
				aWriter.WriteStringValue(pS);
			break;
		case Kinds.Number:
			if (pF == pI)
				aWriter.WriteNumberValue(pI);
			else
				aWriter.WriteNumberValue(pF);
			break;
		case Kinds.Bool:
			aWriter.WriteBooleanValue(pB);
			break;
		default:
			aWriter.WriteNullValue();
			break;
		}
	}
}
