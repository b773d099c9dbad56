using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace MT_Normalizer.Tests
{
    public class CompareSegmentSdlxliffTxlfTests
    {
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

        const string Txlf = @"<?xml version=""1.0"" encoding=""UTF-8""?>
<xliff version=""1.2"" xmlns=""urn:oasis:names:tc:xliff:document:1.2"" xmlns:gs4tr=""http://www.gs4tr.org/schema/xliff-ext"">
<file original=""a.docx"" source-language=""en-US"" target-language=""de-DE"" datatype=""x-undefined"">
<body>
{0}
</body>
</file>
</xliff>";

        static string NewFile(string dir, string name, string content)
        {
            string file = Path.Combine(dir, name);
            File.WriteAllText(file, content);
            return file;
        }

        static string Unit(string id, string source, string target)
        {
            return "<trans-unit id=\"" + id + "\" gs4tr:locked=\"false\">\n<source>" + source + "</source>\n" + (target == null ? "" : "<target>" + target + "</target>\n") + "</trans-unit>";
        }

        // As Form2.pv runs a pair of files; the run is bounded, as a message box would stop it.
        static List<string> Compare(string oldfile, string newfile, string compareobjective)
        {
            var dispatcher = new Dispatcher2 { statusstrip = TestFiles.Status_Strip(4), progress = "1/1", compareobjective = compareobjective };
            Task<List<string>> run = Task.Run(() => dispatcher.Run<List<string>>(new string[] { oldfile, newfile }));
            Assert.True(run.Wait(TimeSpan.FromSeconds(60)), "the comparison did not end");
            return run.Result;
        }

        [Fact]
        public void Sdlxliff_TargetsDifferingFromTheReferenceAreReported()
        {
            string dir = TestFiles.NewFolder();
            string oldfile = NewFile(dir, "a.sdlxliff", string.Format(Sdlxliff, "Ein Tag.", "Zwei <mrk mtype=\"term\">gute</mrk> Tage."));
            string newfile = NewFile(dir, "b.sdlxliff", string.Format(Sdlxliff, "Ein Tag.", "Zwei <mrk mtype=\"term\">gute</mrk> Tage lang."));

            List<string> result = Compare(oldfile, newfile, Helper.CERTIFICATE_SDLXLIFF);

            Assert.Equal("2", result[1]);
            Assert.DoesNotContain("【警告】", result[0]);
            Assert.DoesNotContain("<td>1</td><td>1</td>", result[0]);
            Assert.Contains("<td>1</td><td>2</td><td>Two &lt;mrk mtype=&quot;term&quot;&gt;green&lt;/mrk&gt; days.</td>"
                + "<td>Zwei &lt;mrk mtype=&quot;term&quot;&gt;gute&lt;/mrk&gt; Tage.</td>"
                + "<td>Zwei &lt;mrk mtype=&quot;term&quot;&gt;gute&lt;/mrk&gt; Tage lang.</td>", result[0]);
        }

        [Fact]
        public void Txlf_SourceComparison_ReportsChangedSourcesById()
        {
            string dir = TestFiles.NewFolder();
            string oldfile = NewFile(dir, "a.txlf", string.Format(Txlf, Unit("1", "One.", "Eins.") + Unit("2", "Two.", "Zwei.") + Unit("3", "Three.", "Drei.")));
            string newfile = NewFile(dir, "b.txlf", string.Format(Txlf, Unit("1", "One.", "Eins.") + Unit("2", "Two more.", "Zwei.") + Unit("3", "Three.", "Drei.")));

            string report = Compare(oldfile, newfile, "SOURCE_COMPARISON")[0];

            Assert.Contains("[Segment 1] ¡û<length>2</length>¡û<length>Zwei.</length>¡û<length>Two.</length>¡û<length>Two more.</length>", report);
            Assert.DoesNotContain("[Segment 2]", report);
        }

        [Fact]
        public void Txlf_TargetModification_PairsUnitsById()
        {
            string dir = TestFiles.NewFolder();
            string oldfile = NewFile(dir, "a.txlf", string.Format(Txlf, Unit("1", "One.", "Eins.") + Unit("2", "Two.", "Zwei.") + Unit("3", "Three.", "Drei.") + Unit("4", "Four.", "Vier.")));
            string newfile = NewFile(dir, "b.txlf", string.Format(Txlf, Unit("1", "One.", "Ein.") + Unit("2", "Two.", null) + Unit("3", "Three.", "Drei.")));

            List<string> result = Compare(oldfile, newfile, "TARGET_MODIFICATION");

            Assert.Equal("4", result[1]);
            Assert.Contains("[Segment 1] ¡û<length>1</length>¡û<length>Eins.</length>¡û<length>Ein.</length>", result[0]);
            Assert.Contains("[Segment 2] ¡û<length>2</length>¡û<length>Zwei.</length>¡û<length></length>", result[0]);
            Assert.Contains("[Segment 3] ¡û<length>4</length>¡û<length>Vier.</length>¡û<length></length>", result[0]);
            Assert.DoesNotContain("[Segment 4]", result[0]);
        }
    }
}
