/*
 * Checks lock_Repetition_SDLXLIFF over a folder of sdlxliff files. It renames the seg mark id of a
 * later untranslated repeat to "id-rep", keeps the prior content in a file with the
 * .xliff_repn_lck suffix, and prints file names and the processing time. Repeats count across
 * files, so a text in one file marks its copy in a file read later.
 */
using System.IO;
using Xunit;
using sdlxliff_repetition_locker;

namespace MT_Normalizer.Tests
{
    public class RepetitionLockerTests
    {
        /// <summary>
        /// Builds one unit with the same text in source and seg-source; translated adds a target
        /// mark.
        /// </summary>
        static string Unit(int mid, string text, bool translated) =>
            "<trans-unit id=\"" + mid + "\"><source>" + text + "</source><seg-source><mrk mtype=\"seg\" mid=\"" + mid + "\">" + text + "</mrk></seg-source>"
            + (translated ? "<target><mrk mtype=\"seg\" mid=\"" + mid + "\">Hallo</mrk></target>" : "")
            + "<sdl:seg-defs><sdl:seg id=\"" + mid + "\"/></sdl:seg-defs></trans-unit>\n";

        static string Sdlxliff(params string[] units) =>
            "<xliff><file><body>\n" + string.Concat(units) + "</body></file></xliff>";

        [Fact]
        public void LockRepetition_RenamesOnlyLaterUntranslatedRepeat_AndKeepsBackup()
        {
            string dir = TestFiles.NewFolder();
            string file = Path.Combine(dir, "a.sdlxliff");
            // Trace: unit 1 has a target, and unit 2 is the first untranslated Hello and stays.
            // Unit 3 differs, so unit 4, repeating unit 2, is the only one renamed.
            string content = Sdlxliff(Unit(1, "Hello", true), Unit(2, "Hello", false), Unit(3, "Other", false), Unit(4, "Hello", false));
            File.WriteAllText(file, content);

            string output = TestFiles.Console_Output(() => MT_Normalizer_Plugin.lock_Repetition_SDLXLIFF(dir));

            Assert.Equal(Sdlxliff(Unit(1, "Hello", true), Unit(2, "Hello", false), Unit(3, "Other", false), Unit(4, "Hello", false).Replace("mid=\"4\"", "mid=\"4-rep\"")),
                File.ReadAllText(file));
            // The backup holds the content as it was before the change.
            Assert.Equal(content, File.ReadAllText(file + ".xliff_repn_lck"));
            Assert.Contains(file, output);
            Assert.Contains("Processing Time : ", output);
        }

        [Fact]
        public void LockRepetition_MarksRepeatOfEarlierFileInLaterFile()
        {
            string dir = TestFiles.NewFolder();
            File.WriteAllText(Path.Combine(dir, "a.sdlxliff"), Sdlxliff(Unit(1, "Hello", false)));
            File.WriteAllText(Path.Combine(dir, "b.sdlxliff"), Sdlxliff(Unit(1, "Hello", false), Unit(2, "Bye", false)));
            // Listed before the call so the assertions can follow the folder's listing order.
            string[] files = Directory.GetFiles(dir);

            MT_Normalizer_Plugin.lock_Repetition_SDLXLIFF(dir);

            // The folder's listing order decides which file holds the original.
            Assert.DoesNotContain("-rep", File.ReadAllText(files[0]));
            Assert.Contains("<mrk mtype=\"seg\" mid=\"1-rep\">Hello</mrk>", File.ReadAllText(files[1]));
        }
    }
}
