/*
 * Checks that Dispatcher3 rewrites source text in sdlxliff, mxliff, mqxliff and txt files using
 * tab-separated replace rules. Exception items keep matching text as it is written. Each test
 * builds its input from a template with string.Format and writes it through Run to a new folder.
 * It then compares the string that Run returns with the same template filled with the rewritten
 * text, so any change outside the placeholder fails the comparison. The last test shows that a
 * file with no match comes back unchanged, and that the extension, not the content, decides
 * whether a file is handled at all.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace MT_Normalizer.Tests
{
    public class ModifySourceSegmentTests
    {
        // A plain rule, a regex rule, and an exception item that keeps the second unit as it is.
        static readonly List<string> Rules = new List<string> { "colour\tcolor\t1", "(\\d+) kg\t$1 kilograms\t0" };
        /// <summary>
        /// Both second units hold "colour" and "5 kg", which the two rules would otherwise rewrite.
        /// Their unchanged text in every expected result is what shows the exception working.
        /// </summary>
        static readonly List<string> Exceptions = new List<string> { "(fixed)" };

        /// <summary>
        /// Only seg-source is filled in. The source element and the targets are the same in input
        /// and expected output, so the job must rewrite seg-source alone. Unit u0, marked
        /// translate="no", must also come through as it is.
        /// </summary>
        const string Sdlxliff = "<?xml version=\"1.0\" encoding=\"utf-8\"?><xliff xmlns:sdl=\"http://sdl.com/FileTypes/SdlXliff/1.0\" xmlns=\"urn:oasis:names:tc:xliff:document:1.2\" version=\"1.2\" sdl:version=\"1.0\">"
            + "<file original=\"a.docx\" datatype=\"x-sdlfilterframework2\" source-language=\"en-US\" target-language=\"de-DE\"><header/><body>\n"
            + "<trans-unit translate=\"no\" id=\"u0\"><source><x id=\"0\"/></source></trans-unit>\n"
            + "<trans-unit id=\"u1\"><source>Red colour. Weight 10 kg.</source><seg-source>{0}</seg-source>"
            + "<target><mrk mtype=\"seg\" mid=\"1\">Rote Farbe.</mrk> <mrk mtype=\"seg\" mid=\"2\">Gewicht 10 kg.</mrk></target>"
            + "<sdl:seg-defs><sdl:seg id=\"1\" conf=\"Translated\"/><sdl:seg id=\"2\" conf=\"Translated\"/></sdl:seg-defs></trans-unit>\n"
            + "<trans-unit id=\"u2\"><source>Blue colour, 5 kg (fixed).</source><seg-source><mrk mtype=\"seg\" mid=\"3\">Blue colour, 5 kg (fixed).</mrk></seg-source>"
            + "<target><mrk mtype=\"seg\" mid=\"3\">Blaue Farbe, 5 kg.</mrk></target><sdl:seg-defs><sdl:seg id=\"3\"/></sdl:seg-defs></trans-unit>\n"
            + "</body></file></xliff>";

        /// <summary>
        /// Here the placeholder sits in the source element of unit a:0, and its target "Rote
        /// Farbe." must stay untouched.
        /// </summary>
        const string Mxliff = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<xliff xmlns=\"urn:oasis:names:tc:xliff:document:1.2\" xmlns:m=\"http://www.memsource.com/mxlf/2.0\" version=\"1.2\" m:version=\"2.0\">\n"
            + "<file original=\"a.docx\" source-language=\"en\" target-language=\"de\" datatype=\"x-undefined\"><body><group id=\"0\" m:para-id=\"0\">\n"
            + "<trans-unit id=\"a:0\" xml:space=\"preserve\" m:confirmed=\"0\" m:locked=\"false\"><source>{0}</source><target>Rote Farbe.</target><m:tunit-metadata/></trans-unit>\n"
            + "<trans-unit id=\"a:1\" xml:space=\"preserve\" m:confirmed=\"0\" m:locked=\"false\"><source>Blue colour, 5 kg (fixed).</source><target/><m:tunit-metadata/></trans-unit>\n"
            + "</group></body></file></xliff>";

        /// <summary>
        /// Same layout as the mxliff template, but with empty targets and the placeholder in unit
        /// 1's source.
        /// </summary>
        const string Mqxliff = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<xliff version=\"1.2\" xmlns=\"urn:oasis:names:tc:xliff:document:1.2\" xmlns:mq=\"MQXliff\">\n"
            + "<file original=\"a.docx\" source-language=\"en-US\" target-language=\"de-DE\" datatype=\"x-mqxliff\"><body>\n"
            + "<trans-unit id=\"1\" xml:space=\"preserve\" mq:status=\"NotStarted\"><source xml:space=\"preserve\">{0}</source><target xml:space=\"preserve\"></target></trans-unit>\n"
            + "<trans-unit id=\"2\" xml:space=\"preserve\" mq:status=\"NotStarted\"><source xml:space=\"preserve\">Blue colour, 5 kg (fixed).</source><target xml:space=\"preserve\"></target></trans-unit>\n"
            + "</body></file></xliff>";

        /// <summary>Writes the file and runs the job on it as Form3's pv does.</summary>
        static string Run(string name, string content, List<string> rules, List<string> exceptions)
        {
            string file = Path.Combine(TestFiles.NewFolder(), name);
            File.WriteAllText(file, content);
            var statusstrip = TestFiles.Status_Strip(4);
            // All input reaches the dispatcher through these fields, set before Run. The rule and
            // exception lists are passed as given, so each test can use its own.
            var dispatcher = new Dispatcher3
            {
                statusstrip = statusstrip,
                progress = "1/1",
                addspace = false,
                customfile = "",
                replaceitems = rules,
                exceptionitems = exceptions
            };
            // Run<string> hands back the processed content, which the tests compare instead of
            // reading the file again.
            return dispatcher.Run<string>(file);
        }

        [Fact]
        public void Sdlxliff_RewritesSegSourceOnly()
        {
            string segs = "<mrk mtype=\"seg\" mid=\"1\">Red {0}.</mrk> <mrk mtype=\"seg\" mid=\"2\">Weight 10 {1}.</mrk>";
            // segs fills both seg-source marks. Running under Turkish culture checks that the
            // result does not hang on culture-sensitive casing, where a lower-case i upper-cases
            // to a dotted İ.
            string result = TestFiles.In_Turkish(() => Run("a.sdlxliff", string.Format(Sdlxliff, string.Format(segs, "colour", "kg")), Rules, Exceptions));

            // Trace: "colour" becomes "color" by the plain rule, and "10 kg" matches (\d+) kg, so
            // $1 gives "10 kilograms".
            Assert.Equal(string.Format(Sdlxliff, string.Format(segs, "color", "kilograms")), result);
        }

        [Fact]
        public void Mxliff_RewritesSource()
        {
            string result = Run("a.mxliff", string.Format(Mxliff, "Red colour. Weight 10 kg."), Rules, Exceptions);

            Assert.Equal(string.Format(Mxliff, "Red color. Weight 10 kilograms."), result);
        }

        [Fact]
        public void Mqxliff_RewritesSource()
        {
            string result = Run("a.mqxliff", string.Format(Mqxliff, "Red colour. Weight 10 kg."), Rules, Exceptions);

            Assert.Equal(string.Format(Mqxliff, "Red color. Weight 10 kilograms."), result);
        }

        [Fact]
        public void Txt_PlainAndRegexRules_ExceptionByRuleAndGroup()
        {
            // Regex rule 2 ignores case, not single-line; its matches whose group 1 holds "5" stay.
            var rules = new List<string> { "colour\tcolor\t1", "(\\d+) KG\t$1 kilograms\t0\ttrue\tfalse" };
            // Trace: "10 kg" matches (\d+) KG ignoring case and becomes "10 kilograms". In "5 kg"
            // group 1 is "5", which the exception item names, so that line stays, while "colour"
            // still goes through rule 1.
            string result = Run("a.txt", "Red colour. Weight 10 kg.\nSpare part: 5 kg.\n", rules, new List<string> { "5\t2\t1" });

            Assert.Equal("Red color. Weight 10 kilograms.\nSpare part: 5 kg.\n", result);
        }

        [Fact]
        public void NoMatch_ComesBackUnchanged_UnsupportedFileGivesEmpty()
        {
            var rules = new List<string> { "grey\tgray\t1", "(\\d+) lb\t$1 pounds\t0\ttrue\ttrue" };
            string sdlxliff = string.Format(Sdlxliff, "<mrk mtype=\"seg\" mid=\"1\">Red colour.</mrk>");

            // Neither "grey" nor a number followed by "lb" occurs, so the output equals the input
            // exactly.
            Assert.Equal(sdlxliff, Run("a.sdlxliff", sdlxliff, rules, Exceptions));
            // The same sdlxliff content under a .tmx name returns an empty string.
            Assert.Equal("", Run("a.tmx", sdlxliff, rules, Exceptions));
        }
    }
}
