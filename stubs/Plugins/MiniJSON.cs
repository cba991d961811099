// Stands in for MiniJSON as bundled with the Amplitude SDK, handing on to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AmplitudeNS.MiniJSON
{
    public static class Json
    {
        /// <summary>
        /// Objects come back as Dictionary&lt;string, object&gt;, arrays as List&lt;object&gt;, whole
        /// numbers as int when they fit and long otherwise, other numbers as double. Text that is
        /// not JSON throws; null text gives null.
        /// </summary>
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }

            using (JsonTextReader reader = new JsonTextReader(new StringReader(json)))
            {
                // Strings that look like dates must stay strings, as MiniJSON leaves them.
                reader.DateParseHandling = DateParseHandling.None;
                reader.FloatParseHandling = FloatParseHandling.Double;

                JToken token = JToken.ReadFrom(reader);

                // Text after the first value throws here, whereas MiniJSON parses one value and
                // ignores whatever follows it.
                if (reader.Read())
                {
                    throw new JsonReaderException("Unexpected text after the JSON value.");
                }

                return ToPlainObject(token);
            }
        }

        /// <summary>
        /// Writes IDictionary as an object, IList as an array, and strings, bools and numbers as
        /// themselves; anything else is written as its ToString() text.
        /// </summary>
        public static string Serialize(object obj)
        {
            using (StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture))
            {
                using (JsonTextWriter writer = new JsonTextWriter(stringWriter))
                {
                    WriteValue(writer, obj);
                }

                return stringWriter.ToString();
            }
        }

        private static object ToPlainObject(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    Dictionary<string, object> dictionary = new Dictionary<string, object>();
                    foreach (JProperty property in ((JObject)token).Properties())
                    {
                        dictionary[property.Name] = ToPlainObject(property.Value);
                    }
                    return dictionary;

                case JTokenType.Array:
                    List<object> list = new List<object>();
                    foreach (JToken item in (JArray)token)
                    {
                        list.Add(ToPlainObject(item));
                    }
                    return list;

                case JTokenType.Integer:
                    object value = ((JValue)token).Value;
                    if (value is BigInteger)
                    {
                        return (double)(BigInteger)value;
                    }
                    long number = Convert.ToInt64(value, CultureInfo.InvariantCulture);
                    // A whole number that fits in int comes back here as a boxed int, whereas
                    // MiniJSON gives long for every whole number, so a caller that unboxes such a
                    // value as long fails here but not with MiniJSON.
                    if (number >= int.MinValue && number <= int.MaxValue)
                    {
                        return (int)number;
                    }
                    return number;

                case JTokenType.Float:
                    return Convert.ToDouble(((JValue)token).Value, CultureInfo.InvariantCulture);

                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;

                default:
                    return ((JValue)token).Value;
            }
        }

        private static void WriteValue(JsonTextWriter writer, object value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else if (value is string)
            {
                writer.WriteValue((string)value);
            }
            else if (value is bool)
            {
                writer.WriteValue((bool)value);
            }
            else if (value is IDictionary)
            {
                writer.WriteStartObject();
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    writer.WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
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
                writer.WriteValue(value.ToString());
            }
            else if (value is int || value is long || value is short || value is sbyte || value is byte || value is uint || value is ushort)
            {
                writer.WriteValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            else if (value is ulong)
            {
                writer.WriteValue((ulong)value);
            }
            else if (value is float)
            {
                writer.WriteValue((float)value);
            }
            else if (value is double)
            {
                writer.WriteValue((double)value);
            }
            else if (value is decimal)
            {
                writer.WriteValue((decimal)value);
            }
            else
            {
                writer.WriteValue(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }
    }
}
