// Stand-in for SimpleJSON (JSONNode, JSON.Parse): a read-only view of a System.Text.Json document.
// A missing key or index gives an empty node (Value ""); numbers, true, false and null give their
// raw text, strings their text, arrays and objects "".
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        readonly JsonElement? e;

        JSONNode(JsonElement? e)
        {
            this.e = e;
        }

        public static JSONNode Parse(string aJSON)
        {
            using (JsonDocument doc = JsonDocument.Parse(aJSON))
            {
                return new JSONNode(doc.RootElement.Clone());
            }
        }

        public JSONNode this[int aIndex]
        {
            get
            {
                if (e is JsonElement a && a.ValueKind == JsonValueKind.Array && aIndex >= 0 && aIndex < a.GetArrayLength())
                {
                    return new JSONNode(a[aIndex]);
                }
                return new JSONNode(null);
            }
        }

        public JSONNode this[string aKey]
        {
            get
            {
                if (e is JsonElement o && o.ValueKind == JsonValueKind.Object && o.TryGetProperty(aKey, out JsonElement v))
                {
                    return new JSONNode(v);
                }
                return new JSONNode(null);
            }
        }

        public string Value
        {
            get
            {
                if (e is not JsonElement x)
                {
                    return "";
                }
                switch (x.ValueKind)
                {
                    case JsonValueKind.String:
                        return x.GetString();
                    case JsonValueKind.Array:
                    case JsonValueKind.Object:
                        return "";
                    default:
                        // SimpleJSON builds a number's Value from its double, so 1.50 reads "1.5"
                        // there, while here it keeps the raw text "1.50".
                        return x.GetRawText();
                }
            }
        }

        public int Count
        {
            get
            {
                if (e is JsonElement x && x.ValueKind == JsonValueKind.Array)
                {
                    return x.GetArrayLength();
                }
                if (e is JsonElement o && o.ValueKind == JsonValueKind.Object)
                {
                    return o.EnumerateObject().Count();
                }
                return 0;
            }
        }

        /// <summary>
        /// SimpleJSON's ToString writes the node out again in compact form; this one returns the
        /// parsed text as written, spacing included.
        /// </summary>
        public override string ToString()
        {
            return e is JsonElement x ? x.GetRawText() : "";
        }
    }

    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }
}
