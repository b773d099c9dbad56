/*
 * Searches the .sdltm files directly inside a folder for listed terms, or counts their translation
 * units instead, and writes one Excel report into that folder. button1_Click copies the settings
 * into fields, and pv runs on a worker thread through ProcessT, handing each file to a new
 * Dispatcher10. pv collects the first line of any error text. Per-file results reach pv only
 * through the static SearchTMReport and TUAmountReport lists, which pv clears at its start and
 * then turns into rows for SearchTMExcelCla.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace MT_Normalizer
{
    /// <summary>
    /// Uses the same borderless window, Resize hook and Ctrl+W close as Form1, but has three status
    /// labels instead of four.
    /// </summary>
    public class Form10 : Form
    {
        private string[] files;

        private StatusStrip statusstrip;

        private Common common;

        private string progress;

        private List<string> searchitems;

        /// <summary>
        /// Holds the selected item's text, "Source Language" or "Target Language", which is passed
        /// unchanged to each dispatcher.
        /// </summary>
        private string searchtype;

        /// <summary>
        /// When set, the run counts translation units instead of searching terms, and both the
        /// report's file name and its columns change.
        /// </summary>
        private bool checktuamount;

        /// <summary>
        /// The Excel report in the folder.
        /// </summary>
        private string report;

        /// <summary>
        /// The error texts the handler returned, one file each.
        /// </summary>
        private string errors;

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel2;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel3;

        public Form10()
        {
            common = new Common();
            InitializeComponent();
            //footer
            toolStripStatusLabel1.Alignment = ToolStripItemAlignment.Right;
            toolStripStatusLabel2.Alignment = ToolStripItemAlignment.Right;
            toolStripStatusLabel3.Alignment = ToolStripItemAlignment.Right;
            statusstrip = statusStrip1;
            comboBox1.SelectedIndex = 0;
            this.SizeChanged += new System.EventHandler(new Resize(this).Form_Resize);
        }

        #region dispose
        /// <summary>
        /// 使用されているリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel3 = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(130, 20);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(660, 21);
            this.textBox1.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 23);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "Folder:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 63);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(83, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "Search terms:";
            // 
            // textBox2
            // 
            this.textBox2.AcceptsReturn = true;
            this.textBox2.Location = new System.Drawing.Point(130, 60);
            this.textBox2.Multiline = true;
            this.textBox2.Name = "textBox2";
            this.textBox2.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox2.Size = new System.Drawing.Size(660, 150);
            this.textBox2.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 233);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(59, 12);
            this.label3.TabIndex = 4;
            this.label3.Text = "Search in:";
            // 
            // comboBox1
            // 
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Items.AddRange(new object[] {
            "Source Language",
            "Target Language"});
            this.comboBox1.Location = new System.Drawing.Point(130, 230);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(200, 20);
            this.comboBox1.TabIndex = 5;
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(360, 232);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(240, 16);
            this.checkBox1.TabIndex = 6;
            this.checkBox1.Text = "Count translation units instead";
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(600, 270);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(90, 27);
            this.button1.TabIndex = 7;
            this.button1.Text = "Run";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(700, 270);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(90, 27);
            this.button2.TabIndex = 8;
            this.button2.Text = "Close";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.toolStripStatusLabel2,
            this.toolStripStatusLabel3});
            this.statusStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.statusStrip1.Location = new System.Drawing.Point(0, 378);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(810, 22);
            this.statusStrip1.TabIndex = 9;
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.AutoSize = false;
            this.toolStripStatusLabel1.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(100, 17);
            // 
            // toolStripStatusLabel2
            // 
            this.toolStripStatusLabel2.AutoSize = false;
            this.toolStripStatusLabel2.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
            this.toolStripStatusLabel2.Size = new System.Drawing.Size(300, 17);
            // 
            // toolStripStatusLabel3
            // 
            this.toolStripStatusLabel3.AutoSize = false;
            this.toolStripStatusLabel3.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabel3.Name = "toolStripStatusLabel3";
            this.toolStripStatusLabel3.Size = new System.Drawing.Size(100, 17);
            // 
            // Form10
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(810, 400);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.Name = "Form10";
            this.Text = "Search TM";
            this.KeyPreview = true;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Form10_KeyDown);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private async void button1_Click(object sender, EventArgs e)
        {
            statusstrip.Items[0].Text = "";
            statusstrip.Items[1].Text = "";
            statusstrip.Items[2].Text = "";
            string folder = common.getFoldername(textBox1.Text.Trim());
            if (!Directory.Exists(folder))
            {
                MessageBox.Show("The folder does not exist.", "Search TM", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Only the folder itself is searched, not its subfolders, unlike Form1's recursive
            // scan.
            files = Directory.GetFiles(folder, "*.sdltm");
            // Blank and whitespace-only lines are dropped, but the kept terms are not trimmed.
            searchitems = textBox2.Lines.Where(s => s.Trim() != "").ToList();
            searchtype = comboBox1.SelectedItem.ToString();
            checktuamount = checkBox1.Checked;
            // The prefix tells the two report kinds apart, and the 14-digit yyyyMMddHHmmss stamp
            // keeps runs made in different seconds from overwriting each other.
            report = Path.Combine(folder, (checktuamount ? "TUAmountReport_" : "SearchTMReport_") + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xlsx");
            // Reset on every run, because pv keeps appending to it.
            errors = "";
            button1.Enabled = false;
            await ProcessT();
            button1.Enabled = true;
            // ProcessT catches any exception, so this message also appears after a failed run.
            MessageBox.Show(errors == "" ? "Search TM has finished." : "Search TM has finished. Errors:\n" + errors, "Search TM", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private async Task ProcessT()
        {
            try
            {
                await Task.Run(new Action(pv));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void pv()
        {
            // The handlers add their rows to these process-wide reports.
            SearchTMReport.SearchTMReportContent.Clear();
            TUAmountReport.TUAmountReportContent.Clear();
            for (int i = 0; i < files.Length; i++)
            {
                // For example, the second of five files gives "2~5".
                progress = (i + 1).ToString() + "~" + files.Length.ToString();
                Dispatcher10 dispatcher = new Dispatcher10();
                dispatcher.statusstrip = statusstrip;
                dispatcher.progress = progress;
                dispatcher.searchitems = searchitems;
                dispatcher.searchtype = searchtype;
                dispatcher.checktuamount = checktuamount;
                // A non-empty result is the handler's error text.
                string result = dispatcher.Run<string>(files[i]);
                if (result != "")
                {
                    // Only the first line of an error text is kept, with the file path in front of
                    // it.
                    errors += files[i] + ": " + result.Split('\n')[0] + "\n";
                }
            }
            // The rows of the Excel report, headed by the row its pivot table takes its fields from.
            List<List<string>> rows = new List<List<string>>();
            if (checktuamount)
            {
                rows.Add(new List<string> { "File", "Languages", "Translation Units" });
                // Adds one row per report item, with the language pair joined as "source >
                // target".
                foreach (TUAmountReportItem item in TUAmountReport.TUAmountReportContent)
                {
                    rows.Add(new List<string> { item.file, item.sourcelanguage + " > " + item.targetlanguage, item.tuamount });
                }
            }
            else
            {
                rows.Add(new List<string> { "File", "Search Term", "Occurrences" });
                foreach (SearchTMReportItem item in SearchTMReport.SearchTMReportContent)
                {
                    // searchitems and occurrences are read as parallel lists, where the j-th count
                    // belongs to the j-th term, so both must have the same length.
                    for (int j = 0; j < item.searchitems.Count; j++)
                    {
                        rows.Add(new List<string> { item.file, item.searchitems[j], item.occurrences[j].ToString() });
                    }
                }
            }
            // With no .sdltm files, the report is still written, holding only the header row.
            SearchTMExcelCla excel = new SearchTMExcelCla();
            excel.resultls = rows;
            excel.file = report;
            // The path was fixed in button1_Click, so the workbook is written into the searched
            // folder.
            excel.CreateExcelFile();
        }

        private void button2_Click(object sender, EventArgs e)
        {
            Dispose();
        }

        private void Form10_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.W && e.Modifiers == Keys.Control)
            {
                button2_Click(this, EventArgs.Empty);
            }
        }
    }
}
