/*
 * Feeds JSON text through BytesHelper.ToStr and Json.NET into DebugMessag, then checks type
 * mapping, the formatted log line and the default time.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using Xunit;

namespace FenlaDor.Tests
{
    public class MessageTests
    {
        private static DebugMessag Receive(string json)
        {
            var str = BytesHelper.ToStr(Encoding.UTF8.GetBytes(json), Encoding.UTF8);
            return JsonConvert.DeserializeObject<DebugMessag>(str);
        }

        [Fact]
        public void DatagramBecomesLogLine()
        {
            var msg = Receive("{\"msg\":\"disk full\",\"msgtype\":3,\"time\":1700000000,\"tag\":\"db\"}");
            Assert.Equal(DebugMessag.type.Error, msg.msgtype);
            // Building the expected text with TimeStampToString keeps the assertion valid in any
            // local time zone.
            Assert.Equal($"{Other.TimeStampToString(1700000000)} [db] disk full", msg.ToString());
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d \[db\] disk full$", msg.ToString());

            // With zero time and an empty tag, only the message text is expected.
            Assert.Equal("bare", Receive("{\"msg\":\"bare\",\"time\":0,\"tag\":\"\"}").ToString());

            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            msg = Receive("{\"msg\":\"hello\",\"msgtype\":2,\"tag\":\"demo\"}");
            // A missing time should become roughly now; five seconds absorbs the gap between
            // reading the clock and decoding.
            Assert.InRange(msg.time, now - 5, now + 5);
        }
    }
}
