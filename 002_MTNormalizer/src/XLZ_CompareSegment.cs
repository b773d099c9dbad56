/*
 * Compares two zipped translation packages segment by segment and builds a text report of the
 * segments that differ, optionally with an edit distance for each one. CompareSegment extracts
 * each archive into a folder next to it, picks the content.json or content.jsonl inside, and pulls
 * key/value entries out of both with one regex. Entries are paired by position, and for each pair
 * with equal keys the segments found in the values are matched and compared, with one row per
 * segment appended to a shared StringBuilder. Option flags, the objective and the progress
 * reporter come from the Dispatcher2 base. The returned list holds the report text followed by the
 * running total of segments scanned.
 */
using System;
using System.Net;
using System.Text;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace MT_Normalizer
{
	/// <summary>
	/// CompareSegment resets none of the counters and buffers held in fields, so a second call on
	/// the same instance keeps appending to sb and resultls and keeps adding to validtunum and
	/// realtotalnum.
	/// </summary>
	public class XLZ_CompareSegment : Dispatcher2, ICompareSegment
	{
		Common common;
		/// <summary>
		/// Segment count of the group being scanned; it sets the progress step and is shown in the
		/// final status message.
		/// </summary>
		int totalnum;
		/// <summary>
		/// 1-based position of the current segment in its group, reset for each entry pair.
		/// </summary>
		int tunum;
		/// <summary>
		/// Row number for the report, counted across all groups and never reset here.
		/// </summary>
		int validtunum;
		String filename;
		/// <summary>
		/// Sum of totalnum over every group scanned, returned as the second result item.
		/// </summary>
		int realtotalnum;
		/// <summary>
		/// Singleline lets '.' cross newlines, but most patterns use [^\r\n] and so still stop at
		/// line ends.
		/// </summary>
		RegexOptions ro;
		char[] delimiters;
		StringBuilder sb;
		List<String> resultls;

		public XLZ_CompareSegment()
		{
			common = new Common();
			totalnum = 0;
			tunum = 0;
			validtunum = 0;
			realtotalnum = 0;
			ro = RegexOptions.IgnoreCase | RegexOptions.Singleline;
			// Used only in word mode to split text into tokens for the edit distance.
			delimiters = new char[] { ' ', '\r', '\n' };
			sb = new StringBuilder();
			resultls = new List<String>();
		}

		/// <summary>
		/// Returns [report, total] when both archives yield the same kind of content file; on a
		/// name conflict or a missing or mismatched content file it returns resultls without adding
		/// to it.
		/// </summary>
		public List<String> CompareSegment(String oldfile, String newfile)
		{
			this.filename = Path.GetFileName(oldfile);

			// The folder name is the archive path minus its extension, e.g. C:\a\job.xlz gives
			// C:\a\job; an existing file or folder there stops the run with a conflict warning
			// before anything is extracted.
			var oldfolder = Path.GetDirectoryName(oldfile) + @"\" + Path.GetFileNameWithoutExtension(oldfile);
			if ((Directory.Exists(oldfolder) || File.Exists(oldfolder)))
			{
				MessageBox.Show("已存在以下名稱之檔案或資料夾，或名稱未輸入：\r\n" + oldfile, "衝突！", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return resultls;
			}
			var newfolder = Path.GetDirectoryName(newfile) + @"\" + Path.GetFileNameWithoutExtension(newfile);
			if ((Directory.Exists(newfolder) || File.Exists(newfolder)))
			{
				MessageBox.Show("已存在以下名稱之檔案或資料夾，或名稱未輸入：\r\n" + newfile, "衝突！", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return resultls;
			}

			String old_f = "";
			String new_f = "";

			// The extracted folders are not removed here, so running again on the same archives
			// hits the conflict check above.
			ZipFile.ExtractToDirectory(oldfile, oldfolder);
			ZipFile.ExtractToDirectory(newfile, newfolder);

			// content.json is preferred when both files exist.
			if ((File.Exists(oldfolder + @"\content.json")))
			{
				old_f = oldfolder + @"\content.json";
			}
			else if ((File.Exists(oldfolder + @"\content.jsonl")))
			{
				old_f = oldfolder + @"\content.jsonl";
			}

			if ((File.Exists(newfolder + @"\content.json")))
			{
				new_f = newfolder + @"\content.json";
			}
			else if ((File.Exists(newfolder + @"\content.jsonl")))
			{
				new_f = newfolder + @"\content.jsonl";
			}

			// Both archives must give the same file name, so a json/jsonl mix produces no report.
			if (old_f != "" && new_f != "" && Path.GetFileName(old_f) == Path.GetFileName(new_f))
			{
				String oldcontent = common.getFileContent(old_f);
				String newcontent = common.getFileContent(new_f);
				if ((Path.GetFileName(old_f) == "content.json" || Path.GetFileName(old_f) == "content.jsonl"))
				{
					// Group 1 is the text value, used as the entry key; the whole match is kept as
					// the entry value.
					String matchA = "\"text\":\"([^\r\n]*?)\",\"locale\":\"([^\"]*?)\",\"cat\":{\"blIsTag\":0[^\r\n]*?\"src\":([^\r\n]*?),\"mStrId\":\"([^,]*?)\"";

					List<List<String>> old_rt = new List<List<String>>();
					MatchCollection oldmc = Regex.Matches(newcontent, matchA, ro);
					if ((oldmc != null))
					{
						foreach (Match m in oldmc)
						{
							String key = m.Groups[1].Value.ToString();
							String val = m.Groups[0].Value.ToString();

							// Cuts the span from cat through mStrId, so the stored value keeps the
							// text and locale fields.
							val = Regex.Replace(val, ",\"cat\":{\"blIsTag\":0[^\r\n]*?\"src\":[^\r\n]*?,\"mStrId\":\"[^,]*?\"", "", ro);

							// Each entry is a two-item list: [key, value].
							List<String> kv = new List<String>();
							kv.Add(key);
							kv.Add(val);

							old_rt.Add(kv);
						}
					}

					List<List<String>> new_rt = new List<List<String>>();
					MatchCollection newmc = Regex.Matches(oldcontent, matchA, ro);
					if ((newmc != null))
					{
						foreach (Match m in newmc)
						{
							String key = m.Groups[1].Value.ToString();
							String val = m.Groups[0].Value.ToString();

							val = Regex.Replace(val, ",\"cat\":{\"blIsTag\":0[^\r\n]*?\"src\":[^\r\n]*?,\"mStrId\":\"[^,]*?\"", "", ro);

							List<String> kv = new List<String>();
							kv.Add(key);
							kv.Add(val);

							new_rt.Add(kv);
						}
					}

					// Entries are paired by index, so the counts must match; otherwise no rows are
					// added, but the status and results below are still produced.
					if (old_rt.Count > 0 && old_rt.Count == new_rt.Count)
					{
						String tu_key_pattern = "\\{\"blIsTag\":0,\"count\":\\d+,\"id\":(\\d+),\"localets\":[^\r\n]*?,\"locale\":[^\r\n]*?\"text\":\"([^\r\n]*?)\"\\}";
						String seg_key_pattern = "<seg id=\"(OpenTM2GUID|ST1024759_0)_(\\d+)\">([^\r\n]*?)</seg>";
						String value_pattern = "XH1024759";

						if (compareobjective == OBJECTIVE_1)
						{
							if ((!calceditdistance))
							{
								// Header differs by mode; the edit-distance header records
								// targetbase.
								sb.Append("<html>\r\n");
								sb.Append("<title>" + oldfile + " VS " + newfile + "\r\n");
							}
							else if ((calceditdistance))
							{
								sb.Append("<!-- line-edit-distance: " + targetbase + " -->\r\n");
								sb.Append("<name>" + oldfile + " VS " + newfile + "\r\n");
							}

							for (int w = 0; w < old_rt.Count; w++)
							{
								// Restarts the position count so progress is reported per group.
								tunum = 0;
								String old_key = old_rt[w][0];
								String old_val = old_rt[w][1];
								String new_key = new_rt[w][0];
								String new_val = new_rt[w][1];

								// Pairs whose keys differ write nothing and add nothing to
								// realtotalnum.
								if (old_key == new_key)
								{
									if ((!calceditdistance))
									{
										sb.Append("<br /><br /><mark>" + WebUtility.HtmlEncode(old_key) + "\r\n");
									}
									else if ((calceditdistance))
									{
										sb.Append("<source xml:lang='ja'><file>" + WebUtility.HtmlEncode(old_key) + "\r\n");
									}

									// Holds [id, text] items from the first value so the second
									// value's segments can be looked up by id.
									List<List<String>> old_tust = new List<List<String>>();
									MatchCollection mc_old = Regex.Matches(old_val, tu_key_pattern, ro);
									if ((mc_old != null))
									{
										foreach (Match m2 in mc_old)
										{
											String tu_id = m2.Groups[2].Value.ToString();
											String text = m2.Groups[3].Value.ToString();

											// Only segments that pass both VerifyText checks are
											// recorded.
											if (common.VerifyText(text, seg_key_pattern) && common.VerifyText(text, value_pattern))
											{
												MatchCollection mc_2 = Regex.Matches(text, value_pattern, ro);
												if ((mc_2 != null))
												{
													List<String> s = new List<String>();
													String val = common.mqStripTags(mc_2[0].Groups[1].Value.ToString(), includetag);

													s.Add(tu_id);
													s.Add(val);
													old_tust.Add(s);
												}
											}
										}
									}

									mc_old = Regex.Matches(new_val, tu_key_pattern, ro);
									if ((mc_old != null))
									{
										// The total covers every match, including ones later
										// skipped, so progress and realtotalnum count them too.
										totalnum = mc_old.Count;
										realtotalnum += totalnum;
										foreach (Match m3 in mc_old)
										{
											tunum++;
											String tu_id = m3.Groups[2].Value.ToString();
											String text = m3.Groups[3].Value.ToString();

											if (common.VerifyText(text, seg_key_pattern) && common.VerifyText(text, value_pattern))
											{
												MatchCollection mc_2 = Regex.Matches(text, seg_key_pattern, ro);
												MatchCollection mc_3 = Regex.Matches(text, value_pattern, ro);
												String seg_id = common.mqStripTags(mc_2[0].Groups[1].Value.ToString(), includetag);
												String val = common.mqStripTags(mc_3[0].Groups[1].Value.ToString(), includetag);

												if ((seg_id.Trim() != ""))
												{
													String old_text = "";
													// Linear search taking the first item with the same
													// id; if none matches, old_text stays "" and the
													// segment is reported as changed unless val is also
													// empty.
													for (int i = 0; i < old_tust.Count; i++)
													{
														if (tu_id == old_tust[i][0])
														{
															old_text = old_tust[i][1];
															break;
														}
													}

													// Nothing in this method assigns distance, so the
													// last span of each row is empty.
													String distance = "";
													if (old_text != val)
													{
														validtunum++;
														if ((!calceditdistance))
														{
															sb.Append("<div><span>");
															sb.Append(validtunum + "</span> <span>");
															sb.Append(WebUtility.HtmlEncode(tu_id) + "</span> <span>");
															sb.Append(WebUtility.HtmlEncode(seg_id) + "</span> <span>");
															sb.Append(WebUtility.HtmlEncode(val) + "</span> <span>");
															sb.Append(WebUtility.HtmlEncode(old_text) + "</span> <span>");
															// Column built by encapsulateNewString from the
															// earlier and current text.
															sb.Append(common.encapsulateNewString(old_text, val) + "</span> <span>");
															sb.Append(distance);
															sb.Append("</span></div>\r\n");
														}
														else if ((calceditdistance))
														{
															//有些是需要忽略的
															//忽略英文字母
															//忽略標點符號
															//忽略阿拉伯數字
															if ((targetbase == TARGETBASE_CHARACTER))
															{
																// Stripping applies only to the strings passed to
																// the distance call; the displayed columns keep the
																// full text. For example, with digits ignored, "ab1"
																// and "ab2" both become "ab" before
																// ComputeCharacter.
																String st = val;
																String tt = old_text;
																if ((ignore_english_letter == "1"))
																{
																	st = Regex.Replace(st, "[a-zA-Z]", "");
																	tt = Regex.Replace(tt, "[a-zA-Z]", "");
																}
																if ((ignore_punctuation == "1"))
																{
																	st = Regex.Replace(st, "[~!@#$%^&*()_+`\\-={}|\\[\\]\\:\";\'<>\\?,\\./]", "");
																	tt = Regex.Replace(tt, "[~!@#$%^&*()_+`\\-={}|\\[\\]\\:\";\'<>\\?,\\./]", "");
																}
																if ((ignore_arabic_numeral == "1"))
																{
																	st = Regex.Replace(st, "[0-9]", "");
																	tt = Regex.Replace(tt, "[0-9]", "");
																}

																sb.Append("<div><span>");
																sb.Append(validtunum + "</span> <span>");
																sb.Append(WebUtility.HtmlEncode(tu_id) + "</span> <span>");
																sb.Append(WebUtility.HtmlEncode(seg_id) + "</span> <span>");
																sb.Append(WebUtility.HtmlEncode(val) + "</span> <span>");
																sb.Append(WebUtility.HtmlEncode(old_text) + "</span> <span>");
																sb.Append(common.encapsulateNewString(old_text, val) + "</span> <span>");
																sb.Append(LevenshteinDistance.ComputeCharacter(st, tt) + "</span> <span>");
																sb.Append(distance);
																sb.Append("</span></div>\r\n");
															}
															if ((targetbase == TARGETBASE_WORD))
															{
																// RemoveEmptyEntries drops blank tokens, e.g. "a
																// b\r\nc" splits into ["a","b","c"].
																String[] st = val.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
																String[] tt = old_text.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);

																sb.Append("<div><span>");
																sb.Append(validtunum + "</span> <span>");
																sb.Append(WebUtility.HtmlEncode(tu_id) + "</span> <span>");
																sb.Append(WebUtility.HtmlEncode(seg_id) + "</span> <span>");
																sb.Append(WebUtility.HtmlEncode(val) + "</span> <span>");
																sb.Append(WebUtility.HtmlEncode(old_text) + "</span> <span>");
																sb.Append(common.encapsulateNewString(old_text, val) + "</span> <span>");
																sb.Append(LevenshteinDistance.ComputeWord(st, tt) + "</span> <span>");
																sb.Append(distance);
																sb.Append("</span></div>\r\n");
															}
														}
													}
													else
													{
														// Unchanged segments get a row only when
														// includeidenticalseg is set, with "[identical]" in
														// the diff column; in this branch both modes write
														// the same row.
														if ((includeidenticalseg))
														{
															validtunum++;
															if ((!calceditdistance))
															{
																sb.Append("<div><span>");
																sb.Append(validtunum + "</span> <span>");
																sb.Append(WebUtility.HtmlEncode(tu_id) + "</span> <span>");
																sb.Append(WebUtility.HtmlEncode(seg_id) + "</span> <span>");
																sb.Append(WebUtility.HtmlEncode(val) + "</span> <span>");
																sb.Append(WebUtility.HtmlEncode(old_text));
																sb.Append("</span> <span>[identical]</span> <span>");
																sb.Append(distance);
																sb.Append("</span></div>\r\n");
															}
															else if ((calceditdistance))
															{
																sb.Append("<div><span>");
																sb.Append(validtunum + "</span> <span>");
																sb.Append(WebUtility.HtmlEncode(tu_id) + "</span> <span>");
																sb.Append(WebUtility.HtmlEncode(seg_id) + "</span> <span>");
																sb.Append(WebUtility.HtmlEncode(val) + "</span> <span>");
																sb.Append(WebUtility.HtmlEncode(old_text));
																sb.Append("</span> <span>[identical]</span> <span>");
																sb.Append(distance);
																sb.Append("</span></div>\r\n");
															}
														}
													}
												}
											}

											// Reports in tenths: with totalnum 30 the step is 3,
											// so tunum 3 shows "10%" and tunum 30 shows "100%";
											// with fewer than 10 segments the step is 0 and no
											// progress is shown, which also avoids a modulo by
											// zero.
											int step = totalnum / 10;
											if (step > 0)
											{
												if (tunum % step == 0)
												{
													SetStatusMessage((tunum / step).ToString() + "0%", tunum.ToString(), filename, progress);
												}
											}
										}
									}
								}
							}
						}
						else if ((compareobjective == OBJECTIVE_2))
						{
							sb.Append("<!DOCTYPE UTS>\r\n");
							sb.Append("<TITLE>" + oldfile + " VS " + newfile + "\r\n");

							// The same pattern as seg_key_pattern: group 1 is the id prefix, group
							// 2 the digits, group 3 the segment text.
							String music_key_pattern = "<seg id=\"(OpenTM2GUID|ST1024759_0)_(\\d+)\">([^\r\n]*?)</seg>";
							for (int w = 0; w < old_rt.Count; w++)
							{
								tunum = 0;

								String old_key = old_rt[w][0];
								String old_val = old_rt[w][1];
								String new_key = new_rt[w][0];
								String new_val = new_rt[w][1];

								// A plain list, matched to the second value by position rather
								// than by id.
								List<String> old_tust = new List<String>();

								if (old_key == new_key)
								{
									sb.Append("<TUGROUP KEY=\"" + WebUtility.HtmlEncode(old_key) + "\r\n");

									MatchCollection mc_old = Regex.Matches(old_val, music_key_pattern, ro);
									if ((mc_old != null))
									{
										foreach (Match m2 in mc_old)
										{
											// Stores group 2 of each match, the digit part of the
											// seg id.
											String val = common.mqStripTags(m2.Groups[2].Value.ToString(), includetag);
											old_tust.Add(val);
										}
									}

									mc_old = Regex.Matches(new_val, music_key_pattern, ro);
									if ((mc_old != null))
									{
										totalnum = mc_old.Count;
										realtotalnum += totalnum;
										foreach (Match m3 in mc_old)
										{
											tunum++;
											// tu_id is the prefix (group 1) and val the digit part
											// (group 2).
											String tu_id = m3.Groups[1].Value.ToString();
											String val = common.mqStripTags(m3.Groups[2].Value.ToString(), includetag);

											// A blank value is skipped, but tunum has already
											// advanced, so later segments stay aligned with
											// old_tust.
											if ((val.Trim() != ""))
											{
												// Pairs by position; if the first value has fewer
												// matches than the second, this index is out of
												// range and throws ArgumentOutOfRangeException.
												String new_text = old_tust[tunum - 1];
												if (new_text != val)
												{
													validtunum++;
													sb.Append("<div><span>");
													sb.Append(validtunum + "</span> <span>");
													sb.Append(WebUtility.HtmlEncode(tu_id) + "</span> <span>");
													sb.Append(WebUtility.HtmlEncode(val) + "</span> <span>");
													sb.Append(WebUtility.HtmlEncode(new_text) + "</span> <span>");
													sb.Append(common.encapsulateNewString(new_text, val));
													sb.Append("</span></div>\r\n");
												}
											}

											int step = totalnum / 10;
											if (step > 0)
											{
												if (tunum % step == 0)
												{
													SetStatusMessage((tunum / step).ToString() + "0%", tunum.ToString(), filename, progress);
												}
											}
										}
									}
								}
							}
						}
					}
					// totalnum here is the count of the last group scanned, not the overall total.
					SetStatusMessage("已完成", totalnum.ToString(), filename, progress);
					// Index 0 is the whole report text so far; index 1 is the running segment
					// total.
					resultls.Add(sb.ToString());
					resultls.Add(realtotalnum.ToString());
				}
			}

			return resultls;
		}
	}
}
