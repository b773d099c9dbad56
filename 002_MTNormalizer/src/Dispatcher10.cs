/*
 * Runs a file-type search by reflection for files ending in .sdltm, case ignored. Run builds a
 * class name from this namespace, the extension without its dot in upper case, and "_SearchTM". It
 * creates that class, copies the five settings onto it and calls its SearchTM method. That
 * method's string result is converted to T. SetStatusMessage lets that search, which may run on a
 * worker thread, write three texts to the status strip on the thread that owns it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace MT_Normalizer
{
    public class Dispatcher10 : DispatcherBase
    {
        /// <summary>
        /// Has the same signature as SetStatusMessage, so that method can pass itself to Invoke.
        /// </summary>
        public delegate void SetStatus(string item0text, string item1text, string item2text);

        private StatusStrip _statusstrip;

        private string _progress;

        private List<string> _searchitems;

        private string _searchtype;

        private bool _checktuamount;

        public StatusStrip statusstrip
        {
            get
            {
                return _statusstrip;
            }
            set
            {
                _statusstrip = value;
            }
        }

        public string progress
        {
            get
            {
                return _progress;
            }
            set
            {
                _progress = value;
            }
        }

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

        public string searchtype
        {
            get
            {
                return _searchtype;
            }
            set
            {
                _searchtype = value;
            }
        }

        public bool checktuamount
        {
            get
            {
                return _checktuamount;
            }
            set
            {
                _checktuamount = value;
            }
        }

        /// <summary>
        /// The strip must be set and hold at least three items. Off the UI thread, the method calls
        /// itself through Invoke, which waits for the UI thread; that second call then takes the
        /// else branch and writes the texts.
        /// </summary>
        public void SetStatusMessage(string item0text, string item1text, string item2text)
        {
            if (statusstrip.InvokeRequired)
            {
                SetStatus d = SetStatusMessage;
                statusstrip.Invoke(d, item0text, item1text, item2text);
            }
            else
            {
                statusstrip.Items[0].Text = item0text;
                statusstrip.Items[1].Text = item1text;
                statusstrip.Items[2].Text = item2text;
            }
        }

        /// <summary>
        /// parameters[0] is the file path. Any other extension skips the search, and the empty
        /// result string is converted. Example: "a.SDLTM" lowers to ".sdltm", which matches; format
        /// becomes "SDLTM" and the class created is MT_Normalizer.SDLTM_SearchTM.
        /// </summary>
        public override T Run<T>(params object[] parameters)
        {
            // GetCurrentMethod here is this Run method, declared in Dispatcher10, so ns is that
            // class's namespace even when Run is called on a derived instance.
            string ns = MethodBase.GetCurrentMethod().DeclaringType.Namespace.ToString();
            string result = "";
            string file = parameters[0].ToString();
            string[] validextensions = new[] { ".sdltm" };

            if (validextensions.Contains(Path.GetExtension(file).ToLower()))
            {
                string format = Path.GetExtension(file).Substring(1).ToUpper();
                // The created type needs a public parameterless constructor and the five settable
                // members used below. Since instance is dynamic, they are only resolved at run
                // time.
                dynamic instance = (Assembly.GetExecutingAssembly()).CreateInstance(ns + "." + format + "_SearchTM");

                // The new object has its own copies of these fields, so the values set on this
                // dispatcher before Run must be passed across here.
                instance.statusstrip = statusstrip;
                instance.progress = progress;
                instance.searchitems = searchitems;
                instance.searchtype = searchtype;
                instance.checktuamount = checktuamount;
                result = instance.SearchTM(file);

            }

            // Convert.ChangeType starts from a string, so T must be string or a type that string
            // converts to.
            return (T)System.Convert.ChangeType(result, typeof(T));
        }
    }
}
