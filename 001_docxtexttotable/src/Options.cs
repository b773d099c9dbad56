/*
 * Holds the two required command-line options that the parser fills in before the conversion runs.
 */
using CommandLine;
using System.Linq;

namespace docx_text_to_table
{
    //To get the arguments from command promot
    public class Options
    {
        /// <summary>
        /// Folder whose .doc and .docx files are converted; the result folders are recreated inside
        /// it.
        /// </summary>
        [Option('d', "Directory", Required = true, HelpText = "Folder path of docx/doc files")]
        public string folder  { get; set; }

        /// <summary>
        /// The parser accepts any text here; values other than e2c or c2e are rejected later with a
        /// message.
        /// </summary>
        [Option('l', "LanguagePair", Required = true, HelpText = "Language Pair: e2c or c2e")]
        public string languagepair { get; set; }
    }
}
