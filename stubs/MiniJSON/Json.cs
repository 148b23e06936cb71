// Stand-in for MiniJSON.Json (small JSON helper bundled with Unity plugins, not available here):
// the same two calls and value shapes (Dictionary<string, object>, List<object>, long, double,
// bool, string, null), handed on to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        /// <summary>
        /// Parses a JSON text into Dictionary&lt;string, object&gt;, List&lt;object&gt;, long, double,
        /// bool, string or null. Returns null for null, empty or malformed text.
        /// </summary>
        public static object Deserialize(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }

            try
            {
                using (JsonDocument document = JsonDocument.Parse(json))
                {
                    return ToObject(document.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>
        /// Writes dictionaries, lists, strings, numbers, bools and null as JSON; any other value is
        /// written as the string of its ToString(), as MiniJSON does.
        /// </summary>
        public static string Serialize(object obj)
        {
            var options = new JsonWriterOptions
            {
                Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
                SkipValidation = true
            };

            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream, options))
                {
                    WriteValue(writer, obj);
                }
                return System.Text.Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        static object ToObject(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                {
                    var dict = new Dictionary<string, object>();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        dict[property.Name] = ToObject(property.Value);
                    }
                    return dict;
                }
                case JsonValueKind.Array:
                {
                    var list = new List<object>();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        list.Add(ToObject(item));
                    }
                    return list;
                }
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                {
                    // Whole numbers written without a fraction or exponent are long, the rest double.
                    string raw = element.GetRawText();
                    long whole;
                    // MiniJSON looks only for a '.', so for text such as 1e3, or a whole number
                    // beyond the long range, its long parse fails and it gives 0; this stub gives
                    // a double.
                    if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && element.TryGetInt64(out whole))
                    {
                        return whole;
                    }
                    return element.GetDouble();
                }
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        static void WriteValue(Utf8JsonWriter writer, object value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
            }
            else if (value is string)
            {
                writer.WriteStringValue((string)value);
            }
            else if (value is bool)
            {
                writer.WriteBooleanValue((bool)value);
            }
            else if (value is IDictionary)
            {
                writer.WriteStartObject();
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    writer.WritePropertyName(entry.Key.ToString());
                    WriteValue(writer, entry.Value);
                }
                writer.WriteEndObject();
            }
            else if (value is IList)
            {
                writer.WriteStartArray();
                foreach (object item in (IList)value)
                {
                    WriteValue(writer, item);
                }
                writer.WriteEndArray();
            }
            else if (value is char)
            {
                writer.WriteStringValue(value.ToString());
            }
            else if (value is float)
            {
                float single = (float)value;
                if (float.IsNaN(single) || float.IsInfinity(single))
                {
                    WriteDouble(writer, single);
                }
                else
                {
                    writer.WriteNumberValue(single);
                }
            }
            else if (value is double)
            {
                WriteDouble(writer, (double)value);
            }
            else if (value is decimal)
            {
                // MiniJSON converts a decimal to double before writing it; this stub writes the
                // decimal's own digits.
                writer.WriteNumberValue((decimal)value);
            }
            else if (value is ulong)
            {
                writer.WriteNumberValue((ulong)value);
            }
            else if (value is int || value is uint || value is long || value is sbyte
                || value is byte || value is short || value is ushort)
            {
                writer.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            else
            {
                writer.WriteStringValue(value.ToString());
            }
        }

        static void WriteDouble(Utf8JsonWriter writer, double value)
        {
            // JSON has no NaN or infinity; they go out as strings rather than breaking the text.
            if (double.IsNaN(value) || double.IsInfinity(value))
            {
                // MiniJSON writes NaN and infinity bare, which is not valid JSON; here they are
                // quoted.
                writer.WriteStringValue(value.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                writer.WriteNumberValue(value);
            }
        }
    }
}
