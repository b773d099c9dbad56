/*
 * Reads the first worksheet of two Excel workbooks through COM automation and appends HTML table
 * rows to a shared StringBuilder, describing how their segments differ. Both files are loaded
 * completely into lists of [id, source, target] before Excel is shut down, so the comparison
 * itself runs only on memory. The inherited compareobjective picks the mode. "bisegment" matches
 * rows by id, compares targets and can add an edit distance. "tv" pairs rows by position and
 * compares the second column. Progress goes through SetStatusMessage, and the method returns the
 * accumulated HTML followed by the row count.
 */
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace MT_Normalizer
{
    /// <summary>
    /// Counters and the StringBuilder are instance fields. Reusing one instance appends to earlier
    /// output, continues numbering and skews the progress math; only "tv" restarts tunum, its
    /// index into the newer file's rows.
    /// </summary>
    public class XLSX_CompareSegment : Dispatcher2, ICompareSegment 
    {
        private Common common;
        /// <summary>
        /// Number of old-file rows compared. It is set only when a mode's size guard passes;
        /// otherwise the constructor's or a previous call's value is reported and returned.
        /// </summary>
        private int totalnum;
        private int tunum;
        /// <summary>
        /// Running number written in the first cell of each emitted row. It counts changed rows,
        /// plus identical rows when those are included.
        /// </summary>
        private int validtunum;
        private string filename;
        /// <summary>
        /// Separators used only by the word-level distance branch to split targets into words.
        /// </summary>
        private char[] delimiters;
        private StringBuilder sb;

        /// <summary>
        /// Both paths must be workbooks Excel can open. Returns a two-item list: the HTML built so
        /// far on this instance, then totalnum as text.
        /// </summary>
        public List<string> CompareSegment(string oldfile, string newfile)
        {
            // Hidden EXCEL processes (no window) are ended before automation starts; Excel windows
            // the user has open are left alone.
            common.killProcess("EXCEL");

            // Only the old file's name is used, and only as a label in status messages.
            filename = Path.GetFileName(oldfile);
            List<List<string>> segs1 = new List<List<string>>();
            List<List<string>> segs2 = new List<List<string>>();

            // Missing.Value fills every optional parameter of Open and Close so that Excel applies
            // its own defaults.
            Missing missing = Missing.Value;
            Microsoft.Office.Interop.Excel.Application application = new Microsoft.Office.Interop.Excel.Application();

            // Keeping Excel invisible with alerts off lets the whole run proceed without any
            // window or dialog appearing.
            application.Visible = false;
            application.DisplayAlerts = false;

            Microsoft.Office.Interop.Excel.Workbook workbook = application.Workbooks.Open(oldfile, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing);

            Microsoft.Office.Interop.Excel.Worksheet worksheet = workbook.Worksheets[1];
            // xlCellTypeLastCell gives the bottom-right cell of the used range, so lastrow can
            // include formatted but empty rows. Those rows are dropped by the empty check below.
            // Rows 1 to 3 are never read; data starts at row 4.
            int lastrow = worksheet.Cells.SpecialCells(Microsoft.Office.Interop.Excel.XlCellType.xlCellTypeLastCell, Type.Missing).Row;

            if (lastrow >= 4)
            {
                for (int row = 4; row <= lastrow; row++)
                {
                    // Text returns the cell as Excel displays it, so numbers and dates arrive in
                    // their formatted form.
                    string id = worksheet.Cells[row, 1].Text;
                    string src = worksheet.Cells[row, 2].Text;
                    string tgt = worksheet.Cells[row, 3].Text;

                    // Rows lacking an id or a source are skipped, while an empty target is kept.
                    // Later positions therefore refer to this filtered list, not to sheet rows.
                    if (id != "" && src != "")
                    {
                        List<string> temp = new List<string>();
                        temp.Add(id);
                        temp.Add(src);
                        temp.Add(tgt);
                        segs1.Add(temp);
                    }
                }
            }

            // The first workbook is closed before the second is opened, and the same Excel
            // instance reads both.
            workbook.Close(missing, missing, missing);
            worksheet = null;
            workbook = null;

            workbook = application.Workbooks.Open(newfile, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing);

            worksheet = workbook.Worksheets[1];
            lastrow = worksheet.Cells.SpecialCells(Microsoft.Office.Interop.Excel.XlCellType.xlCellTypeLastCell, Type.Missing).Row;

            if (lastrow >= 4)
            {
                for (int row = 4; row <= lastrow; row++)
                {
                    string id = worksheet.Cells[row, 1].Text;
                    string src = worksheet.Cells[row, 2].Text;
                    string tgt = worksheet.Cells[row, 3].Text;

                    if (id != "" && src != "")
                    {
                        List<string> temp = new List<string>();
                        temp.Add(id);
                        temp.Add(src);
                        temp.Add(tgt);
                        segs2.Add(temp);
                    }
                }
            }

            workbook.Close(missing, missing, missing);
            worksheet = null;
            workbook = null;

            // Only the application wrapper is released explicitly. GC.Collect lets the workbook,
            // worksheet and cell wrappers that were merely set to null be collected too.
            application.Quit();
            if (Marshal.IsComObject(application)) Marshal.ReleaseComObject(application);
            application = null;
            GC.Collect();

            // Any other compareobjective value adds no rows, but the final status and return still
            // happen.
            if (compareobjective == "bisegment")
            {
                if (!calceditdistance)
                {
                    sb.Append("<tr>");
                    sb.Append("<td>파일명</td>");
                    sb.Append("<td colspan='5'>" + oldfile + " ==> " + newfile + "</td>");
                    sb.Append("</tr>");
                }
                else if (calceditdistance)
                {
                    sb.Append("<tr>");
                    sb.Append("<td>파일명(" + targetbase + ")</td>");
                    sb.Append("<td colspan='7'>" + oldfile + " ==> " + newfile + "</td>");
                    sb.Append("</tr>");
                }

                // If the old file has no kept rows, or has more than the new file, only the
                // file-name row is written and totalnum is left unchanged.
                if (segs1.Count > 0 && segs1.Count <= segs2.Count)
                {
                    totalnum = segs1.Count;

                    foreach (List<string> seg1 in segs1)
                    {
                        // tunum is not reset in this mode, so it only drives progress and is never
                        // used as an index.
                        tunum++;

                        string id = seg1[0];
                        // Source and both targets all get the same escape-then-strip treatment
                        // with includetag, so equality is judged on processed text.
                        string src = common.mqStripTags(common.xmlStringEscape(seg1[1]), includetag);
                        string tgt1 = common.mqStripTags(common.xmlStringEscape(seg1[2]), includetag);
                        string tgt2 = "";
                        // Linear search for the first new row with the same id. With no match,
                        // tgt2 stays empty, so the row counts as changed unless tgt1 is also empty
                        // after processing.
                        for (int i = 0; i < segs2.Count; i++)
                        {
                            if (id == segs2[i][0])
                            {
                                tgt2 = common.mqStripTags(common.xmlStringEscape(segs2[i][2]), includetag);
                                break;
                            }
                        }
                        string memo = "";

                        // A changed row is one whose processed targets differ as strings; case and
                        // whitespace all count.
                        if (tgt2 != tgt1)
                        {
                            validtunum++;

                            if (!calceditdistance)
                            {
                                sb.Append("<tr>");
                                sb.Append("<td>" + validtunum.ToString() + "</td>");
                                sb.Append("<td>" + id + "</td>");
                                sb.Append("<td>" + WebUtility.HtmlEncode(src) + "</td>");
                                sb.Append("<td>" + WebUtility.HtmlEncode(tgt1) + "</td>");
                                sb.Append("<td>" + WebUtility.HtmlEncode(tgt2) + "</td>");
                                // encapsulateNewString is given the new target first and the old
                                // target second.
                                sb.Append("<td>" + common.encapsulateNewString(tgt2, tgt1) + "</td>");
                                sb.Append("<td>" + memo + "</td>");
                                sb.Append("</tr>");
                            }
                            else if (calceditdistance)
                            {
                                // The character-level branch filters copies of the targets. The
                                // displayed columns keep the unfiltered text, so only the distance
                                // reflects the ignore flags.
                                if (targetbase == "음소")
                                {
                                    string target1 = tgt1;
                                    string target2 = tgt2;

                                    // Each ignore flag acts only when it equals "O"; any other
                                    // value keeps those characters.
                                    if (ignore_english_letter == "O")
                                    {
                                        target1 = Regex.Replace(target1, @"[a-zA-Z]", "");
                                        target2 = Regex.Replace(target2, @"[a-zA-Z]", "");
                                    }

                                    if (ignore_punctuation == "O")
                                    {
                                        target1 = Regex.Replace(target1, @"[,\.\(\)\[\]\{\}\-っ]", "");
                                        target2 = Regex.Replace(target2, @"[,\.\(\)\[\]\{\}\-っ]", "");
                                    }

                                    if (ignore_arabic_numeral == "O")
                                    {
                                        target1 = Regex.Replace(target1, @"[0-9]", "");
                                        target2 = Regex.Replace(target2, @"[0-9]", "");
                                    }

                                    sb.Append("<tr>");
                                    sb.Append("<td>" + validtunum.ToString() + "</td>");
                                    sb.Append("<td>" + id + "</td>");
                                    sb.Append("<td>" + WebUtility.HtmlEncode(src) + "</td>");
                                    sb.Append("<td>" + WebUtility.HtmlEncode(tgt1) + "</td>");
                                    sb.Append("<td>" + WebUtility.HtmlEncode(tgt2) + "</td>");
                                    sb.Append("<td>" + common.encapsulateNewString(tgt2, tgt1) + "</td>");
                                    // Example with only the numeral flag set to "O": "v1" and "v2"
                                    // both become "v". The row is still listed because the
                                    // unfiltered targets differ, but its distance is computed on
                                    // the filtered text.
                                    sb.Append("<td>" + LevenshteinDistance.ComputeCharacter(target1, target2) + "</td>");
                                    sb.Append("<td>" + memo + "</td>");
                                    sb.Append("</tr>");
                                }
                                else if (targetbase == "음절")
                                {
                                    // The word-level branch splits on space, CR and LF and drops
                                    // empty pieces, so "a  b\r\nc" gives [a, b, c]. The ignore
                                    // flags are not applied in this branch.
                                    string[] target1 = tgt1.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                                    string[] target2 = tgt2.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);

                                    sb.Append("<tr>");
                                    sb.Append("<td>" + validtunum.ToString() + "</td>");
                                    sb.Append("<td>" + id + "</td>");
                                    sb.Append("<td>" + WebUtility.HtmlEncode(src) + "</td>");
                                    sb.Append("<td>" + WebUtility.HtmlEncode(tgt1) + "</td>");
                                    sb.Append("<td>" + WebUtility.HtmlEncode(tgt2) + "</td>");
                                    sb.Append("<td>" + common.encapsulateNewString(tgt2, tgt1) + "</td>");
                                    sb.Append("<td>" + LevenshteinDistance.ComputeWord(target1, target2) + "</td>");
                                    sb.Append("<td>" + memo + "</td>");
                                    sb.Append("</tr>");
                                }
                            }
                        }
                        else
                        {
                            // Identical rows appear only when includeidenticalseg is set. They
                            // have no diff cell, and the memo cell spans two columns.
                            if (includeidenticalseg)
                            {
                                validtunum++;

                                if (!calceditdistance)
                                {
                                    sb.Append("<tr>");
                                    sb.Append("<td>" + validtunum.ToString() + "</td>");
                                    sb.Append("<td>" + id + "</td>");
                                    sb.Append("<td>" + WebUtility.HtmlEncode(src) + "</td>");
                                    sb.Append("<td>" + WebUtility.HtmlEncode(tgt1) + "</td>");
                                    sb.Append("<td>" + WebUtility.HtmlEncode(tgt2) + "</td>");
                                    sb.Append("<td colspan='2'>" + memo + "</td>");
                                    sb.Append("</tr>");
                                }
                                else if (calceditdistance)
                                {
                                    sb.Append("<tr>");
                                    sb.Append("<td>" + validtunum.ToString() + "</td>");
                                    sb.Append("<td>" + id + "</td>");
                                    sb.Append("<td>" + WebUtility.HtmlEncode(src) + "</td>");
                                    sb.Append("<td>" + WebUtility.HtmlEncode(tgt1) + "</td>");
                                    sb.Append("<td>" + WebUtility.HtmlEncode(tgt2) + "</td>");
                                    sb.Append("<td colspan='2'>" + memo + "</td>");
                                    sb.Append("</tr>");
                                }
                            }
                        }

                        // Progress fires every tenth of totalnum. With 250 rows the unit is 25, so
                        // "10%" is reported at row 25 and "100%" at row 250. With fewer than 10
                        // rows the unit is 0 and no intermediate message is sent.
                        int individualunit = totalnum / 10;
                        if (individualunit > 0)
                        {
                            if (tunum % individualunit == 0)
                            {
                                SetStatusMessage((tunum / individualunit).ToString() + "0%", tunum.ToString(), filename, progress);
                            }
                        }
                    }
                }
            }
            else if (compareobjective == "tv")
            {
                // "tv" uses the same file-name row format as the plain bisegment case, but with a
                // narrower span.
                sb.Append("<tr>");
                sb.Append("<td>파일명</td>");
                sb.Append("<td colspan='4'>" + oldfile + " ==> " + newfile + "</td>");
                sb.Append("</tr>");

                if (segs1.Count > 0 && segs1.Count <= segs2.Count)
                {
                    totalnum = segs1.Count;
                    // tunum is reset here because it doubles as the position index into the new
                    // file's kept rows.
                    tunum = 0;

                    foreach (List<string> seg1 in segs1)
                    {
                        tunum++;

                        string id = seg1[0];
                        // In this mode both sides come from column 2 (index 1) of each file; the
                        // tgt names hold that column.
                        string tgt1 = common.mqStripTags(common.xmlStringEscape(seg1[1]), includetag);

                        // A row whose processed old text is empty is skipped, yet tunum has
                        // already advanced, so the positional pairing stays aligned.
                        if (tgt1 != "")
                        {
                            // segs2[tunum - 1] is the new row at the same position in the filtered
                            // list. The size guard keeps this index in range.
                            string tgt2 = common.mqStripTags(common.xmlStringEscape(segs2[tunum - 1][1]), includetag);

                            if (tgt2 != tgt1)
                            {
                                validtunum++;

                                sb.Append("<tr>");
                                sb.Append("<td>" + validtunum.ToString() + "</td>");
                                sb.Append("<td>" + id + "</td>");
                                sb.Append("<td>" + WebUtility.HtmlEncode(tgt1) + "</td>");
                                sb.Append("<td>" + WebUtility.HtmlEncode(tgt2) + "</td>");
                                sb.Append("<td>" + common.encapsulateNewString(tgt2, tgt1) + "</td>");
                                sb.Append("</tr>");
                            }
                        }

                        int individualunit = totalnum / 10;
                        if (individualunit > 0)
                        {
                            if (tunum % individualunit == 0)
                            {
                                SetStatusMessage((tunum / individualunit).ToString() + "0%", tunum.ToString(), filename, progress);
                            }
                        }
                    }
                }
            }

            // The final status is sent in either mode with totalnum, including when no rows were
            // compared.
            SetStatusMessage("완료", totalnum.ToString(), filename, progress);

            List<string> result = new List<string>();
            result.Add(sb.ToString());
            result.Add(totalnum.ToString());
            return result;
        }

        public XLSX_CompareSegment()
        {
            // The constructor only sets up counters, separators and the buffer; all Excel work
            // happens in CompareSegment.
            common = new Common();
            totalnum = 0;
            tunum = 0;
            validtunum = 0;
            delimiters = new char[] { ' ', '\r', '\n' };
            sb = new StringBuilder();
        }
    }
}
