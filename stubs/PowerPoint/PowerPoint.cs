// Stand-in for Microsoft PowerPoint (the Microsoft.Office.Interop.PowerPoint types), which these
// machines lack and Mono cannot start through COM. It holds only the types and members that 002's
// Vet Content calls and does PowerPoint's part on .pptx files through DocumentFormat.OpenXml: a
// presentation is opened in memory, its slides and shapes are read in order (a group's items are
// the shapes at every level under it), the text of a shape is numbered as PowerPoint does (its
// paragraphs joined by \r, a line break is \v, characters count from 1), font colour and bold set
// on characters are saved into the .pptx. A text range enumerates its paragraphs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using Microsoft.Office.Core;
using A = DocumentFormat.OpenXml.Drawing;
using P = DocumentFormat.OpenXml.Presentation;

namespace Microsoft.Office.Interop.PowerPoint
{
    public class Application
    {
        public Presentations Presentations { get; } = new Presentations();

        public void Quit()
        {
            foreach (Presentation presentation in Presentations.open.ToList())
                presentation.Close();
        }
    }

    public class Presentations
    {
        internal readonly List<Presentation> open = new List<Presentation>();

        public Presentation Open(string FileName, MsoTriState ReadOnly = MsoTriState.msoFalse, MsoTriState Untitled = MsoTriState.msoFalse,
            MsoTriState WithWindow = MsoTriState.msoTrue)
        {
            Presentation presentation = new Presentation(this, FileName);
            open.Add(presentation);
            return presentation;
        }
    }

    public interface _Presentation
    {
        Slides Slides { get; }

        void Save();

        void Close();
    }

    public class Presentation : _Presentation
    {
        readonly Presentations owner;
        readonly PresentationDocument package;
        readonly string fileName;

        internal Presentation(Presentations owner, string fileName)
        {
            this.owner = owner;
            this.fileName = fileName;
            package = PresentationDocument.Open(new MemoryStream(File.ReadAllBytes(fileName)), true);
        }

        // In the order of the presentation's slide list.
        public Slides Slides => new Slides(package.PresentationPart.Presentation.SlideIdList?.Elements<P.SlideId>()
            .Select(id => new Slide((SlidePart)package.PresentationPart.GetPartById(id.RelationshipId))) ?? Enumerable.Empty<Slide>());

        public void Save()
        {
            using (FileStream file = File.Create(fileName))
                package.Clone(file).Dispose();
        }

        public void Close()
        {
            package.Dispose();
            owner.open.Remove(this);
        }
    }

    public class Slides
    {
        readonly List<Slide> slides;

        internal Slides(IEnumerable<Slide> slides)
        {
            this.slides = slides.ToList();
        }

        public int Count => slides.Count;

        // Counts from 1.
        public Slide this[int Index] => slides[Index - 1];
    }

    public class Slide
    {
        readonly SlidePart part;

        internal Slide(SlidePart part)
        {
            this.part = part;
        }

        public Shapes Shapes => new Shapes(part.Slide.CommonSlideData.ShapeTree.Elements().Where(Shape.IsShape));
    }

    public class Shapes : IEnumerable
    {
        readonly List<Shape> shapes;

        internal Shapes(IEnumerable<OpenXmlElement> elements)
        {
            shapes = elements.Select(e => new Shape(e)).ToList();
        }

        public int Count => shapes.Count;

        public IEnumerator GetEnumerator() => shapes.GetEnumerator();
    }

    public class Shape
    {
        readonly OpenXmlElement element;

        internal Shape(OpenXmlElement element)
        {
            this.element = element;
        }

        internal static bool IsShape(OpenXmlElement e) =>
            e is P.Shape || e is P.GroupShape || e is P.Picture || e is P.GraphicFrame || e is P.ConnectionShape;

        public MsoShapeType Type
        {
            get
            {
                if (element is P.Shape shape)
                    return shape.Descendants<P.PlaceholderShape>().Any() ? MsoShapeType.msoPlaceholder
                        : shape.NonVisualShapeProperties?.NonVisualShapeDrawingProperties?.TextBox?.Value == true ? MsoShapeType.msoTextBox : MsoShapeType.msoAutoShape;
                string uri = element.Descendants<A.GraphicData>().FirstOrDefault()?.Uri?.Value ?? "";
                return element is P.GroupShape ? MsoShapeType.msoGroup : element is P.Picture ? MsoShapeType.msoPicture
                    : element is P.ConnectionShape ? MsoShapeType.msoLine : uri.EndsWith("/table") ? MsoShapeType.msoTable
                    : uri.EndsWith("/chart") ? MsoShapeType.msoChart : uri.EndsWith("/diagram") ? MsoShapeType.msoSmartArt : MsoShapeType.msoEmbeddedOLEObject;
            }
        }

        public Shapes GroupItems
        {
            get
            {
                if (!(element is P.GroupShape))
                    throw new InvalidOperationException("This shape is not a group.");
                return new Shapes(element.Descendants().Where(e => IsShape(e) && !(e is P.GroupShape)));
            }
        }

        // Every shape of the P.Shape kind (text box, placeholder, auto shape) has a text frame.
        public MsoTriState HasTextFrame => element is P.Shape ? MsoTriState.msoTrue : MsoTriState.msoFalse;

        public TextFrame TextFrame
        {
            get
            {
                if (!(element is P.Shape shape))
                    throw new InvalidOperationException("This type of shape has no text frame.");
                return new TextFrame(new Story(shape.TextBody?.Elements<A.Paragraph>() ?? Enumerable.Empty<A.Paragraph>()));
            }
        }
    }

    public class TextFrame
    {
        readonly Story story;

        internal TextFrame(Story story)
        {
            this.story = story;
        }

