// Stand-in for FullSerializer's fsJsonPrinter (part of the library core the first commit lacks): writes
// fsData as JSON text without whitespace. Doubles always carry a decimal point so they read back as doubles.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Newtonsoft.Json;

namespace FullSerializer
{
    /// <summary>
    /// Recursively appends each value to one StringBuilder. Its output is what fsData.ToString
    /// returns, and it reads back through fsJsonParser with the same Int64/double split.
    /// </summary>
    public static class fsJsonPrinter
    {
        public static string CompressedJson(fsData data)
        {
            var builder = new StringBuilder();
            Write(builder, data);
            return builder.ToString();
        }

        private static void Write(StringBuilder builder, fsData data)
        {
            switch (data.Type)
            {
                case fsDataType.Null:
                    builder.Append("null");
                    break;
                case fsDataType.Boolean:
                    builder.Append(data.AsBool ? "true" : "false");
                    break;
                case fsDataType.Int64:
                    // Invariant culture keeps the digits free of group separators and
                    // locale-specific signs.
                    builder.Append(data.AsInt64.ToString(CultureInfo.InvariantCulture));
                    break;
                case fsDataType.Double:
                    builder.Append(DoubleToString(data.AsDouble));
                    break;
                case fsDataType.String:
                    // JsonConvert.ToString quotes and escapes the text, e.g. a newline becomes \n.
                    // Object keys go through the same call.
                    builder.Append(JsonConvert.ToString(data.AsString));
                    break;
                case fsDataType.Object:
                    builder.Append('{');
                    bool first = true;
                    // Members are written in the dictionary's enumeration order, without sorting.
                    foreach (KeyValuePair<string, fsData> entry in data.AsDictionary)
                    {
                        if (!first) builder.Append(',');
                        first = false;
                        builder.Append(JsonConvert.ToString(entry.Key));
                        builder.Append(':');
                        Write(builder, entry.Value);
                    }
                    builder.Append('}');
                    break;
                case fsDataType.Array:
                    builder.Append('[');
                    for (int i = 0; i < data.AsList.Count; i++)
                    {
                        if (i > 0) builder.Append(',');
                        Write(builder, data.AsList[i]);
                    }
                    builder.Append(']');
                    break;
            }
        }

        private static string DoubleToString(double d)
        {
            // Non-finite values are written as the bare tokens NaN, Infinity and -Infinity, not as
            // quoted strings.
            if (double.IsNaN(d)) return "NaN";
            if (double.IsPositiveInfinity(d)) return "Infinity";
            if (double.IsNegativeInfinity(d)) return "-Infinity";
            // "R" gives text that parses back to the same double. If that text has no point or
            // exponent, ".0" is appended: 3 becomes "3.0" while 1E+20 stays as is, so the parser
            // reads a Double and not an Int64.
            string s = d.ToString("R", CultureInfo.InvariantCulture);
            if (s.IndexOf('.') < 0 && s.IndexOf('E') < 0 && s.IndexOf('e') < 0)
            {
                s += ".0";
            }
            return s;
        }
    }
}
