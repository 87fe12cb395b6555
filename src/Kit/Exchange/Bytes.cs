// Byte conversions for the socket kit's logs: a payload written as hexadecimal pairs.
using System.Text;

namespace Kit.Exchange
{
    public static class Bytes
    {
        public static string ToHex(byte[] bytes)
        {
            if (bytes == null)
            {
                return string.Empty;
            }
            StringBuilder builder = new StringBuilder(bytes.Length * 3);
            for (int i = 0; i < bytes.Length; i++)
            {
                if (i > 0)
                {
                    builder.Append(' ');
                }
                builder.Append(bytes[i].ToString("X2"));
            }
            return builder.ToString();
        }
    }
}
