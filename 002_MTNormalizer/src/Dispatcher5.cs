using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace MT_Normalizer
{
	/// <summary>
	/// Hands a file to the converter named after its extension, passing on this dispatcher's
	/// settings.
	/// </summary>
	public class Dispatcher5 : DispatcherBase
	{
		public delegate void SetStatus(string item0text, string item1text);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private StatusStrip statusStripValue;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string progressValue;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool accurateModeValue;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string fullMatchColorCodeValue;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string fullMatchColorValue;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string mtColorCodeValue;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string mtColorValue;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string refFileValue;

		public StatusStrip statusstrip
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return statusStripValue;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				statusStripValue = value;
			}
		}

		public string progress
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return progressValue;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				progressValue = value;
			}
		}

		public bool accuratemode
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return accurateModeValue;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				accurateModeValue = value;
			}
		}

		public string full_match_color_code
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return fullMatchColorCodeValue;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				fullMatchColorCodeValue = value;
			}
		}

		public string full_match_color
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return fullMatchColorValue;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				fullMatchColorValue = value;
			}
		}

		public string mt_color_code
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return mtColorCodeValue;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				mtColorCodeValue = value;
			}
		}

		public string mt_color
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return mtColorValue;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				mtColorValue = value;
			}
		}

		public string reffile
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return refFileValue;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				refFileValue = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetStatusMessage(string item0text, string item1text)
		{
			// Status-strip items may only be changed on the thread that created them, so calls
			// from other threads are marshalled back and block until done.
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

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override T Run<T>(params object[] parameters)
		{
			// The converter type is looked up by name in this same namespace, so it follows any
			// rename of the namespace without a code change.
			string text = MethodBase.GetCurrentMethod().DeclaringType.Namespace.ToString();
			string text2 = "";
			string text3 = parameters[0].ToString();
			string[] values = new string[1]
			{
				".sdlxliff"
			};
			// Only listed extensions reach a converter; any other file skips the branch and yields
			// an empty string.
			if (values.Contains(Path.GetExtension(text3).ToLowerInvariant()))
			{
				// The extension without its dot, upper-cased, forms the class name: "report.sdlxliff"
				// gives "SDLXLIFF_MarkColorInTargetSegment".
				string arg = Path.GetExtension(text3).Substring(1).ToUpperInvariant();
				// If no such class exists, CreateInstance returns null and the assignments below
				// throw at run time.
				dynamic instance = Assembly.GetExecutingAssembly().CreateInstance(text + "." + arg + "_MarkColorInTargetSegment");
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
				text2 = instance.MarkColorInTargetSegment(text3);
			}
			// The converter's string result is converted to the caller's type, so T must be a type
			// the string can convert to.
			return (T)Convert.ChangeType(text2, typeof(T));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Dispatcher5()
		{
		}
	}
}
