/*
 * Checks that Dispatcher10 counts search terms in an .sdltm SQLite file and adds rows to the
 * static SearchTMReport and TUAmountReport lists. It returns an empty string on success and error
 * text otherwise. NewTM builds a minimal database of two units whose segments are XML of text and
 * tag elements. Search runs one dispatcher per call with the terms, the language side and whether
 * to count units. Only Text values are searched, without regard to case.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace MT_Normalizer.Tests
{
    public class SearchTMTests
    {
        // A segment as a TM's segment columns hold it: text elements, between them tags.
        static string Seg(string elements) => "<Segment><Elements>" + elements + "</Elements><CultureName>x</CultureName></Segment>";
        static string Text(string value) => "<Text><Value>" + value + "</Value></Text>";
        /// <summary>
        /// A tag between text elements; its Type value "Start" must not be counted as text.
        /// </summary>
        const string Tag = "<Tag><Type>Start</Type><Anchor>1</Anchor><TagID>1</TagID></Tag>";

        /// <summary>A .sdltm with the tables and columns that SDLTM_SearchTM reads.</summary>
        static string NewTM()
        {
            string file = Path.Combine(TestFiles.NewFolder(), "a.sdltm");
            using (var connection = new SQLiteConnection("Data Source=" + file))
            {
                connection.Open();
                var command = connection.CreateCommand();
                // translation_unit_variants holds the single language pair, and translation_units
                // holds the two units searched.
                command.CommandText = "CREATE TABLE translation_units (source_segment TEXT, target_segment TEXT);"
                    + "CREATE TABLE translation_unit_variants (source_language TEXT, target_language TEXT);"
                    + "INSERT INTO translation_unit_variants VALUES ('en-US', 'de-DE');"
                    + "INSERT INTO translation_units VALUES (@s1, @t1), (@s2, @t2);";
                // Values go in as parameters, so the quotes and angle brackets of the XML need no
                // escaping in SQL.
                command.Parameters.AddWithValue("@s1", Seg(Text("Open the file.")));
                command.Parameters.AddWithValue("@t1", Seg(Text("Öffnen Sie die Datei.")));
                command.Parameters.AddWithValue("@s2", Seg(Text("Open ") + Tag + Text("file")));
                command.Parameters.AddWithValue("@t2", Seg(Text("Datei ") + Tag + Text("öffnen")));
                command.ExecuteNonQuery();
            }
            return file;
        }

        static StatusStrip Strip() => TestFiles.Status_Strip(3);

        // As Form10's pv: one Dispatcher10 per file.
        static string Search(string file, StatusStrip strip, string searchtype, bool checktuamount, params string[] items)
        {
            var dispatcher = new Dispatcher10 { statusstrip = strip, progress = "1~1", searchitems = new List<string>(items), searchtype = searchtype, checktuamount = checktuamount };
            return dispatcher.Run<string>(file);
        }

        [Fact]
        public void Terms_CountedInSourceOrTarget_TextOnly_AnyCase()
        {
            // The report list is static and keeps rows from earlier calls, so it is cleared first.
            SearchTMReport.SearchTMReportContent.Clear();
            string file = NewTM();
            var strip = Strip();

            // Trace on the source side: "Open" is in both sources, and "file" is in "the file."
            // and in the text "file". "start" occurs only in the tag, so the counts are 2, 2 and
            // 0.
            Assert.Equal("", Search(file, strip, "Source Language", false, "Open", "file", "start"));
            // On the target side "datei" finds "Datei" twice, and "Öffnen" finds "Öffnen" and
            // "öffnen".
            Assert.Equal("", Search(file, strip, "Target Language", false, "datei", "Öffnen"));
            // No source holds "datei", so this call adds no row.
            Assert.Equal("", Search(file, strip, "Source Language", false, "datei"));

            // The tag's "Start" is no text; a file without hits leaves no row.
            Assert.Equal(2, SearchTMReport.SearchTMReportContent.Count);
            Assert.Equal(file, SearchTMReport.SearchTMReportContent[0].file);
            Assert.Equal(new[] { 2, 2, 0 }, SearchTMReport.SearchTMReportContent[0].occurrences);
            Assert.Equal(new[] { 2, 2 }, SearchTMReport.SearchTMReportContent[1].occurrences);
            Assert.Equal("a.sdltm", strip.Items[1].Text);
            // The third item shows the progress string as passed.
            Assert.Equal("1~1", strip.Items[2].Text);
        }

        [Fact]
        public void UnitCount_WithLanguages()
        {
            // Cleared because this static list also keeps rows between calls.
            TUAmountReport.TUAmountReportContent.Clear();
            string file = NewTM();

            Assert.Equal("", Search(file, Strip(), "Source Language", true, "open"));

            TUAmountReportItem item = Assert.Single(TUAmountReport.TUAmountReportContent);
            // The unit count comes back as the string "2", next to the languages from
            // translation_unit_variants.
            Assert.Equal(new[] { file, "en-US", "de-DE", "2" }, new[] { item.file, item.sourcelanguage, item.targetlanguage, item.tuamount });
        }

        [Fact]
        public void NotATM_GivesErrorText()
        {
            string file = Path.Combine(TestFiles.NewFolder(), "b.sdltm");
            // A plain text file long enough for SQLite to read a header from. The call returns the
            // error text instead of throwing.
            File.WriteAllText(file, "no database here, but long enough to be read as a header page.................");

            Assert.Contains("not a database", Search(file, Strip(), "Source Language", false, "open"));
        }
    }
}
