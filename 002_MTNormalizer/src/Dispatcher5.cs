/*
 * Routes a file to a converter class chosen by its extension and created by reflection from the
 * running assembly. The settings held in this class's properties are copied onto that converter
 * before its MarkColorInTargetSegment call. The converter's string result is then converted to the
 * caller's type. A file with any other extension skips the converter, and the empty string is
 * converted instead. SetStatusMessage writes two status strip items from any thread.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace MT_Normalizer
{
	public class Dispatcher5 : DispatcherBase
	{
		/// <summary>
		/// Same signature as SetStatusMessage, so that method can be handed to Invoke.
		/// </summary>
		public delegate void SetStatus(string item0text, string item1text);

		private StatusStrip statusStripValue;

		private string progressValue;

		private bool accurateModeValue;

		private string fullMatchColorCodeValue;

		private string fullMatchColorValue;

		private string mtColorCodeValue;

		private string mtColorValue;

		private string refFileValue;

		public StatusStrip statusstrip
		{
			get
			{
				return statusStripValue;
			}
			set
			{
				statusStripValue = value;
			}
		}

		public string progress
		{
			get
			{
				return progressValue;
			}
			set
			{
				progressValue = value;
			}
		}

		public bool accuratemode
		{
			get
			{
				return accurateModeValue;
			}
			set
			{
				accurateModeValue = value;
			}
		}

		public string full_match_color_code
		{
			get
			{
				return fullMatchColorCodeValue;
			}
			set
			{
				fullMatchColorCodeValue = value;
			}
		}

		public string full_match_color
		{
			get
			{
				return fullMatchColorValue;
			}
			set
			{
				fullMatchColorValue = value;
			}
		}

		public string mt_color_code
		{
			get
			{
				return mtColorCodeValue;
			}
			set
			{
				mtColorCodeValue = value;
			}
		}

		public string mt_color
		{
			get
			{
				return mtColorValue;
			}
			set
			{
				mtColorValue = value;
			}
		}

		public string reffile
		{
			get
			{
				return refFileValue;
			}
			set
			{
				refFileValue = value;
			}
		}

		public void SetStatusMessage(string item0text, string item1text)
		{
			// Invoke calls this method again on the strip's UI thread, where InvokeRequired is
			// false, so the item texts are only ever set on that thread.
			if (statusstrip.InvokeRequired)
			{
				SetStatus method = SetStatusMessage;
				statusstrip.Invoke(method, item0text, item1text);
				return;
			}
			// The strip must hold at least two items.
			statusstrip.Items[0].Text = item0text;
			statusstrip.Items[1].Text = item1text;
		}

		public override T Run<T>(params object[] parameters)
		{
			// The namespace is the prefix of the converter's fully qualified type name.
			string namesp = MethodBase.GetCurrentMethod().DeclaringType.Namespace.ToString();
			string result = "";
			// Only the first parameter is read, as the file path.
			string filepath = parameters[0].ToString();
			string[] extensions = new string[1]
			{
				".sdlxliff"
			};
			// Lower-casing lets ".SDLXLIFF" match as well.
			if (extensions.Contains(Path.GetExtension(filepath).ToLowerInvariant()))
			{
				// The extension without its dot, upper-cased, forms the class name: "report.sdlxliff"
				// gives "SDLXLIFF_MarkColorInTargetSegment".
				string ext = Path.GetExtension(filepath).Substring(1).ToUpperInvariant();
				dynamic instance = Assembly.GetExecutingAssembly().CreateInstance(namesp + "." + ext + "_MarkColorInTargetSegment");
				instance.statusstrip = statusstrip;
				instance.progress = progress;
				instance.accuratemode = accuratemode;
				instance.full_match_color_code = full_match_color_code;
				instance.full_match_color = full_match_color;
				instance.mt_color_code = mt_color_code;
				instance.mt_color = mt_color;
				instance.reffile = reffile;
				// All settings must be copied before MarkColorInTargetSegment, since the converter
				// reads them from its own properties.
				result = instance.MarkColorInTargetSegment(filepath);
			}
			// The caller's type must accept this text: a string passes through, while an empty
			// result asked for as int throws FormatException.
			return (T)Convert.ChangeType(result, typeof(T));
		}

		public Dispatcher5()
		{
		}
	}
}
