using System;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using MT_Normalizer.Properties;

namespace MT_Normalizer
{
    /// <summary>
    /// Normalizes an XLZ package. The package is a zip whose document.xlf holds the trans-units.
    /// </summary>
    public class XLZ_ReplaceTarget : Dispatcher1, INormalizeMTTargetSegment
    {
        Common common;
        int totalnum;
        int tunum;
        string filename;
        private RegexOptions ro;
        private string targetpattern;

        public XLZ_ReplaceTarget()
        {
            common = new Common();
            totalnum = 0;
            tunum = 0;
            filename = "";
            // file match rule
            ro = RegexOptions.IgnoreCase | RegexOptions.Singleline;
            // Group 1 is the trans-unit start tag, group 2 the rest up to the target text, group
            // 3 the target text, group 4 the closing target tag.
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
            string newinput = "";

            // The package is extracted next to the source file, into a folder named after the file
            // without its extension.
            string dirnametoextract = Path.GetDirectoryName(file) + @"\" + Path.GetFileNameWithoutExtension(file);
            if (Directory.Exists(dirnametoextract))
            {
                // The warning does not stop processing. The old folder is removed, since
                // ZipFile.ExtractToDirectory throws if a file it would write already exists there.
                MessageBox.Show(Resources.XLZERR + file, Resources.WARNING, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Directory.Delete(dirnametoextract, true);
            }

            string filenametoreplace = "";
            ZipFile.ExtractToDirectory(file,dirnametoextract);
            // Only document.xlf is processed. If it is absent, an empty string is returned.
            if(File.Exists(dirnametoextract+"\\document.xlf"))
            {
                filenametoreplace = dirnametoextract + "\\document.xlf";
                newinput = common.getFileContent(filenametoreplace);
                Regex re = new Regex(targetpattern, ro);
                MatchCollection matches = Regex.Matches(newinput, targetpattern, ro);
                if (matches.Count > 0)
                {
                    totalnum = matches.Count;
                    newinput = re.Replace(newinput, ReplaceText);
                }
            }
            // This status line runs even when nothing matched or document.xlf was missing.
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
            // RightToLeft makes extractText search from the end of the unit. This favours the last
            // occurrence of the target-start marker.
            RegexOptions lro = RegexOptions.RightToLeft;
            string editable = "";
            string editablepattern = "(?i)" + Resources.XLZTARGETSTART;
            // tunum keeps counting across files when an instance is reused.
            tunum += 1;
            string oritransunit = m.Value.ToString();    // orignial trans-unit
            string header = m.Groups[1].Value.ToString();
            string tuheader = header + m.Groups[2].Value.ToString();// trans unit header
            string restoredseg = m.Groups[3].Value.ToString();   // target segment
            string footer = m.Groups[4].Value.ToString();     // trans unit footer
            bool isexception = false;
            editable = common.extractText(oritransunit, editablepattern, 1, lro);
            // skip segment if it is in containconf
            if (skiplockedseg)
            {
                // The extracted value "False" marks a unit that is skipped and left unchanged when
                // locked segments are skipped.
                if (editable == "False")
                    return oritransunit;
            }
            // all processings will skip when seg is empty
            if (restoredseg != "")
            {
                // is it on exception list ?
                if (exceptionitems.Count > 0)
                {
                    for (int i = 0; i < exceptionitems.Count; i++)
                    {
                        // Blank exception entries are ignored, since Contains("") would match
                        // every segment.
                        if (exceptionitems[i] != "")
                        {
                            if (restoredseg.Contains(exceptionitems[i]))
                            {
                                isexception = true;
                                break;
                            }
                        }
                    }
                }
                string normalizedseg = restoredseg;
                if (!isexception)
                {
                    if (replaceitems.Count > 0)
                    {
                        // Example: 10 items on every 10th unit give messages at i = 0, 5 and 9.
                        // With a single item, only the last-item message runs.
                        int halflen = replaceitems.Count / 2;
                        for (int i = 0; i < replaceitems.Count; i++)
                        {
                            // The item format is "find<TAB>replace<TAB>REP|REGEX". The items are
                            // applied in list order and chain their results.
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
                // The unit is rebuilt only when the result differs. Otherwise the original match
                // is kept.
                if (oritransunit != tuheader + normalizedseg + footer)
                {
                    return tuheader + normalizedseg + footer;
                }
            }
            return oritransunit;
        }
    }
}
