/*
 * Decodes a byte array into a string using the caller's encoding.
 */
using System.Text;

namespace FenlaDor
{
    public static class BytesHelper
    {
        public static string ToStr(byte[] data, Encoding encoding)
        {
            return encoding.GetString(data);
        }
    }
}
