/*
 * Copies tags, and optionally source text, from source segments into the matching target segments
 * of files in one folder, keeping a backup copy of each file. Main parses the options, and Run
 * passes the folder and flag to copyTags_SDLXLIFF, which hands each file to ProcessT in turn.
 * ProcessT collects qualifying source segments into the static sourcelist, then rewrites target
 * blocks through ReplaceText. ReplaceText stores each block's info in the static seginfo and calls
 * SubReplaceText for every inner segment, so this shared state requires strictly sequential calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

using CommandLine;
using Strings;
using System.Diagnostics;
using System.Threading.Tasks;

namespace sdlxliff_copy_tags
{
    public class MT_Normalizer_Plugin : Iplugin
    {
        private string _Function;

        public string Function
        {
            get
            {
                // The getter returns a fixed table entry, not the value stored by the setter.
                return Strings.LiteralTable.KX0HrYNeb(0);
            }
            set
            {
                _Function = value;
            }
        }
		
        static void Main(string[] args)
        {
            // MapResult calls Run when parsing succeeds and HandleParseError otherwise.
            Parser.Default.ParseArguments<Options>(args)
              .MapResult(opts => Run(opts), errs => HandleParseError(errs));
        }
		
		static int Run(Options option)
        {
			copyTags_SDLXLIFF(option.folder, option.copytext);
			
			return 0;
        }

		public static void copyTags_SDLXLIFF(string folder, bool copytext)
		{
			Stopwatch stopwatch = new Stopwatch();
			stopwatch.Start();
			var allowedExtensions = new[] { Strings.LiteralTable.KX0HrYNeb(88) };
            // GetFiles lists only the folder's top level; lower-casing the name makes the
            // extension test case-insensitive.
            var targetfiles = Directory.GetFiles(folder).Where(file => allowedExtensions.Any(file.ToLower().EndsWith)).ToArray();

			if (targetfiles.Length > 0)
			{
				for (int i = 0; i < targetfiles.Length; i++)
				{
                    // The task negates copytext, so ProcessT receives true when only tags should
                    // be copied.
                    var task = new Task(() => ProcessT(targetfiles[i], !copytext));
                    task.Start();
                    // Waiting before the next iteration keeps the per-file static state of
                    // ProcessT from being shared by two files, and keeps i unchanged while the
                    // lambda reads it.
                    Task.WaitAll(task);
                    Console.WriteLine(targetfiles[i]);
				}			
			}
			stopwatch.Stop();
			Console.WriteLine(Strings.LiteralTable.KX0HrYNeb(110) + stopwatch.ElapsedMilliseconds + Strings.LiteralTable.KX0HrYNeb(138));
		}
		
		static RegexOptions ro = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        static string tupattern = Strings.LiteralTable.KX0HrYNeb(610);
        static string segpattern = Strings.LiteralTable.KX0HrYNeb(816);
        static string targetpattern = Strings.LiteralTable.KX0HrYNeb(914);
		static string seginfo;
		static List<List<string>> sourcelist;
		
		static void ProcessT(string sdlxliff, bool onlycopytag)
		{
			// Reset per file so segment ids from an earlier file cannot match this one.
			sourcelist = new List<List<string>>();
			string contents = getFileContent(sdlxliff);
			// The backup is taken before any rewrite, so it holds the unmodified content.
			createBackupFile(sdlxliff);
			
            MatchCollection tus = Regex.Matches(contents, tupattern, ro);

            if (tus != null)
            {
                foreach (Match tu in tus)
				{
					string tustring = tu.Groups[2].Value.ToString();
					
					MatchCollection segs = Regex.Matches(tustring, segpattern, ro);
					if (segs != null)
					{
						for (int j = 0; j < segs.Count; j++)
						{
							string segid = segs[j].Groups[2].Value.ToString();
							string source = segs[j].Groups[3].Value.ToString();

							// Only sources containing both table entries are collected; other
							// segments are left to keep their targets.
							if (source.Contains(Strings.LiteralTable.KX0HrYNeb(168)) && source.Contains(Strings.LiteralTable.KX0HrYNeb(174)))
							{
								List<string> sourcesegment = new List<string>();
								// Each entry is a pair: index 0 is the segment id, index 1 is the
								// text to copy.
								sourcesegment.Add(segid);
								if (onlycopytag)
								{
									// In tag-only mode, stripText keeps just the tag matches and
									// drops the text between them.
									sourcesegment.Add(stripText(source));
								}
								else
								{
									sourcesegment.Add(source);
								}				
								sourcelist.Add(sourcesegment);
							}
							
						}
					}
					
					
				}
				
			}
			
			if (sourcelist.Count > 0)
			{
				string targetcontent = contents;

                Regex targetregex = new Regex(targetpattern, ro);

                MatchCollection targetsegs = Regex.Matches(targetcontent, targetpattern, ro);
                // The file is rewritten only if at least one target block exists.
                if (targetsegs.Count > 0)
				{
					targetcontent = targetregex.Replace(targetcontent, ReplaceText);
					if (targetcontent != "")
					{
						createFile(sdlxliff, targetcontent);
					
					}
				
				}
				
			}
						
			
			
		}//end of ProcessT
		
        static string ReplaceText(Match m)
        {
            string currentSegment = m.Value.ToString();
            string targetText = m.Groups[1].Value.ToString();
			// Set before the inner Replace so that every SubReplaceText call for this block checks
			// the same segment info.
			seginfo = m.Groups[2].Value.ToString();
			
			Regex subregex = new Regex(segpattern,ro);
			targetText = subregex.Replace(targetText, SubReplaceText);

			if (currentSegment != Strings.LiteralTable.KX0HrYNeb(180) + targetText + Strings.LiteralTable.KX0HrYNeb(200) + seginfo + Strings.LiteralTable.KX0HrYNeb(222))
			{
				return Strings.LiteralTable.KX0HrYNeb(180) + targetText + Strings.LiteralTable.KX0HrYNeb(200) + seginfo + Strings.LiteralTable.KX0HrYNeb(222);
			}
			
            return currentSegment;
        }
		
        static string SubReplaceText(Match m)
        {
            string currentSegment = m.Value.ToString();
            string prefix = m.Groups[1].Value.ToString();
            string segid = m.Groups[2].Value.ToString();
			string targetText = m.Groups[3].Value.ToString();
			
			
			// The segment id is inserted unescaped into a regex pattern; if seginfo matches it,
			// the segment is returned untouched.
			if (VerifyText(seginfo, Strings.LiteralTable.KX0HrYNeb(252) + segid + Strings.LiteralTable.KX0HrYNeb(282)))
			{
				return currentSegment;
			}
			
			
			for (int i = 0; i<sourcelist.Count; i++)
			{
				// Only the first entry with this id is used, because of the break below.
				if (segid == sourcelist[i][0])
				{
					// An empty target receives the stored source entry outright.
					if (targetText == "")
					{
						targetText = sourcelist[i][1];
						
					}
					else if (!targetText.Contains(Strings.LiteralTable.KX0HrYNeb(168)) && !targetText.Contains(Strings.LiteralTable.KX0HrYNeb(174)))
					{
						// A target containing neither table entry keeps its text and gets the
						// stored entry appended after a separator; a target containing either
						// entry is left as is.
						targetText = targetText + Strings.LiteralTable.KX0HrYNeb(326) + sourcelist[i][1];
					}
					
					break;
				}
				
			}
			
			if (currentSegment != (prefix + targetText + Strings.LiteralTable.KX0HrYNeb(350)))
			{
				return prefix + targetText + Strings.LiteralTable.KX0HrYNeb(350);
			}
			
            return currentSegment;
        }
		
        public static string getFileContent(string file)
        {
            // The file is opened with read-write access although it is only read.
            FileStream fs = new FileStream(file, FileMode.Open, FileAccess.ReadWrite);
            StreamReader stmr = new StreamReader(fs);
            string text = stmr.ReadToEnd();
            stmr.Close();
            fs.Close();            

            return text;
        }


        public static void createFile(string file, string content)
        {
            // This StreamWriter constructor overwrites the existing file.
            using (StreamWriter outputFile = new StreamWriter(file))
            {
                outputFile.Write(content);
                outputFile.Close();
            }

        }		
		
        public static void createBackupFile(string oldfile)
        {
			
            string backupfile = oldfile + Strings.LiteralTable.KX0HrYNeb(366);
			
            // If file found, delete it    
            if (File.Exists(backupfile)) 
            { 
                File.Delete(backupfile);
            }
			
            File.Copy(oldfile, backupfile);
			
        }
		
        public static string stripTags(string inputst)
        {
            return Regex.Replace(inputst, Strings.LiteralTable.KX0HrYNeb(378), string.Empty);
        }
        
        public static string stripText(string inputst)
        {
            // For matches A, B and C separated by text, the result is "ABC".
            string tagpattern = Strings.LiteralTable.KX0HrYNeb(378);
			StringBuilder sb = new StringBuilder();

            MatchCollection tags = Regex.Matches(inputst, tagpattern, ro);
            if (tags != null)
            {
                for (int i = 0; i < tags.Count; i++)
                {
                    string currentTag = tags[i].Groups[0].Value.ToString();
					sb.Append(currentTag);
                }
            }
            
            return sb.ToString();
        }	
		
        public static bool VerifyText(string targetst, string pattern)
        {
            
            // This local option set shadows the static one, so matching here is case-sensitive.
            RegexOptions ro = RegexOptions.Singleline;

            Regex targetmrkregex = new Regex(pattern, ro);

            if (targetmrkregex.IsMatch(targetst))
            {
                return true;
            }
            return false;

        }		
		
		
		private static int HandleParseError(IEnumerable<Error> errs)
		{
			Console.WriteLine(Strings.LiteralTable.KX0HrYNeb(392));
			
			return 1;
		}
    }
}
