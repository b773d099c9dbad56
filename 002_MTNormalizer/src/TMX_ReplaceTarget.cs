using System;
using System.IO;
using System.Text.RegularExpressions;
using MT_Normalizer.Properties;

namespace MT_Normalizer
{
    /// <summary>
    /// Normalizes the target language text in a TMX file. The second tuv in each tu is taken as the
    /// target.
    /// </summary>
    public class TMX_ReplaceTarget : Dispatcher1, INormalizeMTTargetSegment
    {
        Common common;
        int totalnum;
        int tunum;
        string filename;
        RegexOptions ro;
        private string tupattern;

        public TMX_ReplaceTarget()
        {
            common = new Common();
            totalnum = 0;
            tunum = 0;
            filename = "";
        
            // file match rule
            ro = RegexOptions.IgnoreCase | RegexOptions.Singleline;
            // The pattern skips the first tuv and captures the seg of the second one: group 1 is
            // the tu up to the seg text, group 2 the text without the spaces around it, group 3
            // the rest of the tu.
            tupattern = @"(\s*<tu\b[^>]*>(?:(?!</tu>).)*?<tuv [^>]*>(?:(?!</tu>).)*?<tuv [^>]*>(?:(?!</tu>).)*?<seg>\s*)((?:(?!</seg>).)+?)(\s*</seg>(?:(?!</tu>).)*</tu>)";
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

            Regex re = new Regex(tupattern, ro);
            // This match pass only counts units for the status message.
            MatchCollection matches = Regex.Matches(newinput, tupattern, ro);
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
            tunum += 1;
            string oritransunit = m.Value.ToString();    // orignial trans-unit
            string header = m.Groups[1].Value.ToString();     // trans-unit header
            string targetseg = m.Groups[2].Value.ToString();   // restored target segment
            string footer = m.Groups[3].Value.ToString();
            // This class has no locked-segment or empty-segment check. Every matched unit goes
            // through exceptions and replacements.
            string normalizedseg = targetseg;
            bool isexception = false;
            
            // is it on exception list ?
            if (exceptionitems.Count > 0)
            {
                for (int i = 0; i < exceptionitems.Count; i++)
                {
                    // Blank exception entries are skipped, since Contains("") would match every
                    // segment.
                    if (exceptionitems[i] != "")
                    {
                        if (normalizedseg.Contains(exceptionitems[i]))
                        {
                            isexception = true;
                            break;
                        }
                    }
                }
            }
            if (!isexception)
            {
                if (replaceitems.Count > 0)
                {
                    // Example: 10 items on every 10th unit give status messages at i = 0, 5 and 9.
                    // With fewer than 2 items, only the last-item message is sent.
                    int halflen = replaceitems.Count / 2;
                    for (int i = 0; i < replaceitems.Count; i++)
                    {
                        // The item format is "find<TAB>replace<TAB>REP|REGEX". The items are
                        // applied in order, and lines with fewer than three fields are skipped.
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
            // The unit is rebuilt only when it changed. Otherwise the matched text is returned.
            if (oritransunit != header + normalizedseg + footer)
                {
                    return header + normalizedseg + footer;
                }
            else return oritransunit;
            
        }
    }
}
