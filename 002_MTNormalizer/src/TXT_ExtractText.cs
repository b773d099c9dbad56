/*
 * Runs a list of tab-separated regex rules over the text of one file and collects each match as a
 * row of strings. ExtractText reads the file and optionally strips tags. It then checks each rule
 * line from ruleitems and passes valid ones to ExtractString, which picks the RegexOptions,
 * matches, and appends rows to the shared resultlist. Invalid lines only set
 * PublicElement.Errortext and are skipped, and progress is sent through SetStatusMessage after
 * each rule.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using System.Data;
using System.Windows.Forms;



namespace MT_Normalizer
{
    public class TXT_ExtractText : Dispatcher4, IExtractText
    {
        Common common;
        string filename;
        /// <summary>
        /// Each row has seven strings: full file path, the pattern as written, group number, the
        /// two flag strings, the cleaned match text and the context, which is empty in this class;
        /// the list is created once and only appended to.
        /// </summary>
        System.Collections.Generic.List<System.Collections.Generic.List<string>> resultlist;
        /// <summary>
        /// The constructor sets IgnoreCase | Singleline, but every ExtractString call replaces it
        /// before matching, so the options in use come from the rule's flags.
        /// </summary>
        RegexOptions ro;
        public TXT_ExtractText()
        {
            MT_Normalizer.Runtime1.PreCheck();
            common = new Common();
            resultlist = new System.Collections.Generic.List<System.Collections.Generic.List<string>>();

            ro = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        }
        /// <summary>
        /// Each rule is matched against the whole file content, so one rule line can add many rows;
        /// the value returned is the accumulated resultlist itself.
        /// </summary>
        public List<List<string>> ExtractText(string file)
        {

            filename = Path.GetFileName(file);
            string content = common.getFileContent(file);

            // Tags are stripped once, before any rule runs, so every pattern sees the same
            // stripped text.
            if (removetag)
            {
                content = common.StripTags(content);
            }

            for (int i = 0; i < ruleitems.Count; i++)
            {
                //Add configure file check start
                string[] fields = ruleitems[i].Split('\t');
                // A rule line needs four or more tab-separated fields: a non-blank pattern, a
                // group number that common.isInteger accepts, and two flags that must each equal
                // the string from Runtime1.AvQWFNLASpRdeoT7QPma(384) or (394) after trimming and
                // lowercasing; any further fields are ignored.
                if (fields.Length >= 4)
                {
                    if (fields[0].Trim() != "")
                    {
                        if (common.isInteger(fields[1]))
                        {
                            if (fields[2].ToLower().Trim() == Runtime1.AvQWFNLASpRdeoT7QPma(384) || fields[2].ToLower().Trim() == Runtime1.AvQWFNLASpRdeoT7QPma(394))
                            {
                                if (fields[3].ToLower().Trim() == Runtime1.AvQWFNLASpRdeoT7QPma(384) || fields[3].ToLower().Trim() == Runtime1.AvQWFNLASpRdeoT7QPma(394))
                                {
                                    ExtractString(file, content, fields[0], Convert.ToInt32(fields[1]), fields[2].ToLower().Trim(), fields[3].ToLower().Trim(), "");
                                }
                                else
                                {
                                    // A failed check only overwrites PublicElement.Errortext and
                                    // the loop goes on, so after several bad lines only the last
                                    // message remains.
                                    PublicElement.Errortext = MultiLanguage.GetString(Runtime1.AvQWFNLASpRdeoT7QPma(402));
                                }
                            }
                            else
                            {
                                PublicElement.Errortext = MultiLanguage.GetString(Runtime1.AvQWFNLASpRdeoT7QPma(402));
                            }
                        }
                        else
                        {
                            PublicElement.Errortext = MultiLanguage.GetString(Runtime1.AvQWFNLASpRdeoT7QPma(402));
                        }
                    }
                    else
                    {
                        PublicElement.Errortext = MultiLanguage.GetString(Runtime1.AvQWFNLASpRdeoT7QPma(402));
                    }
                }
                else
                {
                    PublicElement.Errortext = MultiLanguage.GetString(Runtime1.AvQWFNLASpRdeoT7QPma(402));
                }
                //Add configure file check end
                SetStatusMessage((i + 1).ToString(), ruleitems.Count.ToString(), filename, progress);
            }

            // The final status reports the rule count as both done and total; with zero rules this
            // is the only status sent.
            SetStatusMessage(ruleitems.Count.ToString(), ruleitems.Count.ToString(), filename, progress);
            return resultlist;

        }
        void ExtractString(string file, string content, string pattern, int groupnum, string ignorecase, string singline, string context)
        {

            // The flags arrive already validated and lowercased, so these branches cover every
            // allowed pair: both 384 gives IgnoreCase | Singleline, 384 then 394 gives IgnoreCase
            // | Multiline, both 394 gives Multiline, and 394 then 384 falls through to Singleline.
            if (ignorecase == Runtime1.AvQWFNLASpRdeoT7QPma(384) && singline == Runtime1.AvQWFNLASpRdeoT7QPma(384))
            {

                ro = RegexOptions.IgnoreCase | RegexOptions.Singleline;
            }
            else if (ignorecase == Runtime1.AvQWFNLASpRdeoT7QPma(384) && singline == Runtime1.AvQWFNLASpRdeoT7QPma(394))
            {
                ro = RegexOptions.IgnoreCase | RegexOptions.Multiline;
            }
            else if (ignorecase == Runtime1.AvQWFNLASpRdeoT7QPma(394) && singline == Runtime1.AvQWFNLASpRdeoT7QPma(394))
            {
                ro = RegexOptions.Multiline;
            }
            else
            {
                ro = RegexOptions.Singleline;
            }
            string temppattern = pattern;
            // Group 0 rules go through Common.simpleEscapeRegularExpression before matching, while
            // temppattern keeps the written form for the row.
            if (groupnum == 0)
            {
                pattern = Common.simpleEscapeRegularExpression(pattern);
            }
            MatchCollection mc = Regex.Matches(content, pattern, ro);
            if (mc != null)
            {
                foreach (Match match in mc)
                {
                    List<string> tempItem = new List<string>();
                    tempItem.Add(file);
                    tempItem.Add(temppattern);
                    tempItem.Add(groupnum.ToString());
                    tempItem.Add(ignorecase);
                    tempItem.Add(singline);
                    // A group number beyond the groups the pattern defines yields an unmatched
                    // Group with an empty Value, so the row is still added with empty text.
                    string temporiginal = match.Groups[groupnum].Value.ToString();
                    // Both replacements use the same replacement string and change only the stored
                    // match text, not content.
                    temporiginal = Regex.Replace(temporiginal, Runtime1.AvQWFNLASpRdeoT7QPma(26804), Runtime1.AvQWFNLASpRdeoT7QPma(1120));
                    temporiginal = Regex.Replace(temporiginal, Runtime1.AvQWFNLASpRdeoT7QPma(26816), Runtime1.AvQWFNLASpRdeoT7QPma(1120));
                    tempItem.Add(temporiginal);
                    tempItem.Add(context);
                    resultlist.Add(tempItem);
                }
            }
        }

    }
}
