/*
 * Keeps one process-wide list of unit-count results; the amount mode of the search adds one entry
 * for each file.
 */
using System.Collections.Generic;

namespace MT_Normalizer
{
    public static class TUAmountReport
    {
        private static List<TUAmountReportItem> _content = new List<TUAmountReportItem>();

        public static List<TUAmountReportItem> TUAmountReportContent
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
