/*
 * Routes a file by extension: for .xliff or .mxliff it creates
 * MXLIFF_GenerateDualLanguageTranslation by reflection from this namespace, copies its own
 * settings onto it, and returns the rewritten content converted to T. Any other extension yields
 * an empty string. SetStatusMessage updates the status strip from any thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace MT_Normalizer
{
    public class Dispatcher8 : DispatcherBase
    {
        private StatusStrip _statusstrip;
        public StatusStrip statusstrip { get { return _statusstrip; } set { _statusstrip = value; } }


        private string _progress;
        public string progress { get { return _progress; } set { _progress = value; } }

        private string _reffile;
        public string reffile { get { return _reffile; } set { _reffile = value; } }


        private bool _skiplockedseg;

        public bool skiplockedseg { get { return _skiplockedseg; } set { _skiplockedseg = value; } }
        private List<string> _exceptionitems;

        public List<string> exceptionitems { get { return _exceptionitems; } set { _exceptionitems = value; } }

        public delegate void SetStatus(string item0text, string item1text);

        /// <summary>
        /// Writes item0text to the first strip item and item1text to the second, so the strip needs
        /// at least two items; off the UI thread it re-invokes itself through Invoke.
        /// </summary>
        public void SetStatusMessage(string item0text, string item1text)
        {


            if (this.statusstrip.InvokeRequired)
            {
                SetStatus d = new SetStatus(SetStatusMessage);

                this.statusstrip.Invoke(d, new object[] { item0text, item1text });
            }
            else
            {
                this.statusstrip.Items[0].Text = item0text;
                this.statusstrip.Items[1].Text = item1text;


            }




        }
        /// <summary>
        /// Dispatcher 
        /// </summary>
        public override T Run<T>(params object[] parameters)
        {
            // Builds the fully qualified type name for CreateInstance, so the target class must
            // live in this same namespace.
            string namesp = MethodBase.GetCurrentMethod().DeclaringType.Namespace.ToString();

            string results = "";

            string file = parameters[0].ToString();
            string[] xliffextensions = { ".xliff", ".mxliff" };



            // The extension check ignores case, so "Doc.MXLIFF" also matches.
            if (xliffextensions.Contains(Path.GetExtension(file).ToLowerInvariant()))
            {
                string selectedfiletype = Path.GetExtension(file).Substring(1).ToUpperInvariant();
                // Both extensions are handled by MXLIFF_GenerateDualLanguageTranslation in this namespace.
                dynamic callclass = Assembly.GetExecutingAssembly().CreateInstance(namesp + ".MXLIFF_GenerateDualLanguageTranslation");

                // These settings must be set before the call below, which reads them.
                callclass.statusstrip = statusstrip;
                callclass.progress = progress;
                callclass.reffile = reffile;
                callclass.skiplockedseg = skiplockedseg;
                callclass.exceptionitems = exceptionitems;


                results = callclass.GenerateDualLanguageTranslation(file);

            }




            // Run<string> returns the text as is.
            return (T)Convert.ChangeType(results, typeof(T));
        }

    }
}
