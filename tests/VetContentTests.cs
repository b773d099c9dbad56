/*
 * Tests that running a Dispatcher9 over a Word, Excel or PowerPoint file lists each hit in the
 * static VetContentReport.VetContentReportContent list by page, sheet and cell, or slide, and
 * marks that hit in the saved file. Each test builds a small Open XML file from raw XML in a fresh
 * temp folder. It then runs the dispatcher with one plain-text checkpoint ("colour"), one regex
 * checkpoint for a digit pattern and a 40 limit. Finally it reads back both the report list and
 * the run formatting written to disk. Because the report list is static, it is cleared before
 * every run.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Xunit;
using X = DocumentFormat.OpenXml.Spreadsheet;

namespace MT_Normalizer.Tests
{
    public class VetContentTests
    {
        /// <summary>
        /// The text box paragraph sits inside a drawing anchor within the second body paragraph.
        /// The page break in the third paragraph moves the long sentence to page 2, which is why
        /// the expected report has two pages.
        /// </summary>
        const string Body = "<w:p><w:r><w:t>The colour is wrong.</w:t></w:r></w:p>"
            + "<w:p><w:r><w:drawing><wp:anchor><wp:docPr id=\"1\" name=\"Text Box 1\"/><a:graphic><a:graphicData uri=\"http://schemas.microsoft.com/office/word/2010/wordprocessingShape\">"
            + "<wps:wsp><wps:txbx><w:txbxContent><w:p><w:r><w:t>A colour here.</w:t></w:r></w:p></w:txbxContent></wps:txbx></wps:wsp>"
            + "</a:graphicData></a:graphic></wp:anchor></w:drawing></w:r><w:r><w:t>Call 555-1234 now.</w:t></w:r></w:p>"
            + "<w:p><w:r><w:br w:type=\"page\"/></w:r><w:r><w:t>This sentence is far too long for the limit that is set.</w:t></w:r></w:p>";

        // A .docx of two pages: a plain hit in the body and in a text box, a pattern hit, then a long sentence.
        static string WriteDocx()
        {
            string file = Path.Combine(TestFiles.NewFolder(), "a.docx");
            // Only a main document part is created. The root declares the w, wp, a and wps
            // prefixes that Body uses, and without them the fed XML would not parse.
            using (WordprocessingDocument doc = WordprocessingDocument.Create(file, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
                doc.AddMainDocumentPart().FeedData(new MemoryStream(Encoding.UTF8.GetBytes(
                    "<w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\""
                    + " xmlns:wp=\"http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing\" xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\""
                    + " xmlns:wps=\"http://schemas.microsoft.com/office/word/2010/wordprocessingShape\"><w:body>" + Body + "</w:body></w:document>")));
            return file;
        }

        /// <summary>
        /// Each checkpoint is a pair of pattern and kind, "Text" or "Regex". The class name is
        /// picked from the file extension, and the four-item strip matches what the dispatcher
        /// writes.
        /// </summary>
        static string Vet(string file, string hitstyle, string longstyle, string styletype)
        {
            // The report list is static and would otherwise keep entries from an earlier test.
            VetContentReport.VetContentReportContent.Clear();
            StatusStrip strip = TestFiles.Status_Strip(4);
            Dispatcher9 dispatcher = new Dispatcher9
            {
                statusstrip = strip,
                progress = "1/1",
                classname = file.EndsWith(".xlsx") ? "Excel_VetContent" : "Word_VetContent",
                checkpoints = new List<List<string>> { new List<string> { "colour", "Text" }, new List<string> { @"\d{3}-\d{4}", "Regex" } },
                checkcharacterlimit = true,
                characterlimit = 40,
                checkpointstylest = hitstyle,
                longsentencestylest = longstyle,
                styletype = styletype
            };
            return dispatcher.Run<string>(file);
        }

        // The marked runs of the saved document: text and what marks it.
        static string[] Marks(string file)
        {
            // The fixture's own runs carry no run properties, so every run kept here was written
            // by the tool. Each is labelled by colour, then highlight, then "bold", in that order.
            using (WordprocessingDocument doc = WordprocessingDocument.Open(file, false))
                return doc.MainDocumentPart.Document.Descendants<Run>().Where(r => r.RunProperties != null)
                    .Select(r => r.InnerText + "|" + (r.RunProperties.Color?.Val ?? r.RunProperties.Highlight?.Val?.ToString() ?? (r.RunProperties.Bold != null ? "bold" : "")))
                    .ToArray();
        }

        [Fact]
        public void Word_ReportsHitsByPageAndColoursThemInTheSavedFile()
        {
            string file = WriteDocx();

            Assert.Equal("", Vet(file, "Red", "Blue", "Font"));

            // On page 1 the text box hit is expected before the body paragraph that holds it. The
            // long sentence is 56 characters, over the limit of 40.
            Assert.Equal(new[] {
                "a.docx|Page 1|Shape content: A colour here.|colour",
                "a.docx|Page 1|The colour is wrong.|colour",
                "a.docx|Page 1|Call 555-1234 now.|\\d{3}-\\d{4}",
                "a.docx|Page 2|This sentence is far too long for the limit that is set.|Character count beyonds the limit [40]" },
                VetContentReport.VetContentReportContent.Select(i => Path.GetFileName(i.file) + "|" + i.page + "|" + i.content + "|" + string.Join(";", i.issues)));
            // Each hit is expected as a run of its own, so "colour" and "555-1234" are split out
            // of their sentences. Red maps to FF0000 and Blue to 0000FF, and the run inside the
            // text box counts too.
            Assert.Equal(new[] { "colour|FF0000", "colour|FF0000", "555-1234|FF0000", "This sentence is far too long for the limit that is set.|0000FF" }, Marks(file));
        }

        [Fact]
        public void Word_HighlightsHitsAndBoldsLongSentencesForNone()
        {
            string file = WriteDocx();

            // With the Highlight style type, hits get a yellow highlight, while the long sentence
            // style "None" yields bold.
            Assert.Equal("", Vet(file, "Yellow", "None", "Highlight"));

            Assert.Equal(new[] { "colour|yellow", "colour|yellow", "555-1234|yellow", "This sentence is far too long for the limit that is set.|bold" }, Marks(file));
        }

        /// <summary>
        /// One namespace serves the shared strings, worksheet and workbook roots.
        /// </summary>
        const string Main = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";

        static void Feed(OpenXmlPart part, string xml) => part.FeedData(new MemoryStream(Encoding.UTF8.GetBytes(xml)));

        // Two sheets: shared strings on the first, column B hidden, a cell of short sentences; an inline string on the second.
        static string WriteXlsx()
        {
            string file = Path.Combine(TestFiles.NewFolder(), "a.xlsx");
            using (SpreadsheetDocument doc = SpreadsheetDocument.Create(file, DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook))
            {
                WorkbookPart book = doc.AddWorkbookPart();
                // Shared string indexes run 0 to 4: A1 is 0, B1 is 1 (in the hidden column), C1 is
                // 2, A2 is 3 and A3 is 4.
                Feed(book.AddNewPart<SharedStringTablePart>(), "<sst xmlns=\"" + Main + "\">" + string.Concat(new[] { "The colour is wrong.", "A colour in a hidden column.",
                    "Call 555-1234 now.", "This sentence is far too long for the limit that is set.", "Short one here. Another short one. A third one." }.Select(t => "<si><t>" + t + "</t></si>")) + "</sst>");
                // A3 holds 47 characters in all, but its sentences are 15, 18 and 12 long. Its
                // absence from the report shows that the limit is applied per sentence.
                string[] sheets = { "<cols><col min=\"2\" max=\"2\" hidden=\"1\"/></cols><sheetData><row r=\"1\"><c r=\"A1\" t=\"s\"><v>0</v></c><c r=\"B1\" t=\"s\"><v>1</v></c>"
                    + "<c r=\"C1\" t=\"s\"><v>2</v></c></row><row r=\"2\"><c r=\"A2\" t=\"s\"><v>3</v></c></row><row r=\"3\"><c r=\"A3\" t=\"s\"><v>4</v></c></row></sheetData>",
                    "<sheetData><row r=\"1\"><c r=\"A1\" t=\"inlineStr\"><is><t>A colour here, call 555-1234.</t></is></c></row></sheetData>" };
                string list = "";
                // AddNewPart creates the relationship id that each sheet entry needs, so the sheet
                // list is built inside this loop.
                for (int i = 0; i < 2; i++)
                {
                    WorksheetPart part = book.AddNewPart<WorksheetPart>();
                    Feed(part, "<worksheet xmlns=\"" + Main + "\">" + sheets[i] + "</worksheet>");
                    list += "<sheet name=\"" + (i == 0 ? "Texts" : "Notes") + "\" sheetId=\"" + (i + 1) + "\" r:id=\"" + book.GetIdOfPart(part) + "\"/>";
                }
                // The workbook is fed last because its sheet list needs the relationship ids
                // created above.
                Feed(book, "<workbook xmlns=\"" + Main + "\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets>" + list + "</sheets></workbook>");
            }
            return file;
        }

        // The marked runs of the saved workbook: cell, text and its indexed colour (10 is red, 12 blue) or bold.
        static string[] XlsxMarks(string file)
        {
            // Only each cell's own descendants are searched, so the expected marks show that the
            // tool writes rich-text runs into the cells themselves.
            using (SpreadsheetDocument doc = SpreadsheetDocument.Open(file, false))
                return doc.WorkbookPart.WorksheetParts.SelectMany(p => p.Worksheet.Descendants<X.Cell>()).SelectMany(c => c.Descendants<X.Run>()
                    .Where(r => r.RunProperties?.GetFirstChild<X.Color>() != null || r.RunProperties?.GetFirstChild<X.Bold>() != null)
                    .Select(r => c.CellReference + "|" + r.Text.Text + "|" + (r.RunProperties.GetFirstChild<X.Color>()?.Indexed?.ToString() ?? "bold"))).ToArray();
        }

        /// <summary>
        /// Each report entry is rendered as sheet!cell, content and issues joined by ";".
        /// </summary>
        static string Report() => string.Join("\n", VetContentReport.VetContentReportContent.Select(i => i.sheet + "!" + i.cell + "|" + i.content + "|" + string.Join(";", i.issues)));

        [Fact]
        public void Excel_ReportsHitsBySheetAndCellSkipsHiddenColumnsAndColoursTheHits()
        {
            string file = WriteXlsx();

            Assert.Equal("", Vet(file, "Red", "Blue", "Font"));

            // A1 and A2 are expected before C1, so within a sheet entries come column by column.
            // B1 is missing because column 2 is hidden, and Notes A1 carries both issues.
            Assert.Equal("Texts!A1|The colour is wrong.|colour\n"
                + "Texts!A2|This sentence is far too long for the limit that is set.|Detected sentences with more than 40 words.\n"
                + "Texts!C1|Call 555-1234 now.|\\d{3}-\\d{4}\n"
                + "Notes!A1|A colour here, call 555-1234.|colour;\\d{3}-\\d{4}", Report());
            // Notes A1 yields two marked runs, one for each hit in the same cell.
            Assert.Equal(new[] { "A1|colour|10", "C1|555-1234|10", "A2|This sentence is far too long for the limit that is set.|12", "A1|colour|10", "A1|555-1234|10" }, XlsxMarks(file));
        }

        [Fact]
        public void Excel_BoldsForNone()
        {
            string file = WriteXlsx();

            // With both styles "None", every mark is expected as bold instead of a colour.
            Assert.Equal("", Vet(file, "None", "None", "Font"));

            Assert.Equal(new[] { "A1|colour|bold", "C1|555-1234|bold", "A2|This sentence is far too long for the limit that is set.|bold", "A1|colour|bold", "A1|555-1234|bold" }, XlsxMarks(file));
        }

        // PowerPoint: a text box on slide 1 (its hit split over two runs), a group of two text boxes and a picture on slide 2.
        static string Box(params string[] runs) =>
            "<p:sp><p:nvSpPr><p:cNvPr id=\"2\" name=\"t\"/><p:cNvSpPr txBox=\"1\"/><p:nvPr/></p:nvSpPr><p:spPr/><p:txBody><a:bodyPr/>"
            + string.Concat(runs.Select(p => "<a:p>" + string.Concat(p.Split('|').Select(r => "<a:r><a:rPr lang=\"en-US\"/><a:t>" + r + "</a:t></a:r>")) + "</a:p>")) + "</p:txBody></p:sp>";

        /// <summary>
        /// Each Box argument becomes a paragraph, and '|' splits it into runs. "Our co|lour"
        /// therefore puts the hit across two runs.
        /// </summary>
        static string WritePptx()
        {
            string file = Path.Combine(TestFiles.NewFolder(), "a.pptx");
            using (PresentationDocument doc = PresentationDocument.Create(file, DocumentFormat.OpenXml.PresentationDocumentType.Presentation))
            {
                PresentationPart part = doc.AddPresentationPart();
                part.Presentation = new DocumentFormat.OpenXml.Presentation.Presentation(new DocumentFormat.OpenXml.Presentation.SlideIdList());
                foreach (string shapes in new[] { Box("Our co|lour is wrong.", "Call 555-1234 now."),
                    "<p:grpSp><p:nvGrpSpPr><p:cNvPr id=\"3\" name=\"g\"/><p:cNvGrpSpPr/><p:nvPr/></p:nvGrpSpPr><p:grpSpPr/>"
                    + Box("A colour here.") + Box("This sentence is far too long for the limit that is set.")
                    + "<p:pic><p:nvPicPr><p:cNvPr id=\"4\" name=\"p\"/><p:cNvPicPr/><p:nvPr/></p:nvPicPr><p:blipFill/><p:spPr/></p:pic></p:grpSp>" })
                {
                    SlidePart slide = part.AddNewPart<SlidePart>();
                    slide.FeedData(new MemoryStream(Encoding.UTF8.GetBytes("<p:sld xmlns:p=\"http://schemas.openxmlformats.org/presentationml/2006/main\""
                        + " xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\"><p:cSld><p:spTree>" + shapes + "</p:spTree></p:cSld></p:sld>")));
                    // SlideParts already counts the new slide, so ids come out as 257 and 258.
                    part.Presentation.SlideIdList.AppendChild(new DocumentFormat.OpenXml.Presentation.SlideId { Id = (uint)(256 + part.SlideParts.Count()), RelationshipId = part.GetIdOfPart(slide) });
                }
            }
            return file;
        }

        [Fact]
        public void PowerPoint_ReportsHitsBySlideAndMarksThemInTheSavedFile()
        {
            string file = WritePptx();
            VetContentReport.VetContentReportContent.Clear();
            StatusStrip strip = TestFiles.Status_Strip(4);
            Dispatcher9 dispatcher = new Dispatcher9
            {
                statusstrip = strip, progress = "1/1", classname = "PPT_VetContent",
                checkpoints = new List<List<string>> { new List<string> { "colour", "Text" }, new List<string> { @"\d{3}-\d{4}", "Regex" } },
                checkcharacterlimit = true, characterlimit = 40, checkpointstylest = "Red", longsentencestylest = "None", styletype = "Font"
            };

            // The tests expect an empty string back from every run.
            Assert.Equal("", dispatcher.Run<string>(file));

            // A shape's paragraphs are joined with "\r" into one entry carrying all its issues.
            // The picture in the group has no text and adds nothing to the report.
            Assert.Equal(new[] {
                "Slide: 1|Our colour is wrong.\rCall 555-1234 now.|colour;\\d{3}-\\d{4}",
                "Slide: 2|A colour here.|colour",
                "Slide: 2|This sentence is far too long for the limit that is set.|Character count greater than: 40.." },
                VetContentReport.VetContentReportContent.Select(i => i.page + "|" + i.content + "|" + string.Join(";", i.issues)));
            // The split hit is still expected as a single red "colour" run. Unmarked runs keep an
            // rPr with only a lang attribute, so the HasChildren test drops them. Slides are
            // ordered by relationship id.
            using (PresentationDocument doc = PresentationDocument.Open(file, false))
                Assert.Equal(new[] { "colour|FF0000", "555-1234|FF0000", "colour|FF0000", "This sentence is far too long for the limit that is set.|bold" },
                    doc.PresentationPart.SlideParts.OrderBy(p => doc.PresentationPart.GetIdOfPart(p)).SelectMany(p => p.Slide.Descendants<DocumentFormat.OpenXml.Drawing.Run>())
                        .Where(r => r.RunProperties.Bold != null || r.RunProperties.HasChildren)
                        .Select(r => r.InnerText + "|" + (r.RunProperties.GetFirstChild<DocumentFormat.OpenXml.Drawing.SolidFill>()?.RgbColorModelHex.Val.Value ?? "bold")));
        }
    }
}
