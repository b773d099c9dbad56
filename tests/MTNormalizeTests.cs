/*
 * Runs Dispatcher1 over translation files of several formats and compares the text it returns with
 * the same template filled with the expected targets. Normalize sets up the dispatcher with two
 * replace rules and one exception item, then checks that the strip shows the file name and
 * progress. Each template takes three targets through string.Format, so a test fills it once as
 * input and once as the expected output. The xlz test also calls Form1.SaveResult, so the second
 * pass reads the archive the first pass wrote.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using Xunit;

namespace MT_Normalizer.Tests
{
    public class MTNormalizeTests
    {
        // Each file has three targets: {0} takes both rules, {1} is locked where the format has
        // locks, {2} holds the exception item.
        const string T1 = "3 pcs in color.", N1 = "3 pieces in colour.", T2 = "A color.", N2 = "A colour.", T3 = "Brand X color.";

        /// <summary>
        /// The first unit cannot be translated and has no target, mid 2 is locked in its seg-def,
        /// and mid 3 holds the exception text.
        /// </summary>
        const string Sdlxliff = @"<?xml version=""1.0"" encoding=""utf-8""?>
<xliff xmlns:sdl=""http://sdl.com/FileTypes/SdlXliff/1.0"" xmlns=""urn:oasis:names:tc:xliff:document:1.2"" version=""1.2"" sdl:version=""1.0"">
<file original=""a.docx"" datatype=""x-sdlfilterframework2"" source-language=""en-US"" target-language=""de-DE"">
<body>
<trans-unit translate=""no"" id=""5d1f""><source><x id=""0""/></source></trans-unit>
<trans-unit id=""0b1e""><source>3 pcs in color. A color.</source><seg-source><mrk mtype=""seg"" mid=""1"">3 pcs in color.</mrk> <mrk mtype=""seg"" mid=""2"">A color.</mrk></seg-source><target><mrk mtype=""seg"" mid=""1"">{0}</mrk> <mrk mtype=""seg"" mid=""2"">{1}</mrk></target>
<sdl:seg-defs><sdl:seg id=""1"" conf=""Translated"" origin=""mt""/><sdl:seg id=""2"" conf=""ApprovedSignOff"" locked=""true"" origin=""mt""/></sdl:seg-defs>
</trans-unit>
<trans-unit id=""7c2a""><source>Brand X color.</source><seg-source><mrk mtype=""seg"" mid=""3"">Brand X color.</mrk></seg-source><target><mrk mtype=""seg"" mid=""3"">{2}</mrk></target>
<sdl:seg-defs><sdl:seg id=""3"" conf=""Translated"" origin=""mt""/></sdl:seg-defs>
</trans-unit>
</body>
</file>
</xliff>";

        /// <summary>
        /// Ab:1 is locked through m:locked, and Ab:2 has an empty target that must come out
        /// unchanged.
        /// </summary>
        const string Mxliff = @"<?xml version=""1.0"" encoding=""UTF-8""?>
<xliff xmlns=""urn:oasis:names:tc:xliff:document:1.2"" xmlns:m=""http://www.memsource.com/mxlf/2.0"" version=""1.2"" m:version=""2.4"">
<file original=""a.docx"" source-language=""en"" target-language=""de"" datatype=""x-undefined"">
<body>
<group id=""0"" m:para-id=""0"">
<trans-unit id=""Ab:0"" m:para-id=""0"" m:confirmed=""0"" m:locked=""false"" m:score=""0.99"" m:trans-origin=""mt"">
<source>3 pcs in color.</source>
<target>{0}</target>
</trans-unit>
<trans-unit id=""Ab:1"" m:para-id=""0"" m:confirmed=""1"" m:locked=""true"" m:score=""1.0"" m:trans-origin=""tm"">
<source>A color.</source>
<target>{1}</target>
</trans-unit>
<trans-unit id=""Ab:2"" m:para-id=""0"" m:confirmed=""0"" m:locked=""false"" m:score=""0.0"">
<source>No color yet.</source>
<target/>
</trans-unit>
<trans-unit id=""Ab:3"" m:para-id=""0"" m:confirmed=""0"" m:locked=""false"" m:score=""0.99"" m:trans-origin=""mt"">
<source>Brand X color.</source>
<target>{2}</target>
</trans-unit>
</group>
</body>
</file>
</xliff>";

        /// <summary>
        /// Unit 3 is locked through mq:locked, and unit 2 has not been started and has an empty
        /// target.
        /// </summary>
        const string Mqxliff = @"<?xml version=""1.0"" encoding=""utf-8""?>
<xliff version=""1.2"" xmlns=""urn:oasis:names:tc:xliff:document:1.2"" xmlns:mq=""MQXliff"">
<file original=""a.docx"" source-language=""en-US"" target-language=""de-DE"" datatype=""x-memoq"">
<body>
<trans-unit id=""1"" mq:status=""MachineTranslated"" mq:percent=""0"" mq:segmentguid=""4f0c"">
<source xml:space=""preserve"">3 pcs in color.</source>
<target xml:space=""preserve"">{0}</target>
</trans-unit>
<trans-unit id=""2"" mq:status=""NotStarted"" mq:percent=""0"" mq:segmentguid=""4f0d"">
<source xml:space=""preserve"">No color yet.</source>
<target xml:space=""preserve""></target>
</trans-unit>
<trans-unit id=""3"" mq:status=""MachineTranslated"" mq:locked=""locked"" mq:percent=""0"" mq:segmentguid=""4f0e"">
<source xml:space=""preserve"">A color.</source>
<target xml:space=""preserve"">{1}</target>
</trans-unit>
<trans-unit id=""4"" mq:status=""MachineTranslated"" mq:percent=""0"" mq:segmentguid=""4f0f"">
<source xml:space=""preserve"">Brand X color.</source>
<target xml:space=""preserve"">{2}</target>
</trans-unit>
</body>
</file>
</xliff>";

        /// <summary>
        /// TMX has no locks, so every target except the one holding the exception takes the rules.
        /// </summary>
        const string Tmx = @"<?xml version=""1.0"" encoding=""utf-8""?>
<tmx version=""1.4""><header creationtool=""x"" segtype=""sentence"" o-tmf=""x"" adminlang=""en-US"" srclang=""en-US"" datatype=""plaintext""/>
<body>
<tu creationdate=""20240101T000000Z"" creationid=""A"">
<tuv xml:lang=""en-US""><seg>3 pcs in color.</seg></tuv><tuv xml:lang=""de-DE""><seg>{0}</seg></tuv>
</tu>
<tu tuid=""2"">
<tuv xml:lang=""en-US""><seg>A color.</seg></tuv>
<tuv xml:lang=""de-DE""><seg>{1}</seg></tuv>
</tu>
<tu tuid=""3"">
<tuv xml:lang=""en-US""><seg>Brand X color.</seg></tuv>
<tuv xml:lang=""de-DE""><seg>{2}</seg></tuv>
</tu>
</body>
</tmx>";

        /// <summary>
        /// Unit 2's target is marked not editable, which the xlz test shows being skipped under
        /// skiplockedseg.
        /// </summary>
        const string XlzDocument = @"<?xml version=""1.0"" encoding=""UTF-8""?>
<xliff version=""1.2"" xmlns=""urn:oasis:names:tc:xliff:document:1.2"">
<file original=""a.htm"" source-language=""en-US"" target-language=""de-DE"" datatype=""html"">
<body>
<trans-unit id=""1""><source>3 pcs in color.</source><target state=""translated"">{0}</target></trans-unit>
<trans-unit id=""2""><source>A color.</source><target editable=""False"" state=""final"">{1}</target></trans-unit>
<trans-unit id=""3""><source>Brand X color.</source><target state=""translated"">{2}</target></trans-unit>
</body>
</file>
</xliff>";

        static string NewFile(string name, string content)
        {
            string file = Path.Combine(TestFiles.NewFolder(), name);
            File.WriteAllText(file, content);
            return file;
        }

        // As Form1.pv runs each file; the rules and the exception are what the form reads from
        // a custom file holding "color\tcolour\tREP", "(\d+) pcs\t$1 pieces\tREGEX" and "Brand X".
        static string Normalize(string file, bool skiplockedseg, string customfile = "rules.txt", bool addspace = false, string langpair = "")
        {
            var strip = TestFiles.Status_Strip(4);
            // An empty customfile empties both lists, leaving only the addspace and langpair
            // handling.
            var dispatcher = new Dispatcher1
            {
                statusstrip = strip, progress = "1/1", addspace = addspace, langpair = langpair, customfile = customfile,
                replaceitems = customfile == "" ? new List<string>() : new List<string> { "color\tcolour\tREP", @"(\d+) pcs" + "\t$1 pieces\tREGEX" },
                exceptionitems = customfile == "" ? new List<string>() : new List<string> { "Brand X" },
                skiplockedseg = skiplockedseg
            };
            string result = dispatcher.Run<string>(file);
            Assert.Equal(Path.GetFileName(file) + " 1/1", strip.Items[2].Text + " " + strip.Items[3].Text);
            return result;
        }

        [Theory]
        [InlineData("a.sdlxliff", Sdlxliff)]
        [InlineData("a.mxliff", Mxliff)]
        [InlineData("a.mqxliff", Mqxliff)]
        public void LockedTargets_AreSkippedOnlyWithSkipLockedSeg(string name, string template)
        {
            string file = NewFile(name, string.Format(template, T1, T2, T3));

            // With skiplockedseg the locked second target keeps "color"; without it the result
            // carries N2 as well.
            Assert.Equal(string.Format(template, N1, T2, T3), Normalize(file, true));
            Assert.Equal(string.Format(template, N1, N2, T3), TestFiles.In_Turkish(() => Normalize(file, false)));
        }

        [Theory]
        [InlineData("a.tmx", Tmx)]
        public void Targets_TakeRulesUnlessTheyHoldAnException(string name, string template)
        {
            string file = NewFile(name, string.Format(template, T1, T2, T3));

            Assert.Equal(string.Format(template, N1, N2, T3), Normalize(file, true));
        }

        [Fact]
        public void WithoutCustomFile_SpacesAndEntitiesBecomeMarks()
        {
            string file = NewFile("a.tmx", string.Format(Tmx, "a <g id=\"5\">b c</g>", "a&#x000B7;b", "c"));

            // Spaces in text, including inside the g element, become one df mark, but the space
            // inside the tag between "g" and "id" stays; the numeric entity becomes a different df
            // mark.
            string space = @"<df w=""276"" h=""0""/>", dot = @"<df w=""247"" h=""0"" relpos=""bl"" asc=""2"" vm=""d9d9d9"" id=""15"" lightvm=""f4f4f4""/>";
            Assert.Equal(string.Format(Tmx, "a" + space + "<g id=\"5\">b" + space + "c</g>", "a" + dot + "b", "c"), Normalize(file, false, "", true, "EnJa"));
        }

        [Fact]
        public void Xlz_IsNormalizedAndZippedBack()
        {
            string dir = TestFiles.NewFolder(), file = Path.Combine(dir, "a.xlz");
            using (ZipArchive zip = ZipFile.Open(file, ZipArchiveMode.Create))
            {
                // The archive holds document.xlf, which the dispatcher reads, and skeleton.skl,
                // which must survive saving unchanged.
                using (var w = new StreamWriter(zip.CreateEntry("document.xlf").Open())) w.Write(string.Format(XlzDocument, T1, T2, T3));
                using (var w = new StreamWriter(zip.CreateEntry("skeleton.skl").Open())) w.Write("skl");
            }
            // The form is built only to call SaveResult.
            var form = new Form1();

            string result = Normalize(file, true);
            Assert.Equal(string.Format(XlzDocument, N1, T2, T3), result);
            // SaveResult writes the result into the archive, so the next pass starts from N1 and,
            // without skiplockedseg, changes the non-editable unit 2 as well.
            form.SaveResult(file, result);
            result = Normalize(file, false);
            Assert.Equal(string.Format(XlzDocument, N1, N2, T3), result);
            form.SaveResult(file, result);

            // After saving, no extracted folder named after the archive remains, a .bak of the
            // archive exists, and the skeleton entry keeps its content.
            Assert.False(Directory.Exists(Path.Combine(dir, "a")));
            Assert.True(File.Exists(file + ".bak"));
            using (ZipArchive zip = ZipFile.OpenRead(file))
            {
                Assert.Equal(string.Format(XlzDocument, N1, N2, T3), new StreamReader(zip.GetEntry("document.xlf").Open()).ReadToEnd());
                Assert.Equal("skl", new StreamReader(zip.GetEntry("skeleton.skl").Open()).ReadToEnd());
            }
        }
    }
}
