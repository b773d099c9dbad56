/*
 * Marks translated segments in a translation file by color, according to how each segment's source
 * was matched. MarkColorInTargetSegment reads the file and uses addFontColor to register a style
 * and mark entry for the full-match color and then the machine-translation color, keeping the
 * returned mark ids in fields. In accurate mode it also collects segment ids, target text and a
 * match kind from the reference file into ref_target_list. It then rewrites every match of pattern
 * through ReplaceText, which applies SubReplaceText to each segment. SubReplaceText reads those
 * fields, so they must be filled before the replacement runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;


namespace MT_Normalizer
{
    /// <summary>
    /// Keeps per-file state in fields between the public call and the regex callbacks, so one
    /// instance should process one file at a time.
    /// </summary>
    public class SDLXLIFF_MarkColorInTargetSegment : Dispatcher5, IMarkColorInTargetSegment
    {
        /// <summary>
        /// Supplies the file-type lookup, file reading and the VerifyText check used to classify
        /// segments.
        /// </summary>
        private Common common;
        private string filename;
        /// <summary>
        /// Holds the unmodified file text, and SubReplaceText searches it in non-accurate mode; the
        /// edited copy lives only in the local tmp_content.
        /// </summary>
        private string content;
        /// <summary>
        /// The case-insensitive, single-line options shared by every regex here, so '.' in the
        /// patterns also spans line breaks.
        /// </summary>
        private RegexOptions ro;

        /// <summary>
        /// Outer pattern: group 1 is the block searched for segments and group 2 is the text
        /// checked with VerifyText in accurate mode.
        /// </summary>
        private string pattern;
        /// <summary>
        /// Segment pattern, read as groups 2 and 3 for the reference list but as groups 1, 2 and 3
        /// in SubReplaceText.
        /// </summary>
        private string segpattern;
        /// <summary>
        /// fmtpattern and tagpattern each capture an integer id in group 1, which addFontColor uses
        /// to pick the next free ids.
        /// </summary>
        private string fmtpattern;
        private string tagpattern;

        /// <summary>
        /// Mark id returned by addFontColor for each color; while empty, segments of that kind are
        /// left unchanged.
        /// </summary>
        private string full_match_tagid;
        private string mt_tagid;
        // For Accurate Mode
        private List<List<string>> ref_target_list;
        


        public SDLXLIFF_MarkColorInTargetSegment() : base()
        {
            common = new Common();
            ro = RegexOptions.IgnoreCase | RegexOptions.Singleline;
            pattern = StringResources.Get(18754);
            segpattern = StringResources.Get(33004);
            fmtpattern = StringResources.Get(33092);
            tagpattern = StringResources.Get(33136);

            full_match_tagid = "";
            mt_tagid = "";

            ref_target_list = new List<List<string>>();
        }

        /// <summary>
        /// Returns the whole rewritten file text and leaves the file on disk untouched; if pattern
        /// finds nothing, the content comes back unchanged apart from the status message.
        /// </summary>
        public string MarkColorInTargetSegment(string file)
        {
            // The type is taken from the lower-cased, trimmed file name and later decides which
            // markup addFontColor emits.
            string file_type = common.getFileType(Path.GetFileName(file).Trim().ToLower());

            filename = Path.GetFileName(file);
            content = common.getFileContent(file);
            string tmp_content = content;
            // Tag ids are worked out anew for each file.
            full_match_tagid = "";
            mt_tagid = "";

            Regex r = new Regex(pattern, ro);

            // The Regex object r is kept for the final Replace, while this count only decides
            // whether any work is done.
            MatchCollection m = Regex.Matches(tmp_content, pattern, ro);

            if (m.Count > 0)
            {
                if (full_match_color != "" && full_match_color_code != "")
                {
                    // re is empty when addFontColor does not recognize the file type, so the
                    // content and the id stay as they were.
                    List<string> re = addFontColor(file_type, tmp_content, full_match_color, full_match_color_code);
                    if (re.Count > 0)
                    {
                        tmp_content = re[0];
                        full_match_tagid = re[1];
                    }
                }

                // Runs on the already edited tmp_content, so a new full-match style or mark is
                // counted when the next free ids are chosen for this color.
                if (mt_color != "" && mt_color_code != "")
                {
                    List<string> re = addFontColor(file_type, tmp_content, mt_color, mt_color_code);
                    if (re.Count > 0)
                    {
                        tmp_content = re[0];
                        mt_tagid = re[1];
                    }
                }

                if(accuratemode)
                {
                    // Reset so entries from an earlier file do not leak into this one.
                    ref_target_list = new List<List<string>>();

                    // reffile is read anew on every call, even when several files share the same
                    // reference.
                    string refcontent = common.getFileContent(reffile);
                    MatchCollection refm = Regex.Matches(refcontent, pattern, ro);
                    if (refm.Count > 0)
                    {
                        foreach (Match ref_match in refm)
                        {
                            string sub_refcontent = ref_match.Groups[1].Value.ToString();
                            string target_source = ref_match.Groups[2].Value.ToString();
                            MatchCollection segm = Regex.Matches(sub_refcontent, segpattern, ro);
                            if (segm != null)
                            {
                                for (int i = 0; i < segm.Count; i++)
                                {
                                    string seg_id = segm[i].Groups[2].Value.ToString();
                                    string match_val = segm[i].Groups[3].Value.ToString();

                                    List<string> list = new List<string>();

                                    // A segment whose text passes both checks is listed only as
                                    // the first kind, because the else-if skips the second; a
                                    // segment that passes neither is not listed, so it is never
                                    // colored in accurate mode.
                                    if (common.VerifyText(target_source, StringResources.Get(16292) + seg_id + StringResources.Get(27144)))
                                    {
                                        list.Add(seg_id);
                                        list.Add(match_val);
                                        list.Add(StringResources.Get(27188));
                                        ref_target_list.Add(list);
                                    }
                                    else if (common.VerifyText(target_source, StringResources.Get(16292) + seg_id + StringResources.Get(27212)))
                                    {
                                        list.Add(seg_id);
                                        list.Add(match_val);
                                        list.Add(StringResources.Get(18528));
                                        ref_target_list.Add(list);
                                    }
                                }
                            }
                        }
                    }
                }
                
                // Performs the actual coloring: each outer match goes to ReplaceText, which uses
                // the ids and the list built above.
                tmp_content = r.Replace(tmp_content, new MatchEvaluator(ReplaceText));
            }

            // Runs whether or not anything matched, so progress is reported for every file.
            SetStatusMessage(progress, filename);

            return tmp_content;
        }

        /// <summary>
        /// Applies SubReplaceText to each segment inside one outer match; match text without any
        /// segments is returned as it was.
        /// </summary>
        private string ReplaceText(Match m)
        {
            string original = m.Value.ToString();
            string content = original;
            
            Regex r = new Regex(segpattern, ro);
            // 因為一定會取代文字，為了能分辨是否有取代過，所以需要回傳原始字串
            content = r.Replace(content, new MatchEvaluator(SubReplaceText));

            if (original != content) // 如果取代過
            {
                return content;
            }
            else
            {
                return m.Value.ToString();
            }
        }

        /// <summary>
        /// Rebuilds one segment from its id, the mark id and the cleaned target, or returns the
        /// segment as it was when no rule applies.
        /// </summary>
        private string SubReplaceText(Match m)
        {
            string original = m.Value.ToString();
            string content = original;

            // Get seg-source and target text
            string seg_id = m.Groups[1].Value.ToString();
            string seg_source = m.Groups[2].Value.ToString();
            string target = m.Groups[3].Value.ToString();

            // In this mode the classification comes from the original file text, not from the
            // reference list.
            if (!accuratemode)
            { 
                    // The full-match test runs first, so a segment that satisfies both tests gets
                    // the full-match color.
                    if (common.VerifyText(this.content, StringResources.Get(16292) + seg_source + StringResources.Get(27144)))
                    {
                        if (full_match_tagid != "")
                        {
                            // Both cleanup steps run before wrapping, which strips this pattern
                            // and this literal text from the target so they do not end up inside
                            // the new mark.
                            target = Regex.Replace(target, StringResources.Get(27252), "");
                            target = target.Replace(StringResources.Get(27286), "");
                            // The mark id here is markid from addFontColor, not the style id; for
                            // example, when mark ids 2 and 5 already exist, full_match_tagid is
                            // "6".
                            content = seg_id + StringResources.Get(27298) + full_match_tagid + StringResources.Get(27316) + target + StringResources.Get(27324);
                        }
                    }
                    else if (common.VerifyText(this.content, StringResources.Get(16292) + seg_source + StringResources.Get(27212)))
                    {
                        if (mt_tagid != "")
                        {
                            target = Regex.Replace(target, StringResources.Get(27252), "");
                            target = target.Replace(StringResources.Get(27286), "");
                            content = seg_id + StringResources.Get(27298) + mt_tagid + StringResources.Get(27316) + target + StringResources.Get(27324);
                        }
                    }
                
            }
            else if(accuratemode)
            {
                // An empty list means no segment matches, so the segment is returned unchanged.
                if(ref_target_list.Count > 0)
                {
                    // The loop has no break, so every entry is checked; a later matching entry is
                    // compared with target as already cleaned by an earlier one.
                    for (int i = 0; i < ref_target_list.Count; i++)
                    {
                        // Matching needs both the segment id and the exact target text, so a
                        // segment whose target differs from the reference file is not colored.
                        if(seg_source == ref_target_list[i][0])
                        {
                            if(target == ref_target_list[i][1])
                            {
                                if(ref_target_list[i][2] == StringResources.Get(27188))
                                {
                                    if (full_match_tagid != "")
                                    {
                                        target = Regex.Replace(target, StringResources.Get(27252), "");
                                        target = target.Replace(StringResources.Get(27286), "");
                                        content = seg_id + StringResources.Get(27298) + full_match_tagid + StringResources.Get(27316) + target + StringResources.Get(27324);
                                    }
                                }
                                else if (ref_target_list[i][2] == StringResources.Get(18528))
                                {
                                    if (mt_tagid != "")
                                    {
                                        target = Regex.Replace(target, StringResources.Get(27252), "");
                                        target = target.Replace(StringResources.Get(27286), "");
                                        content = seg_id + StringResources.Get(27298) + mt_tagid + StringResources.Get(27316) + target + StringResources.Get(27324);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (original != content) // 如果取代過
            {
                return content;
            }
            else
            {
                return m.Value.ToString();
            }
        }

        /// <summary>
        /// Returns a two-item list of edited content and mark id, or an empty list when color is
        /// empty or filetype matches none of the three known types.
        /// </summary>
        private List<string> addFontColor(string filetype, string content, string color, string colorcode)
        {
            List<string> list = new List<string>();
            string tagid = "";
            string markid = "";
            List<int> int_font_styles = new List<int>();
            List<int> int_marks = new List<int>();

            // 取得檔案中的最大 id 值
            MatchCollection f = Regex.Matches(content, fmtpattern, ro);
            if (f.Count > 0)
            {
                foreach (Match fm in f)
                {
                    // int.Parse throws a FormatException if group 1 is not a whole number, and
                    // that aborts the whole file.
                    int_font_styles.Add(int.Parse(fm.Groups[1].Value.ToString()));
                }
            }
            MatchCollection n = Regex.Matches(content, tagpattern, ro);
            if (n.Count > 0)
            {
                foreach (Match tm in n)
                {
                    int_marks.Add(int.Parse(tm.Groups[1].Value.ToString()));
                }
            }

            if (color != "")
            {
                // The three branches follow the same steps and differ only in the strings that
                // build the style and the mark.
                if (filetype == StringResources.Get(27108))
                {
                    string new_font_style;
                    bool exists = false;

                    string look_font_style = StringResources.Get(27476) + color + StringResources.Get(27436);
                    // If a style for this color already exists, its id from the first match is
                    // reused and no second style is inserted.
                    MatchCollection m = Regex.Matches(content, look_font_style, ro);
                    if (m.Count > 0)
                    {
                        tagid = m[0].Groups[1].Value.ToString();
                        exists = true;
                    }
                    else
                    {
                        // A file with no existing style ids gets style id 1.
                        tagid = (int_font_styles.DefaultIfEmpty(0).Max() + 1).ToString();
                    }

                    new_font_style = StringResources.Get(27574) + tagid + StringResources.Get(27604) + color + StringResources.Get(27436);
                    // This default mark carries no mark id and is used when the file has no marks
                    // yet; markid then stays empty unless the fallback below sets it.
                    string add_mark1 = StringResources.Get(27664) + colorcode + StringResources.Get(27926) + colorcode + StringResources.Get(28314) + colorcode + StringResources.Get(28482) + tagid + StringResources.Get(28674);


                    if (int_marks.Count > 0)
                    {
                        // Example: mark ids 2 and 5 give markid "6", and the numbered form of the
                        // mark replaces the default.
                        markid = (int_marks.Max() + 1).ToString();
                        add_mark1 = StringResources.Get(28718) + markid + StringResources.Get(28740) + colorcode + StringResources.Get(27926) + colorcode + StringResources.Get(28314) + colorcode + StringResources.Get(28482) + tagid + StringResources.Get(28870);
                    }

                    // 加入新的屬性值
                    if(!exists)
                    {
                        // String.Replace inserts the style before every occurrence of the anchor,
                        // not just the first; if the anchor is missing, the style is silently not
                        // added.
                        content = content.Replace(StringResources.Get(28892), new_font_style + StringResources.Get(28892));
                    }

                    // The mark goes before the first anchor if present, otherwise before the
                    // second anchor, and in that case markid is overwritten with a fixed resource
                    // value.
                    if (content.Contains(StringResources.Get(28918)))
                    {
                        content = content.Replace(StringResources.Get(28918), add_mark1 + StringResources.Get(28918));
                    }
                    else
                    {
                        content = content.Replace(StringResources.Get(28944), add_mark1 + StringResources.Get(28944));
                        markid = StringResources.Get(12228);
                    }

                    // The order matters: callers read index 0 as content and index 1 as the mark
                    // id.
                    list.Add(content);
                    list.Add(markid);
                }
                else if (filetype == StringResources.Get(27120))
                {
                    string new_font_style;
                    bool exists = false;

                    string look_font_style = StringResources.Get(29466) + color + StringResources.Get(27436);
                    MatchCollection m = Regex.Matches(content, look_font_style, ro);
                    if (m.Count > 0)
                    {
                        tagid = m[0].Groups[1].Value.ToString();
                        exists = true;
                    }
                    else
                    {
                        // Same rule as above: with no style ids the new style gets id 1.
                        tagid = (int_font_styles.DefaultIfEmpty(0).Max() + 1).ToString();
                    }

                    new_font_style = StringResources.Get(27574) + tagid + StringResources.Get(29976) + color + StringResources.Get(27436);
                    // This mark uses the color code once, while the first type inserts it three
                    // times.
                    string add_mark1 = StringResources.Get(30448) + colorcode + StringResources.Get(30694) + tagid + StringResources.Get(28674);

                    if (int_marks.Count > 0)
                    {
                        markid = (int_marks.Max() + 1).ToString();
                        add_mark1 = StringResources.Get(28718) + markid + StringResources.Get(31080) + colorcode + StringResources.Get(30694) + tagid + StringResources.Get(28870);
                    }

                    // 加入新的屬性值
                    if (!exists)
                    {
                        content = content.Replace(StringResources.Get(28892), new_font_style + StringResources.Get(28892));
                    }

                    if (content.Contains(StringResources.Get(28918)))
                    {
                        content = content.Replace(StringResources.Get(28918), add_mark1 + StringResources.Get(28918));
                    }
                    else
                    {
                        content = content.Replace(StringResources.Get(28944), add_mark1 + StringResources.Get(28944));
                        markid = StringResources.Get(12228);
                    }

                    list.Add(content);
                    list.Add(markid);
                }
                else if (filetype == StringResources.Get(27132))
                {
                    string new_font_style;
                    bool exists = false;

                    string look_font_style = StringResources.Get(31348) + color + StringResources.Get(27436);
                    MatchCollection m = Regex.Matches(content, look_font_style, ro);
                    if (m.Count > 0)
                    {
                        tagid = m[0].Groups[1].Value.ToString();
                        exists = true;
                    }
                    else
                    {
                        tagid = (int_font_styles.DefaultIfEmpty(0).Max() + 1).ToString();
                    }

                    new_font_style = StringResources.Get(27574) + tagid + StringResources.Get(31512) + color + StringResources.Get(27436);
                    string add_mark1 = StringResources.Get(31638) + colorcode + StringResources.Get(31912) + colorcode + StringResources.Get(32478) + tagid + StringResources.Get(32774);
                    // This substitution runs on both the default and the numbered mark, so it is
                    // repeated after the mark is rebuilt.
                    add_mark1 = add_mark1.Replace(StringResources.Get(314), StringResources.Get(6674));

                    if (int_marks.Count > 0)
                    {
                        markid = (int_marks.Max() + 1).ToString();
                        // Same next-id rule as in the other branches, with this type's own mark
                        // strings.
                        add_mark1 = StringResources.Get(32818) + markid + StringResources.Get(32840) + colorcode + StringResources.Get(31912) + colorcode + StringResources.Get(32478) + tagid + StringResources.Get(32982);
                        add_mark1 = add_mark1.Replace(StringResources.Get(314), StringResources.Get(6674));
                    }

                    // 加入新的屬性值
                    if (!exists)
                    {
                        content = content.Replace(StringResources.Get(28892), new_font_style + StringResources.Get(28892));
                    }

                    if (content.Contains(StringResources.Get(28918)))
                    {
                        content = content.Replace(StringResources.Get(28918), add_mark1 + StringResources.Get(28918));
                    }
                    else
                    {
                        content = content.Replace(StringResources.Get(28944), add_mark1 + StringResources.Get(28944));
                        // As in the other branches, the fallback anchor forces markid to the fixed
                        // resource value, replacing any number computed above.
                        markid = StringResources.Get(12228);
                    }

                    list.Add(content);
                    list.Add(markid);
                }
            }
            // An empty list tells MarkColorInTargetSegment to leave both the content and that
            // color's mark id unchanged.
            return list;
        }
    }
}
