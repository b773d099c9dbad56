/*
 * Routes one file to a handler chosen by its extension, creates that handler by reflection from
 * this assembly, copies this dispatcher's settings into it and returns the handler's text result.
 * Run takes the file path as parameters[0]. The handler type name is built from this class's
 * namespace, a fixed segment, the upper-cased extension and a fixed suffix. The settings
 * properties must be assigned before Run, because they are copied into the handler only at that
 * point. SetStatusMessage lets background work update a four-item status strip.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace MT_Normalizer
{
    public class Dispatcher7 : DispatcherBase
    {
        public StatusStrip statusstrip { get; set; }
        public string mtengine { get; set; }
        public string progress { get; set; }
        public string skiplockedseg { get; set; }
        public string sourcelangname { get; set; }
        public string targetlangname { get; set; }
        public string pid { get; set; }
        public string key { get; set; }
        public int groupcapacity { get; set; }
        public bool populatetranslation { get; set; }
        public bool addmtmarker { get; set; }
        public bool translaterepetition { get; set; }

        // The engine whose language codes come from PublicElement.Baidu_MT_Languages.
        public const string IMTENGINE = "baidu";

        /// <summary>
        /// Delegate with the same signature as SetStatusMessage, so the call can be re-posted to
        /// the strip's owning thread.
        /// </summary>
        public delegate void SetStatus(string item0text, string item1text, string item2text, string item3text);
        /// <summary>
        /// Writes four status texts. When called off the UI thread, it re-invokes itself through
        /// Control.Invoke, which blocks until the UI thread has run the update. The strip needs at
        /// least four items, or the index access throws.
        /// </summary>
        public void SetStatusMessage(string item0text, string item1text, string item2text, string item3text)
        {
            if (statusstrip.InvokeRequired)
            {
                SetStatus d = new SetStatus(SetStatusMessage);
                statusstrip.Invoke(d, item0text, item1text, item2text, item3text);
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
            // This namespace is the prefix of the handler type name, so handlers must live in the
            // same namespace as this class.
            var targetnsp = MethodInfo.GetCurrentMethod().DeclaringType.Namespace.ToString();
            var translatedtext = "";
            var filePath = parameters[0].ToString();
            string[] extensions = new string[4] { GlobalData.GetString(16134), GlobalData.GetString(14682), GlobalData.GetString(16192), GlobalData.GetString(16152) };
            // The lower-cased extension, dot included, is compared, so the letter case in the path
            // does not matter.
            if (extensions.Contains(Path.GetExtension(filePath).ToLowerInvariant()))
            {
                // Drops the leading dot and upper-cases the rest, so ".xyz" becomes "XYZ" for the
                // type name.
                var fileextname = Path.GetExtension(filePath).Substring(1).ToUpperInvariant();
                // The type is looked up only in the executing assembly.
                var instance = Assembly.GetExecutingAssembly().CreateInstance(targetnsp + GlobalData.GetString(11828) + fileextname + GlobalData.GetString(18244));
                Type instanceType = instance.GetType();
                // Each setting is pushed by property name. The handler needs a public settable
                // property for each one, or InvokeMember throws.
                instanceType.InvokeMember(GlobalData.GetString(11856), BindingFlags.SetProperty, null, instance, new object[1] { statusstrip });
                instanceType.InvokeMember(GlobalData.GetString(11882), BindingFlags.SetProperty, null, instance, new object[1] { progress });
                instanceType.InvokeMember(GlobalData.GetString(18254), BindingFlags.SetProperty, null, instance, new object[1] { skiplockedseg });
                instanceType.InvokeMember(GlobalData.GetString(18284), BindingFlags.SetProperty, null, instance, new object[1] { mtengine });
                instanceType.InvokeMember(GlobalData.GetString(18304), BindingFlags.SetProperty, null, instance, new object[1] { sourcelangname });
                instanceType.InvokeMember(GlobalData.GetString(18336), BindingFlags.SetProperty, null, instance, new object[1] { targetlangname });
                instanceType.InvokeMember(GlobalData.GetString(18368), BindingFlags.SetProperty, null, instance, new object[1] { pid });
                instanceType.InvokeMember(GlobalData.GetString(18378), BindingFlags.SetProperty, null, instance, new object[1] { key });
                instanceType.InvokeMember(GlobalData.GetString(18388), BindingFlags.SetProperty, null, instance, new object[1] { groupcapacity });
                instanceType.InvokeMember(GlobalData.GetString(18418), BindingFlags.SetProperty, null, instance, new object[1] { populatetranslation });
                instanceType.InvokeMember(GlobalData.GetString(18460), BindingFlags.SetProperty, null, instance, new object[1] { addmtmarker });
                instanceType.InvokeMember(GlobalData.GetString(18486), BindingFlags.SetProperty, null, instance, new object[1] { translaterepetition });
                // The handler method receives the path, and its return value is cast to string.
                translatedtext = (string)instanceType.InvokeMember(GlobalData.GetString(18528), BindingFlags.InvokeMethod, null, instance, new object[1] { filePath });
            }
            // Files whose extension is not listed skip the handler and yield the empty string.
            return (T)Convert.ChangeType(translatedtext, typeof(T));
        }
    }
}
