/*
 * Opens a PowerPoint presentation through COM interop and walks the top-level shapes and one level
 * of group members on each slide. Each non-blank text frame is checked against the configured
 * checkpoints, which are plain substrings or regular expressions, and optionally against a
 * per-line character limit. Each shape with at least one hit adds one item to the shared
 * VetContentReport list, giving the slide, the trimmed text and the hits. When a highlight style
 * is set, matched spans are recoloured or bolded in place through the PPTFonts table, and the file
 * is saved only if something was flagged. Progress goes out through SetStatusMessage after each
 * shape and at the end of each slide, and PowerPoint is closed and quit before VetContent returns.
 */
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

using MSO = Microsoft.Office.Core;
using SONL = System.Reflection.Missing;
using System.Runtime.InteropServices;

namespace MT_Normalizer
{
    /// <summary>
    /// VetContent is the single entry point. Findings go to
    /// VetContentReport.VetContentReportContent rather than into the return value, and only the two
    /// fields set in the constructor are kept between calls.
    /// </summary>
    public class PPT_VetContent : Dispatcher9, IVetContent
    {
        /// <summary>
        /// Helper that runs the regex test and finds match positions; it is created once and reused
        /// for each shape of each file this instance vets.
        /// </summary>
        private Common common;
        /// <summary>
        /// Maps a style name to the integer written into the font, looked up with the values of
        /// checkpointstylest and longsentencestylest.
        /// </summary>
        private Dictionary<string, int> PPTFonts;

        public PPT_VetContent()
        {
            common = new Common();
            // Values are written straight to Font.Color.RGB, which holds red in the low byte and
            // blue in the high one: "Red" is 255 and "Blue" 16711680. The entry -1 is a
            // sentinel: it never becomes a colour and marks text bold instead. Looking up a style
            // name not in this table throws KeyNotFoundException, which the catch in VetContent
            // turns into the returned error text.
            PPTFonts = new Dictionary<string, int>
            {
                { "Black", 0 },
                { "Red", 255 },
                { "None", -1 },
                { "Purple", 9498256 },
                { "Green", 32768 },
                { "Pink", 13353215 },
                { "Blue", 16711680 },
                { "Yellow", 65535 },
                { "White", 16777215 },
                { "Cyan", 16776960 }
            };
        }

