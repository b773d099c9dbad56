// Stand-in for Microsoft Word (the Microsoft.Office.Interop.Word types), which these machines
// lack and Mono cannot start through COM. It holds only the types and members the project calls
// and does Word's part on .docx files through DocumentFormat.OpenXml: a document is opened in
// memory, its tables are turned into text, Find/Replace runs on its paragraphs and the text is
// saved in the encoding asked for. Of Word's wildcards it reads [ ] sets (with ! and ranges),
// ( ) groups, \1..\9 in the replacement and \x for a literal x; every other character, $ and ^
// included, stands for itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Microsoft.Office.Interop.Word
{
    public enum WdAlertLevel { wdAlertsAll = -1, wdAlertsMessageBox = -2, wdAlertsNone = 0 }

    public enum WdReplace { wdReplaceNone = 0, wdReplaceOne = 1, wdReplaceAll = 2 }

    public enum WdSaveFormat { wdFormatText = 2, wdFormatUnicodeText = 7 }

    public enum WdTableFieldSeparator { wdSeparateByParagraphs = 0, wdSeparateByTabs = 1, wdSeparateByCommas = 2, wdSeparateByDefaultListSeparator = 3 }

    public class Application
    {
        public Application()
        {
            Documents = new Documents();
            Selection = new Selection(this);
        }

        public bool Visible { get; set; }

        public WdAlertLevel DisplayAlerts { get; set; }

        public Documents Documents { get; }

        public Selection Selection { get; }

        public void Quit(object SaveChanges = null, object OriginalFormat = null, object RouteDocument = null)
        {
            foreach (Document document in Documents.open.ToList())
                document.Close();
        }
    }

    public class Documents
    {
        internal readonly List<Document> open = new List<Document>();

        internal Document Active => open.LastOrDefault();

        public Document Open(object FileName)
        {
            Document document = new Document(this, (string)FileName);
            open.Add(document);
            return document;
        }
    }

    public class Document
    {
        readonly Documents owner;
        readonly WordprocessingDocument package;

        internal Document(Documents owner, string fileName)
        {
            this.owner = owner;
            MemoryStream copy = new MemoryStream(File.ReadAllBytes(fileName));
            package = WordprocessingDocument.Open(copy, true);
        }

        internal W.Body Body => package.MainDocumentPart.Document.Body;

        internal IEnumerable<W.Paragraph> Paragraphs => Body.Descendants<W.Paragraph>();

        public Tables Tables => new Tables(Body);

        public void SaveAs(object FileName, object FileFormat, object LockComments = null, object Password = null,
            object AddToRecentFiles = null, object WritePassword = null, object ReadOnlyRecommended = null,
            object EmbedTrueTypeFonts = null, object SaveNativePictureFormat = null, object SaveFormsData = null,
            object SaveAsAOCELetter = null, object Encoding = null, object InsertLineBreaks = null,
            object AllowSubstitutions = null, object LineEnding = null, object AddBiDiMarks = null)
        {
            int format = Convert.ToInt32(FileFormat);
            if (format != (int)WdSaveFormat.wdFormatText && format != (int)WdSaveFormat.wdFormatUnicodeText)
                throw new NotSupportedException("The Word stand-in saves text files only, not format " + FileFormat);
            System.Text.Encoding encoding = Encoding is int codePage ? System.Text.Encoding.GetEncoding(codePage)
                : format == (int)WdSaveFormat.wdFormatUnicodeText ? System.Text.Encoding.Unicode : System.Text.Encoding.Default;
            File.WriteAllText((string)FileName, string.Concat(Paragraphs.Select(p => TextOf(p) + "\r\n")), encoding);
        }

        public void Close(object SaveChanges = null, object OriginalFormat = null, object RouteDocument = null)
        {
            package.Dispose();
            owner.open.Remove(this);
        }

        internal static string TextOf(W.Paragraph paragraph) =>
            string.Concat(paragraph.Descendants().Select(e => e is W.Text t ? t.Text : e is W.TabChar ? "\t" : ""));

        // The paragraph keeps one run, with the first run's formatting, holding the new text.
        internal static void SetText(W.Paragraph paragraph, string text)
        {
            List<W.Run> runs = paragraph.Descendants<W.Run>().ToList();
            W.Run run = new W.Run();
            if (runs.Count > 0 && runs[0].RunProperties != null)
                run.RunProperties = (W.RunProperties)runs[0].RunProperties.CloneNode(true);
            runs.ForEach(r => r.Remove());
            string[] parts = text.Split('\t');
            for (int i = 0; i < parts.Length; i++)
            {
                if (i > 0)
                    run.AppendChild(new W.TabChar());
                run.AppendChild(new W.Text(parts[i]) { Space = SpaceProcessingModeValues.Preserve });
            }
            paragraph.AppendChild(run);
        }
    }

    public class Tables : IEnumerable
    {
        readonly List<Table> tables;

        internal Tables(W.Body body)
        {
            tables = body.Elements<W.Table>().Select(t => new Table(t)).ToList();
        }

        public IEnumerator GetEnumerator() => tables.GetEnumerator();
    }

    public class Table
    {
        readonly W.Table table;

        internal Table(W.Table table)
        {
            this.table = table;
        }

        public void ConvertToText(ref object Separator, ref object NestedTables)
        {
            ToText(table, Separator is WdTableFieldSeparator s ? s : WdTableFieldSeparator.wdSeparateByTabs, !(NestedTables is bool b) || b);
        }

        // Each row becomes a paragraph with its cells joined by the separator (a cell's own
        // paragraphs stay paragraphs); by paragraphs, each cell paragraph becomes one.
        static void ToText(W.Table table, WdTableFieldSeparator separator, bool nested)
        {
            string mark = separator == WdTableFieldSeparator.wdSeparateByTabs ? "\t"
                : separator == WdTableFieldSeparator.wdSeparateByCommas ? ","
                : separator == WdTableFieldSeparator.wdSeparateByDefaultListSeparator ? CultureInfo.CurrentCulture.TextInfo.ListSeparator : "\n";
            List<string> lines = new List<string>();
            foreach (W.TableRow row in table.Elements<W.TableRow>())
            {
                IEnumerable<string> cells = row.Elements<W.TableCell>().Select(cell =>
                {
                    if (nested)
                        foreach (W.Table inner in cell.Elements<W.Table>().ToList())
                            ToText(inner, separator, true);
                    return string.Join("\n", cell.Descendants<W.Paragraph>().Select(Document.TextOf));
                }).ToList();
                lines.AddRange(string.Join(mark, cells).Split('\n'));
            }
            foreach (string line in lines)
            {
                W.Paragraph paragraph = new W.Paragraph();
                Document.SetText(paragraph, line);
                table.InsertBeforeSelf(paragraph);
            }
            table.Remove();
        }
    }

    public class Selection
    {
        internal Selection(Application application)
        {
            Find = new Find(application);
        }

        public Find Find { get; }
    }

    public class Replacement
    {
        public string Text { get; set; } = "";

        // The stand-in keeps no formatting to look for or to apply.
        public void ClearFormatting() { }
    }

    public class Find
    {
        readonly Application application;

        internal Find(Application application)
        {
            this.application = application;
        }

        public string Text { get; set; } = "";

        public bool MatchWildcards { get; set; }

        public Replacement Replacement { get; } = new Replacement();

        // The stand-in keeps no formatting to look for or to apply.
        public void ClearFormatting() { }

        // Searches the paragraphs of the active document; Replace says how many finds are replaced.
        public bool Execute(ref object FindText, ref object MatchCase, ref object MatchWholeWord, ref object MatchWildcards,
            ref object MatchSoundsLike, ref object MatchAllWordForms, ref object Forward, ref object Wrap, ref object Format,
            ref object ReplaceWith, ref object Replace, ref object MatchKashida, ref object MatchDiacritics,
            ref object MatchAlefHamza, ref object MatchControl)
        {
            string text = FindText as string ?? Text;
            string with = ReplaceWith as string ?? Replacement.Text;
            bool wildcards = MatchWildcards is bool w ? w : this.MatchWildcards;
            int count = Replace is WdReplace r ? (r == WdReplace.wdReplaceAll ? -1 : (int)r) : 0;
            Regex regex = wildcards ? new Regex(Pattern(text))
                : new Regex(Regex.Escape(text), MatchCase is bool c && c ? RegexOptions.None : RegexOptions.IgnoreCase);
            bool found = false;
            foreach (W.Paragraph paragraph in application.Documents.Active.Paragraphs.ToList())
            {
                string old = Document.TextOf(paragraph);
                if (!regex.IsMatch(old))
                    continue;
                found = true;
                if (count == 0)
                    break;
                Document.SetText(paragraph, regex.Replace(old, m => wildcards ? Replaced(with, m) : with, count));
                if (count == 1)
                    break;
            }
            return found;
        }

        // Word's wildcard text as a .NET pattern; each literal character is written as \uXXXX.
        static string Pattern(string text)
        {
            StringBuilder pattern = new StringBuilder();
            bool inSet = false;
            for (int i = 0; i < text.Length; i++)
            {
                char ch = text[i];
                if (ch == '[' && !inSet)
                {
                    inSet = true;
                    pattern.Append('[');
                    if (i + 1 < text.Length && text[i + 1] == '!')
                    {
                        pattern.Append('^');
                        i++;
                    }
                }
                else if ((ch == ']' || ch == '-') && inSet)
                {
                    inSet = ch == '-';
                    pattern.Append(ch);
                }
                else if ((ch == '(' || ch == ')') && !inSet)
                    pattern.Append(ch);
                else
                {
                    if (ch == '\\' && i + 1 < text.Length)
                        ch = text[++i];
                    pattern.Append("\\u").Append(((int)ch).ToString("X4"));
                }
            }
            return pattern.ToString();
        }

        // Word's replacement text: \1..\9 give the groups, \x gives x.
        static string Replaced(string with, Match match)
        {
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < with.Length; i++)
            {
                if (with[i] == '\\' && i + 1 < with.Length)
                {
                    char next = with[++i];
                    text.Append(next >= '1' && next <= '9' ? match.Groups[next - '0'].Value : next.ToString());
                }
                else
                    text.Append(with[i]);
            }
            return text.ToString();
        }
    }
}
