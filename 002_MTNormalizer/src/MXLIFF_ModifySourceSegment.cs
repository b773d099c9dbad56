/*
 * Rewrites the text inside each bare source element of one file with find-and-replace rules and
 * returns the file text with those elements rebuilt. ModifySourceSegment reads the file, records
 * how many elements matched, and lets Regex.Replace call ReplaceText once per element. ReplaceText
 * skips segments that hit an exception item and applies the remaining rules one after another,
 * each working on the previous rule's output. Progress goes out through SetStatusMessage using the
 * shared counter and file name fields.
 */
using System.Text;
using System;
using System.Windows.Forms;
using System.Web.UI;
using System.IO;
using System.Text.RegularExpressions;

namespace MT_Normalizer
{
    public class MXLIFF_ModifySourceSegment : Dispatcher3, IModifySourceSegment
    {
        Common common;
        int totalnum;
        int tunum;
        string filename;
        RegexOptions ro;
        string pattern;
        public MXLIFF_ModifySourceSegment()
        {
            common = new Common();
            totalnum = 0;
            tunum = 0;
            ro = RegexOptions.IgnoreCase | RegexOptions.Singleline;
            // Only an opening tag written exactly as <source> matches, so a source tag that
            // carries attributes is left as it is.
            pattern = @"(<source>)(.*?)(</source>)";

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
                // Each match is swapped for ReplaceText's return value; everything between matches
                // is copied through.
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
            // An empty element skips both the exception check and the rules.
            if (cs != "")
            {
                exceptionFlag = common.hasExceptionalItem(cs, exceptionitems);
                
                string processResult = cs;
                if (!exceptionFlag)
                {
                    if (replaceitems.Count > 0)
                    {
                        // Worked example: with 4 rules halfcount is 2, so status "1" is sent at k
                        // = 0 and k = 2 and status "0" at k = 3.
                        int halfcount = replaceitems.Count / 2;
                        for (int k = 0; k < replaceitems.Count; ++k)
                        {
                            char[] ch = { '\t' };
                            // Fields are split on tabs only and are not trimmed, so spaces in the
                            // find text count in the match.
                            string[] items = replaceitems[k].Split(ch);

                            if (items.Length >= 3)
                            {
                                if (items[2] == "1")
                                {
                                    // Mode "1" is a plain, case-sensitive substring replacement of
                                    // every occurrence.
                                    processResult = processResult.Replace(items[0], items[1]);
                                }
                                else if (items[2] == "0")
                                {
                                    // Mode "0" runs the find field as a pattern with the same
                                    // IgnoreCase and Singleline options as the element pattern.
                                    processResult = Regex.Replace(processResult, items[0], items[1], ro);
                                }
                                else
                                {
                                    PublicElement.Errortext = MultiLanguage.GetString("errormessage5");
                                }
                            }

                            if (tunum % 10 == 0)
                            {
                                if (halfcount > 0)
                                {
                                    // The last rule is excluded here because the next check sends
                                    // status "0" for it.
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
                // The rebuilt element is returned only when the rules changed something; otherwise
                // the original match text goes back.
                if (txt != txt_front + processResult + "</source>")
                {
                    return txt_front + processResult + "</source>";
                }
            }
            return txt;


           

        }

    }
}
