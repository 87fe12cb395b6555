// Stand-in for FullSerializer's fsResult (part of the library core the first commit lacks): the outcome of
// a (de)serialization, success or failure, with its warning and error messages; results add up.
using System;
using System.Collections.Generic;

namespace FullSerializer
{
    public struct fsResult
    {
        private bool _success;
        private List<string> _messages;

        public static readonly fsResult Success = new fsResult { _success = true };

        public static fsResult Fail(string warning)
        {
            return new fsResult { _success = false, _messages = new List<string> { warning } };
        }

        public static fsResult operator +(fsResult a, fsResult b)
        {
            var messages = new List<string>();
            if (a._messages != null) messages.AddRange(a._messages);
            if (b._messages != null) messages.AddRange(b._messages);
            return new fsResult { _success = a._success && b._success, _messages = messages };
        }

        public bool Failed
        {
            get { return !_success; }
        }

        public bool Succeeded
        {
            get { return _success; }
        }

        public bool HasWarnings
        {
            get { return _messages != null && _messages.Count > 0; }
        }

        public string FormattedMessages
        {
            get { return _messages == null ? string.Empty : string.Join(",\n", _messages.ToArray()); }
        }

        // Throws when the operation failed or produced any warning.
        public fsResult AssertSuccessWithoutWarnings()
        {
            if (Failed || HasWarnings)
            {
                throw new Exception(FormattedMessages);
            }
            return this;
        }
    }
}
