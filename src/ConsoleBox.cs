/*
 * Appends colored lines to a WPF RichTextBox, one Paragraph per call, and scrolls to the end after
 * each one. Each level has two overloads. The plain-string overload colors the whole line. The
 * DebugMessag overload puts a timestamp and an optional tag in front in black, and colors only the
 * message text with the level color. Every call first empties the whole document once it holds
 * more than 65535 blocks, which bounds memory during long runs.
 */
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;


namespace FenlaDor
{
    public class ConsoleBox
    {
        /// <summary>
        /// Every method uses this control without dispatching, so callers must already be on its UI
        /// thread. MainWindow.WriteMsg makes sure of this.
        /// </summary>
        private RichTextBox rtb;
        public ConsoleBox(RichTextBox richTextBox)
        {
            rtb = richTextBox;
        }
        /// <summary>
        /// Plain-string overloads add no timestamp or tag, and the paragraph color applies to the
        /// whole line.
        /// </summary>
        public void Error(string str)
        {
            // Clearing drops all history at once rather than trimming the oldest blocks, so the
            // new paragraph becomes the first block.
            if(rtb.Document.Blocks.Count > 65535) rtb.Document.Blocks.Clear();
            Paragraph p1 = new Paragraph();
            Run r1 = new Run(str);
            p1.Foreground = Brushes.Red;
            p1.Inlines.Add(r1);
            rtb.Document.Blocks.Add(p1);
            // Scrolling after each add keeps the newest line in view.
            rtb.ScrollToEnd();
        }
        public void Error(DebugMessag msg)
        {
            if (rtb.Document.Blocks.Count > 65535) rtb.Document.Blocks.Clear();
            Run r1 = new Run(msg.msg);
            Paragraph p1 = new Paragraph();
            // The prefix runs set their own Black foreground, which overrides the paragraph color
            // set below, so only the message run shows red. With tag "SystemMessage" the line
            // reads: timestamp, a colon and two spaces, "[SystemMessage] -> ", then the text.
            p1.Inlines.Add(new Run(Other.TimeStampToString(msg.time) + ":  ") { Foreground = Brushes.Black });
            // An empty tag drops the bracketed part, leaving only the timestamp prefix and the
            // text.
            if (msg.tag != "")
                p1.Inlines.Add(new Run($"[{msg.tag}] -> ") { Foreground = Brushes.Black });
            p1.Inlines.Add(r1);
            p1.Foreground = Brushes.Red;
            rtb.Document.Blocks.Add(p1);
            rtb.ScrollToEnd();
        }
        public void Warning(string str)
        {
            if (rtb.Document.Blocks.Count > 65535) rtb.Document.Blocks.Clear();
            var r1 = new Run(str);
            Paragraph p1 = new Paragraph();
            p1.Inlines.Add(r1);
            p1.Foreground = Brushes.Orange;
            rtb.Document.Blocks.Add(p1);
            rtb.ScrollToEnd();
        }
        /// <summary>
        /// Same layout as the DebugMessag Error overload; only the paragraph color differs, here
        /// Orange.
        /// </summary>
        public void Warning(DebugMessag msg)
        {
            if (rtb.Document.Blocks.Count > 65535) rtb.Document.Blocks.Clear();
            var r1 = new Run(msg.msg);
            Paragraph p1 = new Paragraph();
            p1.Inlines.Add(new Run(Other.TimeStampToString(msg.time) + ":  ") { Foreground = Brushes.Black });
            if (msg.tag != "")
                p1.Inlines.Add(new Run($"[{msg.tag}] -> ") { Foreground = Brushes.Black });
            p1.Inlines.Add(r1);
            p1.Foreground = Brushes.Orange;
            rtb.Document.Blocks.Add(p1);
            rtb.ScrollToEnd();
        }
        public void Success(string str)
        {
            if (rtb.Document.Blocks.Count > 65535) rtb.Document.Blocks.Clear();
            Run r1 = new Run(str);
            Paragraph p1 = new Paragraph();
            p1.Inlines.Add(r1);
            p1.Foreground = Brushes.Green;
            rtb.Document.Blocks.Add(p1);
            rtb.ScrollToEnd();
        }
        public void Success(DebugMessag msg)
        {
            if (rtb.Document.Blocks.Count > 65535) rtb.Document.Blocks.Clear();
            var r1 = new Run(msg.msg);
            Paragraph p1 = new Paragraph();
            p1.Inlines.Add(new Run(Other.TimeStampToString(msg.time) + ":  ") { Foreground = Brushes.Black });
            if (msg.tag != "")
                p1.Inlines.Add(new Run($"[{msg.tag}] -> ") { Foreground = Brushes.Black });
            p1.Inlines.Add(r1);
            p1.Foreground = Brushes.Green;
            rtb.Document.Blocks.Add(p1);
            rtb.ScrollToEnd();
        }
        public void General(string str)
        {
            if (rtb.Document.Blocks.Count > 65535) rtb.Document.Blocks.Clear();
            var r1 = new Run(str);
            Paragraph p1 = new Paragraph();
            p1.Inlines.Add(r1);
            p1.Foreground = Brushes.Black;
            rtb.Document.Blocks.Add(p1);
            rtb.ScrollToEnd();
        }
        /// <summary>
        /// The paragraph is also Black here, so the whole line shows in one color.
        /// </summary>
        public void General(DebugMessag msg)
        {
            if (rtb.Document.Blocks.Count > 65535) rtb.Document.Blocks.Clear();
            var r1 = new Run(msg.msg);
            Paragraph p1 = new Paragraph();
            p1.Inlines.Add(new Run(Other.TimeStampToString(msg.time) + ":  ") { Foreground = Brushes.Black });
            if (msg.tag != "")
                p1.Inlines.Add(new Run($"[{msg.tag}] -> ") { Foreground = Brushes.Black });
            p1.Inlines.Add(r1);
            p1.Foreground = Brushes.Black;
            rtb.Document.Blocks.Add(p1);
            rtb.ScrollToEnd();
        }
        /// <summary>
        /// Follows the same pattern as the other levels, with DarkKhaki as the level color.
        /// </summary>
        public void info(string str)
        {
            if (rtb.Document.Blocks.Count > 65535) rtb.Document.Blocks.Clear();
            Run r1 = new Run(str);
            Paragraph p1 = new Paragraph();
            p1.Inlines.Add(r1);
            p1.Foreground = Brushes.DarkKhaki;
            rtb.Document.Blocks.Add(p1);
            rtb.ScrollToEnd();
        }
        public void info(DebugMessag msg)
        {
            if (rtb.Document.Blocks.Count > 65535) rtb.Document.Blocks.Clear();
            var r1 = new Run(msg.msg);
            Paragraph p1 = new Paragraph();
            p1.Inlines.Add(new Run(Other.TimeStampToString(msg.time) + ":  ") { Foreground = Brushes.Black });
            if (msg.tag != "")
                p1.Inlines.Add(new Run($"[{msg.tag}] -> ") { Foreground = Brushes.Black });
            p1.Inlines.Add(r1);
            p1.Foreground = Brushes.DarkKhaki;
            rtb.Document.Blocks.Add(p1);
            rtb.ScrollToEnd();
        }
    }
}
