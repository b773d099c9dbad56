/*
 * Drives Dispatcher2 over pairs of old and new files of one format and checks the report it
 * returns. Compare writes both texts under one file name in two fresh folders. It runs the
 * dispatcher on a worker task with the old path first, checks that the status strip shows the name
 * and progress, and returns the result. The result's first entry is the report fragment and its
 * second is the old file's unit count. Builders such as MxliffUnit, MqxliffUnit, Tmx and Unit make
 * the inputs, and the compareobjective string picks the comparison each test exercises.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace MT_Normalizer.Tests
{
    public class CompareSegmentTests
    {
        // As Form2's pv runs each pair: a dispatcher per pair, the old file first; the answer is
        // the report fragment and the old file's unit count.
        static List<string> Compare(string name, string oldcontent, string newcontent, string compareobjective)
        {
            // Both files share one name but sit in separate folders, which is why the strip check
            // below can expect the name followed by " 1/1" whichever file it shows.
            string oldfile = Path.Combine(TestFiles.NewFolder(), name), newfile = Path.Combine(TestFiles.NewFolder(), name);
            File.WriteAllText(oldfile, oldcontent);
            File.WriteAllText(newfile, newcontent);
            // The strip needs four items, because the check after the run reads item 2 for the
            // file name and item 3 for the progress text.
            var strip = TestFiles.Status_Strip(4);
            // Every option except compareobjective is fixed here, so the tests differ only in the
            // two files and the objective passed in.
            var dispatcher = new Dispatcher2
            {
                statusstrip = strip, progress = "1/1", compareobjective = compareobjective, calceditdistance = false, targetbase = "",
                includeidenticalseg = false, includetag = false, ignore_english_letter = "0", ignore_punctuation = "0", ignore_arabic_numeral = "0"
            };
            // The run is bounded, as a message box would stop it.
            Task<List<string>> run = Task.Run(() => dispatcher.Run<List<string>>(new string[] { oldfile, newfile }));
            // Wait returns false after 60 seconds instead of hanging the test run, and the
            // assertion then fails with this message.
            Assert.True(run.Wait(TimeSpan.FromSeconds(60)), "the comparison did not end");
            Assert.Equal(name + " 1/1", strip.Items[2].Text + " " + strip.Items[3].Text);
            // Wait has already succeeded, so Result does not block here; an exception thrown
            // inside the dispatcher would surface here wrapped in an AggregateException.
            return run.Result;
        }

        /// <summary>
        /// The key goes in oloc_context, the text inside xliff followed by an empty oloc_context,
        /// and the segment text in seg-source.
        /// </summary>
        static string MxliffUnit(string key, string text, string seg) =>
            "<oloc_context>" + key + "</oloc_context><source><xliff>" + text + "<oloc_context/></xliff><seg-source>" + seg + "</seg-source></source>\n";

        [Fact]
        public void Mxliff_CompareResult_ReportsTheUnitsWhoseSegmentChanged()
        {
            // The new file lists k2 before k1, and only k1's segment changes, by an added comma. A
            // row for k1 comparing "Hallo Welt" with "Hallo, Welt" and no row for k2 shows that
            // units are matched by key, not by position.
            List<string> answer = Compare("a.mxliff",
                "<root>\n" + MxliffUnit("k1", "Hello world", "Hallo Welt") + MxliffUnit("k2", "Good", "Gut") + "</root>",
                "<root>\n" + MxliffUnit("k2", "Good", "Gut") + MxliffUnit("k1", "Hello world", "Hallo, Welt") + "</root>", "compareresult");

            Assert.Contains("<tr><td>1</td> <td>k1</td> <td>Hello world</td> <td>Hallo Welt</td> <td>Hallo, Welt</td> ", answer[0]);
            // The difference cell marks the insertion with one df mark, no encoded marker text.
            Assert.Contains("<td>Hallo,<df h=\"0\" asc=\"2\" st=\"891\" w=\"0\" vm=\"cc0000\"  id=\"1422\" lightvm=\"facccc\" va=\"-800\"/> Welt</td>", answer[0]);
            Assert.DoesNotContain("k2", answer[0]);
            // The count is the old file's two units, not the single reported row.
            Assert.Equal("2", answer[1]);
        }

        /// <summary>
        /// A null text gives an element holding the literal "no text" instead of an xliff part.
        /// </summary>
        static string MxliffElement(string text) =>
            "<mt_originaltext_xliff>" + (text == null ? "no text" : "<xliff>" + text + "<oloc_context/></xliff>") + "</mt_originaltext_xliff>\n";

        [Fact]
        public void Mxliff_Normalize_PairsUnitsByPositionAndReportsMissingOnesAgainstEmpty()
        {
            // The new file's second element holds no text, the old file's third one neither, and
            // the new file has no fifth one.
            List<string> answer = Compare("a.mxliff",
                "<root>\n" + MxliffElement("One") + MxliffElement("Two") + MxliffElement(null) + MxliffElement("Four") + MxliffElement("Five") + "</root>",
                "<root>\n" + MxliffElement("One!") + MxliffElement(null) + MxliffElement("Three") + MxliffElement("Four") + "</root>", "normalize");

            // Splitting on "<tr>" leaves everything before the first row in rows[0], so four
            // pieces mean three rows.
            string[] rows = answer[0].Split(new[] { "<tr>" }, System.StringSplitOptions.None);
            // Elements pair by position. Pair 1 differs. Pair 2 meets the new element without text
            // and shows an empty cell. Pair 3, whose old element has no text, is not reported, and
            // pair 4 is identical. The old fifth element has no partner and is compared against
            // empty.
            Assert.Equal(4, rows.Length);
            Assert.Contains("<td>One</td> <td>One!</td> ", rows[1]);
            Assert.Contains("<td>Two</td> <td></td> ", rows[2]);
            Assert.Contains("<td>Five</td> <td></td> ", rows[3]);
            // Five is the old file's element count, counting the one without text.
            Assert.Equal("5", answer[1]);
        }

        /// <summary>
        /// A null source leaves a unit that has a target but no source element.
        /// </summary>
        static string MqxliffUnit(int id, string source) =>
            "<trans-unit id=\"" + id + "\" mq:status=\"Confirmed\">" + (source == null ? "" : "<source xml:space=\"preserve\">" + source + "</source>") + "<target>x</target></trans-unit>\n";

        [Fact]
        public void Mqxliff_AlignedSources_ArePairedUnitByUnit()
        {
            // Unit 2 has no source in the old file, unit 4 none in the new one, which has no unit 5.
            List<string> answer = Compare("a.mqxliff",
                "<body>\n" + MqxliffUnit(1, "One") + MqxliffUnit(2, null) + MqxliffUnit(3, "Three") + MqxliffUnit(4, "Four") + MqxliffUnit(5, "Five") + "</body>",
                "<body>\n" + MqxliffUnit(1, "One") + MqxliffUnit(2, "Two") + MqxliffUnit(3, "Three!") + MqxliffUnit(4, null) + "</body>", "b");

            string[] rows = answer[0].Split(new[] { "<tr>" }, System.StringSplitOptions.None);
            // Units pair by id. Unit 1 is identical, and unit 2, with no old source, is not
            // reported. Unit 3 changed. Unit 4 lost its source and unit 5 is absent from the new
            // file, so both show an empty new cell. The first cell numbers the rows and the second
            // holds the unit id.
            Assert.Equal(4, rows.Length);
            Assert.StartsWith("<td>1<td>3<td>Three<td>Three!<td>", rows[1]);
            Assert.StartsWith("<td>2<td>4<td>Four<td><td>", rows[2]);
            Assert.StartsWith("<td>3<td>5<td>Five<td><td>", rows[3]);
            // Five counts every old unit, including unit 2, which has no source.
            Assert.Equal("5", answer[1]);
        }

        /// <summary>
        /// The arguments alternate source and target, so pairs[i] fills the en-US tuv and pairs[i +
        /// 1] the de-DE one; the array needs an even length.
        /// </summary>
        static string Tmx(params string[] pairs)
        {
            string tmx = "<tmx version=\"1.4\"><body>\n";
            for (int i = 0; i < pairs.Length; i += 2)
                tmx += "<tu>\n<tuv xml:lang=\"en-US\"><seg>" + pairs[i] + "</seg></tuv>\n<tuv xml:lang=\"de-DE\"><seg>" + pairs[i + 1] + "</seg></tuv>\n</tu>\n";
            return tmx + "</body></tmx>";
        }

        [Fact]
        public void Tmx_OtherFile_ReportsTheTargetsThatDifferForTheSameSource()
        {
            // The old file's last unit is untranslated (an empty seg).
            List<string> answer = Compare("a.tmx", Tmx("Hello", "Hallo", "Bye", "Tschüss", "Thanks", ""), Tmx("Bye", "Tschüss", "Hello", "Hallo!", "Thanks", "Danke"), "compare_with_other_file");

            // Units are matched by source text across the reordered file, so Hello is reported
            // with its old position 1 and Thanks with old position 3. The empty old target of
            // Thanks appears as an empty field before Danke.
            string[] rows = answer[0].Split('〓');
            Assert.StartsWith("1\t1\tHello\tHallo\tHallo!\t", rows[1]);
            Assert.StartsWith("2\t3\tThanks\t\tDanke\t", rows[3]);
            Assert.Equal(5, rows.Length);
            // Three is the old file's unit count.
            Assert.Equal("3", answer[1]);
        }

        // Two units as Trados Studio writes them (GUID ids), each after a comment; the second
        // segment holds a term mark. {0} and {1} are the targets of mid 1 and mid 2.
        const string Sdlxliff = @"<?xml version=""1.0"" encoding=""utf-8""?>
<xliff xmlns:sdl=""http://sdl.com/FileTypes/SdlXliff/1.0"" xmlns=""urn:oasis:names:tc:xliff:document:1.2"" version=""1.2"" sdl:version=""1.0"">
<file original=""a.docx"" datatype=""x-sdlfilterframework2"" source-language=""en-US"" target-language=""de-DE"">
<body>
<!-- first part -->
<trans-unit id=""5f0c9e7a-1b2d-4c3e-8f4a-6b7c8d9e0f1a""><source>One day.</source><seg-source><mrk mtype=""seg"" mid=""1"">One day.</mrk></seg-source><target><mrk mtype=""seg"" mid=""1"">{0}</mrk></target>
<sdl:seg-defs><sdl:seg id=""1"" conf=""Translated"" origin=""mt""/></sdl:seg-defs>
</trans-unit>
<!-- second part -->
<trans-unit id=""9a8b7c6d-5e4f-4a3b-8c2d-1e0f9a8b7c6d""><source>Two green days.</source><seg-source><mrk mtype=""seg"" mid=""2"">Two <mrk mtype=""term"">green</mrk> days.</mrk></seg-source><target><mrk mtype=""seg"" mid=""2"">{1}</mrk></target>
<sdl:seg-defs><sdl:seg id=""2"" conf=""Translated"" origin=""mt""/></sdl:seg-defs>
</trans-unit>
</body>
</file>
</xliff>";

        /// <summary>
        /// {0} takes the trans-unit elements built by Unit; the gs4tr namespace declared here is
        /// the one Unit's locked attribute uses.
        /// </summary>
        const string Txlf = @"<?xml version=""1.0"" encoding=""UTF-8""?>
<xliff version=""1.2"" xmlns=""urn:oasis:names:tc:xliff:document:1.2"" xmlns:gs4tr=""http://www.gs4tr.org/schema/xliff-ext"">
<file original=""a.docx"" source-language=""en-US"" target-language=""de-DE"" datatype=""x-undefined"">
<body>
{0}
</body>
</file>
</xliff>";

        static string Unit(string id, string source, string target)
        {
            // A null target leaves the unit without a target element, which the
            // TARGET_MODIFICATION test compares as an empty target.
            return "<trans-unit id=\"" + id + "\" gs4tr:locked=\"false\">\n<source>" + source + "</source>\n" + (target == null ? "" : "<target>" + target + "</target>\n") + "</trans-unit>";
        }

        [Fact]
        public void Sdlxliff_TargetsDifferingFromTheReferenceAreReported()
        {
            // Only mid 2's target changes, by a trailing word, and mid 1 is identical in both
            // files.
            List<string> result = TestFiles.In_Turkish(() => Compare("a.sdlxliff", string.Format(Sdlxliff, "Ein Tag.", "Zwei <mrk mtype=\"term\">gute</mrk> Tage."),
                string.Format(Sdlxliff, "Ein Tag.", "Zwei <mrk mtype=\"term\">gute</mrk> Tage lang."), Helper.CERTIFICATE_SDLXLIFF));

            Assert.Equal("2", result[1]);
            Assert.DoesNotContain("【警告】", result[0]);
            Assert.DoesNotContain("<td>1</td><td>1</td>", result[0]);
            // The reported row shows source and both targets with their term markup HTML-encoded
            // rather than stripped.
            Assert.Contains("<td>1</td><td>2</td><td>Two &lt;mrk mtype=&quot;term&quot;&gt;green&lt;/mrk&gt; days.</td>"
                + "<td>Zwei &lt;mrk mtype=&quot;term&quot;&gt;gute&lt;/mrk&gt; Tage.</td>"
                + "<td>Zwei &lt;mrk mtype=&quot;term&quot;&gt;gute&lt;/mrk&gt; Tage lang.</td>", result[0]);
        }

        [Fact]
        public void Txlf_SourceComparison_ReportsChangedSourcesById()
        {
            // Only unit 2's source changes, and its target stays "Zwei.".
            string report = Compare("a.txlf", string.Format(Txlf, Unit("1", "One.", "Eins.") + Unit("2", "Two.", "Zwei.") + Unit("3", "Three.", "Drei.")),
                string.Format(Txlf, Unit("1", "One.", "Eins.") + Unit("2", "Two more.", "Zwei.") + Unit("3", "Three.", "Drei.")), "SOURCE_COMPARISON")[0];

            // Entries are numbered from 1 in the report, not by unit id. The single entry carries
            // id 2, the target, and then the old and new sources, so no second entry exists.
            Assert.Contains("[Segment 1] ¡û<length>2</length>¡û<length>Zwei.</length>¡û<length>Two.</length>¡û<length>Two more.</length>", report);
            Assert.DoesNotContain("[Segment 2]", report);
        }

        [Fact]
        public void Txlf_TargetModification_PairsUnitsById()
        {
            // Units pair by id. Unit 1's target changes, unit 2 has no target in the new file,
            // unit 3 is identical, and unit 4 is absent from the new file.
            List<string> result = Compare("a.txlf", string.Format(Txlf, Unit("1", "One.", "Eins.") + Unit("2", "Two.", "Zwei.") + Unit("3", "Three.", "Drei.") + Unit("4", "Four.", "Vier.")),
                string.Format(Txlf, Unit("1", "One.", "Ein.") + Unit("2", "Two.", null) + Unit("3", "Three.", "Drei.")), "TARGET_MODIFICATION");

            Assert.Equal("4", result[1]);
            // The three entries carry ids 1, 2 and 4, and an absent target or unit shows as an
            // empty field after the old target.
            Assert.Contains("[Segment 1] ¡û<length>1</length>¡û<length>Eins.</length>¡û<length>Ein.</length>", result[0]);
            Assert.Contains("[Segment 2] ¡û<length>2</length>¡û<length>Zwei.</length>¡û<length></length>", result[0]);
            Assert.Contains("[Segment 3] ¡û<length>4</length>¡û<length>Vier.</length>¡û<length></length>", result[0]);
            Assert.DoesNotContain("[Segment 4]", result[0]);
        }
    }
}
