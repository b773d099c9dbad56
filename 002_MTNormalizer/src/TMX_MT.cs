/*
 * Machine-translates the units of a TMX file and saves the results as a new TMX beside it. MT uses
 * the constructor's regex to pull each tu's first seg and optional second seg, strips their tags,
 * and numbers each kept source with the tunum counter. It sends the sources to the MT service in
 * groups through Common and passes the non-empty translations to createTMX with template.tmx. The
 * result is written to the input path plus ".tmx" and also returned; an empty string comes back
 * when nothing was produced.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;

namespace MT_Normalizer
{
	public class TMX_MT:Dispatcher7, IMT
	{
		Common common;
		
		/// <summary>
		/// Running unit number, set to zero only in the constructor, so numbering carries on across
		/// files handled by the same instance.
		/// </summary>
		private int tunum;
		
		private string filename;
		
		private string sourcelangcode;
		private string targetlangcode;
		
		RegexOptions ro;
		string pattern;
		
		public string MT(string file)
		{
			List<List<string>> finaltranslationlist = new List<List<string>>();
			
			// Language codes are looked up only for the IMTENGINE engine. Any other engine takes
			// the language names (culture codes such as "en-US") as they are.
			if(mtengine==IMTENGINE)
			{
				sourcelangcode = PublicElement.Baidu_MT_Languages[sourcelangname];
				targetlangcode = PublicElement.Baidu_MT_Languages[targetlangname];
			}
			else
			{
				sourcelangcode = sourcelangname;
				targetlangcode = targetlangname;
			}
			
			List<List<string>> translationlist = new List<List<string>>();
			
			filename = Path.GetFileName(file);
			
			string tmxstring = "";
			
			// For example "a.tmx" yields "a.tmx.tmx".
			string newtmx= file+".tmx";
			
			string content = common.getFileContent(file);
			
			// Empty content or an empty language code ends the call with an empty string and no
			// output file.
			if(content == "" || sourcelangcode == "" || targetlangcode == "")
			{
				return tmxstring;
			}
			
			Regex sre = new Regex(pattern, ro);
			MatchCollection mca = Regex.Matches(content, pattern, ro);
			if(mca.Count>0)
			{
				foreach(Match ma in mca)
				{
					string robj = ma.Groups[1].Value.ToString();
					robj = common.strictStripTags(robj).Trim();
					
					string rtrg = ma.Groups[2].Value.ToString();
					rtrg = common.strictStripTags(rtrg).Trim();
					
					if(robj!="")
					{
						// When skiplockedseg is "partial", segments that already have a target are
						// left out.
						if(skiplockedseg=="partial" && rtrg!="") continue;
						
						tunum=tunum+1;
						// Escaped so the text sent out carries no raw "<"; translated text has
						// "&lt;" turned back into "<" below.
						if(robj.Contains("<"))
						{
							robj = robj.Replace("<", "&lt;");
						}
						// Each segment is a three-item list: unit number, escaped source, empty
						// target slot.
						List<string> segment = new List<string>();
						segment.Add(tunum.ToString());
						segment.Add(robj);
						segment.Add("");
						translationlist.Add(segment);
					}
				}
				
				// A source count of 60000 or more skips translation, leaving tmxstring empty.
				if(translationlist.Count>0 && translationlist.Count<60000)
				{
					if(!translaterepetition)
					{
						translationlist = common.removeDuplicateSeg(translationlist, 1);
					}
					
					List<List<List<string>>> splitlist = common.splitList<List<string>>(translationlist, groupcapacity);
					int totalnum = 0;
					for(int i=0;i<splitlist.Count;i++)
					{
						// Once PublicElement.Errortext is set, every remaining group is skipped
						// and the message box appears once per skipped group.
						if(PublicElement.Errortext!="")
						{
							MessageBox.Show(PublicElement.Errortext, "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							continue;
						}
						
						List<List<string>> mtstringlist = new List<List<string>>();
						
						var task = common.MT_Json_Post(PublicElement.MT_Url, splitlist[i], mtengine, sourcelangcode, targetlangcode, pid, key);
						
						// Blocks until the service call for this group completes, so groups are
						// sent one at a time.
						task.Wait();
						
						mtstringlist = task.Result;
						
						totalnum = totalnum+mtstringlist.Count;
						
						// Progress is the fraction of units returned so far; for example, 50 of
						// 200 gives "0.25".
						SetStatusMessage(((float)totalnum/translationlist.Count).ToString("0.00"), totalnum.ToString(), filename, progress);
						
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
								// Units that come back with an empty target are left out of the
								// TMX.
								if(target != "")
								{
									List<string> segment = new List<string>();
									segment.Add(number);
									segment.Add(source);
									segment.Add(target);
									finaltranslationlist.Add(segment);
								}
							}
						}
						
						// For IMTENGINE each group is followed by a one-second pause, including
						// the last group.
						if(mtengine==IMTENGINE) System.Threading.Thread.Sleep(1000);
					}
					
					tmxstring = common.createTMX(finaltranslationlist, sourcelangname, targetlangname, "template.tmx");
					
					if(tmxstring!="")
					{
						common.createFile(newtmx, tmxstring);
					}
				}
			}
			
			return tmxstring;
		}
		
		public TMX_MT()
		{
			
			common = new Common();
			
			tunum = 0;
			
			filename = "";
			
			sourcelangcode = "";
			targetlangcode = "";
			
			ro = RegexOptions.Singleline | RegexOptions.IgnoreCase;
			// Group 1 is the first variant's seg (the source), group 2 the second variant's (the target).
			pattern = @"\<tu\b[^\>]*?\>(?:(?!\</tu>).)*?\<seg\>(.*?)\</seg\>(?:(?:(?!\</tu>).)*?\<seg\>(.*?)\</seg\>)?(?:(?!\</tu>).)*?\</tu>";
		}
	}
}
