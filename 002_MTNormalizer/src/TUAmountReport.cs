using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace MT_Normalizer
{
    /// <summary>
    /// Shared, process-wide list that every file's unit-count result is appended to.
    /// </summary>
    public static class TUAmountReport
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static List<TUAmountReportItem> _content = new List<TUAmountReportItem>();

        /// <summary>
        /// The list is not synchronized; concurrent workers adding to it need outside coordination.
        /// </summary>
        public static List<TUAmountReportItem> TUAmountReportContent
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
