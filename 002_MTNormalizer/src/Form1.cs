/*
 * Reads the run settings from the form, gathers the matching files under the chosen folder, and
 * then processes them one at a time on a worker thread. For each file, pv passes the settings to a
 * new Dispatcher1 and hands the returned text to SaveResult. The settings reach pv only through
 * fields that button1_Click fills, so those fields must be set before ProcessT starts. The window
 * has no border, Resize is hooked to SizeChanged, and Ctrl+W closes the form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace MT_Normalizer
{
    /// <summary>
    /// MT Normalize: normalizes the machine-translated targets of the SDLXLIFF, MXLIFF, MQXLIFF,
    /// TMX and XLZ files of a folder and its subfolders, with the rules of a custom file or, without
    /// one, the space marks and the language pair's entity marks.
    /// </summary>
    public class Form1 : Form
    {
        /// <summary>
        /// Compared with the lower-cased extension of each path, so every entry must stay lower
        /// case; for example "A.SDLXLIFF" gives ".sdlxliff", which matches.
        /// </summary>
        private static readonly string[] extensions = new string[] { ".sdlxliff", ".mxliff", ".mqxliff", ".tmx", ".xlz" };

        private string[] files;

        private StatusStrip statusstrip;

        private Common common;

        private string progress;

        private bool addspace;

        private string langpair;

        private string customfile;

        /// <summary>
        /// Both lists are created again on every run, and they stay empty when the custom file box
        /// is blank.
        /// </summary>
        private List<string> replaceitems;

        private List<string> exceptionitems;

        private bool skiplockedseg;

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.CheckBox checkBox2;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel2;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel3;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel4;

        public Form1()
        {
            common = new Common();
            InitializeComponent();
            //footer
            toolStripStatusLabel1.Alignment = ToolStripItemAlignment.Right;
            toolStripStatusLabel2.Alignment = ToolStripItemAlignment.Right;
            toolStripStatusLabel3.Alignment = ToolStripItemAlignment.Right;
            toolStripStatusLabel4.Alignment = ToolStripItemAlignment.Right;
            // Dispatchers get this StatusStrip, and button1_Click reaches its four labels by index
            // 0 to 3, in the order the designer added them.
            statusstrip = statusStrip1;
            // Starts on "None", which button1_Click turns into an empty language pair.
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
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel3 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel4 = new System.Windows.Forms.ToolStripStatusLabel();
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
            this.button1.Location = new System.Drawing.Point(620, 160);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(80, 25);
            this.button1.TabIndex = 8;
            this.button1.Text = "Run";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(715, 160);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(80, 25);
            this.button2.TabIndex = 9;
            this.button2.Text = "Close";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 45);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(130, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Custom file (optional):";
            // 
            // textBox2
            // 
            this.textBox2.Location = new System.Drawing.Point(150, 42);
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new System.Drawing.Size(645, 20);
            this.textBox2.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 75);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(80, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Language pair:";
            // 
            // comboBox1
            // 
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Items.AddRange(new object[] {
            "None",
            "EnJa",
            "JaEn"});
            this.comboBox1.Location = new System.Drawing.Point(150, 72);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(120, 21);
            this.comboBox1.TabIndex = 5;
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(12, 105);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(250, 17);
            this.checkBox1.TabIndex = 6;
            this.checkBox1.Text = "Turn spaces into space marks (no custom file)";
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // checkBox2
            // 
            this.checkBox2.AutoSize = true;
            this.checkBox2.Checked = true;
            this.checkBox2.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox2.Location = new System.Drawing.Point(12, 130);
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new System.Drawing.Size(140, 17);
            this.checkBox2.TabIndex = 7;
            this.checkBox2.Text = "Skip locked segments";
            this.checkBox2.UseVisualStyleBackColor = true;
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
            this.statusStrip1.TabIndex = 10;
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
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(810, 400);
            this.Controls.Add(this.checkBox2);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox1);
            this.Name = "Form1";
            this.Text = "MT Normalize";
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Form1_KeyDown);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private async void button1_Click(object sender, EventArgs e)
        {
            // Clears text that the previous run left in the four labels.
            statusstrip.Items[0].Text = "";
            statusstrip.Items[1].Text = "";
            statusstrip.Items[2].Text = "";
            statusstrip.Items[3].Text = "";
            string folder = textBox1.Text.Trim();
            if (!Directory.Exists(folder))
            {
                MessageBox.Show("The folder does not exist.", "MT Normalize", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // A blank box means no custom file; a path that does not exist stops the run before
            // any file is listed or changed.
            customfile = textBox2.Text.Trim();
            replaceitems = new List<string>();
            exceptionitems = new List<string>();
            if (customfile != "")
            {
                if (!File.Exists(customfile))
                {
                    MessageBox.Show("The custom file does not exist.", "MT Normalize", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // Rule lines are "find<TAB>replace<TAB>REP|REGEX"; a line without a tab is an exception item.
                foreach (string line in common.getEachLineFromFile(customfile))
                {
                    if (line.Contains('\t'))
                        replaceitems.Add(line);
                    else
                        exceptionitems.Add(line);
                }
            }
            addspace = checkBox1.Checked;
            // For example, "EnJa" is passed on as its text, while "None" at index 0 becomes "".
            langpair = comboBox1.SelectedIndex == 0 ? "" : comboBox1.Text;
            skiplockedseg = checkBox2.Checked;
            // Looks through all subfolders; Path.GetExtension keeps the dot, so "a.TMX" gives
            // ".TMX", which is lowered to ".tmx".
            files = Directory.EnumerateFiles(folder, "*", SearchOption.AllDirectories).Where(f => extensions.Contains(Path.GetExtension(f).ToLower())).ToArray();
            // Stays disabled while the worker runs, so a second click cannot rewrite the fields
            // that pv is reading.
            button1.Enabled = false;
            await ProcessT();
            button1.Enabled = true;
            // Also shown after a failure, because ProcessT catches the exception and reports it
            // first.
            MessageBox.Show("MT Normalize has finished.", "MT Normalize", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private async Task ProcessT()
        {
            try
            {
                // pv runs on a thread-pool thread; the await resumes on the UI thread, so the
                // catch's MessageBox and the rest of button1_Click run there.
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
                Dispatcher1 dispatcher = new Dispatcher1();
                dispatcher.statusstrip = statusstrip;
                dispatcher.addspace = addspace;
                dispatcher.langpair = langpair;
                dispatcher.customfile = customfile;
                dispatcher.replaceitems = replaceitems;
                dispatcher.exceptionitems = exceptionitems;
                dispatcher.skiplockedseg = skiplockedseg;
                dispatcher.progress = progress;
                string result = dispatcher.Run<string>(files[i]);
                // An empty result leaves the file's content unchanged.
                SaveResult(files[i], result);
            }
        }

        /// <summary>
        /// Writes a non-empty result over the file after a backup. An .xlz gets the result as the
        /// document.xlf of the folder the handler extracted it to, is zipped again from that
        /// folder, and the folder is removed.
        /// </summary>
        public void SaveResult(string file, string result)
        {
            bool xlz = Path.GetExtension(file).ToLower() == ".xlz";
            // This is the folder next to the file with the file's name, so "a.xlz" maps to a
            // folder "a" beside it.
            string xlzfolder = Path.Combine(Path.GetDirectoryName(file), Path.GetFileNameWithoutExtension(file));
            if (result != "")
            {
                // Called before anything is overwritten.
                common.createBackupFile(file);
                if (xlz)
                {
                    common.createFile(Path.Combine(xlzfolder, "document.xlf"), result);
                    // ZipFile.CreateFromDirectory throws if the target file already exists, so the
                    // old archive is removed first.
                    File.Delete(file);
                    ZipFile.CreateFromDirectory(xlzfolder, file);
                }
                else
                {
                    common.createFile(file, result);
                }
            }
            // Runs whatever the result, so an .xlz with an empty result still has its folder
            // removed.
            if (xlz && Directory.Exists(xlzfolder))
            {
                Directory.Delete(xlzfolder, true);
            }
        }

        private void button2_Click(object sender, EventArgs e)
        {
            Dispose();
        }

        private void Form1_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+W acts like the close button.
            if (e.KeyCode == Keys.W && e.Modifiers == Keys.Control)
            {
                button2_Click(this, EventArgs.Empty);
            }
        }
    }
}
