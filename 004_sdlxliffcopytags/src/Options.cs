using CommandLine;

namespace sdlxliff_copy_tags
{
    public class Options
    {
        [Option('d', "Directory", Required = true, HelpText = "Folder path of sdlxliff files")]
        public string folder { get; set; }

        /// <summary>
        /// A bool option; when set, ProcessT copies only the source tags.
        /// </summary>
        [Option('t', "WithText", Required = true, HelpText = "Also copy source texts")]
        public bool copytext { get; set; }

    }
}
