/*
 * Marks repeated segments in every .sdlxliff file of one folder so that later copies can be told
 * apart from the first. A first pass reads each file, splits it into trans-units and segments, and
 * records in the shared sourcelist every segment whose mid is not found after seg-source in its
 * unit. A second pass backs up each file. For each later entry in that file with the same source
 * text, it then appends -rep to the entry's mid everywhere and writes the file back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using CommandLine;
using System.Diagnostics;
using Iplugin = Processor.Iplugin;

namespace sdlxliff_repetition_locker
{
    public class MT_Normalizer_Plugin : Iplugin
    {

        private string _Function;
        public string Function
        {
            get { return "SDLXLiff repetition locker"; }
            set
            {
                _Function = value;
            }
        }

        /// <summary>
        /// Parses the -d option; on success Run processes the folder, otherwise HandleParseError
        /// prints the usage line.
        /// </summary>
        static void Main(string[] args)
        {
            CommandLine.Parser.Default.ParseArguments<Options>(args)
               .MapResult(
                 (Options opts) => Run(opts),
                 errs => HandleParseError(errs));
        }

        static int Run(Options option)
        {
            lock_Repetition_SDLXLIFF(option.folder);
            return 0;
        }

        /// <summary>
        /// Runs the whole job on one task and blocks until it ends, so the printed time covers
        /// reading, backing up and rewriting all files.
        /// </summary>
        public  static void lock_Repetition_SDLXLIFF(string folder)
        {


            Stopwatch sw = new Stopwatch();
            sw.Start();

            Task t1 = new Task(() => ProcessT(folder));

            t1.Start();

            Task.WaitAll(new[] { t1 });

            sw.Stop();

            Console.WriteLine("Processing Time : " + sw.ElapsedMilliseconds + "ms");
        }
        static private RegexOptions ro = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        /// <summary>
        /// Singleline lets each lazy group span line breaks. Group 3 is the content of seg-source,
        /// which holds the segments, and group 4 is everything after seg-source up to the closing
        /// tag.
        /// </summary>
        static private string tupattern = "<trans-unit(.*?)>(.*?)<seg-source>(.*?)</seg-source>(.*?)</trans-unit>";
        /// <summary>
        /// Group 2 holds the digits of mid only when mid="..." follows mtype="seg" after a single
        /// space; otherwise it is empty. Group 3 is the segment text, inline tags included.
        /// </summary>
        static private string segpattern = "<mrk [^>]*?mtype=\"seg\"( mid=\"(\\d+?)\")?>(.*?)</mrk>";
        /// <summary>
        /// Each entry is [mid, source text, "unlocked" or "locked", file path]; both passes of
        /// ProcessT read it and the second pass changes the state field.
        /// </summary>
        static List<List<string>> sourcelist = new List<List<string>>();
        static private void ProcessT(string folder)
        {
            // Cleared on each call so entries from an earlier folder do not mix into this run.
            sourcelist = new List<List<string>>();

            string[] allowedExtensions = new string[] { ".sdlxliff" };
            // The extension test ignores case, so .SDLXLIFF files are included; subfolders are not
            // searched.
            string[] files = Directory.GetFiles(folder).Where(file => allowedExtensions.Any(file.ToLower().EndsWith)).ToArray();
            if (files.Length > 0)
            {
                foreach (string file in files)
                {

                    string filecontent = getFileContent(file);
                    MatchCollection mctu = Regex.Matches(filecontent, tupattern, ro);
                    if (mctu != null)
                    {

                        foreach (Match mtu in mctu)
                        {
                            // Group 3 is searched for segments, while group 4 serves as the text
                            // that may already hold each mid.
                            string srctu = mtu.Groups[3].Value.ToString();
                            string tartu = mtu.Groups[4].Value.ToString();

                            MatchCollection mcsrc = Regex.Matches(srctu, segpattern, ro);

                            if (mcsrc != null)
                            {
                                for (int i = 0; i < mcsrc.Count; i++)
                                {
                                    string segid = mcsrc[i].Groups[2].Value.ToString();
                                    string segcontent = mcsrc[i].Groups[3].Value.ToString();

                                    // The check runs as a regex over the unit's text after
                                    // seg-source; only segments whose mid attribute does not
                                    // appear there are recorded.
                                    if (!(VerifyText(tartu, "mid=\"" + segid + "\""))) {

                                        var entry = new List<string>();
                                        entry.Add(segid);
                                        entry.Add(segcontent);
                                        entry.Add("unlocked");
                                        entry.Add(file);

                                        sourcelist.Add(entry);

                                    }

                                }

                            }

                        }
                    }

                }


                foreach (string file in files)
                {
                    string filecontent = getFileContent(file);
                    // A backup is taken for every file, even when nothing in it will change.
                    createBackupFile(file);

                    if (sourcelist.Count > 0) { 

                      string tmpst = filecontent;
                                   
                        for (int i = 0; i < sourcelist.Count; i++)
                        {

                            // Entries locked as a repeat no longer serve as an original, so each
                            // repeated text counts from its first unlocked entry. Example: entries
                            // (1, Hello, file a) and (5, Hello, file a) leave 1 unlocked and lock
                            // 5.
                            if (sourcelist[i][2] == "unlocked")
                            {
                                for (int j = i + 1; j < sourcelist.Count; j++)
                                {

                                    // Only repeats in the file being rewritten are marked; the
                                    // original may stand in an earlier file of the folder. Content
                                    // is compared ordinally, so case and inline tags must be identical.
                                    if (sourcelist[j][2] == "unlocked" && sourcelist[j][3] == file && sourcelist[j][1] == sourcelist[i][1])
                                    {

                                        // Replace works on the whole file text, so every mid="5"
                                        // in it, in seg-source and elsewhere, becomes mid="5-rep";
                                        // the closing quote keeps mid="50" untouched.
                                        tmpst = tmpst.Replace("mid=\"" + sourcelist[j][0] + "\"", "mid=\"" + sourcelist[j][0] + "-rep\"");
                                        sourcelist[j][2] = "locked";

                                    }
                                }
                            }

                        }

                        // The file is rewritten whenever its text is not empty, even if no mid was
                        // changed.
                        if (tmpst != "")
                        {
                            createFile(file, tmpst);
                        }

                    }

                    Console.WriteLine(file);
                }
            }


        }
        /* Begin Util functions*/
        public static string getFileContent(string file)
        {
            // Opening with ReadWrite access means the file must be writable even though it is only
            // read here.
            FileStream fs = new FileStream(file, FileMode.Open, FileAccess.ReadWrite);
            StreamReader sr = new StreamReader(fs);
            string content = sr.ReadToEnd();
            sr.Close();
            fs.Close();
            return content;
        }

        public static void createFile(string file, string content)
        {

            // Overwrites the file in full with the given text.
            using (var outfile = new StreamWriter(file))
            {
                outfile.Write(content);
                outfile.Close();
            }

        }
        /// <summary>
        /// The copy sits next to the file with .xliff_repn_lck appended; an older backup is deleted
        /// first, so a second run replaces it with the already rewritten file.
        /// </summary>
        public static void createBackupFile(string oldfile)
        {
            string backupfile = oldfile + ".xliff_repn_lck";
            if (System.IO.File.Exists(backupfile) == true)
            {
                System.IO.File.Delete(backupfile);

            }
            System.IO.File.Copy(oldfile, backupfile);

        }
        /// <summary>
        /// Removes everything from each &lt; to the nearest &gt;, line breaks included, leaving
        /// only the text.
        /// </summary>
        public static string stripTags(string inputst)
        {
            return System.Text.RegularExpressions.Regex.Replace(inputst, "<(.|\\n)*?>", string.Empty);
        }
        /// <summary>
        /// Keeps only the tags, joined in their original order, and drops the text between them.
        /// </summary>
        public static string stripText(string inputst)
        {

            String pattern = @"<(.|\n)*?>";
            StringBuilder tagstring = new StringBuilder();
            MatchCollection tgtmc = Regex.Matches(inputst, pattern, ro);
            if (tgtmc != null)
            {
                for (int tgt = 0; tgt < tgtmc.Count; tgt++)
                {
                    string tag = tgtmc[tgt].Groups[0].Value.ToString();
                    tagstring.Append(tag);
                }

            }
            return tagstring.ToString();
        }
      

        /// <summary>
        /// pattern is used as a regex, so special characters in it take their regex meaning; the
        /// result says whether it occurs anywhere in targetst.
        /// </summary>
        public static  bool VerifyText(string targetst, string pattern)
        {
            RegexOptions regexOptions = RegexOptions.Singleline;
            var regexFind = new Regex(pattern, regexOptions);
            if (regexFind.IsMatch(targetst) == true)
            {
                return true;
            }
            else return false;

        }

        /// <summary>
        /// Prints the usage hint and returns 1 for any parse error.
        /// </summary>
        private static int HandleParseError(IEnumerable<Error> errs)
        {
            Console.WriteLine("Option -d folder path is required");
            return 1;
        }

    }


}
