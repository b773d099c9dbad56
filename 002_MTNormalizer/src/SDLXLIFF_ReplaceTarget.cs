using System.IO;
using System.Text.RegularExpressions;
using System;
using MT_Normalizer.Properties;

namespace MT_Normalizer
{
    /// <summary>
    /// Normalizes target text in a SDLXLIFF file. Each matched trans-unit is rebuilt through
    /// ReplaceText, and any mrk parts inside it go through SubReplaceText.
    /// </summary>
    public class SDLXLIFF_ReplaceTarget : Dispatcher1, INormalizeMTTargetSegment
    {
        Common common;
        private string seginfo;
        private int totalnum;
        private int tunum;
        private string filename;
        private RegexOptions ro;
        private string targetpattern;
        private string segpattern;

        public SDLXLIFF_ReplaceTarget()
        {
            common = new Common();
            totalnum = 0;
            tunum = 0;
            filename = "";
            // file match rule
            ro = RegexOptions.IgnoreCase | RegexOptions.Singleline;
            // Singleline lets dot cross line breaks, so one match can cover a whole multi-line
            // trans-unit. The lazy quantifiers stop each match at the nearest closing tag.
            // Group 1 is the target, group 2 the rest of the unit (its sdl:seg-defs).
            targetpattern = @"<target>(.*?)</target>(.*?)</trans-unit>";
            // Group 1 is the mrk start tag, group 2 its mid, group 3 the segment text.
            segpattern = @"(\s*\<mrk mtype=""seg"" mid=""([^""]*)""\>)(.*?)\</mrk\>";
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
            // This separate match pass only counts units for the status text. The actual rewriting
            // is done by re.Replace below.
            MatchCollection matches = Regex.Matches(newinput, targetpattern, ro);
            if (matches.Count > 0)
            {
                totalnum = matches.Count;
                newinput = re.Replace(newinput, ReplaceText);
            }
            // This status line always runs, even with no matches. In that case totalnum keeps its
            // previous value, which is 0 for a new instance.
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
            // tunum is never reset in this class, so a reused instance keeps counting from the
            // last file.
            tunum += 1;
            string oritargetsegment = m.Value.ToString();    // orignial target segment
            seginfo = m.Groups[2].Value.ToString();          // segment info
            string target = m.Groups[1].Value.ToString();   // restored target segment
            Regex re = new Regex(segpattern, ro);
            target = re.Replace(target, SubReplaceText);
            if (oritargetsegment != Resources.MT2 + target +Resources.MT3+ seginfo + Resources.MT5)
            {
                return Resources.MT2 + target + Resources.MT3 + seginfo + Resources.MT5;
            }
            else
                return oritargetsegment;
        }

        /// <summary>
        /// Replace mrk segment with normalized segment
        /// </summary>
        /// <param name="m">mrk segment</param>
        /// <returns>normalized mrg segment</returns>
        private string SubReplaceText(Match m)
        {
            string mrksegment = m.Value.ToString();
            string mrkheader = m.Groups[1].Value.ToString();
            string mid = m.Groups[2].Value.ToString();
            string targetpart = m.Groups[3].Value.ToString();   // restored target segment
            bool isexception = false;
            // skip segment if it is in containconf
            if (skiplockedseg)
            {
                // The lookup is built around this mrk's id and tested against the outer unit's
                // seginfo. When it matches, the segment is returned untouched.
                if (common.VerifyText(this.seginfo, Resources.MT6 + mid + Resources.MT7))
                {
                    return mrksegment;
                }
            }
            // is it on exception list ?
            if (exceptionitems.Count > 0)
            {
                for (int i = 0; i < exceptionitems.Count; i++)
                {
                    // Blank exception entries are skipped. Without this, Contains("") would be
                    // true and every segment would count as an exception.
                    if (exceptionitems[i] != "")
                    {
                        if (targetpart.Contains(exceptionitems[i]))
                        {
                            isexception = true;
                            break;
                        }
                    }
                }
            }
            string normalizedseg = targetpart;
            if (!isexception)
            {
                // this should be before all other processings
                if (replaceitems.Count > 0)
                {
                    // Progress runs only on every 10th unit. It fires at i = 0 and i = halflen,
                    // and again at the last item. Example: with 10 items, halflen is 5, so
                    // messages go out at i = 0, 5 and 9. With 1 item, halflen is 0 and only the
                    // last-item message runs.
                    int halflen = replaceitems.Count / 2;
                    for (int i = 0; i < replaceitems.Count; i++)
                    {
                        // Each item is "find<TAB>replace<TAB>REP|REGEX". Lines with fewer than
                        // three fields are ignored. Items are applied in list order, so each one
                        // sees the output of the one before.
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
            // The rebuilt string is returned only when it differs. Otherwise the matched text is
            // kept as it was.
            if (mrksegment != mrkheader + normalizedseg + Resources.MT4)
            {
                return mrkheader + normalizedseg + Resources.MT4;
            }
            else return mrksegment;
        }


    }
}
