using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using CommandLine;
using CommandLine.Text;

using Application = Microsoft.Office.Interop.Word.Application;
using TableFieldSeparator = Microsoft.Office.Interop.Word.WdTableFieldSeparator;
using Table = Microsoft.Office.Interop.Word.Table;
using Document = Microsoft.Office.Interop.Word.Document;
using Documents = Microsoft.Office.Interop.Word.Documents;
using Replace = Microsoft.Office.Interop.Word.WdReplace;
using System.Text.RegularExpressions;

namespace docx_text_to_table
{    
    /// <summary>
    /// Reads Word and tab-separated text files from one folder and writes paired source and target
    /// files. Its state lives in static fields, so only one run per process is supported.
    /// </summary>
    public class MT_Normalizer_Plugin : Iplugin
    {
        private string _Function;

        static string folder;
        static string languagepair;

        static string[] targetfiles;

        static string sourceresultfolder;
        static string targetresultfolder;

        static string sourcefile;
        static string targetfile;

        public string Function { get { return "MT-Normalizer"; } set { _Function = value; } }

        static void Main(string[] args)
        {

            CommandLine.Parser.Default.ParseArguments<Options>(args)
             .MapResult(
               opts => Run(opts),
               errs => HandleParseError(errs));

        }


        static int Run(Options option)
        {
            folder = option.folder;
            languagepair = option.languagepair;

            // Both result folders sit inside the input folder. Each run deletes them and creates
            // them again, so earlier results are lost.
            sourceresultfolder = folder + "\\SourceResult\\";
            targetresultfolder = folder + "\\TargetResult\\";
            string formatedDate = DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");

            // The timestamp has a one-second resolution. Source and target files from the same run
            // share one name and differ only by folder.
            sourcefile = sourceresultfolder + "\\" + formatedDate + ".txt";
            targetfile = targetresultfolder + "\\" + formatedDate + ".txt";
                        
            extracText_DOCX(folder, languagepair);
            return 0;
        }

        public static void extracText_DOCX(String folder, String languagepair)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();

            string[] allowedExtensions = { ".docx", ".doc" };

            // The match is on the lowercased ending, so ".DOCX" counts too. Word lock files
            // ("~$...") also match and are removed below.
            targetfiles = System.IO.Directory.Exists(folder) ? Directory.GetFiles(folder).Where(file => allowedExtensions.Any(file.ToLower().EndsWith)).ToArray() : new string[0];

            if(targetfiles.Length > 0)
            {
                //Delete the previous result, recreate them.
                if (System.IO.Directory.Exists(sourceresultfolder))
                {
                    System.IO.Directory.Delete(sourceresultfolder, true);
                    System.IO.Directory.CreateDirectory(sourceresultfolder);
                }
                else
                {
                    System.IO.Directory.CreateDirectory(sourceresultfolder);
                }

                if (System.IO.Directory.Exists(targetresultfolder))
                {
                    System.IO.Directory.Delete(targetresultfolder, true);
                    System.IO.Directory.CreateDirectory(targetresultfolder);
                }
                else
                {
                    System.IO.Directory.CreateDirectory(targetresultfolder);
                }

                //Clean the text.
                for (int i = 0; i < targetfiles.Length; i++)
                {
                    FileInfo fileInfo = new FileInfo(targetfiles[i]);                   
                    if (fileInfo.Name.StartsWith("~$"))
                    {
                        // A read-only file cannot be deleted, so the attribute is cleared first.
                        if (fileInfo.Attributes.ToString().IndexOf("ReadOnly") != -1)
                        {
                            fileInfo.Attributes = FileAttributes.Normal;                           
                        }
                        System.IO.File.Delete(targetfiles[i]);
                    }
                }

            }

            // The list is taken again so that the deleted lock files are no longer included.
            targetfiles = System.IO.Directory.Exists(folder) ? Directory.GetFiles(folder).Where(file => allowedExtensions.Any(file.ToLower().EndsWith)).ToArray() : new string[0];


            // An empty or missing folder gives no files above and this message here.
            if (folder == "" || !System.IO.Directory.Exists(folder))
            {
                System.Console.WriteLine("Please type-in a valid folder.");
            }
            else if (languagepair != "e2c" && languagepair != "c2e")
            {
                System.Console.WriteLine("Please enter the language pair, it  can be only e2c or c2e");
            }
            else
            {
               
                if(targetfiles.Length > 0)
                {
                    // Only WINWORD processes without a window (Word instances left hidden) are
                    // killed; a Word the user has open keeps its documents.
                    killProcess("WINWORD");

                    Task t = new Task(() => {
                        ProcessT();
                    });

                    //Extract the text from source and target documents and create a result screen2string file.
                    t.Start();
                    // The task is started and then waited on at once, so the work runs strictly in
                    // sequence.
                    Task.WaitAll(t);
     
                }

                sw.Stop();
                // The number printed is elapsed milliseconds, not a count of sentences.
                System.Console.WriteLine("Processing time " + sw.ElapsedMilliseconds + " distinct sentences.");
            }
           
        }


