using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace MT_Normalizer
{
    /// <summary>
    /// Shared, process-wide list that collects search results from all files.
    /// </summary>
    public static class SearchTMReport
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static List<SearchTMReportItem> _content = new List<SearchTMReportItem>();

        /// <summary>
        /// The list is not synchronized; concurrent workers adding to it need outside coordination.
        /// </summary>
        public static List<SearchTMReportItem> SearchTMReportContent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _content;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _content = value;
            }
        }
    }
}
