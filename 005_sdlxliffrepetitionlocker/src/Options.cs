/*
 * Command-line options: the required -d folder holding the sdlxliff files.
 */
using CommandLine;

namespace sdlxliff_repetition_locker
{
    public class Options
    {
        [Option('d', "Directory", Required = true, HelpText = "Folder path of sdlxliff files")]
        public string folder { get; set; }
    }
}
