/*
 * Re-encodes one text file in place and reports it on a status strip. Run takes the file path from
 * its first parameter, creates a TXT_ConvertFileEncoding by reflection, and copies the status
 * strip, progress text and both encoding names onto it. It then calls ConvertFileEncoding and
 * returns that method's result string converted to T. An empty string means success; otherwise the
 * string is the exception text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using MT_Normalizer;

namespace MT_Normalizer
{
	public class TXT_ConvertFileEncoding : Dispatcher12, IConvertFileEncoding
	{
		public string ConvertFileEncoding(string file)
		{
			try
			{
				string filename = Path.GetFileName(file);
				System.Text.Encoding fromencoding = null;
				System.Text.Encoding toencoding = null;
				checked
				{
					// A source of "(DEFAULT)" is read as UTF-8, and the property on this instance
					// is overwritten with "UTF-8".
					if (sourceencoding == "(DEFAULT)")
					{
						sourceencoding = "UTF-8";
					}
					fromencoding = Encoding.GetEncoding(sourceencoding);
					if (targetencoding != "(DEFAULT)")
					{
						toencoding = Encoding.GetEncoding(targetencoding);
					}
					string text = "";
					using (StreamReader streamReader = new StreamReader(file, fromencoding))
					{
						text = streamReader.ReadToEnd();
						streamReader.Close();
					}
					// An empty file is left untouched, but the status message is still set.
					if (text != "")
					{
						File.Delete(file);
						if (targetencoding == "(DEFAULT)")
						{
							// With no encoding given, StreamWriter writes UTF-8 without a byte
							// order mark.
							using (StreamWriter streamWriter = new StreamWriter(file, false))
							{
								streamWriter.Write(text);
								streamWriter.Close();
							}
						}
						else
						{
							using (StreamWriter streamWriter = new StreamWriter(file, false, toencoding))
							{
								streamWriter.Write(text);
								streamWriter.Close();
							}
						}
					}
					// The progress text goes to the first status item and the bare file name to
					// the second.
					base.SetStatusMessage(progress, filename);
				}
			}
			catch (Exception ex)
			{
				// Failures, including unknown encoding names from GetEncoding, are returned as
				// text instead of being thrown.
				return ex.ToString();
			}
			return "";
		}
	}
	public class Dispatcher12 : DispatcherBase
	{
		private StatusStrip _statusstrip;

		private string _progress;

		private string _sourceencoding;

		private string _targetencoding;

		public delegate void SetStatus(string item0text, string item1text);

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

		public string progress
		{
			get
			{
				return _progress;
			}
			set
			{
				_progress = value;
			}
		}

		public string sourceencoding
		{
			get
			{
				return _sourceencoding;
			}
			set
			{
				_sourceencoding = value;
			}
		}

		public string targetencoding
		{
			get
			{
				return _targetencoding;
			}
			set
			{
				_targetencoding = value;
			}
		}

		public void SetStatusMessage(string item0text, string item1text)
		{
			// Invoke re-enters this method on the thread that owns the strip and blocks until it
			// finishes.
			if (statusstrip.InvokeRequired)
			{
				SetStatus method = SetStatusMessage;
				statusstrip.Invoke(method, new object[2] { item0text, item1text });
			}
			else
			{
				// The strip must hold at least two items.
				statusstrip.Items[0].Text = item0text;
				statusstrip.Items[1].Text = item1text;
			}
		}

		public override T Run<T>(params object[] parameters)
		{
			string ns = MethodBase.GetCurrentMethod().DeclaringType.Namespace.ToString();
			string file = parameters[0].ToString();
			// The handler of this job is TXT_ConvertFileEncoding in this namespace.
			dynamic handler = Assembly.GetExecutingAssembly().CreateInstance(ns + ".TXT_ConvertFileEncoding");
			handler.statusstrip = statusstrip;
			handler.progress = progress;
			handler.sourceencoding = sourceencoding;
			handler.targetencoding = targetencoding;
			string result = handler.ConvertFileEncoding(file);
			// T must be convertible from string, for example string itself.
			return (T)Convert.ChangeType(result, typeof(T));
		}
	}
}
