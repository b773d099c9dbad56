using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace MT_Normalizer
{
    /// <summary>
    /// One row of the search report; occurrences is indexed in parallel with searchitems.
    /// </summary>
    public class SearchTMReportItem
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _file;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<string> _searchitems;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<int> _occurrences;

        public string file
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _file;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _file = value;
            }
        }

        public List<string> searchitems
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _searchitems;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _searchitems = value;
            }
        }

        /// <summary>
        /// Each entry is the total hits of the search item at the same index.
        /// </summary>
        public List<int> occurrences
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _occurrences;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _occurrences = value;
            }
        }
    }
}
