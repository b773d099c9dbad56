/*
 * Each property is expression-bodied, so every read calls MultiLanguage.GetString with its own key
 * and no text is stored here. Callers read these properties instead of passing key strings
 * themselves, and each property's name matches its key character for character.
 */
namespace MT_Normalizer
{
    /// <summary>
    /// Messages and captions of the Settings screen in the current language (keys MSGnnnn of
    /// MultiLanguage.resx).
    /// </summary>
    public static class AppMessage
    {
        /// <summary>
        /// A new message needs a property whose name and key string agree, as in every pair here; a
        /// mistyped key string would fetch a different entry.
        /// </summary>
        public static string MSG0025 => MultiLanguage.GetString("MSG0025");
        public static string MSG0129 => MultiLanguage.GetString("MSG0129");
        public static string MSG0130 => MultiLanguage.GetString("MSG0130");
        public static string MSG0146 => MultiLanguage.GetString("MSG0146");
        public static string MSG0147 => MultiLanguage.GetString("MSG0147");
        public static string MSG0149 => MultiLanguage.GetString("MSG0149");
        public static string MSG0155 => MultiLanguage.GetString("MSG0155");
        public static string MSG0157 => MultiLanguage.GetString("MSG0157");
        public static string MSG0158 => MultiLanguage.GetString("MSG0158");
        public static string MSG0160 => MultiLanguage.GetString("MSG0160");
        public static string MSG0162 => MultiLanguage.GetString("MSG0162");
        public static string MSG0163 => MultiLanguage.GetString("MSG0163");
        public static string MSG0167 => MultiLanguage.GetString("MSG0167");
        public static string MSG0170 => MultiLanguage.GetString("MSG0170");
        public static string MSG0173 => MultiLanguage.GetString("MSG0173");
        public static string MSG0174 => MultiLanguage.GetString("MSG0174");
        public static string MSG0175 => MultiLanguage.GetString("MSG0175");
        /// <summary>
        /// Keys are listed in ascending order, with gaps where a number has no property.
        /// </summary>
        public static string MSG0176 => MultiLanguage.GetString("MSG0176");
    }
}
