namespace MT_Normalizer
{
    /// <summary>
    /// The two compare objectives of SDLXLIFF_CompareSegment (Dispatcher2.compareobjective).
    /// </summary>
    public static class Helper
    {
        public const string CERTIFICATE_SDLXLIFF = "certificate_sdlxliff";
        public const string CERTIFICATE_XLIFF12 = "certificate_xliff12";
    }
}
