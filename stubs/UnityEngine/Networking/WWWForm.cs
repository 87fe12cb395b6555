// Stand-in for Unity's UnityEngine.WWWForm: keeps the fields and gives them as an
// application/x-www-form-urlencoded body, as Unity sends a form without binary parts.
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            // A null value is stored here as an empty field, unlike Unity's WWWForm, which passes
            // the value to Encoding.GetBytes and so throws ArgumentNullException.
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
        }

        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> result = new Dictionary<string, string>();
                result["Content-Type"] = "application/x-www-form-urlencoded";
                return result;
            }
        }

        public byte[] data
        {
            get
            {
                StringBuilder body = new StringBuilder();
                foreach (KeyValuePair<string, string> field in fields)
                {
                    if (body.Length > 0)
                    {
                        body.Append('&');
                    }
                    body.Append(WebUtility.UrlEncode(field.Key)).Append('=').Append(WebUtility.UrlEncode(field.Value));
                }
                return Encoding.UTF8.GetBytes(body.ToString());
            }
        }
    }
}
