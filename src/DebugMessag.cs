/*
 * Describes one log entry, whether built locally or deserialized from a datagram, and formats it
 * as a single text line for log files.
 */
using System.Linq;
using System.Text;

namespace FenlaDor
{
    public class DebugMessag
    {
        public string msg { get; set; } = "";
        public type msgtype { get; set; }
        public enum type
        {
            Normal,
            Info,
            Success,
            Error,
            Warning,
        }
        /// <summary>
        /// Set when the object is constructed, so locally built messages get the current stamp.
        /// Deserialized JSON that carries time overwrites it. A value of 0 or less makes ToString
        /// leave out the time prefix.
        /// </summary>
        public int time { get; set; } = Other.TimeStamp();
        public string tag { get; set; } = "";

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            if (time > 0)
                builder.Append($"{Other.TimeStampToString(time)} ");
            if (tag != "")
                builder.Append($"[{tag}] ");
            builder.Append(msg);
            return builder.ToString();
        }
    }
}