        static void ProcessT() {
            string[] allowedExtensions;

            for (int i = 0; i < targetfiles.Length; i++)
            {

                //To open the doc or docx file and process to string.
                System.Console.WriteLine(targetfiles[i]);

                // Missing.Value stands in for every optional COM argument, so Word uses its
                // defaults.
                object Nothing = Missing.Value;

                // This starts a new Word instance for each file. It is quit and released in the
                // finally block at the end of the loop body.
                Application wordApp = new Application();


                Document doc = null;
                try
                {
                    wordApp.Visible = false;
                    wordApp.DisplayAlerts = Microsoft.Office.Interop.Word.WdAlertLevel.wdAlertsNone;
                    Documents docs = wordApp.Documents;
                    doc = docs.Open(targetfiles[i]);
                    object replace = Microsoft.Office.Interop.Word.WdReplace.wdReplaceAll;

                    string stext = "";
                    string ttext = "";


                    // A converted table leaves Word's live Tables collection, so the tables are listed first.
                    foreach (Table t in doc.Tables.Cast<Table>().ToList())
                    {
                        object TableSeparator = TableFieldSeparator.wdSeparateByTabs;
                        object NestedTable = true;
                        // Tables are converted to text before the find and replace and before saving.
                        // Otherwise table rows would not appear as tab-separated lines in the saved text.
                        t.ConvertToText(ref TableSeparator, ref NestedTable);
                    }


                    //Source ==Chinese Source --ENglish Target
                    // Word's wildcards: a character outside the source language's range before a
                    // paragraph mark (^13); the replacement writes back what was found (\1\2).
                    if (languagepair == "c2e")
                    {
                        stext = "([!\u4e00-\u9fa5])(^13)";
                        ttext = "\\1\\2";
                    }
                    else if (languagepair == "e2c")
                    {
                        stext = "([!\u0001-\u007F])(^13)";
                        ttext = "\\1\\2";
                    }

                    // If the language pair is anything else, both patterns stay empty and the document
                    // is closed without a .txt file being saved.
                    if (stext != "" && ttext != "")
                    {
                        wordApp.Selection.Find.ClearFormatting();
                        wordApp.Selection.Find.MatchWildcards = true;

                        wordApp.Selection.Find.Text = stext;
                        wordApp.Selection.Find.Replacement.ClearFormatting();
                        wordApp.Selection.Find.Replacement.Text = ttext;

                        wordApp.Selection.Find.Execute(ref Nothing, ref Nothing, ref Nothing, ref Nothing, ref Nothing,
                         ref Nothing, ref Nothing, ref Nothing, ref Nothing, ref Nothing, ref replace, ref Nothing, ref Nothing, ref Nothing, ref Nothing);

                        // The output is saved next to the input with ".txt" added, for example
                        // "a.docx" becomes "a.docx.txt". Those files are picked up by the ".txt" scan
                        // below. 65001 is the UTF-8 code page.
                        doc.SaveAs(targetfiles[i] + ".txt", Microsoft.Office.Interop.Word.WdSaveFormat.wdFormatUnicodeText,
                                      Nothing, Nothing, Nothing, Nothing, Nothing, Nothing, Nothing, Nothing, Nothing,
                                       65001, Nothing, Nothing, Nothing, Nothing);
                    }
                }
                finally
                {
                    // Every document is closed and Word is quit even when nothing was saved or a step
                    // threw, so no instance stays open for each file.
                    if (doc != null) doc.Close(Nothing, Nothing, Nothing);
                    wordApp.Quit(Nothing, Nothing, Nothing);
                    if (Marshal.IsComObject(wordApp)) Marshal.ReleaseComObject(wordApp);

                    doc = null;
                    wordApp = null;
                    GC.Collect();
                }

            }


            // To process the text data.
            List<string> textData = new List<string>();

            allowedExtensions = new string[] { ".txt" };

            // Every ".txt" file in the folder is read, including ones that were there before this
            // run, not only those just saved.
            string[] outputfiles = Directory.GetFiles(folder).Where(file => allowedExtensions.Any(file.ToLower().EndsWith)).ToArray();

            string gdata = "";
            string gdata2 = "";

            if (outputfiles.Length > 0)
            {
                for (int k = 0; k < outputfiles.Length; k++)
                {

                    /*
                     * split  the \n (new line at the end of the sentence).
                     */
                    textData.AddRange(getEachLineFromFile(outputfiles[k]));

                }

                if (textData.Count > 0)
                {
                    for (int p = 0; p < textData.Count; p++)
                    {
                        // to remove all the tags from the text we do not need that tags in out text.
                        String[] str = textData[p].Split(('\t'));
                        // Lines with more than two tab-separated fields keep only the first two
                        // fields.
                        if (str.Length >= 2)
                        {
                            string ss = stripTags(str[0]).Trim();
                            string tt = stripTags(str[1]).Trim();
                            // A pair is kept only if both sides are non-empty after tags are
                            // removed, so the two output files stay line-aligned.
                            if (ss != "" && tt != "")
                            {
                                // Repeated string concatenation grows with the square of the data
                                // size when the input is large.
                                gdata = gdata + ss + "\n";
                                gdata2 = gdata2 + tt + "\n";
                            }
                        }
                    }

                    if (gdata.Trim() != "" && gdata2.Trim() != "")
                    {
                        createFile(sourcefile, gdata.Trim());
                        createFile(targetfile, gdata2.Trim());

                        // The files were already closed when createFile returned. The pause
                        // happens before the files are reopened to add the BOM.
                        System.Threading.Thread.Sleep(1000);
                        addU8Bom(sourcefile);
                        addU8Bom(targetfile);

                    }
                }

            }
        }


