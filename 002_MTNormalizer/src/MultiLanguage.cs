using System.Globalization;
using System.Resources;

namespace MT_Normalizer
{
    /// <summary>
    /// Texts of the program in the language of PublicElement.CurrentLanguage ("English",
    /// "SimplifiedChinese" = zh-CN, "TraditionalChinese" = zh-TW). The texts are kept in
    /// MultiLanguage.resx (English) and its culture files.
    /// </summary>
    public static class MultiLanguage
    {
        private static readonly ResourceManager texts = new ResourceManager(typeof(MultiLanguage));

        public static string GetString(int offset) => vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(offset);

        /// <summary>
        /// The text for key in the current language, or the key itself where there is none.
        /// </summary>
        public static string GetString(string key) => texts.GetString(key, Culture()) ?? key;

        /// <summary>
        /// Saves the language that the program comes up in at its next start.
        /// </summary>
        public static void SetDefaultLanguage(string language)
        {
            Common.setSettingDefaultLanguage(PublicElement.settingfile, language);
            PublicElement.CurrentLanguage = language;
        }

        internal static CultureInfo Culture()
        {
            switch (PublicElement.CurrentLanguage)
            {
                case "SimplifiedChinese": return CultureInfo.GetCultureInfo("zh-CN");
                case "TraditionalChinese": return CultureInfo.GetCultureInfo("zh-TW");
                default: return CultureInfo.InvariantCulture;
            }
        }
    }
}
