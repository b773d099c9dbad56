/*
 * Opens a Word file in a hidden Word instance and walks it page by page. On each page it checks
 * the text of each text box shape, then each paragraph, against the inherited checkpoints list
 * and, when enabled, a per-line character limit. Both passes apply the same rules: a Text
 * checkpoint matches by substring, a Regex checkpoint is tested through common, and a line is
 * flagged when it is too long. Each hit is added to VetContentReport and can be marked in the
 * document by font color, highlight or bold, chosen through the two color tables. The file is
 * saved only when something could have been marked, and progress goes to SetStatusMessage as a
 * fraction of the page's shapes plus paragraphs.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Resources;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.Office.Interop.Word;
using MT_Normalizer;

namespace MT_Normalizer
{
    /// <summary>
    /// Settings such as checkpoints, styletype, characterlimit, checkcharacterlimit and the two
    /// style names are read but never assigned in this class, so they must be set on the instance
    /// before VetContent is called.
    /// </summary>
    public class Word_VetContent: Dispatcher9, IVetContent
    {
        /// <summary>
        /// Helper that supplies the regex test and the lists of match positions that drive every
        /// marking loop below.
        /// </summary>
        Common common;
        /// <summary>
        /// Maps a style name to a WdColor value, used when styletype is "Font". Word packs these as
        /// blue*65536 + green*256 + red, so Red is 255 (0x0000FF) and Blue is 16711680 (0xFF0000).
        /// "None" is -1, which the marking code turns into bold instead of a color.
        /// </summary>
        Dictionary<string, int> WordFonts;
        /// <summary>
        /// Same keys as WordFonts, but the values are WdColorIndex numbers used when styletype is
        /// "Highlight", e.g. 7 for yellow and 6 for red. The color is always read from WordFonts
        /// first, so a style name must exist in both tables. A missing name throws
        /// KeyNotFoundException, which VetContent catches and returns as text.
        /// </summary>
        Dictionary<string, int> WordHighlights;

        public Word_VetContent()
        {
            common = new Common();

            // Keys are the style names expected in checkpointstylest and longsentencestylest,
            // matched case-sensitively by the default string comparer.
            WordFonts = new Dictionary<string, int>()
            {
                {"Black", 0 },
                {"Red", 255 },
                {"None", -1 },
                {"Green", 65280 },
                {"DarkGreen", 32768 },
                {"Magenta", 16711935 },
                {"Blue", 16711680 },
                {"Yellow", 65535 },
                {"White", 16777215 },
                {"Cyan", 16776960 }
            };

            WordHighlights = new Dictionary<string, int>()
            {
                {"Black", 1 },
                {"Red", 6 },
                {"None", -1 },
                {"Green", 4 },
                {"DarkGreen", 11 },
                {"Magenta", 5 },
                {"Blue", 2 },
                {"Yellow", 7 },
                {"White", 8 },
                {"Cyan", 3 }
            };
        }

        /// <summary>
        /// Returns "" on success. On any failure it returns the exception text instead of throwing,
        /// so callers must check the string. On a failure the document is closed unsaved and Word
        /// is quit.
        /// </summary>
        public string VetContent(string file)
        {
            // Declared outside the try so the catch block can close the document and quit Word if
            // anything fails part-way.
            Microsoft.Office.Interop.Word.Application wordApplication = null;
            Microsoft.Office.Interop.Word.Document document = null;
            try
            {
                int total_page, n;
                string message = "";
                string filename = Path.GetFileName(file);
                // Passed only to the yes/no regex test, so Regex checkpoints match without regard
                // to case and a dot also matches line breaks. Text checkpoints stay
                // case-sensitive.
                RegexOptions regx_opt = RegexOptions.IgnoreCase | RegexOptions.Singleline;
                // Becomes true once any shape or paragraph gets an issue; together with a style
                // name it decides whether the document is saved.
                bool hasissues = false;

                System.IO.FileInfo TheFile = new System.IO.FileInfo(file);

                wordApplication = new Microsoft.Office.Interop.Word.Application();
                // Word runs hidden with alerts off, so no dialog can stop this unattended run
                // waiting for input.
                wordApplication.Visible = false;
                wordApplication.DisplayAlerts = WdAlertLevel.wdAlertsNone;

                Microsoft.Office.Interop.Word.Documents documents = wordApplication.Documents;

                object filepath = file;
                object missing = System.Reflection.Missing.Value;
                // Only the path is given; every other Open argument is Missing, so Word uses its
                // defaults.
                document = documents.Open(ref filepath,
                        ref missing, ref missing, ref missing,
                        ref missing, ref missing, ref missing,
                        ref missing, ref missing, ref missing,
                        ref missing, ref missing, ref missing,
                        ref missing, ref missing, ref missing);

                // The page count comes from Word's current layout. get_Information returns an
                // object, so it goes through dynamic to land in an int.
                dynamic pagecntDynamic = document.Range(Start: Type.Missing, End: Type.Missing).get_Information(WdInformation.wdNumberOfPagesInDocument);
                total_page = pagecntDynamic;

                // Character offset where the current page starts. Page 1 starts at 0, and each
                // pass moves it to just after the previous page's End.
                n = 0;
                for (int i = 1; i < total_page + 1; ++i)
                {
                    // Page label for status updates, e.g. "3/12".
                    message = i.ToString() + "/" + total_page.ToString();
                    Microsoft.Office.Interop.Word.Range curpage = document.Range(Start: n, End: Type.Missing);
                    if (i < total_page)
                    {
                        // GoTo with wdGoToFirst and Count i+1 jumps to the start of the next page,
                        // and End is set one below that start. Example: if page 2 starts at offset
                        // 500, page 1 gets End 499 and n becomes 500.
                        curpage.End = curpage.GoTo(What: Microsoft.Office.Interop.Word.WdGoToItem.wdGoToPage, Which: Microsoft.Office.Interop.Word.WdGoToDirection.wdGoToFirst, Count: (i+1), Name: Type.Missing).Start -1;
                    }
                    else
                    {
                        // The last page has no next page to jump to, so it runs to the end of the
                        // document.
                        curpage.End = document.Range(Start: Type.Missing, End: Type.Missing).End;
                    }
                    n = curpage.End + 1;

                    // Progress denominator: the shapes anchored in this page's range plus its
                    // paragraphs. shape_n counts the shapes and then keeps counting through the
                    // paragraphs. With 3 shapes and 7 paragraphs, the fourth paragraph reports
                    // 7/10, formatted with "P" as a percent string.
                    int all_progress = curpage.Paragraphs.Count + curpage.ShapeRange.Count;
                    int shape_n = 0;

                    // Only shapes of type msoTextBox are checked; other shapes are skipped but
                    // still count towards progress.
                    foreach (Microsoft.Office.Interop.Word.Shape wordshape in curpage.ShapeRange)
                    {
                        shape_n++;
                        if (wordshape.Type == Microsoft.Office.Core.MsoShapeType.msoTextBox)
                        {
                            // Collects the issue labels for this one text box; it becomes a single
                            // report row if it is not empty.
                            List<string> issue_alright = new List<string>();

                            string textboxstr = wordshape.TextFrame.TextRange.Text;
                            // Blank or whitespace-only text boxes are skipped entirely, including
                            // the length check.
                            if (textboxstr.Trim() != "")
                            {
                                //check points cell content
                                if (checkpoints.Count > 0)
                                {
                                    // Every checkpoint is tested against the same text, so one
                                    // text box can list several matched patterns in its report
                                    // row.
                                    for (int vcp_cnt = 0; vcp_cnt < checkpoints.Count; ++vcp_cnt)
                                    {
                                        // Each checkpoint is a pair: [0] is the word or pattern,
                                        // and [1] is its kind, "Text" or "Regex". Any other kind
                                        // is skipped.
                                        if (checkpoints[vcp_cnt][1] == "Text")     //plain text
                                        {
                                            // The plain match uses String.Contains, which is
                                            // ordinal and case-sensitive. The checkpoint text
                                            // itself becomes the issue label.
                                            if (textboxstr.Contains(checkpoints[vcp_cnt][0]))
                                            {
                                                issue_alright.Add(checkpoints[vcp_cnt][0]);

                                                // An empty style name means report only: the hit is
                                                // listed but the document is not changed.
                                                if (checkpointstylest != "")
                                                {
                                                    // The font value is read first and replaced by the
                                                    // highlight index when styletype is "Highlight". A
                                                    // -1 from either table means "None" and selects bold
                                                    // instead of a color.
                                                    int color = WordFonts[checkpointstylest];
                                                    if (styletype == "Highlight")
                                                    {
                                                        color = WordHighlights[checkpointstylest];
                                                    }

                                                    // Every occurrence in the text box string is marked,
                                                    // not only the first one.
                                                    List<TextPosition> position_list = common.getPlainPositionList(textboxstr, checkpoints[vcp_cnt][0]);
                                                    foreach (TextPosition item in position_list)
                                                    {
                                                        int startpos = item.startCharacterIndex;
                                                        // endCharacterIndex is added to the start, so it
                                                        // acts as a length. A match at 10 with value 4 marks
                                                        // characters 10 to 13.
                                                        int endpos = startpos + item.endCharacterIndex;
                                                        if (color != -1)
                                                        {
                                                            // With a real color but a styletype other than
                                                            // "Font" or "Highlight", nothing is changed.
                                                            if (styletype == "Font")
                                                            {
                                                                // Word's Characters collection is 1-based and is
                                                                // indexed directly with startpos. Each character is
                                                                // recolored by its own COM call.
                                                                for (int ch = startpos; ch < endpos; ++ch)
                                                                {
                                                                    wordshape.TextFrame.TextRange.Characters[ch].Font.Color = (Microsoft.Office.Interop.Word.WdColor)(color);
                                                                }
                                                            }
                                                            else if (styletype == "Highlight")
                                                            {
                                                                for (int ch = startpos; ch < endpos; ++ch)
                                                                {
                                                                    wordshape.TextFrame.TextRange.Characters[ch].HighlightColorIndex = (Microsoft.Office.Interop.Word.WdColorIndex)color;
                                                                }
                                                            }
                                                        }
                                                        else if (color == -1)
                                                        {
                                                            // "None" makes the match bold and leaves its color
                                                            // and highlight as they are.
                                                            for (int ch = startpos; ch < endpos; ++ch)
                                                            {
                                                                wordshape.TextFrame.TextRange.Characters[ch].Font.Bold = 1;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else if (checkpoints[vcp_cnt][1] == "Regex")
                                        {
                                            // The regex test receives the case-insensitive,
                                            // single-line options. The pattern string as written
                                            // becomes the issue label.
                                            if (common.VerifyTextWithOption(textboxstr, checkpoints[vcp_cnt][0], regx_opt))
                                            {
                                                issue_alright.Add(checkpoints[vcp_cnt][0]);

                                                if (checkpointstylest != "")
                                                {
                                                    int color = WordFonts[checkpointstylest];
                                                    if (styletype == "Highlight")
                                                    {
                                                        color = WordHighlights[checkpointstylest];
                                                    }

                                                    // Positions come from a separate call that receives
                                                    // the pattern but not regx_opt.
                                                    List<TextPosition> position_list = common.getRegxPositionList(textboxstr, checkpoints[vcp_cnt][0]);
                                                    foreach (TextPosition item in position_list)
                                                    {
                                                        int startpos = item.startCharacterIndex;
                                                        int endpos = startpos + item.endCharacterIndex;
                                                        if (color != -1)
                                                        {
                                                            if (styletype == "Font")
                                                            {
                                                                for (int ch = startpos; ch < endpos; ++ch)
                                                                {
                                                                    wordshape.TextFrame.TextRange.Characters[ch].Font.Color = (Microsoft.Office.Interop.Word.WdColor)(color);
                                                                }
                                                            }
                                                            else if (styletype == "Highlight")
                                                            {
                                                                for (int ch = startpos; ch < endpos; ++ch)
                                                                {
                                                                    wordshape.TextFrame.TextRange.Characters[ch].HighlightColorIndex = (Microsoft.Office.Interop.Word.WdColorIndex)color;
                                                                }
                                                            }
                                                        }
                                                        else if (color == -1)
                                                        {
                                                            for (int ch = startpos; ch < endpos; ++ch)
                                                            {
                                                                wordshape.TextFrame.TextRange.Characters[ch].Font.Bold = 1;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                // The length check works per line, not per text box. Each
                                // paragraph is split on \r (paragraph mark) and \x07 (Word's
                                // end-of-cell mark), and each piece is compared with
                                // characterlimit.
                                if (checkcharacterlimit)
                                {
                                    bool ifcontainlongsentence = false;
                                    foreach (Microsoft.Office.Interop.Word.Paragraph par in wordshape.TextFrame.TextRange.Paragraphs)
                                    {
                                        string[] temps = Regex.Split(par.Range.Text, @"[\r\x07]");
                                        List<string> templist = temps.ToList();

                                        foreach (string item in templist)
                                        {
                                            // The comparison is strictly greater: with a limit of
                                            // 80, an 80-character line passes and an 81-character
                                            // line fails.
                                            if (item.Length > characterlimit)
                                            {
                                                ifcontainlongsentence = true;

                                                if (longsentencestylest != "")
                                                {
                                                    int color = WordFonts[longsentencestylest];
                                                    if (styletype == "Highlight")
                                                    {
                                                        color = WordHighlights[longsentencestylest];
                                                    }

                                                    // The long line is found by searching for its exact
                                                    // text in the whole text box string, so an identical
                                                    // line elsewhere in the box is marked too.
                                                    List<TextPosition> position_list = common.getPlainPositionList(textboxstr, item);
                                                    foreach (TextPosition itm in position_list)
                                                    {
                                                        int startpos = itm.startCharacterIndex;
                                                        int endpos = startpos + itm.endCharacterIndex;
                                                        if (color != -1)
                                                        {
                                                            if (styletype == "Font")
                                                            {
                                                                for (int ch = startpos; ch < endpos; ++ch)
                                                                {
                                                                    wordshape.TextFrame.TextRange.Characters[ch].Font.Color = (Microsoft.Office.Interop.Word.WdColor)(color);
                                                                }
                                                            }
                                                            else if (styletype == "Highlight")
                                                            {
                                                                for (int ch = startpos; ch < endpos; ++ch)
                                                                {
                                                                    wordshape.TextFrame.TextRange.Characters[ch].HighlightColorIndex = (Microsoft.Office.Interop.Word.WdColorIndex)color;
                                                                }
                                                            }
                                                        }
                                                        else if (color == -1)
                                                        {
                                                            for (int ch = startpos; ch < endpos; ++ch)
                                                            {
                                                                wordshape.TextFrame.TextRange.Characters[ch].Font.Bold = 1;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    if (ifcontainlongsentence)
                                    {
                                        // Only one label is added per text box, however many lines
                                        // are too long; it states the limit, not the lengths.
                                        issue_alright.Add("Character count beyonds the limit [" + characterlimit + "]");
                                    }
                                }

                                if (issue_alright.Count > 0)
                                {
                                    hasissues = true;

                                    // sheet and cell stay empty for Word rows. page is the loop's
                                    // 1-based page number, and the "Shape content: " prefix tells
                                    // shape rows apart from paragraph rows.
                                    VetContentReportItem cur_item = new VetContentReportItem();
                                    cur_item.file = file;
                                    cur_item.sheet = "";
                                    cur_item.cell = "";
                                    cur_item.page = "Page " + i.ToString();
                                    cur_item.content = "Shape content: " + textboxstr.Trim();
                                    cur_item.issues = issue_alright;
                                    // Rows are appended in check order: a page's text boxes first,
                                    // then its paragraphs.
                                    VetContentReport.VetContentReportContent.Add(cur_item);
                                }
                            }
                        }

                        if (shape_n > 0)
                        {
                            // Reports the share of this page's items done so far, together with
                            // the page label and file name.
                            SetStatusMessage(((float)shape_n / (float)all_progress).ToString("P"), message, filename, progress);
                        }
                    }

                    // Paragraphs are indexed from 1. shape_n carries on from the shape count, so
                    // the fraction keeps rising across both loops.
                    for (int x = 1; x < (curpage.Paragraphs.Count + 1); ++x)
                    {
                        shape_n++;
                        // Issue labels for this one paragraph, reported as one row if it is not
                        // empty.
                        List<string> issue_alright = new List<string>();

                        Microsoft.Office.Interop.Word.Range cur_range = curpage.Paragraphs[x].Range;
                        string x_str = cur_range.Text;
                        // Blank paragraphs skip the checkpoints but, unlike text boxes, still go
                        // through the length check below.
                        if (cur_range.Text.Trim() != "")
                        {
                            //check points cell content
                            if (checkpoints.Count > 0)
                            {
                                for (int vcp_cnt = 0; vcp_cnt < checkpoints.Count; ++vcp_cnt)
                                {
                                    if (checkpoints[vcp_cnt][1] == "Text")     //plain text
                                    {
                                        if (x_str.Contains(checkpoints[vcp_cnt][0]))
                                        {
                                            issue_alright.Add(checkpoints[vcp_cnt][0]);

                                            if (checkpointstylest != "")
                                            {
                                                int color = WordFonts[checkpointstylest];
                                                if (styletype == "Highlight")
                                                {
                                                    color = WordHighlights[checkpointstylest];
                                                }

                                                List<TextPosition> position_list = common.getPlainPositionList(x_str, checkpoints[vcp_cnt][0]);
                                                foreach (TextPosition item in position_list)
                                                {
                                                    // Positions become document offsets here.
                                                    // startCharacterIndex is treated as 1-based, as in
                                                    // the Characters loops above, while Range offsets
                                                    // are 0-based, hence the -1. Example: for a
                                                    // paragraph starting at 120 and a match at index 5
                                                    // with value 3, the range runs from 124 to 127.
                                                    object start = cur_range.Start + item.startCharacterIndex-1;
                                                    object end = Convert.ToInt32(start) + item.endCharacterIndex;
                                                    // Marking a whole Range sets the format in one call
                                                    // instead of character by character.
                                                    Microsoft.Office.Interop.Word.Range temp = document.Range(ref start, ref end);
                                                    if (color != -1)
                                                    {
                                                        if (styletype == "Font")
                                                        {
                                                            temp.Font.Color = (Microsoft.Office.Interop.Word.WdColor)(color);
                                                        }
                                                        else if (styletype == "Highlight")
                                                        {
                                                            // The highlight index is applied to the whole
                                                            // matched range at once.
                                                            temp.HighlightColorIndex = (Microsoft.Office.Interop.Word.WdColorIndex)color;
                                                        }
                                                    }
                                                    else if (color == -1)
                                                    {
                                                        // "None" bolds the matched range without touching
                                                        // its color.
                                                        temp.Font.Bold = 1;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else if (checkpoints[vcp_cnt][1] == "Regex")
                                    {
                                        // Same flow as the plain branch; only the test and the way
                                        // positions are found differ.
                                        if (common.VerifyTextWithOption(x_str, checkpoints[vcp_cnt][0], regx_opt))
                                        {
                                            issue_alright.Add(checkpoints[vcp_cnt][0]);

                                            if (checkpointstylest != "")
                                            {
                                                int color = WordFonts[checkpointstylest];
                                                if (styletype == "Highlight")
                                                {
                                                    color = WordHighlights[checkpointstylest];
                                                }

                                                // The positions are searched in the paragraph's own
                                                // text, so they are relative to cur_range.Start.
                                                List<TextPosition> position_list = common.getRegxPositionList(x_str, checkpoints[vcp_cnt][0]);
                                                foreach (TextPosition item in position_list)
                                                {
                                                    object start = cur_range.Start + item.startCharacterIndex-1;
                                                    object end = Convert.ToInt32(start) + item.endCharacterIndex;
                                                    Microsoft.Office.Interop.Word.Range temp = document.Range(ref start, ref end);
                                                    if (color != -1)
                                                    {
                                                        if (styletype == "Font")
                                                        {
                                                            temp.Font.Color = (Microsoft.Office.Interop.Word.WdColor)(color);
                                                        }
                                                        else if (styletype == "Highlight")
                                                        {
                                                            temp.HighlightColorIndex = (Microsoft.Office.Interop.Word.WdColorIndex)color;
                                                        }
                                                    }
                                                    else if (color == -1)
                                                    {
                                                        temp.Font.Bold = 1;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Runs even for blank paragraphs, since it sits outside the blank check
                        // above.
                        if (checkcharacterlimit)
                        {
                            bool ifcontainlongsentence = false;

                            // A paragraph's Text ends with \r, so the split leaves an empty last
                            // piece, which never exceeds the limit.
                            string[] temps = Regex.Split(x_str, @"[\r\x07]");
                            List<string> templist = temps.ToList();

                            foreach (string item in templist)
                            {
                                if (item.Length > characterlimit)
                                {
                                    ifcontainlongsentence = true;

                                    if (longsentencestylest != "")
                                    {
                                        int color = WordFonts[longsentencestylest];
                                        if (styletype == "Highlight")
                                        {
                                            color = WordHighlights[longsentencestylest];
                                        }

                                        // The long line is found by its exact text within this
                                        // paragraph, then mapped to document offsets the same way
                                        // as the checkpoint matches.
                                        List<TextPosition> position_list = common.getPlainPositionList(x_str, item);
                                        foreach (TextPosition itm in position_list)
                                        {
                                            object start = cur_range.Start + itm.startCharacterIndex-1;
                                            object end = Convert.ToInt32(start) + itm.endCharacterIndex;
                                            Microsoft.Office.Interop.Word.Range temp = document.Range(ref start, ref end);

                                            if (color != -1)
                                            {
                                                if (styletype == "Font")
                                                {
                                                    temp.Font.Color = (Microsoft.Office.Interop.Word.WdColor)(color);
                                                }
                                                else if (styletype == "Highlight")
                                                {
                                                    temp.HighlightColorIndex = (Microsoft.Office.Interop.Word.WdColorIndex)color;
                                                }
                                            }
                                            else if (color == -1)
                                            {
                                                temp.Font.Bold = 1;
                                            }
                                        }
                                    }
                                }
                            }

                            if (ifcontainlongsentence)
                            {
                                // One label per paragraph, no matter how many of its lines are too
                                // long.
                                issue_alright.Add("Character count beyonds the limit [" + characterlimit + "]");
                            }
                        }

                        if (issue_alright.Count > 0)
                        {
                            hasissues = true;

                            VetContentReportItem cur_item = new VetContentReportItem();
                            cur_item.file = file;
                            cur_item.sheet = "";
                            cur_item.cell = "";
                            cur_item.page = "Page " + i.ToString();
                            // Paragraph rows hold the trimmed text with no prefix, unlike shape
                            // rows.
                            cur_item.content = x_str.Trim();
                            cur_item.issues = issue_alright;
                            VetContentReport.VetContentReportContent.Add(cur_item);
                        }

                        if (shape_n > 0)
                        {
                            // Uses the same denominator as the shape loop, so the value reaches
                            // 100% after the page's last paragraph.
                            SetStatusMessage(((float)shape_n / (float)all_progress).ToString("P"), message, filename, progress);
                        }
                    }

                    // After all of the page's shapes and paragraphs, the status is sent with
                    // "true" in place of a percent.
                    SetStatusMessage("true", message, filename, progress);
                }

                // A hit combined with a non-empty style name is the only case in which formatting
                // can have changed. A file with no hits, or a report-only run, is left untouched
                // on disk.
                if (hasissues && (checkpointstylest != "" || longsentencestylest != ""))
                {
                    document.Save();
                }

                document.Close();
                // Nulling document here keeps the catch block from closing it a second time if
                // Quit throws.
                document = null;
                wordApplication.Quit();
                // Releasing the COM reference and then collecting lets the runtime drop its
                // remaining wrappers around the hidden Word instance.
                if (System.Runtime.InteropServices.Marshal.IsComObject(wordApplication)) System.Runtime.InteropServices.Marshal.ReleaseComObject(wordApplication);
                wordApplication = null;

                GC.Collect();

                // An empty string signals success; any issues found are only in VetContentReport.
                return "";
            }
            catch (Exception ex)
            {
                // Close(false) discards changes, so formatting applied before a failure that
                // happens ahead of the save is not written to the file.
                if (document != null) document.Close(false);
                if (wordApplication != null) wordApplication.Quit();
                // The full exception text, including the stack trace, is returned as the result
                // instead of being thrown.
                return ex.ToString();
            }
        }
    }
}
