/*
 * Rewrites the seg-source text of each trans-unit in one file with the find-and-replace rules and
 * returns the whole file text. ModifySourceSegment matches whole trans-units and hands each to
 * ReplaceText. ReplaceText splits the unit at its first closing seg-source tag, runs
 * SubReplaceText over the seg-source part only, and reattaches the rest unchanged. SubReplaceText
 * checks the exception items, applies the tab-separated rules in order, and reports progress every
 * tenth unit. The unit counter and the tail of the current unit live in fields shared by these
 * calls.
 */
using System.Text;
using System;
using System.Windows.Forms;
using System.Web.UI;
using System.IO;
using System.Text.RegularExpressions;

namespace MT_Normalizer
{
    public class SDLXLIFF_ModifySourceSegment : Dispatcher3, IModifySourceSegment
    {
        Common common;
        /// <summary>
        /// Holds the part of the current trans-unit after the first closing seg-source tag;
        /// ReplaceText sets it before each use.
        /// </summary>
        string seginfo;
        int totalnum;
        int tunum;
        string filename;
        RegexOptions ro;
        string sourcepattern;
        string segpattern;
        public SDLXLIFF_ModifySourceSegment()
        {
            common = new Common();
            totalnum = 0;
            tunum = 0;
            filename = "";
            ro = RegexOptions.IgnoreCase | RegexOptions.Singleline;
            // Lazy matching with Singleline lets one match span line breaks. Group 1 runs to the
            // first closing seg-source tag and group 2 on to the next closing trans-unit tag.
            sourcepattern = @"<trans-unit(.*?</seg-source>)(.*?)</trans-unit>";       
            // Only an opening tag written exactly as <seg-source> matches, so content behind a
            // seg-source tag with attributes is not rewritten.
            segpattern = @"(<seg-source>)(.*?)(</seg-source>)";
            
        }
        public string ModifySourceSegment(string file)
        {
            filename = Path.GetFileName(file);
            string txt = common.getFileContent(file);
           
            Regex reg = new Regex(sourcepattern, ro);


            MatchCollection mc = Regex.Matches(txt, sourcepattern, ro);
            if (mc.Count > 0)
            {
                totalnum = mc.Count;
                // Text outside trans-units is copied through; each unit is replaced by
                // ReplaceText's result.
                txt = reg.Replace(txt, new MatchEvaluator(this.ReplaceText));
            }
            
          
            SetStatusMessage("0", totalnum.ToString(),filename, progress);
            return txt;
        }

        private string ReplaceText(Match m){
                // Counts trans-units rather than seg-source matches, and SubReplaceText reads it
                // to space out its progress reports.
                tunum++;
                string txtsegment = m.Value.ToString();
                string txt = m.Groups[1].Value.ToString();
            seginfo = m.Groups[2].Value.ToString();
            
                Regex reg = new Regex(segpattern, ro);
                // Only group 1 is searched, so target text and anything after the first closing
                // seg-source tag are never rewritten.
                txt = reg.Replace(txt, new MatchEvaluator(this.SubReplaceText));
                // The unit is rebuilt by putting back the "<trans-unit" prefix, which the pattern
                // matches but does not capture.
                if (txtsegment != "<trans-unit" + txt + seginfo + "</trans-unit>")
                {
                    return "<trans-unit" + txt + seginfo + "</trans-unit>";
                }
                else
                {
                    return txtsegment;
                }
            
       
        }

        private string SubReplaceText(Match m)
        {
           
            string txt = m.Value.ToString();

            string txt_front = m.Groups[1].Value.ToString();
            string txt_inner = m.Groups[2].Value.ToString();
            string txt_rear = m.Groups[3].Value.ToString();

            // Unlike the source-element classes, there is no empty check here, so an empty
            // seg-source still goes through the exception check and the rules.
            bool exceptionFlag = common.hasExceptionalItem(txt_inner, exceptionitems);
            string processResult = txt_inner;
            if (!exceptionFlag)
            {

                if (replaceitems.Count > 0)
                {
                  
                    // Worked example: with 3 rules halfcount is 1, so k = 0 and k = 1 send status
                    // "1" and k = 2 sends "0"; with a single rule halfcount is 0 and the guard
                    // below prevents a division by zero.
                    int halfcount = replaceitems.Count / 2;
                    for (int k = 0; k < replaceitems.Count; ++k)
                    {
                        char[] ch = { '\t' };
                        // Each rule is find, replacement and mode, split on tabs; entries with
                        // fewer than three fields are passed over.
                        string[] items = replaceitems[k].Split(ch);

                        if (items.Length >= 3)
                        {
                            if (items[2] == "1")
                            {
                                processResult = processResult.Replace(items[0], items[1]);
                            }
                            else if (items[2] == "0")
                            {

                                // The seg-source content usually holds inline markup as raw XML,
                                // which a mode "0" pattern can also match and alter.
                                processResult = Regex.Replace(processResult, items[0], items[1], ro);
                            }
                            else
                            {
                                // The loop does not stop on a bad mode; it records the error text
                                // and continues.
                                PublicElement.Errortext = MultiLanguage.GetString("errormessage5");
                            }
                        }

                        if (tunum % 10 == 0)
                        {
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
            // Returns the rebuilt element only when it differs; the outer tags are reused exactly
            // as they were matched.
            if (txt != txt_front + processResult + txt_rear)
            {
                return txt_front + processResult + txt_rear;
            }
            else
            {
                return txt;
            }

        }

    }
}
