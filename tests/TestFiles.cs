using System;
using System.IO;

namespace MT_Normalizer.Tests
{
    /// <summary>A fresh empty folder per test, under the system temp folder.</summary>
    static class TestFiles
    {
        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "mtn_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
