// Stand-in for MiniJSON, which no registry serves: Deserialize hands on to System.Text.Json and
// returns what MiniJSON returns: Dictionary<string, object>, List<object>, string, long or double,
// bool, or null (also for text that is not JSON).
using System.Linq;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null)
                return null;
            try
            {
                using (JsonDocument document = JsonDocument.Parse(json))
                    return Value(document.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object Value(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Value(p.Value));
                case JsonValueKind.Array: return e.EnumerateArray().Select(Value).ToList();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
