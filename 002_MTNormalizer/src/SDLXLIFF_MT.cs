/*
 * Machine-translates the segments of a bilingual XLIFF file whose units carry sdl:seg elements,
 * and can write the results back. MT runs segpattern over each outer match's group 1 to get
 * segment ids and texts. It decides from the sdl:seg element in the outer group 2 whether to queue
 * each segment. Queued segments are batched, translated, filtered and saved as a TMX file.
 * Write-back runs a Replace per translation whose evaluator, ReplaceText, edits the id's sdl:seg
 * element through SubReplaceText. The insertflag field tells ReplaceText whether that edit changed
 * anything, and so whether to retag the segment's mrk marker.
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
    public class SDLXLIFF_MT : Dispatcher7, IMT
    {
        /// <summary>
        /// Helper that does the file reading and writing, tag stripping, pattern checks, batching,
        /// the MT request and the TMX building.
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
        /// Shared by the regexes here: case is ignored, and Singleline lets "." cross line breaks
        /// inside multi-line segments.
        /// </summary>
        private RegexOptions ro;
        /// <summary>
        /// The outer unit pattern: group 1 holds the segments that segpattern splits, and group 2
        /// holds the sdl:seg elements that describe their state.
        /// </summary>
        private string pattern;
        /// <summary>
        /// Run inside outer group 1: group 2 is a segment id and group 3 is its text.
        /// </summary>
        private string segpattern;
        /// <summary>
        /// Cleared before each write-back Replace and set by SubReplaceText when it changes a seg
        /// element; ReplaceText reads it to decide whether to retag the mrk marker.
        /// </summary>
        private Boolean insertflag;

        public SDLXLIFF_MT()
        {
            common = new Common();
            totalnum = 0;
            tunum = 0;
            filename = "";
            sourcelangcode = "";
            targetlangcode = "";
            ro = RegexOptions.IgnoreCase | RegexOptions.Singleline;
            pattern = "";
            segpattern = "";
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
            string tmx = "";
            string tmxfile = file + ".tmx";

            string content = common.getFileContent(file);

            // An unreadable or empty file, or a language pair with no engine code, returns an
            // empty string, which callers get as "nothing changed". Codes are looked up for the
            // "baidu" engine; any other engine takes the language names as they are.
            if (content == "" || sourcelangcode == "" || targetlangcode == "") return newcontent;

            Regex r = new Regex(pattern, ro);
            MatchCollection mc = Regex.Matches(content, pattern, ro);
            if (mc.Count > 0)
            {
                foreach (Match m in mc)
                {
                    string strsource = m.Groups[1].Value.ToString();
                    string strmid = m.Groups[2].Value.ToString();

                    // Segments and their text come from the outer group 1, while their state is
                    // looked up in strmid, the outer group 2.
                    MatchCollection smc = Regex.Matches(strsource, segpattern, ro);
                    if (smc != null)
                    {
                        foreach (Match sm in smc)
                        {
                            string segid = sm.Groups[2].Value.ToString();
                            string origtext = sm.Groups[3].Value.ToString();
                            // The text is tag-stripped and trimmed, so a segment holding only tags
                            // or spaces is skipped by the test below.
                            origtext = common.strictStripTags(origtext).Trim();

                            if (origtext == "") continue;

                            // In partial mode a segment is skipped if its seg is locked="true"
                            // with non-empty text after stripping. Otherwise it is queued only
                            // when VerifyText returns false for this id with conf Translated,
                            // Draft or empty, origin source or empty, and locked="false" or no
                            // locked attribute. In empty mode every segment with text is queued;
                            // other values queue nothing.
                            if (skiplockedseg == "partial")  //不翻译被锁定的句段
                            {
                                // The id goes into the pattern as written, and conf, origin and
                                // locked must appear in that order, each preceded by at least one
                                // space.
                                string pt = "<sdl:seg \\s*id=\"" + segid + "\" \\s*conf=\"(?:\\w*?|)\" \\s*origin=\"(?:\\w*?)\" \\s*locked=\"true\"[^>]*?>(.*?)</sdl:seg>";
                                MatchCollection spmc = Regex.Matches(strmid, pt, ro);
                                if (spmc != null && spmc.Count > 0)
                                {
                                    string torigtext = common.strictStripTags(spmc[0].Groups[1].Value.ToString()).Trim();
                                    if (torigtext != "") continue;
                                }

                                // Unlike the locked test above, this pattern allows exactly one
                                // space between the attributes.
                                if (!common.VerifyText(strmid, "sdl:seg id=\"" + segid + "\" conf=\"(?:Translated|Draft|)\" origin=\"(?:source|)\"( locked=\"false\"|)"))
                                {
                                    if (origtext.Contains("\r\n"))
                                    {
                                        // Only CRLF pairs become <cr/>; they are restored after
                                        // translation.
                                        origtext = origtext.Replace("\r\n", "<cr/>");
                                    }
                                    List<string> slist = new List<string>();
                                    slist.Add(segid);
                                    slist.Add(origtext);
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
                                slist.Add(segid);
                                slist.Add(origtext);
                                slist.Add("");
                                segmentlist.Add(slist);

                            }
                        }
                    }

                }

                if (segmentlist.Count > 0)
                {
                    // 翻译重复句段
                    if (!translaterepetition)
                    {
                        // Index 1 is the source-text slot of each entry. Later steps, including
                        // the progress denominator, use the reduced list.
                        segmentlist = common.removeDuplicateSeg(segmentlist, 1);
                    }


                    List<List<List<string>>> segmentlistgroup = common.splitList(segmentlist, groupcapacity);
                    int sid = 0;
                    for (int k = 0; k < segmentlistgroup.Count; k++)
                    {
                        // While PublicElement.Errortext is non-empty, a batch is not sent and the
                        // text is shown in a warning box, once for each remaining batch.
                        if (PublicElement.Errortext != "")
                        {
                            MessageBox.Show(PublicElement.Errortext, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        else
                        {
                            List<List<string>> tlist = new List<List<string>>();
                            Task<List<List<string>>> translationTask = common.MT_Json_Post(PublicElement.MT_Url, segmentlistgroup[k], mtengine, sourcelangcode, targetlangcode, pid, key);
                            // Wait blocks until the batch returns, so requests go out one at a
                            // time and in order.
                            translationTask.Wait();
                            tlist = translationTask.Result;

                           
                            sid = sid + tlist.Count;
                            // The first argument is returned entries over queued entries: after 45
                            // of 180, it is 0.25 shown as a whole percent, and "45" is the count.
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

                                    // An entry whose translation came back empty is left out of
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
                    // The TMX uses the language names rather than engine codes and is written to
                    // file + ".tmx" only when createTMX returns text.
                    tmx = common.createTMX(translationlist, sourcelangname, targetlangname);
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
                            // The unit pattern for this id; ReplaceText reads its group 1 as the
                            // part holding the sdl:seg element and its group 2 as the part holding
                            // the mrk markers.
                            string pt = "";

                            r = new Regex(pt, ro);
                            MatchCollection rmc = Regex.Matches(newcontent, pt, ro);
                            if (rmc.Count > 0)
                            {
                                // Cleared per translation so that a change flagged for an earlier
                                // entry does not cause this unit's marker to be retagged.
                                insertflag = false;
                                newcontent = r.Replace(newcontent,
                                    delegate (Match match)
                                    {
                                        // The evaluator reads translationlist[i] while Replace
                                        // runs, before the loop advances i.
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

            // When populatetranslation is off, newcontent is still "", so both a skipped
            // write-back and an unchanged result return an empty string.
            if (newcontent != content)
            {
                return newcontent;
            }
            else
            {
                return "";
            }

        }

        /// <summary>
        /// Evaluator for one unit. It edits this id's seg element in group 1 through SubReplaceText
        /// and, if that edit changed something, retags the mrk marker in group 2. Then it returns
        /// the two groups joined. If no seg start tag for the id is found, neither group is edited.
        /// </summary>
        private string ReplaceText(Match m, string segid, string newtarget)
        {

            string oldsegmenttext = m.Value.ToString();
            string source = m.Groups[1].Value.ToString();
            string target = m.Groups[2].Value.ToString();

            // Matches only the seg start tag for this id; conf may be a word or empty, and origin
            // a word.
            string ps1 = "<sdl:seg \\s*id=\"" + segid + "\" \\s*conf=\"(?:\\w*?|)\" \\s*origin=\"(?:\\w*?)\"[^>]*?>";

            Regex r = new Regex(ps1, ro);
            MatchCollection rmc = Regex.Matches(source, ps1, ro);
            if (rmc.Count > 0)
            {
                string oldseg = rmc[0].Groups[0].Value.ToString();
                // Contains is case-sensitive while ps1 ignores case, so only an exact
                // conf="Translated" takes this branch. The trailing space is always present,
                // because ps1 needs a space before origin.
                if (oldseg.Contains("conf=\"Translated\" "))
                {
                    source = r.Replace(source,
                        delegate (Match match)
                        {
                            return SubReplaceText(match, segid, newtarget, "translated");
                        });
                }
                else
                {
                    // Any other seg is edited only if it is locked="true". An unlocked,
                    // untranslated seg gives no match, which leaves both group 1 and insertflag as
                    // they were.
                    string ps = "(<sdl:seg \\s*id=\"" + segid + "\" \\s*conf=\"(?:\\w*?|)\" \\s*origin=\"(?:\\w*?)\" \\s*locked=\"true\"[^>]*?>)(.*?)(</sdl:seg>)";

                    Regex r2 = new Regex(ps, ro);
                    source = r2.Replace(source,
                        delegate (Match match)
                        {
                            return SubReplaceText(match, segid, newtarget, "locked");
                        });
                }

                if (insertflag && addmtmarker)
                {
                    // The segment's marker is relabelled as machine-inserted first, so the removal
                    // after it no longer deletes the marker and its contents.
                    target = Regex.Replace(target, "<mrk mtype=\"seg\" mid=\"" + segid + "\">", "<mrk mtype=\"x-mt-inserted\">");
                    target = Regex.Replace(target, "<mrk mtype=\"seg\" mid=\"" + segid + "\">((?!</mrk>).)*?</mrk>", "");
                }
            }

            if (oldsegmenttext != source + target)
            {
                return source + target;
            }
            else
            {
                return oldsegmenttext;
            }
        }

        /// <summary>
        /// Builds the replacement text for one seg match. In the translated case, the matched start
        /// tag has conf="Translated " turned into conf="Draft " and is followed by newtarget and a
        /// closing tag. For example, &lt;sdl:seg id="4" conf="Translated" origin="source"&gt;
        /// becomes &lt;sdl:seg id="4" conf="Draft" origin="source"&gt; + newtarget +
        /// &lt;/sdl:seg&gt;. In the locked case, the element's text in group 2 is swapped for
        /// newtarget. Any change sets insertflag.
        /// </summary>
        private string SubReplaceText(Match m, string segid, string newtarget, string patterntype)
        {

            string oldsegtext = m.Value.ToString();
            string newsegtext = oldsegtext;

            switch (patterntype)
            {
                case "translated":
                    // The result is always longer than the match, so this case always counts as a
                    // change and sets insertflag.
                    newsegtext = oldsegtext.Replace("conf=\"Translated\" ", "conf=\"Draft\" ") + newtarget + "</sdl:seg>";
                    break;
                case "locked":
                    string g1 = m.Groups[1].Value.ToString();
                    string g2 = m.Groups[2].Value.ToString();
                    string g3 = m.Groups[3].Value.ToString();
                    // When the text already equals newtarget, the match stays as it is and
                    // insertflag is left untouched.
                    if (newtarget != g2)
                    {
                        newsegtext = g1 + newtarget + g3;
                    }
                    break;

            }
 
            if (oldsegtext != newsegtext)
            {
                insertflag = true;
                return newsegtext;
            }
            else
            {
                return oldsegtext;
            }
        }
    }
}
