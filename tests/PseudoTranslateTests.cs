/*
 * Checks that Dispatcher6 replaces the targets of full-match and MT segments in an sdlxliff with a
 * mock of the source. Letters, spaces and punctuation become the mock character, capitalized for
 * an upper-case letter, while tags and digits stay. File_ builds a two-unit file from a source
 * text, seg-defs and targets, with '|' splitting the parts of the two units; Run's result is
 * compared with a file built the same way. In accurate mode the match types come from a reference
 * file instead of the file's own seg-defs.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace MT_Normalizer.Tests
{
    public class PseudoTranslateTests
    {
        const string Source1 = "Press <g id=\"5\">Save</g> 2 times.";
        /// <summary>
        /// Trace of Source1 with "x": "Press " gives "Xxxxxx", and the g tag stays with "Save" as
        /// "Xxxx". Then " 2 times." gives "x2xxxxxxx", nine characters with the 2 kept.
        /// </summary>
        const string Mock1 = "Xxxxxx<g id=\"5\">Xxxx</g>x2xxxxxxx";
        /// <summary>
        /// Trace of "Call 911." with "m": "Call " gives "Mmmmm", 911 stays, and the final period
        /// gives "m".
        /// </summary>
        const string Mock2 = "Mmmmm911m";

        // Segment 1 is a full match, 2 is MT, 3 neither (with these seg-defs).
        const string Defs = "<sdl:seg id=\"1\" conf=\"Translated\" origin=\"tm\" percent=\"100\"/><sdl:seg id=\"2\" conf=\"Draft\" origin=\"mt\"/>|<sdl:seg id=\"3\" conf=\"Draft\" origin=\"interactive\"/>";

        static string Seg(int mid, string text) => "<mrk mtype=\"seg\" mid=\"" + mid + "\">" + text + "</mrk>";

        static string Targets(string t1, string t2, string t3) =>
            "<target>" + Seg(1, t1) + " " + Seg(2, t2) + "</target>" + "|<target>" + Seg(3, t3) + "</target>";

        static string File_(string source2, string defs, string targets)
        {
            // Index 0 of each split belongs to unit u1 (segments 1 and 2) and index 1 to unit u2
            // (segment 3), so both strings need a '|'.
            string[] d = defs.Split('|'), t = targets.Split('|');
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<xliff xmlns:sdl=\"http://sdl.com/FileTypes/SdlXliff/1.0\"><file><body>\n"
                + "<trans-unit id=\"u1\">\n<seg-source>" + Seg(1, Source1) + " " + Seg(2, source2) + "</seg-source>\n" + t[0]
                + "\n<sdl:seg-defs>" + d[0] + "</sdl:seg-defs>\n</trans-unit>\n"
                + "<trans-unit id=\"u2\">\n<seg-source>" + Seg(3, "Hello &amp; bye") + "</seg-source>\n" + t[1]
                + "\n<sdl:seg-defs>" + d[1] + "</sdl:seg-defs>\n</trans-unit>\n</body></file></xliff>";
        }

        /// <summary>
        /// Segment 2's source "Call 911." is the text Mock2 traces; T1 to T3 are the targets before
        /// processing.
        /// </summary>
        static readonly string Original = File_("Call 911.", Defs, Targets("T1", "T2", "T3"));

        // As Form6's pv: one Dispatcher6 per file.
        static string Run(string content, string fullmock, string mtmock, string reffile, out StatusStrip strip, string name = "a.sdlxliff")
        {
            string file = Path.Combine(TestFiles.NewFolder(), name);
            File.WriteAllText(file, content);
            strip = TestFiles.Status_Strip(2);
            // Accurate mode is on exactly when a reference file is given.
            var dispatcher = new Dispatcher6 { statusstrip = strip, progress = "1/1", fullmock = fullmock, mtmock = mtmock, accuratemode = reffile != null, reffile = reffile };
            return dispatcher.Run<string>(file);
        }

        [Fact]
        public void FullMatchAndMTTargets_GetTheirMockOfTheSource_KeepingTagsAndDigits()
        {
            string result = Run(Original, "x", "m", null, out StatusStrip strip);

            // T3 stays because segment 3 is an interactive draft, neither a full match nor MT.
            Assert.Equal(File_("Call 911.", Defs, Targets(Mock1, Mock2, "T3")), result);
            Assert.Equal("1/1", strip.Items[0].Text);
            Assert.Equal("a.sdlxliff", strip.Items[1].Text);
            // A comment mark inside a segment is kept whole, in the source and in the target.
            string comment = "<mrk mtype=\"x-sdl-comment\" sdl:cid=\"c1\">911</mrk>";
            // The comment mark and its 911 are copied into the mock whole, and the target's own
            // "T2 " is replaced with the rest.
            Assert.Equal(File_("Call " + comment + ".", Defs, Targets(Mock1, "Mmmmm" + comment + "m", "T3")),
                Run(File_("Call " + comment + ".", Defs, Targets("T1", "T2 " + comment, "T3")), "x", "m", null, out _));
        }

        [Fact]
        public void AccurateMode_TakesMatchTypesFromReference_ForSegmentsWithTheSameSource()
        {
            string reffile = Path.Combine(TestFiles.NewFolder(), "ref.sdlxliff");
            File.WriteAllText(reffile, File_("Call 112.", Defs, Targets("T1", "T2", "T3")));
            // The file's own seg-defs now say: 1 and 2 edited, 3 a full match.
            string defs = "<sdl:seg id=\"1\" conf=\"Translated\" origin=\"interactive\"/><sdl:seg id=\"2\" conf=\"Translated\" origin=\"interactive\"/>|<sdl:seg id=\"3\" conf=\"Translated\" origin=\"tm\" percent=\"100\"/>";

            // The reference marks 1 as a full match and 2 as MT, but its segment 2 reads "Call
            // 112.". Segment 1 gets Mock1 though the file's own defs call it edited, and segment 3
            // stays though the file calls it a full match.
            string result = Run(File_("Call 911.", defs, Targets("T1", "T2", "T3")), "x", "m", reffile, out _);

            // 2's source differs from the reference's, 3 is no match in the reference.
            Assert.Equal(File_("Call 911.", defs, Targets(Mock1, "T2", "T3")), result);
        }

        [Fact]
        public void UnderTurkishCulture_LowerAndUpperCaseExtensionsAreTranslated()
        {
            string expected = File_("Call 911.", Defs, Targets(Mock1, Mock2, "T3"));
            Assert.Equal(expected, TestFiles.In_Turkish(() => Run(Original, "x", "m", null, out _)));
            // The second file has an upper-case extension, which must also be recognized under
            // Turkish casing.
            Assert.Equal(expected, TestFiles.In_Turkish(() => Run(Original, "x", "m", null, out _, "B.SDLXLIFF")));
        }

        [Fact]
        public void EmptyMockCharacter_LeavesThoseSegmentsAlone()
        {
            // An empty full-match character leaves T1, and an empty MT character leaves T2; in
            // each case the other type is still mocked.
            Assert.Equal(File_("Call 911.", Defs, Targets("T1", Mock2, "T3")), Run(Original, "", "m", null, out _));
            Assert.Equal(File_("Call 911.", Defs, Targets(Mock1, "T2", "T3")), Run(Original, "x", "", null, out _));
        }
    }
}
