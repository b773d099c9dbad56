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
				string file2 = Path.GetFileName(file);
				System.Text.Encoding encoding = null;
				System.Text.Encoding encoding2 = null;
				bool flag = (sourceencoding == "(DEFAULT)");
				checked
				{
					if (flag)
					{
						// This overwrites the property itself, so later calls on the same object
						// see "UTF-8" rather than "(DEFAULT)".
						sourceencoding = "UTF-8";
					}
					encoding = Encoding.GetEncoding(sourceencoding);
					bool flag2 = (targetencoding != "(DEFAULT)");
					if (flag2)
					{
						encoding2 = Encoding.GetEncoding(targetencoding);
					}
					string text = "";
					// The StreamReader still detects a byte order mark, which takes precedence
					// over the chosen source encoding.
					using (StreamReader streamReader = new StreamReader(file, encoding))
					{
						text = streamReader.ReadToEnd();
						streamReader.Close();
					}
					// An empty file is left untouched, but the status bar is still updated.
					bool flag3 = text != "";
					if (flag3)
					{
						// From here until the write finishes, the file content exists only in
						// text.
						File.Delete(file);
						bool flag4 = (targetencoding == "(DEFAULT)");
						if (flag4)
						{
							// Without an explicit encoding, StreamWriter writes UTF-8 with no byte
							// order mark.
							using (StreamWriter streamWriter = new StreamWriter(file, false))
							{
								streamWriter.Write(text);
								streamWriter.Close();
							}
						}
						else
						{
							using (StreamWriter streamWriter2 = new StreamWriter(file, false, encoding2))
							{
								streamWriter2.Write(text);
								streamWriter2.Close();
							}
						}
					}
					base.SetStatusMessage(progress, file2);
				}
			}
			catch (Exception ex)
			{
				// Any failure, including an unknown encoding name or an I/O error, comes back as
				// the exception text instead of being thrown, so an empty return means success.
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
			// Calls from a worker thread are marshalled to the UI thread, and Invoke blocks until
			// the update is done.
			bool invokeRequired = statusstrip.InvokeRequired;
			if (invokeRequired)
			{
				SetStatus method = SetStatusMessage;
				statusstrip.Invoke(method, new object[2] { item0text, item1text });
			}
			else
			{
				// The status strip must have at least two items.
				statusstrip.Items[0].Text = item0text;
				statusstrip.Items[1].Text = item1text;
			}
		}

		public override T Run<T>(params object[] parameters)
		{
			string fullName = MethodBase.GetCurrentMethod().DeclaringType.Namespace.ToString();
			string result = "";
			string text = parameters[0].ToString();
			// The handler of this job is TXT_ConvertFileEncoding in this namespace.
			dynamic obj = Assembly.GetExecutingAssembly().CreateInstance(fullName + ".TXT_ConvertFileEncoding");
			obj.statusstrip = statusstrip;
			obj.progress = progress;
			obj.sourceencoding = sourceencoding;
			obj.targetencoding = targetencoding;
			result = obj.ConvertFileEncoding(text);
			// The result is always a string, so T must be a type that Convert.ChangeType can
			// produce from a string.
			return (T)Convert.ChangeType(result, typeof(T));
		}
	}
}
