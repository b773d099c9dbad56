/*
 * Chooses a segment-comparison class from the source file's extension, copies this dispatcher's
 * settings onto an instance of it, and returns the list of strings its CompareSegment produces.
 * Run reads the source and target paths from the first two parameters. If either extension is
 * outside the accepted set, no comparison runs and an empty list is returned. SetStatusMessage
 * writes four texts to the status strip and hands the call to the UI thread when needed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System;
using System.IO;

namespace MT_Normalizer {
    public class Dispatcher2 : DispatcherBase {
        /// <summary>
        /// Has the same signature as SetStatusMessage, so the method can pass itself to
        /// Control.Invoke.
        /// </summary>
        public delegate void SetStatus(string item0text, string item1text, string item2text, string item3text);

        public StatusStrip statusstrip { get; set; }
        public string progress { get; set; }
        public string compareobjective { get; set; }
        public bool calceditdistance { get; set; }
        public string targetbase { get; set; }
        public bool includeidenticalseg { get; set; }
        public bool includetag { get; set; }
        public string ignore_english_letter { get; set; }
        public string ignore_punctuation { get; set; }
        public string ignore_arabic_numeral { get; set; }

        // Values of compareobjective and targetbase that XLZ_CompareSegment tests.
        public const string OBJECTIVE_1 = "objective1";
        public const string OBJECTIVE_2 = "objective2";
        public const string TARGETBASE_CHARACTER = "character";
        public const string TARGETBASE_WORD = "word";

        /// <summary>
        /// statusstrip must be set and hold at least four items. Off the UI thread, the method
        /// calls itself again through Invoke, which waits until the UI thread has applied the
        /// texts.
        /// </summary>
        public void SetStatusMessage(string item0text, string item1text, string item2text, string item3text) {
            if(statusstrip.InvokeRequired) {
                SetStatus d = new SetStatus(SetStatusMessage);
                statusstrip.Invoke(d, new object[] { item0text, item1text, item2text, item3text });
            } else {
                statusstrip.Items[0].Text = item0text;
                statusstrip.Items[1].Text = item1text;
                statusstrip.Items[2].Text = item2text;
                statusstrip.Items[3].Text = item3text;
            }
        }

        public override T Run<T>(params object[] parameters) {
            // This namespace is the prefix for the handler's full type name, so handler classes
            // must live in the same namespace and assembly.
            string projecttypenamesp = MethodInfo.GetCurrentMethod().DeclaringType.Namespace.ToString();

            List<string> interseg = new List<string>();

            string sourcepath = parameters[0].ToString();
            string targetpath = parameters[1].ToString();

            //Here it checks if the right file type is selected
            string[] validfileextensions = new string[] { ".sdlxliff", ".mxliff", ".mqxliff", ".tmx", ".txlf", ".xlsx", ".xlz" };
            // Extensions are compared case-insensitively, so ".XLZ" is accepted. Source and target
            // must each be in the list, but they need not match each other.
            if(validfileextensions.Contains(Path.GetExtension(sourcepath).ToLowerInvariant()) && validfileextensions.Contains(Path.GetExtension(targetpath).ToLowerInvariant())) {
                string suffix = Path.GetExtension(sourcepath).Substring(1).ToUpperInvariant();

                // The scorer type is found by name: the upper-cased source extension plus
                // "_CompareSegment", e.g. "a.sdlxliff" gives SDLXLIFF_CompareSegment. Only the source
                // extension picks it, so a .tmx source with a .xlz target uses TMX_CompareSegment.
                dynamic handler = Assembly.GetExecutingAssembly().CreateInstance(projecttypenamesp + "." + suffix + "_CompareSegment");
                // The handler is dynamic, so each property is bound only at runtime, and the
                // handler type must expose every one of these names.
                handler.statusstrip = statusstrip;
                handler.progress = progress;
                handler.compareobjective = compareobjective;
                handler.calceditdistance = calceditdistance;
                handler.targetbase = targetbase;
                handler.includeidenticalseg = includeidenticalseg;
                handler.includetag = includetag;
                handler.ignore_english_letter = ignore_english_letter;
                handler.ignore_punctuation = ignore_punctuation;
                handler.ignore_arabic_numeral = ignore_arabic_numeral;

                interseg = handler.CompareSegment(sourcepath, targetpath);
            }

            // List<string> does not implement IConvertible, so this conversion works by returning
            // the list itself when T is List<string>.
            return (T)Convert.ChangeType(interseg, typeof(T));
        }
    }
}
