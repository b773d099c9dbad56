using System;
using System.IO;
using System.Text.RegularExpressions;
using MT_Normalizer.Properties;

namespace MT_Normalizer
{
    /// <summary>
    /// Normalizes target text in an MQXLIFF file. It follows the same flow as the MXLIFF handler.
    /// </summary>
    public class MQXLIFF_ReplaceTarget : Dispatcher1, INormalizeMTTargetSegment
    {
        Common common;
        int totalnum;
        int tunum;
        string filename;
        private RegexOptions ro;
        private string targetpattern;

        public MQXLIFF_ReplaceTarget()
        {
            common = new Common();
            totalnum = 0;
            tunum = 0;
            filename = "";
            // file match rule
            ro = RegexOptions.IgnoreCase | RegexOptions.Singleline;
            // Group 1 is the trans-unit start tag, group 2 the rest up to the target text, group
            // 3 the target text without its leading spaces. Group 4 is the closing target tag,
            // which is reused as the footer.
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
            // tunum keeps counting across files when the same instance is reused.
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
                // Units whose start tag holds a lock marker (MT9, or memoQ's own) are left exactly
                // as matched.
                if (tustarttag.Contains(Resources.MT9) || tustarttag.Contains("mq:locked=\"locked\""))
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
                        // Blank exception entries are skipped, since Contains("") is always true.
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
                        // Progress runs on every 10th unit at i = 0, at i = halflen and at the
                        // last item. Example: 10 items give messages at 0, 5 and 9.
                        int halflen = replaceitems.Count / 2;
                        for (int i = 0; i < replaceitems.Count; i++)
                        {
                            // The item format is "find<TAB>replace<TAB>REP|REGEX". The order
                            // matters, because each item rewrites the result of the one before.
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
                // The unit is rebuilt only on change. Otherwise the matched text is kept.
                if (oritransunit != header + normalizedseg + footer)
                {
                    return header + normalizedseg + footer;
                }
            }
            return oritransunit;
        }
    }
}
