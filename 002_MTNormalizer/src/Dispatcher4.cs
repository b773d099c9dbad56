/*
 * Picks a text extractor for a file by its extension, hands it this dispatcher's settings, and
 * returns the extracted rows converted to the caller's type. Run reads the path from its first
 * parameter and copies the status strip, progress, rule items and option flags onto the parser
 * before calling ExtractText, so these properties must be set before Run. SetStatusMessage fills
 * four status strip items and moves onto the control's thread when needed.
 */
#pragma warning disable
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Windows.Forms;

namespace MT_Normalizer
{
    public class Dispatcher4 : DispatcherBase
    {
        /// <summary>
        /// Same signature as SetStatusMessage, so that method can be wrapped and passed to
        /// Control.Invoke.
        /// </summary>
        public delegate void SetStatus(string item0text, string item1text, string item2text, string item3text);

        private StatusStrip _statusstrip;
        private string _progress;
        private List<string> _ruleitems;
        private bool _removetag;
        private bool _autoescape;
        private string _checkfield;
        private bool _includecontext;
        public StatusStrip statusstrip
        {
            get => _statusstrip;
            set => _statusstrip = value;
        }
        public string progress
        {
            get => _progress;
            set => _progress = value;
        }
        public List<string> ruleitems
        {
            get => _ruleitems;
            set => _ruleitems = value;
        }
        public bool removetag
        {
            get => _removetag;
            set => _removetag = value;
        }
        public bool autoescape
        {
            get => _autoescape;
            set => _autoescape = value;
        }
        public string checkfield
        {
            get => _checkfield;
            set => _checkfield = value;
        }
        public bool includecontext
        {
            get => _includecontext;
            set => _includecontext = value;
        }
        /// <summary>
        /// Needs statusstrip to be set and to hold at least four items, because indexes 0 to 3 are
        /// written directly.
        /// </summary>
        public void SetStatusMessage(string item0text, string item1text, string item2text, string item3text)
        {
            // When called from a worker thread, the method runs itself again on the thread that
            // owns the strip; Invoke waits until that call finishes.
            if (statusstrip.InvokeRequired)
            {
                var setstatusDelegate = new SetStatus(SetStatusMessage);
                statusstrip.Invoke(setstatusDelegate, item0text, item1text, item2text, item3text);
            }
            else
            {
                statusstrip.Items[0].Text = item0text;
                statusstrip.Items[1].Text = item1text;
                statusstrip.Items[2].Text = item2text;
                statusstrip.Items[3].Text = item3text;
            }
        }
        public override T Run<T>(params object[] parameters)
        {
            var currentList = new List<List<string>>();
            var namesp = MethodBase.GetCurrentMethod().DeclaringType.Namespace.ToString();
            // Only the first parameter is read, and it must not be null; any further parameters
            // are ignored.
            var filepath = parameters[0].ToString();
            string[] extensions = new string[] { ".txt", ".xml", ".oxml", ".xliff", ".sdlxliff", ".sdlppx" };
            // The extension is lower-cased before the check, so ".SDLXLIFF" matches. A path with
            // no extension gives an empty string, no parser runs, and the empty list is returned.
            if (extensions.Contains(Path.GetExtension(filepath).ToLowerInvariant()))
            {
                // Substring(1) drops the leading dot of the extension. Text and XML go to the
                // plain-text parser, anything else to the one XLIFF parser.
                string ext = Path.GetExtension(filepath).Substring(1).ToUpperInvariant();
                if (ext != "XML" && ext != "TXT")
                {
                    ext = "XLIFF";
                }
                else
                {
                    ext = "TXT";
                }
                // This builds a type name such as "TXT_ExtractText" or "XLIFF_ExtractText".
                // CreateInstance returns null if no such type exists, and the dynamic calls below
                // would then fail.
                dynamic parser = Assembly.GetExecutingAssembly().CreateInstance(namesp + "." + ext + "_ExtractText");
                parser.statusstrip = statusstrip;
                parser.progress = progress;
                parser.ruleitems = ruleitems;
                parser.removetag = removetag;
                parser.autoescape = autoescape;
                parser.checkfield = checkfield;
                parser.includecontext = includecontext;
                // The parser is bound late, so it must expose writable properties with these exact
                // names and an ExtractText(string) method that returns List<List<string>>.
                currentList = parser.ExtractText(filepath);
            }
            // ChangeType returns the list unchanged only when T is exactly List<List<string>>. The
            // list is not IConvertible, so any other T throws InvalidCastException.
            return (T)Convert.ChangeType(currentList, typeof(T));
        }

    }

}
