/*
 * Builds an HTML check list from two files of translation units and returns it with the unit count
 * of the old file. Both files are read whole and scanned with regular expressions: the new file is
 * parsed first into a lookup list, then each unit of the old file is compared with it, and each
 * reported unit becomes a table row in sb. Mode "a" pairs units by their key text and compares
 * target translations, optionally with an edit distance; mode "b" pairs units by position and
 * compares source texts. Progress goes to SetStatusMessage at each tenth of the old file's units
 * and once more at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Text;

namespace MT_Normalizer
{
    /// <summary>
    /// Compares two segment files in one of two modes chosen by compareobjective, appending HTML
    /// rows to sb and reporting progress in tenths. Fields keep their values across calls, so
    /// counters and the report accumulate if the same instance is reused; mode "b" restarts tunum,
    /// its position into the new file's units.
    /// </summary>
    public class MQXLIFF_CompareSegment : Dispatcher2, ICompareSegment
    {
        /// <summary>
        /// Supplies the file reading, pattern testing, tag stripping and difference markup used
        /// below.
        /// </summary>
        Common common = new Common();
        /// <summary>
        /// Unit count of the old file from the mode that ran; it is the base for progress steps and
        /// the second element of the result.
        /// </summary>
        private int totalnum = 0;
        private int tunum = 0;
        /// <summary>
        /// Number written in a row's first cell; it is incremented just before a mismatch or
        /// identical row is built.
        /// </summary>
        private int validtunum = 0;
        private string filename;

        /// <summary>
        /// Singleline lets "." cross line breaks, so a unit spread over several lines still matches
        /// as one; IgnoreCase makes tag and attribute names match in any case.
        /// </summary>
        RegexOptions ro = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        /// <summary>
        /// Separators for word mode: a target split on these yields words, with empty pieces from
        /// repeated separators dropped.
        /// </summary>
        char[] delimiters = new char[] { ' ', '\r', '\n' };
        StringBuilder sb = new StringBuilder();


        /// <summary>
        /// Returns two strings: the HTML accumulated in sb, then totalnum as text. If
        /// compareobjective is neither "a" nor "b", no rows are added and totalnum keeps its
        /// earlier value.
        /// </summary>
        public List<string> CompareSegment(string oldfile, string newfile)
        {
            // Only the name part is kept; it labels the status messages.
            filename = Path.GetFileName(oldfile);
            string oldcontent = common.getFileContent(oldfile);
            string newcontent = common.getFileContent(newfile);

            if (compareobjective == "a")
            {
                // The two intro texts differ only in that the edit distance one names the
                // executable built from targetbase.
                if (!calceditdistance)
                {
                    sb.Append("<p>The check list includes translation that does not exist in the aligned output translation and reference translation. Mismatch between the aligned output translation and the identical translation are also included.</p>");
                    sb.Append("<p>Compare aligned output translation of <font color=#FF0000><b>" + oldfile + "</b></font> with <font color=#0000FF><b>" + newfile + "</b></font></p>");
                }
                else if (calceditdistance)
                {
                    sb.Append("<p>The aligned reference translation is the output of <font color=#0000FF><b>MT_Normalizer_" + targetbase + "_x64.exe</b></font>. The check list includes translation that does not exist in the aligned output translation and aligned reference translation. Mismatch between the aligned output translation and the identical translation are also included.</p>");
                    sb.Append("<p>Compare aligned output translation of <font color=#FF0000><b>" + oldfile + "</b></font> with <font color=#0000FF><b>" + newfile + "</b></font></p>");
                }
                // Group 2 is the text inside the cid key element, not the digits in its name, and
                // group 3 is everything after that key up to the end of the unit, so source and
                // target are only found when they follow the key.
                string unitpattern = @"<key name=""cid-(\d+)"">(.*?)</key>(.*?)</trans-unit>";
                string sourcepattern = @"<source.*?>(.*?)</source>";
                // The lazy group stops at the first closing g tag, so the target text is the
                // content of the first x-mqtag element.
                string targetpattern = @"<g id=""\d+"" ctype=""x-mqtag"">(.*?)</g>";
                List<List<string>> newsegments = new List<List<string>>();
                MatchCollection mc = Regex.Matches(newcontent, unitpattern, ro);
                if (mc != null)
                {
                    foreach (Match m in mc)
                    {
                        string cidtext = m.Groups[2].Value.ToString();
                        string unitbody = m.Groups[3].Value.ToString();
                        // Units lacking either a source or an x-mqtag target are left out of the
                        // lookup list.
                        if (common.VerifyText(unitbody, sourcepattern) && common.VerifyText(unitbody, targetpattern))
                        {
                            MatchCollection targetmatches = Regex.Matches(unitbody, targetpattern, ro);
                            if (targetmatches != null)
                            {
                                List<string> entry = new List<string>();
                                // Matches returns an empty collection rather than null, so the
                                // null check never guards targetmatches[0]; the VerifyText check
                                // above is what ensures at least one match.
                                string translation = common.mqStripTags(targetmatches[0].Groups[1].Value.ToString(), includetag);
                                entry.Add(cidtext);
                                entry.Add(translation);
                                newsegments.Add(entry);
                            }
                        }
                    }
                }
                // Second pass: the old file's units are compared with the lookup list built above.
                mc = Regex.Matches(oldcontent, unitpattern, ro);
                if (mc != null)
                {
                    // Set before the loop so the progress step below can be derived from it.
                    totalnum = mc.Count;
                    foreach (Match m in mc)
                    {
                        tunum += 1;
                        string cidtext = m.Groups[2].Value.ToString();
                        string unitbody = m.Groups[3].Value.ToString();
                        // Units without a source or target are counted in tunum but produce no
                        // row.
                        if (common.VerifyText(unitbody, sourcepattern) && common.VerifyText(unitbody, targetpattern))
                        {
                            MatchCollection sourcematches = Regex.Matches(unitbody, sourcepattern, ro);
                            MatchCollection targetmatches = Regex.Matches(unitbody, targetpattern, ro);
                            // Only the first match of each pattern is used; any further source or
                            // target elements in the unit are ignored.
                            string source = common.mqStripTags(sourcematches[0].Groups[1].Value.ToString(), includetag);
                            string target = common.mqStripTags(targetmatches[0].Groups[1].Value.ToString(), includetag);
                            // A source that is empty after tag stripping skips the unit, so no row
                            // is written for it.
                            if (source != "")
                            {
                                string reference = "";
                                for (int i = 0; i < newsegments.Count; i++)
                                {
                                    // Lookup is by cid value and takes the first match; a cid
                                    // missing from newfile leaves reference empty, so the unit is
                                    // reported as a mismatch against an empty reference. The
                                    // linear scan makes this quadratic in unit count.
                                    if (cidtext == newsegments[i][0])
                                    {
                                        reference = newsegments[i][1];
                                        break;
                                    }
                                }
                                string note = "";
                                // An exact string comparison: a difference in case or whitespace
                                // alone counts as a mismatch.
                                if (reference != target)
                                {
                                    validtunum += 1;
                                    if (!calceditdistance)
                                    {
                                        // Columns: row number, key text, source, target,
                                        // reference, the marked difference between reference and
                                        // target, and the note.
                                        sb.Append("<tr><td>" + validtunum.ToString() + "<td>" + cidtext + "<td>" + WebUtility.HtmlEncode(source) + "<td>" + WebUtility.HtmlEncode(target) + "<td>" + WebUtility.HtmlEncode(reference) + "<td>" + common.encapsulateNewString(reference, target) + "<td>" + note + "</tr>");
                                    }
                                    else if (calceditdistance)
                                    {
                                        // The Character and Word branches are separate checks; the
                                        // filters below apply only to the distance, while the
                                        // displayed texts stay unfiltered.
                                        if (targetbase == "Character")
                                        {
                                            string filteredtarget = target;
                                            string filteredreference = reference;
                                            if (ignore_english_letter == "1")
                                            {
                                                // Strips ASCII letters from both sides, so for
                                                // example "abc中" and "中" compare as equal.
                                                filteredtarget = Regex.Replace(filteredtarget, @"[a-zA-Z]", "");
                                                filteredreference = Regex.Replace(filteredreference, @"[a-zA-Z]", "");
                                            }
                                            if (ignore_punctuation == "1")
                                            {
                                                // Removes every character in the ASCII range, which
                                                // covers letters, digits, spaces and punctuation
                                                // alike, leaving only non-ASCII characters.
                                                filteredtarget = Regex.Replace(filteredtarget, @"[\u0000-\u007F]", "");
                                                filteredreference = Regex.Replace(filteredreference, @"[\u0000-\u007F]", "");
                                            }
                                            if (ignore_arabic_numeral == "1")
                                            {
                                                // \d also matches digits from other scripts, not
                                                // only 0 to 9.
                                                filteredtarget = Regex.Replace(filteredtarget, @"[\d]", "");
                                                filteredreference = Regex.Replace(filteredreference, @"[\d]", "");
                                            }
                                            sb.Append("<tr><td>" + validtunum.ToString() + "<td>" + cidtext + "<td>" + WebUtility.HtmlEncode(source) + "<td>" + WebUtility.HtmlEncode(target) + "<td>" + WebUtility.HtmlEncode(reference) + "<td>" + common.encapsulateNewString(reference, target) + "<td>" + LevenshteinDistance.ComputeCharacter(filteredtarget, filteredreference) + "<td>" + note + "</tr>");
                                        }
                                        if (targetbase == "Word")
                                        {
                                            // Example: "a  b\nc" splits into "a", "b" and "c", so
                                            // the distance counts whole words.
                                            string[] targetwords = target.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                                            string[] referencewords = reference.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                                            sb.Append("<tr><td>" + validtunum.ToString() + "<td>" + cidtext + "<td>" + WebUtility.HtmlEncode(source) + "<td>" + WebUtility.HtmlEncode(target) + "<td>" + WebUtility.HtmlEncode(reference) + "<td>" + common.encapsulateNewString(reference, target) + "<td>" + LevenshteinDistance.ComputeWord(targetwords, referencewords) + "<td>" + note + "</tr>");
                                        }
                                    }
                                }
                                else
                                {
                                    // Matching segments appear only when includeidenticalseg is
                                    // set; their difference cell is left empty.
                                    if (includeidenticalseg)
                                    {
                                        validtunum += 1;
                                        if (!calceditdistance)
                                        {
                                            sb.Append("<tr><td>" + validtunum.ToString() + "<td>" + cidtext + "<td>" + WebUtility.HtmlEncode(source) + "<td>" + WebUtility.HtmlEncode(target) + "<td>" + WebUtility.HtmlEncode(reference) + "<td><td><font color=#0000FF>" + note + "</tr>");
                                        }
                                        else if (calceditdistance)
                                        {
                                            // The distance cell is written as 0 since target and
                                            // reference are identical.
                                            sb.Append("<tr><td>" + validtunum.ToString() + "<td>" + cidtext + "<td>" + WebUtility.HtmlEncode(source) + "<td>" + WebUtility.HtmlEncode(target) + "<td>" + WebUtility.HtmlEncode(reference) + "<td><td>0<td><font color=#0000FF>" + note + "</tr>");
                                        }
                                    }
                                }
                            }
                        }
                        // Reports progress at each tenth of totalnum. Example: 250 units give
                        // step = 25, so at tunum 50 the message is "20%". With fewer than 10
                        // units step is 0 and no intermediate progress is sent, which also
                        // avoids a modulo by zero.
                        int step = totalnum / 10;
                        if (step > 0)
                        {
                            if (tunum % step == 0)
                            {
                                int tenths = tunum / step;
                                SetStatusMessage(tenths.ToString() + "0%", tunum.ToString(), filename, progress);
                            }
                        }
                    }
                }
            }

            if (compareobjective == "b")
            {
                // Mode "b" compares source texts, so the rows carry no target or edit distance.
                sb.Append("<p>The check list includes translation that is not appended to the aligned output translation.</p>");
                sb.Append("<p>Compare aligned output translation of <font color=#FF0000><b>" + oldfile + "</b></font> with <font color=#0000FF><b>" + newfile + "</b></font></p>");
                // Group 1 is the numeric trans-unit id; the non-capturing group consumes the body
                // so that group 0 spans the whole unit.
                string unitpattern = @"<trans-unit id=""(\d+)"".*?>(?:.*?)</trans-unit>";
                string sourcepattern = @"<source.*?>(.*?)</source>";
                List<string> newsources = new List<string>();
                MatchCollection mc = Regex.Matches(newcontent, unitpattern, ro);
                if (mc != null)
                {
                    foreach (Match m in mc)
                    {
                        // Group 0 is the whole unit, so the source search is confined to this
                        // unit; a unit without a source keeps its position with an empty text.
                        string unit = m.Groups[0].Value.ToString();
                        MatchCollection sourcematches = Regex.Matches(unit, sourcepattern, ro);
                        if (sourcematches != null)
                        {
                            // A unit without a source adds an empty string rather than being
                            // skipped, which keeps newsources aligned by position with the units
                            // of newfile.
                            string source = sourcematches.Count > 0 ? common.mqStripTags(sourcematches[0].Groups[1].Value.ToString(), includetag) : "";
                            newsources.Add(source);
                        }
                    }
                }
                mc = Regex.Matches(oldcontent, unitpattern, ro);
                if (mc != null)
                {
                    // totalnum and tunum are set afresh here so that tunum can index newsources
                    // from 1.
                    totalnum = mc.Count;
                    tunum = 0;
                    foreach (Match m in mc)
                    {
                        // Every unit is counted, as in mode "a"; the count is also the position
                        // into newsources.
                        tunum += 1;
                        string unit = m.Groups[0].Value.ToString();
                        string cid = m.Groups[1].Value.ToString();
                        // A unit without a source is counted in tunum but skips both the
                        // comparison and the progress check nested below.
                        if (common.VerifyText(unit, sourcepattern))
                        {
                            MatchCollection sourcematches = Regex.Matches(unit, sourcepattern, ro);
                            string source = common.mqStripTags(sourcematches[0].Groups[1].Value.ToString(), includetag);
                            if (source != "")
                            {
                                // Pairs segments by position, not by id: the nth unit of oldfile is
                                // matched to the nth unit of newfile, or to an empty text past
                                // newfile's last unit.
                                string newsource = tunum <= newsources.Count ? newsources[tunum - 1] : "";
                                // Example: if oldfile has 5 units and newfile 3, units 4 and 5 are
                                // compared with an empty text and are reported whenever their
                                // source is non-empty.
                                if (newsource != source)
                                {
                                    validtunum += 1;
                                    // Columns: row number, unit id, old source, new source, and
                                    // the marked difference between them.
                                    sb.Append("<tr><td>" + validtunum.ToString() + "<td>" + cid + "<td>" + WebUtility.HtmlEncode(source) + "<td>" + WebUtility.HtmlEncode(newsource) + "<td>" + common.encapsulateNewString(newsource, source) + "</tr>");
                                }
                            }
                            // Because this sits inside the source check, a progress tenth that
                            // falls on a unit without a source is not reported.
                            int step = totalnum / 10;
                            if (step > 0)
                            {
                                if (tunum % step == 0)
                                {
                                    int tenths = tunum / step;
                                    SetStatusMessage(tenths.ToString() + "0%", tunum.ToString(), filename, progress);
                                }
                            }
                        }
                    }
                }
            }
            // Runs after either mode and sends "0%" with totalnum as the count.
            SetStatusMessage("0%", totalnum.ToString(), filename, progress);

            List<string> result = new List<string>();
            // sb is not cleared, so a reused instance returns the rows of all its earlier calls as
            // well.
            result.Add(sb.ToString());
            result.Add(totalnum.ToString());
            return result;
        }

    }
}
