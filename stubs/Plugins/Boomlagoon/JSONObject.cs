// Stand-in for the Boomlagoon JSON plug-in: JSONObject, JSONArray and JSONValue read through System.Text.Json.
using System.Text.Json;

namespace Boomlagoon.JSON
{
    /// <summary>A parsed JSON object.</summary>
    public class JSONObject
    {
        readonly JsonElement element;

        internal JSONObject(JsonElement element) => this.element = element;

        /// <summary>Parses an object; null when the text is not a valid JSON object.</summary>
        public static JSONObject Parse(string jsonString)
        {
            if (string.IsNullOrEmpty(jsonString))
            {
                return null;
            }
            try
            {
                using (JsonDocument document = JsonDocument.Parse(jsonString))
                {
                    return document.RootElement.ValueKind == JsonValueKind.Object ? new JSONObject(document.RootElement.Clone()) : null;
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>The string under key (a number's text for a number); null if missing or of another kind.</summary>
        public string GetString(string key) => Get(key).Str;

        /// <summary>The boolean under key; false if missing or not a boolean.</summary>
        public bool GetBoolean(string key) => Get(key).Boolean;

        /// <summary>The number under key; NaN if missing or not a number.</summary>
        public double GetNumber(string key) => Get(key).Number;

        /// <summary>The array under key; null if missing or not an array.</summary>
        public JSONArray GetArray(string key) =>
            element.TryGetProperty(key, out JsonElement value) && value.ValueKind == JsonValueKind.Array ? new JSONArray(value) : null;

        JSONValue Get(string key) => new JSONValue(element.TryGetProperty(key, out JsonElement value) ? value : default);

        public override string ToString() => element.GetRawText();
    }

    /// <summary>A parsed JSON array.</summary>
    public class JSONArray
    {
        readonly JsonElement element;

        internal JSONArray(JsonElement element) => this.element = element;

        public int Length => element.GetArrayLength();

        public JSONValue this[int index] => new JSONValue(element[index]);
    }

    /// <summary>One JSON value; the member matching its kind is set.</summary>
    public class JSONValue
    {
        readonly JsonElement element;

        internal JSONValue(JsonElement element) => this.element = element;

        /// <summary>The object, or null.</summary>
        public JSONObject Obj => element.ValueKind == JsonValueKind.Object ? new JSONObject(element) : null;

        /// <summary>The string (a number's text for a number), or null.</summary>
        public string Str
        {
            get
            {
                switch (element.ValueKind)
                {
                    case JsonValueKind.String:
                        return element.GetString();
                    case JsonValueKind.Number:
                        return element.GetRawText();
                    default:
                        return null;
                }
            }
        }

        /// <summary>The number, or NaN.</summary>
        public double Number => element.ValueKind == JsonValueKind.Number ? element.GetDouble() : double.NaN;

        /// <summary>The boolean, or false.</summary>
        public bool Boolean => element.ValueKind == JsonValueKind.True;
    }
}
