// Stand-in for FullSerializer's fsJsonParser (part of the library core the first commit lacks): reads JSON
// text into fsData; the tokenizing is done by Newtonsoft.Json. Numbers with a fraction or exponent are
// doubles, the others Int64.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
    /// <summary>
    /// Reads the text with Newtonsoft's JToken reader and converts the token tree into fsData
    /// recursively, so fsData itself never holds Newtonsoft types.
    /// </summary>
    public static class fsJsonParser
    {
        // Throws when the text is not valid JSON.
        public static fsData Parse(string input)
        {
            // Null and empty text are rejected up front instead of becoming a null fsData.
            if (string.IsNullOrEmpty(input))
            {
                throw new Exception("No input");
            }
            try
            {
                using (var reader = new JsonTextReader(new StringReader(input)))
                {
                    // Without this, a string that looks like an ISO date would arrive as a Date
                    // token and fall into the null branch of Convert. With it, such strings stay
                    // strings.
                    reader.DateParseHandling = DateParseHandling.None;
                    // Fractional numbers become double rather than decimal, matching how fsData
                    // stores them.
                    reader.FloatParseHandling = FloatParseHandling.Double;
                    return Convert(JToken.ReadFrom(reader));
                }
            }
            catch (JsonException e)
            {
                // Reader errors are rethrown as a plain Exception, keeping the Newtonsoft
                // exception as the inner exception.
                throw new Exception("Error while parsing JSON: " + e.Message, e);
            }
        }

        private static fsData Convert(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    // Keys compare ordinally, so "Name" and "name" are distinct members.
                    var dict = new Dictionary<string, fsData>(StringComparer.Ordinal);
                    foreach (var property in ((JObject)token).Properties())
                    {
                        dict[property.Name] = Convert(property.Value);
                    }
                    return new fsData(dict);
                case JTokenType.Array:
                    var list = new List<fsData>();
                    foreach (var item in (JArray)token)
                    {
                        list.Add(Convert(item));
                    }
                    return new fsData(list);
                case JTokenType.Integer:
                    object value = ((JValue)token).Value;
                    // Integers that fit a long stay Int64. Larger ones, e.g. 9223372036854775808,
                    // arrive as a BigInteger and are stored as a double, losing precision.
                    if (value is long)
                    {
                        return new fsData((long)value);
                    }
                    return new fsData((double)token);
                case JTokenType.Float:
                    return new fsData((double)token);
                case JTokenType.String:
                    return new fsData((string)token);
                case JTokenType.Boolean:
                    return new fsData((bool)token);
                // JSON null and every other token kind become the null fsData.
                default:
                    return new fsData();
            }
        }
    }
}
