/*
 * Pseudo-translates a single file, whose path is the first argument to Run, by handing it to a
 * handler class found by reflection from the file's extension. Run copies the status strip,
 * progress text and mock settings onto that handler and returns the handler's output converted to
 * T. The settings must be set before Run is called. SetStatusMessage updates the first two status
 * strip items on the UI thread.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using Microsoft.CSharp.RuntimeBinder;
using System.IO;

namespace MT_Normalizer
{
    public class Dispatcher6 : DispatcherBase
    {
        //MT related
        public StatusStrip statusstrip { get; set; }
        public string progress { get; set; }




        //Pseudo-translate related
        public bool accuratemode { get; set; }
        public string fullmock { get; set; }
        public string mtmock { get; set; }
        public string reffile { get; set; }






        public void SetStatusMessage(string item0text, string item1text)
        {
            // On a thread other than the strip's own, the call is re-sent through Invoke to the UI
            // thread, since controls may only be touched there.
            if (statusstrip.InvokeRequired)
            {
                SetStatus dele = SetStatusMessage;
                statusstrip.Invoke(dele, new object[] { item0text, item1text });
            }
            else
            {
                // The strip needs at least two items, or this indexing throws.
                statusstrip.Items[0].Text = item0text;
                statusstrip.Items[1].Text = item1text;
            }
        }




        public delegate void SetStatus(string item0text, string item1text);



        public override T Run<T>(params object[] parameters)
        {
            string NameSpace = MethodInfo.GetCurrentMethod().DeclaringType.Namespace.ToString();

            string ret = "";

            string CurrentFile = parameters[0].ToString();

            // The extension is lower-cased first, so ".SDLXLIFF" also qualifies. Any other file
            // leaves ret as the empty string.
            string[] supportType = { ".sdlxliff" };

            if (supportType.Contains(Path.GetExtension(CurrentFile).ToLowerInvariant()))
            {

                // The extension ".sdlxliff" becomes "SDLXLIFF", which selects the type
                // SDLXLIFF_PseudoTranslate in this namespace. Renaming that class breaks the
                // lookup.
                string tempfiletype = Path.GetExtension(CurrentFile).Substring(1).ToUpperInvariant();

                // Because the handler is dynamic, its members are bound only at run time.
                dynamic handler = Assembly.GetExecutingAssembly().CreateInstance(NameSpace + "." + tempfiletype + "_PseudoTranslate");

                // The handler also derives from Dispatcher6, so its own SetStatusMessage needs
                // this strip.
                handler.statusstrip = statusstrip;
                handler.progress = progress;



                //Detect mock logic
                handler.accuratemode = accuratemode;
                handler.fullmock = fullmock;
                handler.mtmock = mtmock;
                handler.reffile = reffile;


                ret = handler.PseudoTranslate(CurrentFile);


            }





            // ret is a string, so T must be a type it converts to. For example,
            // Run<string>("a.txt") returns "".
            return (T)Convert.ChangeType(ret, typeof(T));
        }
    }
}
