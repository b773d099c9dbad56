using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace MT_Normalizer
{
    /// <summary>
    /// One row of the unit-count report: file path, language pair and unit count, all kept as text.
    /// </summary>
    public class TUAmountReportItem
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _file;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _sourcelanguage;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _targetlanguage;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _tuamount;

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

        public string sourcelanguage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _sourcelanguage;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _sourcelanguage = value;
            }
        }

        public string targetlanguage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _targetlanguage;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _targetlanguage = value;
            }
        }

        /// <summary>
        /// Stored as a string, so sorting or summing needs parsing first.
        /// </summary>
        public string tuamount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _tuamount;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _tuamount = value;
            }
        }
    }
}
