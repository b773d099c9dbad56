/*
 * Runs MT_Normalizer_Plugin.copySourceTarget_SDLXLIFF on a folder holding one sdlxliff file and
 * checks which segment texts move between seg-source and target. Run writes Original, calls the
 * method with an action, s2t or t2s, and the locked and confirmed flags, then returns the
 * rewritten file. Segs builds the expected mrk runs for comparison. Because the seg-defs list ids
 * 2, 3, 1, the tests show that segments meet their seg-def by id, not by order.
 */
using System;
using System.IO;
using Xunit;
using sdlxliff_copy_source_target;

namespace MT_Normalizer.Tests
{
    public class CopySourceTargetTests
    {
        // Segment 1 is free, 2 is locked, 3 is confirmed; the seg-defs come in another order.
        const string Unit = "<trans-unit id=\"1\" translate=\"yes\"><source>A. B. C.</source>"
            + "<seg-source><mrk mtype=\"seg\" mid=\"1\">S1</mrk> <mrk mtype=\"seg\" mid=\"2\">S2</mrk> <mrk mtype=\"seg\" mid=\"3\">S3</mrk></seg-source>"
            + "<target><mrk mtype=\"seg\" mid=\"1\">T1</mrk> <mrk mtype=\"seg\" mid=\"2\">T2</mrk> <mrk mtype=\"seg\" mid=\"3\">T3</mrk></target>"
            + "<sdl:seg-defs><sdl:seg id=\"2\" conf=\"Draft\" locked=\"true\"/><sdl:seg id=\"3\" conf=\"Translated\"/><sdl:seg id=\"1\" conf=\"Draft\"/></sdl:seg-defs></trans-unit>";
        // Units not translated yet: no target, and an empty target.
        const string Untranslated = "<trans-unit id=\"7\" translate=\"yes\"><seg-source><mrk mtype=\"seg\" mid=\"7\">N</mrk></seg-source><sdl:seg-defs><sdl:seg id=\"7\"/></sdl:seg-defs></trans-unit>\n"
            + "<trans-unit id=\"8\" translate=\"yes\"><seg-source><mrk mtype=\"seg\" mid=\"8\">E</mrk></seg-source><target></target><sdl:seg-defs><sdl:seg id=\"8\"/></sdl:seg-defs></trans-unit>\n";
        /// <summary>
        /// The untranslated units come first so a test can check that they pass through unchanged
        /// ahead of unit 1.
        /// </summary>
        const string Original = "<xliff><file><body>\n" + Untranslated + Unit + "\n</body></file></xliff>";

        static string Run(string action, bool locked, bool confirmed, out string file)
        {
            file = Path.Combine(TestFiles.NewFolder(), "a.sdlxliff");
            File.WriteAllText(file, Original);
            // The method takes the folder rather than the file.
            MT_Normalizer_Plugin.copySourceTarget_SDLXLIFF(Path.GetDirectoryName(file), action, locked, confirmed);
            return File.ReadAllText(file);
        }

        static string Segs(string tag, string t1, string t2, string t3) =>
            "<" + tag + "><mrk mtype=\"seg\" mid=\"1\">" + t1 + "</mrk> <mrk mtype=\"seg\" mid=\"2\">" + t2
            + "</mrk> <mrk mtype=\"seg\" mid=\"3\">" + t3 + "</mrk></" + tag + ">";

        [Fact]
        public void SourceToTarget_CopiesOnlyFreeSegments_AndKeepsBackup()
        {
            string result = Run("s2t", false, false, out string file);

            // Only mid 1, an unlocked Draft, gets its source copied. Locked mid 2 and Translated
            // mid 3 keep their targets, and the untranslated units stay as written.
            Assert.Contains(Segs("seg-source", "S1", "S2", "S3") + Segs("target", "S1", "T2", "T3"), result);
            Assert.Contains(Untranslated + "<trans-unit id=\"1\"", result);
            // The file's earlier content is saved beside it with ".bak" appended.
            Assert.Equal(Original, File.ReadAllText(file + ".bak"));
        }

        [Fact]
        public void TargetToSource_CopiesOnlyFreeSegments()
        {
            string result = Run("t2s", false, false, out _);

            // t2s copies in the other direction, writing T1 into seg-source and leaving the target
            // untouched.
            Assert.Contains(Segs("seg-source", "T1", "S2", "S3") + Segs("target", "T1", "T2", "T3"), result);
        }

        [Fact]
        public void LockedAndConfirmedOptions_LetThoseSegmentsChange()
        {
            // locked=true lets mid 2 change too, and confirmed=true lets mid 3 change; each flag
            // opens only its own kind of segment.
            Assert.Contains(Segs("target", "S1", "S2", "T3"), Run("s2t", true, false, out _));
            Assert.Contains(Segs("seg-source", "T1", "S2", "T3"), Run("t2s", false, true, out _));
        }

        [Fact]
        public void InvalidFolderOrAction_PrintsMessageAndChangesNothing()
        {
            string dir = TestFiles.NewFolder();
            File.WriteAllText(Path.Combine(dir, "a.sdlxliff"), Original);

            // A folder that does not exist and the unknown action x2y each print a line ending in
            // "<br>". Neither changes the file nor writes a backup.
            string output = TestFiles.Console_Output(() =>
            {
                MT_Normalizer_Plugin.copySourceTarget_SDLXLIFF(Path.Combine(dir, "missing"), "s2t", false, false);
                MT_Normalizer_Plugin.copySourceTarget_SDLXLIFF(dir, "x2y", false, false);
            });

            Assert.Equal("Folder is not valid<br>" + Environment.NewLine + "action is not valid<br>" + Environment.NewLine, output);
            Assert.Equal(Original, File.ReadAllText(Path.Combine(dir, "a.sdlxliff")));
            Assert.False(File.Exists(Path.Combine(dir, "a.sdlxliff.bak")));
        }
    }
}
