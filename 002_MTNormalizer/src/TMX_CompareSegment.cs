using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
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
        private Common common;
        private int totalnum;
        private int tunum;
        private int validtunum;
        private string filename;
        private RegexOptions ro;
        private char[] delimiters;
        private StringBuilder sb;
        private string pattern;

        [MethodImpl(MethodImplOptions.NoInlining)]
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

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<string> CompareSegment(string oldfile, string newfile)
        {
            // filename is only the file name without its directory. It is used in status messages.
            this.filename = Path.GetFileName(oldfile);
            string input = this.common.getFileContent(oldfile);
            string input2 = this.common.getFileContent(newfile);
            // Any objective other than the two handled values produces an empty report and a count
            // of 0.
            if (this.compareobjective == "compare_with_other_file")
            {
                if (!this.calceditdistance)
                {
                    this.sb.Append("●Find out what segments do not match comparing between following two files. ●□□");
                    this.sb.Append("◎Baseline file: ");
                    this.sb.Append(oldfile);
                    this.sb.Append("▲□□◎Check file: ");
                    this.sb.Append(newfile);
                    this.sb.Append("▲□□");
                }
                else if (this.calceditdistance)
                {
                    this.sb.Append("●□◎Baseline column$ : " + this.targetbase + "▲◎□▲□Find out what segments do not match comparing between following two files. ●□□");
                    this.sb.Append("◎Baseline file: ");
                    this.sb.Append(oldfile);
                    this.sb.Append("▲□□◎Check file: ");
                    this.sb.Append(newfile);
                    this.sb.Append("▲□□");
                }
                List<List<string>> newsegments;
                newsegments = new List<List<string>>();
                MatchCollection mc = Regex.Matches(input2, this.pattern, this.ro);
                if (mc != null)
                {
                    // Files with more than 60000 matches are not indexed. The lookup list then
                    // stays empty, so no old segment finds a partner and no rows are written.
                    if (mc.Count <= 60000)
                    {
                        foreach (Match mm in mc)
                        {
                            string text = this.common.mqStripTags(mm.Groups[1].Value.ToString(), this.includetag);
                            string text2 = this.common.mqStripTags(mm.Groups[2].Value.ToString(), this.includetag);
                            if (text != "")
                            {
                                List<string> list = new List<string>();
                                list.Add(text);
                                list.Add(text2);
                                newsegments.Add(list);
                            }
                        }
                    }
                }
                mc = Regex.Matches(input, this.pattern, this.ro);
                if (mc != null)
                {
                    this.totalnum = mc.Count;
                    if (this.totalnum <= 60000)
                    {
                        foreach (Match m in mc)
                        {
                            this.tunum++;
                            string text = this.common.mqStripTags(m.Groups[1].Value.ToString(), this.includetag);
                            string text2 = this.common.mqStripTags(m.Groups[2].Value.ToString(), this.includetag);
                            if (text != "")
                            {
                                string text3 = "";
                                bool flag = false;
                                // This is a linear scan, and the first entry with equal text wins.
                                // When the new file holds duplicate sources, only the earliest one
                                // is ever compared.
                                for (int i = 0; i < newsegments.Count; i++)
                                {
                                    if (text == newsegments[i][0])
                                    {
                                        text3 = newsegments[i][1];
                                        flag = true;
                                        break;
                                    }
                                }
                                // Old segments with no matching source in the new file are skipped
                                // without a row. They still advance tunum, so row numbers keep
                                // pointing at positions in the old file.
                                if (!flag)
                                {
                                    continue;
                                }
                                if (text3 != text2)
                                {
                                    this.validtunum++;
                                    if (!this.calceditdistance)
                                    {
                                        this.sb.Append("〓");
                                        this.sb.Append(this.validtunum.ToString());
                                        this.sb.Append("\t");
                                        this.sb.Append(this.tunum);
                                        this.sb.Append("\t");
                                        this.sb.Append(WebUtility.HtmlEncode(text));
                                        this.sb.Append("\t");
                                        this.sb.Append(WebUtility.HtmlEncode(text2));
                                        this.sb.Append("\t");
                                        this.sb.Append(WebUtility.HtmlEncode(text3));
                                        this.sb.Append("\t");
                                        // The strings above are HTML-encoded before they go into
                                        // the report. The highlighted diff from
                                        // encapsulateNewString is appended as returned.
                                        this.sb.Append(this.common.encapsulateNewString(text3, text2));
                                        this.sb.Append("\t");
                                        this.sb.Append("〓■■\r\n");
                                    }
                                    else if (this.calceditdistance)
                                    {
                                        // Character distance and word distance are chosen by exact
                                        // string match on targetbase.
                                        if (this.targetbase == "<basetarget>")
                                        {
                                            string text4 = text2;
                                            string text5 = text3;
                                            // The filters run in order and affect only the edit
                                            // distance. The displayed texts are left as they are.
                                            // The punctuation filter also removes spaces and any
                                            // other character that is not a letter, number or
                                            // mark.
                                            if (this.ignore_english_letter == "yes")
                                            {
                                                text4 = Regex.Replace(text4, "[a-zA-Z]", "");
                                                text5 = Regex.Replace(text5, "[a-zA-Z]", "");
                                            }
                                            if (this.ignore_punctuation == "yes")
                                            {
                                                text4 = Regex.Replace(text4, "[^\\p{L}\\p{N}\\p{M}]", "");
                                                text5 = Regex.Replace(text5, "[^\\p{L}\\p{N}\\p{M}]", "");
                                            }
                                            if (this.ignore_arabic_numeral == "yes")
                                            {
                                                text4 = Regex.Replace(text4, "[0-9]", "");
                                                text5 = Regex.Replace(text5, "[0-9]", "");
                                            }
                                            this.sb.Append("〓");
                                            this.sb.Append(this.validtunum.ToString());
                                            this.sb.Append("\t");
                                            this.sb.Append(this.tunum);
                                            this.sb.Append("\t");
                                            this.sb.Append(WebUtility.HtmlEncode(text));
                                            this.sb.Append("\t");
                                            this.sb.Append(WebUtility.HtmlEncode(text2));
                                            this.sb.Append("\t");
                                            this.sb.Append(WebUtility.HtmlEncode(text3));
                                            this.sb.Append("\t");
                                            this.sb.Append(this.common.encapsulateNewString(text3, text2));
                                            this.sb.Append("\t");
                                            this.sb.Append(LevenshteinDistance.ComputeCharacter(text4, text5));
                                            this.sb.Append("\t");
                                            this.sb.Append("〓■■\r\n");
                                        }
                                        if (this.targetbase == "<basetarget_wordcount>")
                                        {
                                            // Words are split only on space, CR and LF. Tabs and
                                            // other whitespace stay inside a word, and runs of
                                            // delimiters produce no empty words.
                                            string[] sourcewordarray = text2.Split(this.delimiters, StringSplitOptions.RemoveEmptyEntries);
                                            string[] targetwordarray = text3.Split(this.delimiters, StringSplitOptions.RemoveEmptyEntries);
                                            this.sb.Append("〓");
                                            this.sb.Append(this.validtunum.ToString());
                                            this.sb.Append("\t");
                                            this.sb.Append(this.tunum);
                                            this.sb.Append("\t");
                                            this.sb.Append(WebUtility.HtmlEncode(text));
                                            this.sb.Append("\t");
                                            this.sb.Append(WebUtility.HtmlEncode(text2));
                                            this.sb.Append("\t");
                                            this.sb.Append(WebUtility.HtmlEncode(text3));
                                            this.sb.Append("\t");
                                            this.sb.Append(this.common.encapsulateNewString(text3, text2));
                                            this.sb.Append("\t");
                                            this.sb.Append(LevenshteinDistance.ComputeWord(sourcewordarray, targetwordarray));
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
                                        this.sb.Append(WebUtility.HtmlEncode(text));
                                        this.sb.Append("\t");
                                        this.sb.Append(WebUtility.HtmlEncode(text2));
                                        this.sb.Append("\t");
                                        this.sb.Append(WebUtility.HtmlEncode(text3));
                                        this.sb.Append("\t");
                                        // Rows for identical pairs carry no highlighted diff
                                        // column, and they end with a different marker from rows
                                        // for differing pairs.
                                        this.sb.Append("〓□〓\r\n");
                                    }
                                    else if (this.calceditdistance)
                                    {
                                        this.sb.Append("〓");
                                        this.sb.Append(this.validtunum.ToString());
                                        this.sb.Append("\t");
                                        this.sb.Append(this.tunum);
                                        this.sb.Append("\t");
                                        this.sb.Append(WebUtility.HtmlEncode(text));
                                        this.sb.Append("\t");
                                        this.sb.Append(WebUtility.HtmlEncode(text2));
                                        this.sb.Append("\t");
                                        this.sb.Append(WebUtility.HtmlEncode(text3));
                                        this.sb.Append("\t");
                                        // Identical pairs get a fixed distance of 0 without
                                        // calling the distance routine.
                                        this.sb.Append("0" + "〓■■\r\n");
                                    }
                                }
                            }
                            // Progress is reported every tenth of the total. For example, with 250
                            // segments num is 25, so tunum 50 reports "20% finished". Below 10
                            // segments num is 0, and only the final message is sent. This guard
                            // also prevents a modulo by zero.
                            int num = this.totalnum / 10;
                            if (num > 0)
                            {
                                if (this.tunum % num == 0)
                                {
                                    // Because num is totalnum / 10 rounded down, tunum / num can
                                    // reach 10 but never 11. So the message never goes past "100%
                                    // finished".
                                    int num2 = this.tunum / num;
                                    base.SetStatusMessage(num2.ToString() + "0% finished", this.tunum.ToString(), this.filename, this.progress);
                                }
                            }
                        }
                    }
                }
            }
            else if (this.compareobjective == "compare_with_source_file")
            {
                this.sb.Append("●Find out what segments do not match comparing between following two files. ●□□");
                this.sb.Append("◎Source file: ");
                this.sb.Append(oldfile);
                this.sb.Append("▲□□◎Check file: ");
                this.sb.Append(newfile);
                this.sb.Append("▲□□");
                List<string> newsourcesegments = new List<string>();
                int totalnum2 = 0;
                MatchCollection mc = Regex.Matches(input2, this.pattern, this.ro);
                if (mc != null)
                {
                    foreach (Match mm in mc)
                    {
                        // The count is read inside the loop. At 60000 or more matches, nothing is
                        // collected.
                        totalnum2 = mc.Count;
                        if (totalnum2 < 60000)
                        {
                            string text = this.common.mqStripTags(mm.Groups[1].Value.ToString(), this.includetag);
                            newsourcesegments.Add(text);
                        }
                    }
                }
                mc = Regex.Matches(input, this.pattern, this.ro);
                if (mc != null)
                {
                    this.totalnum = mc.Count;
                    this.tunum = 0;
                    // Positional comparison runs only when both files have the same number of
                    // segments under 60000. Otherwise the report holds just the header and no
                    // rows.
                    if (this.totalnum < 60000 && this.totalnum == totalnum2)
                    {
                        foreach (Match m in mc)
                        {
                            this.tunum++;
                            string text = this.common.mqStripTags(m.Groups[1].Value.ToString(), this.includetag);
                            // Old segments whose stripped source is empty are skipped. tunum has
                            // already advanced, so the positional pairing stays aligned.
                            if (text != "")
                            {
                                // This pairs segments by position, not by text. The equal-count
                                // check above keeps tunum - 1 in range.
                                string ss = newsourcesegments[this.tunum - 1];
                                if (ss != text)
                                {
                                    this.validtunum++;
                                    this.sb.Append("〓");
                                    this.sb.Append(this.validtunum.ToString());
                                    this.sb.Append("\t");
                                    this.sb.Append(this.tunum);
                                    this.sb.Append("\t");
                                    this.sb.Append(WebUtility.HtmlEncode(text));
                                    this.sb.Append("\t");
                                    this.sb.Append(WebUtility.HtmlEncode(ss));
                                    this.sb.Append("\t");
                                    this.sb.Append(this.common.encapsulateNewString(ss, text));
                                    this.sb.Append("〓■■\r\n");
                                }
                            }
                            // The same tenth-based progress rule applies as in the other mode.
                            int num3 = this.totalnum / 10;
                            if (num3 > 0)
                            {
                                if (this.tunum % num3 == 0)
                                {
                                    int num4 = this.tunum / num3;
                                    base.SetStatusMessage(num4.ToString() + "0% finished", this.tunum.ToString(), this.filename, this.progress);
                                }
                            }
                        }
                    }
                }
            }
            // The final message reports totalnum. This is 0 when the old file has no matching
            // segments or an unknown objective was given.
            base.SetStatusMessage("finished", this.totalnum.ToString(), this.filename, this.progress);
            List<string> list2 = new List<string>();
            // The result is a two-item list. The report text is at index 0 and the segment count
            // of the old file, as a string, is at index 1.
            list2.Add(this.sb.ToString());
            list2.Add(this.totalnum.ToString());
            return list2;
        }
    }
}
