/*
 * Copies the target text of a same-named reference file under each target of the .mxliff or .xliff
 * files in a folder, working one file at a time on a worker thread. The Run handler reads both
 * folders, the skip-locked option and the exception list into fields, and pv later reads those
 * fields, so pv depends on the handler having filled them first. Before any file is touched, the
 * handler checks that every file has a same-named reference file. For each file, a fresh
 * Dispatcher8 receives the settings and returns text. A non-empty result is written back over the
 * file.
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
    /// Overlap Source and Translation: puts the target text of a reference-language file under
    /// each target of the .mxliff files of a folder.
    /// </summary>
    public class Form8 : Form
    {
        /// <summary>
        /// Paths of the .mxliff and .xliff files found by the Run handler; pv walks them in this
        /// order.
        /// </summary>
        private string[] files;

        /// <summary>
        /// Trimmed reference folder; pv joins it with each file's bare name to find that file's
        /// reference.
        /// </summary>
        private string reffolder;

        private StatusStrip statusstrip;

        private Common common;

        /// <summary>
        /// Position text handed to each dispatcher, for example "3/10" for the third of ten files.
        /// </summary>
        private string progress;

        private bool skiplockedseg;

        /// <summary>
        /// Exception lines from textBox3, trimmed, with blank lines removed; the same list object
        /// goes to every dispatcher.
        /// </summary>
        private List<string> exceptionitems;

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.TextBox textBox3;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel2;

        /// <summary>
        /// constructor
        /// </summary>
        public Form8()
        {
            common = new Common();
            InitializeComponent();
            //footer
            toolStripStatusLabel1.Alignment = ToolStripItemAlignment.Right;
            toolStripStatusLabel2.Alignment = ToolStripItemAlignment.Right;
            statusstrip = statusStrip1;
            // A new Resize object built on this form handles every size change.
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
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(24, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(180, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Folder of .mxliff files:";
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(24, 44);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(760, 20);
            this.textBox1.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(24, 80);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(320, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Folder of reference files (same file names):";
            // 
            // textBox2
            // 
            this.textBox2.Location = new System.Drawing.Point(24, 100);
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new System.Drawing.Size(760, 20);
            this.textBox2.TabIndex = 3;
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(24, 136);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(200, 17);
            this.checkBox1.TabIndex = 4;
            this.checkBox1.Text = "Skip locked segments";
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(24, 168);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(420, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Exception segment ids, one per line (reference text without tags):";
            // 
            // textBox3
            // 
            this.textBox3.Location = new System.Drawing.Point(24, 188);
            this.textBox3.Multiline = true;
            this.textBox3.Name = "textBox3";
            this.textBox3.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox3.Size = new System.Drawing.Size(760, 120);
            this.textBox3.TabIndex = 6;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(592, 330);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(90, 28);
            this.button1.TabIndex = 7;
            this.button1.Text = "Run";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(694, 330);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(90, 28);
            this.button2.TabIndex = 8;
            this.button2.Text = "Close";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.toolStripStatusLabel2});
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
            // Form8
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(810, 400);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.textBox3);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.statusStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.Name = "Form8";
            this.Text = "Overlap Source and Translation";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Form8_KeyDown);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// button1_Click (Run)
        /// </summary>
        private async void button1_Click(object sender, EventArgs e)
        {
            // Both status labels are cleared so text from an earlier run does not stay on screen.
            statusstrip.Items[0].Text = "";
            statusstrip.Items[1].Text = "";
            string folder = textBox1.Text.Trim();
            reffolder = textBox2.Text.Trim();
            // A missing folder in either box stops the run before any setting is read.
            if (!Directory.Exists(folder) || !Directory.Exists(reffolder))
            {
                MessageBox.Show("The folder does not exist.", "Overlap Source and Translation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            skiplockedseg = checkBox1.Checked;
            // Splitting on CR and LF with RemoveEmptyEntries, then trimming and dropping blanks,
            // turns "a\r\n\r\n b \r\n  " into ["a", "b"].
            exceptionitems = textBox3.Text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).Where(s => s != "").ToList();
            // Lowercasing before the test lets "A.MXLIFF" match; files with other extensions are
            // ignored.
            files = Directory.EnumerateFiles(folder).Where(s => s.ToLower().EndsWith(".mxliff") || s.ToLower().EndsWith(".xliff")).ToArray();
            // Every reference file is checked before processing starts, so one missing reference
            // stops the run with no file changed.
            foreach (string file in files)
            {
                if (!File.Exists(Path.Combine(reffolder, Path.GetFileName(file))))
                {
                    MessageBox.Show(Path.GetFileName(file) + " has no reference file.", "Overlap Source and Translation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
            // Run stays disabled while the worker runs, so a second click cannot start another
            // pass over the same fields.
            button1.Enabled = false;
            await ProcessT();
            // ProcessT catches its own exceptions, so this line and "Finished." are reached after
            // an error too.
            button1.Enabled = true;
            MessageBox.Show("Finished.", "Overlap Source and Translation", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// ProcessT
        /// </summary>
        private async Task ProcessT()
        {
            try
            {
                // Task.Run moves pv off the UI thread; an exception from pv is rethrown at this
                // await and caught below.
                await Task.Run(new Action(pv));
            }
            catch (Exception ex)
            {
                // Only the message is shown; files already written stay written, and later files
                // are not processed.
                MessageBox.Show(ex.Message);
            }
        }

        private void pv()
        {
            for (int i = 0; i < files.Length; i++)
            {
                progress = (i + 1).ToString() + "/" + files.Length.ToString();
                Dispatcher8 dispatcher = new Dispatcher8();
                dispatcher.statusstrip = statusstrip;
                dispatcher.progress = progress;
                // The reference shares the file name, so folder\a.mxliff pairs with
                // reffolder\a.mxliff.
                dispatcher.reffile = Path.Combine(reffolder, Path.GetFileName(files[i]));
                dispatcher.skiplockedseg = skiplockedseg;
                dispatcher.exceptionitems = exceptionitems;
                string result = dispatcher.Run<string>(files[i]);
                // An empty result leaves the file as it is; otherwise createBackupFile is called
                // before createFile overwrites the path with the result.
                if (result != "")
                {
                    common.createBackupFile(files[i]);
                    common.createFile(files[i], result);
                }
            }
        }

        /// <summary>
        /// 保存しないで終了
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            Dispose();
        }

        private void Form8_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+W acts like the close button.
            if (e.KeyCode == Keys.W && e.Modifiers == Keys.Control)
            {
                button2_Click(this, EventArgs.Empty);
            }
        }
    }
}
