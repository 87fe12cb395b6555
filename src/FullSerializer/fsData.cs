// Stand-in for FullSerializer's fsData (part of the library core the first commit lacks): one JSON value,
// null, bool, double, Int64, string, object or array.
using System;
using System.Collections.Generic;

namespace FullSerializer
{
    /// <summary>
    /// Holds one JSON value in a single object field. The runtime type of that field is the only
    /// tag, so Type and every As accessor inspect it rather than a stored kind.
    /// </summary>
    public sealed class fsData
    {
        private object _value;

        /// <summary>
        /// The parameterless constructor makes JSON null, which IsNull and Type both detect by the
        /// null field.
        /// </summary>
        public fsData()
        {
            _value = null;
        }

        public fsData(bool boolean)
        {
            _value = boolean;
        }

        public fsData(double f)
        {
            _value = f;
        }

        public fsData(Int64 i)
        {
            _value = i;
        }

        public fsData(string str)
        {
            _value = str;
        }

        public fsData(Dictionary<string, fsData> dict)
        {
            _value = dict;
        }

        public fsData(List<fsData> list)
        {
            _value = list;
        }

        /// <summary>
        /// The constructors accept only seven kinds. So anything that is not null, double, Int64,
        /// bool, string or a dictionary must be the List&lt;fsData&gt;, and the last branch reports
        /// Array without checking.
        /// </summary>
        public fsDataType Type
        {
            get
            {
                if (_value == null) return fsDataType.Null;
                if (_value is double) return fsDataType.Double;
                if (_value is Int64) return fsDataType.Int64;
                if (_value is bool) return fsDataType.Boolean;
                if (_value is string) return fsDataType.String;
                if (_value is Dictionary<string, fsData>) return fsDataType.Object;
                return fsDataType.Array;
            }
        }

        public bool IsNull
        {
            get { return _value == null; }
        }

        // An Int64 is also read as a double (a whole number written without a decimal point).
        public double AsDouble
        {
            get
            {
                if (_value is Int64)
                {
                    return (Int64)_value;
                }
                return Cast<double>();
            }
        }

        /// <summary>
        /// Unlike AsDouble, this and the other accessors do no conversion. AsInt64 on a value
        /// holding 1.5 throws, and so do AsString on 42 and AsBool on null.
        /// </summary>
        public Int64 AsInt64
        {
            get { return Cast<Int64>(); }
        }

        public bool AsBool
        {
            get { return Cast<bool>(); }
        }

        public string AsString
        {
            get { return Cast<string>(); }
        }

        public Dictionary<string, fsData> AsDictionary
        {
            get { return Cast<Dictionary<string, fsData>>(); }
        }

        public List<fsData> AsList
        {
            get { return Cast<List<fsData>>(); }
        }

        private T Cast<T>()
        {
            if (_value is T)
            {
                return (T)_value;
            }
            // The message embeds the value's compact JSON, e.g. "Unable to cast <1.5> (with type =
            // Double) to type System.Int64".
            throw new InvalidCastException("Unable to cast <" + this + "> (with type = " + Type + ") to type " + typeof(T));
        }

        public override string ToString()
        {
            // Printing goes through fsJsonPrinter, so a double 2 shows as 2.0 and Double stays
            // distinguishable from Int64 in messages.
            return fsJsonPrinter.CompressedJson(this);
        }
    }
}
