/*
 * Keeps one process-wide list of search results, which the search adds to, one entry for each file
 * with hits.
 */
using System.Collections.Generic;

namespace MT_Normalizer
{
    public static class SearchTMReport
    {
        private static List<SearchTMReportItem> _content = new List<SearchTMReportItem>();

        public static List<SearchTMReportItem> SearchTMReportContent
        {
            get
            {
                return _content;
            }
            set
            {
                _content = value;
            }
        }
    }
}
