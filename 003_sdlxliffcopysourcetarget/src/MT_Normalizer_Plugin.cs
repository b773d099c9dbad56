/*
 * Copies segment text between source and target in every .sdlxliff file of a folder, backing each
 * file up first as file.sdlxliff.bak. Main hands the parsed options to Run, which calls
 * copySourceTarget_SDLXLIFF; that method validates the folder and action, then processes the files
 * one at a time through ProcessT. ProcessT rewrites each translate="yes" trans-unit through
 * ReplaceText. ReplaceText reads the static action and forbiddentexts fields, so
 * copySourceTarget_SDLXLIFF must set both before any file is processed. canTouch checks each
 * segment's sdl:seg tag against forbiddentexts to decide which segments may change.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CommandLine;
using System.Text.RegularExpressions;

namespace sdlxliff_copy_source_target {
    public class MT_Normalizer_Plugin : Iplugin{

        /// <summary>
        /// Backing store for Function, which returns it unchanged; no other code here reads it.
        /// </summary>
        string _Function;

        //parameters
        static string folder;
        /// <summary>
        /// Holds "s2t" or "t2s" once validated; ReplaceText uses it to choose the copy direction.
        /// </summary>
        static string action;
        /// <summary>
        /// When true, segments marked locked="true" are not protected, because no marker is added
        /// to forbiddentexts.
        /// </summary>
        static bool locked;
        /// <summary>
        /// When true, segments marked conf="Translated" are not protected.
        /// </summary>
        static bool confirmed;

        /// <summary>
        /// Singleline lets "." cross line breaks, so the patterns match trans-units that span
        /// several lines.
        /// </summary>
        static RegexOptions ro = RegexOptions.Singleline | RegexOptions.IgnoreCase;
        /// <summary>
        /// Matches only trans-units marked translate="yes", with an optional size attribute. Group 1
        /// is the content of seg-source, group 2 the content of target and group 3 the rest of the
        /// unit (the seg-defs). The atomic group keeps the unit's own seg-source, and a unit without a
        /// target, or with an empty one, does not match, so units next to each other are not merged.
        /// </summary>
        static string tupattern = @"<trans-unit\s+id=\""\d+\""(?:\s+size=\""\d+\"")?\s+translate=\""yes\"">(?>.*?<seg-source>(.+?)</seg-source>)\s*<target>(?!</)(.+?)</target>(.+?)</trans-unit>";
        /// <summary>
        /// Group 1 captures the segment id (mid), and group 0 is the segment from its opening tag up
        /// to its closing tag, which is left out so the replacements keep it.
        /// </summary>
        static string segpattern = "<mrk\\s+mtype=\"seg\"\\s+mid=\"(\\d+)\">(.*?)(?=</mrk>)";
        /// <summary>
        /// Group 1 captures the id of an sdl:seg element, and group 0 is the whole opening tag.
        /// canTouch later searches that tag text for forbidden markers.
        /// </summary>
        static string seginfopattern = "<sdl:seg\\s+id=\"(\\d+)\"[^>]*>";
        /// <summary>
        /// Markers that make a segment protected; rebuilt on every call to
        /// copySourceTarget_SDLXLIFF.
        /// </summary>
        static List<string> forbiddentexts;


        public string Function
        {
            get{return _Function;}
            set{_Function = value;}
        }


        /// <summary>
        /// The parser's MapResult returns Run's 0 or HandleParseError's 1. That value is not
        /// passed back as the exit code.
        /// </summary>
        static void Main(string[] args)
        {

            Parser.Default.ParseArguments<Options>(args)
                    .MapResult(
                    (Options opts) => Run(opts),
                    errs => HandleParseError(errs));

        }

        /// <summary>
        /// Copies the options into the static fields and processes the folder; it returns 0 even
        /// when the folder or action is rejected.
        /// </summary>
        static int Run(Options option)
        {
            folder = option.folder;
            action = option.action;
            locked = option.locked;
            confirmed = option.confirmed;

            
            copySourceTarget_SDLXLIFF(folder, action, locked, confirmed);



            return 0;
        }




        public static void copySourceTarget_SDLXLIFF(string folder,string action,bool locked, bool confirmed)
        {
            Stopwatch timer = new Stopwatch();
            timer.Start();

            // ReplaceText reads the action from the static field.
            MT_Normalizer_Plugin.action = action;

            forbiddentexts = new List<string>();
            // Example: locked=false and confirmed=true give only the locked marker, so a tag with
            // conf="Translated" but no locked="true" can still be changed.
            if (!locked) { forbiddentexts.Add("locked=\"true\"");}
            if (!confirmed) { forbiddentexts.Add("conf=\"Translated\"");}


            string[] allowedExtensions = new[] { ".sdlxliff" };
            // The list is empty when the folder is null, empty or missing. Lower-casing the name
            // lets ".SDLXLIFF" match as well.
            string[] targetfiles = (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
                ? Directory.GetFiles(folder).Where(file => allowedExtensions.Any(file.ToLower().EndsWith)).ToArray()
                : new string[0];

            // The folder is checked before the action; if either is rejected, no file is read and
            // no run time is printed.
            if (folder == "" || !Directory.Exists(folder)) { Console.WriteLine("Folder is not valid<br>"); }
            else if (action != "s2t" && action != "t2s") { Console.WriteLine("action is not valid<br>"); }
            else {

                if (targetfiles.Length!=0) {
                                        
                    for (int n = 0; n < targetfiles.Length; n++)
                    {
                        // Each task is waited on before the loop moves on, so files are handled
                        // one at a time and the lambda reads n before it changes.
                        Task task = new Task(() => ProcessT(targetfiles[n]));                        
                        task.Start();
                        Task.WaitAll(task);

                        Console.WriteLine(targetfiles[n]);
                    }
                }                

                timer.Stop();
                Console.WriteLine("Run time: " + timer.ElapsedMilliseconds + " ms<br>");

            }
        }

        /// <summary>
        /// The backup is made from the file as read, before the rewrite, so the .bak keeps the
        /// content from before this run.
        /// </summary>
        static void ProcessT(string sdlxliff)
        {
            string filecontent = getFileContent(sdlxliff);
            string outcontent = filecontent;

            createBackupFile(sdlxliff);


            Regex tures = new Regex(tupattern, ro);
            outcontent = tures.Replace(outcontent, ReplaceText);
            // The file is rewritten only when the result is non-empty; units that don't match
            // tupattern pass through unchanged.
            if (outcontent != "") { createFile(sdlxliff, outcontent); }            
            
        }





        /// <summary>
        /// Called once per matching trans-unit. It pairs source, target and metadata segments by id
        /// and returns the unit with its target (s2t) or seg-source (t2s) rebuilt, or the unit
        /// unchanged.
        /// </summary>
        static string ReplaceText(Match m)
        {
            string s = m.Value.ToString();
            string srccontent = m.Groups[1].Value.ToString();
            string tarcontent = m.Groups[2].Value.ToString();
            string metacontent = m.Groups[3].Value.ToString();
            List<List<string>> srcsegs_ids = new List<List<string>>();
            List<List<string>> tarsegs_ids = new List<List<string>>();
            List<List<string>> metasegstates_ids = new List<List<string>>();


            // A unit whose source and target text are identical has nothing to copy and is
            // returned as is.
            if (srccontent != tarcontent)
            {

                //get source seg id
                MatchCollection mscsrc = Regex.Matches(srccontent, segpattern, ro);
                if (mscsrc != null)
                {
                    for (int i = 0; i < mscsrc.Count; i++)
                    {
                        // Each entry is a pair: [0] the mid, [1] the segment text from its opening
                        // mrk tag up to, but not including, </mrk>.
                        List<string> l = new List<string>();
                        l.Add(mscsrc[i].Groups[1].Value.ToString());
                        l.Add(mscsrc[i].Groups[0].Value.ToString());
                        srcsegs_ids.Add(l);
                    }
                }


                //get target seg id and content
                MatchCollection msctar = Regex.Matches(tarcontent, segpattern, ro);
                if (msctar != null)
                {
                    for (int i = 0; i < msctar.Count; i++)
                    {
                        List<string> l = new List<string>();
                        l.Add(msctar[i].Groups[1].Value.ToString());
                        l.Add(msctar[i].Groups[0].Value.ToString());
                        tarsegs_ids.Add(l);
                    }
                }


                //get seg id and states
                MatchCollection mscmetastate = Regex.Matches(metacontent, seginfopattern, ro);
                if (mscmetastate != null)
                {
                    for (int i = 0; i < mscmetastate.Count; i++)
                    {
                        // Each entry is [0] the sdl:seg id and [1] its whole opening tag, which
                        // carries the lock and confirmation attributes.
                        List<string> l = new List<string>();
                        l.Add(mscmetastate[i].Groups[1].Value.ToString());
                        l.Add(mscmetastate[i].Groups[0].Value.ToString());
                        metasegstates_ids.Add(l);
                    }
                }




                // s2t starts from the source and puts target text back only into protected
                // segments. Example: mids 1 and 2, mid 2 tagged locked="true" without -l; the new
                // target takes mid 1 from the source and keeps mid 2 from the target.
                if (action == "s2t")
                {

                    string new_tar = srccontent;

                    for (int i = 0; i < srcsegs_ids.Count; i++)
                    {
                        for (int z = 0; z < metasegstates_ids.Count; z++)
                        {
                            if (metasegstates_ids[z][0] == srcsegs_ids[i][0])
                            {
                                // The negation picks protected segments, whose target text must be
                                // kept.
                                if (!canTouch(metasegstates_ids[z][1], forbiddentexts))
                                {
                                    for (int y = 0; y < tarsegs_ids.Count; y++)
                                    {
                                        if (srcsegs_ids[i][0] == tarsegs_ids[y][0])
                                        {
                                            // Replace swaps every occurrence of this segment text
                                            // in new_tar, opening tag included, for the target's
                                            // segment with the same mid.
                                            new_tar = new_tar.Replace(srcsegs_ids[i][1], tarsegs_ids[y][1]);
                                        }
                                    }
                                }
                            }
                        }
                    }


                    if (s != s.Replace("<target>" + tarcontent + "</target>", "<target>" + new_tar + "</target>"))
                    {
                        // The whole target element is swapped, so the seg-defs and the rest of the
                        // unit stay untouched.
                        return s.Replace("<target>" + tarcontent + "</target>", "<target>" + new_tar + "</target>");
                    }

                }

                else if (action == "t2s")
                {

                    // t2s starts from the source and puts target text in only where the segment is
                    // not protected.
                    string new_src = srccontent;


                    for (int i = 0; i < srcsegs_ids.Count; i++)
                    {
                        for (int z = 0; z < metasegstates_ids.Count; z++)
                        {
                            if (metasegstates_ids[z][0] == srcsegs_ids[i][0])
                            {
                                if (canTouch(metasegstates_ids[z][1], forbiddentexts))
                                {
                                    for (int y = 0; y < tarsegs_ids.Count; y++)
                                    {
                                        if (srcsegs_ids[i][0] == tarsegs_ids[y][0])
                                        {
                                            // A target segment whose text is empty once tags are
                                            // stripped is not copied, so empty translations never
                                            // blank the source.
                                            if (!tarsegs_ids[y][1].EndsWith("</mrk>") && stripTags(tarsegs_ids[y][1]).Trim() != "")
                                            {
                                                new_src = new_src.Replace(srcsegs_ids[i][1], tarsegs_ids[y][1]);
                                            }

                                        }
                                    }
                                }
                            }
                        }
                    }





                    if (s != s.Replace("<seg-source>" + srccontent + "</seg-source>", "<seg-source>" + new_src + "</seg-source>"))
                    {
                        // Only the seg-source element is replaced; the target keeps its current
                        // content.
                        return s.Replace("<seg-source>" + srccontent + "</seg-source>", "<seg-source>" + new_src + "</seg-source>");
                    }
                }
            }

            return s;
        }




        /// <summary>
        /// Returns false as soon as the tag contains any forbidden marker; with an empty list every
        /// segment may be changed.
        /// </summary>
        static bool canTouch(string st, List<string> forbiddentexts)
        {
            bool ret = true;
            for (int i = 0; i < forbiddentexts.Count; i++)
            {
                if (st.Contains(forbiddentexts[i]))
                {
                    ret = false;
                    break;
                }
            }
            return ret;
        }


        /// <summary>
        /// Reads the whole file into one string; ProcessT treats the content as a single string for
        /// regex replacement.
        /// </summary>
        public static string getFileContent(string file)
        {
            FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read);
            StreamReader sr = new StreamReader(fs);
            string fileContent = sr.ReadToEnd();
            sr.Close();
            fs.Close();

            return fileContent;

        }

        /// <summary>
        /// Overwrites the file with StreamWriter's default UTF-8 encoding.
        /// </summary>
        public static void createFile(string file, string content)
        {
            using (StreamWriter outputFile = new StreamWriter(file))
            {
                outputFile.Write(content);
                outputFile.Close();
            }
        }

        public static void createBackupFile(string oldfile)
        {
            string backupfile = oldfile + ".bak";
            // File.Copy without overwrite throws if the target exists, so an older backup is
            // deleted first.
            if (File.Exists(backupfile))
            {
                File.Delete(backupfile);
            }

            File.Copy(oldfile, backupfile);


        }

        public static string stripTags(String inputst)
        {
            // Removes every <...> tag lazily; (.|\n) lets a tag span line breaks. Example: "<g
            // id=\"1\"> </g>" becomes " ", which trims to empty.
            return Regex.Replace(inputst, "<(.|\n)*?>", string.Empty);
        }





        /// <summary>
        /// Prints a fixed message and returns 1; the parse errors themselves are not printed here.
        /// </summary>
        private static int HandleParseError(IEnumerable<Error> errs)
        {
            Console.WriteLine("Error in Parser.Default.ParseArguments<Main.Options>");

            return 1;
        }

        //end class
    }
}
