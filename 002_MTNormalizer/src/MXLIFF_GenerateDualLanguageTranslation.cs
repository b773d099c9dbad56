using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace MT_Normalizer
{
    /// <summary>
    /// Rewrites each trans-unit so its target text is followed by the matching target text from
    /// the reference file, keyed by the trans-unit id.
    /// </summary>
    public class MXLIFF_GenerateDualLanguageTranslation : Dispatcher8, IGenerateDualLanguageTranslation
    {
        Common common;
        private int totalnum;
        private string filename;
        private List<List<string>> targetlist;
        private RegexOptions ro;
        private string targetpattern;
        /// <summary>
        /// Generate DualLanguage Tranlsation for .mxliff file
        /// </summary>
        public string GenerateDualLanguageTranslation(string file)
        {
            filename = Path.GetFileName(file);
            string input = common.getFileContent(file);


            Regex r = new Regex(targetpattern, ro);
            // The same pattern is applied to the reference file, so the two files are paired
            // segment by segment through group 2.
            MatchCollection mc = Regex.Matches(input, targetpattern, ro);

            if (mc.Count > 0)
            {
                totalnum = mc.Count;
                string reffilecontent = common.getFileContent(reffile);
                targetlist = new List<List<string>>();
                MatchCollection mc2 = Regex.Matches(reffilecontent, targetpattern, ro);
                // The lookup list is filled only when both files hold the same number of segments;
                // otherwise it stays empty and every segment keeps its own text.
                if (mc2.Count == mc.Count)
                {
                    foreach (Match m2 in mc2)
                    {

                        string itemid = m2.Groups[2].Value.ToString();
                        string target = m2.Groups[4].Value.ToString();
                        List<string> templist = new List<string>();
                        templist.Add(itemid);
                        templist.Add(target);
                        targetlist.Add(templist);
                    }
                }
                input = r.Replace(input, new MatchEvaluator(ReplaceText));
            }

            SetStatusMessage(progress, filename);
            return input;
        }


        private string ReplaceText(Match m)
        {
            string match = m.Value.ToString();
            string tokenprefix = m.Groups[1].Value.ToString();
            string itemid = m.Groups[2].Value.ToString();

            string tokenstart = tokenprefix + m.Groups[3].Value.ToString();
            string untranslated = m.Groups[4].Value.ToString();
            string tokenend = m.Groups[5].Value.ToString();
            string find = untranslated;
            if (skiplockedseg)
            {
                // m:locked="true" in the start tag marks a locked segment; with skipping on, such a
                // segment is returned as it stands.
                if (tokenprefix.Contains(@"m:locked=""true"""))
                {
                    return match;
                }
            }
            // An empty segment body is never given reference text.
            if (untranslated != "")
            {
                string replace = untranslated;
                for (int i = 0; i < targetlist.Count; i++)
                {
                    if (itemid == targetlist[i][0])
                    {
                        string replacetext = targetlist[i][1];

                        // Segments whose id is listed as an exception get the reference
                        // text with tags stripped.
                        if (exceptionitems.Count > 0)
                        {
                            if (exceptionitems.Contains(itemid))
                            {
                                replacetext = common.StripTags(targetlist[i][1]);
                            }
                        }

                        // The separator is an escaped line break, so it stays text inside the XML,
                        // e.g. "Hello" becomes "Hello&lt;br/&gt;Hallo".
                        replace = untranslated + @"&lt;br/&gt;" + replacetext;
                        // Only the first reference segment with this id is used.
                        break;
                    }

                }
                find = replace;

            }

            if (match != tokenstart + find + tokenend)
            {
                return tokenstart + find + tokenend;
            }

            else
            {
                return match;
            }
        }

        public MXLIFF_GenerateDualLanguageTranslation()
        {
            common = new Common();

            totalnum = 0;
            filename = "";

            ro = RegexOptions.Singleline | RegexOptions.IgnoreCase;

            // Groups: 1 the trans-unit start tag, 2 its id, 3 from there through the first target
            // start tag, 4 the target text, 5 from </target> to </trans-unit>. Singleline lets a
            // unit span lines.
            targetpattern = @"(<trans-unit\b[^>]*?\sid=""([^""]*)""[^>]*>)((?:(?!</trans-unit>).)*?<target\b[^>/]*>)(.*?)(</target>.*?</trans-unit>)";
        }
    }
}
