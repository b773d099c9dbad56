/*
 * Gathers the helpers of a desktop tool that normalizes bilingual translation files.
 * getSegmentList reads XLIFF-style trans-unit file pairs into [id, source, target] rows, readTMX
 * parses TMX text, and generateTMX and createTMX write it; the tag strippers, regex replacers and
 * pseudo-translation routines rework segment text in between. The class holds no fields. Shared
 * state sits in static PublicElement members, and several methods leave a message in Errortext
 * instead of throwing. LoadSetting and UpdateSetting read and write the settings XML, storing one
 * value through AES_Encrypt, and getNewVersion fetches a version string that isUpdateAvailable can
 * compare with the running build.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;

namespace MT_Normalizer
{
    /// <summary>
    /// Each method builds its own Regex, stream or request per call, so an instance carries nothing
    /// between calls and a fresh one works as well as a shared one; getNewVersion creates its own.
    /// </summary>
    public class Common
    {

        /// <summary>
        /// SecurityElement.Escape turns &amp;, &lt;, &gt;, quote and apostrophe into entities.
        /// Newlines are then written as the character reference &amp;#xA;, because XML attribute
        /// normalization would turn a literal line break into a space when the value is parsed
        /// back.
        /// </summary>
        public string xmlStringEscape(string st)
        {
            string rs = System.Security.SecurityElement.Escape(st);
            return rs.Replace("\n", "&#xA;");
        }

        /// <summary>
        /// HtmlDecode resolves both the named entities and numeric references such as &amp;#xA;, so
        /// running xmlStringEscape and then this method returns the original text.
        /// </summary>
        public string xmlStringUnescape(string st)
        {
            return System.Net.WebUtility.HtmlDecode(st);
        }
        /// <summary>
        /// Parses a fraction such as "3/4" into 0.75. Empty pieces are dropped before counting, so
        /// "3//4" also gives 0.75. "3" or "1/2/3" throws ArgumentOutOfRangeException, non-integer
        /// parts throw ArgumentException, and "1/0" throws InvalidOperationException.
        /// </summary>
        public float fractionToDecimal(string input)
        {
            var split = input.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (split.Length != 2)
            {
                throw new ArgumentOutOfRangeException();
            }

            int numerator, denominator;
            if (int.TryParse(split[0], out numerator)
                && int.TryParse(split[1], out denominator))
            {
                if (denominator == 0)
                {
                    throw new InvalidOperationException("denominator cannot be zero");
                }

                // Casting to float before dividing keeps the fraction; integer division would make
                // 3/4 come out as 0.
                return ((float)numerator) / denominator;
            }

            throw new ArgumentException();
        }

        /// <summary>
        /// Reports whether the given group took part in the first match of the pattern. groupnum is
        /// converted with Convert.ToInt32, so non-numeric text throws. A number beyond the
        /// pattern's groups yields an unsuccessful Group and false, and so does no match at all.
        /// </summary>
        public bool matchGroupExist(string inputst,string pattern,string groupnum,RegexOptions ro)
        {
            Regex regex = new Regex(pattern, ro);
            Match m = regex.Match(inputst);
            Group group = m.Groups[Convert.ToInt32(groupnum)];
            return group.Success;
        }

        public bool isInteger(string inputst)
        {
            bool br = false;
            // Multiline lets ^ and $ match at line breaks, so the test passes when any single line
            // is all digits: "abc\n123" returns true, while "12a" returns false.
            Regex reg1 = new Regex(@"^\d+$", RegexOptions.Multiline);
            if (reg1.IsMatch(inputst))
            {
                br = true;
            }
            return br;
        }

        /// <summary>
        /// Returns true at the first listed item found in inputst as a plain ordinal substring, and
        /// stops looking there.
        /// </summary>
        public bool hasExceptionalItem(string inputst,List<string> exceptionitems)
        {
            bool br = false;
            for (int i = 0; i < exceptionitems.Count; i++)
            {
                if (exceptionitems[i] != "")
                {
                    if (inputst.Contains(exceptionitems[i]))
                    {
                        br = true;
                        break;
                    }
                }
            }
            return br;
        }

        /// <summary>
        /// Replaces every match of searchpattern in content except matches protected by
        /// exceptionitems. The two flags pick the options: "1"/"1" is IgnoreCase with Singleline,
        /// "1"/"2" is IgnoreCase with Multiline, and "2"/"2" is Multiline alone. Any other pair,
        /// "2"/"1" included, falls back to Singleline alone.
        /// </summary>
        public string replaceTextsInString(string content,string searchpattern,string replacepattern,string ignorecase,string singline,string regxnum,List<List<string>> exceptionitems)
        {
            string rs = content;
            RegexOptions ro;
            if (ignorecase == "1" && singline == "1")
            {
                ro = RegexOptions.IgnoreCase | RegexOptions.Singleline;
            }
            else if (ignorecase == "1" && singline == "2")
            {
                ro = RegexOptions.IgnoreCase | RegexOptions.Multiline;
            }
            else if (ignorecase == "2" && singline == "2")
            {
                ro = RegexOptions.Multiline;
            }
            else
            {
                ro = RegexOptions.Singleline;
            }
            Regex reg1 = new Regex(searchpattern, ro);
            // The evaluator decides match by match, so one protected match keeps its text while
            // its neighbours are still replaced. Each call gets the same options, so its
            // re-matching agrees with this pass.
            rs = reg1.Replace(rs, m => replaceTextsInString_ReplaceText(m, searchpattern, replacepattern, regxnum, exceptionitems, ro));
            return rs;
        }


        /// <summary>
        /// Each exceptionitems row is read as [protected text, rule number, group number], and only
        /// rows whose rule number equals regxnum apply. For those rows the pattern is run again on
        /// the matched text alone; if the named group's value contains the protected text, the
        /// match is returned unchanged. Example: a row ["ID", "3", "1"] under rule 3 keeps a match
        /// whose group 1 is "ID-7".
        /// </summary>
        private string replaceTextsInString_ReplaceText(Match m,string searchpattern,string replacepattern,string regxnum, List<List<string>> exceptionitems, RegexOptions ro)
        {
            bool isexception = false;
            string st = m.ToString();
            if (exceptionitems.Count > 0)
            {
                for (int i = 0; i < exceptionitems.Count; i++)
                {
                    if (exceptionitems[i][1] == regxnum)
                    {
                        var groupnum = exceptionitems[i][2];
                        if(matchGroupExist(st, searchpattern, groupnum, ro))
                        {
                            // The pattern is applied to the matched text in isolation, so anchors
                            // and lookarounds see only that text and not the surrounding content.
                            Regex reg1 = new Regex(searchpattern, ro);
                            Match m1 = reg1.Match(st);
                            string value = m1.Groups[Convert.ToInt32(groupnum)].Value.ToString();
                            if (value.Contains(exceptionitems[i][0]))
                            {
                                isexception = true;
                                break;
                            }
                        }
                        else
                        {
                            // A row naming a group that did not take part only records a localized
                            // message in PublicElement.Errortext. The loop carries on, and the
                            // match can still be replaced.
                            PublicElement.Errortext = MultiLanguage.GetString("Global_StringNotExist");
                        }
                    }
                }
            }
            if (!isexception)
            {
                // The replacement runs on the isolated match text, so $1-style references in
                // replacepattern resolve against the groups found there, and the result stands in
                // for the whole match.
                st = Regex.Replace(st, searchpattern, replacepattern, ro);
            }
            return st;
        }

        /// <summary>
        /// Each entry is used as a regular expression, not as literal text, and every occurrence is
        /// deleted, entry by entry in order. Entries like "&lt;g&gt;" contain no special
        /// characters, but an entry such as "." would delete every character.
        /// </summary>
        public string removePlainTexts(string inputst,string[] replacels)
        {
            string rs = inputst;
            for(int i = 0; i < replacels.Length; i++){
                rs = Regex.Replace(rs, replacels[i], string.Empty);
            }
            return rs;
        }

        public double stringToTwoDecimal(string st)
        {
            double db = Convert.ToDouble(st);
            return (int)(db * 10000) / 10000.0;
        }

        /// <summary>
        /// Runs one command line through a hidden cmd.exe and returns what it wrote to standard
        /// output; standard error goes to the console instead.
        /// </summary>
        public string generalExecuteCommandLine(string command)
        {
            StringBuilder sb = new StringBuilder();
            Process process = new Process();
            ProcessStartInfo processStartInfo = new ProcessStartInfo();
            processStartInfo.FileName = "cmd.exe";
            processStartInfo.CreateNoWindow = true;
            processStartInfo.RedirectStandardInput = true;
            processStartInfo.RedirectStandardOutput = true;
            processStartInfo.RedirectStandardError = true;
            processStartInfo.UseShellExecute = false;
            process.StartInfo = processStartInfo;
            process.Start();
            // Each received line is appended with no separator, so output lines "a" and "b" come
            // back as "ab". The null that marks the end of the stream appends nothing. The
            // handlers must be attached before BeginOutputReadLine starts raising events.
            process.OutputDataReceived += (object sender, DataReceivedEventArgs e) => sb.Append(e.Data);
            process.ErrorDataReceived += (object sender, DataReceivedEventArgs e) => Console.WriteLine(e.Data);
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            // Disposing the writer closes cmd's standard input. cmd then reaches the end of its
            // input after the command and exits, which WaitForExit depends on.
            using (StreamWriter Input = process.StandardInput)
            {
                Input.WriteLine(command);
            }
            // The parameterless WaitForExit also waits until the asynchronous output is drained,
            // so sb is complete when it is read below.
            process.WaitForExit();
            return sb.ToString();
        }

        /// <summary>
        /// Writes the pairs as a one-line TMX 1.4 document. The i-th source and the i-th target
        /// form one translation unit with tuid "wsseg" plus i+1, so the first pair is wsseg1.
        /// targetlist must be at least as long as sourcelist. Segment text is inserted without
        /// escaping, so any markup in it becomes part of the XML.
        /// </summary>
        public string generateTMX(List<string> sourcelist,List<string> targetlist,string sourcelangcode,string targetlangcode)
        {
            string rs = "";
            StringBuilder sb = new StringBuilder();
            // adminlang and srclang both take the source code; the units are placed between this
            // fixed head and the tail below.
            string fixhead1 = "<?xml version=\"1.0\" encoding=\"UTF-8\"?> <tmx version=\"1.4\"> <header creationtool=\"GlobalLink WorldStream\" creationtoolversion=\"1.0.0\" segtype=\"sentence\" o-tmf=\"UTF-8\" admintool=\"re\" adminlang=\"" + sourcelangcode + "\" srclang=\"" + sourcelangcode + "\" datatype=\"TTX\"> </header> <body>";
            string fixtail1 = "</body></tmx>";
            string fixstr2 = "";
            if (sourcelist.Count > 0)
            {
                for (int i = 0; i < sourcelist.Count; i++)
                {
                    sb.Append("<tu tuid=\"wsseg" + (i + 1).ToString() + "\">");
                    sb.Append("<tuv xml:lang=\"" + sourcelangcode + "\">");
                    string source = sourcelist[i];
                    // XML 1.0 does not allow C0 control characters other than tab, line feed and
                    // carriage return, so each one is replaced by a space to keep the document
                    // parseable.
                    source = Regex.Replace(source, "[\x00-\x08\x0B\x0C\x0E-\x1F]", " ");
                    sb.Append("<seg>" + source + "</seg>");
                    sb.Append("</tuv>");
                    sb.Append("<tuv xml:lang=\"" + targetlangcode + "\">");
                    string target = targetlist[i];
                    target = Regex.Replace(target, "[\x00-\x08\x0B\x0C\x0E-\x1F]", " ");
                    sb.Append("<seg>" + target + "</seg>");
                    sb.Append("</tuv>");
                    sb.Append("</tu>");
                }
            }
            fixstr2 = sb.ToString();
            // With no pairs the method returns an empty string rather than a header with an empty
            // body.
            if (fixstr2 != "")
            {
                rs = fixhead1 + fixstr2 + fixtail1;
            }
            return rs;
        }

        public string trimUnusefulCharacters(string inputst)
        {
            // Deletes the same control characters as the TMX writers plus every dollar sign, then
            // trims. getSegmentList uses the result only to decide whether a segment has real
            // content.
            string rs = Regex.Replace(inputst, "[\x00-\x08\x0B\x0C\x0E-\x1F]|[$]","");
            return rs.Trim();
        }

        /// <summary>
        /// Reads paired files by position, srcfiles[i] with tgtfiles[i], and stops at the shorter
        /// array. It returns one [id, source text, target text] row per unit id found in both
        /// files. Tags are stripped, control characters deleted, and units whose text is blank
        /// after that are skipped. Rows from all file pairs go into one list in file order.
        /// </summary>
        public List<List<string>> getSegmentList(string[] srcfiles,string[] tgtfiles)
        {
            List<List<string>> rl = new List<List<string>>();
            RegexOptions ro = RegexOptions.IgnoreCase | RegexOptions.Singleline;
            // With Singleline, this lazy match captures everything after "<trans-unit" up to the
            // first closing tag, attributes included, so the inner pattern can find the id before
            // the first '>'.
            string transunitpattern = @"<trans-unit(.*?)</trans-unit>";
            //each unit's start tag attributes and content: group 1 the unit id, group 2 the source text, group 3 the target text
            string datepattern = @"^[^>]*?\sid=""(.*?)""(?:.*?)<source(?:.*?)>(.*?)<\/source>(?:.*?)\s*<target(?:.*?)>(.*?)<\/target>";
            string[] replacels = { "<g>", "</g>", "<bx/>" };
            //同时读取源文和目标文，分别提取各自segid，然后将顺序用原先目标文的对应
            //提取目标文内容
            for (int i = 0; i < srcfiles.Length && i < tgtfiles.Length; i++)
            {
                // Fresh lists for each file pair keep ids from one file from pairing with the same
                // ids in another.
                List<List<string>> sourcesegs = new List<List<string>>();
                List<List<string>> targetsegs = new List<List<string>>();
                var srccontent = getFileContent(srcfiles[i]);
                var tgtcontent = getFileContent(tgtfiles[i]);
                //先matchcollection提取tgtcontent中的trans-unit内容，之后每个unit中用matchcollection提取datepattern。
                MatchCollection m1 = Regex.Matches(tgtcontent, transunitpattern, ro);
                if (m1 != null)
                {
                    foreach (Match mn in m1)
                    {
                        // Group 1 starts right after the element name, so the [^>]*? prefix of the
                        // inner pattern scans only the unit's start tag for its id.
                        string transunit = mn.Groups[1].Value.ToString();
                        MatchCollection mn1 = Regex.Matches(transunit, datepattern, ro);
                        if (mn1 != null)
                        {
                            for (int j = 0; j < mn1.Count; j++)
                            {
                                string transid = mn1[j].Groups[1].Value.ToString();
                                // Only the target text is taken from the target file. The source
                                // text comes from the source file further down and is matched to
                                // it by id.
                                string translatedvalue = StripTags(mn1[j].Groups[3].Value.ToString()).Trim();
                                // The blank test runs on a copy with control characters and $
                                // removed; the stored value keeps its $ signs.
                                if (trimUnusefulCharacters(translatedvalue) != "")
                                {
                                    translatedvalue = removePlainTexts(translatedvalue, replacels);
                                    translatedvalue = Regex.Replace(translatedvalue, "[\x00-\x08\x0b\x0c\x0e-\x1f]", "");
                                    // Removes "g id=..." fragments whose opening '<' is already
                                    // gone, with ids of one to twenty characters in single or
                                    // double quotes.
                                    translatedvalue = Regex.Replace(translatedvalue, @"g id=""(.{1,20}?)"">|g id='(.{1,20}?)'>", string.Empty);                                  
                                    List<string> l = new List<string>();
                                    l.Add(transid);
                                    l.Add(translatedvalue);
                                    targetsegs.Add(l);
                                }
                            }
                        }
                    }
                }
                //提取源文内容
                MatchCollection m = Regex.Matches(srccontent, transunitpattern, ro);
                List<string> s = new List<string>();
                if (m != null)
                {
                    foreach (Match mn in m)
                    {
                        string transunit = mn.Groups[1].Value.ToString();
                        MatchCollection mn1 = Regex.Matches(transunit, datepattern, ro);
                        if (mn1 != null)
                        {
                            for (int j = 0; j < mn1.Count; j++)
                            {
                                string transid = mn1[j].Groups[1].Value.ToString();
                                string sourcevalue = StripTags(mn1[j].Groups[2].Value.ToString()).Trim();
                                if (trimUnusefulCharacters(sourcevalue) != "")
                                {
                                    sourcevalue = removePlainTexts(sourcevalue, replacels);
                                    sourcevalue = Regex.Replace(sourcevalue, "[\x00-\x08\x0b\x0c\x0e-\x1f]", "");
                                    sourcevalue = Regex.Replace(sourcevalue, @"g id=""(.{1,20}?)"">|g id='(.{1,20}?)'>", string.Empty);                                                                     
                               
                                    List<string> l = new List<string>();
                                    l.Add(transid);
                                    l.Add(sourcevalue);
                                    sourcesegs.Add(l);
                                }
                            }
                        }
                    }
                }
                //同时将segid一致的值作为一个返回套装
                int checknum = sourcesegs.Count;
                // Only the first min(source count, target count) source rows are looked up. With 5
                // source rows and 3 target rows, source rows 4 and 5 are never paired, even when
                // their ids exist in the target.
                if (sourcesegs.Count > targetsegs.Count)
                {
                    checknum = targetsegs.Count;
                }
                for (int j = 0; j < checknum; j++)
                {
                    for (int n = 0; n < targetsegs.Count; n++)
                    {
                        // Ids are compared with ordinal equality, and the first target row with
                        // the same id wins, so a duplicate id in the target file never supplies a
                        // second value.
                        if (sourcesegs[j][0] == targetsegs[n][0])
                        {
                            List<string> lsn = new List<string>();
                            lsn.Add(sourcesegs[j][0]);
                            lsn.Add(sourcesegs[j][1]);
                            lsn.Add(targetsegs[n][1]);
                            rl.Add(lsn);
                            break;
                        }
                    }
                }
            }
            return rl;
        }

        /// <summary>
        /// Pulls alignment scores out of output text. pattern isolates a region through its group
        /// 1, and every span with a single-quoted title inside that region is read. A title of
        /// exactly four comma-separated parts becomes [third part, first part truncated]; titles
        /// with any other number of parts are ignored.
        /// </summary>
        public List<List<string>> parseAlignOutput(string output,string pattern)
        {
            List<List<string>> rl = new List<List<string>>();
            RegexOptions ro = RegexOptions.IgnoreCase | RegexOptions.Singleline;
            MatchCollection m = Regex.Matches(output, pattern, ro);
            if (m.Count > 0)
            {
                output = m[0].Groups[1].Value.ToString().Trim();
                if (output != "")
                {
                    MatchCollection m1 = Regex.Matches(output, @"<span.*?title=\'(.*?)\'.*?span>", ro);
                    if (m1 != null)
                    {
                        foreach (Match mn in m1)
                        {
                            // Example: title='0.87659, a, 12, b' gives the row ["12", "0.8765"],
                            // with the score passed through stringToTwoDecimal.
                            string[] temp = mn.Groups[1].Value.ToString().Trim().Split(',');
                            if (temp.Length == 4)
                            {
                                List<string> l1 = new List<string>();
                                l1.Add(temp[2].Trim());
                                l1.Add(stringToTwoDecimal(temp[0].Trim()).ToString());
                                rl.Add(l1);
                            }
                        }
                    }
                }
            }
            // Rows are sorted by their first value parsed as an integer, so "12" sorts after "9".
            // A non-numeric third title part makes int.Parse throw here. With no match, the empty
            // list is returned.
            rl = rl.OrderBy(x => int.Parse(x.FirstOrDefault())).ToList();
            return rl;
        }

        //修改界面上语言项
        public static void setSettingDefaultLanguage(string xmlfile,string lang)
        {
            // Sets the lang attribute of the root element when that root is named config, then
            // saves the file in place. The loop touches at most that one root. With no lang
            // attribute, Attribute returns null and the assignment throws NullReferenceException.
            XDocument doc = XDocument.Load(xmlfile);
            IEnumerable<XElement> langitems = doc.Elements("config");
            foreach (XElement xe in langitems)
            {
                xe.Attribute("lang").Value = lang;
                break;
            }
            doc.Save(xmlfile);
        }

        public static string getSettingDefaultLanguage(string xmlfile)
        {
            string rs = "";
            XmlDocument xdoc = new XmlDocument();
            xdoc.Load(xmlfile);
            XmlNode xn = xdoc.SelectSingleNode("/config");
            if (xn != null)
            {
                // A /config root without a lang attribute makes Attributes["lang"] null and
                // throws; a root with another name leaves the result empty.
                rs = xn.Attributes["lang"].Value;
            }
            return rs;
        }

        public static string simpleEscapeRegularExpression(string inputreg)
        {
            // Regex.Escape backslash-escapes metacharacters such as . * ( and whitespace, so user
            // text can be embedded in a pattern and match literally.
            return Regex.Escape(inputreg);
        }
        public static string StringToUnicode(string s)
        {
            char[] charbuf = s.ToCharArray(); //将字符串转换为字符数组
            byte[] bbuf;
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < charbuf.Length; i++)
            {
                bbuf = Encoding.Unicode.GetBytes(charbuf[i].ToString());
                // X2 prints each byte as two hex digits, so every character takes exactly six
                // output characters; UnicodeToString's fixed-size blocks rely on this.
                sb.Append(string.Format("\\u{0:X2}{1:X2}", bbuf[1], bbuf[0]));
            }
            return sb.ToString();
        }

        public static string UnicodeToString(string srcText)
        {
            string dst = "";
            string src = srcText;
            int len = srcText.Length / 6;
            for (int i = 0; i <= len - 1; i++)
            {
                string str = src.Substring(0, 6).Substring(2);
                src = src.Substring(6);
                byte[] bytes = new byte[2];
                bytes[1] = byte.Parse(int.Parse(str.Substring(0, 2), System.Globalization.NumberStyles.HexNumber).ToString());
                bytes[0] = byte.Parse(int.Parse(str.Substring(2, 2), System.Globalization.NumberStyles.HexNumber).ToString());
                dst += Encoding.Unicode.GetString(bytes);
            }
            return dst;
        }

        //移除原版trados用的segid替代unicode格式的字符串为原来的字符串
        public string ConvertUnicodeInSegidToPlaintext(string segid)
        {
            string rs = segid;
            RegexOptions ro = RegexOptions.IgnoreCase | RegexOptions.Singleline;
            Regex reg1 = new Regex(@"%([A-Fa-f0-9]*)_[0-9]{1,}%", ro);
            MatchCollection mc = Regex.Matches(rs, @"%([A-Fa-f0-9]*)_[0-9]{1,}%", ro);
            if (mc != null)
            {
                rs = reg1.Replace(rs, m => ConvertUnicodeInSegidToPlaintext_ReplaceText(m));
            }

            return rs;
        }

        private string ConvertUnicodeInSegidToPlaintext_ReplaceText(Match m)
        {
            string rs = m.Value.ToString();
            string temp = m.Groups[1].Value.ToString();
            temp = UnicodeToString("\\" + "u" + temp);
            if (rs != ("%" + temp + "_SA1%"))
            {
                return temp;
            }
            return rs;
        }

        /// <summary>
        /// Keeps the first row for each distinct value in column checkindex and drops later ones,
        /// preserving order. The comparison is ordinal, so "A" and "a" count as distinct. The kept
        /// rows are the same list objects, not copies, and every row must have a column at
        /// checkindex.
        /// </summary>
        public List<List<string>> removeDuplicateSeg(List<List<string>> seglist, int checkindex)
        {
            List<List<string>> rl = new List<List<string>>();
            if (seglist.Count>0)
            {
                for (int i = 0; i < seglist.Count; i++)
                {
                    bool found = false;
                    for (int j = 0; j < rl.Count; j++)
                    {
                        if (seglist[i][checkindex] == rl[j][checkindex])
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        rl.Add(seglist[i]);
                    }
                }
            }
            return rl;
        }


        //读入并抽取tmx中的source和target，组成<index，string1，string2>并返回
        public List<List<string>> readTMX(string tmxfile)
        {
            // Reads a TMX file into [number, source, target] rows, stripping tags on both sides.
            // The number counts every matched unit, including units skipped for blank source text.
            // If unit 2 is blank, the rows are numbered 1 and 3 and still point at positions in
            // the file.
            int segnum = 0;
            // Each tu must hold two tuv elements, each opening straight into a seg. The first is
            // taken as source and the second as target, whatever their xml:lang values, and units
            // laid out differently are not matched.
            string pattern = @"<tu .*?><tuv.*?xml:lang=.*?><seg>(.*?)<\/seg><\/tuv>\s*?<tuv.*?xml:lang=.*?><seg>(.*?)<\/seg><\/tuv>\s*?<\/tu>";
            RegexOptions ro = RegexOptions.IgnoreCase | RegexOptions.Singleline;
            List<List<string>> returnlist = new List<List<string>>();//index,source,target
            string content = getFileContent(tmxfile);
            if (content != "")
            {
                MatchCollection mc = Regex.Matches(content, pattern, ro);
                if (mc.Count > 0)
                {
                    foreach (Match m in mc)
                    {
                        segnum++;
                        string source = m.Groups[1].Value.ToString();
                        source = strictStripTags(source).Trim();
                        string target = m.Groups[2].Value.ToString();
                        target = strictStripTags(target).Trim();
                        if (source != "")
                        {
                            List<string> l = new List<string>();
                            l.Add(segnum.ToString());
                            l.Add(source);
                            l.Add(target);
                            returnlist.Add(l);
                        }

                    }
                }
            }

            return returnlist;
        }

        //根据传入的tmx信息【index,source,target】和转入相应语言后生成一个tmx字符串
        public string createTMX(List<List<string>> inputlist,string sourcelangname,string targetlangname,string mode = "Trados")
        {
            // Builds a TMX string from [number, source, target] rows. The language names are
            // looked up in PublicElement's language table, so a name missing from it throws
            // KeyNotFoundException before anything is built.
            string rs = "";
            string sourcelangcode = PublicElement.Trados_Languages[sourcelangname];
            string targetlangcode = PublicElement.Trados_Languages[targetlangname];
            StringBuilder sb = new StringBuilder();
            string fixhead1 = "<?xml version=\"1.0\" encoding=\"UTF-8\"?> <tmx version=\"1.4\"> <header creationtool=\"GlobalLink WorldStream\" creationtoolversion=\"1.0.0\" segtype=\"sentence\" o-tmf=\"UTF-8\" admintool=\"re\" adminlang=\"" + sourcelangcode + "\" srclang=\"" + sourcelangcode + "\" datatype=\"TTX\"> </header> <body>";
            string fixtail1 = "</body></tmx>";
            string fixstr2 = "";
            if (inputlist.Count > 0)
            {
                // "TS01" writes the source text with an empty target seg and ignores column 2; the
                // default mode writes column 2 as the target. Any other mode writes no units, so
                // the method returns an empty string, as it does for an empty list.
                if (mode == "TS01")
                {
                    for (int i = 0; i < inputlist.Count; i++)
                    {
                        sb.Append("<tu>");
                        sb.Append("<tuv xml:lang=\"" + sourcelangcode + "\">");
                        sb.Append("<seg>" + inputlist[i][1] + "</seg>");
                        sb.Append("</tuv>");
                        sb.Append("<tuv xml:lang=\"" + targetlangcode + "\">");
                        sb.Append("<seg></seg>");
                        sb.Append("</tuv>");
                        sb.Append("</tu>");
                    }
                }
                else if (mode == "Trados")
                {
                    for (int i = 0; i < inputlist.Count; i++)
                    {
                        sb.Append("<tu>");
                        sb.Append("<tuv xml:lang=\"" + sourcelangcode + "\">");
                        sb.Append("<seg>" + inputlist[i][1] + "</seg>");
                        sb.Append("</tuv>");
                        sb.Append("<tuv xml:lang=\"" + targetlangcode + "\">");
                        sb.Append("<seg>" + inputlist[i][2] + "</seg>");
                        sb.Append("</tuv>");
                        sb.Append("</tu>");
                    }
                }
            }
            fixstr2 = sb.ToString();
            if (fixstr2 != "")
            {
                rs = fixhead1 + fixstr2 + fixtail1;
            }
            return rs;
        }


        //将list拆分为相应大小的子list，返回含子list的list 
        public List<List<T>> splitList<T>(List<T> ls, int nSize)
        {
            // Cuts ls into consecutive chunks of nSize, with the last chunk holding the remainder:
            // 5 items with nSize 2 give chunks of 2, 2 and 1. GetRange copies references into new
            // lists. nSize has to be above zero for i to advance.
            List<List<T>> returnList = new List<List<T>>();
            for (int i = 0; i < ls.Count; i += nSize)
            {
                returnList.Add(ls.GetRange(i, Math.Min(nSize, ls.Count - i)));
            }
            return returnList;
        }

        //通过post返回翻译
        public async Task<List<string>> TranSmart_MT_Json_Post(string Url, string[] sourcelist, string sl, string tl, string user,string token)
        {
            // Sends one batch of source texts to a JSON translation endpoint and returns the
            // translations in the order the response lists them. The reference libraries are sent
            // empty and the target text blank.
            List<string> resultlist = new List<string>();
            TranSmart_header th = new TranSmart_header();
            th.fn = "MTHub";
            th.token = token;
            th.user = user;
            TranSmart_reference tref = new TranSmart_reference();
            tref.sentence_lib = new string[] { };
            tref.term_lib = new string[] { };
            TranSmart_source tsource = new TranSmart_source();
            tsource.lang = sl;
            tsource.text_list = sourcelist;
            TranSmart_target ttarget = new TranSmart_target();
            ttarget.lang = tl;
            ttarget.text = "";
            JavaScriptSerializer jss = new JavaScriptSerializer();
            jss.MaxJsonLength = int.MaxValue;
            string th1 = jss.Serialize(th);
            string tref1 = jss.Serialize(tref);
            string tsource1 = jss.Serialize(tsource);
            string ttarget1 = jss.Serialize(ttarget);
            // The four parts are serialized separately and joined by hand under the keys header,
            // reference, source and target. Each serialized part is already valid JSON, so no
            // further escaping is needed.
            string jsonString = "{\"header\":" + th1 + ",\"reference\":" + tref1 + ",\"source\":" + tsource1 + ",\"target\":" + ttarget1 + "}";
            // The blocking HttpWebRequest calls run on a thread-pool thread. resultlist is filled
            // inside the lambda and read only after the await completes. Network and HTTP errors
            // are thrown out of the awaited task to the caller.
            await Task.Run(() =>
            {
                HttpWebRequest request = WebRequest.Create(Url) as HttpWebRequest;
                request.ContentType = "application/json";
                request.Method = "POST";
                using (StreamWriter writer = new StreamWriter(request.GetRequestStream()))
                {
                    writer.Write(jsonString);
                }
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                StreamReader sr1 = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                string retString = sr1.ReadToEnd();
                JavaScriptSerializer jss1 = new JavaScriptSerializer();
                jss1.MaxJsonLength = int.MaxValue;
                TranSmart_ReturnResult tr = jss1.Deserialize<TranSmart_ReturnResult>(retString);
                // A ret_code other than "succeed" is not reported anywhere; the caller simply
                // receives an empty list.
                if (tr.header.ret_code == "succeed")
                {
                    if (tr.auto_translation.Length > 0)
                    {
                        for (int i = 0; i < tr.auto_translation.Length; i++)
                        {
                            resultlist.Add(tr.auto_translation[i]);
                        }
                    }
                }
            });
            
            return resultlist;
        }

        //通过post返回翻译
        public async Task<List<List<string>>> MT_Json_Post(string Url, List<List<string>> inputlist,string mtengine, string sourcelangcode, string targetlangcode,string pid,string key)
        {
            // Posts the [segid, source, target] rows as one JSON object, together with the engine,
            // language codes, PID, key and PublicElement.UUID. The returned list is converted back
            // into rows of the same shape.
            List<List<string>> resultlist = new List<List<string>>();
            List<MachineTrans> ls = new List<MachineTrans>();
            for(int i = 0; i < inputlist.Count; i++)
            {
                var mtrans = new MachineTrans();
                mtrans.Segid = inputlist[i][0];
                mtrans.Source = inputlist[i][1];
                mtrans.Target = inputlist[i][2];
                ls.Add(mtrans);
            }
            MTMetaData mt = new MTMetaData()
            {
                MT_Engine = mtengine,
                Source_Lang_Code = sourcelangcode,
                Target_Lang_Code = targetlangcode,
                PID = pid,
                Key = key,
                UUID = PublicElement.UUID,
                Machine_Trans = ls
            };
            JavaScriptSerializer jss = new JavaScriptSerializer();
            jss.MaxJsonLength = int.MaxValue;
            string jsonString = jss.Serialize(mt);
            await Task.Run(() =>
            {
                HttpWebRequest request = WebRequest.Create(Url) as HttpWebRequest;
                request.ContentType = "application/json";
                request.Method = "POST";
                using (StreamWriter writer = new StreamWriter(request.GetRequestStream()))
                {
                    writer.Write(jsonString);
                }
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                StreamReader sr1 = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                string retString = sr1.ReadToEnd();
                // A body starting with "Error:" is stored whole as the error text, and an empty
                // body is reported as an expired PID. Both cases return from the lambda before
                // deserializing, so resultlist stays empty.
                if (retString.StartsWith("Error:"))
                {
                    PublicElement.Errortext = retString;
                    return;
                }
                else if (retString=="")
                {
                    PublicElement.Errortext = "Expired, please change PID.";
                    return;
                }
                JavaScriptSerializer jss1 = new JavaScriptSerializer();
                var rls = jss1.Deserialize<List<MachineTrans>>(retString);
                for (int i = 0; i < rls.Count; i++)
                {
                    List<string> continuels = new List<string>();
                    continuels.Add(rls[i].Segid);
                    continuels.Add(rls[i].Source);
                    continuels.Add(rls[i].Target);
                    resultlist.Add(continuels);
                }             
            });
            return resultlist;
        }

        //通过post返回post的结果
        public async Task<string> Http_Post(string Url,string postDataStr)
        {
            // Posts postDataStr as a form-urlencoded body and returns the response text decoded as
            // UTF-8. The text is sent as given, so keys and values must already be URL-encoded.
            // Error statuses surface as a WebException from the awaited task.
            string retString = "";
            await Task.Run(() =>
            {
                byte[] byteArray = Encoding.UTF8.GetBytes(postDataStr);
                HttpWebRequest webReq = (HttpWebRequest)WebRequest.Create(new Uri(Url));
                webReq.Method = "POST";
                webReq.ContentType = "application/x-www-form-urlencoded";
                // ContentLength must be the UTF-8 byte count, not the character count: "a=é" is
                // three characters but four bytes.
                webReq.ContentLength = byteArray.Length;
                Stream newStream = webReq.GetRequestStream();
                newStream.Write(byteArray, 0, byteArray.Length);
                newStream.Close();
                HttpWebResponse response = (HttpWebResponse)webReq.GetResponse();
                StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                retString = sr.ReadToEnd();
            });
            return retString;
        }


        /// <summary>
        /// Zero-pads the key bytes up to the next multiple of 16 and leaves lengths already
        /// divisible by 16 unchanged. A 20-byte key becomes 32 bytes, with the original bytes first
        /// and twelve zero bytes after them. The resulting length decides the AES key size.
        /// </summary>
        private byte[] GetKey(byte[] keyBytes)
        {
            int basecount = 16;
            if (keyBytes.Length % basecount != 0)
            {
                int groups = keyBytes.Length / basecount +
                    (keyBytes.Length % basecount == 0 ? 0 : 1);
                byte[] newBytes = new byte[groups * basecount];
                BitConverter.ToInt32(newBytes, 0);
                Array.Copy(keyBytes, 0, newBytes, 0, keyBytes.Length);
                keyBytes = newBytes;
            }
            return keyBytes;
        }

        /// <summary>
        /// Encrypts the UTF-8 bytes of str with AES in ECB mode and PKCS7 padding, using the key
        /// from GetKey, and returns Base64 text. Null or empty input returns null before the key is
        /// used. AES_Decrypt with the same key string reverses it.
        /// </summary>
        public string AES_Encrypt(string str,string key)
        {
            if (string.IsNullOrEmpty(str)) return null;
            Byte[] toEncryptArray = Encoding.UTF8.GetBytes(str);
            RijndaelManaged rms = new RijndaelManaged
            {
                Key = GetKey(Encoding.UTF8.GetBytes(key)),
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            };

            ICryptoTransform cTransform = rms.CreateEncryptor();
            Byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }

        public string AES_Decrypt(string str, string key)
        {
            if (string.IsNullOrEmpty(str)) return null;
            // FromBase64String throws FormatException on text that is not Base64. A wrong key
            // usually fails the padding check with CryptographicException. Neither exception is
            // caught here.
            Byte[] toDecryptArray = Convert.FromBase64String(str);

            RijndaelManaged rms = new RijndaelManaged
            {
                Key = GetKey(Encoding.UTF8.GetBytes(key)),
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            };
            ICryptoTransform cTransform = rms.CreateDecryptor();
            Byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
            return Encoding.UTF8.GetString(resultArray);
        }

        /// <summary>
        /// Downloads NormalizerVersion.xml from PublicElement.Homepageurl and returns the text of
        /// the first Version element below an MTMetaData root, or an empty string. The lambda
        /// writes the captured result, which is returned only after the await.
        /// </summary>
        public async static Task<string> getNewVersion()
        {
            string result = "";
            Common common = new Common();
            await Task.Run(() =>
            {
                WebClient MyWebClient = new WebClient();
                Byte[] pageData;
                // No answer from the server leaves the result empty: the caller warns that the
                // latest version could not be determined.
                try { pageData = MyWebClient.DownloadData(PublicElement.Homepageurl + "/NormalizerVersion.xml"); }//从指定网站下载数据
                catch (WebException) { return; }
                string rspString = Encoding.UTF8.GetString(pageData);//如果获取网站页面采用的是UTF-8，则使用这句
                if (rspString != "")
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(rspString);
                    // SelectSingleNode("MTMetaData") on the document node matches only a root
                    // element of that name. A file with another root yields an empty result, and
                    // malformed XML throws XmlException out of the task.
                    XmlNode xn = doc.SelectSingleNode("MTMetaData");
                    if (xn != null)
                    {
                        result = common.getNodeValue(xn, "Version");
                    }
                }
            });
            return result;

        }

        /// <summary>
        /// Versions are compared component by component as numbers, so "1.2.10" counts as newer
        /// than "1.2.9", though a text comparison would say the opposite. new Version throws on
        /// text that is not a version, so an empty result from getNewVersion must be filtered out
        /// before this call.
        /// </summary>
        public bool isUpdateAvailable(string newversion)
        {
            string currentversion = Application.ProductVersion;
            Version thisver = new Version(currentversion);
            Version targetver = new Version(newversion);
            if (targetver.CompareTo(thisver) > 0)
            {
                return true;
            }
            return false;
        }

        public string getFoldername(string folderpath)
        {
            // Forward slashes become backslashes and every trailing separator is stripped, so
            // "C:/data/out//" becomes "C:\data\out". The whole normalized path is returned. The
            // loop compares against DirectorySeparatorChar, which is a backslash on Windows.
            folderpath = folderpath.Replace("/", "\\") ;
            while (folderpath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))//当最后一个字符是"分隔符"
            {
                folderpath = folderpath.Substring(0, folderpath.Length - 1);//去除最后一个字符
            }
            return folderpath;
        }

        public string GetUUID()
        {
            string result = "";
            // Reads SerialNumber from the Win32_OperatingSystem WMI class. If the query returns
            // several instances, the last one read wins; if it returns none, the result stays
            // empty.
            using (ManagementObjectSearcher mos = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem"))
            {
                foreach (ManagementObject mo in mos.Get())
                {
                    result = mo["SerialNumber"].ToString();
                }
            }
            return result;
        }

        /// <summary>
        /// Converts a 1-based column number into spreadsheet letters. Numbers up to 26 map straight
        /// to A to Z by adding 64 to reach the ASCII letter. Larger numbers are split into quotient
        /// and remainder, which are converted recursively in a base-26 scheme with no zero digit:
        /// 28 gives d=1 and m=2, so "A" + "B" = "AB".
        /// </summary>
        public static string ColumnAdress(int col)
        {
            if (col <= 26)  //26个英文字母范围内
            {
                return Convert.ToChar(col + 64).ToString();//将数字转换成字符串
            }
            else   //AA以上的列号
            {
                int d = col / 26;
                int m = col % 26;
                // A remainder of 0 means the last letter is Z. 52 splits into d=2, m=0, is
                // corrected to d=1, m=26, and becomes "AZ".
                if (m == 0)
                {
                    m = 26;
                    d -= 1;
                }
                return ColumnAdress(d) + ColumnAdress(m);//从最高位开始，转换成字符串
            }
        }

        /// <summary>
        /// Reverses ColumnAdress for upper-case letters. Each letter minus 64 is a digit from 1 to
        /// 26, and the digits are summed with rising powers of 26 from the right: "AB" gives 2*1 +
        /// 1*26 = 28.
        /// </summary>
        public static int ColumnNumber(string colAdress)
        {
            int[] digits = new int[colAdress.Length];
            for (int i = 0; i < colAdress.Length; i++)
            {
                digits[i] = Convert.ToInt32(colAdress[i]) - 64;
            }
            int mul = 1; int res = 0;
            for (int pos = digits.Length - 1; pos >= 0; pos--)
            {
                res += digits[pos] * mul;
                mul *= 26;
            }
            return res;  //返回res就可得列号
        }
        //根据dictationary的key得到value在dic中的序列
        public int getDictIndex(Dictionary<string,int> dict,string key)
        {
            // Returns the position of key in the order Keys enumerates, or -1 when the key is
            // absent; getStrDictIndex below does the same for string values. Each call copies all
            // the keys into a new array.
            return Array.IndexOf(dict.Keys.ToArray(), key);
        }

        public int getStrDictIndex(Dictionary<string, string> dict, string key)
        {
            return Array.IndexOf(dict.Keys.ToArray(), key);
        }

        /// <summary>
        /// Yields each start index of value in str without overlaps, because the search resumes
        /// after each hit: "aaaa" with "aa" yields 0 and 2, not 0, 1 and 2. The sequence is lazy,
        /// so the search reruns each time it is enumerated. IndexOf(string, int) compares using the
        /// current culture.
        /// </summary>
        public IEnumerable<int> AllIndexesOf(string str, string value)
        {
            if (String.IsNullOrEmpty(value))
                yield break;
            for (int index = 0; ; index += value.Length)
            {
                index = str.IndexOf(value, index);
                if (index == -1)
                    break;
                yield return index;
            }
        }

        /// <summary>
        /// Lists where shortst occurs in longst as 1-based start positions, each paired with the
        /// length of shortst. The field named endCharacterIndex holds that length. "abcabc" with
        /// "bc" gives starts 2 and 5, each with length 2.
        /// </summary>
        public List<TextPosition> getPlainPositionList(string longst,string shortst)
        {
            List<TextPosition> rl = new List<TextPosition>();
            if (!(longst.Length < shortst.Length))
            {
                var indexes = AllIndexesOf(longst, shortst);
                for (int i = 0; i < indexes.Count(); i++)
                {
                    TextPosition tp = new TextPosition();
                    tp.startCharacterIndex = indexes.ElementAt(i) + 1;
                    tp.endCharacterIndex = shortst.Length;
                    rl.Add(tp);
                }
            }
            return rl;
        }

        /// <summary>
        /// Returns the same shape as getPlainPositionList, but for regex matches, case-insensitive
        /// with Singleline: a 1-based start and the match length. Both queries are lazy, so each
        /// Count or ElementAt call repeats the matching.
        /// </summary>
        public List<TextPosition> getRegxPositionList(string longst,string pattern)
        {
            RegexOptions ro = RegexOptions.IgnoreCase | RegexOptions.Singleline;
            List<TextPosition> rl = new List<TextPosition>();
            Regex regex = new Regex(pattern, ro);
            var starts = from Match match in regex.Matches(longst)
                       select match.Index;
            var lengths = from Match match in regex.Matches(longst)
                       select match.Length;
            for (int i = 0; i < starts.Count(); i++)
            {
                TextPosition tp = new TextPosition();
                tp.startCharacterIndex = starts.ElementAt(i) + 1;
                tp.endCharacterIndex = lengths.ElementAt(i);
                rl.Add(tp);
            }
            return rl;
        }

        //判断传入值是否为数值（0-9或正负号）
        public bool IsInteger(string s)
        {
            // Accepts an optional + or - sign followed by digits: "-42" and "+7" pass, "4.2" and
            // "1e3" fail. Without Multiline the whole string must match, though $ still allows one
            // trailing newline.
            string pattern = @"^[-+]?\d+$";
            return Regex.IsMatch(s, pattern);
        }

        //结束传入名称的进程
        // Only processes without a window (instances left hidden) end; ones the user has open stay.
        public void killProcess(string processname)
        {
            Process[] processes = Process.GetProcessesByName(processname);
            foreach (Process process in processes)
            {
                // The Equals check keeps only exact, case-sensitive name matches among the
                // processes returned.
                if (process.ProcessName.Equals(processname) && process.MainWindowHandle == IntPtr.Zero)
                {
                    process.Kill();
                }
            }
        }

        //抽取完整的s1*s2内容项
        public List<List<string>> getItemList(List<string> list,int colnum)
        {
            // Splits each line on tabs and keeps the first colnum columns of lines that have at
            // least that many columns and a non-blank first column; extra columns are dropped.
            // With colnum 2, "a\tb\tc" gives ["a", "b"], while "\tb" and a line without a tab are
            // skipped.
            List<List<string>> returnlist = new List<List<string>>();
            //去除空白行和不满2列的项
            char[] splitchar = { '\t' };
            for(int i = 0; i < list.Count; i++)
            {
                string[] temp = list[i].Split(splitchar, StringSplitOptions.None);
                if (temp.Length >=colnum)
                {
                    if (temp[0].Trim() != "")
                    {
                        List<string> l = new List<string>();
                        for (int j = 0; j < colnum; j++)
                        {
                            l.Add(temp[j]);
                        }
                        returnlist.Add(l);
                    }
                }
            }
            return returnlist;
        }

        //转换16进制的字符串为RGB颜色
        public string ConvertHexColorToRGB(string hexcolor)
        {
            // ColorTranslator.FromHtml accepts "#RRGGBB" and named colours, so "#FF8000" gives
            // "255,128,0". Text it cannot parse throws.
            Color color = ColorTranslator.FromHtml(hexcolor);
            int R = Convert.ToInt16(color.R);
            int G = Convert.ToInt16(color.G);
            int B = Convert.ToInt16(color.B);
            return string.Format("{0},{1},{2}", R, G, B);
        }


        //下面部分为xml相关

        //读取xml配置文件内容
        public List<List<string>> LoadSetting(string xmlfile)
        {
            // Returns four rows, each starting with its group name. NofillColor and FuzzyColor
            // carry a font name and a colour, while Fuzzy_50_74_Color and MTColor also carry a
            // highlight value. Missing elements give empty strings, and a root other than config
            // gives an empty list. The MTColor colour value comes back exactly as stored, so a
            // value UpdateSetting encrypted is returned still encrypted.
            XmlDocument doc1 = new XmlDocument();
            doc1.Load(xmlfile);
            List<List<string>> returnlist = new List<List<string>>();
            XmlNode xnmain = doc1.SelectSingleNode("/config");
            if (xnmain != null)
            {
                //第一项，Nofill
                List<string> tempsl = new List<string>();
                string A_NoFill_FontName = getNodeValue(xnmain, "NofillColor/NofillFontName");
                string B_NoFill_FontColor = getNodeValue(xnmain, "NofillColor/NofillFontColor");               
                tempsl.Add("NofillColor");
                tempsl.Add(A_NoFill_FontName);
                tempsl.Add(B_NoFill_FontColor);
                returnlist.Add(tempsl);
                //第二项，Fuzzy
                tempsl = new List<string>();
                string A_Fuzzy_FontName = getNodeValue(xnmain, "FuzzyColor/FuzzyFontName");
                string B_Fuzzy_FontColor = getNodeValue(xnmain, "FuzzyColor/FuzzyFontColor");
                tempsl.Add("FuzzyColor");
                tempsl.Add(A_Fuzzy_FontName);
                tempsl.Add(B_Fuzzy_FontColor);
                returnlist.Add(tempsl);
                //第三项，50_74
                tempsl = new List<string>();
                string A_50_74_FontName = getNodeValue(xnmain, "Fuzzy_50_74_Color/Fuzzy_50_74_FontName");
                string B_50_74_FontColor = getNodeValue(xnmain, "Fuzzy_50_74_Color/Fuzzy_50_74_FontColor");
                string C_50_74_Highlight = getNodeValue(xnmain, "Fuzzy_50_74_Color/Fuzzy_50_74_Highlight");
                tempsl.Add("Fuzzy_50_74_Color");
                tempsl.Add(A_50_74_FontName);
                tempsl.Add(B_50_74_FontColor);
                tempsl.Add(C_50_74_Highlight);
                returnlist.Add(tempsl);
                //第四项，MT
                tempsl = new List<string>();
                string A_MT_FontName = getNodeValue(xnmain, "MTColor/MTFontName");
                string B_MT_FontColor = getNodeValue(xnmain, "MTColor/MTFontColor");
                string C_MT_highlight = getNodeValue(xnmain, "MTColor/MTHighlight");
                tempsl.Add("MTColor");
                tempsl.Add(A_MT_FontName);
                tempsl.Add(B_MT_FontColor);
                tempsl.Add(C_MT_highlight);
                returnlist.Add(tempsl);

            }
            return returnlist;
        }

        //更新xml文件的相应配置
        public bool UpdateSetting(string xmlfile,List<string> optionls)
        {
            // Writes one group's values. optionls is laid out like a LoadSetting row: the group
            // name, then the values, which are assigned to the group element's children by
            // position. The children in the file must therefore appear in the order font name,
            // colour, highlight, and a comment node among them shifts the positions. The file is
            // saved even when the name matches no group, and any exception, save included, shows a
            // message box and returns false.
            try
            {
                XmlDocument doc1 = new XmlDocument();
                doc1.Load(xmlfile);
                XmlNode xnmain = doc1.SelectSingleNode("/config");
                if (xnmain != null)
                {
                    if (optionls[0] == "NofillColor")
                    {
                        XmlNodeList nodeList = xnmain.ChildNodes;
                        foreach (XmlNode xn in nodeList)
                        {
                            if (xn.Name == optionls[0])
                            {
                                xn.ChildNodes[0].InnerText = optionls[1];
                                xn.ChildNodes[1].InnerText = optionls[2];
                            }
                        }
                    }
                    if (optionls[0] == "FuzzyColor")
                    {
                        XmlNodeList nodeList = xnmain.ChildNodes;
                        foreach (XmlNode xn in nodeList)
                        {
                            if (xn.Name == optionls[0])
                            {
                                xn.ChildNodes[0].InnerText = optionls[1];
                                xn.ChildNodes[1].InnerText = optionls[2];
                            }
                        }
                    }
                    if (optionls[0] == "Fuzzy_50_74_Color")
                    {
                        XmlNodeList nodeList = xnmain.ChildNodes;
                        foreach (XmlNode xn in nodeList)
                        {
                            if (xn.Name == optionls[0])
                            {
                                xn.ChildNodes[0].InnerText = optionls[1];
                                xn.ChildNodes[1].InnerText = optionls[2];
                                xn.ChildNodes[2].InnerText = optionls[3];
                            }
                        }
                    }
                    if (optionls[0] == "MTColor")
                    {
                        XmlNodeList nodeList = xnmain.ChildNodes;
                        foreach (XmlNode xn in nodeList)
                        {
                            if (xn.Name == optionls[0])
                            {
                                xn.ChildNodes[0].InnerText = optionls[1];
                                if (optionls[2].Trim() != "")
                                {
                                    // A non-blank MTColor colour is stored as Base64 AES text
                                    // under PublicElement.aeskey, while blank input is written
                                    // unchanged, so readers of this value must handle both forms.
                                    xn.ChildNodes[1].InnerText = AES_Encrypt(optionls[2], PublicElement.aeskey);
                                }
                                else
                                {
                                    xn.ChildNodes[1].InnerText = optionls[2];
                                }
                                xn.ChildNodes[2].InnerText = optionls[3];
                            }
                        }
                    }
                }
                doc1.Save(xmlfile);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the inner text of the first node matching xpath anywhere below genernal_node, or
        /// an empty string. The prefix applies the descendant axis only to the first step:
        /// "MTColor/MTFontName" finds an MTColor at any depth, then a direct MTFontName child.
        /// </summary>
        public string getNodeValue(XmlNode genernal_node, string xpath)
        {
            string rs = "";
            XmlNode xmlnode = genernal_node.SelectSingleNode("descendant::" + xpath);
            if (xmlnode != null)
            {
                rs = xmlnode.InnerText;
            }
            return rs;
        }

        /// <summary>
        /// Collects path and its subfolders down to maxLevel in depth-first pre-order, listing each
        /// folder before its contents. Called with (root, 0, 1), it returns root and its direct
        /// subfolders; the calls for grandchildren start at level 2 and return null, which is
        /// skipped. If currentLevel already exceeds maxLevel, the result is null rather than an
        /// empty array.
        /// </summary>
        public string[] FolderLookUp(string path, int currentLevel, int maxLevel)
        {
            if (currentLevel > maxLevel)
            {
                return null;
            }
            else
            {
                ArrayList subdir = new ArrayList();
                subdir.Add(path);
                foreach (string subpath in Directory.GetDirectories(path))
                {
                    string[] subsubdir = FolderLookUp(subpath, currentLevel + 1, maxLevel);
                    if (subsubdir != null)
                    {
                        foreach (string sub in subsubdir)
                            subdir.Add(sub);
                    }
                }
                return (string[])subdir.ToArray(typeof(string));
            }
        }


        //接下来是检查相关内容

        //伪翻译使用的替换替代函数
        //主要用于将传入的单词替换为特定字母字符串
        public string pesudoTranslate(string inputst,string mock)
        {
            // Replaces text with the first character of mock while leaving tags and digits in
            // place. With mock "x", "Ab 1<g>c" becomes "Xxx1<g>x". ASCII letters take mock's
            // upper- or lower-case form to match their own case. Every other character, spaces and
            // punctuation included, becomes mock's first character as given. mock must hold at
            // least one character.
            string rs = inputst;
            RegexOptions ro = RegexOptions.IgnoreCase | RegexOptions.Singleline;
            //With tags (<span xmlns="http://www.w3.org/1999/xhtml" class="Bold">, <g id="1">, <x id="2"/>),
            //only the text around them is replaced: each match is a text (group 1) and the tag after it (group 2)
            if (VerifyText(rs, @"<[^>]+>"))
            {
                string lastst = "";
                // The text after the last '>' is cut off and handled first, because the pair
                // pattern below matches only text that a tag follows; otherwise that trailing text
                // would stay untranslated.
                int lastindex = rs.LastIndexOf('>');
                lastst = rs.Substring(lastindex + 1, rs.Length - 1 - lastindex);
                lastst = PesudoTranslateReplaceTextString(lastst, mock);
                rs = rs.Substring(0, lastindex + 1);
                // Matches are consumed left to right, so the text between any two tags is handled
                // once and every tag is copied back unchanged.
                Regex reg1 = new Regex(@"(.*?)(<[^>]+>)", ro);
                rs = reg1.Replace(rs, m => PesudoTranslateReplaceTextRegx(m, mock));
                rs += lastst;
            }
            //没有的话直接对句子进行处理
            else
            {
                rs = PesudoTranslateReplaceTextString(rs, mock);
            }
            return rs;
        }

        private string PesudoTranslateReplaceTextRegx(Match m, string mock)
        {
            string targetmandatest = m.Value.ToString();
            string text = m.Groups[1].Value.ToString();
            // Entities are decoded first so that "&amp;" counts as one character, and the text is
            // re-encoded on return so it stays valid markup. "a&amp;b" with mock "x" gives "xxx",
            // not seven replaced characters.
            text = htmldecode(text);
            string tag = m.Groups[2].Value.ToString();
            // Digits fall into the empty first branch and are kept. [A-Z] and [a-z] are
            // case-sensitive and ASCII-only, so accented letters reach the last branch.
            char[] ss = text.ToCharArray();
            for (int i = 0; i < ss.Length; i++)
            {
                //如果是标签则略过
                if (VerifyText(ss[i].ToString(), @"\d"))
                {

                }
                else if (VerifyText(ss[i].ToString(), @"[A-Z]"))
                {
                    ss[i] = mock.ToUpper().ToCharArray()[0];                 
                }
                else if (VerifyText(ss[i].ToString(), @"[a-z]"))
                {
                    ss[i] = mock.ToLower().ToCharArray()[0];
                }
                else
                {
                    ss[i] = mock.ToCharArray()[0];
                }
            }
            text = new string(ss);
            if (targetmandatest != (htmlencode(text) + tag))
            {
                return (htmlencode(text) + tag);
            }
            return targetmandatest;
        }

        /// <summary>
        /// Applies the same per-character replacement to plain text. pesudoTranslate uses it for
        /// text with no tags and for the text after the last tag. It decodes entities first and
        /// encodes the result.
        /// </summary>
        private string PesudoTranslateReplaceTextString(string st,string mock)
        {
            string rs = st;
            rs = htmldecode(rs);
            char[] ss = rs.ToCharArray();
            for (int i = 0; i < ss.Length; i++)
            {
                //如果是标签则略过
                if (VerifyText(ss[i].ToString(), @"\d"))
                {

                }
                else if (VerifyText(ss[i].ToString(), @"[A-Z]"))
                {
                    ss[i] = mock.ToUpper().ToCharArray()[0];                  
                }
                else if (VerifyText(ss[i].ToString(), @"[a-z]"))
                {
                    ss[i] = mock.ToLower().ToCharArray()[0];
                }
                else
                {
                    ss[i] = mock.ToCharArray()[0];
                }
            }
            rs = new string(ss);
            return htmlencode(rs);
        }

        /// <summary>
        /// Encodes only &amp;, &lt; and &gt;, leaving quotes untouched, so the result suits element
        /// text but not attribute values. "a&lt;b" becomes "a&amp;lt;b"; if &amp; were replaced
        /// last, that would turn into "a&amp;amp;lt;b".
        /// </summary>
        public string htmlencode(string str)
        {
            if (str == null || str == "") return "";
            str = str.Replace("&", "&amp;");   //此语句必须在下面两句代码前面执行
            str = str.Replace("<", "&lt;");
            str = str.Replace(">", "&gt;");
            return str;
        }

        /// <summary>
        /// Reverses htmlencode. &amp;amp; is decoded last, so "&amp;amp;lt;" becomes "&amp;lt;",
        /// not "&lt;". Other entities such as &amp;quot; are left as they are.
        /// </summary>
        public string htmldecode(string str)
        {
            if (str == null || str == "") return "";
            str = str.Replace("&lt;", "<");
            str = str.Replace("&gt;", ">");
            str = str.Replace("&amp;", "&");
            return str;
        }

        public bool VerifyText(string targetst, string pattern)
        {
            // Singleline lets . cross line breaks. Matching is case-sensitive and unanchored, so
            // the pattern may match anywhere in targetst.
            RegexOptions ro = RegexOptions.Singleline;
            Regex reg1 = new Regex(pattern, ro);
            if (reg1.IsMatch(targetst))
            {
                return true;
            }
            return false;
        }

        public bool VerifyTextWithOption(string targetst, string pattern,RegexOptions options)
        {
            Regex reg1 = new Regex(pattern, options);
            if (reg1.IsMatch(targetst))
            {
                return true;
            }
            return false;
        }
        //获取文件类型
        public string getFileType(string inputst)
        {
            // Returns the second-to-last dot-separated part when there are at least three parts:
            // "report.docx.xlf" gives "docx", while "report.xlf" gives an empty string. Empty
            // parts are dropped first, so "a..b.c" counts as a, b, c and gives "b".
            string[] temp = inputst.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            if (!(temp.Length < 3))
            {
                return temp[temp.Length - 2];
            }
            return "";
        }

        public string getFileContent(string file)
        {
            // StreamReader detects a byte order mark and otherwise reads UTF-8; the whole file
            // comes back as one string.
            FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read);
            StreamReader sr = new StreamReader(fs);
            string content = sr.ReadToEnd();
            sr.Close();
            fs.Close();
            return content;
        }

        public void createFile(string file, string content)
        {
            // A StreamWriter opened with only a path overwrites the file and writes UTF-8 without
            // a byte order mark; createFileWithEncoding below lets the caller choose the encoding.
            using (StreamWriter sw = new StreamWriter(file))
            {
                sw.Write(content);
                sw.Close();
            }
        }

        public void createFileWithEncoding(string file, string content,Encoding enc)
        {
            using (StreamWriter sw = new StreamWriter(file,false,enc))
            {
                sw.Write(content);
                sw.Close();
            }
        }

        //添加内容到文件
        public void appendTextToFile(string file, string content)
        {
            // Appends content plus a newline, creating the file first when it is missing; the two
            // branches differ only in FileMode. FileShare.ReadWrite lets other handles read or
            // write the file while it is open here.
            if (File.Exists(file))
            {
                FileStream fs = new FileStream(file, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                StreamWriter sw = new StreamWriter(fs);
                sw.WriteLine(content);
                sw.Close();
                fs.Close();
            }
            else
            {
                FileStream fs = new FileStream(file, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                StreamWriter sw = new StreamWriter(fs);
                sw.WriteLine(content);
                sw.Close();
                fs.Close();
            }
        }

        public void createBackupFile(string oldfile)
        {
            // The old backup is deleted first because File.Copy without the overwrite flag throws
            // when the destination exists.
            string newfile = oldfile + ".bak";
            if (File.Exists(newfile))
            {
                File.Delete(newfile);
            }
            File.Copy(oldfile,newfile);
        }

        /// <summary>
        /// Prepends the UTF-8 byte order mark EF BB BF to a non-empty file that does not already
        /// start with it; empty files are left alone. The whole file is read into memory and then
        /// written back after the mark.
        /// </summary>
        public void addU8Bom(string file)
        {
            using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read))
            {
                BinaryReader br = new BinaryReader(fs,System.Text.Encoding.Default);
                var fsleft = Convert.ToInt32(fs.Length);
                if (fsleft > 0)
                {
                    byte[] bbef = br.ReadBytes(fsleft);
                    // The read handle is closed before reopening because it was opened with the
                    // default read-only sharing, which would block the write below.
                    fs.Close();
                    if (bbef[0] != 0xEF || bbef[1] != 0xBB || bbef[2] != 0xBF)
                    {
                        // OpenOrCreate writes from offset 0 without truncating. That is enough
                        // here, because the new content is the old bytes plus three more, so every
                        // old byte is overwritten.
                        StreamWriter sw = new StreamWriter(new FileStream(file, FileMode.OpenOrCreate));
                        byte[] bw = { 0xEF, 0xBB, 0xBF };
                        sw.BaseStream.Write(bw, 0, bw.Length);
                        sw.BaseStream.Write(bbef, 0, bbef.Length);
                        sw.Close();
                    }
                }
            }
        }
		
        /// <summary>
        /// Treats a file as text when none of its bytes is zero, scanning until the first zero byte
        /// or the end of the file; an empty file counts as text. UTF-16 text holding ASCII
        /// characters contains zero bytes, so it is reported as not text.
        /// </summary>
        public bool IsTextFile(string fileName)
        {
		    FileStream fs =new FileStream(fileName, FileMode.Open, FileAccess.Read); 
		    bool sign = true;    
		    try
		    {
		        int index = 0;     
		        int iLen = (int)fs.Length;
		        while (index < iLen && sign==true)         
		        {
		          byte temp = (byte)fs.ReadByte();  
		          sign = (temp != 0);             
		          index++;
		        }       
		      return sign;
		    }
		    catch (Exception ex)
		    {
		      throw ex;
		    }
		    finally
		    {
		        if (fs != null)
		        {
		            fs.Close();
		        }
		    }
        }

        /// <summary>
        /// Returns the file's lines in order, skipping blank and whitespace-only lines; the lines
        /// that are kept are not trimmed.
        /// </summary>
        public List<string> getEachLineFromFile(string file)
        {
            List<string> rs = new List<string>();
            FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read);
            StreamReader sr = new StreamReader(fs);
            string temp;
            while ((temp = sr.ReadLine()) != null)
            {
                if (temp.Trim() != "")
                {
                    rs.Add(temp);
                }
            }
            sr.Close();
            fs.Close();
            return rs;
        }
		
        /// <summary>
        /// Blank lines are kept here, unlike in getEachLineFromFile. ReadLine splits on \n, \r or
        /// \r\n, and a trailing line break adds no empty last line: "a\nb\n" gives ["a", "b"].
        /// </summary>
        public List<string> getEachLineFromString(string s)
        {
            List<string> rs = new List<string>();
            MemoryStream fs = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(s));
            StreamReader sr = new StreamReader(fs);
            string temp;
            while ((temp = sr.ReadLine()) != null)
            {
                rs.Add(temp);
            }
            return rs;
        }

        /// <summary>
        /// Counts lines the way getEachLineFromString splits them, so "a\r\nb" and "a\nb\n" both
        /// count 2.
        /// </summary>
        public int getLineAmountFromString(string s)
        {
            int rs = 0;
            MemoryStream fs = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(s));
            StreamReader sr = new StreamReader(fs);
            string temp = "";
            while ((temp = sr.ReadLine()) != null)
            {
                rs ++;
            }
            return rs;
        }

        /// <summary>
        /// Returns true only for a 200 response, so 201 or 204 give false. GetResponse throws
        /// WebException for error statuses and unreachable hosts, and those become false; redirects
        /// are followed first. A malformed url throws UriFormatException, which is not caught.
        /// </summary>
        public bool checkUrlVisit(string url)
        {
            try
            {
                HttpWebRequest request = System.Net.WebRequest.Create(url)
                as System.Net.HttpWebRequest;
                HttpWebResponse res = request.GetResponse()
                as System.Net.HttpWebResponse;
                if (res.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    return true;
                }
            }
            catch (WebException)
            {
                return false;
            }
            return false;
        }

        public Int32 GetRGBFromColor(Color color)
        {
            Byte r, g, b;
            r = color.R;
            g = color.G;
            b = color.B;
            // Packs the colour as 0x00BBGGRR with red in the low byte, the order of a Win32
            // COLORREF: R=0x12, G=0x34, B=0x56 gives 0x563412.
            return (r & 0xFF) | ((g & 0xFF) << 8) | ((b & 0xFF) << 16);
        }
        //return a form by its name
        public System.Windows.Forms.Form GetReflactForm(string formName)
        {
            // Returns the first open form whose class name equals formName, ignoring case, or
            // null. It matches the type name, not the form's Name property or caption.
            foreach (var form in System.Windows.Forms.Application.OpenForms)
            {
                if (form.GetType().Name.ToUpper() == formName.ToUpper())
                {
                    return form as Form;
                }
            }
            return null;
        }

        //Return the control from the form
        public System.Windows.Forms.Control GetControl(Form form, string controlName)
        {
            // Looks only when the form's class has an instance field with the given name, ignoring
            // case. Controls.Find then searches the whole control tree by Name and returns the
            // first hit. A control that has no matching field yields null.
            System.Reflection.FieldInfo[] fields = form.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            foreach (var field in fields)
            {
                if (field.Name.ToUpper() == controlName.ToUpper())
                {
                    Control[] arr = form.Controls.Find(controlName, true);
                    if (arr.Length > 0)
                        return arr[0];
                }
            }
            return null;
        }

        //移除tag
        public string StripTags(string inputst)
        {
            // Removes inline tags in three passes: first <g id=...> openers with ids of up to
            // twenty characters and bare <g>, then </g>, then any remaining <...>. The last pass
            // is lazy, so "a <b>x</b> c" becomes "a x c". A '<' with no later '>' stays.
            string rs = inputst;
            rs = Regex.Replace(rs, "<g* id=(\")?.{1,20}?(\")?>|<g*>", string.Empty, RegexOptions.Singleline);
            rs = Regex.Replace(rs, "</g>", string.Empty, RegexOptions.Singleline);
            rs = Regex.Replace(rs, "<.*?>", string.Empty, RegexOptions.Singleline);             
            return rs;
        }

        public string strictStripTags(string inputst)
        {
            string rs = inputst;
            // Runs the same passes as StripTags plus one for "g id=..." fragments that have lost
            // their '<'; readTMX uses it on both segment sides.
            rs = Regex.Replace(rs, "<g* id=(\")?.{1,20}?(\")?>|<g*>", string.Empty, RegexOptions.Singleline);
            rs = Regex.Replace(rs, @"g id=""(.{1,20}?)"">|g id='(.{1,20}?)'>", string.Empty, RegexOptions.Singleline);
            rs = Regex.Replace(rs, "</g>", string.Empty, RegexOptions.Singleline);
            rs = Regex.Replace(rs, "<.*?>", string.Empty, RegexOptions.Singleline);
            rs = Regex.Replace(rs, "<.*/>", string.Empty, RegexOptions.Singleline);
            return rs;
        }

        /// <summary>
        /// Returns the content of the first protected element in an XML fragment: its inner XML
        /// when includetag is true, its text otherwise. The listed namespace declarations are
        /// removed before parsing. The fragment is wrapped in &lt;root&gt; so that several
        /// top-level nodes still parse.
        /// </summary>
        public string mqStripTags(string inputst,bool includetag)
        {
            // rs takes the input before it is rewritten. A fragment without a protected element,
            // or one that fails to parse, therefore comes back exactly as passed in. A parse
            // failure also shows the fragment in a message box.
            string rs = inputst;

            try
            {
                inputst = RemoveNamespace(inputst);
                inputst = "<root>" + inputst + "</root>";
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(inputst);
                XmlNode xmlnode = doc.SelectSingleNode("//protected");
                if (xmlnode != null)
                {
                    if (includetag)
                    {
                        rs = xmlnode.InnerXml;
                    }
                    else
                    {
                        rs = xmlnode.InnerText;
                    }

                }
            }
            catch
            {
                MessageBox.Show(inputst.Replace("<root>", "").Replace("</root>", ""));
            }
            return rs;
        }

        public string RemoveNamespace(string inputst)
        {
            string rs = inputst;
            // Deletes the listed namespace declarations from start tags that carry attributes.
            // Each declaration is matched only as exact text, with the same prefix, quotes and
            // address. The space before a removed declaration stays.
            List<string> namespacelist = new List<string> {
                "xmlns:dcterms=\"http://purl.org/dc/terms/\"",
                "xmlns:dc=\"http://purl.org/dc/elements/1.1/\"",
                "xmlns=\"http://www.w3.org/1999/xhtml\"",
				"xmlns=\"http://docs.oasis-open.org/dita/ns/ditaarchversion\"",
				"xmlns:ditaarch=\"http://dita.oasis-open.org/architecture/2005/\"",
                
            };
            // Matches an element name of letters, digits, '-' and ':', then whitespace, then the
            // rest up to the first '>'. Only tags with attributes are visited, and text outside
            // tags is never touched.
            string pt1 = @"<[a-zA-Z0-9-:]*\s(.*?)>";
            RegexOptions ro = RegexOptions.Singleline;
            Regex reg1 = new Regex(pt1, ro);
            rs = reg1.Replace(rs, m => RemoveNamespace_ReplaceText(m, namespacelist));
            return rs;
        }

        //match evaluator function
        private static string RemoveNamespace_ReplaceText(Match m, List<string> namespacelist)
        {
            string rs = m.Value.ToString();
            string temp = rs;
            for (int i = 0; i < namespacelist.Count; i++)
            {
                temp = temp.Replace(namespacelist[i], "");
            }
            if ((rs != temp))
            {
                return temp;
            }
            return rs;
        }

        //提取match结果中某组的值
        public string extractText(string inputst,string pattern,int groupnum,RegexOptions options)
        {
            // Returns the given group of the first match, or an empty string when nothing matches.
            // A group that did not take part, or a number beyond the pattern's groups, also gives
            // an empty string.
            Regex reg1 = new Regex(pattern, options);
            string rs = "";
            Match m = reg1.Match(inputst);
            if (m.Success)
            {
                rs = m.Groups[groupnum].Value.ToString();
            }
            return rs;
        }

        //替换掉文本中特定字符
        public string CTReplaceTargetSegment(string inputst,bool addspace,string langpair)
        {
            // Rewrites target text for an editor format built on df and x_df tags. With addspace,
            // each space outside a tag and each literal %20 becomes a fixed df tag. For "EnJa" or
            // "JaEn", listed numeric character references are then swapped for fixed tags, one
            // rule at a time from the top. Other langpair values get only the space handling.
            string rs = inputst;
            if (addspace)
            {
                // The lookahead skips any space followed by non-angle characters and then '>',
                // which is a space inside a tag: in a b<x y="1"/> only the space between a and b
                // is replaced.
                rs = Regex.Replace(rs, @" (?![^<>]*>)", @"<df w=""276"" h=""0""/>");
                rs = Regex.Replace(rs, @"%20", @"<df w=""276"" h=""0""/>");
            }
            //En-Ja
            if (langpair == "EnJa")
            {
                // The references are matched as literal text, exactly as written with their
                // leading zeros. The same character written another way, or as the character
                // itself, is not replaced.
                rs = Regex.Replace(rs, @"&#x0000B;", @"<x_df w=""121"" h=""0"" st=""12"" asc=""2"" vm=""d8d8d8"" id=""13"" lightvm=""f4f4f4""/>");
                rs = Regex.Replace(rs, @"&#x00009;", @"<x_df w=""277"" h=""0"" relpos=""bl"" asc=""2"" vm=""d9d9d9"" id=""14"" lightvm=""f4f4f4""/>");
                rs = Regex.Replace(rs, @"&#x000B7;", "<df w=\"247\" h=\"0\" relpos=\"bl\" asc=\"2\" vm=\"d9d9d9\" id=\"15\" lightvm=\"f4f4f4\"/>");
                rs = Regex.Replace(rs, @"&#x000AD;", "<df w=\"247\" h=\"0\" relpos=\"bl\" asc=\"2\" vm=\"d9d9d9\" id=\"15\" lightvm=\"f4f4f4\"/>");
            }
            //Ja-En
            if (langpair == "JaEn")
            {
                // The JaEn list repeats three EnJa rules but has none for &#x00009;, so that
                // reference is left unchanged for this pair.
                rs = Regex.Replace(rs, @"&#x0000B;", @"<x_df w=""121"" h=""0"" st=""12"" asc=""2"" vm=""d8d8d8"" id=""13"" lightvm=""f4f4f4""/>");
                rs = Regex.Replace(rs, @"&#x0FF65;", "<df w=\"787\" h=\"0\" st=\"-108\" stva=\"82\" asc=\"43\" av=\"0\" va=\"-45\" alpwidth=\"800\" vm=\"d35400\" id=\"405\" lightvm=\"fac19a\"/>");
                rs = Regex.Replace(rs, @"&#x00300;", @"<df w=""486"" h=""0"" st=""-16"" stva=""-20"" asc=""43"" av=""2"" va=""-45"" alpwidth=""500"" vm=""d35400"" id=""411"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x000B7;", "<df w=\"247\" h=\"0\" relpos=\"bl\" asc=\"2\" vm=\"d9d9d9\" id=\"15\" lightvm=\"f4f4f4\"/>");
                rs = Regex.Replace(rs, @"&#x000AD;", "<df w=\"247\" h=\"0\" relpos=\"bl\" asc=\"2\" vm=\"d9d9d9\" id=\"15\" lightvm=\"f4f4f4\"/>");
                rs = Regex.Replace(rs, @"&#x000B0;", @"<df w=""585"" h=""0"" st=""-17"" stva=""-20"" asc=""43"" av=""2"" va=""-45"" alpwidth=""500"" vm=""d35400"" id=""412"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x02022;", @"<x_df w=""606"" h=""0"" relpos=""br"" asc=""2"" vm=""d9d9d9"" id=""499"" lightvm=""f4f4f4""/>");
                rs = Regex.Replace(rs, @"&#x02219;", @"<x_df w=""629"" h=""0"" relpos=""bl"" asc=""2"" vm=""d9d9d9"" id=""501"" lightvm=""f4f4f4""/>");
                rs = Regex.Replace(rs, @"&#x002DB;", @"<x_df w=""488"" h=""0"" relpos=""br"" asc=""2"" vm=""d9d9d9"" id=""903"" lightvm=""f4f4f4""/>");
                rs = Regex.Replace(rs, @"&#x000C6;", @"<x_df w=""1151"" h=""0"" st=""57"" asc=""2"" vm=""d8d8d8"" id=""980"" lightvm=""f4f4f4""/>");
                rs = Regex.Replace(rs, @"&#x000E6;", @"<x_df w=""1016"" h=""0"" st=""53"" asc=""2"" vm=""d8d8d8"" id=""984"" lightvm=""f4f4f4""/>");
                rs = Regex.Replace(rs, @"&#x000A6;", @"<x_df w=""322"" h=""0"" relpos=""bl"" asc=""2"" vm=""d9d9d9"" id=""987"" lightvm=""f4f4f4""/>");
                rs = Regex.Replace(rs, @"&#x000B9;", @"<x_df w=""397"" h=""0"" st=""-11"" asc=""2"" vm=""d8d8d8"" id=""988"" lightvm=""f4f4f4""/>");
                rs = Regex.Replace(rs, @"&#x000B2;", @"<x_df w=""415"" h=""0"" st=""-12"" asc=""2"" vm=""d8d8d8"" id=""991"" lightvm=""f4f4f4""/>");
                rs = Regex.Replace(rs, @"&#x000B3;", @"<x_df w=""379"" h=""0"" st=""-11"" stva=""7"" asc=""2"" vm=""d8d8d8"" id=""992"" lightvm=""f4f4f4""/>");
                rs = Regex.Replace(rs, @"&#x000CD;", @"<df w=""1423"" h=""0"" st=""315"" asc=""2"" av=""1"" va=""-84"" alpwidth=""489"" vm=""d35400"" id=""999"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x000C6;", @"<df w=""1151"" h=""0"" st=""318"" asc=""2"" av=""0"" va=""-84"" alpwidth=""489"" vm=""d35400"" id=""1000"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x000E6;", @"<df w=""1016"" h=""0"" st=""318"" asc=""2"" av=""0"" va=""-84"" alpwidth=""489"" vm=""d35400"" id=""1001"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x000CC;", @"<df w=""826"" h=""0"" st=""318"" asc=""2"" av=""2"" va=""-84"" alpwidth=""489"" vm=""d35400"" id=""1002"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x023;", @"<x_df w=""596"" h=""0"" st=""45"" asc=""2"" vm=""d8d8d8"" id=""1007"" lightvm=""f4f4f4""/>");
                rs = Regex.Replace(rs, @"&#x000F7;", @"<x_df w=""536"" h=""0"" st=""59"" asc=""2"" vm=""d8d8d8"" id=""1009"" lightvm=""f4f4f4""/>");
                rs = Regex.Replace(rs, @"&#x000C0;", @"<df w=""1224"" h=""0"" st=""487"" asc=""2"" av=""1"" va=""-84"" alpwidth=""487"" vm=""d35400"" id=""1010"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x00024;", @"<x_df w=""528"" h=""0"" st=""49"" asc=""2"" vm=""d9d9d9"" id=""1011"" lightvm=""f4f4f4""/>");
                rs = Regex.Replace(rs, @"&#x000C1;", @"<df w=""1213"" h=""0"" st=""488"" asc=""2"" av=""2"" va=""-84"" alpwidth=""488"" vm=""d35400"" id=""1014"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x000E7;", @"<x_df w=""510"" h=""0"" relpos=""bl"" asc=""2"" vm=""d9d9d9"" id=""1021"" lightvm=""f4f4f4""/>");
                rs = Regex.Replace(rs, @"&#x000C2;", @"<df w=""1213"" h=""0"" st=""488"" asc=""2"" av=""2"" va=""-84"" alpwidth=""488"" vm=""d35400"" id=""1022"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x000C4;", @"<df w=""1224"" h=""0"" st=""488"" asc=""2"" av=""0"" va=""-84"" alpwidth=""488"" vm=""d35400"" id=""1024"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x000C7;", @"<df w=""1207"" h=""0"" st=""487"" asc=""0"" av=""2"" va=""-84"" alpwidth=""487"" vm=""d35400"" id=""1028"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x000C9;", @"<df w=""1213"" h=""0"" st=""488"" asc=""2"" av=""2"" va=""-84"" alpwidth=""488"" vm=""d35400"" id=""1036"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x000C8;", @"<df w=""1224"" h=""0"" st=""488"" asc=""2"" av=""1"" va=""-84"" alpwidth=""488"" vm=""d35400"" id=""1037"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x000CA;", @"<df w=""1301"" h=""0"" st=""488"" asc=""2"" av=""2"" va=""-84"" alpwidth=""488"" vm=""d35400"" id=""1039"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x000CB;", @"<df w=""1213"" h=""0"" st=""488"" asc=""2"" av=""0"" va=""-84"" alpwidth=""488"" vm=""d35400"" id=""1049"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x000D1;", @"<df w=""1207"" h=""0"" st=""485"" asc=""2"" av=""0"" va=""-84"" alpwidth=""485"" vm=""d35400"" id=""1051"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x000D3;", @"<df w=""1192"" h=""0"" st=""477"" asc=""3"" av=""0"" va=""-73"" alpwidth=""477"" vm=""d35400"" id=""1056"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x000D4;", @"<df w=""1228"" h=""0"" st=""477"" asc=""3"" av=""0"" va=""-73"" alpwidth=""477"" vm=""d35400"" id=""1057"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x000D5;", @"<df w=""1209"" h=""0"" st=""5"" asc=""3"" av=""0"" va=""-73"" alpwidth=""477"" vm=""d35400"" id=""1058"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x000D6;", @"<df w=""1201"" h=""0"" st=""478"" asc=""3"" av=""0"" va=""-73"" alpwidth=""478"" vm=""d35400"" id=""1059"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x000D7;", @"<x_df w=""1146"" h=""0"" st=""118"" asc=""2"" vm=""d8d8d8"" id=""1060"" lightvm=""f4f4f4""/>");
                rs = Regex.Replace(rs, @"&#x000D8;", @"<x_df w=""1190"" h=""0"" st=""66"" asc=""2"" vm=""d8d8d8"" id=""1061"" lightvm=""f4f4f4""/>");
                rs = Regex.Replace(rs, @"&#x000DF;", @"<x_df w=""465"" h=""0"" st=""61"" asc=""2"" vm=""d8d8d8"" id=""1068"" lightvm=""f4f4f4""/>");
                rs = Regex.Replace(rs, @"&#x000E0;", @"<df w=""601"" h=""0"" asc=""2"" av=""1"" va=""-84"" alpwidth=""252"" vm=""d35400"" id=""1086"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x000E1;", @"<df w=""1018"" h=""0"" st=""549"" asc=""2"" av=""2"" va=""-84"" alpwidth=""252"" vm=""d35400"" id=""1090"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x000E2;", @"<df w=""580"" h=""0"" asc=""2"" av=""1"" va=""-84"" alpwidth=""252"" vm=""d35400"" id=""1100"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x000E3;", @"<df w=""580"" h=""0"" asc=""2"" av=""1"" va=""-84"" alpwidth=""252"" vm=""d35400"" id=""1104"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x000E4;", @"<df w=""614"" h=""0"" asc=""2"" av=""0"" va=""-84"" alpwidth=""252"" vm=""d35400"" id=""1114"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x000E5;", @"<df w=""609"" h=""0"" asc=""2"" av=""0"" va=""-84"" alpwidth=""252"" vm=""d35400"" id=""1120"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x000E7;", @"<df w=""609"" h=""0"" asc=""2"" av=""0"" va=""-84"" alpwidth=""252"" vm=""d35400"" id=""1130"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x000E8;", @"<df w=""568"" h=""0"" asc=""2"" av=""2"" va=""-84"" alpwidth=""231"" vm=""d35400"" id=""1140"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x000E9;", @"<df w=""568"" h=""0"" asc=""2"" av=""3"" va=""-84"" alpwidth=""231"" vm=""d35400"" id=""1142"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x000EA;", @"<df w=""535"" h=""0"" asc=""2"" av=""2"" va=""-84"" alpwidth=""231"" vm=""d35400"" id=""1150"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x000EB;", @"<df w=""553"" h=""0"" asc=""2"" av=""0"" va=""-84"" alpwidth=""231"" vm=""d35400"" id=""1160"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x000EC;", @"<df w=""622"" h=""0"" st=""-21"" stva=""-19"" asc=""43"" av=""3"" va=""-45"" alpwidth=""500"" vm=""d35400"" id=""1164"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x000ED;", @"<df w=""604"" h=""0"" st=""-20"" stva=""-19"" asc=""43"" av=""2"" va=""-45"" alpwidth=""500"" vm=""d35400"" id=""1166"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x000EE;", @"<df w=""535"" h=""0"" st=""-38"" stva=""-19"" asc=""43"" av=""2"" va=""-45"" alpwidth=""500"" vm=""d35400"" id=""1170"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x000EF;", @"<df w=""554"" h=""0"" st=""-25"" stva=""-19"" asc=""43"" av=""0"" va=""-45"" alpwidth=""500"" vm=""d35400"" id=""1174"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x000F2;", @"<df w=""609"" h=""0"" asc=""3"" av=""2"" va=""-73"" alpwidth=""241"" vm=""d35400"" id=""1180"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x000F4;", @"<df w=""623"" h=""0"" asc=""3"" av=""0"" va=""-73"" alpwidth=""241"" vm=""d35400"" id=""1182"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x000F5;", @"<df w=""604"" h=""0"" asc=""3"" av=""0"" va=""-73"" alpwidth=""241"" vm=""d35400"" id=""1183"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x000F7;", @"<df w=""671"" h=""0"" st=""-28"" stva=""20"" asc=""31"" av=""0"" va=""-33"" alpwidth=""500"" vm=""d35400"" id=""1185"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x000F8;", @"<df w=""634"" h=""0"" asc=""3"" av=""0"" va=""-73"" alpwidth=""241"" vm=""d35400"" id=""1187"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x000F9;", @"<df w=""624"" h=""0"" st=""-16"" stva=""-19"" asc=""33"" av=""2"" va=""-83"" alpwidth=""500"" vm=""d35400"" id=""1188"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x000FA;", @"<df w=""617"" h=""0"" st=""-16"" stva=""-19"" asc=""33"" av=""1"" va=""-83"" alpwidth=""500"" vm=""d35400"" id=""1190"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x000FB;", @"<df w=""608"" h=""0"" st=""-32"" stva=""-19"" asc=""33"" av=""0"" va=""-83"" alpwidth=""500"" vm=""d35400"" id=""1192"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x02020;", @"<x_df w=""570"" h=""0"" relpos=""bl"" asc=""2"" vm=""d9d9d9"" id=""1549"" lightvm=""f4f4f4""/>");
                rs = Regex.Replace(rs, @"&#x02021;", @"<x_df w=""570"" h=""0"" relpos=""bl"" asc=""2"" vm=""d9d9d9"" id=""1550"" lightvm=""f4f4f4""/>");
                rs = Regex.Replace(rs, @"&#x000ED;", @"<df w=""604"" h=""0"" st=""-20"" stva=""-19"" asc=""43"" av=""2"" va=""-45"" alpwidth=""500"" vm=""d35400"" id=""1166"" lightvm=""fac19a""/>");
                rs = Regex.Replace(rs, @"&#x020AC;", @"<x_df w=""732"" h=""0"" st=""41"" asc=""2"" vm=""d8d8d8"" id=""1554"" lightvm=""f4f4f4""/>");
                rs = Regex.Replace(rs, @"&#x02022;", @"<x_df w=""457"" h=""0"" relpos=""tl"" asc=""2"" vm=""d9d9d9"" id=""1555"" lightvm=""f4f4f4""/>");
                rs = Regex.Replace(rs, @"&#x02026;", @"<x_df w=""565"" h=""0"" relpos=""bl"" asc=""2"" vm=""d9d9d9"" id=""1558"" lightvm=""f4f4f4""/>");
                rs = Regex.Replace(rs, @"&#x0FB01;", @"<x_df w=""509"" h=""0"" st=""57"" asc=""2"" vm=""d8d8d8"" id=""1581"" lightvm=""f4f4f4""/>");
                rs = Regex.Replace(rs, @"&#x0FB02;", @"<x_df w=""512"" h=""0"" st=""50"" asc=""2"" vm=""d8d8d8"" id=""1582"" lightvm=""f4f4f4""/>");
                rs = Regex.Replace(rs, @"&#x0005E;", @"<x_df w=""536"" h=""0"" st=""59"" asc=""2"" vm=""d8d8d8"" id=""1619"" lightvm=""f4f4f4""/>");
                rs = Regex.Replace(rs, @"&#x00301;", @"<df w=""514"" h=""0"" st=""511"" stva=""134"" asc=""3"" av=""0"" va=""-558"" alpwidth=""506"" vm=""d8d8d8"" id=""1623"" lightvm=""f4f4f4""/>");
                rs = Regex.Replace(rs, @"&#x00302;", @"<df w=""326"" h=""0"" st=""320"" stva=""-75"" asc=""3"" av=""0"" va=""-558"" alpwidth=""320"" vm=""d8d8d8"" id=""1624"" lightvm=""f4f4f4""/>");
                rs = Regex.Replace(rs, @"&#x00303;", @"<df w=""464"" h=""0"" st=""322"" stva=""-247"" asc=""3"" av=""0"" va=""-602"" alpwidth=""921"" vm=""d8d8d8"" id=""1625"" lightvm=""f4f4f4""/>");
                rs = Regex.Replace(rs, @"&#x00308;", @"<df w=""488"" h=""0"" st=""490"" stva=""-315"" asc=""3"" av=""0"" va=""-591"" alpwidth=""908"" vm=""d8d8d8"" id=""1626"" lightvm=""f4f4f4""/>");
	        }
            return rs;
        }

        /// <summary>
        /// Marks where revisedtarget differs from target. Both texts are turned into character-code
        /// arrays and compared with Diff.DiffInt. The revised text is then copied out with each
        /// changed run wrapped in marker tags, and the deleted characters from target and the
        /// inserted ones from revisedtarget both appear. At the end the text is HTML-encoded, and
        /// only the closing markers survive, as df tags.
        /// </summary>
        public string encapsulateNewString(string revisedtarget,string target)
        {
string fixedtarget = revisedtarget;
int[] targetcodes = DiffCharCodes(target, false);
int[] fixedcodes = DiffCharCodes(fixedtarget, false);
// Each item's StartA and deletedA index into target, and its StartB and insertedB index into
// revisedtarget. startIndex tracks how much of the revised text has been copied so far.
var diffinfo = Diff.DiffInt(targetcodes, fixedcodes);
string finalstr = "";

int startIndex = 0;
for (int i = 0; i < diffinfo.Length; i++)
{
    Diff.Item d = diffinfo[i];
    // write context before the change
    while (startIndex < d.StartB && startIndex < fixedtarget.Length)
    {
        // Unchanged revised characters before the change are copied as they are; the Length check
        // stops copying at the end of the revised text.
        finalstr += fixedtarget[startIndex];
        startIndex++;
    }
    // Deleted characters come from the old target, so the output shows them in place next to the
    // inserted ones. Each run sits between an opening marker with va="1" and a closing marker with
    // va="-800".
    if (d.deletedA > 0)
    {
        finalstr += "<x_df w=\"1\" h=\"800\" va=\"1\" vm=\"cc0000\" id=\"1422\" lightvm=\"facccc\"/>";
        for (int j = 0; j < d.deletedA; j++)
        {
            finalstr += target[d.StartA + j];
        }
        finalstr += "<x_df w=\"1\" h=\"800\" va=\"-800\" vm=\"cc0000\" id=\"1422\" lightvm=\"facccc\"/>";
    }
    // Inserted characters are copied from the revised text up to StartB plus insertedB, which also
    // moves startIndex past the change.
    if (startIndex < (d.StartB + d.insertedB))
    {
        finalstr += "<x_df w=\"1\" h=\"800\" va=\"1\" vm=\"cc0000\" id=\"1422\" lightvm=\"facccc\"/>";
        while (startIndex < (d.StartB + d.insertedB))
        {
            finalstr += fixedtarget[startIndex];
            startIndex++;
        }
        finalstr += "<x_df w=\"1\" h=\"800\" va=\"-800\" vm=\"cc0000\" id=\"1422\" lightvm=\"facccc\"/>";
    }
}
while (startIndex < fixedtarget.Length)
{
    finalstr += fixedtarget[startIndex];
    startIndex++;
}
// Example, assuming the diff reports one replaced character at index 1 for "cat" to "cut": the
// string is c, opener, a, closer, opener, u, closer, t. Removing the openers leaves c, a, closer,
// u, closer, t.
finalstr = finalstr.Replace(@"<x_df w=""1"" h=""800"" va=""1"" vm=""cc0000"" id=""1422"" lightvm=""facccc""/>", "");
// HtmlEncode escapes the text and the closing markers alike. The next lines undo that for the
// markers, so the example becomes "ca" + df tag + "u" + df tag + "t", with any <, >, & and quotes
// in the text itself still encoded.
finalstr = System.Net.WebUtility.HtmlEncode(finalstr);
finalstr = finalstr.Replace(@"&lt;x_df ", @"<x_df ");
finalstr = finalstr.Replace(@"&lt;/df&gt;&lt;/x_df&gt;", @"</df></x_df>");
// Once its '<' is restored, the encoded closing marker can be recognized in full and is swapped
// for the df tag.
finalstr = finalstr.Replace(@"<x_df w=&quot;1&quot; h=&quot;800&quot; va=&quot;-800&quot; vm=&quot;cc0000&quot; id=&quot;1422&quot; lightvm=&quot;facccc&quot;/&gt;", @"<df h=""0"" asc=""2"" st=""891"" w=""0"" vm=""cc0000""  id=""1422"" lightvm=""facccc"" va=""-800""/>");
finalstr = finalstr.Replace(@"<x_df w=&quot;1&quot; h=&quot;800&quot; va=&quot;1&quot; vm=&quot;cc0000&quot; id=&quot;1422&quot; lightvm=&quot;facccc&quot;/&gt;", "");
return finalstr;

        }


        /// <summary>
        /// Maps each character to its UTF-16 code so the diff compares integers. With ignoreCase,
        /// the text is first upper-cased using the invariant culture, so "a" and "A" compare equal;
        /// encapsulateNewString passes false.
        /// </summary>
        private static int[] DiffCharCodes(string aText, bool ignoreCase)
        {
            if (ignoreCase) aText = aText.ToUpperInvariant();

            int[] codes = new int[aText.Length];

            for (int i = 0; i < aText.Length; i++)
                codes[i] = (int)aText[i];

            return codes;
        }
    }
}
