using System.Linq;

namespace MT_Normalizer
{
    /// <summary>
    /// The TranSmart header.
    /// </summary>
    public class TranSmart_header
    {
        private string _fn;
        private string _token;
        private string _user;

        /// <summary>
        /// Member names stay lowercase with underscores; renaming them changes the names any
        /// name-based serializer reads and writes.
        /// </summary>
        public string fn { get => _fn; set => _fn = value; }
        public string token { get => _token; set => _token = value; }
        public string user { get => _user; set => _user = value; }
    }

    /// <summary>
    /// The TranSmart reference dictionary filter.
    /// </summary>
    public class TranSmart_reference
    {
        private string[] _sentence_lib;
        private string[] _term_lib;

        public string[] sentence_lib { get => _sentence_lib; set => _sentence_lib = value; }
        public string[] term_lib { get => _term_lib; set => _term_lib = value; }
    }

    /// <summary>
    /// The TranSmart MT source.
    /// </summary>
    public class TranSmart_source
    {
        private string _lang;
        /// <summary>
        /// One lang covers every entry in text_list; the array is null until set.
        /// </summary>
        private string[] _text_list;

        public string lang { get => _lang; set => _lang = value; }
        public string[] text_list { get => _text_list; set => _text_list = value; }
    }

    /// <summary>
    /// The target of TranSmart MT.
    /// </summary>
    public class TranSmart_target
    {
        private string _lang;
        private string _text;

        public string lang { get => _lang; set => _lang = value; }
        public string text { get => _text; set => _text = value; }
    }

    /// <summary>
    /// Defines the returned object from TranSmart MT.
    /// </summary>
    public class TranSmart_ReturnResult
    {
        private TranSmart_ResponseHeader _header;
        /// <summary>
        /// The replies are kept as a plain array; nothing here ties each entry to the position of
        /// its source text.
        /// </summary>
        private string[] _auto_translation;

        public TranSmart_ResponseHeader header { get => _header; set => _header = value; }
        public string[] auto_translation { get => _auto_translation; set => _auto_translation = value; }
    }
     /// <summary>
     /// Defines the returned header.
     /// </summary>
    public class TranSmart_ResponseHeader
    {
        /// <summary>
        /// Seconds as a float, so small fractional costs keep their precision.
        /// </summary>
        private float _time_cost;
        private string _type;
        /// <summary>
        /// A string, not a number: test against "0" with string comparison, and treat null as no
        /// result code.
        /// </summary>
        private string _ret_code;

        /// <summary>
        /// The elapsed time in second.
        /// </summary>
        public float time_cost { get => _time_cost; set => _time_cost = value; }
        /// <summary>
        /// It is always "single_pair".
        /// </summary>
        public string type { get => _type; set => _type = value; }
        /// <summary>
        /// If there not errors, this will have a value of "0".
        /// </summary>
        public string ret_code { get => _ret_code; set => _ret_code = value; }
    }
}
