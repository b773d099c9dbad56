// Stand-in for Microsoft Excel (the Microsoft.Office.Interop.Excel types), which these machines
// lack and Mono cannot start through COM. It holds only the types and members that 002 calls
// (Excel_VetContent, SearchTMExcelCla, XLSX_CompareSegment) and does Excel's part on .xlsx files
// through DocumentFormat.OpenXml: a workbook is opened in memory, its worksheets' cells are read
// and written (a cell's Text is its stored value: no number formats, no "####"), the characters
// of a cell get a font colour (Excel's ColorIndex, saved as the indexed colour ColorIndex + 7 of
// the default palette) or bold (a text cell as rich-text runs, any other cell in its whole font),
// and the workbook is saved as .xlsx. Only hidden columns are read, not hidden rows. It works with
// 002's embedded Excel interfaces (src/Microsoft/Office/Interop/Excel/Excel.cs) and makes no pivot
// tables.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using S = DocumentFormat.OpenXml.Spreadsheet;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// The enum members keep Excel's own numeric values, and each workbook is kept as a copy in
    /// memory that reaches a file only through Save, SaveAs or Close with SaveChanges true.
    /// </summary>
    public enum XlCellType { xlCellTypeLastCell = 11 }

    public enum XlSheetVisibility { xlSheetHidden = 0, xlSheetVeryHidden = 2, xlSheetVisible = -1 }

    public enum XlSaveAsAccessMode { xlNoChange = 1 }

    public interface _Workbook
    {
        void Close(object SaveChanges = null, object Filename = null, object RouteWorkbook = null);
    }

    public interface _Worksheet
    {
        object PivotTables(object Index = null);
    }

    public class Application
    {
        public Application()
        {
            Workbooks = new Workbooks();
        }

        /// <summary>
        /// Visible and DisplayAlerts only store the value in this stub, unlike Excel, where Visible
        /// shows or hides the application window.
        /// </summary>
        public bool Visible { get; set; }

        public bool DisplayAlerts { get; set; }

        public Workbooks Workbooks { get; }

        // What is still open is closed without saving.
        public void Quit()
        {
            foreach (Workbook workbook in Workbooks.open.ToList())
                workbook.Close(false);
        }
    }

    public class Workbooks
    {
        internal readonly List<Workbook> open = new List<Workbook>();

        /// <summary>
        /// Only Filename is used in this stub: ReadOnly, Password, UpdateLinks and the other
        /// arguments are ignored, unlike Excel, which honours them.
        /// </summary>
        public Workbook Open(object Filename, object UpdateLinks = null, object ReadOnly = null, object Format = null,
            object Password = null, object WriteResPassword = null, object IgnoreReadOnlyRecommended = null, object Origin = null,
            object Delimiter = null, object Editable = null, object Notify = null, object Converter = null,
            object AddToMru = null, object Local = null, object CorruptLoad = null) => Opened(new Workbook(this, (string)Filename));

        // A new workbook holds one empty sheet, Sheet1.
        public Workbook Add(object Template = null) => Opened(new Workbook(this, null));

        Workbook Opened(Workbook workbook)
        {
            open.Add(workbook);
            return workbook;
        }
    }

    public class Workbook : _Workbook
    {
        readonly Workbooks owner;
        internal readonly SpreadsheetDocument package;
        internal readonly List<Worksheet> sheets;
        List<S.SharedStringItem> strings;
        string fileName;

        internal Workbook(Workbooks owner, string fileName)
        {
            this.owner = owner;
            this.fileName = fileName;
            MemoryStream copy = new MemoryStream();
            if (fileName != null)
            {
                using (FileStream file = File.OpenRead(fileName))
                    file.CopyTo(copy);
                package = SpreadsheetDocument.Open(copy, true, new OpenSettings { AutoSave = false });
            }
            else
            {
                package = SpreadsheetDocument.Create(copy, SpreadsheetDocumentType.Workbook, false);
                package.AddWorkbookPart().Workbook = new S.Workbook(new S.Sheets());
            }
            sheets = Part.Workbook.Sheets.Elements<S.Sheet>().Where(s => Part.GetPartById(s.Id) is WorksheetPart)
                .Select(s => new Worksheet(this, s)).ToList();
            if (fileName == null)
                Worksheets.Add();
        }

        internal WorkbookPart Part => package.WorkbookPart;

        // The shared strings are only read: cells that get new text hold it inline.
        internal List<S.SharedStringItem> Strings => strings ?? (strings =
            Part.SharedStringTablePart?.SharedStringTable.Elements<S.SharedStringItem>().ToList() ?? new List<S.SharedStringItem>());

        // The styles, made with one plain font and cell format where the file has none.
        internal S.Stylesheet Styles
        {
            get
            {
                if (Part.WorkbookStylesPart == null)
                    Part.AddNewPart<WorkbookStylesPart>().Stylesheet = new S.Stylesheet(new S.Fonts(new S.Font()),
                        new S.Fills(new S.Fill(new S.PatternFill { PatternType = S.PatternValues.None }), new S.Fill(new S.PatternFill { PatternType = S.PatternValues.Gray125 })),
                        new S.Borders(new S.Border()), new S.CellFormats(new S.CellFormat()));
                return Part.WorkbookStylesPart.Stylesheet;
            }
        }

        public Sheets Worksheets => new Sheets(this);

        public Sheets Sheets => Worksheets;

        /// <summary>
        /// This stub throws, unlike Excel, which returns the workbook's PivotCaches collection.
        /// </summary>
        public PivotCaches PivotCaches() => throw new NotSupportedException("The Excel stand-in makes no pivot tables.");

        public void Save()
        {
            // A workbook that has never been saved throws here, unlike Excel, which saves it under
            // its default name.
            if (fileName == null)
                throw new InvalidOperationException("A new workbook is saved through SaveAs.");
            using (FileStream file = File.Create(fileName))
                package.Clone(file).Dispose();
        }

        // Always saves an .xlsx workbook.
        public void SaveAs(object Filename, object FileFormat = null, object Password = null, object WriteResPassword = null,
            object ReadOnlyRecommended = null, object CreateBackup = null, XlSaveAsAccessMode AccessMode = XlSaveAsAccessMode.xlNoChange,
            object ConflictResolution = null, object AddToMru = null, object TextCodepage = null, object TextVisualLayout = null, object Local = null)
        {
            // Password, AccessMode and the other arguments besides Filename are ignored in this
            // stub, unlike Excel, which applies them.
            fileName = (string)Filename;
            Save();
        }

        public void Close(object SaveChanges = null, object Filename = null, object RouteWorkbook = null)
        {
            // Anything but true closes without saving and never prompts in this stub.
            if (SaveChanges is bool save && save)
            {
                if (Filename is string name)
                    fileName = name;
                Save();
            }
            package.Dispose();
            owner.open.Remove(this);
        }
    }

    // The worksheets of a workbook (chart sheets are left out).
    public class Sheets
    {
        readonly Workbook book;

        internal Sheets(Workbook book)
        {
            this.book = book;
        }

        public int Count => book.sheets.Count;

        // 1-based, or a sheet's name.
        public Worksheet this[object Index] => Index is string name ? book.sheets.First(s => s.Name == name) : book.sheets[Convert.ToInt32(Index) - 1];

        // A new empty sheet, named SheetN with the first free N, before Before, after After, or else first.
        public Worksheet Add(object Before = null, object After = null, object Count = null, object Type = null)
        {
            // Count and Type are ignored in this stub, so each call adds one worksheet, unlike
            // Excel, which adds Count sheets of the given type.
            WorksheetPart part = book.Part.AddNewPart<WorksheetPart>();
            part.Worksheet = new S.Worksheet(new S.SheetData());
            S.Sheets list = book.Part.Workbook.Sheets;
            int n = 1;
            while (book.sheets.Any(s => s.Name == "Sheet" + n))
                n++;
            S.Sheet sheet = new S.Sheet
            {
                Name = "Sheet" + n,
                SheetId = list.Elements<S.Sheet>().Select(s => s.SheetId.Value).DefaultIfEmpty(0u).Max() + 1,
                Id = book.Part.GetIdOfPart(part)
            };
            Worksheet neighbour = After as Worksheet ?? Before as Worksheet ?? book.sheets.FirstOrDefault();
            if (neighbour == null)
                list.Append(sheet);
            else if (neighbour == After)
                neighbour.sheet.InsertAfterSelf(sheet);
            else
                neighbour.sheet.InsertBeforeSelf(sheet);
            Worksheet added = new Worksheet(book, sheet);
            book.sheets.Insert(neighbour == null ? 0 : book.sheets.IndexOf(neighbour) + (neighbour == After ? 1 : 0), added);
            return added;
        }
    }

    public class Worksheet : _Worksheet
    {
        internal const int LastRow = 1048576, LastColumn = 16384;
        internal readonly Workbook book;
        internal readonly S.Sheet sheet;
        readonly S.Worksheet xml;
        Dictionary<(int, int), S.Cell> cells;

        internal Worksheet(Workbook book, S.Sheet sheet)
        {
            this.book = book;
            this.sheet = sheet;
            xml = ((WorksheetPart)book.Part.GetPartById(sheet.Id)).Worksheet;
        }

        public string Name
        {
            get => sheet.Name;
            set => sheet.Name = value;
        }

        /// <summary>
        /// This property is read-only in this stub, unlike Excel, where a sheet's visibility can
        /// also be set.
        /// </summary>
        public XlSheetVisibility Visible => sheet.State == null || sheet.State.Value == S.SheetStateValues.Visible ? XlSheetVisibility.xlSheetVisible
            : sheet.State.Value == S.SheetStateValues.Hidden ? XlSheetVisibility.xlSheetHidden : XlSheetVisibility.xlSheetVeryHidden;

        public Range Cells => new Range(this, 1, 1, LastRow, LastColumn);

        public Range Columns => Cells;

        /// <summary>
        /// This stub throws, unlike Excel, which returns the sheet's PivotTables collection, or a
        /// single table when Index is given.
        /// </summary>
        public object PivotTables(object Index = null) => throw new NotSupportedException("The Excel stand-in makes no pivot tables.");

        public void Delete()
        {
            // The stub deletes even the only or last visible sheet and never prompts, unlike
            // Excel, which refuses to delete the last visible sheet.
            sheet.Remove();
            book.Part.DeletePart(sheet.Id);
            book.sheets.Remove(this);
        }

        S.SheetData Data => xml.GetFirstChild<S.SheetData>();

        // The cells by row and column; rows and cells that the file leaves unnumbered get their numbers.
        internal Dictionary<(int, int), S.Cell> Map
        {
            get
            {
                if (cells != null)
                    return cells;
                cells = new Dictionary<(int, int), S.Cell>();
                uint row = 0;
                foreach (S.Row line in Data.Elements<S.Row>())
                {
                    row = line.RowIndex?.Value ?? row + 1;
                    line.RowIndex = row;
                    int column = 0;
                    foreach (S.Cell cell in line.Elements<S.Cell>())
                    {
                        column = cell.CellReference != null ? ColumnOf(cell.CellReference) : column + 1;
                        cell.CellReference = Address((int)row, column);
                        cells[((int)row, column)] = cell;
                    }
                }
                return cells;
            }
        }

        static int ColumnOf(string reference) => reference.TakeWhile(char.IsLetter).Aggregate(0, (n, c) => n * 26 + char.ToUpperInvariant(c) - 'A' + 1);

        static string Address(int row, int column)
        {
            string letters = "";
            for (; column > 0; column = (column - 1) / 26)
                letters = (char)('A' + (column - 1) % 26) + letters;
            return letters + row;
        }

        internal S.Cell CellAt(int row, int column)
        {
            if (Map.TryGetValue((row, column), out S.Cell cell))
                return cell;
            S.Row line = Data.Elements<S.Row>().FirstOrDefault(r => r.RowIndex.Value >= row);
            if (line == null || line.RowIndex.Value != row)
            {
                S.Row added = new S.Row { RowIndex = (uint)row };
                if (line == null)
                    Data.Append(added);
                else
                    line.InsertBeforeSelf(added);
                line = added;
            }
            line.Spans = null;
            cell = new S.Cell { CellReference = Address(row, column) };
            S.Cell next = line.Elements<S.Cell>().FirstOrDefault(c => ColumnOf(c.CellReference) > column);
            if (next == null)
                line.Append(cell);
            else
                next.InsertBeforeSelf(cell);
            return cells[(row, column)] = cell;
        }

        // A text cell's string (shared or inline), null for other cells.
        OpenXmlCompositeElement RichText(S.Cell cell) =>
            cell.DataType?.Value == S.CellValues.InlineString ? cell.InlineString
            : cell.DataType?.Value == S.CellValues.SharedString ? book.Strings[int.Parse(cell.CellValue.Text)] : (OpenXmlCompositeElement)null;

        internal string TextAt(int row, int column)
        {
            if (!Map.TryGetValue((row, column), out S.Cell cell))
                return "";
            OpenXmlCompositeElement rich = RichText(cell);
            if (rich != null)
                return string.Concat(rich.Elements<S.Text>().Select(t => t.Text).Concat(rich.Elements<S.Run>().Select(r => r.Text?.Text)));
            string value = cell.CellValue?.Text ?? "";
            return cell.DataType?.Value == S.CellValues.Boolean ? (value == "1" ? "TRUE" : "FALSE") : value;
        }

        internal void SetValue(int row, int column, object value)
        {
            S.Cell cell = CellAt(row, column);
            cell.InlineString = null;
            cell.CellValue = null;
            cell.DataType = null;
            // Every string is stored as literal text in this stub, including one that starts with
            // = or holds a number, unlike Excel, which turns such strings into formulas or
            // numbers.
            if (value is string text)
            {
                cell.DataType = S.CellValues.InlineString;
                cell.InlineString = new S.InlineString(new S.Text(text) { Space = SpaceProcessingModeValues.Preserve });
            }
            else if (value != null)
                cell.CellValue = new S.CellValue(Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        internal bool ColumnHidden(int column) => xml.Elements<S.Columns>().SelectMany(c => c.Elements<S.Column>())
            .Any(c => c.Min <= column && column <= c.Max && c.Hidden != null && c.Hidden.Value);

        internal void SetWidth(int column, double width)
        {
            S.Columns list = xml.GetFirstChild<S.Columns>() ?? xml.InsertBefore(new S.Columns(), Data);
            S.Column col = list.Elements<S.Column>().FirstOrDefault(c => c.Min <= column && column <= c.Max);
            if (col == null)
            {
                col = new S.Column { Min = (uint)column, Max = (uint)column };
                S.Column next = list.Elements<S.Column>().FirstOrDefault(c => c.Min > column);
                if (next == null)
                    list.Append(col);
                else
                    next.InsertBeforeSelf(col);
            }
            col.Width = width;
            col.CustomWidth = true;
        }

        S.Font FontOf(S.Cell cell)
        {
            S.Stylesheet styles = book.Styles;
            S.CellFormat format = styles.CellFormats?.Elements<S.CellFormat>().ElementAtOrDefault((int)(cell.StyleIndex?.Value ?? 0));
            return styles.Fonts?.Elements<S.Font>().ElementAtOrDefault((int)(format?.FontId?.Value ?? 0));
        }

        // Excel writes the properties of a font and of a text run each in its own order.
        static readonly string[] FontOrder = { "b", "i", "strike", "condense", "extend", "outline", "shadow", "u", "vertAlign", "sz", "color", "name", "family", "charset", "scheme" };
        static readonly string[] RunOrder = { "rFont", "charset", "family", "b", "i", "strike", "outline", "shadow", "condense", "extend", "color", "sz", "u", "vertAlign", "scheme" };

        static void Change(OpenXmlCompositeElement font, Action<OpenXmlCompositeElement> change, string[] order)
        {
            change(font);
            List<OpenXmlElement> sorted = font.ChildElements.OrderBy(e => Array.IndexOf(order, e.LocalName)).ToList();
            font.RemoveAllChildren();
            sorted.ForEach(e => font.AppendChild(e));
        }

        // Changes the font of the characters start (1-based) to start + length - 1 of a cell. A text cell is
        // rewritten inline as runs, the changed ones starting from the cell's font; any other cell gets a
        // copy of its format with a copy of its font, changed as a whole.
        internal void ChangeFont(int row, int column, int start, int length, Action<OpenXmlCompositeElement> change)
        {
            S.Cell cell = CellAt(row, column);
            OpenXmlCompositeElement rich = RichText(cell);
            S.Font font = FontOf(cell);
            if (rich == null)
            {
                S.Stylesheet styles = book.Styles;
                S.CellFormat format = (S.CellFormat)(styles.CellFormats.Elements<S.CellFormat>().ElementAtOrDefault((int)(cell.StyleIndex?.Value ?? 0))?.CloneNode(true) ?? new S.CellFormat());
                S.Font own = (S.Font)(font?.CloneNode(true) ?? new S.Font());
                Change(own, change, FontOrder);
                styles.Fonts.AppendChild(own);
                styles.Fonts.Count = (uint)styles.Fonts.ChildElements.Count;
                format.FontId = styles.Fonts.Count - 1;
                format.ApplyFont = true;
                styles.CellFormats.AppendChild(format);
                styles.CellFormats.Count = (uint)styles.CellFormats.ChildElements.Count;
                cell.StyleIndex = styles.CellFormats.Count - 1;
                return;
            }
            List<(string, S.RunProperties)> pieces = rich.Elements<S.Text>().Select(t => (t.Text, (S.RunProperties)null))
                .Concat(rich.Elements<S.Run>().Select(r => (r.Text?.Text ?? "", r.RunProperties))).ToList();
            S.InlineString runs = new S.InlineString();
            int at = 0, from = start - 1, to = start - 1 + length;
            foreach ((string text, S.RunProperties properties) in pieces)
            {
                int a = Math.Max(0, Math.Min(text.Length, from - at)), b = Math.Max(a, Math.Min(text.Length, to - at));
                for (int part = 0; part < 3; part++)
                {
                    string piece = part == 0 ? text.Substring(0, a) : part == 1 ? text.Substring(a, b - a) : text.Substring(b);
                    if (piece == "")
                        continue;
                    S.RunProperties own = (S.RunProperties)properties?.CloneNode(true);
                    if (part == 1)
                    {
                        if (own == null)
                        {
                            own = new S.RunProperties();
                            foreach (OpenXmlElement e in font?.ChildElements ?? Enumerable.Empty<OpenXmlElement>())
                                own.AppendChild(e is S.FontName n ? new S.RunFont { Val = n.Val } : e is S.FontFamilyNumbering f ? new S.FontFamily { Val = f.Val } : e.CloneNode(true));
                        }
                        Change(own, change, RunOrder);
                    }
                    runs.AppendChild(new S.Run(new S.Text(piece) { Space = SpaceProcessingModeValues.Preserve }) { RunProperties = own });
                }
                at += text.Length;
            }
            cell.CellValue = null;
            cell.DataType = S.CellValues.InlineString;
            cell.InlineString = runs;
        }

        // The font that sets a character (1-based) of a cell: its run's, else the cell's.
        internal OpenXmlCompositeElement FontAt(int row, int column, int start)
        {
            S.Cell cell = CellAt(row, column);
            int at = 0;
            foreach (S.Run run in RichText(cell)?.Elements<S.Run>() ?? Enumerable.Empty<S.Run>())
            {
                at += run.Text?.Text.Length ?? 0;
                if (at >= start)
                    return (OpenXmlCompositeElement)run.RunProperties ?? FontOf(cell);
            }
            return FontOf(cell);
        }
    }

    public class Range
    {
        readonly Worksheet sheet;
        readonly int top, left, bottom, right;

        internal Range(Worksheet sheet, int top, int left, int bottom, int right)
        {
            this.sheet = sheet;
            this.top = top;
            this.left = left;
            this.bottom = bottom;
            this.right = right;
        }

        // A cell, counted from the range's first cell; setting it sets the cell's value.
        public dynamic this[object RowIndex, object ColumnIndex]
        {
            get
            {
                int row = top + Convert.ToInt32(RowIndex) - 1, column = left + Convert.ToInt32(ColumnIndex) - 1;
                return new Range(sheet, row, column, row, column);
            }
            set => sheet.SetValue(top + Convert.ToInt32(RowIndex) - 1, left + Convert.ToInt32(ColumnIndex) - 1, value);
        }

        public int Row => top;

        public int Column => left;

        // The first cell's text.
        public string Text => sheet.TextAt(top, left);

        public Range EntireColumn => new Range(sheet, 1, left, Worksheet.LastRow, right);

        // Whether all the range's columns are hidden.
        public bool Hidden => Enumerable.Range(left, right - left + 1).All(sheet.ColumnHidden);

        public Range Columns => this;

        // Characters[Start, Length] of the first cell.
        public RangeCharacters Characters => new RangeCharacters(sheet, top, left);

        // The last used row and column of the sheet (A1 on an empty sheet).
        public Range SpecialCells(XlCellType Type, object Value = null)
        {
            // Type and Value are ignored in this stub, so every call gives the last cell, unlike
            // Excel, which returns the cells of the requested type.
            int row = sheet.Map.Keys.Select(k => k.Item1).DefaultIfEmpty(1).Max(), column = sheet.Map.Keys.Select(k => k.Item2).DefaultIfEmpty(1).Max();
            return new Range(sheet, row, column, row, column);
        }

        // There is no window: selecting changes nothing that is saved.
        public void Select() { }

        // Each column as wide as its longest text, in characters.
        public void AutoFit()
        {
            foreach (IGrouping<int, (int, int)> column in sheet.Map.Keys.Where(k => k.Item2 >= left && k.Item2 <= right).GroupBy(k => k.Item2))
            {
                int width = column.Max(k => sheet.TextAt(k.Item1, k.Item2).Length);
                if (width > 0)
                    sheet.SetWidth(column.Key, width + 1);
            }
        }
    }

    public class RangeCharacters
    {
        readonly Worksheet sheet;
        readonly int row, column;

        internal RangeCharacters(Worksheet sheet, int row, int column)
        {
            this.sheet = sheet;
            this.row = row;
            this.column = column;
        }

        public Characters this[object Start, object Length] => new CellCharacters(sheet, row, column, Convert.ToInt32(Start), Convert.ToInt32(Length));
    }

    class CellCharacters : Characters
    {
        readonly Worksheet sheet;
        readonly int row, column, start, length;

        internal CellCharacters(Worksheet sheet, int row, int column, int start, int length)
        {
            this.sheet = sheet;
            this.row = row;
            this.column = column;
            this.start = start;
            this.length = length;
        }

        public Font Font => new CellFont(this);

        class CellFont : Font
        {
            readonly CellCharacters characters;

            internal CellFont(CellCharacters characters)
            {
                this.characters = characters;
            }

            /// <summary>
            /// Only the font at the start character is read in this stub, so Bold and ColorIndex
            /// report that one character even when the characters of the range differ, unlike
            /// Excel, which returns null for a mixed range.
            /// </summary>
            OpenXmlCompositeElement First => characters.sheet.FontAt(characters.row, characters.column, characters.start);

            void Set(Action<OpenXmlCompositeElement> change) => characters.sheet.ChangeFont(characters.row, characters.column, characters.start, characters.length, change);

            public object Bold
            {
                get => First?.GetFirstChild<S.Bold>() is S.Bold b && (b.Val == null || b.Val.Value);
                set => Set(f => { f.RemoveAllChildren<S.Bold>(); if (Convert.ToBoolean(value)) f.AppendChild(new S.Bold()); });
            }

            // 1 to 56 of the palette; other values (xlColorIndexAutomatic, xlColorIndexNone) set the automatic colour,
            // which reads back as xlColorIndexAutomatic (-4105); a colour outside the palette reads as null.
            public object ColorIndex
            {
                get => !(First?.GetFirstChild<S.Color>() is S.Color c) ? -4105 : c.Indexed != null && c.Indexed.Value >= 8 && c.Indexed.Value <= 63 ? (object)((int)c.Indexed.Value - 7) : null;
                set => Set(f => { f.RemoveAllChildren<S.Color>(); int n = Convert.ToInt32(value); if (n >= 1 && n <= 56) f.AppendChild(new S.Color { Indexed = (uint)n + 7 }); });
            }
        }
    }
}
