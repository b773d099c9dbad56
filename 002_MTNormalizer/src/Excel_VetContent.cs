/*
 * Opens a workbook in a hidden Excel instance and scans every non-blank cell of each visible
 * sheet's visible columns, up to the last used cell. Each cell is checked against the checkpoints
 * list and, when checkcharacterlimit is on, against a per-sentence length limit. Each flagged cell
 * becomes an item in the shared VetContentReport list, and when a style name is configured the
 * matching characters are recoloured or bolded in place. Progress is reported through
 * SetStatusMessage per cell and per sheet. The workbook is saved back to the same file only when
 * something was flagged and a style is set, then Excel is quit and released.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using System.Runtime.InteropServices.ComTypes;
using System.Text.RegularExpressions;

namespace MT_Normalizer
{
    public class Excel_VetContent : Dispatcher9, IVetContent
    {
        /// <summary>
        /// Helper that locates the characters to style and runs the case-insensitive regex test;
        /// created once per instance and reused for every cell.
        /// </summary>
        Common common;
        Dictionary<string, int> ExcelFonts;
        public Excel_VetContent()
        {
            common = new Common();
            // Maps style names (any case) to ColorIndex values of Excel's default palette (3 is
            // red, 6 yellow, 2 white). "None" maps to -1, which means bold instead of a colour. An
            // unknown style name throws KeyNotFoundException, so VetContent returns the error text.
            ExcelFonts = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase) {
                { "black",1},
                { "blue",5},
                { "None",-1},
                { "green",4},
                { "magenta",7},
                { "cyan",8},
                { "yellow",6 },
                { "white",2 },
                { "red",3 },
                { "dark blue",11 }
            };
        }
        /// <summary>
        /// Returns an empty string on success, or the exception text on any failure. On failure,
        /// the workbook is closed unsaved and Excel is quit.
        /// </summary>
        public string VetContent(string file)
        {
            // Declared outside the try so the catch block can still close the workbook and quit
            // Excel when any later step throws.
            Microsoft.Office.Interop.Excel.Application oExcel = null;
            Microsoft.Office.Interop.Excel.Workbook oBook = null;
            try
            {
                // Missing.Value fills each optional COM parameter of Workbooks.Open after the file
                // name, so Excel applies its defaults for all fourteen.
                object oMissing = System.Reflection.Missing.Value;

                Microsoft.Office.Interop.Excel.Worksheet oSheet;

                // Singleline lets a dot match line breaks inside multi-line cells, and IgnoreCase
                // makes Regex checkpoints case-insensitive, unlike Text checkpoints.
                RegexOptions regexoptions = RegexOptions.Singleline | RegexOptions.IgnoreCase;

                // Becomes true once any cell on any sheet is reported, and stays true; it gates
                // the save at the end.
                bool hasissues = false;
                string statusText = "";

                string sub_file = Path.GetFileName(file);

                oExcel = new Microsoft.Office.Interop.Excel.Application();
                oExcel.Visible = false;
                oBook = oExcel.Workbooks.Open
                    (file, oMissing, oMissing, oMissing, oMissing,
                    oMissing, oMissing, oMissing, oMissing, oMissing,
                    oMissing, oMissing, oMissing, oMissing, oMissing);

                int sheetCount = oBook.Worksheets.Count;
                // Excel collections are 1-based, so index runs from 0 and index + 1 addresses the
                // sheet; statusText such as "2/5" names the sheet being processed.
                for (int index = 0; index < sheetCount; index++)
                {
                    statusText = (index + 1) + "/" + sheetCount;
                    List<int> lstColumns = new List<int>();
                    oSheet = oBook.Worksheets[index + 1];

                    // Hidden and very hidden sheets are skipped entirely, so no "complete" status
                    // is sent for them.
                    if (!(oSheet.Visible == XlSheetVisibility.xlSheetVisible)) continue;

                    string _sheetName = oSheet.Name;
                    // xlCellTypeLastCell gives the bottom-right used cell, so rows 1..rowsCount
                    // and columns 1..colsCount are scanned even where earlier rows or columns are
                    // empty.
                    int rowsCount = oSheet.Cells.SpecialCells(XlCellType.xlCellTypeLastCell, System.Type.Missing).Row;
                    int colsCount = oSheet.Cells.SpecialCells(XlCellType.xlCellTypeLastCell, System.Type.Missing).Column;

                    for (var _column = 1; _column <= colsCount; _column++)
                    {
                        // Visibility is read from the whole column through its row-1 cell; hidden
                        // rows are not filtered and are scanned like any other.
                        if (((Range)oSheet.Cells[1, _column]).EntireColumn.Hidden == false)
                        {
                            lstColumns.Add(_column);
                        }
                    }

                    // Counts every cell to be visited, blank ones included, so progress advances
                    // evenly; for example 4 visible columns and 50 rows give 200.
                    int totalItems = lstColumns.Count * rowsCount;
                    int modifiedItems = 0;

                    for (int index_columns = 0; index_columns < lstColumns.Count; index_columns++)
                    {
                        int column = lstColumns[index_columns];
                        for (int row = 1; row <= rowsCount; row++)
                        {
                            modifiedItems++;
                            // Collects, per cell, each matched checkpoint pattern and the
                            // long-sentence message; a non-empty list turns the cell into a report
                            // item.
                            List<string> reportlist = new List<string>();
                            // Text is the displayed, formatted value, so checks see what the cell
                            // shows rather than its underlying value.
                            string _text = ((string)((Range)oSheet.Cells[row, column]).Text);
                            // Blank or whitespace-only cells are skipped but were already counted
                            // for progress.
                            if (_text.Trim() != "")
                            {
                                if (checkpoints.Count > 0)
                                {
                                    for (int pt = 0; pt < checkpoints.Count; pt++)
                                    {
                                        // Each checkpoint is a pair of [0] pattern and [1] kind.
                                        // Kinds other than "Text" or "Regex"
                                        // are ignored.
                                        if (checkpoints[pt][1] == "Text")
                                        {
                                            // Contains is ordinal and case-sensitive, so a "Error"
                                            // checkpoint does not match "error".
                                            if (_text.Contains(checkpoints[pt][0]))
                                            {
                                                reportlist.Add(checkpoints[pt][0]);
                                                if (checkpointstylest != "")
                                                {
                                                    // The style is looked up only on a hit, so an
                                                    // unknown checkpointstylest fails only once some
                                                    // cell matches.
                                                    int checkpointindex = ExcelFonts[checkpointstylest];
                                                    List<TextPosition> plainlist = common.getPlainPositionList(_text, checkpoints[pt][0]);
                                                    foreach (TextPosition _p in plainlist)
                                                    {
                                                        // Each found position is applied to the cell's
                                                        // Characters range: index -1 bolds it, any other
                                                        // index sets the font colour.
                                                        if (checkpointindex != -1)
                                                        {
                                                            ((Range)oSheet.Cells[row, column]).Characters[_p.startCharacterIndex, _p.endCharacterIndex].Font.ColorIndex = checkpointindex;
                                                        }
                                                        else if (checkpointindex == -1)
                                                        {
                                                            ((Range)oSheet.Cells[row, column]).Characters[_p.startCharacterIndex, _p.endCharacterIndex].Font.Bold = true;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else if (checkpoints[pt][1] == "Regex")
                                        {
                                            if (common.VerifyTextWithOption(_text, checkpoints[pt][0], regexoptions))
                                            {
                                                reportlist.Add(checkpoints[pt][0]);
                                                if (checkpointstylest != "")
                                                {
                                                    int checkpointindex = ExcelFonts[checkpointstylest];
                                                    // Highlight positions come from the pattern without
                                                    // regexoptions, so they may differ from the
                                                    // case-insensitive test that reported the hit.
                                                    List<TextPosition> plainlist = common.getRegxPositionList(_text, checkpoints[pt][0]);
                                                    foreach (TextPosition _p in plainlist)
                                                    {
                                                        if (checkpointindex != -1)
                                                        {
                                                            ((Range)oSheet.Cells[row, column]).Characters[_p.startCharacterIndex, _p.endCharacterIndex].Font.ColorIndex = checkpointindex;
                                                        }
                                                        else if (checkpointindex == -1)
                                                        {
                                                            ((Range)oSheet.Cells[row, column]).Characters[_p.startCharacterIndex, _p.endCharacterIndex].Font.Bold = true;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                if (checkcharacterlimit)
                                {
                                    // Looked up before any sentence is measured, so with
                                    // checkcharacterlimit on every non-blank cell needs
                                    // longsentencestylest to be a known style name.
                                    int longsentenceindex = ExcelFonts[longsentencestylest];
                                    bool islongset = false;
                                    // The cell is split into sentences after . ! ? and the
                                    // whitespace that follows them, or after 。！？, and each
                                    // sentence is measured in characters.
                                    List<string> setList = Regex.Split(_text, @"(?<=[.!?])\s+|(?<=[。！？])").ToList();
                                    // For example "Short one. This sentence is far too long!"
                                    // yields "Short one." and "This sentence is far too long!";
                                    // the lookbehind keeps each mark with its sentence and drops
                                    // the following whitespace.
                                    foreach (string set in setList)
                                    {
                                        // Length counts characters: with characterlimit 20, "This
                                        // is twenty-five chars." (26 characters) is flagged.
                                        if (set.Length > characterlimit)
                                        {
                                            islongset = true;
                                            // The long sentence is searched for again as plain
                                            // text in the whole cell to find the characters to
                                            // style.
                                            List<TextPosition> longsetlist = common.getPlainPositionList(_text, set);
                                            foreach (TextPosition _p in longsetlist)
                                            {
                                                if (longsentenceindex != -1)
                                                {
                                                    ((Range)oSheet.Cells[row, column]).Characters[_p.startCharacterIndex, _p.endCharacterIndex].Font.ColorIndex = longsentenceindex;
                                                }
                                                else if (longsentenceindex == -1)
                                                {
                                                    ((Range)oSheet.Cells[row, column]).Characters[_p.startCharacterIndex, _p.endCharacterIndex].Font.Bold = true;
                                                }
                                            }
                                        }
                                    }

                                    // One message is added per cell, however many sentences went
                                    // over the limit.
                                    if (islongset)
                                    {
                                        reportlist.Add("Detected sentences with more than " + characterlimit + " words.");
                                    }
                                }

                                if (reportlist.Count > 0)
                                {
                                    hasissues = true;
                                    VetContentReportItem _VetContentReportItem = new VetContentReportItem();
                                    // The address is Common.ColumnAdress for the column followed
                                    // by the row number; page stays empty for worksheet cells.
                                    string cell = Common.ColumnAdress(column) + row;
                                    _VetContentReportItem.file = file;
                                    _VetContentReportItem.sheet = _sheetName;
                                    _VetContentReportItem.cell = cell;
                                    _VetContentReportItem.page = "";
                                    _VetContentReportItem.content = _text;
                                    _VetContentReportItem.issues = reportlist;
                                    // Items accumulate in the static VetContentReport list across
                                    // calls and files; nothing in this method clears it.
                                    VetContentReport.VetContentReportContent.Add(_VetContentReportItem);
                                }
                            }

                            if (modifiedItems > 0)
                            {
                                // The fraction of cells visited on this sheet, for example 3 of
                                // 200 giving 0.015, is formatted with "p" as a percentage string.
                                SetStatusMessage
                                    (((float)modifiedItems / totalItems).ToString("p"), statusText, sub_file, progress);
                            }
                        }
                    }
                    SetStatusMessage("complete", statusText, sub_file, progress);
                }

                if (hasissues)
                {
                    // Every formatting step above runs only in a cell that also sets hasissues and
                    // only with one of these styles set, so this saves whenever any character
                    // changed; the file is overwritten in place.
                    if (checkpointstylest != "" || longsentencestylest != "")
                    {
                        oBook.Save();
                    }
                }

                ((Microsoft.Office.Interop.Excel._Workbook)oBook).Close(System.Type.Missing, System.Type.Missing, System.Type.Missing);

                // Dropping references, quitting, releasing the Application COM object and forcing
                // a collection let the Excel process exit; the workbook and sheet objects are left
                // to the collector.
                oSheet = null;
                oBook = null;
                oExcel.Quit();
                if (Marshal.IsComObject(oExcel)) Marshal.ReleaseComObject(oExcel);
                oExcel = null;
                GC.Collect();

                return "";
            }
            catch (Exception ex)
            {
                if (oBook != null) ((Microsoft.Office.Interop.Excel._Workbook)oBook).Close(false, System.Type.Missing, System.Type.Missing);
                if (oExcel != null) oExcel.Quit();
                // The full exception text, stack trace included, is returned, which sets failure
                // apart from the empty string returned on success.
                return ex.ToString();
            }
        }
    }
}
