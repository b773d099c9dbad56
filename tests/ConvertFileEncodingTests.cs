/*
 * Checks that Dispatcher12 rewrites a text file in place from a chosen source encoding to a target
 * encoding. Convert builds one dispatcher on a two-item status strip and returns its string
 * result, which is empty on success and names the encoding when one is unknown; each test then
 * reads the file's bytes back.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace MT_Normalizer.Tests
{
    public class ConvertFileEncodingTests
    {
        const string Text = "中文と日本語 text\r\n";

        static StatusStrip Strip() => TestFiles.Status_Strip(2);

        // As Form12's pv: one Dispatcher12 per file.
        static string Convert(string file, string source, string target, StatusStrip strip = null)
        {
            // A strip passed in lets the caller read items 0 and 1 after the run; without one a
            // fresh strip is used.
            var dispatcher = new Dispatcher12 { statusstrip = strip ?? Strip(), progress = "1/1", sourceencoding = source, targetencoding = target };
            return dispatcher.Run<string>(file);
        }

        static string NewFile(byte[] bytes)
        {
            string file = Path.Combine(TestFiles.NewFolder(), "a.txt");
            File.WriteAllBytes(file, bytes);
            return file;
        }

        [Fact]
        public void Gb2312File_BecomesUtf8WithBom_SameText()
        {
            string file = NewFile(Encoding.GetEncoding("gb2312").GetBytes("中文 text"));
            var strip = Strip();

            // Target "utf-8" writes the three-byte UTF-8 preamble before the text, and the strip
            // shows the progress in item 0 and the file name in item 1.
            Assert.Equal("", Convert(file, "gb2312", "utf-8", strip));
            Assert.Equal(new UTF8Encoding(true).GetPreamble(), File.ReadAllBytes(file).Take(3));
            Assert.Equal("中文 text", File.ReadAllText(file, Encoding.UTF8));
            Assert.Equal("1/1", strip.Items[0].Text);
            Assert.Equal("a.txt", strip.Items[1].Text);
        }

        [Fact]
        public void DefaultOnBothSides_ReadsUtf8_WritesUtf8WithoutBom()
        {
            string file = NewFile(Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes(Text)).ToArray());

            // With (DEFAULT) on both sides the input's preamble is dropped, leaving only the
            // encoded text.
            Assert.Equal("", Convert(file, "(DEFAULT)", "(DEFAULT)"));
            Assert.Equal(Encoding.UTF8.GetBytes(Text), File.ReadAllBytes(file));
        }

        [Fact]
        public void ByteOrderMark_WinsOverChosenSourceEncoding()
        {
            string file = NewFile(Encoding.Unicode.GetPreamble().Concat(Encoding.Unicode.GetBytes(Text)).ToArray());

            // The UTF-16 preamble makes the file read as UTF-16 even though gb2312 was chosen; the
            // result is plain shift_jis bytes with no preamble.
            Assert.Equal("", Convert(file, "gb2312", "shift_jis"));
            Assert.Equal(Encoding.GetEncoding("shift_jis").GetBytes(Text), File.ReadAllBytes(file));
        }

        [Fact]
        public void UnknownEncoding_ReturnsErrorText_AndLeavesFile()
        {
            string file = NewFile(Encoding.UTF8.GetBytes(Text));

            // The returned text contains the unknown name, and the file keeps exactly the bytes it
            // had.
            Assert.Contains("no-such-encoding", Convert(file, "no-such-encoding", "(DEFAULT)"));
            Assert.Equal(Encoding.UTF8.GetBytes(Text), File.ReadAllBytes(file));
        }
    }
}
