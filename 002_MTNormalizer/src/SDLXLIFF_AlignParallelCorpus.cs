/*
 * Builds a TMX translation memory from two folders of matching files by machine-translating the
 * source side and aligning the result with an external overlap-Dice command. Segment pairs from
 * getSegmentList are written as plain-text source and target files. The source texts are sent to
 * TranSmart in batches and the translations are saved, then the aligner command is run and its
 * output is parsed into pairs. The aligned lines read back from target3sentence and finalsource
 * become the TMX, and segments whose source text is absent from those lines go to the two
 * missing-segment files. An empty string is returned when no TMX is produced.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace MT_Normalizer
{
    /// <summary>
    /// The fields appfolder, sourcelang, targetlang, threshold, the cmd_ strings and the file-type
    /// filters used below are not declared here and come from Dispatcher11.
    /// </summary>
    public class SDLXLIFF_AlignParallelCorpus : Dispatcher11, IAlignParallelCorpus
    {
        private Common common;
        /// <summary>
        /// Overwritten by each AlignParallelCorpus call and read only within it.
        /// </summary>
        string[] sourcefiles;
        string[] targetfiles;

        public SDLXLIFF_AlignParallelCorpus()
        {
            common = new Common();
        }

        public string AlignParallelCorpus(string sourcefolder, string targetfolder)
        {
            string result = "";
            string source1sentence = appfolder + Resource1.source1sentence;
            string target1sentence = appfolder + Resource1.target1sentence;
            string source2sentence = appfolder + Resource1.source2sentence;
            string target2sentence = appfolder + Resource1.target2sentence;
            string source3sentence = appfolder + Resource1.source3sentence;
            string target3sentence = appfolder + Resource1.target3sentence;
            string finalsource = appfolder + Resource1.finalsource;
            string finaltarget = appfolder + Resource1.finaltarget;
            string source_missingsegments = appfolder + Resource1.sourcemissing;
            string target_missingsegments = appfolder + Resource1.targetmissing;

            //search all files (sorted, as they are paired by index)
            IEnumerable<string> files = Directory.EnumerateFiles(sourcefolder, generalfiletyp, SearchOption.AllDirectories).Where(s => s.EndsWith(filetype));
            // Ordinal comparison keeps the order independent of the current culture.
            sourcefiles = files.OrderBy(s => s, System.StringComparer.Ordinal).ToArray();
            files = Directory.EnumerateFiles(targetfolder, generalfiletyp, SearchOption.AllDirectories).Where(s => s.EndsWith(filetype));
            targetfiles = files.OrderBy(s => s, System.StringComparer.Ordinal).ToArray();

            //remove excisting files
            List<string> outputfiles = new List<string>();
            outputfiles.Add(source1sentence);
            outputfiles.Add(target1sentence);
            outputfiles.Add(source2sentence);
            outputfiles.Add(target2sentence);
            outputfiles.Add(source3sentence);
            outputfiles.Add(target3sentence);
            outputfiles.Add(finalsource);
            outputfiles.Add(finaltarget);
            outputfiles.Add(source_missingsegments);
            outputfiles.Add(target_missingsegments);
            // Clearing every output first matters below: File.Copy without an overwrite flag
            // throws if the destination exists, and the existence checks on the aligner files must
            // not see files left by an earlier call.
            for (int i = 0; i < outputfiles.Count; i++)
            {
                if (File.Exists(outputfiles[i]))
                {
                    File.Delete(outputfiles[i]);
                }
            }

            // Maps the inherited language codes to the codes passed to TranSmart; the target code
            // is also appended to the aligner command.
            string transmartsourcelang = PublicElement.TranSmart_Languages[sourcelang];
            string transmarttargetlang = PublicElement.TranSmart_Languages[targetlang];

            // Each segment row is read by index: [1] is the source text and [2] the target text,
            // and index 0 is not used here.
            List<List<string>> segments = common.getSegmentList(sourcefiles, targetfiles);
            List<string> translations = new List<string>();

            string sourcetext = "";
            string targettext = "";
            // With no segments the whole pipeline is skipped, and only the 100% status is sent
            // before the empty result is returned.
            if (segments.Count > 0)
            {
                for (int i = 0; i < segments.Count; i++)
                {
                    sourcetext = sourcetext + segments[i][1] + Environment.NewLine;
                    targettext = targettext + segments[i][2] + Environment.NewLine;
                }

                SetStatusMessage("Translate using TranSmart MT was started ... This process might take some time! Please wait...");

                if (sourcetext != "" && targettext != "")
                {
                    // These two files are also the copy sources for the missing-segment fallback
                    // below.
                    common.createFile(source1sentence, sourcetext);
                    common.createFile(target1sentence, targettext);


                    string transmartkey = "<TranSmart MT-KEY>";
                    string transmartendpoint = "<TranSmart MT-ENDPOINT>";

                    // Only the source texts are sent, one request per sublist returned by
                    // splitList, and transmartindex counts the segments sent so far.
                    List<List<List<string>>> sublistsegments = common.splitList(segments, 5);
                    int numSegments = segments.Count / 7;
                    int transmartindex = 0;

                    for (int i = 0; i < sublistsegments.Count; i++)
                    {
                        List<string> tmsegments = new List<string>();

                        for (int j = 0; j < sublistsegments[i].Count; j++)
                        {
                            transmartindex = transmartindex + 1;
                            tmsegments.Add(sublistsegments[i][j][1]);
                        }

                        string[] arr = tmsegments.ToArray();

                        Task<List<string>> translatetask = common.TranSmart_MT_Json_Post("SDLXLIFF", arr, transmartsourcelang, transmarttargetlang, transmartkey, transmartendpoint);

                        // Blocks until the batch has been translated. The results are appended in
                        // batch order, so translations line up with segments only if every batch
                        // returns one translation per segment.
                        List<string> translated = translatetask.Result;

                        for (int j = 0; j < translated.Count; j++)
                        {
                            translations.Add(translated[j]);
                        }

                        // The arithmetic is integer: with 70 segments numSegments is 10, so after
                        // 5 segments 5 / 10 is 0 and the message says 10%, and after 20 it says
                        // 30%. With fewer than 7 segments numSegments is 0 and no progress is
                        // reported, which also avoids dividing by zero.
                        if (numSegments > 0)
                        {
                            if (transmartindex != segments.Count - 1)
                            {
                                int progressvalue;
                                progressvalue = 10 + (transmartindex / numSegments) * 10;
                                SetStatusMessage(progressvalue + "% Translate using TranSmart MT was done...");
                            }
                        }
                    }

                    string translationtext = "";


                    // If the service returned no translations, alignment is skipped and only the
                    // missing-segment step below runs.
                    if (translations.Count > 0)
                    {
                        foreach (string r in translations)
                        {
                            translationtext = translationtext + r + Environment.NewLine;
                        }
                        // The translations are written one per line, in segment order.
                        common.createFile(source2sentence, translationtext);


                        SetStatusMessage("Aligning using Overlap Dice was started ... This process might take some time! Please wait...");


                        // Runs the external aligner with the inherited threshold and the target
                        // language code and takes its output as text; both marker strings must be
                        // present before the output is parsed.
                        string aligneroutput = common.generalExecuteCommandLine(cmd_overlaydice + threshold + cmd_align_target + transmarttargetlang);
                        if (aligneroutput != "")
                        {
                            if (aligneroutput.Contains("Found before") && aligneroutput.Contains("Found after"))
                            {
                                // Each parsed pair is written as its first and second parts joined
                                // by ||||| on its own line in finaltarget.
                                List<List<string>> alignedpairs = common.parseAlignOutput(aligneroutput, "Alignment results:(.*)");
                                string combinetargetsentences = "";
                                if (alignedpairs.Count > 0)
                                {
                                    for (int i = 0; i < alignedpairs.Count; i++)
                                    {
                                        combinetargetsentences = combinetargetsentences + alignedpairs[i][0] + @" ||||| " + alignedpairs[i][1] + Environment.NewLine;
                                    }
                                    if (combinetargetsentences != "")
                                    {
                                        common.createFile(finaltarget, combinetargetsentences);
                                    }
                                }

                                Thread.Sleep(1000);
                                // target3sentence and finalsource are not written in this method
                                // and are read after the aligner has run. Line i of
                                // target3sentence is paired with line i of finalsource, and the
                                // TMX is built only when both have the same non-zero line count.
                                if (File.Exists(target3sentence) && File.Exists(finalsource))
                                {
                                    List<string> tempsource = new List<string>();
                                    List<string> temptarget = new List<string>();
                                    tempsource = common.getEachLineFromFile(target3sentence);
                                    temptarget = common.getEachLineFromFile(finalsource);
                                    if (tempsource.Count > 0 && tempsource.Count == temptarget.Count)
                                    {
                                        result = common.generateTMX(tempsource, temptarget, sourcelang, targetlang);
                                    }
                                }
                                SetStatusMessage("Aligning using Overlap Dice was done...");
                            }
                        }
                    }
                }

                // This step runs whenever segments exist, even if translation or alignment
                // produced nothing; the else branches copy the full input when nothing was
                // aligned.
                if (File.Exists(target3sentence) && File.Exists(finalsource))
                {
                    FileInfo fi1 = new FileInfo(target3sentence);
                    FileInfo fi2 = new FileInfo(finalsource);
                    if (fi1.Length > 0 && fi2.Length > 0)
                    {
                        List<string> source1 = new List<string>();
                        List<string> target1 = new List<string>();
                        List<string> source2 = new List<string>();
                        List<string> target2 = new List<string>();
                        // Lines already in target2sentence and source3sentence seed the missing
                        // lists, but only if both files are non-empty.
                        if (File.Exists(target2sentence) && File.Exists(source3sentence))
                        {
                            FileInfo fi3 = new FileInfo(target2sentence);
                            FileInfo fi4 = new FileInfo(source3sentence);
                            if (fi3.Length > 0 && fi4.Length > 0)
                            {
                                source1.AddRange(common.getEachLineFromFile(target2sentence));
                                target1.AddRange(common.getEachLineFromFile(source3sentence));
                            }
                        }

                        source2 = common.getEachLineFromFile(target3sentence);
                        target2 = common.getEachLineFromFile(finalsource);

                        // A segment counts as missing when its source text is in neither the
                        // aligned source lines nor the list already collected, so a repeated
                        // source text is added once. Example: with aligned lines A and B, and
                        // segments A, C, C, one missing pair results, C with its first target.
                        for (int i = 0; i < segments.Count; i++)
                        {
                            if (!source2.Contains(segments[i][1]))
                            {
                                if (!source1.Contains(segments[i][1]))
                                {
                                    source1.Add(segments[i][1]);
                                    target1.Add(segments[i][2]);
                                }
                            }
                        }
                        // The files are written only when both sides have the same count, so that
                        // line i still pairs with line i. The last line's newline is left out.
                        if (source1.Count > 0 && target1.Count > 0 && source1.Count == target1.Count)
                        {
                            StringBuilder missingsource = new StringBuilder();
                            StringBuilder missingtarget = new StringBuilder();

                            for (int i = 0; i < source1.Count; i++)
                            {
                                missingsource.Append(source1[i] + Environment.NewLine);
                                missingtarget.Append(target1[i] + Environment.NewLine);
                            }
                            common.createFile(source_missingsegments, missingsource.ToString(0, missingsource.Length - Environment.NewLine.Length));
                            common.createFile(target_missingsegments, missingtarget.ToString(0, missingtarget.Length - Environment.NewLine.Length));
                        }

                    }
                    else
                    {
                        //check if the input files exist
                        if (File.Exists(source1sentence) && File.Exists(target1sentence))
                        {
                            // Nothing was aligned, so the complete input becomes the missing set;
                            // File.Copy succeeds here because the destinations were deleted at the
                            // start.
                            File.Copy(source1sentence, source_missingsegments);
                            File.Copy(target1sentence, target_missingsegments);
                        }
                    }
                }
                else
                {
                    //check if the input files exist
                    if (File.Exists(source1sentence) && File.Exists(target1sentence))
                    {
                        File.Copy(source1sentence, source_missingsegments);
                        File.Copy(target1sentence, target_missingsegments);
                    }
                }
            }
            // The 100% status is sent on every path, including when no segments were found.
            SetStatusMessage(statusprogress_100);

            return result;
        }
    }


}
