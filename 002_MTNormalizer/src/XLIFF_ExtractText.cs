/*
 * Pulls text segments out of a file with a regex chosen by the file extension and by checkfield,
 * cleans them, then runs tab-separated regex rules over them and collects each match as a row of
 * strings. Without includecontext, the cleaned segments are joined into one string and each rule
 * runs once over it. With includecontext, each segment is matched on its own and also stored as
 * the row's context. ExtractString chooses RegexOptions from the rule flags and appends to the
 * shared resultlist, which ExtractText returns. Bad rule lines only set PublicElement.Errortext.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using System.Data;

namespace MT_Normalizer
{
    public class XLIFF_ExtractText : Dispatcher4,IExtractText
    {
        Common common;
        string filename;
        System.Collections.Generic.List<System.Collections.Generic.List<string>> resultlist;
        /// <summary>
        /// Starts as IgnoreCase | Singleline and is used for the segment match in ExtractText, but
        /// ExtractString overwrites it for each rule, so on a later ExtractText call the segment
        /// match runs with the options the last executed rule left.
        /// </summary>
        RegexOptions ro;
        public XLIFF_ExtractText()
        {
            MT_Normalizer.Runtime1.PreCheck();
            common = new Common();
            resultlist = new System.Collections.Generic.List<System.Collections.Generic.List<string>>();

            ro = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        }
        public List<List<string>> ExtractText(string file)
        {
            filename = Path.GetFileName(file);

            // Lowercased so that the comparison with the string from
            // Runtime1.AvQWFNLASpRdeoT7QPma(16192) ignores the case of the file's extension.
            string extension = Path.GetExtension(file).ToLower();
            string content = common.getFileContent(file);

            StringBuilder sb = new StringBuilder();
            // The extension test replaces the default pair of segment patterns, and within each
            // pair the checkfield match picks the second one, so extension and checkfield together
            // select one of four patterns.
            string doubledivregularexpression = Runtime1.AvQWFNLASpRdeoT7QPma(26408);
            if (checkfield == Runtime1.AvQWFNLASpRdeoT7QPma(11518))
            {
                doubledivregularexpression = Runtime1.AvQWFNLASpRdeoT7QPma(26462);
            }

            if (extension == Runtime1.AvQWFNLASpRdeoT7QPma(16192))
            {
                doubledivregularexpression = Runtime1.AvQWFNLASpRdeoT7QPma(26516);
                if (checkfield == Runtime1.AvQWFNLASpRdeoT7QPma(11518))
                {
                    doubledivregularexpression = Runtime1.AvQWFNLASpRdeoT7QPma(26606);
                }
            }
            MatchCollection mc = Regex.Matches(content, doubledivregularexpression, ro);
            List<string> tempcontext = new List<string>();
            if (mc != null)
            {
                foreach (Match match in mc)
                {
                    // Group 1 of the segment pattern is taken as the segment text, and the rest of
                    // the match is dropped.
                    string temp = match.Groups[1].Value.ToString();
                    // Under this checkfield value, matches of one pattern and literal occurrences
                    // of one string are deleted from the segment before tags are stripped.
                    if (checkfield == Runtime1.AvQWFNLASpRdeoT7QPma(11518))
                    {
                        temp = Regex.Replace(temp, Runtime1.AvQWFNLASpRdeoT7QPma(26782), "");
                        temp = temp.Replace(Runtime1.AvQWFNLASpRdeoT7QPma(16774), "");
                    }
                    if (removetag)
                    {
                        temp = common.StripTags(temp);
                    }
                    // The emptiness test comes after cleanup and tag stripping, so segments that
                    // held only removed text are dropped and add no context entry.
                    if (temp != "")
                    {
                        // Applied only to kept segments, after the emptiness test.
                        temp = Regex.Replace(temp, Runtime1.AvQWFNLASpRdeoT7QPma(14666), Runtime1.AvQWFNLASpRdeoT7QPma(0));
                        if (!includecontext)
                        {
                            sb.Append(temp);
                        }
                        else if (includecontext)
                        {
                            tempcontext.Add(temp);
                        }
                    }

                }

            }
            // Segments are appended with no separator, so a rule pattern can match text spanning
            // the end of one segment and the start of the next, and every row gets an empty
            // context.
            if (!includecontext)
            {
                content = sb.ToString();

                // If no segment survived, no rule is checked, no per-rule status is sent and no
                // error text is set, even for bad rule lines.
                if (content != "")
                {
                    for (int i = 0; i < ruleitems.Count; i++)
                    {
                        //Add configure file check start
                        string[] fields = ruleitems[i].Split('\t');
                        // A rule line needs four or more tab-separated fields: a non-blank
                        // pattern, an integer group number per common.isInteger, and two flags,
                        // trimmed and lowercased, each equal to the string from
                        // Runtime1.AvQWFNLASpRdeoT7QPma(384) or (394).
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
                                            // A failed check only overwrites
                                            // PublicElement.Errortext and the loop continues with
                                            // the next rule, so the last failure's message is what
                                            // remains.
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
                }


            }
            else if (includecontext)
            {
                // Every rule is applied to each segment separately, so N segments and R valid
                // rules give N × R ExtractString calls, and bad rule lines set Errortext again for
                // each segment.
                if (tempcontext.Count > 0)
                {
                    for (int k = 0; k < tempcontext.Count; k++)
                    {
                        content = tempcontext[k];
                        for (int i = 0; i < ruleitems.Count; i++)
                        {
                            //Add configure file check start

                            string[] fields = ruleitems[i].Split('\t');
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
                                                // The segment is passed both as the text to search
                                                // and as the context, so every row from this call
                                                // carries the full segment its match came from.
                                                ExtractString(file, content, fields[0], Convert.ToInt32(fields[1]), fields[2].ToLower().Trim(), fields[3].ToLower().Trim(), content);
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
                            }
                            else
                            {
                                PublicElement.Errortext = MultiLanguage.GetString(Runtime1.AvQWFNLASpRdeoT7QPma(402));
                            }
                            //Add configure file check end
                        }
                        // Status here advances once per segment, with k + 1 as the done count,
                        // while the total passed is still the rule count.
                        SetStatusMessage((k + 1).ToString(), ruleitems.Count.ToString(), filename, progress);
                    }
                }
            }
            // The final status is sent in both branches and reports the rule count as done and
            // total.
            SetStatusMessage(ruleitems.Count.ToString(), ruleitems.Count.ToString(), filename, progress);
            return resultlist;

        }
        /// <summary>
        /// Appends one row per match: file path, pattern as written, group number, both flags, the
        /// group value and the context.
        /// </summary>
        void ExtractString(string file, string content, string pattern, int groupnum, string ignorecase, string singline, string context)
        {

            // Flags are validated and lowercased before this call: both 384 gives IgnoreCase |
            // Singleline, 384 then 394 gives IgnoreCase | Multiline, both 394 gives Multiline, and
            // 394 then 384 falls through to Singleline.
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
            // For group 0 the pattern goes through Common.simpleEscapeRegularExpression before
            // matching, and temppattern keeps the written form for the row.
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
                    // The group value is stored as matched, with no further replacement; a group
                    // number past the pattern's groups gives an unmatched Group with an empty
                    // Value.
                    tempItem.Add(match.Groups[groupnum].Value.ToString());
                    tempItem.Add(context);
                    resultlist.Add(tempItem);
                }
            }
        }

    }
}
