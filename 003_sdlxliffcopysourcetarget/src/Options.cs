using CommandLine;
using System;

namespace sdlxliff_copy_source_target
{
    public class Options
    {
        /// <summary>
        /// Only files directly inside this folder are processed.
        /// </summary>
        [Option('d', "Directory", Required = true,
          HelpText = "Folder path of sdlxliff files")]
        public string folder { get; set; }

        [Option('a', "Action", Required = true,
          HelpText = "Action: s2t or t2s")]
        public string action { get; set; }

        /// <summary>
        /// Without -l, segments whose sdl:seg tag contains locked="true" are treated as protected.
        /// </summary>
        [Option('l', "Locked", Required = false,
          HelpText = "Touch locked segment or not? Adding -l means to allow touching locked segment")]
        public bool locked { get; set; }

        /// <summary>
        /// Without -c, segments whose sdl:seg tag contains conf="Translated" are treated as protected.
        /// </summary>
        [Option('c', "Confirmed", Required = false,
          HelpText = "Touch translation confirmed segment or not? Adding -c means to allow touching confirmed segment")]
        public bool confirmed { get; set; }


    }
}
