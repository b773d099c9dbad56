/*
 * Runs the docx_text_to_table program through its assembly entry point with command-line arguments
 * and checks its console output and result files. WriteDocx makes a document with a title
 * paragraph and one two-column table, each row a source cell and a target cell. The main test
 * reads the single file in SourceResult and the one in TargetResult, pairs their lines, and
 * expects the table rows back.
 */
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Xunit;
using docx_text_to_table;

namespace MT_Normalizer.Tests
{
    public class DocxTextToTableTests
    {
        // A .docx holding one table of two columns: source cell, target cell.
        static void WriteDocx(string file, params string[][] rows)
        {
            using (WordprocessingDocument doc = WordprocessingDocument.Create(file, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                // Each cell holds one paragraph with one run of text.
                Table table = new Table(rows.Select(r => new TableRow(r.Select(c => new TableCell(new Paragraph(new Run(new Text(c))))))));
                doc.AddMainDocumentPart().Document = new Document(new Body(new Paragraph(new Run(new Text("Title"))), table));
            }
        }

        /// <summary>
        /// The entry point is invoked with the arguments as one string array, and Console_Output
        /// returns what it printed.
        /// </summary>
        static string RunMain(params string[] args) =>
            TestFiles.Console_Output(() => typeof(MT_Normalizer_Plugin).Assembly.EntryPoint.Invoke(null, new object[] { args }));

        static string[] Lines(string file)
        {
            byte[] bytes = File.ReadAllBytes(file);
            // Both result files must start with the UTF-8 preamble.
            Assert.Equal(new byte[] { 0xEF, 0xBB, 0xBF }, bytes.Take(3));
            return File.ReadAllLines(file);
        }

        [Fact]
        public void Folder_GivesAlignedSourceAndTargetFiles()
        {
            string dir = TestFiles.NewFolder();
            WriteDocx(Path.Combine(dir, "a.docx"), new[] { "Hello", "你好" }, new[] { "<b>Open</b> the file.", "打开文件。" });
            WriteDocx(Path.Combine(dir, "b.docx"), new[] { "Good morning", "早上好" }, new[] { "No target", "" }, new[] { "Costs US$5", "花费5美元" });
            // A file whose name starts with "~$" is expected to be deleted by the run.
            File.WriteAllText(Path.Combine(dir, "~$a.docx"), "lock");

            string output = RunMain("-d", dir, "-l", "e2c");

            Assert.Contains("distinct sentences.", output);
            Assert.False(File.Exists(Path.Combine(dir, "~$a.docx")));
            string[] source = Lines(Directory.GetFiles(Path.Combine(dir, "SourceResult")).Single());
            string[] target = Lines(Directory.GetFiles(Path.Combine(dir, "TargetResult")).Single());
            // Ordinal sorting makes the check independent of file and row order. The expected
            // pairs show that the title paragraph is ignored, "<b>Open</b>" loses its tags, and
            // the row with an empty target is left out.
            Assert.Equal(new[] { "Costs US$5|花费5美元", "Good morning|早上好", "Hello|你好", "Open the file.|打开文件。" },
                source.Zip(target, (s, t) => s + "|" + t).OrderBy(p => p, System.StringComparer.Ordinal));
        }

        [Fact]
        public void MissingFolderOrWrongLanguagePair_GivesMessageAndNoResultFiles()
        {
            string dir = TestFiles.NewFolder();
            WriteDocx(Path.Combine(dir, "a.docx"), new[] { "Hello", "你好" });

            // Both runs' output is joined, so one string must hold the language-pair message for
            // x2y and the folder message.
            string output = RunMain("-d", dir, "-l", "x2y") + RunMain("-d", Path.Combine(dir, "missing"), "-l", "e2c");

            Assert.Contains("Please enter the language pair, it  can be only e2c or c2e", output);
            Assert.Contains("Please type-in a valid folder.", output);
            // No .txt file is written anywhere under the folder, including result folders.
            Assert.Empty(Directory.GetFiles(dir, "*.txt", SearchOption.AllDirectories));
        }
    }
}