        /// <summary>
        /// Returns an empty string when the whole file was processed, and Exception.ToString() text
        /// (message plus stack trace) when anything threw, so callers tell success by the empty
        /// result. Report items added before a failure stay in the shared list.
        /// </summary>
        public string VetContent(string file)
        {
            object oMissing = SONL.Value;
            Microsoft.Office.Interop.PowerPoint.Application myApp = null;
            Microsoft.Office.Interop.PowerPoint._Presentation myPresentation = null;
            // IgnoreCase lets regex checkpoints match in any letter case, and Singleline lets '.'
            // cross the paragraph breaks inside a frame's text; these options are handed to the
            // yes/no match test.
            RegexOptions regexOptions = RegexOptions.IgnoreCase | RegexOptions.Singleline;

            try
            {
                string status = "";
                string filename = Path.GetFileName(file);
                // Set once any shape yields an issue; together with a non-empty style it decides
                // whether the file is saved.
                bool wasEdited = false;
                FileInfo fInfo = new FileInfo(file);

                // A new PowerPoint instance is started for each file, so it has to be quit on both
                // the success and the failure path.
                myApp = new Microsoft.Office.Interop.PowerPoint.Application();
                // Opened writable (ReadOnly false), titled (Untitled false) and without a window,
                // so formatting changes can be saved back to the same file without showing
                // anything.
                myPresentation = myApp.Presentations.Open(file, MSO.MsoTriState.msoFalse, MSO.MsoTriState.msoFalse, MSO.MsoTriState.msoFalse);

                // Slides are 1-based in the COM collection, hence the range 1 to Count inclusive;
                // a presentation with no slides goes straight to the save check.
                for (int slide = 1; slide < myPresentation.Slides.Count + 1; slide++)
                {
                    // Label such as "2 of 5", shown next to the per-shape percentage.
                    status = slide.ToString() + " of " + myPresentation.Slides.Count.ToString();
                    // shapesCount is the progress denominator and counter counts top-level shapes
                    // only, so a group is one step however many members it holds.
                    int shapesCount = myPresentation.Slides[slide].Shapes.Count; int counter = 0;
                    foreach (Microsoft.Office.Interop.PowerPoint.Shape shape in myPresentation.Slides[slide].Shapes)
                    {
                        counter++;
                        // Grouped shapes hold no text of their own, so their members are checked
                        // one level down; a member without a text frame (a picture, a line) is
                        // passed over. Groups nested inside a group are not descended into.
                        if (shape.Type == MSO.MsoShapeType.msoGroup)
                        {
                            foreach (Microsoft.Office.Interop.PowerPoint.Shape gShape in shape.GroupItems)
                            {
                                // TextFrame is read only after HasTextFrame confirms the member
                                // has one; the && stops before the second test otherwise.
                                if (gShape.HasTextFrame == MSO.MsoTriState.msoTrue && gShape.TextFrame.HasText == MSO.MsoTriState.msoTrue)
                                {
                                    // The whole frame's text, all paragraphs included, is what the
                                    // checkpoint tests and position lookups run against.
                                    string shapeText = gShape.TextFrame.TextRange.Text;
                                    List<string> Issues = new List<string>();
                                    // Whitespace-only frames produce no report item and are never
                                    // styled.
                                    if (shapeText.Trim() != "")
                                    {
                                        if (checkpoints.Count > 0)
                                        {
                                            // Every checkpoint is tested, so one shape can list
                                            // several hits. Each entry holds the pattern at [0]
                                            // and its kind at [1], and a kind other than "Text" or
                                            // "Regex" is skipped.
                                            for (int cInt = 0; cInt < checkpoints.Count; cInt++)
                                            {
                                                if (checkpoints[cInt][1] == "Text")
                                                {
                                                    // Plain checks use String.Contains, which is ordinal
                                                    // and case-sensitive, unlike the regex branch:
                                                    // "Draft" does not match "draft".
                                                    if (shapeText.Contains(checkpoints[cInt][0]))
                                                    {
                                                        // The checkpoint pattern itself is recorded as the
                                                        // issue text, not the span it matched.
                                                        Issues.Add(checkpoints[cInt][0]);
                                                        if (checkpointstylest != "")
                                                        {
                                                            // The style lookup runs only after a match, so a
                                                            // file with no hits never reaches the table, even
                                                            // with an unknown style name.
                                                            int _val = PPTFonts[checkpointstylest];
                                                            // Every occurrence found is formatted, so a term
                                                            // that appears three times in the frame gets three
                                                            // formatted ranges.
                                                            List<TextPosition> textPositions = common.getPlainPositionList(shapeText, checkpoints[cInt][0]);
                                                            foreach (TextPosition tp in textPositions)
                                                            {
                                                                int start = tp.startCharacterIndex;
                                                                int end = tp.endCharacterIndex;
                                                                if (_val != -1)
                                                                {
                                                                    gShape.TextFrame.TextRange.Characters(start, end).Font.Color.RGB = _val;
                                                                }
                                                                else if (_val == -1)
                                                                {
                                                                    gShape.TextFrame.TextRange.Characters(start, end).Font.Bold = MSO.MsoTriState.msoTrue;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                else if (checkpoints[cInt][1] == "Regex")
                                                {
                                                    // The yes/no test decides whether the pattern is
                                                    // reported; the spans to style come from the
                                                    // separate position lookup below.
                                                    if (common.VerifyTextWithOption(shapeText, checkpoints[cInt][0], regexOptions))
                                                    {
                                                        Issues.Add(checkpoints[cInt][0]);
                                                        if (checkpointstylest != "")
                                                        {
                                                            int _val = PPTFonts[checkpointstylest];
                                                            // Positions are computed on shapeText, the same
                                                            // string the test saw, so they index into the
                                                            // frame's full text.
                                                            List<TextPosition> textPositions = common.getRegxPositionList(shapeText, checkpoints[cInt][0]);
                                                            foreach (TextPosition tp in textPositions)
                                                            {
                                                                int start = tp.startCharacterIndex;
                                                                int end = tp.endCharacterIndex;
                                                                if (_val != -1)
                                                                {
                                                                    gShape.TextFrame.TextRange.Characters(start, end).Font.Color.RGB = _val;
                                                                }
                                                                else if (_val == -1)
                                                                {
                                                                    gShape.TextFrame.TextRange.Characters(start, end).Font.Bold = MSO.MsoTriState.msoTrue;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // The limit check runs apart from the checkpoints, so it
                                        // applies even when the checkpoint list is empty.
                                        if (checkcharacterlimit == true)
                                        {
                                            bool haslongline = false;
                                            // Paragraphs(-1, -1) yields every paragraph of the
                                            // frame, each as its own range.
                                            foreach (Microsoft.Office.Interop.PowerPoint.TextRange p in gShape.TextFrame.TextRange.Paragraphs(-1, -1))
                                            {
                                                // The alternation tries \r\n first so a Windows
                                                // break counts once. "ab\r\ncd" splits into "ab" and
                                                // "cd", while trying \r alone first would leave an
                                                // extra empty string between them. Empty pieces
                                                // never exceed the limit.
                                                List<string> paras = Regex.Split(p.Text, "\r\n|\r|\n").ToList<string>();
                                                foreach (string s in paras)
                                                {
                                                    // The test is strictly greater: with a limit of 80,
                                                    // an 80-character line passes and an 81-character
                                                    // line is flagged.
                                                    if (s.Length > characterlimit)
                                                    {
                                                        haslongline = true;
                                                        if (longsentencestylest != "")
                                                        {
                                                            int _val = PPTFonts[longsentencestylest];
                                                            // The long line is searched for in the whole frame
                                                            // text, so if the same line appears twice, both
                                                            // copies are styled.
                                                            List<TextPosition> textPositions = common.getPlainPositionList(shapeText, s);
                                                            foreach (TextPosition tp in textPositions)
                                                            {
                                                                int start = tp.startCharacterIndex;
                                                                int end = tp.endCharacterIndex;
                                                                if (_val != -1)
                                                                {
                                                                    gShape.TextFrame.TextRange.Characters(start, end).Font.Color.RGB = _val;
                                                                }
                                                                else if (_val == -1)
                                                                {
                                                                    gShape.TextFrame.TextRange.Characters(start, end).Font.Bold = MSO.MsoTriState.msoTrue;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            // One note per shape, however many of its lines are
                                            // too long.
                                            if (haslongline == true)
                                            {
                                                Issues.Add("Character count greater than: " + characterlimit + "..");
                                            }
                                        }
                                        // A shape yields at most one report item, which lists all
                                        // of its hits together.
                                        if (Issues.Count > 0)
                                        {
                                            wasEdited = true;
                                            VetContentReportItem reportitem = new VetContentReportItem();
                                            reportitem.file = file;
                                            // Slides have no sheet or cell, so those fields stay
                                            // empty and the slide number goes into page, for
                                            // example "Slide: 3".
                                            reportitem.sheet = "";
                                            reportitem.cell = "";
                                            reportitem.page = "Slide: " + slide.ToString();
                                            reportitem.content = shapeText.Trim();
                                            reportitem.issues = Issues;
                                            VetContentReport.VetContentReportContent.Add(reportitem);
                                        }
                                    }
                                }
                            }
                        }
                        else if (shape.HasTextFrame == MSO.MsoTriState.msoTrue)
                        {
                            // Ungrouped shapes with a text frame run the same checkpoint, limit
                            // and report steps as a group member, but format through the shape
                            // itself; an empty frame falls out at the blank-text check.
                            string shapeText = shape.TextFrame.TextRange.Text;
                            List<string> Issues = new List<string>();
                            if (shapeText.Trim() != "")
                            {
                                if (checkpoints.Count > 0)
                                {
                                    for (int cInt = 0; cInt < checkpoints.Count; cInt++)
                                    {
                                        if (checkpoints[cInt][1] == "Text")
                                        {
                                            if (shapeText.Contains(checkpoints[cInt][0]))
                                            {
                                                Issues.Add(checkpoints[cInt][0]);
                                                if (checkpointstylest != "")
                                                {
                                                    int _val = PPTFonts[checkpointstylest];
                                                    List<TextPosition> textPositions = common.getPlainPositionList(shapeText, checkpoints[cInt][0]);
                                                    foreach (TextPosition tp in textPositions)
                                                    {
                                                        int start = tp.startCharacterIndex;
                                                        int end = tp.endCharacterIndex;
                                                        if (_val != -1)
                                                        {
                                                            shape.TextFrame.TextRange.Characters(start, end).Font.Color.RGB = _val;
                                                        }
                                                        else if (_val == -1)
                                                        {
                                                            shape.TextFrame.TextRange.Characters(start, end).Font.Bold = MSO.MsoTriState.msoTrue;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else if (checkpoints[cInt][1] == "Regex")
                                        {
                                            // Same regex test as for group members, with the same
                                            // options.
                                            if (common.VerifyTextWithOption(shapeText, checkpoints[cInt][0], regexOptions))
                                            {
                                                Issues.Add(checkpoints[cInt][0]);
                                                if (checkpointstylest != "")
                                                {
                                                    int _val = PPTFonts[checkpointstylest];
                                                    List<TextPosition> textPositions = common.getRegxPositionList(shapeText, checkpoints[cInt][0]);
                                                    foreach (TextPosition tp in textPositions)
                                                    {
                                                        int start = tp.startCharacterIndex;
                                                        int end = tp.endCharacterIndex;
                                                        if (_val != -1)
                                                        {
                                                            shape.TextFrame.TextRange.Characters(start, end).Font.Color.RGB = _val;
                                                        }
                                                        else if (_val == -1)
                                                        {
                                                            shape.TextFrame.TextRange.Characters(start, end).Font.Bold = MSO.MsoTriState.msoTrue;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                if (checkcharacterlimit == true)
                                {
                                    bool haslongline = false;
                                    // Same per-line split and limit test as the group branch.
                                    foreach (Microsoft.Office.Interop.PowerPoint.TextRange p in shape.TextFrame.TextRange.Paragraphs(-1, -1))
                                    {
                                        List<string> paras = Regex.Split(p.Text, "\r\n|\r|\n").ToList<string>();
                                        foreach (string s in paras)
                                        {
                                            if (s.Length > characterlimit)
                                            {
                                                haslongline = true;
                                                if (longsentencestylest != "")
                                                {
                                                    int _val = PPTFonts[longsentencestylest];
                                                    List<TextPosition> textPositions = common.getPlainPositionList(shapeText, s);
                                                    foreach (TextPosition tp in textPositions)
                                                    {
                                                        int start = tp.startCharacterIndex;
                                                        int end = tp.endCharacterIndex;
                                                        if (_val != -1)
                                                        {
                                                            shape.TextFrame.TextRange.Characters(start, end).Font.Color.RGB = _val;
                                                        }
                                                        else if (_val == -1)
                                                        {
                                                            shape.TextFrame.TextRange.Characters(start, end).Font.Bold = MSO.MsoTriState.msoTrue;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    if (haslongline == true)
                                    {
                                        Issues.Add("Character count greater than: " + characterlimit + "..");
                                    }
                                }
                                // Same single report item per shape as the group branch, with the
                                // slide number as its page.
                                if (Issues.Count > 0)
                                {
                                    wasEdited = true;
                                    VetContentReportItem reportitem = new VetContentReportItem();
                                    reportitem.file = file;
                                    reportitem.sheet = "";
                                    reportitem.cell = "";
                                    reportitem.page = "Slide: " + slide.ToString();
                                    reportitem.content = shapeText.Trim();
                                    reportitem.issues = Issues;
                                    VetContentReport.VetContentReportContent.Add(reportitem);
                                }
                            }
                        }
                        // Reports the share of top-level shapes done so far: after the 1st of 4
                        // shapes the string is "25%".
                        if (counter > 0)
                        {
                            SetStatusMessage(((float)counter / (float)shapesCount).ToString("0%"), status, filename, progress);
                        }
                    }
                    // Forces 100% for each slide, including a slide with no shapes, where the
                    // per-shape update never runs.
                    SetStatusMessage("100%", status, filename, progress);
                }
                // A save needs both a finding and at least one configured style, so a report-only
                // run with both styles empty leaves the file untouched.
                if (wasEdited == true && (checkpointstylest != "" || longsentencestylest != ""))
                {
                    myPresentation.Save();
                }

                // Close comes before Quit, so the presentation is released before the application
                // shuts down.
                myPresentation.Close();
                myApp.Quit();

                myPresentation = null;
                // Only the Application wrapper is released explicitly; the two GC calls that
                // follow finalize the shape, range and presentation wrappers made in the loop, so
                // their COM references are dropped too.
                if (Marshal.IsComObject(myApp)) Marshal.ReleaseComObject(myApp);
                myApp = null;
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();

                // An empty string signals success to the caller.
                return "";
            }
            catch (Exception e)
            {
                // A failed file is closed and PowerPoint quit too, so no process stays behind.
                if (myPresentation != null) myPresentation.Close();
                if (myApp != null) myApp.Quit();
                // The exception text becomes the result; report items already added for earlier
                // shapes are not removed.
                return e.ToString();
            }
        }
    }
}
