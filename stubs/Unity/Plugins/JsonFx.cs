// Stand-in for the JsonFx JSON library (JsonFx.Json): only the members the game calls. It hands
// on to System.Text.Json, with public fields included, read-only properties left out and enums
// written by name.
using System.Text.Json;
using System.Text.Json.Serialization;

namespace JsonFx.Json
{
    internal static class JsonSettings
    {
        internal static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            IgnoreReadOnlyProperties = true,
            Converters = { new JsonStringEnumConverter() }
        };
    }

    public static class JsonReader
    {
        public static T Deserialize<T>(string value) { return JsonSerializer.Deserialize<T>(value, JsonSettings.Options); }
    }

    public static class JsonWriter
    {
        public static string Serialize(object value) { return JsonSerializer.Serialize(value, value.GetType(), JsonSettings.Options); }
    }
}
