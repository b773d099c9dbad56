/*
 * Sends a file to a handler for its format, chosen by file extension, and passes along this
 * dispatcher's settings. It returns the handler's result converted to the caller's type. Run reads
 * the file path from the first parameter. An extension outside the supported list yields an empty
 * string without creating any handler. SetStatusMessage writes four status strip items, moving the
 * call to the UI thread when needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using System.IO;

namespace MT_Normalizer
{
    public class Dispatcher3 : DispatcherBase
    {
        public StatusStrip statusstrip { get; set; }
        public bool addspace { get; set; }
        public string customfile { get; set; }
        public string progress { get; set; }
        public List<string> exceptionitems { get; set; }
        public List<string> replaceitems { get; set; }

        public delegate void SetStatus(string item0text, string item1text, string item2text, string item3text);
        public void SetStatusMessage(string item0text, string item1text, string item2text, string item3text)
        {
            // Off the UI thread, Invoke re-enters this method on the strip's own thread, where
            // InvokeRequired is false and the else branch runs.
            if (statusstrip.InvokeRequired)
            {
                SetStatus d = new SetStatus(SetStatusMessage);
                statusstrip.Invoke(d, new object[] { item0text, item1text, item2text, item3text});
            }
            else
            {
                // The strip must hold at least four items, or indexing throws.
                statusstrip.Items[0].Text = item0text;
                statusstrip.Items[1].Text = item1text;
                statusstrip.Items[2].Text = item2text;
                statusstrip.Items[3].Text = item3text;
            }
        }
        public override T Run<T>(params object[] parameters)
        {
            string typennamespace = MethodBase.GetCurrentMethod().DeclaringType.Namespace.ToString();
            string result = "";
            string filepath = parameters[0].ToString();
            string[] filetypes = {".sdlxliff", ".mxliff", ".mqxliff", ".txt"};
            // The extension is lowercased first, so "Report.TXT" matches ".txt".
            if (filetypes.Contains(Path.GetExtension(filepath).ToLowerInvariant()))
            {
                // Substring(1) drops the dot, so ".mqxliff" becomes "MQXLIFF".
                string suffix = Path.GetExtension(filepath).Substring(1).ToUpperInvariant();
                // The handler type name is built from the extension: ".sdlxliff" becomes
                // "SDLXLIFF_ModifySourceSegment" in this class's namespace, so each supported
                // extension needs a class with exactly that name.
                object handler = Assembly.GetExecutingAssembly().CreateInstance(typennamespace + "." + suffix + "_ModifySourceSegment");

                // GetProperty returns null if the handler lacks a public property with this exact
                // name, and the SetValue call then throws.
                handler.GetType().GetProperty("statusstrip").SetValue(handler, statusstrip);
                handler.GetType().GetProperty("addspace").SetValue(handler, addspace);
                handler.GetType().GetProperty("customfile").SetValue(handler, customfile);
                handler.GetType().GetProperty("progress").SetValue(handler, progress);
                handler.GetType().GetProperty("exceptionitems").SetValue(handler, exceptionitems);
                handler.GetType().GetProperty("replaceitems").SetValue(handler, replaceitems);
                // ModifySourceSegment is bound at run time through dynamic.
                result = ((dynamic)handler).ModifySourceSegment(filepath);
            }
           
            // With T as string the result passes through unchanged. Other types need the text to
            // convert, or ChangeType throws.
            return (T)Convert.ChangeType(result, typeof(T));
        }
    }
}
