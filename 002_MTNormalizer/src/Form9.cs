/*
 * Checks the Word, Excel and PowerPoint files at the top level of a folder against user check
 * points and an optional sentence-length limit, then writes a tab-separated report. The Run
 * handler gathers the folder, the check points, the style choices and the limit into fields,
 * clears the shared static VetContentReport list, and starts pv on a worker thread. For each file,
 * pv picks a handler class name by extension and passes it with all settings to a fresh
 * Dispatcher9. A non-empty result from a file becomes an error item in the same list. After the
 * last file, every item in the list is written to a timestamped UTF-8 text file in the checked
 * folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace MT_Normalizer
{
    /// <summary>
    /// Vet Content: checks the Word, Excel and PowerPoint files of a folder for check points and
    /// too-long sentences, marks the hits in the files and writes a report into the folder.
    /// </summary>
    public class Form9 : Form
    {
        // The handler class of each file extension.
        private static readonly Dictionary<string, string> classnames = new Dictionary<string, string>
        {
            { ".doc", "Word_VetContent" }, { ".docx", "Word_VetContent" },
            { ".xls", "Excel_VetContent" }, { ".xlsx", "Excel_VetContent" },
            { ".ppt", "PPT_VetContent" }, { ".pptx", "PPT_VetContent" }
        };

        /// <summary>
        /// Only files whose lowercased extension is a key of classnames, so the lookup in pv always
        /// succeeds.
        /// </summary>
        private string[] files;

        private StatusStrip statusstrip;

        private Common common;

        private string progress;

        /// <summary>
        /// Full path of the report file, built inside the checked folder.
        /// </summary>
        private string report;

        /// <summary>
        /// Each inner list holds a pattern and its kind, "Text" or "Regex"; the plain-text check
        /// points come first, then the regular expressions.
        /// </summary>
        private List<List<string>> checkpoints;

        private bool checkcharacterlimit;

        /// <summary>
        /// Whole number from 0 to 10000, taken from numericUpDown1; it is passed on together with
        /// checkcharacterlimit.
        /// </summary>
        private int characterlimit;

        /// <summary>
        /// Display text of comboBox1, a colour name or "None"; comboBox2 gives the same kind of
        /// value for long sentences.
        /// </summary>
        private string checkpointstylest;

        private string longsentencestylest;

        /// <summary>
        /// "Font" or "Highlight", the text of comboBox3.
        /// </summary>
        private string styletype;

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBox3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox comboBox2;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox comboBox3;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.NumericUpDown numericUpDown1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel2;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel3;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel4;

        public Form9()
        {
            common = new Common();
            InitializeComponent();
            //footer
            toolStripStatusLabel1.Alignment = ToolStripItemAlignment.Right;
            toolStripStatusLabel2.Alignment = ToolStripItemAlignment.Right;
            toolStripStatusLabel3.Alignment = ToolStripItemAlignment.Right;
            toolStripStatusLabel4.Alignment = ToolStripItemAlignment.Right;
            statusstrip = statusStrip1;
            // Preset indexes make the combo boxes' Text non-empty at Run: Red for check points,
            // Blue for long sentences, and Font.
            comboBox1.SelectedIndex = 0;
            comboBox2.SelectedIndex = 1;
            comboBox3.SelectedIndex = 0;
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
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.comboBox2 = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.comboBox3 = new System.Windows.Forms.ComboBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel3 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel4 = new System.Windows.Forms.ToolStripStatusLabel();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(150, 12);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(645, 20);
            this.textBox1.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(39, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Folder:";
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(620, 330);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(80, 25);
            this.button1.TabIndex = 14;
            this.button1.Text = "Run";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(715, 330);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(80, 25);
            this.button2.TabIndex = 15;
            this.button2.Text = "Close";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 45);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(190, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Plain text check points (one a line):";
            // 
            // textBox2
            // 
            this.textBox2.Location = new System.Drawing.Point(12, 65);
            this.textBox2.Multiline = true;
            this.textBox2.Name = "textBox2";
            this.textBox2.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox2.Size = new System.Drawing.Size(385, 150);
            this.textBox2.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(410, 45);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(250, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Regular expression check points (one a line):";
            // 
            // textBox3
            // 
            this.textBox3.Location = new System.Drawing.Point(410, 65);
            this.textBox3.Multiline = true;
            this.textBox3.Name = "textBox3";
            this.textBox3.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox3.Size = new System.Drawing.Size(385, 150);
            this.textBox3.TabIndex = 5;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 233);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(180, 13);
            this.label4.TabIndex = 6;
            this.label4.Text = "Mark check points with (None: bold):";
            // 
            // comboBox1
            // 
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Items.AddRange(new object[] {
            "Red",
            "Blue",
            "Green",
            "Yellow",
            "Cyan",
            "Black",
            "White",
            "None"});
            this.comboBox1.Location = new System.Drawing.Point(260, 230);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(120, 21);
            this.comboBox1.TabIndex = 7;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 263);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(180, 13);
            this.label5.TabIndex = 8;
            this.label5.Text = "Mark too-long sentences with (None: bold):";
            // 
            // comboBox2
            // 
            this.comboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox2.FormattingEnabled = true;
            this.comboBox2.Items.AddRange(new object[] {
            "Red",
            "Blue",
            "Green",
            "Yellow",
            "Cyan",
            "Black",
            "White",
            "None"});
            this.comboBox2.Location = new System.Drawing.Point(260, 260);
            this.comboBox2.Name = "comboBox2";
            this.comboBox2.Size = new System.Drawing.Size(120, 21);
            this.comboBox2.TabIndex = 9;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(410, 233);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(200, 13);
            this.label6.TabIndex = 10;
            this.label6.Text = "Colour the font or the highlight:";
            // 
            // comboBox3
            // 
            this.comboBox3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox3.FormattingEnabled = true;
            this.comboBox3.Items.AddRange(new object[] {
            "Font",
            "Highlight"});
            this.comboBox3.Location = new System.Drawing.Point(675, 230);
            this.comboBox3.Name = "comboBox3";
            this.comboBox3.Size = new System.Drawing.Size(120, 21);
            this.comboBox3.TabIndex = 11;
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(410, 262);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(230, 17);
            this.checkBox1.TabIndex = 12;
            this.checkBox1.Text = "Check sentence length, at most (characters):";
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.Location = new System.Drawing.Point(675, 260);
            this.numericUpDown1.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Size = new System.Drawing.Size(120, 20);
            this.numericUpDown1.TabIndex = 13;
            this.numericUpDown1.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.toolStripStatusLabel2,
            this.toolStripStatusLabel3,
            this.toolStripStatusLabel4});
            this.statusStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.statusStrip1.Location = new System.Drawing.Point(0, 378);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(810, 22);
            this.statusStrip1.TabIndex = 16;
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
            this.toolStripStatusLabel2.Size = new System.Drawing.Size(100, 17);
            // 
            // toolStripStatusLabel3
            // 
            this.toolStripStatusLabel3.AutoSize = false;
            this.toolStripStatusLabel3.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabel3.Name = "toolStripStatusLabel3";
            this.toolStripStatusLabel3.Size = new System.Drawing.Size(250, 17);
            // 
            // toolStripStatusLabel4
            // 
            this.toolStripStatusLabel4.AutoSize = false;
            this.toolStripStatusLabel4.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabel4.Name = "toolStripStatusLabel4";
            this.toolStripStatusLabel4.Size = new System.Drawing.Size(100, 17);
            // 
            // Form9
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(810, 400);
            this.Controls.Add(this.numericUpDown1);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.comboBox3);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.comboBox2);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.textBox3);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox1);
            this.Name = "Form9";
            this.Text = "Vet Content";
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Form9_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private async void button1_Click(object sender, EventArgs e)
        {
            string folder = textBox1.Text.Trim();
            if (!Directory.Exists(folder))
            {
                MessageBox.Show("The folder does not exist.", "Vet Content", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // GetFiles without options reads only the top directory; lowercasing the extension
            // lets "Plan.DOCX" match ".docx", while .txt reports from earlier runs never match.
            files = Directory.GetFiles(folder).Where(f => classnames.ContainsKey(Path.GetExtension(f).ToLower())).ToArray();
            checkpoints = new List<List<string>>();
            // Only completely empty lines are skipped, so a line of spaces still becomes a check
            // point.
            foreach (string line in textBox2.Lines.Where(l => l != ""))
            {
                checkpoints.Add(new List<string> { line, "Text" });
            }
            foreach (string line in textBox3.Lines.Where(l => l != ""))
            {
                checkpoints.Add(new List<string> { line, "Regex" });
            }
            checkcharacterlimit = checkBox1.Checked;
            characterlimit = (int)numericUpDown1.Value;
            checkpointstylest = comboBox1.Text;
            longsentencestylest = comboBox2.Text;
            styletype = comboBox3.Text;
            // The timestamp goes down to seconds, so runs made in different seconds write
            // different report files.
            report = Path.Combine(folder, "VetContentReport_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".txt");
            // The static list is cleared on the UI thread before the worker starts, so the report
            // holds only this run's items.
            VetContentReport.VetContentReportContent.Clear();
            button1.Enabled = false;
            await ProcessT();
            button1.Enabled = true;
            MessageBox.Show("Vet Content has finished. Report: " + report, "Vet Content", MessageBoxButtons.OK, MessageBoxIcon.Information);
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
            progress = "";
            for (int i = 0; i < files.Length; i++)
            {
                progress = (i + 1).ToString() + "/" + files.Length.ToString();
                Dispatcher9 dispatcher = new Dispatcher9();
                dispatcher.statusstrip = statusstrip;
                dispatcher.progress = progress;
                // The key is lowercased the same way as in the file filter.
                dispatcher.classname = classnames[Path.GetExtension(files[i]).ToLower()];
                dispatcher.checkpoints = checkpoints;
                dispatcher.checkcharacterlimit = checkcharacterlimit;
                dispatcher.characterlimit = characterlimit;
                dispatcher.checkpointstylest = checkpointstylest;
                dispatcher.longsentencestylest = longsentencestylest;
                dispatcher.styletype = styletype;
                string result = dispatcher.Run<string>(files[i]);
                // A handler returns the error text of a file it could not check: it goes into the report.
                if (result != "")
                {
                    // Only the trimmed first line of the result is kept: "Cannot open\n at ..."
                    // becomes "Cannot open"; page, sheet and cell are left unset.
                    VetContentReport.VetContentReportContent.Add(new VetContentReportItem { file = files[i], content = "", issues = new List<string> { result.Split('\n')[0].Trim() } });
                }
            }
            // Tab-separated, one line an item.
            StringBuilder text = new StringBuilder("File\tPage\tSheet\tCell\tContent\tIssues\r\n");
            foreach (VetContentReportItem item in VetContentReport.VetContentReportContent)
            {
                // Runs of tab, CR, LF, FF, VT or BEL in the content become one space, so
                // "a\r\n\tb" yields "a b" and one item stays on one report line; the issues are
                // joined with "; ".
                text.Append(string.Join("\t", item.file, item.page, item.sheet, item.cell, Regex.Replace(item.content, @"[\t\r\n\f\v\x07]+", " "), string.Join("; ", item.issues))).Append("\r\n");
            }
            // The report is written even when no file matched, and then it holds only the header
            // line.
            common.createFileWithEncoding(report, text.ToString(), Encoding.UTF8);
        }

        private void button2_Click(object sender, EventArgs e)
        {
            Dispose();
        }

        private void Form9_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+W closes the form, like the Close button.
            if (e.KeyCode == Keys.W && e.Modifiers == Keys.Control)
            {
                button2_Click(this, EventArgs.Empty);
            }
        }
    }
}
