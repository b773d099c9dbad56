using System;
using System.IO;
using Xunit;

// The tools keep their run state in static fields and write to the console: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MT_Normalizer.Tests
{
    static class TestFiles
    {
        /// <summary>A fresh empty folder per test, under the system temp folder.</summary>
        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "mtn_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>A status strip with as many items as a dispatcher writes; no handle, so no Invoke.</summary>
        public static System.Windows.Forms.StatusStrip Status_Strip(int items)
        {
            var strip = new System.Windows.Forms.StatusStrip();
            for (int i = 0; i < items; i++) strip.Items.Add(new System.Windows.Forms.ToolStripStatusLabel());
            return strip;
        }

        /// <summary>What the function gives under the Turkish culture, where "i".ToUpper() is "İ".</summary>
        public static T In_Turkish<T>(Func<T> function)
        {
            var old = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("tr-TR");
            try { return function(); }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = old; }
        }

        /// <summary>What the action writes to the console.</summary>
        public static string Console_Output(Action action)
        {
            TextWriter old = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try { action(); }
            finally { Console.SetOut(old); }
            return output.ToString();
        }
    }
}
