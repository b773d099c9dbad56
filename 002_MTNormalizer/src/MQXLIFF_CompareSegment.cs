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
        Common common = new Common();
        private int totalnum = 0;
        private int tunum = 0;
        private int validtunum = 0;
        private string filename;

        RegexOptions ro = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        char[] delimiters = new char[] { ' ', '\r', '\n' };
        StringBuilder sb = new StringBuilder();


        public List<string> CompareSegment(string oldfile, string newfile)
        {
            filename = Path.GetFileName(oldfile);
            string strv9 = common.getFileContent(oldfile);
            string strv11 = common.getFileContent(newfile);

            if (compareobjective == "a")
            {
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
                // Group 2 is the text of the cid key and group 3 is the rest of the unit up to its
                // closing tag; Singleline lets both span line breaks and the lazy quantifiers keep
                // each match within one unit.
                string patx2 = @"<key name=""cid-(\d+)"">(.*?)</key>(.*?)</trans-unit>";
                string patx3 = @"<source.*?>(.*?)</source>";
                // Only the first x-mqtag g element is taken as the translation text; later ones in
                // the same unit are ignored.
                string patx4 = @"<g id=""\d+"" ctype=""x-mqtag"">(.*?)</g>";
                List<List<string>> qlist = new List<List<string>>();
                MatchCollection mc = Regex.Matches(strv11, patx2, ro);
                if (mc != null)
                {
                    foreach (Match m in mc)
                    {
                        string strx32 = m.Groups[2].Value.ToString();
                        string strv27a = m.Groups[3].Value.ToString();
                        // A unit needs both a source element and a tagged target to be used;
                        // others are skipped without being recorded, so they never appear in the
                        // report.
                        if (common.VerifyText(strv27a, patx3) && common.VerifyText(strv27a, patx4))
                        {
                            MatchCollection mc2 = Regex.Matches(strv27a, patx4, ro);
                            if (mc2 != null)
                            {
                                List<string> ql = new List<string>();
                                // Matches returns an empty collection rather than null, so the
                                // null check never guards mc2[0]; the VerifyText check above is
                                // what ensures at least one match.
                                string strv31 = common.mqStripTags(mc2[0].Groups[1].Value.ToString(), includetag);
                                ql.Add(strx32);
                                ql.Add(strv31);
                                qlist.Add(ql);
                            }
                        }
                    }
                }
                mc = Regex.Matches(strv9, patx2, ro);
                if (mc != null)
                {
                    totalnum = mc.Count;
                    foreach (Match m in mc)
                    {
                        tunum += 1;
                        string strcidt = m.Groups[2].Value.ToString();
                        string strv27 = m.Groups[3].Value.ToString();
                        if (common.VerifyText(strv27, patx3) && common.VerifyText(strv27, patx4))
                        {
                            MatchCollection mc1 = Regex.Matches(strv27, patx3, ro);
                            MatchCollection mc2 = Regex.Matches(strv27, patx4, ro);
                            string strv29 = common.mqStripTags(mc1[0].Groups[1].Value.ToString(), includetag);
                            string strv30 = common.mqStripTags(mc2[0].Groups[1].Value.ToString(), includetag);
                            // Units with an empty stripped source are never reported, even if the
                            // translations differ.
                            if (strv29 != "")
                            {
                                string strx31 = "";
                                for (int i = 0; i < qlist.Count; i++)
                                {
                                    // Lookup is by cid value and takes the first match; a cid
                                    // missing from newfile leaves strx31 empty, so the unit is
                                    // reported as a mismatch against an empty reference. The
                                    // linear scan makes this quadratic in unit count.
                                    if (strcidt == qlist[i][0])
                                    {
                                        strx31 = qlist[i][1];
                                        break;
                                    }
                                }
                                // Left empty in this mode, so the last column is always blank.
                                string strv31a = "";
                                if (strx31 != strv30)
                                {
                                    validtunum += 1;
                                    if (!calceditdistance)
                                    {
                                        sb.Append("<tr><td>" + validtunum.ToString() + "<td>" + strcidt + "<td>" + WebUtility.HtmlEncode(strv29) + "<td>" + WebUtility.HtmlEncode(strv30) + "<td>" + WebUtility.HtmlEncode(strx31) + "<td>" + common.encapsulateNewString(strx31, strv30) + "<td>" + strv31a + "</tr>");
                                    }
                                    else if (calceditdistance)
                                    {
                                        // Character and Word are the only targetbase values that
                                        // write a row; any other value with calceditdistance set
                                        // counts the unit in validtunum but emits nothing.
                                        if (targetbase == "Character")
                                        {
                                            string strv32 = strv30;
                                            string strv33 = strx31;
                                            // The filters run in a fixed order on both strings
                                            // alike, so the distance compares like with like; the
                                            // flags are compared against the string "1".
                                            if (ignore_english_letter == "1")
                                            {
                                                strv32 = Regex.Replace(strv32, @"[a-zA-Z]", "");
                                                strv33 = Regex.Replace(strv33, @"[a-zA-Z]", "");
                                            }
                                            if (ignore_punctuation == "1")
                                            {
                                                // This range covers all ASCII, so besides
                                                // punctuation it also strips Latin letters, digits
                                                // and spaces, leaving only non-ASCII characters for
                                                // the distance.
                                                strv32 = Regex.Replace(strv32, @"[\u0000-\u007F]", "");
                                                strv33 = Regex.Replace(strv33, @"[\u0000-\u007F]", "");
                                            }
                                            if (ignore_arabic_numeral == "1")
                                            {
                                                strv32 = Regex.Replace(strv32, @"[\d]", "");
                                                strv33 = Regex.Replace(strv33, @"[\d]", "");
                                            }
                                            sb.Append("<tr><td>" + validtunum.ToString() + "<td>" + strcidt + "<td>" + WebUtility.HtmlEncode(strv29) + "<td>" + WebUtility.HtmlEncode(strv30) + "<td>" + WebUtility.HtmlEncode(strx31) + "<td>" + common.encapsulateNewString(strx31, strv30) + "<td>" + LevenshteinDistance.ComputeCharacter(strv32, strv33) + "<td>" + strv31a + "</tr>");
                                        }
                                        if (targetbase == "Word")
                                        {
                                            // Words are split only on spaces and line breaks; tabs
                                            // and other whitespace stay inside tokens, and
                                            // RemoveEmptyEntries keeps runs of separators from
                                            // producing empty words.
                                            string[] array1 = strv30.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                                            string[] array2 = strx31.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                                            sb.Append("<tr><td>" + validtunum.ToString() + "<td>" + strcidt + "<td>" + WebUtility.HtmlEncode(strv29) + "<td>" + WebUtility.HtmlEncode(strv30) + "<td>" + WebUtility.HtmlEncode(strx31) + "<td>" + common.encapsulateNewString(strx31, strv30) + "<td>" + LevenshteinDistance.ComputeWord(array1, array2) + "<td>" + strv31a + "</tr>");
                                        }
                                    }
                                }
                                else
                                {
                                    // Identical segments are listed only on request, and they
                                    // share the validtunum sequence with mismatches.
                                    if (includeidenticalseg)
                                    {
                                        validtunum += 1;
                                        if (!calceditdistance)
                                        {
                                            sb.Append("<tr><td>" + validtunum.ToString() + "<td>" + strcidt + "<td>" + WebUtility.HtmlEncode(strv29) + "<td>" + WebUtility.HtmlEncode(strv30) + "<td>" + WebUtility.HtmlEncode(strx31) + "<td><td><font color=#0000FF>" + strv31a + "</tr>");
                                        }
                                        else if (calceditdistance)
                                        {
                                            // Identical segments get a fixed distance of 0 without
                                            // calling the distance routine.
                                            sb.Append("<tr><td>" + validtunum.ToString() + "<td>" + strcidt + "<td>" + WebUtility.HtmlEncode(strv29) + "<td>" + WebUtility.HtmlEncode(strv30) + "<td>" + WebUtility.HtmlEncode(strx31) + "<td><td>0<td><font color=#0000FF>" + strv31a + "</tr>");
                                        }
                                    }
                                }
                            }
                        }
                        // Reports progress at each tenth of totalnum. Example: 250 units give
                        // divnum1 = 25, so at tunum 50 the message is "20%". With fewer than 10
                        // units divnum1 is 0 and no intermediate progress is sent, which also
                        // avoids a modulo by zero.
                        int divnum1 = totalnum / 10;
                        if (divnum1 > 0)
                        {
                            if (tunum % divnum1 == 0)
                            {
                                int divnum2 = tunum / divnum1;
                                SetStatusMessage(divnum2.ToString() + "0%", tunum.ToString(), filename, progress);
                            }
                        }
                    }
                }
            }

            if (compareobjective == "b")
            {
                sb.Append("<p>The check list includes translation that is not appended to the aligned output translation.</p>");
                sb.Append("<p>Compare aligned output translation of <font color=#FF0000><b>" + oldfile + "</b></font> with <font color=#0000FF><b>" + newfile + "</b></font></p>");
                string patx2 = @"<trans-unit id=""(\d+)"".*?>(?:.*?)</trans-unit>";
                string patx3 = @"<source.*?>(.*?)</source>";
                List<string> qlist = new List<string>();
                MatchCollection mc = Regex.Matches(strv11, patx2, ro);
                if (mc != null)
                {
                    foreach (Match m in mc)
                    {
                        // Group 0 is the whole unit, so the source search is confined to this
                        // unit; a unit without a source keeps its position with an empty text.
                        string strv26 = m.Groups[0].Value.ToString();
                        MatchCollection mc2 = Regex.Matches(strv26, patx3, ro);
                        if (mc2 != null)
                        {
                            string strv31 = mc2.Count > 0 ? common.mqStripTags(mc2[0].Groups[1].Value.ToString(), includetag) : "";
                            qlist.Add(strv31);
                        }
                    }
                }
                mc = Regex.Matches(strv9, patx2, ro);
                if (mc != null)
                {
                    totalnum = mc.Count;
                    tunum = 0;
                    foreach (Match m in mc)
                    {
                        // Every unit is counted, as in mode "a"; the count is also the position
                        // into qlist.
                        tunum += 1;
                        string strv26 = m.Groups[0].Value.ToString();
                        string strcid = m.Groups[1].Value.ToString();
                        if (common.VerifyText(strv26, patx3))
                        {
                            MatchCollection mc2 = Regex.Matches(strv26, patx3, ro);
                            string strv31 = common.mqStripTags(mc2[0].Groups[1].Value.ToString(), includetag);
                            if (strv31 != "")
                            {
                                // Pairs segments by position, not by id: the nth unit of oldfile is
                                // matched to the nth unit of newfile, or to an empty text past
                                // newfile's last unit.
                                string strv31a = tunum <= qlist.Count ? qlist[tunum - 1] : "";
                                if (strv31a != strv31)
                                {
                                    validtunum += 1;
                                    sb.Append("<tr><td>" + validtunum.ToString() + "<td>" + strcid + "<td>" + WebUtility.HtmlEncode(strv31) + "<td>" + WebUtility.HtmlEncode(strv31a) + "<td>" + common.encapsulateNewString(strv31a, strv31) + "</tr>");
                                }
                            }
                            int divnum1 = totalnum / 10;
                            if (divnum1 > 0)
                            {
                                if (tunum % divnum1 == 0)
                                {
                                    int divnum2 = tunum / divnum1;
                                    SetStatusMessage(divnum2.ToString() + "0%", tunum.ToString(), filename, progress);
                                }
                            }
                        }
                    }
                }
            }
            // Sent after all work, resetting the status display to 0% with the total count.
            SetStatusMessage("0%", totalnum.ToString(), filename, progress);

            // The result holds the accumulated HTML at index 0 and the unit total as text at index
            // 1.
            List<string> rstr = new List<string>();
            rstr.Add(sb.ToString());
            rstr.Add(totalnum.ToString());
            return rstr;
        }

    }
}