        //Method to get the screen2string file and return the file content.
        //Action: retriving the text.
        public static string getFileContent(String file)
        {
            System.IO.FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read);
            StreamReader p = new StreamReader(fs);
            string s = p.ReadToEnd();
            p.Close();
            fs.Close();

            return s;
        }

        //Action: Create file with the filename passed to it.
        //screen2string all the contents to the filename.
        public static void createFile(String file, string content)
        {
            // StreamWriter writes UTF-8 without a BOM by default. addU8Bom adds one afterwards.
            using (StreamWriter outfile = new StreamWriter(file))
            {
                outfile.Write(content);
                outfile.Close();
            }
        }

        //To kill the current running word prcoess.
        public static void killProcess(string processname)
        {
            System.Diagnostics.Process[] AllProcesses = System.Diagnostics.Process.GetProcessesByName(processname);

            foreach (System.Diagnostics.Process process in AllProcesses)
            {
                if (process.ProcessName.Equals(processname) && process.MainWindowHandle == IntPtr.Zero)
                {
                    process.Kill();
                }

            }
        }

        //To remove the tags from the text.
        public static String stripTags(String inputst)
        {
            // Anything from "<" to the next ">" is removed. A lone "<" with no closing ">" is
            // kept.
            return Regex.Replace(inputst, @"<[^>]*>", String.Empty);
        }

        //To get All the lines -sentences each lines from the file.
        public static List<string> getEachLineFromFile(string file)
        {

            List<string> pretSent = new List<string>();

            System.IO.FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read);
            StreamReader sr = new StreamReader(fs);

            string line;
            while ((line = sr.ReadLine()) != null)
            {
                // Only non-blank lines that contain a tab are kept. ReadLine has already removed
                // the line breaks.
                if (line.Trim() != "" && line.Contains("\t"))
                {
                    line = Regex.Replace(line, "\r\n|\r|\n", " ");

                    pretSent.Add(line);
                }
            }


            sr.Close();
            fs.Close();

            return pretSent;
        }

        //To add the bom to the text file.
        public static void addU8Bom(string file)
        {
            using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read))
            {
                BinaryReader br = new BinaryReader(fs, System.Text.Encoding.Default);
                // Convert.ToInt32 throws for files of 2 GB or more.
                int fileLength = Convert.ToInt32(fs.Length);
                if (fileLength > 0)
                {
                    Byte[] bytes = br.ReadBytes(fileLength);
                    fs.Close();
                    // A file shorter than three bytes makes this indexing throw.
                    if (bytes[0] != 0xEF || bytes[1] != 0xBB || bytes[2] != 0xBF)
                    {
                        // OpenOrCreate without truncating works here only because the new content
                        // is three bytes longer than the old content. It fully overwrites the old
                        // bytes.
                        StreamWriter sw = new StreamWriter(new FileStream(file, FileMode.OpenOrCreate));
                        //add bom 
                        Byte[] userbom = { 0xEF, 0xBB, 0xBF };
                        sw.BaseStream.Write(userbom, 0, userbom.Length);
                        sw.BaseStream.Write(bytes, 0, bytes.Length);
                        sw.Close();
                    }
                }
            }
        }

        //If valid force folder parameters.
        static int HandleParseError(IEnumerable<Error> errs)
        {
            System.Console.WriteLine("Please pass the<directory> and <languagepair> to the application");
            return 1;
        }

    }
}
