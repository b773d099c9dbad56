/*
 * Compares two XLIFF-style files unit by unit and builds an HTML fragment that reports the
 * differences, returned together with the old file's unit count. Both files are read whole and cut
 * into trans-unit matches by regular expressions. The new file is indexed by unit id first; then
 * the old file is walked and each of its units is looked up in that index by id. The inherited
 * compareobjective chooses between comparing sources, optionally with a character or word edit
 * distance, and comparing targets. Rows collect in a shared StringBuilder, and the counters supply
 * the row numbers and the progress messages sent through SetStatusMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Net;

namespace MT_Normalizer
{
    /// <summary>
    /// Implements ICompareSegment on top of Dispatcher2. From Dispatcher2 it reads the comparison
    /// settings used below (compareobjective, calceditdistance, targetbase, includetag,
    /// includeidenticalseg, the ignore flags) and the progress reporting.
    /// </summary>
    public class TXLF_CompareSegment : Dispatcher2, ICompareSegment
    {
        private Common common;
        /// <summary>
        /// Number of trans-unit matches in the old file, which is also the base for the progress
        /// steps.
        /// </summary>
        private int totalnum;
        /// <summary>
        /// Old-file units handled so far, used for progress. In target modification only units that
        /// contain a target advance it.
        /// </summary>
        private int tunum;
        /// <summary>
        /// Number of report rows written; each row shows this value as its segment number.
        /// </summary>
        private int validtunum;
        private string filename;
        /// <summary>
        /// IgnoreCase lets tags match in any letter case. Singleline lets '.' cross line breaks, so
        /// units that span several lines still match whole.
        /// </summary>
        private RegexOptions ro;
        /// <summary>
        /// Used for word edit distance with RemoveEmptyEntries, so "a  b\r\nc" splits into [a, b,
        /// c].
        /// </summary>
        private char[] delimiters;
        /// <summary>
        /// Report buffer that every branch appends to; its final text becomes the first entry of
        /// the result.
        /// </summary>
        private StringBuilder sb;

        public TXLF_CompareSegment()
        {
            common = new Common();
            totalnum = 0;
            tunum = 0;
            validtunum = 0;
            ro = RegexOptions.IgnoreCase | RegexOptions.Singleline;
            delimiters = new char[] { ' ', '\r', '\n' };
            sb = new StringBuilder();
        }

        /// <summary>
        /// Returns a two-entry list: the HTML report at index 0 and the old file's trans-unit
        /// count, as text, at index 1. If compareobjective matches neither branch, no rows or
        /// headings are added before the final status message.
        /// </summary>
        public List<string> CompareSegment(String oldfile, String newfile)  //return comparison result as string and total number of translation units.
        {
            // Only the old file's name appears in the progress messages.
            filename = System.IO.Path.GetFileName(oldfile);
            String oldcontent = common.getFileContent(oldfile);
            String newcontent = common.getFileContent(newfile);
            if (compareobjective == "SOURCE_COMPARISON")
            {
                if (!calceditdistance)
                {
                    sb.Append("<h1>Source Comparison</h1>");
                    sb.Append("<p>Old file:");
                    sb.Append(oldfile);
                    sb.Append("</p><p>New file:");
                    sb.Append(newfile);
                    sb.Append("</p>");
                }
                else if (calceditdistance)
                {
                    // The heading names targetbase, and the same value chooses the distance unit
                    // further down.
                    sb.Append("<h1>Source " + targetbase + " Edit Distance</h1>");
                    sb.Append("<p>Old file:");
                    sb.Append(oldfile);
                    sb.Append("</p><p>New file:");
                    sb.Append(newfile);
                    sb.Append("</p>");
                }

                // The lazy ".*?" quantifiers stop each match at the nearest closing tag, so
                // neighbouring units are not merged into one match. Group 1 is the id and group 2
                // the unit body.
                String str1_pattern_tu = "<trans-unit(?:[^>]*?\\sid=\"([^\"]*)\")?.*?>(.*?)</trans-unit>";  //tu stand for trans-unit
                // The target and source patterns skip any attributes on the opening tag through
                // [^>]*, and their lazy bodies stop at the first closing tag.
                String str1_pattern_ta = "<target[^>]*>(.*?)</target>";  //ta stand for target
                String str1_pattern_sc = "<source[^>]*>(.*?)</source>";  //sc stand for source

                // Holds one [id, stripped source] pair for each new-file unit that passes both
                // checks; the old-file pass searches it linearly by id.
                List<List<string>> sourcerecordlist = new List<List<string>>();
                List<string> simplerecord;

                MatchCollection str2_mc_tu = Regex.Matches(newcontent, str1_pattern_tu, ro);
                if (str2_mc_tu != null)
                {
                    foreach (Match m_tu in str2_mc_tu)
                    {
                        // When a unit has no id attribute, the optional group fails and Value is
                        // the empty string, so all such units share the id "".
                        String id = m_tu.Groups[1].Value.ToString();
                        String tuset = m_tu.Groups[2].Value.ToString();
                        // A unit is indexed only when VerifyText accepts both the target and the
                        // source pattern, even though only the source is stored.
                        if (common.VerifyText(tuset, str1_pattern_ta) && common.VerifyText(tuset, str1_pattern_sc))
                        {
                            MatchCollection str2_mc_sc = Regex.Matches(tuset, str1_pattern_sc, ro);
                            if (str2_mc_sc != null)
                            {
                                simplerecord = new List<string>();
                                // Only the first <source> in the unit is taken, and includetag is
                                // passed on to mqStripTags.
                                String sourceavstr = common.mqStripTags(str2_mc_sc[0].Groups[1].Value.ToString(), includetag);
                                simplerecord.Add(id);
                                simplerecord.Add(sourceavstr);
                                sourcerecordlist.Add(simplerecord);
                            }
                        }
                    }
                }

                MatchCollection str1_mc_tu = Regex.Matches(oldcontent, str1_pattern_tu, ro);
                if (str1_mc_tu != null)
                {
                    // totalnum counts every old unit, including those skipped below, and fixes the
                    // progress step before the loop starts.
                    totalnum = str1_mc_tu.Count;
                    foreach (Match m_tu in str1_mc_tu)
                    {
                        // tunum advances for every old unit, whether or not a row follows.
                        tunum++;
                        string id = m_tu.Groups[1].Value.ToString();
                        String wholesegment = m_tu.Groups[2].Value.ToString();
                        if (common.VerifyText(wholesegment, str1_pattern_ta) && common.VerifyText(wholesegment, str1_pattern_sc))
                        {
                            MatchCollection str1_mc_ta = Regex.Matches(wholesegment, str1_pattern_ta, ro);
                            MatchCollection str1_mc_sc = Regex.Matches(wholesegment, str1_pattern_sc, ro);
                            String targetavstr = common.mqStripTags(str1_mc_ta[0].Groups[1].Value.ToString(), includetag);
                            String sourceavstr = common.mqStripTags(str1_mc_sc[0].Groups[1].Value.ToString(), includetag);
                            // Units whose stripped old target is empty are skipped, so they never
                            // produce a row.
                            if (targetavstr != "")
                            {
                                String source = "";
                                // The first entry with an equal id wins. With no match, source
                                // stays empty, so any non-empty old source counts as changed.
                                // Example: id 7 is absent from the new file and the old source is
                                // "Hello"; source is "" and differs, so a row is written.
                                for (int i = 0; i < sourcerecordlist.Count; i++)
                                {
                                    if (id == sourcerecordlist[i][0])
                                    {
                                        source = sourcerecordlist[i][1];
                                        break;
                                    }
                                }
                                // issue is never filled in here, so the last field of every source
                                // row is empty.
                                string issue = "";
                                if (source != sourceavstr)
                                {
                                    validtunum++;
                                    // Row fields, in order: id, old target, old source, new
                                    // source, the markup encapsulateNewString builds from the new
                                    // source and then the old source, and issue. Each field is
                                    // wrapped in a length element, and the same literal is written
                                    // between fields.
                                    if (!calceditdistance)
                                    {
                                        sb.Append("<p>[Segment ");
                                        sb.Append(validtunum.ToString());
                                        sb.Append("] ¡û<length>");
                                        sb.Append(WebUtility.HtmlEncode(id));
                                        sb.Append("</length>¡û<length>");
                                        sb.Append(WebUtility.HtmlEncode(targetavstr));
                                        sb.Append("</length>¡û<length>");
                                        sb.Append(WebUtility.HtmlEncode(sourceavstr));
                                        sb.Append("</length>¡û<length>");
                                        sb.Append(WebUtility.HtmlEncode(source));
                                        sb.Append("</length>¡û<length>");
                                        sb.Append(common.encapsulateNewString(source, sourceavstr));
                                        sb.Append("</length>¡û<length>");
                                        sb.Append(issue);
                                        sb.Append("</length></p>");
                                    }
                                    else if (calceditdistance)
                                    {
                                        // The ignore filters change only s1 and s2, which feed the
                                        // distance; the displayed fields keep the unfiltered text.
                                        if (targetbase == "CHARACTER")
                                        {
                                            string s1 = sourceavstr;
                                            string s2 = source;
                                            // The flags are strings and must equal "true" exactly,
                                            // so "True" leaves the text unchanged. Example: with
                                            // letters ignored, "abc12" becomes "12".
                                            if (ignore_english_letter == "true")
                                            {
                                                s1 = Regex.Replace(s1, "[a-zA-Z]+", "");
                                                s2 = Regex.Replace(s2, "[a-zA-Z]+", "");
                                            }
                                            if (ignore_punctuation == "true")
                                            {
                                                // Removes runs of the characters listed in the class
                                                // from both sides before the distance is computed.
                                                s1 = Regex.Replace(s1, "[!\"#$%&'()*+,-./:;<=>?@[\\\\\\]^_`{|}~¡¡¡£¡¤¡§¡¨¡«¡±¡µ¡¶¡·¡¸¡»¡¼¡½¡¾¡¿¡À¡Á¡É¡Ê¡Ë¡Ì¡Í¡Ô¡Õ¡Ö¡×¡Ø¡Ù¡Ú¡Û¡Ü¡Ý¡Þ¡ß¡à¡á¡â¡ã¡ä¡å¡æ¡ç¡è¡é¡ê¡ë¡ì¡í¡î¡ï¡ð¡ñ¡ò¡ó¡ô¡õ¡ö¡÷¡ú¡¤¡¥¡¦¡ª]+", "");
                                                s2 = Regex.Replace(s2, "[!\"#$%&'()*+,-./:;<=>?@[\\\\\\]^_`{|}~¡¡¡£¡¤¡§¡¨¡«¡±¡µ¡¶¡·¡¸¡»¡¼¡½¡¾¡¿¡À¡Á¡É¡Ê¡Ë¡Ì¡Í¡Ô¡Õ¡Ö¡×¡Ø¡Ù¡Ú¡Û¡Ü¡Ý¡Þ¡ß¡à¡á¡â¡ã¡ä¡å¡æ¡ç¡è¡é¡ê¡ë¡ì¡í¡î¡ï¡ð¡ñ¡ò¡ó¡ô¡õ¡ö¡÷¡ú¡¤¡¥¡¦¡ª]+", "");
                                            }
                                            if (ignore_arabic_numeral == "true")
                                            {
                                                // In .NET, \d matches any Unicode decimal digit, not
                                                // only 0-9.
                                                s1 = Regex.Replace(s1, @"\d+", "");
                                                s2 = Regex.Replace(s2, @"\d+", "");
                                            }
                                            sb.Append("<p>[Segment ");
                                            sb.Append(validtunum.ToString());
                                            sb.Append("] ¡û<length>");
                                            sb.Append(WebUtility.HtmlEncode(id));
                                            sb.Append("</length>¡û<length>");
                                            sb.Append(WebUtility.HtmlEncode(targetavstr));
                                            sb.Append("</length>¡û<length>");
                                            sb.Append(WebUtility.HtmlEncode(sourceavstr));
                                            sb.Append("</length>¡û<length>");
                                            sb.Append(WebUtility.HtmlEncode(source));
                                            sb.Append("</length>¡û<length>");
                                            sb.Append(common.encapsulateNewString(source, sourceavstr));
                                            sb.Append("</length>¡û<length>");
                                            // The distance is taken between the filtered old
                                            // source s1 and the filtered new source s2. It sits
                                            // between the markup field and the issue field.
                                            sb.Append(LevenshteinDistance.ComputeCharacter(s1, s2));
                                            sb.Append("</length>¡û<length>");
                                            sb.Append(issue);
                                            sb.Append("</length></p>");
                                        }

                                        if (targetbase == "WORD")
                                        {
                                            // Word mode splits the raw strings; the letter,
                                            // punctuation and digit filters do not apply here, so
                                            // ComputeWord gets the unfiltered tokens.
                                            string[] s1 = sourceavstr.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                                            string[] s2 = source.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                                            sb.Append("<p>[Segment ");
                                            sb.Append(validtunum.ToString());
                                            sb.Append("] ¡û<length>");
                                            sb.Append(WebUtility.HtmlEncode(id));
                                            sb.Append("</length>¡û<length>");       
                                            sb.Append(WebUtility.HtmlEncode(targetavstr));
                                            sb.Append("</length>¡û<length>");                                          
                                            sb.Append(WebUtility.HtmlEncode(sourceavstr));
                                            sb.Append("</length>¡û<length>");
                                            sb.Append(WebUtility.HtmlEncode(source));
                                            sb.Append("</length>¡û<length>");
                                            sb.Append(common.encapsulateNewString(source, sourceavstr));
                                            sb.Append("</length>¡û<length>");
                                            sb.Append(LevenshteinDistance.ComputeWord(s1, s2));
                                            sb.Append("</length>¡û<length>");
                                            sb.Append(issue);
                                            sb.Append("</length></p>");
                                        }

                                    }
                                }
                                else
                                {
                                    // Unchanged sources produce a row only when
                                    // includeidenticalseg is set. The row is the same in both
                                    // modes, shows Identical in place of the markup field and
                                    // carries no distance field.
                                    if (includeidenticalseg)
                                    {
                                        validtunum++;
                                        if (!calceditdistance)
                                        {
                                            sb.Append("<p>[Segment ");
                                            sb.Append(validtunum.ToString());
                                            sb.Append("] ¡û<length>");
                                            sb.Append(WebUtility.HtmlEncode(id));
                                            sb.Append("</length>¡û<length>");
                                            sb.Append(WebUtility.HtmlEncode(targetavstr));
                                            sb.Append("</length>¡û<length>");
                                            sb.Append(WebUtility.HtmlEncode(sourceavstr));
                                            sb.Append("</length>¡û<length>");
                                            sb.Append(WebUtility.HtmlEncode(source));
                                            sb.Append("</length>¡û<length class=\"issue\">Identical</length>¡û<length>");
                                            sb.Append(issue);
                                            sb.Append("</length></p>");
                                        }
                                        else if (calceditdistance)
                                        {
                                            sb.Append("<p>[Segment ");
                                            sb.Append(validtunum.ToString());
                                            sb.Append("] ¡û<length>");
                                            sb.Append(WebUtility.HtmlEncode(id));
                                            sb.Append("</length>¡û<length>");
                                            sb.Append(WebUtility.HtmlEncode(targetavstr));
                                            sb.Append("</length>¡û<length>");
                                            sb.Append(WebUtility.HtmlEncode(sourceavstr));
                                            sb.Append("</length>¡û<length>");
                                            sb.Append(WebUtility.HtmlEncode(source));
                                            sb.Append("</length>¡û<length class=\"issue\">Identical</length>¡û<length>");
                                            sb.Append(issue);
                                            sb.Append("</length></p>");
                                        }
                                    }
                                }
                            }
                        }
                        
                        // Reports after every tenth of totalnum. Example: totalnum 250 gives a
                        // step of 25, so tunum 25, 50, …, 250 reports 10% through 100%. With fewer
                        // than 10 units the step is 0, and the guard skips reporting rather than
                        // dividing by zero.
                        int percentfinish = totalnum / 10;
                        if (percentfinish > 0)
                        {
                            if (tunum % (percentfinish) == 0)
                            {
                                int percentage = tunum / percentfinish;
                                SetStatusMessage(percentage.ToString() + "% Finished.", tunum.ToString(), filename, progress);
                            }
                        }
                    }
                }
            }

            else if (compareobjective == "TARGET_MODIFICATION")
            {
                // Target modification writes no edit distance, whatever calceditdistance holds.
                sb.Append("<h1>Target Modification</h1>");
                sb.Append("<p>Old file:");
                sb.Append(oldfile);
                sb.Append("</p><p>New file:");
                sb.Append(newfile);
                sb.Append("</p>");
                // Group 1 is the id, and the whole unit is Groups[0].
                String str1_pattern_tu = @"<trans-unit(?:[^>]*?\sid=""([^""]*)"")?.*?>.*?</trans-unit>";
                String str2_pattern_ta = @"<target[^>]*>(.*?)</target>";

                // Parallel lists: index k of targetidlist belongs to index k of targetrecordlist.
                List<string> targetrecordlist = new List<string>();
                List<string> targetidlist = new List<string>();

                // The two lists hold the id and the target of each new-file unit that has a
                // target; the old-file pass below looks its units up there by id.
                MatchCollection unitmatches = Regex.Matches(newcontent, str1_pattern_tu, ro);
                if (unitmatches != null)
                {
                    foreach (Match unitmatch in unitmatches)
                    {
                        String trans = unitmatch.Groups[0].Value.ToString();
                        MatchCollection str2_mc_ta = Regex.Matches(trans, str2_pattern_ta, ro);
                        // Only the first <target> of each unit is stored, stripped with
                        // includetag.
                        if (str2_mc_ta.Count > 0)
                        {
                            String targetstr = common.mqStripTags(str2_mc_ta[0].Groups[1].Value.ToString(), includetag);
                            targetidlist.Add(unitmatch.Groups[1].Value.ToString());
                            targetrecordlist.Add(targetstr);
                        }
                    }
                }

                unitmatches = Regex.Matches(oldcontent, str1_pattern_tu, ro);
                if (unitmatches != null)
                {
                    // totalnum counts every old unit, but tunum counts only units with a target.
                    // Example: with 20 units and 10 targets the step is 2, so the last report
                    // reads 50%.
                    totalnum = unitmatches.Count;
                    foreach (Match unitmatch in unitmatches)
                    {
                        string unit = unitmatch.Groups[0].Value.ToString();
                        String id = unitmatch.Groups[1].Value.ToString();
                        // tunum advances only for units that contain a target.
                        if (common.VerifyText(unit, str2_pattern_ta))
                        {
                            tunum++;
                 
                            MatchCollection str1_mc_ta = Regex.Matches(unit, str2_pattern_ta, ro);
                            String targetstr = common.mqStripTags(str1_mc_ta[0].Groups[1].Value.ToString(), includetag);
                            // An empty old target is skipped after tunum has advanced.
                            if (targetstr != "")
                            {
                                // A unit that the new file lacks, or holds without a target,
                                // compares against an empty target.
                                int k = targetidlist.IndexOf(id);
                                // IndexOf returns the first equal id, so when the new file repeats
                                // an id, only its first unit is ever compared.
                                string newtargetstr = k >= 0 ? targetrecordlist[k] : "";
                                // A changed or missing target produces a row with the id, old
                                // target, new target and the encapsulateNewString markup built
                                // from the new target and then the old one. Equal targets produce
                                // nothing, and no identical-row option applies here.
                                if (newtargetstr != targetstr)
                                {
                                    validtunum++;
                                    sb.Append("<p>[Segment ");
                                    sb.Append(validtunum.ToString());
                                    sb.Append("] ¡û<length>");
                                    sb.Append(WebUtility.HtmlEncode(id));
                                    sb.Append("</length>¡û<length>");
                                    sb.Append(WebUtility.HtmlEncode(targetstr));
                                    sb.Append("</length>¡û<length>");
                                    sb.Append(WebUtility.HtmlEncode(newtargetstr));
                                    sb.Append("</length>¡û<length>");
                                    sb.Append(common.encapsulateNewString(newtargetstr, targetstr));
                                    sb.Append("</length></p>");
                                }
                            }

                            // Progress is checked only inside the target check, so units without a
                            // target never trigger a report.
                            int percentfinish = totalnum / 10;
                            if (percentfinish > 0)
                            {
                                if (tunum % (percentfinish) == 0)
                                {
                                    int percentage = tunum / percentfinish;
                                    SetStatusMessage(percentage.ToString() + "% Finished.", tunum.ToString(), filename, progress);
                                }
                            }
                        }
                    }
                }
            }
            // The final status carries the total unit count, not tunum.
            SetStatusMessage("File has been handled.", totalnum.ToString(), filename, progress);
            // The count is returned as text next to the report so both fit in one List<string>.
            List<string> result = new List<string>();
            result.Add(sb.ToString());
            result.Add(totalnum.ToString());
            return result;
        }
    }
}
