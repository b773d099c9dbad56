using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace MT_Normalizer.Tests
{
    public class SettingsTests
    {
        // A copy of the Setting.txt that the build ships beside the program.
        static string ShippedCopy()
        {
            string file = Path.Combine(TestFiles.NewFolder(), "Setting.txt");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Setting.txt"), file);
            return file;
        }

        static List<string> Row(List<List<string>> settings, string name) => settings.Find(r => r[0] == name);

        [Fact]
        public void SavedGroups_LoadBack_UnderTheNamesTheScreenReads()
        {
            string file = ShippedCopy();
            var common = new Common();
            Assert.Equal(new[] { "MTColor", "", "", "false" }, Row(common.LoadSetting(file), "MTColor"));

            // The rows as SettingsForm's Save_Setting builds them for its four groups.
            Assert.True(common.UpdateSetting(file, new List<string> { "NofillColor", "true", "ABC" }));
            Assert.True(common.UpdateSetting(file, new List<string> { "FuzzyColor", "false", "(x)" }));
            Assert.True(common.UpdateSetting(file, new List<string> { "Fuzzy_50_74_Color", "true", "false", "true" }));
            Assert.True(common.UpdateSetting(file, new List<string> { "MTColor", "#@%", "secret", "true" }));
            var settings = common.LoadSetting(file);

            Assert.Equal(new[] { "NofillColor", "true", "ABC" }, Row(settings, "NofillColor"));
            Assert.Equal(new[] { "FuzzyColor", "false", "(x)" }, Row(settings, "FuzzyColor"));
            Assert.Equal(new[] { "Fuzzy_50_74_Color", "true", "false", "true" }, Row(settings, "Fuzzy_50_74_Color"));
            var mt = Row(settings, "MTColor");
            Assert.Equal(new[] { "#@%", "true" }, new[] { mt[1], mt[3] });
            // The masked value is stored encrypted; the screen shows it decrypted, so saving it again keeps it.
            Assert.NotEqual("secret", mt[2]);
            Assert.Equal("secret", common.AES_Decrypt(mt[2], PublicElement.aeskey));

            // An emptied masked value is stored empty, not encrypted.
            common.UpdateSetting(file, new List<string> { "MTColor", "#@%", "", "true" });
            Assert.Equal("", Row(common.LoadSetting(file), "MTColor")[2]);
        }
    }
}
