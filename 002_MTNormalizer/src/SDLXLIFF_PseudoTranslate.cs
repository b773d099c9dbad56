using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace MT_Normalizer
{
    /// <summary>
    /// Handles one file per instance: Dispatcher6.Run creates a new object for every call, so
    /// ref_target_list starts empty for each file.
    /// </summary>
    public class SDLXLIFF_PseudoTranslate : Dispatcher6, IPseudoTranslate
    {
        private Common common;

        private string filename;
        private string content;
        private RegexOptions ro;
        private String pattern;
        private String segpattern;

        //for accurate mode
        private List<List<string>> ref_target_list;  //entry format - 0:mid, 1: source segment content, 2: direction

        public string PseudoTranslate(string file)
        {

            this.filename = Path.GetFileName(file);

            this.content = common.getFileContent(file);


            string ret_content = content;

            // The same pattern and options drive both the match count and the replacement, so a
            // file with no matches comes back unchanged.
            Regex re = new Regex(pattern, ro);
            MatchCollection mc = Regex.Matches(content, pattern, ro);


            // When nothing matches, the reference file is never read, even in accurate mode.
            if (mc.Count > 0)
            {
                //for accurate mode
                if (this.accuratemode)
                {
                    string ref_content = common.getFileContent(reffile);

                    foreach (Match m in Regex.Matches(ref_content, pattern, ro))
                    {
                        string refsegsourcecontent = m.Groups[1].Value.ToString();
                        string refdir = m.Groups[2].Value.ToString();

                        // The segment pattern has its own capture groups, separate from the outer
                        // pattern's groups.
                        MatchCollection innermc = Regex.Matches(refsegsourcecontent, segpattern, ro);


                        if (innermc != null)
                        {

                            for (int j = 0; j < innermc.Count; j++)
                            {
                                string midpart = innermc[j].Groups[2].Value.ToString();
                                string segcontent = innermc[j].Groups[3].Value.ToString();

                                var smallList = new List<string>();

                                // A mid qualifies only if its sdl:seg definition holds percent="100"
                                // (full match) or an MT origin. A segment with neither adds no entry.
                                if (common.VerifyText(refdir, "<sdl:seg id=\"" + midpart + "\"[^>]*? percent=\"100\""))
                                {
                                    smallList.Add(midpart);
                                    smallList.Add(segcontent);
                                    smallList.Add("full");

                                    ref_target_list.Add(smallList);
                                }
                                else if (common.VerifyText(refdir, "<sdl:seg id=\"" + midpart + "\"[^>]*? origin=\"[a-z-]*mt\""))
                                {
                                    smallList.Add(midpart);
                                    smallList.Add(segcontent);
                                    smallList.Add("MT");

                                    ref_target_list.Add(smallList);
                                }

                            }

                        }

                    }


                }

                // ref_target_list must be filled before this runs, because SubReplaceText reads it
                // for every segment.
                ret_content = re.Replace(ret_content, new MatchEvaluator(ReplaceText));

            }
            // The status is updated whether or not anything was replaced.
            SetStatusMessage(progress, filename);


            return ret_content;

        }



        private string ReplaceText(Match m)
        {
            string OriginalPart = m.Value.ToString();

            string ret_segment_content = m.Groups[2].Value.ToString();


            // Runs once per outer match. In non-accurate mode, the seg definition is still looked
            // up in the whole file content, not in this match. Each source segment that gets a
            // mock replaces the target segment with the same mid; the seg-source stays as it is.
            Regex innerre = new Regex(segpattern, ro);
            foreach (Match s in innerre.Matches(m.Groups[1].Value))
            {
                string mocked = SubReplaceText(s);
                if (mocked != s.Value)
                {
                    Regex targetre = new Regex("<mrk mtype=\"seg\" mid=\"" + s.Groups[2].Value + "\"(?:\\s*/>|>(?:<mrk[^>]*[^/]>.*?</mrk>|.)*?</mrk>)", ro);
                    ret_segment_content = targetre.Replace(ret_segment_content, x => mocked, 1);
                }
            }
            ret_segment_content = m.Groups[1].Value + ret_segment_content;



            // Either branch returns text equal to the replacement result, so the comparison does
            // not change the output.
            if (OriginalPart != ret_segment_content)
            {
                return ret_segment_content;
            }


            return m.Value.ToString();

        }



        private string SubReplaceText(Match m)
        {
            string OriginalPart = m.Value.ToString();

            string ret_segment_content = OriginalPart;

            string SegLead = m.Groups[1].Value.ToString();
            string mid = m.Groups[2].Value.ToString();
            string segcontent = m.Groups[3].Value.ToString();


            if (!accuratemode)
            {

                // The full match is tested first. If the seg definition reads as both, the full
                // mock wins.
                if (common.VerifyText(content, "<sdl:seg id=\"" + mid + "\"[^>]*? percent=\"100\""))
                {

                    // An empty mock string turns off replacement for this kind of segment and
                    // leaves the original text in place.
                    if (fullmock != "")
                    {
                        segcontent = common.pesudoTranslate(segcontent, fullmock);

                        // The rebuilt segment is the opening tag (group 1), the mocked text and a
                        // closing </mrk>.
                        ret_segment_content = SegLead + segcontent + "</mrk>";
                    }


                }

                else if (common.VerifyText(content, "<sdl:seg id=\"" + mid + "\"[^>]*? origin=\"[a-z-]*mt\""))
                {
                    if (mtmock != "")
                    {
                        segcontent = common.pesudoTranslate(segcontent, mtmock);
                        ret_segment_content = SegLead + segcontent + "</mrk>";
                    }
                }



            }



            //----accurate mode
            else if (accuratemode)
            {
                if (ref_target_list.Count > 0)
                {
                    // Every entry is scanned without a break. If several entries match, the mock
                    // is applied again on top of the previous result.
                    for (int x = 0; x < ref_target_list.Count; x++)
                    {
                        if (mid == ref_target_list[x][0])
                        {
                            // A segment is replaced only when both its mid and source text are
                            // exactly equal, case included, to a reference entry.
                            if (segcontent == ref_target_list[x][1])
                            {

                                if (ref_target_list[x][2] == "full")
                                {
                                    if (fullmock != "")
                                    {
                                        segcontent = common.pesudoTranslate(segcontent, fullmock);
                                        ret_segment_content = SegLead + segcontent + "</mrk>"; ;
                                    }
                                }
                                else if (ref_target_list[x][2] == "MT")
                                {
                                    if (mtmock != "")
                                    {
                                        segcontent = common.pesudoTranslate(segcontent, mtmock);
                                        ret_segment_content = SegLead + segcontent + "</mrk>"; ;
                                    }
                                }
                            }
                        }
                    }

                }


            }


            if (OriginalPart != ret_segment_content)
            {
                return ret_segment_content;
            }


            return m.Value.ToString();

        }



        public SDLXLIFF_PseudoTranslate()
        {
            common = new Common();


            ro = RegexOptions.Singleline | RegexOptions.IgnoreCase;


            //For XLIFF

            // Group 1 is the seg-source, group 2 the rest of the unit (target and seg-defs).
            pattern = "(<seg-source>.*?</seg-source>)(\r?\n?.*?</trans-unit>)";

            // Group 1 is the opening tag, group 2 the numeric mid, and group 3 the segment text (an inner
            // mark, such as a comment, is taken whole).
            segpattern = "(<mrk mtype=\"seg\" mid=\"(\\d+)\">)((?:<mrk[^>]*[^/]>.*?</mrk>|.)*?)</mrk>";


            this.ref_target_list = new List<List<String>>();
        }


    }
}
