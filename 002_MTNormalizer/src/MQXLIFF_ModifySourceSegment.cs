/*
 * Rewrites the text inside each memoQ-style source element of one file with a list of
 * find-and-replace rules and returns the whole file text with those elements rebuilt.
 * ModifySourceSegment reads the file, counts the source elements for the closing status message,
 * and passes each match to ReplaceText through Regex.Replace. ReplaceText leaves a segment alone
 * when it hits an exception item. Otherwise it applies the tab-separated rules in list order and
 * reports progress. The counters and file name are fields that both methods share.
 */
using System.Text;
using System;
using System.Windows.Forms;
using System.Web.UI;
using System.IO;
using System.Text.RegularExpressions;

namespace MT_Normalizer
{
    public class MQXLIFF_ModifySourceSegment : Dispatcher3, IModifySourceSegment
    {
        Common common;
        /// <summary>
        /// Number of source elements found in the file, sent as the total in the final status
        /// message.
        /// </summary>
        int totalnum;
        /// <summary>
        /// Counts the matches handed to ReplaceText; it drives the progress report on every tenth
        /// segment.
        /// </summary>
        int tunum;
        string filename;
        RegexOptions ro;
        string pattern;
        public MQXLIFF_ModifySourceSegment()
        {
            common = new Common();
            totalnum = 0;
            tunum = 0;
            ro = RegexOptions.IgnoreCase | RegexOptions.Singleline;
            // Lazy Singleline matching gives one match per source element, even across line
            // breaks. memoQ writes the source tag with attributes (xml:space="preserve").
            pattern = @"(<source[^>]*>)(.*?)(</source>)";

        }
        public string ModifySourceSegment(string file)
        {
            string filecontent = "";
            filename = Path.GetFileName(file);
            Regex reg = new Regex(pattern, ro);
            
            string txt = common.getFileContent(file);
            MatchCollection mc = Regex.Matches(txt, pattern, ro);
            if (mc.Count > 0)
            {
                totalnum = mc.Count;
                // Text outside source elements passes through unchanged; only what ReplaceText
                // returns for each match is substituted.
                filecontent = reg.Replace(txt, new MatchEvaluator(this.ReplaceText));

            }
          
            SetStatusMessage("0", totalnum.ToString(),filename, progress);
            return filecontent;

        }


        private string ReplaceText(Match m)
        {
            bool exceptionFlag = false;
            tunum++;
            string txt = m.Value.ToString();
            string txt_front = m.Groups[1].Value.ToString();
            string cs = m.Groups[2].Value.ToString();
            
            // An empty source element is returned as matched, with no rules applied and no
            // progress reported.
            if (cs != "")
            {
               // One exception hit exempts the whole segment from every rule, not just from the
               // rule it resembles.
               exceptionFlag = common.hasExceptionalItem(cs, exceptionitems);
                string processResult = cs;
                if (!exceptionFlag)
                {
                    if (replaceitems.Count > 0)
                    {
                      
                        // Worked example: with 5 rules halfcount is 2, so on a tenth segment
                        // status "1" goes out at k = 0 and k = 2, and k = 4, the last rule, sends
                        // "0" instead.
                        int halfcount = replaceitems.Count / 2;
                        for (int k = 0; k < replaceitems.Count; ++k)
                        {
                            char[] ch = { '\t' };
                            // A rule reads find, replacement and mode, separated by tabs; a rule
                            // with fewer than three fields is skipped without an error.
                            string[] items = replaceitems[k].Split(ch);

                            if (items.Length >= 3)
                            {
                                if (items[2] == "1")
                                {
                                    processResult = processResult.Replace(items[0], items[1]);
                                }
                                else if (items[2] == "0")
                                {
                                    // The inner text still holds inline tags as raw XML, so a mode
                                    // "0" pattern can match and change markup as well as words.
                                    processResult = Regex.Replace(processResult, items[0], items[1], ro);
                                }
                                else
                                {
                                    // An unknown mode only records the error text, and the loop
                                    // goes on with the next rule.
                                    PublicElement.Errortext = MultiLanguage.GetString("errormessage5");
                                }
                            }

                            if (tunum % 10 == 0)
                            {
                                // This guard keeps k % halfcount from dividing by zero when there
                                // is only one rule.
                                if (halfcount > 0)
                                {
                                    if ((k % halfcount == 0) && (k != replaceitems.Count - 1))
                                    {
                                        SetStatusMessage("1", tunum.ToString(),filename, progress);
                                    }

                                }
                                if (k == replaceitems.Count - 1)
                                {
                                    SetStatusMessage("0", tunum.ToString(),filename, progress);
                                }
                            }



                        }
                    }

                }
                if (txt != txt_front + processResult + "</source>")
                {
                    return txt_front + processResult + "</source>";
                }
            }
            return txt;


          

        }

    }
}
