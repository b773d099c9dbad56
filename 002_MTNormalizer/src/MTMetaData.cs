/*
 * Holds MT-related metadata as plain get/set properties over private backing fields, with no
 * validation or other logic. Every string value starts as null until a caller assigns it.
 */
using System.Collections.Generic;

namespace MT_Normalizer
{
    /// <summary>
    /// This is the class that stores MT-related metadata.
    /// </summary>
    public class MTMetaData
    {
        private string _Source_Lang_Code;
        private string _Target_Lang_Code;
        private string _MT_Engine;
        private string _PID;
        private string _Key;
        private string _UUID;
        private List<MachineTrans> _Machine_Trans;

        public string Source_Lang_Code { get => _Source_Lang_Code; set => _Source_Lang_Code = value; }
        public string Target_Lang_Code { get => _Target_Lang_Code; set => _Target_Lang_Code = value; }
        public string MT_Engine { get => _MT_Engine; set => _MT_Engine = value; }
        public string PID { get => _PID; set => _PID = value; }
        public string Key { get => _Key; set => _Key = value; }
        public string UUID { get => _UUID; set => _UUID = value; }
        /// <summary>
        /// The list is never created here, so it stays null until a caller assigns one, and adding
        /// items before that would throw.
        /// </summary>
        public List<MachineTrans> Machine_Trans { get => _Machine_Trans; set => _Machine_Trans = value; }
    }
}
