/*
 * Checks startup helpers in Common. The language saved in settingfile.ini is read back and
 * switches MultiLanguage's texts, isUpdateAvailable compares a version string with this build, and
 * getNewVersion reads the newest version over HTTP. The last test starts a local Python HTTP
 * server on port 8809, so python3 must be on the path.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace MT_Normalizer.Tests
{
    public class StartTests
    {
        [Fact]
        public void SavedLanguage_IsReadBack_AndGivesTheTextsOfThatLanguage()
        {
            // The settingfile.ini shipped beside the program, as the language menu changes it.
            string file = Path.Combine(TestFiles.NewFolder(), "settingfile.ini");
            // A copy is changed, so the file beside the program stays as it is.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settingfile.ini"), file);
            Assert.Equal("English", Common.getSettingDefaultLanguage(file));
            // CurrentLanguage is static, so the finally clause resets it whatever the assertions
            // do.
            try
            {
                // Each language is written, then read back from the file before going into
                // CurrentLanguage, so both the write and the read are exercised.
                Common.setSettingDefaultLanguage(file, "SimplifiedChinese");
                PublicElement.CurrentLanguage = Common.getSettingDefaultLanguage(file);
                Assert.Equal("没有更新", MultiLanguage.GetString("No_Updates"));
                Common.setSettingDefaultLanguage(file, "TraditionalChinese");
                PublicElement.CurrentLanguage = Common.getSettingDefaultLanguage(file);
                Assert.Equal("沒有更新", MultiLanguage.GetString("No_Updates"));
                Common.setSettingDefaultLanguage(file, "English");
                PublicElement.CurrentLanguage = Common.getSettingDefaultLanguage(file);
                Assert.Equal("No Updates", MultiLanguage.GetString("No_Updates"));
            }
            finally { PublicElement.CurrentLanguage = null; }
        }

        [Fact]
        public void UpdateIsAvailable_OnlyForANewerVersion()
        {
            // This build is 1.0.0.0.
            var common = new Common();
            Assert.False(common.isUpdateAvailable("0.9.9.9"));
            Assert.False(common.isUpdateAvailable("1.0.0.0"));
            Assert.True(common.isUpdateAvailable("1.0.1.0"));
        }

        [Fact]
        public async Task NewVersion_IsReadFromTheServer_AndEmptyWithoutOne()
        {
            // The stand-in of the README on the port that App.config names.
            string folder = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/UpdateServer"));
            using (Process server = Process.Start(new ProcessStartInfo("python3", "-m http.server 8809 --bind 127.0.0.1 --directory \"" + folder + "\"") { UseShellExecute = false }))
            {
                try
                {
                    // Polls up to 100 times, 100 ms apart, about ten seconds, until the port
                    // accepts a connection.
                    for (int i = 0; i < 100 && !Listening(8809); i++) Thread.Sleep(100);
                    Assert.Equal("1.1.0.0", await Common.getNewVersion());
                }
                finally { server.Kill(); server.WaitForExit(); }
            }
            // With the server killed and exited, the same call returns an empty string instead of
            // throwing.
            Assert.Equal("", await Common.getNewVersion());
        }

        static bool Listening(int port)
        {
            // An opened connection means the port is listening; a refused one throws
            // SocketException and counts as not yet.
            try { using (new TcpClient("127.0.0.1", port)) return true; }
            catch (SocketException) { return false; }
        }
    }
}
