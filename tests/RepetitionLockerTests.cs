using System.IO;
using Xunit;
using sdlxliff_repetition_locker;

namespace MT_Normalizer.Tests
{
    public class RepetitionLockerTests
    {
        const string Unit = "<trans-unit id=\"{0}\"><source>{1}</source><seg-source><mrk mtype=\"seg\" mid=\"{0}\">{1}</mrk></seg-source>{2}</trans-unit>\n";

        static string Sdlxliff(params string[] units) =>
            "<xliff><file><body>\n" + string.Concat(units) + "</body></file></xliff>";

        [Fact]
        public void LockRepetition_KeepsBackupOfEachFile()
        {
            string dir = TestFiles.NewFolder();
            string file = Path.Combine(dir, "a.sdlxliff");
            string content = Sdlxliff(string.Format(Unit, 1, "Hello", ""));
            File.WriteAllText(file, content);

            MT_Normalizer_Plugin.lock_Repetition_SDLXLIFF(dir);

            Assert.Equal(content, File.ReadAllText(file + ".xliff_repn_lck"));
        }
    }
}
