using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace MT_Normalizer
{
    /// <summary>
    /// Holds the search settings and forwards them to a per-format worker chosen from the file
    /// extension.
    /// </summary>
    public class Dispatcher10 : DispatcherBase
    {
        public delegate void SetStatus(string item0text, string item1text, string item2text);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private StatusStrip _statusstrip;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _progress;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<string> _searchitems;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _searchtype;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _checktuamount;

        public StatusStrip statusstrip
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _statusstrip;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _statusstrip = value;
            }
        }

        public string progress
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _progress;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _progress = value;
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

        public string searchtype
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _searchtype;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _searchtype = value;
            }
        }

        public bool checktuamount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _checktuamount;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _checktuamount = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetStatusMessage(string item0text, string item1text, string item2text)
        {
            // Status updates can come from a worker thread, so they are marshalled onto the UI
            // thread that owns the strip.
            if (statusstrip.InvokeRequired)
            {
                SetStatus d = SetStatusMessage;
                statusstrip.Invoke(d, item0text, item1text, item2text);
            }
            else
            {
                // The strip must have at least three items; the three texts are shown in fixed
                // order.
                statusstrip.Items[0].Text = item0text;
                statusstrip.Items[1].Text = item1text;
                statusstrip.Items[2].Text = item2text;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override T Run<T>(params object[] parameters)
        {
            // The worker type is looked up by name in this same namespace.
            string ns = MethodBase.GetCurrentMethod().DeclaringType.Namespace.ToString();
            string result = "";
            string file = parameters[0].ToString();
            string[] validextensions = new[] { ".sdltm" };

            // Files with any other extension are skipped and an empty result is returned.
            if (validextensions.Contains(Path.GetExtension(file).ToLower()))
            {
                // ".sdltm" becomes "SDLTM", so the created type is named SDLTM_SearchTM; a new
                // format needs a class following this naming pattern.
                string format = Path.GetExtension(file).Substring(1).ToUpper();
                dynamic instance = (Assembly.GetExecutingAssembly()).CreateInstance(ns + "." + format + "_SearchTM");

                // Settings are copied onto the new instance because it is a separate object with
                // its own properties.
                instance.statusstrip = statusstrip;
                instance.progress = progress;
                instance.searchitems = searchitems;
                instance.searchtype = searchtype;
                instance.checktuamount = checktuamount;
                result = instance.SearchTM(file);

            }

            // The result is always a string, so T must be a type that string can be converted to.
            return (T)System.Convert.ChangeType(result, typeof(T));
        }
    }
}
