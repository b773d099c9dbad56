/*
 * Compares two segment files and builds an HTML report of the segments that differ, returned
 * together with the number of units read from the first file. In compare mode, the second file's
 * units are first indexed by their context key along with their stripped seg-source text. Each
 * unit of the first file is then looked up by that key, and a row is written when the two texts
 * differ, or when they match and identical segments are included; edit-distance mode adds a
 * distance cell to each row. In normalize mode, the mt_originaltext_xliff elements of the two
 * files are paired by position instead of by key. Both modes share the report buffer and counters
 * held on the instance and report progress in tenths through SetStatusMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Text.RegularExpressions;
using System.IO;

namespace MT_Normalizer
{
    public class MXLIFF_CompareSegment : Dispatcher2, ICompareSegment
    {
        /// <summary>
        /// Helper whose methods supply the file content, the pattern tests, the tag stripping and
        /// the changed-text column of each row.
        /// </summary>
        Common common;
        /// <summary>
        /// Number of units found in the first file by the branch that ran last. It is split into
        /// tenths for progress and returned as the second item of the result.
        /// </summary>
        int totalnum;
        /// <summary>
        /// Running count of first-file units visited. It drives the progress messages, and in
        /// normalize mode it is also the one-based index into the second file's list.
        /// </summary>
        int tunum;
        /// <summary>
        /// Number of rows written so far, shown in the first column of each row. It is never reset,
        /// so row numbers continue across calls.
        /// </summary>
        int validtunum;
        /// <summary>
        /// Name of the first file without its directory, sent with every status message.
        /// </summary>
        string filename;
        /// <summary>
        /// IgnoreCase lets tag names match in any case, and Singleline lets the dot cross line
        /// breaks, so units that span several lines still match.
        /// </summary>
        RegexOptions ro;
        /// <summary>
        /// Separators for word-level edit distance. Empty entries are dropped, so "a  b\r\nc" gives
        /// three words.
        /// </summary>
        char[] delimiters;
        /// <summary>
        /// The report buffer and the counters are set only in the constructor, so a second call on
        /// the same instance appends to the earlier report and keeps numbering its rows; only the
        /// normalize branch restarts tunum, its position into the new file's segments.
        /// </summary>
        StringBuilder sb;

        /// <summary>
        /// Starts every counter at zero with an empty report. The mode and flag settings read in
        /// CompareSegment are not set here.
        /// </summary>
        public MXLIFF_CompareSegment()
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
        /// Reads both files whole and returns two items: the whole report text in the buffer and
        /// totalnum as a string. The first path supplies the units that are counted and listed, and
        /// the second supplies the texts they are checked against.
        /// </summary>
        public List<string> CompareSegment(string oldfile, string newfile)
        {
            filename = Path.GetFileName(oldfile);

            string old_content = common.getFileContent(oldfile);
            string new_content = common.getFileContent(newfile);

            var ret = new List<string>();

            string source_pattern;
            string tu_pattern;
            string seg_pattern;

            MatchCollection mc;

            // Any other objective value writes no header and no rows; only the Done status is sent
            // and the current buffer is returned.
            if (compareobjective == "compareresult")
            {
                // The two headers differ only in their title and in naming the target base used
                // for the distance.
                if (!calceditdistance)
                {
                    sb.Append("<!DOCTYPE html>" + "<html lang=\"en-US\">");
                    sb.Append("Compare\"");
                    sb.Append(oldfile);
                    sb.Append("\"" + "和" + "\"");
                    sb.Append(newfile);
                    sb.Append("\"的結果" + "<hr>");
                }
                else if (calceditdistance)
                {
                    sb.Append("<!DOCTYPE html>" + "<html lang=\"en-US\">" + "Calculate Average Edit-Distance\"" + targetbase + "\"");
                    sb.Append(" between \"");
                    sb.Append(oldfile);
                    sb.Append("\"" + "和" + "\"");
                    sb.Append(newfile);
                    sb.Append("\"的結果" + "<hr>");
                }

                // Group 1 is the whole unit, group 2 its context key and group 3 the source body
                // that holds the unit text and the seg-source.
                source_pattern = @"(<oloc_context[^>]*>([^<]*)</oloc_context>\s*<source[^>]*>(.*?)</source>)";
                // Group 2 holds the text between an opening xliff or mxliff tag and the first
                // oloc_context tag that follows it, which is the unit text shown in the report.
                tu_pattern = @"<(xliff|mxliff)>(.*?)<oloc_context";
                // The capture is greedy, so it spans from the first seg-source opening tag to the
                // last closing tag in the body.
                seg_pattern = @"<seg-source[^>]*>(.*)</seg-source>";
                // Pairs of [context key, stripped seg-source text] from the second file, kept in
                // file order.
                var source_list = new List<List<string>>();
                mc = Regex.Matches(new_content, source_pattern, ro);
                if (mc != null)
                {
                    foreach (Match m in mc)
                    {
                        string cleardt_target_oloc = m.Groups[2].Value.ToString();
                        string wastetext_source = m.Groups[3].Value.ToString();
                        // Units of the second file that lack either the unit text or a seg-source
                        // are left out, so lookups for their keys find nothing.
                        if (common.VerifyText(wastetext_source, tu_pattern) && common.VerifyText(wastetext_source, seg_pattern))
                        {
                            MatchCollection mc_seg = Regex.Matches(wastetext_source, seg_pattern, ro);
                            if (mc_seg != null)
                            {
                                var element = new List<string>();
                                // Only the first seg-source match is used.
                                string cleartext_seg = common.mqStripTags(mc_seg[0].Groups[1].Value.ToString(), includetag);
                                element.Add(cleardt_target_oloc);
                                element.Add(cleartext_seg);
                                source_list.Add(element);
                            }
                        }
                    }
                }

                mc = Regex.Matches(old_content, source_pattern, ro);
                if (mc != null)
                {
                    // Counts every matched unit, including units later skipped for missing parts
                    // or empty text.
                    totalnum = mc.Count;

                    foreach (Match m in mc)
                    {
                        tunum++;
                        string whole_tu = m.Groups[1].Value.ToString();
                        string cleardt_origin_oloc = m.Groups[2].Value.ToString();
                        string wastetext_target = m.Groups[3].Value.ToString();

                        // A unit that fails these checks writes no row but still advances tunum
                        // and the progress below.
                        if (common.VerifyText(wastetext_target, tu_pattern) && common.VerifyText(wastetext_target, seg_pattern))
                        {
                            MatchCollection mc_tu = Regex.Matches(wastetext_target, tu_pattern, ro);
                            MatchCollection mc_seg_source_new = Regex.Matches(wastetext_target, seg_pattern, ro);
                            // Both texts are stripped with the same includetag setting that was
                            // used for the second file, so the comparison sees them in the same
                            // form.
                            string cleartext_tu = common.mqStripTags(mc_tu[0].Groups[2].Value.ToString(), includetag);
                            string cleartext_seg_source_new = common.mqStripTags(mc_seg_source_new[0].Groups[1].Value.ToString(), includetag);

                            // A unit with empty unit text gets no row.
                            if (cleartext_tu != "")
                            {
                                string new_seg_mt = "";
                                // Linear search in which the first entry with an equal key wins.
                                // With no match, new_seg_mt stays empty, so a key such as "k1"
                                // absent from the second file, whose own seg-source is "Hello", is
                                // reported as differing.
                                for (int i = 0; i < source_list.Count; i++)
                                {
                                    if (cleardt_origin_oloc == source_list[i][0])
                                    {
                                        new_seg_mt = source_list[i][1];
                                        break;
                                    }
                                }
                                string maintain_text = "";
                                // Contains is case-sensitive, and "mxliff" contains "xliff", so
                                // either tag takes this branch. A unit without a lowercase "xliff"
                                // gets a label only when it holds "dynafielddata"; otherwise its
                                // row ends without the extra cell.
                                if (whole_tu.Contains("xliff"))
                                {
                                    if (whole_tu.Contains("dynafielddata"))
                                    {
                                        maintain_text = "<td>MAINTAIN</td>";
                                    }
                                    else
                                    {
                                        maintain_text = "<td>TELLERIX</td>";
                                    }
                                }
                                else
                                {
                                    if (whole_tu.Contains("dynafielddata"))
                                    {
                                        maintain_text = "<td>MAINTAIN</td>";
                                    }
                                }

                                // Ordinal comparison of the first file's seg-source with the
                                // second file's seg-source under the same key.
                                if (cleartext_seg_source_new != new_seg_mt)
                                {
                                    validtunum++;
                                    if (!calceditdistance)
                                    {
                                        sb.Append("<tr>");
                                        // Columns in order: row number, context key, unit text,
                                        // first file's seg-source, second file's seg-source, then
                                        // the changed-text column from Common.
                                        sb.Append("<td>" + validtunum.ToString() + "</td> ");
                                        sb.Append("<td>" + WebUtility.HtmlEncode(cleardt_origin_oloc) + "</td> ");

                                        sb.Append("<td>" + WebUtility.HtmlEncode(cleartext_tu) + "</td> ");
                                        sb.Append("<td>" + WebUtility.HtmlEncode(cleartext_seg_source_new) + "</td> ");
                                        sb.Append("<td>" + WebUtility.HtmlEncode(new_seg_mt) + "</td> ");
                                        sb.Append("<td>" + common.encapsulateNewString(new_seg_mt, cleartext_seg_source_new) + "</td> ");

                                        sb.Append(maintain_text);
                                        sb.Append("</tr>");
                                    }
                                    else if (calceditdistance)
                                    {
                                        // Working copies keep the displayed cells unchanged; the
                                        // ignore filters below affect only the distance value.
                                        if (targetbase == "character")
                                        {
                                            string new_seg_mt_unnormalized = cleartext_seg_source_new;
                                            string new_seg_mt_normalized = new_seg_mt;

                                            // Each flag counts only when it equals the string "1".
                                            // With all three flags on, "Abc 12。" is reduced to a
                                            // single space: the letters, the full-width stop and
                                            // the digits are removed.
                                            if (this.ignore_english_letter == "1")
                                            {
                                                new_seg_mt_unnormalized = Regex.Replace(new_seg_mt_unnormalized, @"([A-Za-z])", "");
                                                new_seg_mt_normalized = Regex.Replace(new_seg_mt_normalized, @"([A-Za-z])", "");
                                            }

                                            if (this.ignore_punctuation == "1")
                                            {
                                                // Only the full-width marks listed here are removed;
                                                // ASCII punctuation stays in the texts.
                                                new_seg_mt_unnormalized = Regex.Replace(new_seg_mt_unnormalized, @"(，|。|？|（|）|！|￥|「|」)", "");
                                                new_seg_mt_normalized = Regex.Replace(new_seg_mt_normalized, @"(，|。|？|（|）|！|￥|「|」)", "");
                                            }

                                            if (this.ignore_arabic_numeral == "1")
                                            {
                                                new_seg_mt_unnormalized = Regex.Replace(new_seg_mt_unnormalized, @"([0-9])", "");
                                                new_seg_mt_normalized = Regex.Replace(new_seg_mt_normalized, @"([0-9])", "");
                                            }

                                            sb.Append("<tr>");
                                            sb.Append("<td>" + validtunum.ToString() + "</td> ");
                                            sb.Append("<td>" + WebUtility.HtmlEncode(cleardt_origin_oloc) + "</td> ");

                                            sb.Append("<td>" + WebUtility.HtmlEncode(cleartext_tu) + "</td> ");
                                            sb.Append("<td>" + WebUtility.HtmlEncode(cleartext_seg_source_new) + "</td> ");
                                            sb.Append("<td>" + WebUtility.HtmlEncode(new_seg_mt) + "</td> ");
                                            sb.Append("<td>" + common.encapsulateNewString(new_seg_mt, cleartext_seg_source_new) + "</td> ");

                                            sb.Append("<td>" + LevenshteinDistance.ComputeCharacter(new_seg_mt_unnormalized, new_seg_mt_normalized) + "</td> ");

                                            sb.Append(maintain_text);
                                            sb.Append("</tr>");
                                        }

                                        if (targetbase == "word")
                                        {
                                            // Word mode applies none of the ignore filters and
                                            // measures distance over word arrays, with both texts
                                            // split on the same delimiters.
                                            string[] cleartext_seg_source_new_arr = cleartext_seg_source_new.Split(this.delimiters, StringSplitOptions.RemoveEmptyEntries);
                                            string[] new_seg_mt_arr = new_seg_mt.Split(this.delimiters, StringSplitOptions.RemoveEmptyEntries);

                                            sb.Append("<tr>");
                                            sb.Append("<td>" + validtunum.ToString() + "</td> ");
                                            sb.Append("<td>" + WebUtility.HtmlEncode(cleardt_origin_oloc) + "</td> ");

                                            sb.Append("<td>" + WebUtility.HtmlEncode(cleartext_tu) + "</td> ");
                                            sb.Append("<td>" + WebUtility.HtmlEncode(cleartext_seg_source_new) + "</td> ");
                                            sb.Append("<td>" + WebUtility.HtmlEncode(new_seg_mt) + "</td> ");
                                            sb.Append("<td>" + common.encapsulateNewString(new_seg_mt, cleartext_seg_source_new) + "</td> ");

                                            sb.Append("<td>" + LevenshteinDistance.ComputeWord(cleartext_seg_source_new_arr, new_seg_mt_arr) + "</td> ");
                                            sb.Append(maintain_text);
                                            sb.Append("</tr>");
                                        }
                                    }
                                    
                                }
                                else
                                {
                                    // An identical pair is listed only when identical segments are
                                    // included; its changed-text cell is left empty and carries
                                    // the highlight-identical class.
                                    if (includeidenticalseg)
                                    {
                                        validtunum++;
                                        if (!calceditdistance)
                                        {
                                            sb.Append("<tr>");
                                            sb.Append("<td>" + validtunum.ToString() + "</td> ");
                                            sb.Append("<td>" + WebUtility.HtmlEncode(cleardt_origin_oloc) + "</td> ");

                                            sb.Append("<td>" + WebUtility.HtmlEncode(cleartext_tu) + "</td> ");
                                            sb.Append("<td>" + WebUtility.HtmlEncode(cleartext_seg_source_new) + "</td> ");
                                            sb.Append("<td>" + WebUtility.HtmlEncode(new_seg_mt) + "</td> ");
                                            sb.Append("<td class=\"highlight-identical\"></td> ");

                                            sb.Append(maintain_text);
                                            sb.Append("</tr>");
                                        }
                                        else if (calceditdistance)
                                        {
                                            sb.Append("<tr>");
                                            sb.Append("<td>" + validtunum.ToString() + "</td> ");
                                            sb.Append("<td>" + WebUtility.HtmlEncode(cleardt_origin_oloc) + "</td> ");

                                            sb.Append("<td>" + WebUtility.HtmlEncode(cleartext_tu) + "</td> ");
                                            sb.Append("<td>" + WebUtility.HtmlEncode(cleartext_seg_source_new) + "</td> ");
                                            sb.Append("<td>" + WebUtility.HtmlEncode(new_seg_mt) + "</td> ");
                                            sb.Append("<td class=\"highlight-identical\"></td> ");
                                            // This distance is computed by character on the
                                            // unfiltered texts, whatever targetbase is set to.
                                            sb.Append("<td>" + LevenshteinDistance.ComputeCharacter(new_seg_mt, cleartext_seg_source_new) + "</td> ");
                                            
                                            sb.Append(maintain_text);
                                            sb.Append("</tr>");
                                        }
                                    }
                                }
                            }
                        }
                        // Integer tenths of the total. With fewer than 10 units the step is 0 and
                        // no intermediate messages are sent. With 100 units, every 10th unit
                        // reports 1 to 10; with 25 units the step is 2, so units 2 to 24 report 1
                        // to 12.
                        int tu_partsUnit = totalnum / 10;
                        if (tu_partsUnit > 0)
                        {
                            if (tunum % tu_partsUnit == 0)
                            {
                                SetStatusMessage((tunum / tu_partsUnit).ToString() + "成", tunum.ToString(), filename, progress);
                            }
                        }
                    }
                }
            }
            else if (compareobjective == "normalize")
            {
                sb.Append("<!DOCTYPE html>" + "<html lang=\"en-US\">");
                sb.Append("Normalize\"");
                sb.Append(oldfile);
                sb.Append("\"" + "和" + "\"");
                sb.Append(newfile);
                sb.Append("\"的結果" + "<hr>");

                // The lazy capture keeps each element a separate match, even when several share a
                // line.
                string mtsource_pattern = @"<mt_originaltext_xliff>(.*?)</mt_originaltext_xliff>";
                string cleartext_mt_pattern = @"<(xliff|mxliff)>(.*?)<oloc_context";

                var source_array = new List<string>();
                MatchCollection mc_mtsource = Regex.Matches(new_content, mtsource_pattern, ro);
                if (mc_mtsource != null)
                {
                    foreach (Match m in mc_mtsource)
                    {
                        // Group 0 is the whole element, tags included, and it is searched for the
                        // xliff or mxliff text.
                        string wastetext_source = m.Groups[0].Value.ToString();
                        MatchCollection mc_seg_source = Regex.Matches(wastetext_source, cleartext_mt_pattern, ro);
                        // An element without the text tag keeps its position with an empty text.
                        if (mc_seg_source != null)
                        {
                            // The element's entry is added even when its text is empty, so
                            // positions in source_array stay aligned with the element order of the
                            // second file.
                            string cleartext_seg_source = mc_seg_source.Count > 0 ? common.mqStripTags(mc_seg_source[0].Groups[2].Value.ToString(), includetag) : "";
                            source_array.Add(cleartext_seg_source);
                        }
                    }
                }

                mc_mtsource = Regex.Matches(old_content, mtsource_pattern, ro);
                if (mc_mtsource != null)
                {
                    totalnum = mc_mtsource.Count;
                    tunum = 0;
                    foreach (Match m in mc_mtsource)
                    {
                        // Every element is counted, and the count is also the position into
                        // source_array, so the two files are paired element by element.
                        tunum++;
                        string wastetext_target = m.Groups[0].Value.ToString();
                        // Group 1 is the element's raw inner content, which is shown HTML-encoded
                        // in the second column.
                        string cleardt_origin_oloc = m.Groups[1].Value.ToString();
                        
                        // An element without the text tag is counted in tunum but not compared, so
                        // later elements keep their positional pairing.
                        if (common.VerifyText(wastetext_target, cleartext_mt_pattern))
                        {
                            MatchCollection mc_seg_source = Regex.Matches(wastetext_target, cleartext_mt_pattern, ro);
                            string cleartext_seg_source_old = common.mqStripTags(mc_seg_source[0].Groups[2].Value.ToString(), includetag);
                            // An element with empty text writes no row.
                            if (cleartext_seg_source_old != "")
                            {
                                // Past the new file's last element the new text is empty.
                                string cleartext_seg_source_new = tunum <= source_array.Count ? source_array[tunum - 1] : "";
                                // With 5 elements in the first file and 3 in the second, elements
                                // 4 and 5 are compared with an empty text and are listed whenever
                                // their own text is not empty.
                                if (cleartext_seg_source_new != cleartext_seg_source_old)
                                {
                                    validtunum++;
                                    // Normalize rows have five cells: row number, inner content,
                                    // the first file's text, the second file's text, and the
                                    // changed-text column.
                                    sb.Append("<tr>");
                                    sb.Append("<td>" + validtunum.ToString() + "</td> ");
                                    sb.Append("<td>" + WebUtility.HtmlEncode(cleardt_origin_oloc) + "</td> ");

                                    sb.Append("<td>" + WebUtility.HtmlEncode(cleartext_seg_source_old) + "</td> ");
                                    sb.Append("<td>" + WebUtility.HtmlEncode(cleartext_seg_source_new) + "</td> ");
                                    sb.Append("<td>" + common.encapsulateNewString(cleartext_seg_source_new, cleartext_seg_source_old) + "</td> ");
                                    sb.Append("</tr>");
                                }
                            }
                            // Only verified units report progress, so when a tenth falls on a
                            // skipped unit that message is not sent.
                            int tu_partsUnit = totalnum / 10;
                            if (tu_partsUnit > 0)
                            {
                                if (tunum % tu_partsUnit == 0)
                                {
                                    SetStatusMessage((tunum / tu_partsUnit).ToString() + "成", tunum.ToString(), filename, progress);
                                }
                            }
                        }
                    }

                }

            }

            // Sent once at the end of every call, with totalnum from the branch that ran, or its
            // earlier value if neither branch ran.
            SetStatusMessage("Done.", totalnum.ToString(), filename, progress);
            // The report is a fragment made of header text followed by tr rows; no table element
            // or closing tags are added here.
            ret.Add(sb.ToString());
            ret.Add(totalnum.ToString());
            return ret;
        }
    }
}
