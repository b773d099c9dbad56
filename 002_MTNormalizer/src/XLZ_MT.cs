/*
 * Machine-translates an XLZ package by unpacking it as a zip archive into a folder named after it
 * and reading its Document.xlf. MT collects trans-unit text with the constructor's regex, sends it
 * to the MT service in groups, and writes the non-empty translations as a TMX at the package path
 * plus ".tmx". When populatetranslation is on, it then writes each translation into the matching
 * empty target of the XLF text through ReplaceText and SubReplaceText, and returns that text
 * instead of the TMX. An empty string is returned when the folder already exists, Document.xlf is
 * missing, or nothing matches.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.IO.Compression;

namespace MT_Normalizer
{
	public class XLZ_MT:Dispatcher7, IMT
	{
		Common common;
		
		/// <summary>
		/// Holds the unit count for the populate step's progress; the translation loop uses a local
		/// of the same name instead.
		/// </summary>
		private int totalnum;
		private int tunum;
		
		private string filename;
		
		private string sourcelangcode;
		private string targetlangcode;
		
		RegexOptions ro;
		string pattern;
		
		public string MT(string file)
		{
			List<List<string>> translationlist = new List<List<string>>();
			string result = "";
			
			string newtmx = file+".tmx";
			
			filename = Path.GetFileName(file);
			
			if(mtengine==IMTENGINE)
			{
				sourcelangcode = PublicElement.Baidu_MT_Languages[sourcelangname];
				targetlangcode = PublicElement.Baidu_MT_Languages[targetlangname];
			}
			
			List<List<string>> segmentslist = new List<List<string>>();
			
			// For example "C:\jobs\a.xlz" unpacks into "C:\jobs\a", and the XLF is read from
			// "C:\jobs\a\Document.xlf".
			string filepath = Path.GetDirectoryName(file)+"\\"+Path.GetFileNameWithoutExtension(file);
			string xlf = filepath+"\\Document.xlf";
			
			// An existing folder stops the call, since ZipFile.ExtractToDirectory throws when a
			// file it would write already exists.
			if (Directory.Exists(filepath))
			{
				return result;
			}
			ZipFile.ExtractToDirectory(file, filepath);
			if (!File.Exists(xlf))
			{
				return result;
			}
			
			string content = common.getFileContent(xlf);
			
			if(content == "" || sourcelangcode == "" || targetlangcode == "")
			{
				return result;
			}
			
			Regex sre = new Regex(pattern, ro);
			MatchCollection mca = Regex.Matches(content, pattern, ro);
			if(mca.Count>0)
			{
				foreach(Match ma in mca)
				{
					string rid = ma.Groups[1].Value.ToString();
					string rsid = ma.Groups[2].Value.ToString();
					string robj = ma.Groups[3].Value.ToString();
					robj = common.strictStripTags(robj).Trim();
					string rtrg = ma.Groups[5].Value.ToString();
					rtrg = common.strictStripTags(rtrg).Trim();
					
					if(robj!="")
					{
						// With skiplockedseg "2", a unit is kept only if its target capture is
						// empty and VerifyText finds no match of [a-zA-Z] in its id.
						if(skiplockedseg=="2")
						{
							if(rtrg != "") continue;
							if(!common.VerifyText(rid, "[a-zA-Z]"))
							{
								if(robj.Contains("<"))
								{
									robj = robj.Replace("<", "&lt;");
								}
								// Segments hold rsid, the escaped text and an empty target slot;
								// rsid later keys the populate pattern.
								List<string> segment = new List<string>();
								segment.Add(rsid);
								segment.Add(robj);
								segment.Add("");
								segmentslist.Add(segment);
							}
						}
						else
						{
							if(robj.Contains("<"))
							{
								robj = robj.Replace("<", "&lt;");
							}
								List<string> segment = new List<string>();
								segment.Add(rsid);
								segment.Add(robj);
								segment.Add("");
							segmentslist.Add(segment);
						}
					}
				}
				
				if(segmentslist.Count >0)
				{
					if(!translaterepetition)
					{
						segmentslist = common.removeDuplicateSeg(segmentslist, 1);
					}
					
					List<List<List<string>>> splitlist = common.splitList<List<string>>(segmentslist, groupcapacity);
					int totalnum = 0;
					for(int i=0;i<splitlist.Count;i++)
					{
						// Once PublicElement.Errortext is set, each remaining group is skipped
						// with its own message box.
						if(PublicElement.Errortext!="")
						{
							MessageBox.Show(PublicElement.Errortext, "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							continue;
						}
						
						List<List<string>> mtstringlist = new List<List<string>>();
						
						var task = common.MT_Json_Post(PublicElement.MT_Url, splitlist[i], mtengine, sourcelangcode, targetlangcode, pid, key);
						
						task.Wait();
						
						mtstringlist = task.Result;
						
						totalnum = totalnum+mtstringlist.Count;
						
						SetStatusMessage(((float)totalnum/segmentslist.Count).ToString("0.00"), totalnum.ToString(), filename, progress);
						
						if(mtstringlist.Count>0)
						{
							for(int m=0;m<mtstringlist.Count;m++)
							{
								string number =  mtstringlist[m][0];

								string source =  mtstringlist[m][1];
								if(source.Contains("&lt;"))
								{
									source = source.Replace("&lt;", "<");
								}

								string target =  mtstringlist[m][2];
								if(target.Contains("&lt;"))
								{
									target = target.Replace("&lt;", "<");
								}
								if(target != "")
								{
									List<string> segment = new List<string>();
									segment.Add(number);
									segment.Add(source);
									segment.Add(target);
									translationlist.Add(segment);
								}
							}
						}
						
						if(mtengine==IMTENGINE) System.Threading.Thread.Sleep(1000);
					}
					
					result = common.createTMX(translationlist, sourcelangname, targetlangname, "template.tmx");
					
					if(result!="")
					{
						common.createFile(newtmx, result);
					}
				}
				
				if(populatetranslation && translationlist.Count>0)
				{
					// Works on the XLF text, so the TMX string in result is replaced; any TMX file
					// has already been written above.
					result = content;
					totalnum = translationlist.Count;
					
					for(int i=0;i<translationlist.Count;i++)
					{
						tunum = tunum+1;
						
						// Built from the segment's number; for example, "12" gives a pattern for a
						// source with id="12" followed later by an empty target. Group 2 allows no
						// tags in the source text.
						string ntextpattern = @"<source([^>]*?) id=""" + translationlist[i][0] + @"""[^>]*?>([^<]*?)</source>(.*)<target([^>]*?)></target>";
						
						Regex ntextre = new Regex(ntextpattern, ro);
						MatchCollection mca1 = Regex.Matches(result, ntextpattern, ro);
						if(mca1.Count>0)
						{
							// Translations are applied one at a time to the growing result, so a
							// later pattern sees earlier insertions.
							result = ntextre.Replace(result, match => ReplaceText(match, translationlist[i][2]));
						}
						
						if(totalnum>0) 
						{
							SetStatusMessage(tunum.ToString(), totalnum.ToString(), filename, progress);
						}
					}
				}
			}
			return result;
		}
		
		/// <summary>
		/// Rebuilds one populate match with newtarget. If group 2 contains mrk elements, each is
		/// replaced through SubReplaceText and the result is placed between groups 1 and 3.
		/// Otherwise every "&gt;&lt;/target&gt;" in the match gets newtarget wrapped in an mrk with
		/// mtype "seg" and mid "0". The original text is returned when nothing changed.
		/// </summary>
		private string ReplaceText(Match m, string newtarget)
		{
			string mout = m.Value.ToString();
			string newmout = mout;
			string n1 = m.Groups[1].Value.ToString();
			string n2 = m.Groups[2].Value.ToString();
			string n3 = m.Groups[3].Value.ToString();
			
			string repatterntrg = "<mrk.*?</mrk>";
			Regex resourcerepatterntrg = new Regex(repatterntrg, ro);
			MatchCollection mca = Regex.Matches(n2, repatterntrg, ro);
			if(mca.Count>0)
			{
				newmout = n1+resourcerepatterntrg.Replace(n2, match => SubReplaceText(match, newtarget))+n3;
			}
			else
			{
				newmout = newmout.Replace("></target>", "><mrk mtype=\"seg\" mid=\"0\">"+newtarget+"</mrk></target>");
			}
			
			if(mout != newmout)
			{
				return newmout;
			}
			
			return mout;
		}
		
		/// <summary>
		/// Rebuilds an mrk match as its group 1, newtarget and group 3; when newtarget equals group
		/// 2, the original match text comes back unchanged.
		/// </summary>
		private string SubReplaceText(Match m, string newtarget)
		{
			string omout = m.Value.ToString();
			string newmout = omout;
			
			string n1 = m.Groups[1].Value.ToString();
			string n2 = m.Groups[2].Value.ToString();
			string n3 = m.Groups[3].Value.ToString();
			if(newtarget!=n2)
			{
				newmout = n1+newtarget+n3;
			}
			
			if(omout != newmout)
			{
				return newmout;
			}
			
			return omout;
		}
		
		public XLZ_MT()
		{
			
			common = new Common();
			
			totalnum = 0;
			tunum = 0;
			
			filename = "";
			
			sourcelangcode = "";
			targetlangcode = "";
			
			ro = RegexOptions.Singleline | RegexOptions.IgnoreCase;
			// Each match runs from a file tag through the first trans-unit after it to the next
			// closing file tag. It captures that unit's id, its source content, and the text
			// between the source and the closing trans-unit.
			pattern = @"<file[^>]*?>.*?<trans-unit[^>]*?id=""([^""]*?)""[^>]*?>.*?<source[^>]*?>(.*?)</source>(.*?)</trans-unit>.*?</file>";
		}
	}
}
