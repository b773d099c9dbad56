/*
 * Compares two TMX files by pulling the source text and paired value of each unit's first two tuvs
 * with one regex. The result is a tab-separated report plus the baseline file's unit count. In
 * "compare_with_other_file" mode it indexes the new file's units by source, then walks the old
 * file and reports units whose paired values differ. It can add an edit distance and can include
 * identical units. In "compare_with_source_file" mode it pairs units by position and reports
 * differing source text. Both modes share the counters and report builder and send progress
 * through the base class's SetStatusMessage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace MT_Normalizer
{
    /// <summary>
    /// Compares two TMX files. It either reports segments whose source text matches but whose
    /// paired values differ, or reports source text that differs at the same position. Counters and
    /// the report builder are set only in the constructor, so each comparison needs a new instance
    /// (the positional mode restarts tunum, its index into the new file's segments).
    /// </summary>
    public class TMX_CompareSegment : Dispatcher2 , ICompareSegment
    {
        /// <summary>
        /// Helper used here to read whole files, strip tags from segment text and build the diff
        /// column from two strings.
        /// </summary>
        private Common common;
        /// <summary>
        /// Number of units the pattern matched in the old file, counting empty-source units. It
        /// sets the progress step and is returned as the second result item.
        /// </summary>
        private int totalnum;
        /// <summary>
        /// One-based position of the current old-file unit. It also counts units with empty source,
        /// so it is the position column of each report row.
        /// </summary>
        private int tunum;
        /// <summary>
        /// Running number of report rows, written as each row's first column. It can also advance
        /// without writing a row, when targetbase matches neither known value.
        /// </summary>
        private int validtunum;
        /// <summary>
        /// Old file's name without its directory, passed with every status message.
        /// </summary>
        private string filename;
        private RegexOptions ro;
        /// <summary>
        /// Separators for the word-count edit distance, where runs of spaces, CR and LF count as
        /// one break.
        /// </summary>
        private char[] delimiters;
        /// <summary>
        /// Collects the whole report. The header is followed by one row per reported unit, each row
        /// opening with 〓 and ending with its marker and CRLF.
        /// </summary>
        private StringBuilder sb;
        private string pattern;

        public TMX_CompareSegment()
        {
            this.common = new Common();
            this.totalnum = 0;
            this.tunum = 0;
            this.validtunum = 0;
            this.ro = RegexOptions.IgnoreCase | RegexOptions.Singleline;
            this.delimiters = new char[] { ' ', '\r', '\n' };
            this.sb = new StringBuilder();
            // The pattern captures the seg texts of a unit's first two tuvs: group 1 the source,
            // group 2 its paired value. Each lazy match stops at the first closing seg tag and may
            // be empty, Singleline lets a segment span lines, and IgnoreCase accepts any tag casing.
            this.pattern = "<tuv[^>]*>\\s*<seg(?:[^>]*)>(.*?)</seg>\\s*</tuv>\\s*<tuv[^>]*>\\s*<seg(?:[^>]*)>(.*?)</seg>\\s*</tuv>";
        }

        /// <summary>
        /// Returns a two-item list: the report text, then the old file's unit count as a string.
        /// Mode and options come from inherited members: compareobjective, calceditdistance,
        /// targetbase, includetag, includeidenticalseg and the ignore flags. If compareobjective
        /// matches neither mode, only the final status is sent and the list holds an empty report
        /// and "0".
        /// </summary>
        public List<string> CompareSegment(string oldfile, string newfile)
        {
            // Set before any parsing so the progress messages sent from the loops carry the file
            // name.
            this.filename = Path.GetFileName(oldfile);
            // Both files are read whole, since the regex runs over each file's full text.
            string oldcontent = this.common.getFileContent(oldfile);
            string newcontent = this.common.getFileContent(newfile);
            if (this.compareobjective == "compare_with_other_file")
            {
                if (!this.calceditdistance)
                {
                    // Plain header for the no-distance report, naming the baseline and check
                    // files.
                    this.sb.Append("●Find out what segments do not match comparing between following two files. ●□□");
                    this.sb.Append("◎Baseline file: ");
                    this.sb.Append(oldfile);
                    this.sb.Append("▲□□◎Check file: ");
                    this.sb.Append(newfile);
                    this.sb.Append("▲□□");
                }
                else if (this.calceditdistance)
                {
                    // The edit-distance header also records targetbase, which chooses character or
                    // word distance below.
                    this.sb.Append("●□◎Baseline column$ : " + this.targetbase + "▲◎□▲□Find out what segments do not match comparing between following two files. ●□□");
                    this.sb.Append("◎Baseline file: ");
                    this.sb.Append(oldfile);
                    this.sb.Append("▲□□◎Check file: ");
                    this.sb.Append(newfile);
                    this.sb.Append("▲□□");
                }
                // Each entry holds the new file's stripped source at index 0 and its paired value
                // at index 1.
                List<List<string>> newsegments = new List<List<string>>();
                MatchCollection mc = Regex.Matches(newcontent, this.pattern, this.ro);
                if (mc != null)
                {
                    // Above 60000 units the new file is not indexed at all. Every lookup then
                    // fails and the report holds only the header.
                    if (mc.Count <= 60000)
                    {
                        foreach (Match mm in mc)
                        {
                            string source = this.common.mqStripTags(mm.Groups[1].Value.ToString(), this.includetag);
                            string target = this.common.mqStripTags(mm.Groups[2].Value.ToString(), this.includetag);
                            // Units with empty stripped source are left out of the index and so
                            // can never be matched.
                            if (source != "")
                            {
                                List<string> list = new List<string>();
                                list.Add(source);
                                list.Add(target);
                                newsegments.Add(list);
                            }
                        }
                    }
                }
                mc = Regex.Matches(oldcontent, this.pattern, this.ro);
                if (mc != null)
                {
                    // The old file's count is kept even over 60000, when no rows are written. It
                    // is still returned and used by the final status.
                    this.totalnum = mc.Count;
                    if (this.totalnum <= 60000)
                    {
                        foreach (Match m in mc)
                        {
                            // Incremented before the empty-source check, so skipped units still
                            // take up a position number.
                            this.tunum++;
                            string source = this.common.mqStripTags(m.Groups[1].Value.ToString(), this.includetag);
                            string target = this.common.mqStripTags(m.Groups[2].Value.ToString(), this.includetag);
                            if (source != "")
                            {
                                string newtarget = "";
                                bool found = false;
                                // Linear scan that stops at the first equal source. If the new
                                // file repeats a source, only its first value is compared.
                                for (int i = 0; i < newsegments.Count; i++)
                                {
                                    if (source == newsegments[i][0])
                                    {
                                        newtarget = newsegments[i][1];
                                        found = true;
                                        break;
                                    }
                                }
                                // Old units whose source is absent from the new file are not
                                // reported. The continue also bypasses the progress step at the
                                // bottom of the loop for that unit.
                                if (!found)
                                {
                                    continue;
                                }
                                // Exact, case-sensitive string comparison after tag stripping; any
                                // whitespace difference counts as a change.
                                if (newtarget != target)
                                {
                                    this.validtunum++;
                                    if (!this.calceditdistance)
                                    {
                                        // Row columns: row number, position, source, old value and
                                        // new value, all HTML-encoded, then the diff column from
                                        // encapsulateNewString.
                                        this.sb.Append("〓");
                                        this.sb.Append(this.validtunum.ToString());
                                        this.sb.Append("\t");
                                        this.sb.Append(this.tunum);
                                        this.sb.Append("\t");
                                        this.sb.Append(WebUtility.HtmlEncode(source));
                                        this.sb.Append("\t");
                                        this.sb.Append(WebUtility.HtmlEncode(target));
                                        this.sb.Append("\t");
                                        this.sb.Append(WebUtility.HtmlEncode(newtarget));
                                        this.sb.Append("\t");
                                        this.sb.Append(this.common.encapsulateNewString(newtarget, target));
                                        this.sb.Append("\t");
                                        this.sb.Append("〓■■\r\n");
                                    }
                                    else if (this.calceditdistance)
                                    {
                                        // "<basetarget>" gives a character distance on filtered
                                        // copies, while the displayed columns keep the unfiltered
                                        // text.
                                        if (this.targetbase == "<basetarget>")
                                        {
                                            string filteredtarget = target;
                                            string filterednewtarget = newtarget;
                                            // Filters run in order: ASCII letters, then everything
                                            // that is not a letter, number or mark (whitespace
                                            // included), then ASCII digits. With all three set,
                                            // "Hello, 世界 42!" becomes ", 世界 42!", then "世界42",
                                            // then "世界".
                                            if (this.ignore_english_letter == "yes")
                                            {
                                                filteredtarget = Regex.Replace(filteredtarget, "[a-zA-Z]", "");
                                                filterednewtarget = Regex.Replace(filterednewtarget, "[a-zA-Z]", "");
                                            }
                                            if (this.ignore_punctuation == "yes")
                                            {
                                                filteredtarget = Regex.Replace(filteredtarget, "[^\\p{L}\\p{N}\\p{M}]", "");
                                                filterednewtarget = Regex.Replace(filterednewtarget, "[^\\p{L}\\p{N}\\p{M}]", "");
                                            }
                                            if (this.ignore_arabic_numeral == "yes")
                                            {
                                                filteredtarget = Regex.Replace(filteredtarget, "[0-9]", "");
                                                filterednewtarget = Regex.Replace(filterednewtarget, "[0-9]", "");
                                            }
                                            this.sb.Append("〓");
                                            this.sb.Append(this.validtunum.ToString());
                                            this.sb.Append("\t");
                                            this.sb.Append(this.tunum);
                                            this.sb.Append("\t");
                                            this.sb.Append(WebUtility.HtmlEncode(source));
                                            this.sb.Append("\t");
                                            this.sb.Append(WebUtility.HtmlEncode(target));
                                            this.sb.Append("\t");
                                            this.sb.Append(WebUtility.HtmlEncode(newtarget));
                                            this.sb.Append("\t");
                                            this.sb.Append(this.common.encapsulateNewString(newtarget, target));
                                            this.sb.Append("\t");
                                            // Character distance of the filtered strings is
                                            // appended as an extra column before the end marker.
                                            this.sb.Append(LevenshteinDistance.ComputeCharacter(filteredtarget, filterednewtarget));
                                            this.sb.Append("\t");
                                            this.sb.Append("〓■■\r\n");
                                        }
                                        // "<basetarget_wordcount>" ignores the three filters and
                                        // measures distance over whole words.
                                        if (this.targetbase == "<basetarget_wordcount>")
                                        {
                                            // Empty entries are dropped, so "a  b\r\nc" gives the
                                            // three words a, b and c, whatever the spacing.
                                            string[] targetwords = target.Split(this.delimiters, StringSplitOptions.RemoveEmptyEntries);
                                            string[] newtargetwords = newtarget.Split(this.delimiters, StringSplitOptions.RemoveEmptyEntries);
                                            this.sb.Append("〓");
                                            this.sb.Append(this.validtunum.ToString());
                                            this.sb.Append("\t");
                                            this.sb.Append(this.tunum);
                                            this.sb.Append("\t");
                                            this.sb.Append(WebUtility.HtmlEncode(source));
                                            this.sb.Append("\t");
                                            this.sb.Append(WebUtility.HtmlEncode(target));
                                            this.sb.Append("\t");
                                            this.sb.Append(WebUtility.HtmlEncode(newtarget));
                                            this.sb.Append("\t");
                                            this.sb.Append(this.common.encapsulateNewString(newtarget, target));
                                            this.sb.Append("\t");
                                            this.sb.Append(LevenshteinDistance.ComputeWord(targetwords, newtargetwords));
                                            this.sb.Append("\t");
                                            this.sb.Append("〓■■\r\n");
                                        }
                                    }
                                }
                                else if (this.includeidenticalseg)
                                {
                                    this.validtunum++;
                                    if (!this.calceditdistance)
                                    {
                                        this.sb.Append("〓");
                                        this.sb.Append(this.validtunum.ToString());
                                        this.sb.Append("\t");
                                        this.sb.Append(this.tunum);
                                        this.sb.Append("\t");
                                        this.sb.Append(WebUtility.HtmlEncode(source));
                                        this.sb.Append("\t");
                                        this.sb.Append(WebUtility.HtmlEncode(target));
                                        this.sb.Append("\t");
                                        this.sb.Append(WebUtility.HtmlEncode(newtarget));
                                        this.sb.Append("\t");
                                        // The identical-row marker differs from the changed-row
                                        // marker 〓■■.
                                        this.sb.Append("〓□〓\r\n");
                                    }
                                    else if (this.calceditdistance)
                                    {
                                        this.sb.Append("〓");
                                        this.sb.Append(this.validtunum.ToString());
                                        this.sb.Append("\t");
                                        this.sb.Append(this.tunum);
                                        this.sb.Append("\t");
                                        this.sb.Append(WebUtility.HtmlEncode(source));
                                        this.sb.Append("\t");
                                        this.sb.Append(WebUtility.HtmlEncode(target));
                                        this.sb.Append("\t");
                                        this.sb.Append(WebUtility.HtmlEncode(newtarget));
                                        this.sb.Append("\t");
                                        // An identical pair's distance is written as a literal 0
                                        // without being computed.
                                        this.sb.Append("0" + "〓■■\r\n");
                                    }
                                }
                            }
                            // Progress is reported every tenth of the total. For example, with 250
                            // segments step is 25, so tunum 50 reports "20% finished". Below 10
                            // segments step is 0, and only the final message is sent. This guard
                            // also prevents a modulo by zero.
                            int step = this.totalnum / 10;
                            if (step > 0)
                            {
                                if (this.tunum % step == 0)
                                {
                                    // Because step is totalnum / 10 rounded down, tunum / step can
                                    // reach 10 but never 11. So the message never goes past "100%
                                    // finished".
                                    int tenths = this.tunum / step;
                                    base.SetStatusMessage(tenths.ToString() + "0% finished", this.tunum.ToString(), this.filename, this.progress);
                                }
                            }
                        }
                    }
                }
            }
            else if (this.compareobjective == "compare_with_source_file")
            {
                // Positional mode: the old file is the source file, and no edit distance or
                // identical rows apply.
                this.sb.Append("●Find out what segments do not match comparing between following two files. ●□□");
                this.sb.Append("◎Source file: ");
                this.sb.Append(oldfile);
                this.sb.Append("▲□□◎Check file: ");
                this.sb.Append(newfile);
                this.sb.Append("▲□□");
                List<string> newsourcesegments = new List<string>();
                // Stays 0 when the new file has no matches, which then fails the equal-count check
                // below.
                int newtotalnum = 0;
                MatchCollection mc = Regex.Matches(newcontent, this.pattern, this.ro);
                if (mc != null)
                {
                    foreach (Match mm in mc)
                    {
                        // Assigned on every iteration, but always to the same total.
                        newtotalnum = mc.Count;
                        // Here the limit is strict, below 60000, whereas the other mode accepts
                        // exactly 60000.
                        if (newtotalnum < 60000)
                        {
                            string source = this.common.mqStripTags(mm.Groups[1].Value.ToString(), this.includetag);
                            // Empty sources are kept here, unlike the other mode, so list index i
                            // always matches the new file's unit i+1.
                            newsourcesegments.Add(source);
                        }
                    }
                }
                mc = Regex.Matches(oldcontent, this.pattern, this.ro);
                if (mc != null)
                {
                    this.totalnum = mc.Count;
                    // Reset so positions start from one.
                    this.tunum = 0;
                    // Rows are written only when both files have the same unit count. Otherwise
                    // the report keeps just its header. For example, 100 units against 101 gives
                    // no rows.
                    if (this.totalnum < 60000 && this.totalnum == newtotalnum)
                    {
                        foreach (Match m in mc)
                        {
                            this.tunum++;
                            string source = this.common.mqStripTags(m.Groups[1].Value.ToString(), this.includetag);
                            if (source != "")
                            {
                                // tunum is one-based, so unit 1 of the old file pairs with list
                                // index 0.
                                string newsource = newsourcesegments[this.tunum - 1];
                                if (newsource != source)
                                {
                                    this.validtunum++;
                                    this.sb.Append("〓");
                                    this.sb.Append(this.validtunum.ToString());
                                    this.sb.Append("\t");
                                    this.sb.Append(this.tunum);
                                    this.sb.Append("\t");
                                    this.sb.Append(WebUtility.HtmlEncode(source));
                                    this.sb.Append("\t");
                                    this.sb.Append(WebUtility.HtmlEncode(newsource));
                                    this.sb.Append("\t");
                                    // Argument order puts the new source first and the old source
                                    // second, the same order used for values in the other mode.
                                    this.sb.Append(this.common.encapsulateNewString(newsource, source));
                                    // Unlike the rows above, no tab precedes the end marker after
                                    // the diff column.
                                    this.sb.Append("〓■■\r\n");
                                }
                            }
                            int step = this.totalnum / 10;
                            if (step > 0)
                            {
                                if (this.tunum % step == 0)
                                {
                                    int tenths = this.tunum / step;
                                    base.SetStatusMessage(tenths.ToString() + "0% finished", this.tunum.ToString(), this.filename, this.progress);
                                }
                            }
                        }
                    }
                }
            }
            // Sent once in every case, including when no rows were written.
            base.SetStatusMessage("finished", this.totalnum.ToString(), this.filename, this.progress);
            // The report text is always item 0 and the count item 1.
            List<string> result = new List<string>();
            result.Add(this.sb.ToString());
            result.Add(this.totalnum.ToString());
            return result;
        }
    }
}
