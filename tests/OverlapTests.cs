/*
 * Checks that Dispatcher8 appends each unit's target from a reference mxliff with the same unit
 * ids to the working file's target, joined by an escaped br tag. Run writes both files to separate
 * folders, sets skiplockedseg and the exception ids, and returns the merged content. The locked
 * unit u2 is left alone only when skiplockedseg is set. An id listed as an exception receives the
 * reference text with its inline tags removed.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace MT_Normalizer.Tests
{
    public class OverlapTests
    {
        // Unit u2 is locked; the reference (French) file has the same ids, u1 with an inline tag.
        static string Mxliff(string t1, string t2) =>
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<xliff xmlns:m=\"http://www.memsource.com/mxlf/2.0\" version=\"1.2\"><file><body>\n"
            + "<trans-unit id=\"u1\" xml:space=\"preserve\" m:trans-unit-id=\"u1\" m:locked=\"false\">\n<source>Hello</source>\n<target>" + t1 + "</target>\n</trans-unit>\n"
            + "<trans-unit id=\"u2\" xml:space=\"preserve\" m:trans-unit-id=\"u2\" m:locked=\"true\">\n<source>Fish &amp; chips</source>\n<target>" + t2 + "</target>\n</trans-unit>\n"
            + "</body></file></xliff>";

        static string Run(bool skiplocked, params string[] exceptions)
        {
            string dir = TestFiles.NewFolder();
            // The working file's upper-case extension must still be recognized. The two files sit
            // in different folders under the same name.
            string file = Path.Combine(dir, "a.MXLIFF"), reffile = Path.Combine(TestFiles.NewFolder(), "a.mxliff");
            File.WriteAllText(file, Mxliff("Hallo", "Fisch &amp; Pommes"));
            File.WriteAllText(reffile, Mxliff("Bonjour <x id=\"1\"/>monde", "Poisson &amp; frites"));
            var strip = TestFiles.Status_Strip(2);
            // As Form8's pv does.
            var dispatcher = new Dispatcher8 { statusstrip = strip, progress = "1/1", reffile = reffile, skiplockedseg = skiplocked, exceptionitems = new List<string>(exceptions) };
            string result = dispatcher.Run<string>(file);
            // The strip's second item shows the processed file's name as written.
            Assert.Equal("a.MXLIFF", strip.Items[1].Text);
            return result;
        }

        [Fact]
        public void BothTargetsGetTheReferenceText()
        {
            // The separator comes out escaped as &lt;br/&gt;, while the reference text, with its x
            // tag and &amp;, is copied as it stands.
            Assert.Equal(Mxliff("Hallo&lt;br/&gt;Bonjour <x id=\"1\"/>monde", "Fisch &amp; Pommes&lt;br/&gt;Poisson &amp; frites"), TestFiles.In_Turkish(() => Run(false)));
        }

        [Fact]
        public void LockedSegmentIsSkippedWhenAsked()
        {
            Assert.Equal(Mxliff("Hallo&lt;br/&gt;Bonjour <x id=\"1\"/>monde", "Fisch &amp; Pommes"), Run(true));
        }

        [Fact]
        public void ExceptionIdTakesTheReferenceTextWithoutTags()
        {
            Assert.Equal(Mxliff("Hallo&lt;br/&gt;Bonjour monde", "Fisch &amp; Pommes&lt;br/&gt;Poisson &amp; frites"), Run(false, "u1"));
        }
    }
}
