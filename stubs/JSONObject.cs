// Replacement of the JSONObject library: the members the game calls. Parsing is handed on to
// System.Text.Json; an object keeps its fields in order in keys and list.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
    public List<JSONObject> list = new List<JSONObject>();
    public List<string> keys = new List<string>();
    public string str;
    public float n;
    public float f => n;
    public int Count => list.Count;

    public JSONObject this[int index] => list[index];

    public JSONObject this[string key]
    {
        get
        {
            int i = keys.IndexOf(key);
            return i < 0 ? null : list[i];
        }
    }

    public void AddField(string name, string value) => AddField(name, new JSONObject { str = value });
    public void AddField(string name, float value) => AddField(name, new JSONObject { n = value });

    void AddField(string name, JSONObject value)
    {
        keys.Add(name);
        list.Add(value);
    }

    public void SetField(string name, string value)
    {
        int i = keys.IndexOf(name);
        if (i < 0) AddField(name, value);
        else list[i] = new JSONObject { str = value };
    }

    /// <summary>
    /// maxDepth, storeExcessLevels and strict are ignored, and all levels are parsed.
    /// </summary>
    public static JSONObject Create(string text, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
    {
        using (JsonDocument doc = JsonDocument.Parse(text)) return From(doc.RootElement);
    }

    static JSONObject From(JsonElement e)
    {
        JSONObject o = new JSONObject();
        if (e.ValueKind == JsonValueKind.Object)
            foreach (JsonProperty p in e.EnumerateObject()) o.AddField(p.Name, From(p.Value));
        else if (e.ValueKind == JsonValueKind.Array)
            foreach (JsonElement item in e.EnumerateArray()) o.list.Add(From(item));
        else if (e.ValueKind == JsonValueKind.String) o.str = e.GetString();
        else if (e.ValueKind == JsonValueKind.Number) o.n = e.GetSingle();
        // true, false and null come back as an empty object, since no type or bool field is kept.
        return o;
    }
}
