// Stand-in for the JsonNode helper the scripts read saved programs with, which no registry serves:
// handed on to System.Text.Json. A JSON null reads as a null string.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

public class JsonNode : IEnumerable<JsonNode>
{
    readonly JsonElement element;

    JsonNode(JsonElement _element)
    {
        element = _element;
    }

    public static JsonNode Parse(string _text)
    {
        return new JsonNode(JsonSerializer.Deserialize<JsonElement>(_text));
    }

    public JsonNode this[string _key] => new JsonNode(element.GetProperty(_key));

    public JsonNode this[int _index] => new JsonNode(element[_index]);

    public int Count => element.GetArrayLength();

    public T Get<T>()
    {
        return element.Deserialize<T>();
    }

    public IEnumerator<JsonNode> GetEnumerator()
    {
        return element.EnumerateArray().Select(_each => new JsonNode(_each)).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
