/*
 * Machine-translates the units of an XLIFF file and can write the results back into it. MT reads
 * the file and applies the unit pattern. It queues each unit's source text as an [id, source, ""]
 * entry, as skiplockedseg allows. The entries go to common.MT_Json_Post in batches, and every
 * returned entry with a non-empty translation is kept. The kept pairs are saved as a TMX file
 * beside the input. When populatetranslation is set, each pair is written into its unit's target
 * by a regex Replace whose evaluator is ReplaceText. Engine, language and option settings come
 * from the Dispatcher7 base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;
using System.IO;
using System.Windows.Forms;

namespace MT_Normalizer
{
    public class MXLIFF_MT : Dispatcher7, IMT
    {
        /// <summary>
        /// Helper that does the file reading and writing, tag stripping, batching, the MT request
        /// and the TMX building.
        /// </summary>
        private Common common;
        /// <summary>
        /// totalnum is the number of translations being written back in this call; tunum counts
        /// written-back entries for the progress text.
        /// </summary>
        private int totalnum, tunum;
        private string filename;
        private string sourcelangcode;
        private string targetlangcode;

        /// <summary>
        /// Shared by every regex here: case is ignored, and Singleline lets "." cross the line
        /// breaks inside multi-line units.
        /// </summary>
        private RegexOptions ro;
        /// <summary>
        /// The unit pattern; its groups are read as 1 the mrk tag, 2 the id, 3 the source text and
        /// 4 the current target text.
        /// </summary>
        private string pattern;

        public MXLIFF_MT()
        {
            common = new Common();
            totalnum = 0;
            tunum = 0;
            filename = "";
            sourcelangcode = "";
            targetlangcode = "";
            ro = RegexOptions.IgnoreCase | RegexOptions.Singleline;
            pattern = "";
        }

        public string MT(string file)
        {
            List<List<string>> translationlist = new List<List<string>>();

            if (mtengine == IMTENGINE)
            {
                sourcelangcode = PublicElement.Baidu_MT_Languages[sourcelangname];
                targetlangcode = PublicElement.Baidu_MT_Languages[targetlangname];
            }
            else
            {
                sourcelangcode = sourcelangname;
                targetlangcode = targetlangname;
            }

            List<List<string>> segmentlist = new List<List<string>>();

            filename = Path.GetFileName(file);

            string newcontent = "";
            // The TMX file sits beside the input under the same name, so "a.mxliff" gives
            // "a.mxliff.tmx".
            string tmxfile = file + ".tmx";

            string content = common.getFileContent(file);

            // Nothing is done if the file is empty or the language pair has no engine code. Codes
            // are looked up for the "baidu" engine; any other engine takes the language names.
            if (content == "" || sourcelangcode == "" || targetlangcode == "") return newcontent;

            Regex r = new Regex(pattern, ro);
            MatchCollection mc = Regex.Matches(content, pattern, ro);
            if (mc.Count > 0)
            {
                // Matches are taken in document order, so segmentlist keeps the file's unit order.
                foreach (Match m in mc)
                {
                    string mrkTag = m.Groups[1].Value.ToString();
                    string id = m.Groups[2].Value.ToString();

                    string origtext = m.Groups[3].Value.ToString();
                    // Both texts are tag-stripped and trimmed, so a target holding only tags or
                    // spaces counts as empty.
                    origtext = common.strictStripTags(origtext).Trim();

                    string target = m.Groups[4].Value.ToString();
                    target = common.strictStripTags(target).Trim();

                    if (origtext == "") continue;

                    // In partial mode a unit is queued only if its target is empty and its mrk tag
                    // has no locked="yes". In empty mode every unit with source text is queued.
                    // Any other skiplockedseg value queues nothing.
                    if (skiplockedseg == "partial")  //不翻译被锁定的句段
                    {
                        if (target != "") continue;
                        if (!mrkTag.Contains("locked=\"yes\""))
                        {
                            // Only CRLF pairs become <cr/>; the reverse step after translation
                            // restores them, while a lone line feed passes through as it is.
                            if (origtext.Contains("\r\n"))
                            {
                                origtext = origtext.Replace("\r\n", "<cr/>");
                            }
                            List<string> slist = new List<string>();
                            slist.Add(id);
                            slist.Add(origtext);
                            // The third slot stays empty for the translation that comes back in
                            // the same position.
                            slist.Add("");
                            segmentlist.Add(slist);
                        }
                    }
                    else if (skiplockedseg == "empty")
                    {

                        if (origtext.Contains("\r\n"))
                        {
                            origtext = origtext.Replace("\r\n", "<cr/>");
                        }
                        List<string> slist = new List<string>();
                        slist.Add(id);
                        slist.Add(origtext);
                        slist.Add("");
                        segmentlist.Add(slist);
                    }

                }

                if (segmentlist.Count > 0)
                {
                    // 翻译重复句段
                    if (!translaterepetition)
                    {
                        // Index 1 is the source-text slot of each entry. All later steps use the
                        // reduced list, including the progress denominator.
                        segmentlist = common.removeDuplicateSeg(segmentlist, 1);
                    }

                    List<List<List<string>>> segmentlistgroup = common.splitList(segmentlist, groupcapacity);
                    int sid = 0;

                    for (int k = 0; k < segmentlistgroup.Count; k++)
                    {
                        // While PublicElement.Errortext is non-empty, a batch is not sent; the
                        // text is shown in a warning box instead, once for each remaining batch.
                        if (PublicElement.Errortext != "")
                        {
                            MessageBox.Show(PublicElement.Errortext, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        else
                        {

                            List<List<string>> tlist = new List<List<string>>();
                            
                            Task<List<List<string>>> translationTask = common.MT_Json_Post(PublicElement.MT_Url, segmentlistgroup[k], mtengine, sourcelangcode, targetlangcode, pid, key);
                            // Wait blocks this thread until the batch returns, so batches go out
                            // one at a time and in order.
                            translationTask.Wait();
                            tlist = translationTask.Result;
                            
                            sid = sid + tlist.Count;
                            // The first argument is returned entries over queued entries: after 30
                            // of 120, it is 0.25 shown as a whole percent, and "30" is the count.
                            SetStatusMessage((((float)sid) / segmentlist.Count).ToString("P0"), sid.ToString(), filename, progress);

                            if (tlist.Count > 0)
                            {
                                for (int i = 0; i < tlist.Count; i++)
                                {
                                    string id = tlist[i][0];
                                    string origtext = tlist[i][1];
                                    if (origtext.Contains("<cr/>"))
                                    {
                                        origtext = origtext.Replace("<cr/>", "\r\n");
                                    }

                                    string transtext = tlist[i][2];
                                    if (transtext.Contains("<cr/>"))
                                    {
                                        transtext = transtext.Replace("<cr/>", "\r\n");
                                    }

                                    // An entry whose translation came back empty is dropped from
                                    // both the TMX and the write-back.
                                    if (transtext != "")
                                    {
                                        List<string> ls = new List<string>();
                                        ls.Add(id);
                                        ls.Add(origtext);
                                        ls.Add(transtext);
                                        translationlist.Add(ls);
                                    }
                                }
                            }
                            if (mtengine == IMTENGINE)
                            {
                                // The IMTENGINE engine gets a one-second pause after every batch,
                                // the last one included.
                                Thread.Sleep(1000);
                            }
                        }
    
                    }
                    // The TMX text is kept apart from newcontent, so without write-back nothing is returned.
                    string tmx = common.createTMX(translationlist, sourcelangname, targetlangname);
                    if (tmx != "")
                    {
                        common.createFile(tmxfile, tmx);
                    }
                }

                if (populatetranslation)
                {
                    if (translationlist.Count > 0)
                    {
                        // Write-back edits a copy, so content stays as read for the comparison at
                        // the end.
                        newcontent = content;

                        totalnum = translationlist.Count;
                        for (int i = 0; i < translationlist.Count; i++)
                        {
                            tunum = tunum + 1;
                            // Locates the trans-unit by id. Only units with xml:space="preserve"
                            // are matched, so other units are not written back. Groups: the unit up
                            // to its target, the target's start tag, its text, the rest of the unit.
                            string pt = "(<trans-unit \\s*id=\"" + translationlist[i][0] + "\"[^>]*? xml:space=\"preserve\"[^>]*?>(?:(?!</trans-unit>).)*?)(<target\\b[^>]*>)((?:(?!</trans-unit>).)*?)(</target>.*?</trans-unit>)";
                            r = new Regex(pt, ro);
                            MatchCollection rmc = Regex.Matches(newcontent, pt, ro);
                            if (rmc.Count > 0)
                            {

                                // The evaluator reads translationlist[i] while Replace runs,
                                // before the loop advances i, so each unit gets its own entry's
                                // translation.
                                newcontent = r.Replace(newcontent,
                                    delegate (Match match)
                                    {
                                        return ReplaceText(match, translationlist[i][0], translationlist[i][2]);
                                    });
                            }

                            if (totalnum > 0)
                            {
                                // Here the status arguments are entries processed and total, not
                                // the percent and count given during translation.
                                SetStatusMessage(tunum.ToString(), totalnum.ToString(), filename, progress);
                            }
                        }
                    }

                }

            }

            // Both branches return newcontent, so an unchanged document still comes back non-empty,
            // unlike the SDLXLIFF variant.
            if (newcontent != content)
            {
                return newcontent;
            }
            else
            {
                return newcontent;
            }

        }

        /// <summary>
        /// Evaluator for one matched unit. When newtarget differs from group 3, it rebuilds the
        /// unit as group 1 (optionally retagged), the target start tag, newtarget and group 4.
        /// Otherwise the match comes back as it was. For example, a current target text "Alt" and a
        /// newtarget "Neu" give group 1 + "&lt;target ...&gt;" + "Neu" +
        /// "&lt;/target&gt;...&lt;/trans-unit&gt;".
        /// </summary>
        private string ReplaceText(Match m, string segid, string newtarget)
        {
            string oldtranstext = m.Value.ToString();
            string newtranstext = oldtranstext;

            string source1 = m.Groups[1].Value.ToString();
            string target = m.Groups[3].Value.ToString();
            string state = m.Groups[4].Value.ToString();

            // Group 3 is compared as matched, with no tag stripping, so a target whose inline tags
            // surround the same text as newtarget still gets replaced.
            if (newtarget != target)
            {
                if (addmtmarker)
                {
                    // Relabels the mrk for this id as machine-inserted first, so the removal after
                    // it no longer deletes the marker and its contents. The marker is only added
                    // when the target actually changes.
                    source1 = Regex.Replace(source1, "<mrk mtype=\"seg\" mid=\"" + segid + "\">", "<mrk mtype=\"x-mt-inserted\">");
                    source1 = Regex.Replace(source1, "<mrk mtype=\"seg\" mid=\"" + segid + "\">((?!</mrk>).)*?</mrk>", "");
                }
                newtranstext = source1 + m.Groups[2].Value.ToString() + newtarget + state;
            }

            if (oldtranstext != newtranstext)
            {
                return newtranstext;
            }
            else
            {
                return oldtranstext;
            }

        }
    }
}
