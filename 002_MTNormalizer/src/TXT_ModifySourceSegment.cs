/*
 * Applies the replacement rules to a plain text file as one whole string and returns the result.
 * First the exception items are filtered into a list of text and two integer fields. That list
 * goes only to pattern rules, which run through common.replaceTextsInString. Literal rules use
 * plain string replacement and ignore the exceptions. A status message follows each rule, and
 * badly formed rules record an error text without stopping the run.
 */
using System.Collections.Generic;
using System.Text;
using System;
using System.Windows.Forms;
using System.Web.UI;
using System.IO;

namespace MT_Normalizer
{
    public class TXT_ModifySourceSegment : Dispatcher3, IModifySourceSegment
    {
        Common common;
        public TXT_ModifySourceSegment()
        {
            common = new Common();


        }
        public string ModifySourceSegment(string file)
        {
            string filename = Path.GetFileName(file);
            string filecontent = common.getFileContent(file);
          
            
            char[] ch = { '\t' };
            // Each kept entry holds the trimmed exception text followed by its two integer fields.
            List<List<string>> midifyExceptionitems = new List<List<string>>();
            if (exceptionitems.Count > 0)
            {
                for (int k = 0; k < exceptionitems.Count; ++k)
                {
                    string[] items = exceptionitems[k].Split(ch);
                    if (items.Length >= 3)
                    {
                        // An exception entry needs at least three fields, and its second and third
                        // fields must pass common.isInteger; any other entry is dropped without an
                        // error.
                        if ((common.isInteger(items[1].Trim()) && common.isInteger(items[2].Trim()) == true))
                        {

                            List<string> temp = new List<string>();
                            temp.Add(items[0].Trim());
                            temp.Add(items[1].Trim());
                            temp.Add(items[2].Trim());
                            midifyExceptionitems.Add(temp);
                        }
                    }
                }
            }
            for (int k = 0; k < replaceitems.Count; ++k)
            {
                string[] items = replaceitems[k].Split(ch);
                if (items.Length >= 3)
                {
                    // All of the first three fields must be non-blank after trimming, so a rule
                    // with an empty replacement is rejected with the error text rather than
                    // deleting text.
                    if ((items[0].Trim() != "") && (items[1].Trim() != "") && (items[2].Trim() != ""))
                    {

                        if (items[2].Trim() == "0")
                        {
                            // A mode "0" rule with fewer than five fields is passed over without
                            // recording an error.
                            if (items.Length >= 5)
                            {
                                if ((items[3].ToLower().Trim() == "true" || items[3].ToLower().Trim() == "false"))
                                {
                                    if ((items[4].ToLower().Trim() == "true" || items[4].ToLower().Trim() == "false"))
                                    {
                                        // The 1-based rule number goes along with the filtered
                                        // exception list; the flags go over as "1" (true) or "2" (false).
                                        filecontent = common.replaceTextsInString(filecontent, items[0], items[1], items[3].ToLower().Trim() == "true" ? "1" : "2", items[4].ToLower().Trim() == "true" ? "1" : "2", (k + 1).ToString(), midifyExceptionitems);
                                    }
                                    else
                                    {
                                        PublicElement.Errortext = MultiLanguage.GetString("errormessage5");
                                    }
                                }
                                else
                                {
                                    PublicElement.Errortext = MultiLanguage.GetString("errormessage5");
                                }
                            }
                        }
                        else if (items[2].Trim() == "1")
                        {
                            // Literal replacement uses the untrimmed find and replacement fields
                            // and does not consult the exception list.
                            filecontent = filecontent.Replace(items[0], items[1]);
                        }
                        else
                        {
                            // Any mode other than "0" or "1" records the error text, and the loop
                            // moves on to the next rule.
                            PublicElement.Errortext = MultiLanguage.GetString("errormessage5");
                        }
                    }
                    else
                    {
                        PublicElement.Errortext = MultiLanguage.GetString("errormessage5");
                    }
                }
                else
                {
                    PublicElement.Errortext = MultiLanguage.GetString("errormessage5");
                }


                // Progress is reported after every rule, valid or not; for example, with 4 rules
                // the messages carry 1/4, 2/4, 3/4 and 4/4.
                SetStatusMessage((k + 1).ToString(), replaceitems.Count.ToString(),filename, progress);

            }
            return filecontent;


        }

    }
}
