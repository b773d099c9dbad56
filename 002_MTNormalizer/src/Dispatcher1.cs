using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace MT_Normalizer
{
    /// <summary>
    /// Dispatcher1 picks a handler class from the file extension, copies its own settings onto it
    /// and returns the handler's result.
    /// </summary>
    public class Dispatcher1 : DispatcherBase
    {
        public StatusStrip statusstrip { get; set; }
        public bool addspace { get; set; }
        public string customfile { get; set; }
        public string langpair { get; set; }
        public string progress { get; set; }
        public List<string> exceptionitems { get; set; }
        public List<string> replaceitems { get; set; }
        public bool skiplockedseg { get; set; }

        public delegate void SetStatus(string item0text, string item1text, string item2text, string item3text);
        /// <summary>
        /// When called off the UI thread, this passes itself to Invoke so the four items are set on
        /// the strip's own thread. It needs statusstrip set and at least four items.
        /// </summary>
        public void SetStatusMessage(string item0text, string item1text, string item2text, string item3text)
        {
            if (statusstrip.InvokeRequired)
            {
                var d = new SetStatus(SetStatusMessage);
                statusstrip.Invoke(d, new object[] { item0text, item1text, item2text, item3text });
            }
            else
            {
                statusstrip.Items[0].Text = item0text;
                statusstrip.Items[1].Text = item1text;
                statusstrip.Items[2].Text = item2text;
                statusstrip.Items[3].Text = item3text;
            }
        }

        /// <summary>
        /// parameters[0] is the file path. The extension check ignores case, so "A.SDLXLIFF"
        /// matches. Any other extension skips the handler and returns the empty string, converted
        /// to T.
        /// </summary>
        public override T Run<T>(params object[] parameters)
        {
            string name = MethodInfo.GetCurrentMethod().DeclaringType.Namespace.ToString();
            string rtn = "";
            string path = parameters[0].ToString();
            string[] extensions = new string[] { ".sdlxliff", ".mxliff", ".mqxliff", ".tmx", ".xlz" };
            if (extensions.Contains(Path.GetExtension(path).ToLowerInvariant()))
            {
                // Substring(1) drops the dot before uppercasing, so ".mqxliff" becomes "MQXLIFF".
                string extension = Path.GetExtension(path).Substring(1).ToUpperInvariant();
                // The handler type is found by name: ".sdlxliff" resolves to SDLXLIFF_ReplaceTarget
                // in this namespace. Each listed extension needs a matching class, or CreateInstance
                // returns null and the next line throws.
                dynamic parse = Assembly.GetExecutingAssembly().CreateInstance(name + "." + extension + "_ReplaceTarget");
                // These members are bound at runtime through dynamic. A handler lacking any of
                // them throws here rather than failing to compile.
                parse.statusstrip = statusstrip;
                parse.addspace = addspace;
                parse.customfile = customfile;
                parse.langpair = langpair;
                parse.progress = progress;
                parse.exceptionitems = exceptionitems;
                parse.replaceitems = replaceitems;
                parse.skiplockedseg = skiplockedseg;
                rtn = parse.ReplaceTargetSegment(path);
            }
            // rtn is always a string, so T must be convertible from it, such as string, or int
            // when the text is numeric. Otherwise ChangeType throws.
            return (T)Convert.ChangeType(rtn, typeof(T));
        }
    }
}
