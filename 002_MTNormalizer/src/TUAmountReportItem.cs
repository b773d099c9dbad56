
/*
 * Holds one file's unit-count result: its path, a source and a target value read from the variants
 * table, and the unit total as text.
 */
namespace MT_Normalizer
{
    public class TUAmountReportItem
    {
        private string _file;

        private string _sourcelanguage;

        private string _targetlanguage;

        private string _tuamount;

        public string file
        {
            get
            {
                return _file;
            }
            set
            {
                _file = value;
            }
        }

        /// <summary>
        /// Taken from the first column of the last variants row, or left empty when that table has
        /// no rows.
        /// </summary>
        public string sourcelanguage
        {
            get
            {
                return _sourcelanguage;
            }
            set
            {
                _sourcelanguage = value;
            }
        }

        public string targetlanguage
        {
            get
            {
                return _targetlanguage;
            }
            set
            {
                _targetlanguage = value;
            }
        }

        /// <summary>
        /// The row count of translation_units, turned into text with ToString.
        /// </summary>
        public string tuamount
        {
            get
            {
                return _tuamount;
            }
            set
            {
                _tuamount = value;
            }
        }
    }
}
