/*
 * Builds a TMX translation memory from two folders of line-per-sentence files, reading each source
 * file together with the target file at the same index in the sorted lists. A pair of files
 * contributes only when both have the same non-zero line count, so line i of one side still
 * matches line i of the other. The TMX is returned, or an empty string if no pair qualified.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MT_Normalizer
{
    public class TXT_AlignParallelCorpus : Dispatcher11, IAlignParallelCorpus
    {
        private Common common;
        string[] sourcefiles;
        string[] targetfiles;

        public TXT_AlignParallelCorpus()
        {
            common = new Common();
        }

        public string AlignParallelCorpus(string sourcefolder, string targetfolder)
        {
            string result = "";
            // The two file lists, sorted, are paired by index; files beyond the shorter list are left out.
            IEnumerable<string> files = Directory.EnumerateFiles(sourcefolder, generalfiletyp, SearchOption.AllDirectories).Where(s => s.EndsWith(filetype));
            sourcefiles = files.OrderBy(s => s, System.StringComparer.Ordinal).ToArray();
            files = Directory.EnumerateFiles(targetfolder, generalfiletyp, SearchOption.AllDirectories).Where(s => s.EndsWith(filetype));
            targetfiles = files.OrderBy(s => s, System.StringComparer.Ordinal).ToArray();

            List<string> sourcesentence = new List<string>();
            List<string> targetsentence = new List<string>();

            for (int i = 0; i < sourcefiles.Length && i < targetfiles.Length; i++)
            {
                // The total shown is the source file count, which can exceed the number of pairs
                // processed when the target folder holds fewer files.
                string statusinfo = (i + 1) + " / " + sourcefiles.Length;

                List<string> sourcelines = common.getEachLineFromFile(sourcefiles[i]);
                List<string> targetlines = common.getEachLineFromFile(targetfiles[i]);
                // Example: a 10-line source file with a 9-line target is skipped whole, not cut to
                // 9 lines.
                if (sourcelines.Count > 0 && targetlines.Count == sourcelines.Count)
                {
                    sourcesentence.AddRange(sourcelines);
                    targetsentence.AddRange(targetlines);
                }
                SetStatusMessage(statusinfo);
            }
            if (sourcesentence.Count > 0 && sourcesentence.Count == targetsentence.Count)
            {
                result = common.generateTMX(sourcesentence, targetsentence, sourcelang, targetlang);
            }


            return result;
        }
    }
}
