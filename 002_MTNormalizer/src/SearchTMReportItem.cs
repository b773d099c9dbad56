/*
 * Holds one file's search result: its path, the search items and the matching occurrence totals.
 */
using System.Collections.Generic;

namespace MT_Normalizer
{
    public class SearchTMReportItem
    {
        private string _file;

        private List<string> _searchitems;

        private List<int> _occurrences;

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
        /// This may be the same list object in every entry of one search run.
        /// </summary>
        public List<string> searchitems
        {
            get
            {
                return _searchitems;
            }
            set
            {
                _searchitems = value;
            }
        }

        /// <summary>
        /// Entry i is the total for searchitems[i] across the chosen segments of every unit in the
        /// file.
        /// </summary>
        public List<int> occurrences
        {
            get
            {
                return _occurrences;
            }
            set
            {
                _occurrences = value;
            }
        }
    }
}
