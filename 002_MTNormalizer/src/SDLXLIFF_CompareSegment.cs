/*
 * Compares the segments of two XLIFF-style files and builds an HTML report of the segments that
 * differ, returning the report text and a segment count. CompareSegment reads both files, removes
 * comments and bare g pairs, then takes one of two paths chosen by compareobjective. For SDLXLIFF
 * it indexes the second file's target segments by mid and looks up each segment of the first file
 * by that mid. For XLIFF 1.2 it pairs segments by their position. Each path counts the first
 * file's segments before comparing, and that count drives progress messages in tenths through
 * SetStatusMessage.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using System.Text.RegularExpressions;

namespace MT_Normalizer
{
    /// <summary>
    /// Inherits the option fields it reads (compareobjective, calceditdistance, targetbase,
    /// includetag, includeidenticalseg, the ignore flags and progress) and SetStatusMessage. Its
    /// counters and report builder are created once in the constructor and never cleared, so a
    /// second CompareSegment call on the same instance keeps counting and appends to the earlier
    /// report.
    /// </summary>
    public class SDLXLIFF_CompareSegment : Dispatcher2, ICompareSegment
    {
        /// <summary>
        /// Used to read the files, strip tags from segment text, test the target for inline g
        /// markers and build the difference cell.
        /// </summary>
        Common common;

        /// <summary>
        /// Number of seg mrk elements found in the first file during the counting pass; it is both
        /// the progress denominator and the second value returned.
        /// </summary>
        int totalnum;
        /// <summary>
        /// Running index of segments visited in the comparison pass, including segments whose text
        /// is empty. In the XLIFF 1.2 path it also picks the reference segment by position.
        /// </summary>
        int tunum;
        /// <summary>
        /// Number of report rows written so far, shown as the first cell of each row.
        /// </summary>
        int validtunum;

        /// <summary>
        /// Bare file name of the first file, passed with every status message.
        /// </summary>
        string filename;
        /// <summary>
        /// IgnoreCase lets upper-case tag names match too, and Singleline lets "." cross newlines
        /// so a segment or unit spread over several lines is still captured whole.
        /// </summary>
        RegexOptions ro;
        /// <summary>
        /// Word splitting for the word-based edit distance breaks on space, CR and LF only, so a
        /// tab stays inside a word.
        /// </summary>
        char[] delimiters;

        /// <summary>
        /// Collects the whole HTML report across both paths; it becomes the first element of the
        /// returned list.
        /// </summary>
        StringBuilder sb;
        /// <summary>
        /// Also rebuilt with a fixed mid in the SDLXLIFF path, so the two copies must stay in step.
        /// </summary>
        string segpattern;

        public SDLXLIFF_CompareSegment()
        {
            common = new Common();
            totalnum = 0;
            tunum = 0;
            validtunum = 0;
            ro = RegexOptions.IgnoreCase | RegexOptions.Singleline;
            delimiters = new char[] { ' ', '\r', '\n' };

            sb = new StringBuilder();
            // Group 1 is the segment mid and group 2 its inner markup. An inner mrk (a comment or
            // term mark) is taken whole, so the body ends at the segment's own closing mrk.
            segpattern = "<mrk mtype=\"seg\" mid=\"([0-9]*)\">((?:<mrk[^>]*[^/]>.*?</mrk>|.)*?)</mrk>";

        }



        /// <summary>
        /// Expects the option fields to be set before the call. oldfile supplies the sources and
        /// the targets being checked, and newfile supplies the targets they are compared against.
        /// The result always has two entries: the HTML so far and totalnum as text.
        /// </summary>
        public List<string> CompareSegment(string oldfile, string newfile)
        {
            // Kept only for the status messages sent during and after the comparison.
            filename = Path.GetFileName(oldfile);

            // Line endings are unified so CRLF and LF files yield identical segment text and
            // compare equal.
            string oldContent = common.getFileContent(oldfile).Replace("\r\n", "\n");
            string newContent = common.getFileContent(newfile).Replace("\r\n", "\n");

            // With Singleline the lazy body can cross lines, so a comment spread over several lines
            // is removed, and each comment ends at its own closer.
            oldContent = Regex.Replace(oldContent, "<!--(.*?)-->", "", ro);
            newContent = Regex.Replace(newContent, "<!--(.*?)-->", "", ro);

            // Only g elements written without attributes match, and each pair is dropped together
            // with its content up to the first closing g. Removing both files the same way keeps
            // their texts comparable.
            oldContent = Regex.Replace(oldContent, "<g>(.*?)</g>", "", ro);
            newContent = Regex.Replace(newContent, "<g>(.*?)</g>", "", ro);


            List<string> ret = new List<string>();
            // Any other compareobjective value writes no header or rows and goes straight to the
            // final status, returning the report unchanged apart from what earlier calls left.
            if (this.compareobjective == Helper.CERTIFICATE_SDLXLIFF)
            {
                if (this.calceditdistance == false)
                {
                    // Header paragraph naming both files; the edit-distance variant below adds a
                    // line naming targetbase first.
                    sb.Append("<p>");
                    sb.Append("【検査対象】");  // inspection-target
                    sb.Append(oldfile);
                    sb.Append("と<br>");  // and
                    sb.Append(newfile);
                    sb.Append("の差分検出</p>");  // to detect difference
                }
                else if (this.calceditdistance == true)
                {
                    sb.Append("<p>" + targetbase + "での試訳編集距離算出</p>");   // calculation of edit distance  
                    sb.Append("【検査対象】");  // inspection-target
                    sb.Append(oldfile);
                    sb.Append("と<br>");  // and
                    sb.Append(newfile);
                    sb.Append("の差分検出</p>");  // to detect difference
                }

                // Group 1 is the unit id (a GUID in Studio's files). Group 2 runs up to the end of
                // seg-source, group 3 runs from there to the target start, and group 4 is the
                // target body. The reference file reads its segments from group 4, while the
                // checked file takes sources from group 2 and targets from group 4.
                string newpattern = "<trans-unit id=\"([^\"]*)\">(.*?)</seg-source>(.*?)<target>(.*?)</target>";
                // Each entry is a two-item list: the segment mid, then its stripped target text
                // from the second file.
                List<List<string>> resultList = new List<List<string>>();
                MatchCollection newmcunitCollection = Regex.Matches(newContent, newpattern, ro);
                if (newmcunitCollection != null)
                {
                    foreach (Match newm in newmcunitCollection)
                    {
                        // Only the target body of each unit is indexed, so the second file's
                        // sources are never compared.
                        string newunit = newm.Groups[4].Value.ToString();

                        MatchCollection newmrkCollection = Regex.Matches(newunit, segpattern, ro);
                        if (newmrkCollection != null)
                        {
                            for (int k = 0; k < newmrkCollection.Count; k++)
                            {
                                // Mids are digit strings from segpattern; they are not made
                                // unique, so a mid repeated in another unit gets a second entry
                                // that the lookup below never reaches.
                                string mid = newmrkCollection[k].Groups[1].Value.ToString();
                                string src = common.mqStripTags(newmrkCollection[k].Groups[2].Value.ToString(), this.includetag);
                                List<string> layer = new List<string>();
                                layer.Add(mid);
                                layer.Add(src);
                                resultList.Add(layer);
                            }
                        }
                    }
                }

                // Processing still continues, so every segment of the first file is then compared
                // against an empty reference text.
                if (resultList.Count < 1)
                {
                    sb.Append("<p>【警告】参照元ファイル（");  // warning: the reference file has no recognizable sentences
                    sb.Append(newfile + "）に認識できる文はありません。</p>");
                    sb.Append("<br>");
                }

                // First pass over the first file only counts the seg mrks in each unit's source
                // part (group 2) so that progress can be reported in tenths during the second
                // pass.
                MatchCollection mcunitCollection = Regex.Matches(oldContent, newpattern, ro);
                if (mcunitCollection != null)
                {
                    foreach (Match m in mcunitCollection)
                    {
                        string unit = m.Groups[2].Value.ToString();
                        MatchCollection mrkCollection = Regex.Matches(unit, segpattern, ro);
                        if (mrkCollection != null)
                        {
                            totalnum = totalnum + mrkCollection.Count;
                        }
                    }

                    if (totalnum == 0)
                    {
                        sb.Append("<p>【警告】正規文ファイル（");   // warning: ~ correct-translation file
                        sb.Append(oldfile + "）に認識できる文はありません。</p>");
                        sb.Append("<br>");
                    }
                    else
                    {
                        // Second pass walks the same unit matches again, now comparing each source
                        // segment's mid against the target and the reference.
                        foreach (Match m in mcunitCollection)
                        { 

                            // Group 2 holds the source segments, while group 4 serves twice:
                            // oldunit is searched for the target segment with the same mid, and
                            // trg_seg is tested for inline g markers.
                            string src_seg = m.Groups[2].Value.ToString();
                            string oldunit = m.Groups[4].Value.ToString();
                            string trg_seg = m.Groups[4].Value.ToString();

                            MatchCollection mrkCollection = Regex.Matches(src_seg, segpattern, ro);

                            if (mrkCollection != null)
                            {
                                for (int j = 0; j < mrkCollection.Count; j++)
                                {
                                    // Counted before the empty-text check, so skipped segments
                                    // still advance progress.
                                    tunum++;
                                    string tusrc = mrkCollection[j].Groups[1].Value.ToString();
                                    string tucontent = common.mqStripTags(mrkCollection[j].Groups[2].Value.ToString(), this.includetag);

                                    // The mid is digits only, so it can be placed into the pattern
                                    // without escaping. This pattern has a single group, the
                                    // segment body, which is why group 1 is read below.
                                    string unitmatch = "<mrk mtype=\"seg\" mid=\"" + tusrc + "\">((?:<mrk[^>]*[^/]>.*?</mrk>|.)*?)</mrk>";
                                    MatchCollection newumrkCollection = Regex.Matches(oldunit, unitmatch, ro);
                                    string tudst = "";

                                    if (newumrkCollection != null)
                                    {
                                        if (newumrkCollection.Count > 0)
                                        {
                                            // Only the first target segment with this mid is used;
                                            // if none matches, the checked target stays an empty
                                            // string.
                                            tudst = common.mqStripTags(newumrkCollection[0].Groups[1].Value.ToString(), this.includetag);
                                        }
                                    }

                                    // A source that is empty after tag stripping yields no row in
                                    // any mode.
                                    if (tucontent != "")
                                    {
                                        string newcontent = "";

                                        // Linear search in collection order with break, so the
                                        // first entry with an equal mid wins. If no mid matches,
                                        // the reference stays empty and the row shows the checked
                                        // target against an empty string.
                                        for (int k = 0; k < resultList.Count; k++)
                                        {
                                            if (tusrc == resultList[k][0])
                                            {
                                                newcontent = resultList[k][1];
                                                break;
                                            }
                                        }

                                        // The note cell depends on two tests on the whole target
                                        // body for a g marker carrying the segment's mid: the
                                        // paired form alone, both forms, or the self-closing form
                                        // alone each give a different note, and neither gives an
                                        // empty note.
                                        string chkspan = "";

                                        if (common.VerifyText(trg_seg, "<g id=\"" + tusrc + "\">"))
                                        {
                                            if (common.VerifyText(trg_seg, "<g id=\"" + tusrc + "\"/>"))
                                            {
                                                chkspan = "<span class=\"mark1\">←セグメント内のインライン要素が無く訳されていません。</span>";    // without inline-elements in segmentseg, not translated
                                            }
                                            else
                                            {
                                                chkspan = "<span class=\"mark1\">←セグメント内のインライン要素が有ります。</span>";   // with inline-elements in segment
                                            }
                                        }
                                        else
                                        {
                                            if (common.VerifyText(trg_seg, "<g id=\"" + tusrc + "\"/>"))
                                            {   // 閉じタグのみが存在するためジャストで対になっていないとみなす
                                                chkspan = "<span class=\"mark1\">×セグメント内のインライン要素が正しくありません。</span>";  // invalid inline-code within segment
                                            }
                                        }



                                        // The checked target is compared with the reference
                                        // target; the source text is shown but takes no part in
                                        // the decision.
                                        if (tudst != newcontent)
                                        {
                                            validtunum++;

                                            if (this.calceditdistance == false)
                                            {
                                                // Columns are row number, mid, source, checked
                                                // target, reference target, the difference built by
                                                // encapsulateNewString with the reference first, and
                                                // the note. Text cells are HTML-encoded, the mid is
                                                // digits, and the difference cell is inserted as
                                                // returned.
                                                sb.Append("<tr>");
                                                sb.Append("<td>" + validtunum.ToString() + "</td>");
                                                sb.Append("<td>" + tusrc + "</td>");

sb.Append("<td>" + WebUtility.HtmlEncode(tucontent) + "</td>");

                                                sb.Append("<td>" + WebUtility.HtmlEncode(tudst) + "</td>");
                                                sb.Append("<td>" + WebUtility.HtmlEncode(newcontent) + "</td>");

                                                sb.Append("<td>" + common.encapsulateNewString(newcontent, tudst) + "</td>");
                                                sb.Append("<td>" + chkspan + "</td>");
                                                sb.Append("</tr>");
                                            }
                                            else
                                            {
                                                // Filters apply only to the distance input; the
                                                // cells still show the unfiltered text. Each flag
                                                // must equal "ON" exactly. For example, with
                                                // ignore_english_letter on, "ABC123" and "ABD123"
                                                // both become "123" before the distance is computed.
                                                if (this.targetbase == "character")
                                                {
                                                    string filteredtarget = tudst;
                                                    string filteredreference = newcontent;

                                                    if (this.ignore_english_letter == "ON")
                                                    {
                                                        filteredtarget = Regex.Replace(filteredtarget, "[a-zA-Z]", "");
                                                        filteredreference = Regex.Replace(filteredreference, "[a-zA-Z]", "");
                                                    }
                                                    if (this.ignore_punctuation == "ON")
                                                    {
                                                        // Removes Unicode punctuation and symbols, the
                                                        // combining voiced and semi-voiced sound marks
                                                        // U+3099 and U+309A, and the ASCII space.
                                                        filteredtarget = Regex.Replace(filteredtarget, "[\\p{P}\\p{S}\\u3099\\u309A ]", "");
                                                        filteredreference = Regex.Replace(filteredreference, "[\\p{P}\\p{S}\\u3099\\u309A ]", "");
                                                    }
                                                    if (this.ignore_arabic_numeral == "ON")
                                                    {
                                                        filteredtarget = Regex.Replace(filteredtarget, "[0-9]", "");
                                                        filteredreference = Regex.Replace(filteredreference, "[0-9]", "");
                                                    }



                                                    sb.Append("<tr>");
                                                    sb.Append("<td>" + validtunum.ToString() + "</td>");
                                                    sb.Append("<td>" + tusrc + "</td>");

sb.Append("<td>" + WebUtility.HtmlEncode(tucontent) + "</td>");

                                                    sb.Append("<td>" + WebUtility.HtmlEncode(tudst) + "</td>");
                                                    sb.Append("<td>" + WebUtility.HtmlEncode(newcontent) + "</td>");
                                                    sb.Append("<td>" + common.encapsulateNewString(newcontent, tudst) + "</td>");
                                                    sb.Append("<td>" + LevenshteinDistance.ComputeCharacter(filteredtarget, filteredreference) + "</td>");
                                                    sb.Append("<td>" + chkspan + "</td>");
                                                    sb.Append("</tr>");
                                                }
                                                // If targetbase is neither "character" nor "word",
                                                // validtunum has already been incremented but no row
                                                // is written.
                                                if (this.targetbase == "word")
                                                {
                                                    // None of the ignore filters apply here; for example
                                                    // "a  b\nc" splits into the three words a, b and c,
                                                    // and ComputeWord compares the word arrays.
                                                    string[] targetwords = tudst.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                                                    string[] referencewords = newcontent.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);

                                                    sb.Append("<tr>");
                                                    sb.Append("<td>" + validtunum.ToString() + "</td>");
                                                    sb.Append("<td>" + tusrc + "</td>");

sb.Append("<td>" + WebUtility.HtmlEncode(tucontent) + "</td>");

                                                    sb.Append("<td>" + WebUtility.HtmlEncode(tudst) + "</td>");
                                                    sb.Append("<td>" + WebUtility.HtmlEncode(newcontent) + "</td>");
                                                    sb.Append("<td>" + common.encapsulateNewString(newcontent, tudst) + "</td>");
                                                    sb.Append("<td>" + LevenshteinDistance.ComputeWord(targetwords, referencewords) + "</td>");
                                                    sb.Append("<td>" + chkspan + "</td>");
                                                    sb.Append("</tr>");
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Equal targets are listed only on request, with an
                                            // empty difference cell and, in edit-distance mode, a
                                            // distance written as 0 without calling the distance
                                            // code.
                                            if (includeidenticalseg == true)
                                            {
                                                validtunum++;

                                                if (this.calceditdistance == false)
                                                {
                                                    sb.Append("<tr>");
                                                    sb.Append("<td>" + validtunum.ToString() + "</td>");
                                                    sb.Append("<td>" + tusrc + "</td>");
                                                    sb.Append("<td>" + WebUtility.HtmlEncode(tucontent) + "</td>");
                                                    sb.Append("<td>" + WebUtility.HtmlEncode(tudst) + "</td>");
                                                    sb.Append("<td>" + WebUtility.HtmlEncode(newcontent) + "</td>");
                                                    sb.Append("<td></td>");
                                                    sb.Append("<td>" + chkspan + "</td>");
                                                    sb.Append("</tr>");
                                                }
                                                else
                                                {
                                                    sb.Append("<tr>");
                                                    sb.Append("<td>" + validtunum.ToString() + "</td>");
                                                    sb.Append("<td>" + tusrc + "</td>");

sb.Append("<td>" + WebUtility.HtmlEncode(tucontent) + "</td>");

                                                    sb.Append("<td>" + WebUtility.HtmlEncode(tudst) + "</td>");
                                                    sb.Append("<td>" + WebUtility.HtmlEncode(newcontent) + "</td>");
                                                    sb.Append("<td></td><td>0</td>");

                                                    sb.Append("<td>" + chkspan + "</td>");
                                                    sb.Append("</tr>");
                                                }
                                            }
                                        }
                                    }

                                    // One tenth of the counted segments is the reporting step. For
                                    // example, totalnum 250 gives a step of 25, so tunum 25
                                    // reports "10％完了" and tunum 50 reports "20％完了". Fewer than 10
                                    // segments give a step of 0 and no intermediate messages.
                                    int unit = totalnum / 10;
                                    if (unit > 0)
                                    {
                                        if ((tunum % unit) == 0)
                                        {
                                            SetStatusMessage(((tunum / unit)).ToString() + "0％完了", tunum.ToString(), filename, this.progress);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (this.compareobjective == Helper.CERTIFICATE_XLIFF12)
            {
                // XLIFF 1.2 path: segments are paired by their order in the file, not by mid, and
                // the report rows omit the edit distance and the note.
                sb.Append("<p>");
                sb.Append("【検査対象】");
                sb.Append(oldfile);
                sb.Append("と<br>");
                sb.Append(newfile);
                sb.Append("の進捗状況確認</p>");

                // The unit body is group 1 and holds every seg mrk in the unit, so source and
                // target segments alike are collected and counted.
                string pattern = "<trans-unit[ ].*?>(.*?)</trans-unit>";

                // Flat list of stripped segment texts from the second file in document order; its
                // index is the segment's position.
                List<string> resultList = new List<string>();
                MatchCollection mcunitCollection = Regex.Matches(newContent, pattern, ro);
                if (mcunitCollection != null)
                {
                    foreach (Match m in mcunitCollection)
                    {
                        string unit = m.Groups[1].Value.ToString();
                        MatchCollection mrkCollection = Regex.Matches(unit, segpattern, ro);
                        if (mrkCollection != null)
                        {
                            for (int k = 0; k < mrkCollection.Count; k++)
                            {
                                resultList.Add(common.mqStripTags(mrkCollection[k].Groups[2].Value.ToString(), this.includetag));
                            }
                        }
                    }

                }

                if (resultList.Count < 1)
                {
                    sb.Append("<p>【警告】参照元ファイル（");
                    sb.Append(newfile + "）に認識できる文はありません。</p>");
                    sb.Append("<br>");
                }
                
                // The same variable now holds the first file's units, used for both the counting
                // pass and the comparison pass.
                mcunitCollection = Regex.Matches(oldContent, pattern, ro);
                if (mcunitCollection != null)
                {
                    foreach (Match m in mcunitCollection)
                    {
                        string unit = m.Groups[1].Value.ToString();
                        MatchCollection mrkCollection = Regex.Matches(unit, segpattern, ro);
                        if (mrkCollection != null)
                        {
                            totalnum = totalnum + mrkCollection.Count;
                        }
                    }

                    if (totalnum == 0)
                    {
                        sb.Append("<p>【警告】正規文ファイル（");
                        sb.Append(oldfile + "）に認識できる文はありません。</p>");
                        sb.Append("<br>");
                    }
                    else
                    {
                        for (int i = 0; i < mcunitCollection.Count; i++)
                        {
                            string unit = mcunitCollection[i].Groups[1].Value.ToString();

                            MatchCollection mrkCollection = Regex.Matches(unit, segpattern, ro);
                            if (mrkCollection != null)
                            {
                                for (int j = 0; j < mrkCollection.Count; j++)
                                {
                                    tunum++;
                                    string tusrc = mrkCollection[j].Groups[1].Value.ToString();
                                    string tucontent = common.mqStripTags(mrkCollection[j].Groups[2].Value.ToString(), this.includetag);

                                    if (tucontent != "")
                                    {
                                        // Position tunum - 1 keeps the pairing aligned even after
                                        // skipped empty segments. A first file with more segments
                                        // than the reference gets an empty reference for the extra
                                        // ones.
                                        string newcontent = (tunum - 1 < resultList.Count) ? resultList[tunum - 1] : "";

                                        // Only differing pairs produce a row: row number, mid,
                                        // first file's text, reference text, and the difference
                                        // with the reference passed first.
                                        if (newcontent != tucontent)
                                        {
                                            validtunum++;
                                            sb.Append("<tr>");
                                            sb.Append("<td>" + validtunum.ToString() + "</td>");
                                            sb.Append("<td>" + tusrc + "</td>");
                                            sb.Append("<td>" + WebUtility.HtmlEncode(tucontent) + "</td>");
                                            sb.Append("<td>" + WebUtility.HtmlEncode(newcontent) + "</td>");
                                            sb.Append("<td>" + common.encapsulateNewString(newcontent, tucontent) + "</td>");
                                            sb.Append("</tr>");
                                        }
                                    }

                                    int unit2 = totalnum / 10;
                                    if (unit2 > 0)
                                    {
                                        if ((tunum % unit2) == 0)
                                        {
                                            SetStatusMessage(((tunum / unit2)).ToString() + "0％完了", tunum.ToString(), filename, this.progress);
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
            }


            // Final status carries the counted total, which is zero if the first file had no
            // recognizable segments.
            SetStatusMessage("処理完了", totalnum.ToString(), filename, this.progress);

            // The caller receives the accumulated report followed by the segment count as text.
            ret.Add(sb.ToString());
            ret.Add(totalnum.ToString());

            return ret;
        }
    }
}
