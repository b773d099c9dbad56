/*
 * Routes an alignment job to a handler class chosen by file type. Run checks filetype against two
 * supported values, builds a class name in this namespace from it and creates that class by
 * reflection. It copies the status strip, application folder, languages, file type and threshold
 * onto the handler, then calls its AlignParallelCorpus with the source and target folders. The
 * properties must be set before Run, because they are copied at that moment. SetStatusMessage lets
 * code on any thread write to the first status strip item.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace MT_Normalizer
{
    public class Dispatcher11 : DispatcherBase
    {
        private StatusStrip _statusstrip;

        private string _appfolder;

        private string _sourcelang;

        private string _targetlang;

        private string _filetype;

        private string _threshold;

        /// <summary>
        /// Has the same signature as SetStatusMessage, so that method can be wrapped and passed to
        /// Control.Invoke.
        /// </summary>
        public delegate void SetStatus(string item0text);

        // Search pattern of the folders' files; the handlers keep those ending in filetype.
        public const string generalfiletyp = "*.*";

        // Command line of the external Overlap Dice aligner: it aligns the machine translation of
        // the source (Resource1.source2sentence) with the target (Resource1.target1sentence) at
        // the threshold that follows, for the target language that follows cmd_align_target.
        public const string cmd_overlaydice = "overlapdice source2sentence.txt target1sentence.txt --threshold ";
        public const string cmd_align_target = " --target-language ";

        public const string statusprogress_100 = "100% Alignment was done.";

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

        public string appfolder
        {
            get
            {
                return _appfolder;
            }
            set
            {
                _appfolder = value;
            }
        }

        public string sourcelang
        {
            get
            {
                return _sourcelang;
            }
            set
            {
                _sourcelang = value;
            }
        }

        public string targetlang
        {
            get
            {
                return _targetlang;
            }
            set
            {
                _targetlang = value;
            }
        }

        public string filetype
        {
            get
            {
                return _filetype;
            }
            set
            {
                _filetype = value;
            }
        }

        public string threshold
        {
            get
            {
                return _threshold;
            }
            set
            {
                _threshold = value;
            }
        }

        public void SetStatusMessage(string item0text)
        {
            // Off the UI thread, the method re-queues itself through Invoke and runs again on the
            // UI thread, where it takes the else branch; the strip needs at least one item.
            if (statusstrip.InvokeRequired)
            {
                SetStatus d = SetStatusMessage;
                statusstrip.Invoke(d, new object[] { item0text });
            }
            else
            {
                statusstrip.Items[0].Text = item0text;
            }
        }

        public override T Run<T>(params object[] parameters)
        {
            // The handler is looked up in this class's namespace, so it must be declared there.
            string currentNamespace = MethodBase.GetCurrentMethod().DeclaringType.Namespace.ToString();
            string result = "";
            // Needs at least two parameters, source folder then target folder; fewer throw an
            // IndexOutOfRangeException, and a null entry throws on ToString.
            string sourcefolder = parameters[0].ToString();
            string targetfolder = parameters[1].ToString();
            string[] supportedTypes = new string[2]
            {
                vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(14682),
                vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(14704)
            };
            // Only filetype is lowercased, so it matches the listed values regardless of its case;
            // a null filetype throws here.
            if (supportedTypes.Contains(filetype.ToLowerInvariant()))
            {
                // Drops the first character and uppercases the rest; for example ".xyz" gives
                // "XYZ", which goes into the middle of the class name.
                string typeName = filetype.Substring(1).ToUpperInvariant();
                dynamic processor = Assembly.GetExecutingAssembly().CreateInstance(currentNamespace + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(11828) + typeName + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(14716));
                // The handler gets the same status strip, so its progress messages appear in this
                // window's bar.
                processor.statusstrip = statusstrip;
                processor.appfolder = appfolder;
                processor.sourcelang = sourcelang;
                processor.targetlang = targetlang;
                processor.filetype = filetype;
                processor.threshold = threshold;
                // Bound at runtime, so the handler needs an AlignParallelCorpus taking two strings
                // and members with these exact names, or a binder exception is raised.
                result = processor.AlignParallelCorpus(sourcefolder, targetfolder);
            }
            // An unsupported filetype skips the handler and returns an empty string, converted to
            // T.
            return (T)Convert.ChangeType(result, typeof(T));
        }

        public Dispatcher11()
        {
        }
    }
}
