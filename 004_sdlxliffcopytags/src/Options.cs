using CommandLine;

namespace sdlxliff_copy_tags
{
    public class Options
    {
        [Option('d', "Directory", Required = true, HelpText = "Folder path of sdlxliff files")]
        public string folder { get; set; }

        /// <summary>
        /// A bool option; when set, ProcessT copies the source texts with the tags, else only the tags.
        /// </summary>
        [Option('t', "WithText", Required = false, HelpText = "Also copy source texts")]
        public bool copytext { get; set; }

    }
}
