using System.IO;
using System.Text.RegularExpressions;
using System;
using MT_Normalizer.Properties;

namespace MT_Normalizer
{
    /// <summary>
    /// Normalizes target text in an MXLIFF file, one trans-unit at a time.
    /// </summary>
    public class MXLIFF_ReplaceTarget : Dispatcher1, INormalizeMTTargetSegment
    {
        Common common;
        int totalnum;
        int tunum;
        string filename;
        RegexOptions ro;
        private string targetpattern;

        public MXLIFF_ReplaceTarget()
        {
            common = new Common();
            totalnum = 0;
            tunum = 0;
            filename = "";
            // file match rule
            ro = RegexOptions.IgnoreCase | RegexOptions.Singleline;
            // Group 1 is the trans-unit start tag (with m:locked), group 2 the rest up to the
            // target text, group 3 the target text without its leading spaces. Group 4 is the
            // closing target tag, which is reused as the footer.
            targetpattern = @"(\s*<trans-unit[^>]*>)((?:(?!</trans-unit>).)+?<target\b[^>]*?(?<!/)>\s*)((?:(?!</target>).)+?)(</target>)";
        }
    
        /// <summary>
        /// Replace targetsegment with normalized 
        /// </summary>
        /// <param name="file">original file path</param>
        /// <returns>normalized file string</returns>
        public string ReplaceTargetSegment(string file)
        {
            filename = Path.GetFileName(file);
            string newinput = common.getFileContent(file);

            Regex re = new Regex(targetpattern, ro);
            // This match pass only counts units for the final status message.
            MatchCollection matches = Regex.Matches(newinput, targetpattern, ro);
            if (matches.Count > 0)
            {
                totalnum = matches.Count;
                newinput = re.Replace(newinput, ReplaceText);
            }
            SetStatusMessage(Resources.MT1, totalnum.ToString(), filename, progress);

            return newinput;

        }

        /// <summary>
        /// Replace target segment text with normalized text
        /// </summary>
        /// <param name="m">target and mrk segment</param>
        /// <returns>replaced target segment </returns>
        private string ReplaceText(Match m)
        {
            // tunum is not reset between files when an instance is reused.
            tunum += 1;
            string oritransunit = m.Value.ToString();    // orignial trans-unit
            string tustarttag = m.Groups[1].Value.ToString();     // trans-unit start tag
            string header = tustarttag + m.Groups[2].Value.ToString();     // trans-unit header
            string targetseg = m.Groups[3].Value.ToString();   // restored target segment
            string footer = m.Groups[4].Value.ToString();
            bool isexception = false;
            // skip segment if it is in containconf
            if (skiplockedseg)
            {
                // Units whose captured value contains the resource marker are treated as locked
                // and are returned unchanged.
                if (tustarttag.Contains(Resources.MT9))
                    return oritransunit;
            }
            // all processings will skip when seg is empty
            if (targetseg != "")
            {
                // is it on exception list ?
                if (exceptionitems.Count > 0)
                {
                    for (int i = 0; i < exceptionitems.Count; i++)
                    {
                        // Blank exception entries are ignored, because Contains("") would match
                        // every segment.
                        if (exceptionitems[i] != "")
                        {
                            if (targetseg.Contains(exceptionitems[i]))
                            {
                                isexception = true;
                                break;
                            }
                        }
                    }
                }
                string normalizedseg = targetseg;
                if (!isexception)
                {
                    if (replaceitems.Count > 0)
                    {
                        // Example: 10 items on every 10th unit give status messages at i = 0, 5
                        // and 9. With fewer than 2 items, only the last-item message runs.
                        int halflen = replaceitems.Count / 2;
                        for (int i = 0; i < replaceitems.Count; i++)
                        {
                            // The item format is "find<TAB>replace<TAB>REP|REGEX". The items are
                            // applied in order and chain their results.
                            var temp = replaceitems[i].Split('\t');
                            if (temp.Length >= 3)
                            {
                                // string replace
                                if (temp[2] == "REP")
                                    normalizedseg = normalizedseg.Replace(temp[0], temp[1]);
                                // regex replace
                                else if (temp[2] == "REGEX")
                                    normalizedseg = Regex.Replace(normalizedseg, temp[0], temp[1]);
                                else
                                {
                                    PublicElement.Errortext = MultiLanguage.GetString(Resources.MT8);
                                }
                            }
                            // if i reach to halflen, set status message once
                            if (tunum % 10 == 0)
                            {
                                if (halflen > 0)
                                {
                                    if (i % halflen == 0 && i != replaceitems.Count - 1)
                                    {
                                        SetStatusMessage(Resources.MT10, tunum.ToString(), filename, progress);
                                    }
                                }
                                // if reached to last item, set status message once
                                if (i == replaceitems.Count - 1)
                                {
                                    SetStatusMessage(Resources.MT1, tunum.ToString(), filename, progress);
                                }
                            }
                        }
                    }

                    // do excuting only during main dialog
                    if (customfile == "")
                    {
                        // normalize punctuation
                        normalizedseg = common.CTReplaceTargetSegment(normalizedseg, addspace, langpair);
                    }
                }
                // The unit is rebuilt only when the text changed. Otherwise the original match is
                // returned.
                if (oritransunit != header + normalizedseg + footer)
                {
                    return header + normalizedseg + footer;
                }
            }
            return oritransunit;
        }


    }
}