        public MsoTriState HasText => story.Text.Length > 0 ? MsoTriState.msoTrue : MsoTriState.msoFalse;

        public TextRange TextRange => new TextRange(story, 0, story.Text.Length);
    }

    // The characters of a text frame as PowerPoint numbers them: the paragraphs joined by \r, a
    // line break is \v, a field (such as the slide number) its shown text.
    internal class Story
    {
        internal readonly List<A.Paragraph> Paragraphs;
        internal readonly List<int> Starts = new List<int>();
        internal readonly string Text;

        internal Story(IEnumerable<A.Paragraph> paragraphs)
        {
            Paragraphs = paragraphs.ToList();
            StringBuilder text = new StringBuilder();
            foreach (A.Paragraph paragraph in Paragraphs)
            {
                if (Starts.Count > 0)
                    text.Append('\r');
                Starts.Add(text.Length);
                text.Append(string.Concat(Atoms(paragraph).Select(a => a.Value)));
            }
            Text = text.ToString();
        }

        // Each paragraph's text with its \r, the last one's without.
        internal int EndOf(int k) => k + 1 < Starts.Count ? Starts[k + 1] : Text.Length;

        internal static IEnumerable<KeyValuePair<OpenXmlElement, string>> Atoms(A.Paragraph paragraph) =>
            paragraph.Elements().Select(e => new KeyValuePair<OpenXmlElement, string>(e, e is A.Run r ? r.Text?.Text ?? ""
                : e is A.Field f ? f.Text?.Text ?? "" : e is A.Break ? "\v" : null)).Where(a => a.Value != null);
    }

    public class TextRange : IEnumerable
    {
        readonly Story story;
        readonly int start, end;

        internal TextRange(Story story, int start, int end)
        {
            this.story = story;
            this.start = Math.Max(0, Math.Min(start, story.Text.Length));
            this.end = Math.Max(this.start, Math.Min(end, story.Text.Length));
        }

        public string Text => story.Text.Substring(start, end - start);

        // The range's paragraphs Start to Start + Length - 1, counted from 1; -1 gives all of them.
        public TextRange Paragraphs(int Start = -1, int Length = -1)
        {
            List<TextRange> paragraphs = Touched().ToList();
            if (Start != -1)
                paragraphs = paragraphs.Skip(Start - 1).Take(Length == -1 ? 1 : Length).ToList();
            return paragraphs.Count == 0 ? new TextRange(story, start, start) : new TextRange(story, paragraphs[0].start, paragraphs.Last().end);
        }

        // Start counts from 1 within the range.
        public TextRange Characters(int Start, int Length) => new TextRange(story, start + Start - 1, start + Start - 1 + Length);

        public Font Font => new Font(this);

        public IEnumerator GetEnumerator() => Touched().GetEnumerator();

        IEnumerable<TextRange> Touched() => Enumerable.Range(0, story.Paragraphs.Count)
            .Where(k => story.Starts[k] < Math.Max(end, start + 1) && story.EndOf(k) > start)
            .Select(k => new TextRange(story, story.Starts[k], story.EndOf(k)));

        // Gives the characters of the range runs of their own and sets their run properties; a run
        // that then looks like the one before it joins it.
        internal void Mark(Action<A.RunProperties> set)
        {
            for (int k = 0; k < story.Paragraphs.Count; k++)
            {
                int offset = story.Starts[k];
                foreach (KeyValuePair<OpenXmlElement, string> atom in Story.Atoms(story.Paragraphs[k]).ToList())
                {
                    int from = Math.Max(start - offset, 0), to = Math.Min(end - offset, atom.Value.Length);
                    if (atom.Key is A.Run run && from < to)
                    {
                        Cut(run, from, to);
                        set(run.RunProperties ?? (run.RunProperties = new A.RunProperties()));
                        if (run.PreviousSibling() is A.Run before && before.RunProperties?.OuterXml == run.RunProperties.OuterXml)
                        {
                            before.Text.Text += run.Text.Text;
                            run.Remove();
                        }
                    }
                    offset += atom.Value.Length;
                }
            }
        }

        // Leaves characters from..to of the run alone in it; the others go to copies before and after it.
        static void Cut(A.Run run, int from, int to)
        {
            string old = run.Text.Text;
            if (to < old.Length)
                run.InsertAfterSelf((A.Run)run.CloneNode(true)).Text.Text = old.Substring(to);
            if (from > 0)
                run.InsertBeforeSelf((A.Run)run.CloneNode(true)).Text.Text = old.Substring(0, from);
            run.Text.Text = old.Substring(from, to - from);
        }
    }

    public class Font
    {
        readonly TextRange range;

        internal Font(TextRange range)
        {
            this.range = range;
        }

        public ColorFormat Color => new ColorFormat(range);

        public MsoTriState Bold
        {
            set => range.Mark(p => p.Bold = value == MsoTriState.msoTrue || value == MsoTriState.msoCTrue);
        }
    }

    public class ColorFormat
    {
        readonly TextRange range;

        internal ColorFormat(TextRange range)
        {
            this.range = range;
        }

        // PowerPoint's RGB holds red in the low byte, then green, then blue: 255 is red.
        public int RGB
        {
            set => range.Mark(p =>
            {
                foreach (OpenXmlElement fill in p.Elements().Where(e => e is A.NoFill || e is A.SolidFill || e is A.GradientFill
                    || e is A.BlipFill || e is A.PatternFill || e is A.GroupFill).ToList())
                    fill.Remove();
                p.AddChild(new A.SolidFill(new A.RgbColorModelHex { Val = (value & 0xFF).ToString("X2") + (value >> 8 & 0xFF).ToString("X2") + (value >> 16 & 0xFF).ToString("X2") }));
            });
        }
    }
}
