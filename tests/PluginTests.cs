/*
 * Checks PluginForm against the tools in the Plugins folder beside the build output. FindPlugins
 * lists the executables, PluginName gives each one's display name, and RunPlugin starts a tool
 * with arguments and returns what it printed.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace MT_Normalizer.Tests
{
    public class PluginTests
    {
        // The Plugins folder the build puts beside the program (and beside the tests).
        static readonly string Plugins = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins");

        [Fact]
        public void List_HoldsTheFourTools_ByFunctionOrFileName()
        {
            string[] plugins = PluginForm.FindPlugins(Plugins);

            // The paths are expected in this order, compared by file name only.
            Assert.Equal(new[] { "docx_text_to_table.exe", "sdlxliff_copy_source_target.exe", "sdlxliff_copy_tags.exe", "sdlxliff_repetition_locker.exe" },
                plugins.Select(Path.GetFileName));
            // 003's Function is empty and 004's reads a hidden string: their file names stand.
            Assert.Equal(new[] { "MT-Normalizer", "sdlxliff_copy_source_target", "sdlxliff_copy_tags", "SDLXLiff repetition locker" },
                plugins.Select(PluginForm.PluginName));
        }

        [Fact]
        public void Run_RepetitionLocker_ReturnsWhatItPrinted_AndChangesTheFile()
        {
            string dir = TestFiles.NewFolder();
            string file = Path.Combine(dir, "a.sdlxliff");
            string unit = "<trans-unit id=\"{0}\"><seg-source><mrk mtype=\"seg\" mid=\"{0}\">Hello</mrk></seg-source></trans-unit>";
            File.WriteAllText(file, string.Format(unit, 1) + string.Format(unit, 2));

            // "-d" followed by the folder is the argument passed to the tool; the returned text is
            // its console output.
            string output = PluginForm.RunPlugin(Path.Combine(Plugins, "sdlxliff_repetition_locker.exe"), "-d " + dir);

            Assert.Contains(file, output);
            Assert.Contains("Processing Time : ", output);
            // Unit 2 repeats unit 1's text, so its mark is renamed to "2-rep" in the file itself,
            // while unit 1 stays as it was.
            Assert.Equal(string.Format(unit, 1) + string.Format(unit, 2).Replace("mid=\"2\"", "mid=\"2-rep\""), File.ReadAllText(file));
        }

        [Fact]
        public void Run_PluginThatStops_ShowsWhy()
        {
            // Run on an empty folder, the tool stops, and its message must reach the returned
            // output.
            string output = PluginForm.RunPlugin(Path.Combine(Plugins, "sdlxliff_copy_tags.exe"), "-d " + TestFiles.NewFolder());

            Assert.Contains("Hidden string at offset", output);
        }
    }
}
