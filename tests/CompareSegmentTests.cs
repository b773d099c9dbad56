using System.Collections.Generic;
using System.IO;
using Xunit;

namespace MT_Normalizer.Tests
{
    public class CompareSegmentTests
    {
        // As Form2's pv runs each pair: a dispatcher per pair, the old file first; the answer is
        // the report fragment and the old file's unit count.
        static List<string> Compare(string name, string oldcontent, string newcontent, string compareobjective)
        {
            string oldfile = Path.Combine(TestFiles.NewFolder(), name), newfile = Path.Combine(TestFiles.NewFolder(), name);
            File.WriteAllText(oldfile, oldcontent);
            File.WriteAllText(newfile, newcontent);
            var strip = TestFiles.Status_Strip(4);
            var dispatcher = new Dispatcher2
            {
                statusstrip = strip, progress = "1/1", compareobjective = compareobjective, calceditdistance = false, targetbase = "",
                includeidenticalseg = false, includetag = false, ignore_english_letter = "0", ignore_punctuation = "0", ignore_arabic_numeral = "0"
            };
            List<string> answer = dispatcher.Run<List<string>>(new string[] { oldfile, newfile });
            Assert.Equal(name + " 1/1", strip.Items[2].Text + " " + strip.Items[3].Text);
            return answer;
        }

        static string MxliffUnit(string key, string text, string seg) =>
            "<oloc_context>" + key + "</oloc_context><source><xliff>" + text + "<oloc_context/></xliff><seg-source>" + seg + "</seg-source></source>\n";

        [Fact]
        public void Mxliff_CompareResult_ReportsTheUnitsWhoseSegmentChanged()
        {
            List<string> answer = Compare("a.mxliff",
                "<root>\n" + MxliffUnit("k1", "Hello world", "Hallo Welt") + MxliffUnit("k2", "Good", "Gut") + "</root>",
                "<root>\n" + MxliffUnit("k2", "Good", "Gut") + MxliffUnit("k1", "Hello world", "Hallo, Welt") + "</root>", "compareresult");

            Assert.Contains("<tr><td>1</td> <td>k1</td> <td>Hello world</td> <td>Hallo Welt</td> <td>Hallo, Welt</td> ", answer[0]);
            Assert.DoesNotContain("k2", answer[0]);
            Assert.Equal("2", answer[1]);
        }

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

            string[] rows = answer[0].Split(new[] { "<tr>" }, System.StringSplitOptions.None);
            Assert.Equal(4, rows.Length);
            Assert.Contains("<td>One</td> <td>One!</td> ", rows[1]);
            Assert.Contains("<td>Two</td> <td></td> ", rows[2]);
            Assert.Contains("<td>Five</td> <td></td> ", rows[3]);
            Assert.Equal("5", answer[1]);
        }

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
            Assert.Equal(4, rows.Length);
            Assert.StartsWith("<td>1<td>3<td>Three<td>Three!<td>", rows[1]);
            Assert.StartsWith("<td>2<td>4<td>Four<td><td>", rows[2]);
            Assert.StartsWith("<td>3<td>5<td>Five<td><td>", rows[3]);
            Assert.Equal("5", answer[1]);
        }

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

            string[] rows = answer[0].Split('〓');
            Assert.StartsWith("1\t1\tHello\tHallo\tHallo!\t", rows[1]);
            Assert.StartsWith("2\t3\tThanks\t\tDanke\t", rows[3]);
            Assert.Equal(5, rows.Length);
            Assert.Equal("3", answer[1]);
        }
    }
}
