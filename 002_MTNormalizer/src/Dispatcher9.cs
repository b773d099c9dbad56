/*
 * Runs a content-vetting routine that is picked by class name at run time and reports progress on
 * a four-item status strip. Run takes a file path, copies this dispatcher's settings onto the new
 * handler, calls VetContent and converts the string it returns to T. VetContentReport holds one
 * shared list of report items.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace MT_Normalizer
{
	public class Dispatcher9 : DispatcherBase
	{

		/// <summary>
		/// Matches SetStatusMessage's signature so the call can be re-posted through Invoke.
		/// </summary>
		public delegate void SetStatus(string item0text, string item1text, string item2text, string item3text);

		public System.Windows.Forms.StatusStrip statusstrip { get; set; }

		public string progress { get; set; }

		public string classname { get; set; }

		public List<List<string>> checkpoints { get; set; }

		public bool checkcharacterlimit { get; set; }

		public int characterlimit { get; set; }

		public string checkpointstylest { get; set; }

		public string longsentencestylest { get; set; }

		public string styletype { get; set; }

		public void SetStatusMessage(string item0text, string item1text, string item2text, string item3text)
		{
			if (statusstrip.InvokeRequired)
			{
				SetStatus method = new SetStatus(SetStatusMessage);
				// Off the UI thread, this re-runs the same method on the strip's owning thread and
				// waits; the return stops controls being touched from the wrong thread.
				statusstrip.Invoke(method, new object[4]
				{
					item0text,
					item1text,
					item2text,
					item3text
				});
				return;
			}

			// The strip needs at least four items, or this indexing throws.
			statusstrip.Items[0].Text = item0text;
			statusstrip.Items[1].Text = item1text;
			statusstrip.Items[2].Text = item2text;
			statusstrip.Items[3].Text = item3text;
		}

		public override T Run<T>(params object[] parameters)
		{
			string @namespace = MethodBase.GetCurrentMethod().DeclaringType.Namespace.ToString();
			// Only the first parameter is used.
			string file = parameters[0].ToString();
			// The routine is found by name at run time, so classname must match a public type in
			// this namespace with a parameterless constructor and a VetContent(string) method; a
			// wrong name leaves handler null and the next line throws.
			dynamic handler = Assembly.GetExecutingAssembly().CreateInstance(@namespace + "." + classname);
			// Each assignment is bound at run time, so a handler lacking a matching property
			// throws here.
			handler.statusstrip = statusstrip;
			handler.progress = progress;
			handler.checkcharacterlimit = checkcharacterlimit;
			handler.characterlimit = characterlimit;
			handler.checkpoints = checkpoints;
			handler.checkpointstylest = checkpointstylest;
			handler.longsentencestylest = longsentencestylest;
			handler.styletype = styletype;
			string res = handler.VetContent(file);
			// For a non-string T, the result must be convertible, or this throws.
			return (T)Convert.ChangeType(res, typeof(T));
		}
	}

	public class VetContentReportItem
	{
		public string file { get; set; }

		[Optional]
		public string page { get; set; }

		[Optional]
		public string sheet { get; set; }

		[Optional]
		public string cell { get; set; }

		public string content { get; set; }

		public List<string> issues { get; set; }
	}

	public static class VetContentReport
	{
		/// <summary>
		/// Static, so one list is shared by every caller; the static constructor makes it start
		/// empty rather than null.
		/// </summary>
		public static List<VetContentReportItem> VetContentReportContent { get; set; }

		static VetContentReport()
		{
			VetContentReportContent = new List<VetContentReportItem>();
		}
	}
}
