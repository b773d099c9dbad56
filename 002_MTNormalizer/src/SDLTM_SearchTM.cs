/*
 * Opens an .sdltm file as a SQLite database and reads the row count of translation_units. In
 * search mode (checktuamount false), it scans every unit's source or target segment, counts each
 * search item, reports progress about every tenth of the rows and adds a SearchTMReport entry when
 * any item was found. In amount mode, it reads a language pair from translation_unit_variants,
 * adds a TUAmountReport entry and writes a status line. Failures come back as exception text, and
 * success as an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Data.SQLite;
using System.Globalization;

namespace MT_Normalizer
{
    public class SDLTM_SearchTM : Dispatcher10, ISearchTM
    {
        private Common common = new Common();
        /// <summary>
        /// Group 1 is the content of each Value element; the lazy match stops at the first closing
        /// tag, and Singleline lets the content span lines.
        /// </summary>
        private string segpattern = @"<Value>(.*?)<\/Value>";
        private RegexOptions ro = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        /// <summary>
        /// Shown as the second status strip item during progress updates.
        /// </summary>
        private string filename = "";

        /// <summary>
        /// searchitems must be set, and in amount mode progress must hold two numbers joined by
        /// "~".
        /// </summary>
        public string SearchTM(string file)
        {
            int progresscounter;
            List<int> occurrencelist;
            string sourcesentence, targetsentence, sql;
            int i;
            StringBuilder segmenttext;
            MatchCollection mc;
            string[] progressstatus;
            
            try
            {
                // Holds one counter per search item, aligned by index with searchitems so the
                // report can pair them by position.
                occurrencelist = new List<int>();
                for (i = 0; i < searchitems.Count(); i++)
                {
                    occurrencelist.Add(0);
                }
                progresscounter = 0;

                filename = Path.GetFileName(file);

                var sqlconnection = new SQLiteConnection();
                sqlconnection.ConnectionString = new SQLiteConnectionStringBuilder { DataSource = file }.ConnectionString;
                sqlconnection.Open();

                var sqlcommand = sqlconnection.CreateCommand();

                sql = "SELECT count(*) FROM translation_units;";

                sqlcommand.CommandText = sql;

                // Reads the single count row; progresscounter becomes the total unit count, which
                // serves both as the progress denominator and as the reported amount.
                using (SQLiteDataReader dr = sqlcommand.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        progresscounter = dr.GetInt32(0);
                    }
                    dr.Close();
                }

                if (!checktuamount)
                {

                    // Updates come every estimate rows. Example: 250 rows gives estimate 25 and
                    // updates at 25, 50, … 225; 250 is skipped because it is not below 249. Under
                    // 10 rows gives 0, and then no updates are made.
                    int estimate = progresscounter / 10;
                    int current = 0;

                    // Set once any item is found in any row; it decides whether the file gets a
                    // report entry.
                    bool found = false;
                    sqlcommand.CommandText = "SELECT source_segment, target_segment FROM translation_units;";
                    using (SQLiteDataReader dr = sqlcommand.ExecuteReader())
                    {

                        while (dr.Read())
                        {
                            current++;

                            sourcesentence = dr.GetString(0);
                            targetsentence = dr.GetString(1);

                            // A row counts only when both segments hold a text element (<Value>), even
                            // though one search mode reads just one of them.
                            if ((common.VerifyTextWithOption(sourcesentence, segpattern, ro)) && (common.VerifyTextWithOption(targetsentence, segpattern, ro)))
                            {
                                // searchtype must equal one of these two literals exactly; any
                                // other value counts nothing, but rows are still read and progress
                                // is still shown.
                                if (searchtype == "Source Language")
                                {
                                    mc = Regex.Matches(sourcesentence, segpattern, ro);
                                    segmenttext = new StringBuilder();
                                    if (mc != null)
                                    {
                                        for (i = 0; i < mc.Count; i++)
                                        {
                                            // All text elements of the row are lowercased and
                                            // joined with a space, so a term is not counted across
                                            // two elements that were joined without a separator.
                                            segmenttext.Append(common.StripTags(mc[i].Groups[1].Value.ToString()).ToLower() + " ");
                                        }
                                    }


                                    for (i = 0; i < searchitems.Count(); i++)
                                    {
                                        // Occurrences are counted as split pieces minus one, so
                                        // "ab ab" split on "ab" gives 3 pieces and 2 hits. Items
                                        // are lowercased like the text.
                                        int occurrences = segmenttext.ToString().Split(new string[] { searchitems[i].Trim().ToLower()}, StringSplitOptions.None).Length - 1;
                                        if (occurrences > 0)
                                        {
                                            found = true;
                                            occurrencelist[i] += occurrences;
                                        }
                                    }
                                }
                                else if (searchtype == "Target Language")
                                {
                                    // Same as the source branch, but reads the target segment.
                                    mc = Regex.Matches(targetsentence, segpattern, ro);
                                    segmenttext = new StringBuilder();
                                    if (mc != null)
                                    {
                                        for (i = 0; i < mc.Count; i++)
                                        {
                                            segmenttext.Append(common.StripTags(mc[i].Groups[1].Value.ToString()).ToLower() + " ");
                                        }
                                    }
                                    

                                    for (i = 0; i < searchitems.Count(); i++)
                                    {
                                        int occurrences = segmenttext.ToString().Split(new string[] { searchitems[i].Trim().ToLower()}, StringSplitOptions.None).Length - 1;
                                        if (occurrences > 0)
                                        {
                                            found = true;
                                            occurrencelist[i] += occurrences;
                                        }
                                    }
                                }
                            }

                            // The estimate check keeps the modulo below from dividing by zero on
                            // small tables.
                            if((current > 0) && (estimate > 0))
                            {

                                if((current % estimate == 0) && (current < progresscounter - 1))
                                {
                                    // The ratio is shown as a percentage with one decimal in the
                                    // current culture; 25 of 250 gives 0.1, shown as ten percent.
                                    SetStatusMessage(((Convert.ToSingle(current) / Convert.ToSingle(progresscounter)).ToString("P1", CultureInfo.CurrentCulture)), filename, progress);
                                }
                            }
                        }
                        dr.Close();
                    }

                    // Written once after the scan, so the status also ends correctly when no
                    // intermediate update was made.
                    SetStatusMessage("1 00 %", filename, progress);

                    // Files with no hits add nothing. The entry holds this call's counter list and
                    // the dispatcher's searchitems list itself, not copies.
                    if (found)
                    {
                        SearchTMReportItem sti = new SearchTMReportItem();
                        sti.file = file;
                        sti.searchitems = searchitems;
                        sti.occurrences = occurrencelist;
                        SearchTMReport.SearchTMReportContent.Add(sti);
                    }
                }
                else
                {
                    // Both stay empty when the variants table has no rows.
                    string sourcelanguage = "";
                    string targetlanguage = "";

                    sql = "SELECT * FROM translation_unit_variants";


                    sqlcommand.CommandText = sql;

                    using (SQLiteDataReader dr = sqlcommand.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            // Columns are read by position from SELECT *, and each row overwrites
                            // the last, so the values come from the last row's first two columns.
                            while (dr.Read())
                            {
                                sourcelanguage = dr.GetString(0);
                                targetlanguage = dr.GetString(1);
                            }
                        }
                        dr.Close();
                    }

                    TUAmountReportItem tu = new TUAmountReportItem();
                    tu.file = file;
                    tu.sourcelanguage = sourcelanguage;
                    tu.targetlanguage = targetlanguage;
                    // The unit count from the first query, stored as text.
                    tu.tuamount = progresscounter.ToString();
                    TUAmountReport.TUAmountReportContent.Add(tu);

                    // Example: "3~5" gives 3 and 5. A value with fewer than two parts or
                    // non-numeric parts throws, and its text is returned below.
                    progressstatus = progress.Split(new[] { "~" }, StringSplitOptions.RemoveEmptyEntries);
                    int mycounter = Convert.ToInt32(progressstatus[0]);
                    int numberoflanguages = Convert.ToInt32(progressstatus[1]);

                    // The status line is updated only when the second number is positive.
                    if (numberoflanguages > 0)
                    {
                        SetStatusMessage("", filename, progress);
                    }
                }

            }
            catch(Exception ex)
            {
                // Every failure, including a missing table or a bad progress value, is returned as
                // text instead of thrown, so Run passes it back to its caller.
                return ex.ToString();
            }

            return "";
        }
    }
}
