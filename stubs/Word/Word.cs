// Stand-in for Microsoft Word (the Microsoft.Office.Interop.Word types), which these machines
// lack and Mono cannot start through COM. It holds only the types and members the project calls
// and does Word's part on .docx files through DocumentFormat.OpenXml: a document is opened in
// memory, its tables are turned into text, Find/Replace runs on its paragraphs and the text is
// saved in the encoding asked for. Of Word's wildcards it reads [ ] sets (with ! and ranges),
// ( ) groups, \1..\9 in the replacement and \x for a literal x; every other character, $ and ^
// included, stands for itself.
// For 002's Vet Content it also numbers a document's characters as Word does (a Range is a start
// and an end in a story: the body, or the text of one text box), finds the floating shapes anchored
// in a range, and saves font colour, bold and highlight set on a range into the .docx. A page ends
// only at a hard page break (\f in a range's text): the stand-in lays out no pages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using Microsoft.Office.Core;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Microsoft.Office.Interop.Word
{
    public enum WdAlertLevel { wdAlertsNone = 0 }

    public enum WdReplace { wdReplaceAll = 2 }

    public enum WdSaveFormat { wdFormatUnicodeText = 7 }

    public enum WdTableFieldSeparator { wdSeparateByTabs = 1 }

    public enum WdInformation { wdNumberOfPagesInDocument = 4 }

    public enum WdGoToItem { wdGoToPage = 1 }

    public enum WdGoToDirection { wdGoToFirst = 1 }

    // Word's colours are blue-green-red numbers: 255 is red. Callers cast their numbers.
    public enum WdColor { }

    // Highlight numbers, 0 (none) to 16; callers cast their numbers.
    public enum WdColorIndex { }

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

        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible, ref object OpenAndRepair,
            ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform) => Open(FileName);
    }

    public class Document
    {
        readonly Documents owner;
        readonly WordprocessingDocument package;
        readonly string fileName;
        Story body;

        internal Document(Documents owner, string fileName)
        {
            this.owner = owner;
            this.fileName = fileName;
            MemoryStream copy = new MemoryStream(File.ReadAllBytes(fileName));
            package = WordprocessingDocument.Open(copy, true);
        }

        internal W.Body Body => package.MainDocumentPart.Document.Body;

        internal IEnumerable<W.Paragraph> Paragraphs => Body.Descendants<W.Paragraph>();

        public Tables Tables => new Tables(Body);

        // The body's paragraphs, those of text boxes left out; read once, as marking keeps the text.
        internal Story BodyStory => body ?? (body = new Story(Paragraphs.Where(p => !p.Ancestors<W.TextBoxContent>().Any())));

        // A missing start is the story's start, a missing end its end.
        public Range Range(object Start = null, object End = null) =>
            new Range(BodyStory, Start is int s ? s : 0, End is int e ? e : BodyStory.Text.Length);

        public Range Range(ref object Start, ref object End) => Range(Start, End);

        public void Save()
        {
            using (FileStream file = File.Create(fileName))
                package.Clone(file).Dispose();
        }

        public void SaveAs(object FileName, object FileFormat, object LockComments = null, object Password = null,
            object AddToRecentFiles = null, object WritePassword = null, object ReadOnlyRecommended = null,
            object EmbedTrueTypeFonts = null, object SaveNativePictureFormat = null, object SaveFormsData = null,
            object SaveAsAOCELetter = null, object Encoding = null, object InsertLineBreaks = null,
            object AllowSubstitutions = null, object LineEnding = null, object AddBiDiMarks = null)
        {
            if (Convert.ToInt32(FileFormat) != (int)WdSaveFormat.wdFormatUnicodeText)
                throw new NotSupportedException("The Word stand-in saves text files only, not format " + FileFormat);
            System.Text.Encoding encoding = Encoding is int codePage ? System.Text.Encoding.GetEncoding(codePage) : System.Text.Encoding.Unicode;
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
            ToText(table, !(NestedTables is bool b) || b);
        }

        // Each row becomes a paragraph with its cells joined by tabs, the separator 001 asks for (a
        // cell's own paragraphs stay paragraphs).
        static void ToText(W.Table table, bool nested)
        {
            List<string> lines = new List<string>();
            foreach (W.TableRow row in table.Elements<W.TableRow>())
            {
                IEnumerable<string> cells = row.Elements<W.TableCell>().Select(cell =>
                {
                    if (nested)
                        foreach (W.Table inner in cell.Elements<W.Table>().ToList())
                            ToText(inner, true);
                    return string.Join("\n", cell.Descendants<W.Paragraph>().Select(Document.TextOf));
                }).ToList();
                lines.AddRange(string.Join("\t", cells).Split('\n'));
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

    // The characters of some paragraphs as Word numbers them from 0: each paragraph's text and its
    // paragraph mark \r; a tab is \t, a hard page break \f.
    internal class Story
    {
        internal readonly List<W.Paragraph> Paragraphs;
        internal readonly List<int> Starts = new List<int>();
        internal readonly string Text;

        internal Story(IEnumerable<W.Paragraph> paragraphs)
        {
            Paragraphs = paragraphs.ToList();
            StringBuilder text = new StringBuilder();
            foreach (W.Paragraph paragraph in Paragraphs)
            {
                Starts.Add(text.Length);
                text.Append(string.Concat(Atoms(paragraph).Select(a => a.Value))).Append('\r');
            }
            Text = text.ToString();
        }

        internal int EndOf(int k) => k + 1 < Starts.Count ? Starts[k + 1] : Text.Length;

        // The elements of a paragraph that stand for characters, with those characters; a drawing
        // stands for none. The paragraphs of its text boxes are not its own.
        internal static IEnumerable<KeyValuePair<OpenXmlElement, string>> Atoms(W.Paragraph paragraph) =>
            paragraph.Descendants().Where(e => e.Ancestors<W.Paragraph>().First() == paragraph)
                .Select(e => new KeyValuePair<OpenXmlElement, string>(e, e is W.Text t ? t.Text : e is W.TabChar ? "\t"
                    : e is W.Break b && b.Type != null && b.Type.Value == W.BreakValues.Page ? "\f" : e is W.Drawing ? "" : null))
                .Where(a => a.Value != null);
    }

    public class Range
    {
        internal readonly Story story;

        internal Range(Story story, int start, int end)
        {
            this.story = story;
            Start = start;
            End = end;
        }

        public int Start { get; set; }

        public int End { get; set; }

        public string Text => Math.Min(End, story.Text.Length) > Start ? story.Text.Substring(Start, Math.Min(End, story.Text.Length) - Start) : "";

        // The whole paragraphs that the range touches.
        public Paragraphs Paragraphs => new Paragraphs(Enumerable.Range(0, story.Paragraphs.Count)
            .Where(k => story.Starts[k] < Math.Max(End, Start + 1) && story.EndOf(k) > Start)
            .Select(k => new Paragraph(new Range(story, story.Starts[k], story.EndOf(k)))));

        // The floating shapes anchored from the start to the end of the range, the end included.
        public ShapeRange ShapeRange
        {
            get
            {
                List<Shape> shapes = new List<Shape>();
                for (int k = 0; k < story.Paragraphs.Count; k++)
                {
                    int offset = story.Starts[k];
                    foreach (KeyValuePair<OpenXmlElement, string> atom in Story.Atoms(story.Paragraphs[k]))
                    {
                        if (atom.Key is W.Drawing drawing && drawing.Anchor != null && offset >= Start && offset <= End)
                            shapes.Add(new Shape(drawing));
                        offset += atom.Value.Length;
                    }
                }
                return new ShapeRange(shapes);
            }
        }

        public Characters Characters => new Characters(this);

        public Font Font => new Font(this);

        public WdColorIndex HighlightColorIndex
        {
            set => Mark(p => p.Highlight = new W.Highlight { Val = new W.HighlightColorValues(new[] { "none", "black", "blue", "cyan", "green",
                "magenta", "red", "yellow", "white", "darkBlue", "darkCyan", "darkGreen", "darkMagenta", "darkRed", "darkYellow", "darkGray", "lightGray" }[(int)value]) });
        }

        public object get_Information(WdInformation Type)
        {
            if (Type != WdInformation.wdNumberOfPagesInDocument)
                throw new NotSupportedException("The Word stand-in gives no information " + Type);
            return story.Text.Count(c => c == '\f') + 1;
        }

        // Goes to the start of page Count (the first page with wdGoToFirst and no Count).
        public Range GoTo(object What = null, object Which = null, object Count = null, object Name = null)
        {
            if (!(What is WdGoToItem item && item == WdGoToItem.wdGoToPage))
                throw new NotSupportedException("The Word stand-in goes to pages only, not " + What);
            int page = Count is int c ? c : 1, position = 0;
            for (int p = 1; p < page && story.Text.IndexOf('\f', position) >= 0; p++)
                position = story.Text.IndexOf('\f', position) + 1;
            return new Range(story, position, position);
        }

        // Gives the characters of the range runs of their own and sets their run properties; a run
        // that then looks like the one before it joins it, as Word keeps one run for one look.
        internal void Mark(Action<W.RunProperties> set)
        {
            for (int k = 0; k < story.Paragraphs.Count; k++)
            {
                if (story.EndOf(k) <= Start || story.Starts[k] >= End)
                    continue;
                int offset = story.Starts[k];
                foreach (KeyValuePair<OpenXmlElement, string> atom in Story.Atoms(story.Paragraphs[k]).ToList())
                {
                    int from = Math.Max(Start - offset, 0), to = Math.Min(End - offset, atom.Value.Length);
                    if (atom.Key is W.Text text && text.Parent is W.Run && from < to)
                    {
                        W.Run run = Cut(text, from, to);
                        set(run.RunProperties ?? (run.RunProperties = new W.RunProperties()));
                        if (run.PreviousSibling() is W.Run before && before.LastChild is W.Text last && before.RunProperties?.OuterXml == run.RunProperties.OuterXml)
                        {
                            last.Text += text.Text;
                            last.Space = SpaceProcessingModeValues.Preserve;
                            run.Remove();
                        }
                    }
                    offset += atom.Value.Length;
                }
            }
        }

        // Leaves characters from..to of the text alone in a run with the same properties.
        static W.Run Cut(W.Text text, int from, int to)
        {
            string old = text.Text;
            if (to < old.Length)
                text.InsertAfterSelf(new W.Text(old.Substring(to)) { Space = SpaceProcessingModeValues.Preserve });
            if (from > 0)
                text.InsertBeforeSelf(new W.Text(old.Substring(0, from)) { Space = SpaceProcessingModeValues.Preserve });
            text.Text = old.Substring(from, to - from);
            text.Space = SpaceProcessingModeValues.Preserve;
            W.Run run = (W.Run)text.Parent;
            if (text.NextSibling() != null)
                Split(run, text.NextSibling());
            return text.PreviousSibling() == null || text.PreviousSibling() is W.RunProperties ? run : Split(run, text);
        }

        // Moves the child and those after it to a new run after the run.
        static W.Run Split(W.Run run, OpenXmlElement child)
        {
            W.Run rest = new W.Run();
            if (run.RunProperties != null)
                rest.RunProperties = (W.RunProperties)run.RunProperties.CloneNode(true);
            foreach (OpenXmlElement moved in new[] { child }.Concat(child.ElementsAfter()).ToList())
            {
                moved.Remove();
                rest.AppendChild(moved);
            }
            run.InsertAfterSelf(rest);
            return rest;
        }
    }

    public class Font
    {
        readonly Range range;

        internal Font(Range range)
        {
            this.range = range;
        }

        public WdColor Color
        {
            set => range.Mark(p => p.Color = new W.Color { Val = ((int)value & 0xFF).ToString("X2") + ((int)value >> 8 & 0xFF).ToString("X2") + ((int)value >> 16 & 0xFF).ToString("X2") });
        }

        public int Bold
        {
            set => range.Mark(p => p.Bold = value != 0 ? new W.Bold() : new W.Bold { Val = false });
        }
    }

    public class Characters
    {
        readonly Range range;

        internal Characters(Range range)
        {
            this.range = range;
        }

        // Counts from 1.
        public Range this[int Index] => new Range(range.story, range.Start + Index - 1, range.Start + Index);
    }

    public class Paragraph
    {
        internal Paragraph(Range range)
        {
            Range = range;
        }

        public Range Range { get; }
    }

    public class Paragraphs : IEnumerable
    {
        readonly List<Paragraph> paragraphs;

        internal Paragraphs(IEnumerable<Paragraph> paragraphs)
        {
            this.paragraphs = paragraphs.ToList();
        }

        public int Count => paragraphs.Count;

        // Counts from 1.
        public Paragraph this[int Index] => paragraphs[Index - 1];

        public IEnumerator GetEnumerator() => paragraphs.GetEnumerator();
    }

    public class ShapeRange : IEnumerable
    {
        readonly List<Shape> shapes;

        internal ShapeRange(List<Shape> shapes)
        {
            this.shapes = shapes;
        }

        public int Count => shapes.Count;

        public IEnumerator GetEnumerator() => shapes.GetEnumerator();
    }

    public class Shape
    {
        readonly W.Drawing drawing;

        internal Shape(W.Drawing drawing)
        {
            this.drawing = drawing;
            W.TextBoxContent content = drawing.Descendants<W.TextBoxContent>().FirstOrDefault();
            Story text = content == null ? null : new Story(content.Descendants<W.Paragraph>());
            if (text != null)
                TextFrame = new TextFrame(new Range(text, 0, text.Text.Length));
        }

        public MsoShapeType Type => TextFrame != null ? MsoShapeType.msoTextBox
            : drawing.Descendants<DocumentFormat.OpenXml.Drawing.Pictures.Picture>().Any() ? MsoShapeType.msoPicture : MsoShapeType.msoAutoShape;

        public TextFrame TextFrame { get; }
    }

    public class TextFrame
    {
        internal TextFrame(Range textRange)
        {
            TextRange = textRange;
        }

        public Range TextRange { get; }
    }
}
