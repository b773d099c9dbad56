/*
 * Lets the user pick a source folder and a target folder, checks that both hold the same files by
 * relative path, and writes one combined report into the target folder. button1_Click validates
 * the input, reads three values from a settings file beside the executable and copies the combo
 * box and check box choices into fields. pv then runs on a worker thread, reading only those
 * fields, handing each source/target pair to a new Dispatcher2 and totalling what comes back.
 * ProcessT sits between them so that an exception in pv becomes a message box instead of a report.
 * Status strip labels widen and shrink with the form, and button2 or Ctrl+W closes the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web.Script.Serialization;

namespace MT_Normalizer
{
    public class Form2: Form
    {
        /// <summary>
        /// ソースファイル
        /// </summary>
        private string[] sourcefiles;
        /// <summary>
        /// ターゲットファイル
        /// </summary>
        private string[] targetfiles;

        /// <summary>
        /// RegexOptions
        /// </summary>
        private RegexOptions ro;

        private StatusStrip statusstrip;

        /// <summary>
        /// Common
        /// </summary>
        private Common common;

        /// <summary>
        /// レポートファイル名
        /// </summary>
        private string report;

        /// <summary>
        /// 起動フォルダ
        /// </summary>
        private string appFolder;

        /// <summary>
        /// 設定ファイル名
        /// </summary>
        private string settingfile;

        /// <summary>
        /// 設定
        /// </summary>
        private List<List<string>> settings;

        /// <summary>
        /// Holds "current number + separator + total" for the file pv is working on. It is rebuilt
        /// each iteration and handed to that file's Dispatcher2.
        /// </summary>
        private string progress;

        /// <summary>
        /// Set from comboBox1 on each run and also used in the report file name. The constructor
        /// default is the value for comboBox1's initial index 1.
        /// </summary>
        private string compareobjective;

        /// <summary>
        /// Copied from checkBox1 on each run. It is false whenever comboBox1 is at index 0, because
        /// that choice unchecks and disables checkBox1.
        /// </summary>
        private bool calceditdistance;

        /// <summary>
        /// Set from comboBox2 on each run. The constructor default is the value for comboBox2's
        /// initial index 0.
        /// </summary>
        private string targetbase;

        /// <summary>
        /// Copied from checkBox2, which comboBox1 index 0 also unchecks and disables.
        /// </summary>
        private bool includeidenticalseg;

        /// <summary>
        /// Copied from checkBox3, which comboBox1 never changes.
        /// </summary>
        private bool includetag;

        /// <summary>
        /// This field and the two below hold a lowercased settings value that passed the two-key
        /// check. If no settings row matches, they keep what they held before, which is null on the
        /// first run.
        /// </summary>
        private string ignore_english_letter;

        private string ignore_punctuation;

        private string ignore_arabic_numeral;

        /// <summary>
        /// formscale
        /// </summary>
        private double formscale = 1;

        /// <summary>
        /// Running total of the numbers Dispatcher2 returns per file. button1_Click resets it, and
        /// pv adds to it on the worker thread before writing it into the report.
        /// </summary>
        private int tusum;

        /// <summary>
        /// Width that the status label scaling in Form2_SizeChanged measures against.
        /// </summary>
        private int originalformwidth = PublicElement.originalformwidth;

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel2;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel3;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel4;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.ComboBox comboBox2;
        private System.Windows.Forms.CheckBox checkBox2;
        private System.Windows.Forms.CheckBox checkBox3;

        /// <summary>
        /// constructor
        /// </summary>
        public Form2()
        {
            common = new Common();

            settings = new List<List<string>>();

            InitializeComponent();
            //footer
            toolStripStatusLabel1.Alignment = ToolStripItemAlignment.Right;
            toolStripStatusLabel2.Alignment = ToolStripItemAlignment.Right;
            toolStripStatusLabel3.Alignment = ToolStripItemAlignment.Right;
            toolStripStatusLabel4.Alignment = ToolStripItemAlignment.Right;
            // Looks up the status strip by the same name key that InitializeComponent gives
            // statusStrip1. button1_Click clears items 0 to 3, so the strip must hold at least
            // four items.
            statusstrip = (StatusStrip)common.GetControl(this, MultiLanguage.GetString(10390));
            // Setting index 1 raises comboBox1_SelectedIndexChanged, already wired in
            // InitializeComponent, which enables checkBox1, checkBox2 and comboBox2.
            comboBox1.SelectedIndex = 1;
            comboBox2.SelectedIndex = 0;
            // Adds a second SizeChanged handler. Handlers run in subscription order, so
            // Form2_SizeChanged, subscribed in InitializeComponent, runs before this one.
            this.SizeChanged += new System.EventHandler(new Resize(this).Form_Resize);
            // These defaults match the combo indices set above. button1_Click recomputes both
            // before every run.
            compareobjective = MultiLanguage.GetString(11518);
            targetbase = MultiLanguage.GetString(19520);
            calceditdistance = true;
            includeidenticalseg = false;
            includetag = false;
        }

        /// <summary>
        /// SizeChanged
        /// </summary>
        private void Form2_SizeChanged(object sender, EventArgs e)
        {
            // Example: with originalformwidth 800 and a strip 1200 wide, the factor is 1.5, so a
            // 100-pixel label becomes 150. While formscale is not 1, further widening changes
            // nothing.
            if (statusStrip1.Width>originalformwidth)
            {
                if (formscale == 1)
                {
                    foreach (ToolStripStatusLabel item in statusStrip1.Items)
                    {
                        item.Width = (int)(item.Width * Math.Round((double)statusStrip1.Width / (double)originalformwidth,4));
                    }
                    // The scale is stored only when the widths were multiplied by it, so the
                    // shrink branch divides by the scale that was applied.
                    formscale = Math.Round((double)statusStrip1.Width / (double)originalformwidth,4);
                }
            }
            else
            {
                foreach (ToolStripStatusLabel item in statusStrip1.Items)
                {
                    // Dividing by the stored factor undoes the widening: 150 / 1.5 gives 100
                    // again. With formscale 1 this leaves the widths unchanged.
                    item.Width = (int)(item.Width / formscale);
                }
                formscale = 1;
            }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form2));
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel3 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel4 = new System.Windows.Forms.ToolStripStatusLabel();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.checkBox3 = new System.Windows.Forms.CheckBox();
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.comboBox2 = new System.Windows.Forms.ComboBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            resources.ApplyResources(this.textBox1, MultiLanguage.GetString(10440));
            this.textBox1.Name = MultiLanguage.GetString(10440);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, MultiLanguage.GetString(174));
            this.label1.Name = MultiLanguage.GetString(174);
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, MultiLanguage.GetString(156));
            this.button1.Name = MultiLanguage.GetString(156);
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            resources.ApplyResources(this.button2, MultiLanguage.GetString(10598));
            this.button2.Name = MultiLanguage.GetString(10598);
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, MultiLanguage.GetString(190));
            this.label2.Name = MultiLanguage.GetString(190);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.toolStripStatusLabel2,
            this.toolStripStatusLabel3,
            this.toolStripStatusLabel4});
            this.statusStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            resources.ApplyResources(this.statusStrip1, MultiLanguage.GetString(10390));
            this.statusStrip1.Name = MultiLanguage.GetString(10390);
            // 
            // toolStripStatusLabel1
            // 
            resources.ApplyResources(this.toolStripStatusLabel1, MultiLanguage.GetString(10460));
            this.toolStripStatusLabel1.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabel1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripStatusLabel1.Name = MultiLanguage.GetString(10460);
            // 
            // toolStripStatusLabel2
            // 
            resources.ApplyResources(this.toolStripStatusLabel2, MultiLanguage.GetString(10506));
            this.toolStripStatusLabel2.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabel2.Name = MultiLanguage.GetString(10506);
            // 
            // toolStripStatusLabel3
            // 
            resources.ApplyResources(this.toolStripStatusLabel3, MultiLanguage.GetString(10552));
            this.toolStripStatusLabel3.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabel3.Name = MultiLanguage.GetString(10552);
            // 
            // toolStripStatusLabel4
            // 
            resources.ApplyResources(this.toolStripStatusLabel4, MultiLanguage.GetString(16044));
            this.toolStripStatusLabel4.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabel4.Name = MultiLanguage.GetString(16044);
            // 
            // textBox2
            // 
            resources.ApplyResources(this.textBox2, MultiLanguage.GetString(11034));
            this.textBox2.Name = MultiLanguage.GetString(11034);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, MultiLanguage.GetString(10418));
            this.groupBox1.Name = MultiLanguage.GetString(10418);
            this.groupBox1.TabStop = false;
            // 
            // checkBox3
            // 
            resources.ApplyResources(this.checkBox3, MultiLanguage.GetString(16112));
            this.checkBox3.Name = MultiLanguage.GetString(16112);
            this.checkBox3.UseVisualStyleBackColor = true;
            // 
            // checkBox2
            // 
            resources.ApplyResources(this.checkBox2, MultiLanguage.GetString(16090));
            this.checkBox2.Name = MultiLanguage.GetString(16090);
            this.checkBox2.UseVisualStyleBackColor = true;
            // 
            // comboBox2
            // 
            this.comboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox2.FormattingEnabled = true;
            this.comboBox2.Items.AddRange(new object[] {
            resources.GetString(MultiLanguage.GetString(11054)),
            resources.GetString(MultiLanguage.GetString(11088))});
            resources.ApplyResources(this.comboBox2, MultiLanguage.GetString(11124));
            this.comboBox2.Name = MultiLanguage.GetString(11124);
            // 
            // checkBox1
            // 
            resources.ApplyResources(this.checkBox1, MultiLanguage.GetString(11146));
            this.checkBox1.Name = MultiLanguage.GetString(11146);
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // comboBox1
            // 
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Items.AddRange(new object[] {
            resources.GetString(MultiLanguage.GetString(10616)),
            resources.GetString(MultiLanguage.GetString(10650))});
            resources.ApplyResources(this.comboBox1, MultiLanguage.GetString(11012));
            this.comboBox1.Name = MultiLanguage.GetString(11012);
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, MultiLanguage.GetString(206));
            this.label3.Name = MultiLanguage.GetString(206);
            // 
            // Form2
            // 
            resources.ApplyResources(this, MultiLanguage.GetString(262));
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkBox3);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.checkBox2);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.comboBox2);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.Name = MultiLanguage.GetString(8584);
            this.Tag = "";
            this.SizeChanged += new System.EventHandler(this.Form2_SizeChanged);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Form2_KeyDown);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// button1_Click
        /// </summary>
        /// <remarks>
        /// !start
        /// 1. ローカル変数設定
        /// 1.1. 処理中にフッタークリア
        /// 1.2. フォルダ入力箇所取得
        /// 1.3. パス有効性チェック
        /// 1.3.1. パス無効の場合終了
        /// 1.4. ファイル入力箇所取得
        /// 1.5. パス有効性チェック
        /// 1.5.1. パス無効の場合終了
        /// 1.6. 設定ファイルパス設定
        /// 1.7. 設定ファイル有無チェック
        /// 1.7.1. 設定ファイルがない場合終了
        /// 1.8. ソースファイル列挙
        /// 1.9. ターゲットファイル列挙
        /// 1.10. ファイル対応確認
        /// 1.10.1. 存在するパスと存在しないパスが混在する場合終了
        /// 2. 処理
        /// 2.1. 設定ファイル読み込み
        /// 2.2. 設定ファイル内の設定をローカル変数に設定
        /// 2.3. 差分対象設定
        /// 2.4. 差分対象とするファイルリストタイプ設定
        /// 2.5. 正規表現オプション設定
        /// 2.6. レポートファイル名設定
        /// 2.7. 編集距離算出チェックボックス設定
        /// 2.8. 一致を含めるチェックボックス設定
        /// 2.9. タグ含めるチェックボックス設定
        /// 3. メイン処理実行
        /// 3.1. 完了メッセージ出力
        /// !end
        /// </remarks>
        private async void button1_Click(object sender, EventArgs e)
        {
            #region 1. ローカル変数設定
            #region 1.1. 処理中にフッタークリア
            // pv only adds to tusum, so it must start from zero on each run.
            tusum = 0;
            // Clears the four footer labels so that text from an earlier run is not shown during
            // this one.
            statusstrip.Items[0].Text = "";
            statusstrip.Items[1].Text = "";
            statusstrip.Items[2].Text = "";
            statusstrip.Items[3].Text = "";
            #endregion
            #region 1.2. フォルダ入力箇所取得
            string sourcefolder = textBox1.Text.Trim();
            sourcefolder = common.getFoldername(sourcefolder);
            #endregion
            #region 1.3. パス有効性チェック
            if (!Directory.Exists(sourcefolder))
            {
                MessageBox.Show(MultiLanguage.GetString(39600), MultiLanguage.GetString(16392), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            #endregion
            #region 1.4. ファイル入力箇所取得
            string targetfolder = textBox2.Text.Trim();
            targetfolder = common.getFoldername(targetfolder);
            #endregion
            #region 1.5. パス有効性チェック
            if (!Directory.Exists(targetfolder))
            {
                MessageBox.Show(MultiLanguage.GetString(39600), MultiLanguage.GetString(16392), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            #endregion
            #region 1.6. 設定ファイルパス設定
            appFolder = System.IO.Path.GetDirectoryName(Application.ExecutablePath);
            settingfile = appFolder + MultiLanguage.GetString(6708);
            #endregion
            #region 1.7. 設定ファイル有無チェック
            // Without the settings file the form disposes itself instead of only returning, so the
            // user has to open it again.
            if (!File.Exists(settingfile))
            {
                MessageBox.Show(MultiLanguage.GetString(39658) + settingfile + MultiLanguage.GetString(39338), MultiLanguage.GetString(16392), MessageBoxButtons.OK, MessageBoxIcon.Error);
                Dispose();
                return;
            }
            #endregion
            #region 1.8. ソースファイル列挙
            // Keeps only files whose path ends in one of seven suffixes. EndsWith(string) is
            // case-sensitive, so a suffix that differs only in case is skipped.
            var searchfiles = Directory.EnumerateFiles(sourcefolder, MultiLanguage.GetString(13930), SearchOption.AllDirectories).Where(s => s.EndsWith(MultiLanguage.GetString(14682)) || s.EndsWith(MultiLanguage.GetString(16134)) || s.EndsWith(MultiLanguage.GetString(16192)) || s.EndsWith(MultiLanguage.GetString(19300)) || s.EndsWith(MultiLanguage.GetString(25770)) || s.EndsWith(MultiLanguage.GetString(16152)) || s.EndsWith(MultiLanguage.GetString(25784)));
            // Ordinal sorting gives both folders the same order for the same relative paths,
            // regardless of culture.
            sourcefiles = searchfiles.OrderBy(s => s, StringComparer.Ordinal).ToArray();   //ファイル一覧
            #endregion
            #region 1.9. ターゲットファイル列挙
            searchfiles = Directory.EnumerateFiles(targetfolder, MultiLanguage.GetString(13930), SearchOption.AllDirectories).Where(s => s.EndsWith(MultiLanguage.GetString(14682)) || s.EndsWith(MultiLanguage.GetString(16134)) || s.EndsWith(MultiLanguage.GetString(16192)) || s.EndsWith(MultiLanguage.GetString(19300)) || s.EndsWith(MultiLanguage.GetString(25770)) || s.EndsWith(MultiLanguage.GetString(16152)) || s.EndsWith(MultiLanguage.GetString(25784)));
            targetfiles = searchfiles.OrderBy(s => s, StringComparer.Ordinal).ToArray();   //ファイル一覧
            #endregion
            #region 1.10. ファイル対応確認
            // A run needs at least one file on each side and the same count on both sides. Equal
            // counts plus the match loop below mean every source file has a partner with the same
            // relative path; both lists are sorted, so pv finds each partner at the same index.
            if(sourcefiles.Length == 0 || targetfiles.Length == 0 || sourcefiles.Length!=targetfiles.Length)
            {
                //ファイル数が0の場合、ソースとターゲットのファイル数が異なる場合終了
                MessageBox.Show(MultiLanguage.GetString(39868), MultiLanguage.GetString(16392), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            else
            {
                bool exist = false;
                for (int i = 0; i < sourcefiles.Length; i++)
                {
                    exist = false;
                    for (int j = 0; j < targetfiles.Length; j++)
                    {
                        //ファイルフォルダ名が一致する場合、存在とする
                        if (sourcefiles[i].Substring(sourcefolder.Length) == targetfiles[j].Substring(targetfolder.Length))
                        {
                            exist = true;
                            break;
                        }
                    }
                    if (!exist)
                    {
                        //見つからない場合終了
                        MessageBox.Show(sourcefiles[i] + MultiLanguage.GetString(39688), MultiLanguage.GetString(16392), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
            }
            #endregion
            #endregion
            #region 2. 処理
            #region 2.1. 設定ファイル読み込み
            settings = common.LoadSetting(settingfile);
            #endregion
            #region 2.2. 設定ファイル内の設定をローカル変数に設定
            #region 2.2.1. 英語の英字を無視するか
            // Only rows whose first cell equals the key are used. If several rows match, the last
            // one wins. Cells 1 to 3 are read in order, and the first invalid value stops the run.
            foreach (List<string> setting in settings)
            {
                if (setting[0] == MultiLanguage.GetString(2484))
                {
                    if(setting[1].ToLower()!= MultiLanguage.GetString(16204) && setting[1].ToLower()!= MultiLanguage.GetString(16378))
                    {
                        MessageBox.Show(MultiLanguage.GetString(39116), MultiLanguage.GetString(16392), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    // The value is lowercased before the check and stored lowercased, so "ABC" in
                    // the file is kept as "abc".
                    ignore_english_letter = setting[1].ToLower();
                    if (setting[2].ToLower() != MultiLanguage.GetString(16204) && setting[2].ToLower() != MultiLanguage.GetString(16378))
                    {
                        MessageBox.Show(MultiLanguage.GetString(39116), MultiLanguage.GetString(16392), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    ignore_punctuation = setting[2].ToLower();
                    if (setting[3].ToLower() != MultiLanguage.GetString(16204) && setting[3].ToLower() != MultiLanguage.GetString(16378))
                    {
                        MessageBox.Show(MultiLanguage.GetString(39116), MultiLanguage.GetString(16392), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    ignore_arabic_numeral = setting[3].ToLower();
                }
            }
            #endregion
            #endregion
            #region 2.3. 差分対象設定
            // comboBox1 is a drop-down list with two items, so these two branches cover every
            // selection.
            if(comboBox1.SelectedIndex == 0)
            {
                compareobjective = MultiLanguage.GetString(11502);
            }
            else if(comboBox1.SelectedIndex == 1)
            {
                compareobjective = MultiLanguage.GetString(11518);
            }
            #endregion
            #region 2.4. 差分対象とするファイルリストタイプ設定
            if (comboBox2.SelectedIndex == 0)
            {
                targetbase = MultiLanguage.GetString(19520);
            }
            else if (comboBox2.SelectedIndex == 1)
            {
                targetbase = MultiLanguage.GetString(23472);
            }
            #endregion
            #region 2.5. 正規表現オプション設定
            // Used for the replace and the match counts in pv. IgnoreCase ignores letter case, and
            // Singleline lets "." match line breaks.
            ro = RegexOptions.IgnoreCase | RegexOptions.Singleline;
            #endregion
            #region 2.6. レポートファイル名設定
            // The name joins the target folder, the comparison choice and the current time in a
            // key-given format. Runs at different times therefore produce different report files.
            report = targetfolder + MultiLanguage.GetString(1634) + compareobjective + MultiLanguage.GetString(39812) + DateTime.Now.ToString(MultiLanguage.GetString(35324)) + MultiLanguage.GetString(39854);
            #endregion
            #region 2.7. 編集距離算出チェックボックス設定
            if (checkBox1.Checked == false)
            {
                calceditdistance = false;
            }
            else
            {
                calceditdistance = true;
            }
            #endregion
            #region 2.8. 一致を含めるチェックボックス設定
            if (checkBox2.Checked == false)
            {
                includeidenticalseg = false;
            }
            else
            {
                includeidenticalseg = true;
            }
            #endregion
            #region 2.9. タグ含めるチェックボックス設定
            if (checkBox3.Checked == false)
            {
                includetag = false;
            }
            else
            {
                includetag = true;
            }
            #endregion
            #endregion
            #region 3. メイン処理実行
            // All settings and both file lists must be filled in before this point. pv reads them
            // only through fields, so the button stays disabled until the run ends.
            button1.Enabled = false;
            // The await resumes on the UI thread, so re-enabling the button below is done on the
            // thread that owns it.
            bool done = await ProcessT();
            button1.Enabled = true;
            #endregion
            #region 3.1. 完了メッセージ出力
            // The message and caption keys are each looked up twice. A failed run shows no
            // completion message.
            if (done)
            {
                MessageBox.Show(MultiLanguage.GetString(MultiLanguage.GetString(37594)), MultiLanguage.GetString(MultiLanguage.GetString(37294)), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            #endregion
        }

        /// <summary>
        /// ProcessT
        /// </summary>
        private async Task<bool> ProcessT()
        {
            try
            {
                // Task.Run moves pv off the UI thread. An exception thrown in pv is rethrown by
                // the await and handled by the catch below.
                await Task.Run(new Action(pv));
                return true;
            }
            catch (Exception ex)
            {
                // This catch shows the error and returns false, so button1_Click shows no
                // completion message.
                MessageBox.Show(ex.Message);
                return false;
            }
        }

        private void pv()
        {
            string resultHead = MultiLanguage.GetString(19568);
            string resultFoot = MultiLanguage.GetString(20570);
            string resultBody = "";
            progress = "";
            // Runs once per pair. Pair i is sourcefiles[i] and targetfiles[i], which button1_Click
            // checked to share a relative path.
            for (int i = 0; i < sourcefiles.Length; i++)
            {
                // Example: the third of five files gives "3" + separator + "5".
                progress = (i+1).ToString() + MultiLanguage.GetString(320) + sourcefiles.Length.ToString();
                // A new Dispatcher2 is built for every file and receives a full copy of the run's
                // settings, so nothing carries over from one file to the next.
                Dispatcher2 dispathcher = new Dispatcher2();
                dispathcher.statusstrip = statusstrip;
                dispathcher.progress = progress;
                dispathcher.compareobjective = compareobjective;
                dispathcher.calceditdistance = calceditdistance;
                dispathcher.targetbase = targetbase;
                dispathcher.includeidenticalseg = includeidenticalseg;
                dispathcher.includetag = includetag;
                dispathcher.ignore_english_letter = ignore_english_letter;
                dispathcher.ignore_punctuation = ignore_punctuation;
                dispathcher.ignore_arabic_numeral = ignore_arabic_numeral;
                List<string> answer = dispathcher.Run<List<string>>(new string[] { sourcefiles[i], targetfiles[i] });
                // Only when both files have this suffix, the folder next to each file, named after
                // it without its extension, is removed with everything inside it. For C:\src\a\doc
                // plus that suffix, the folder is C:\src\a + separator + doc.
                if (Path.GetExtension(sourcefiles[i]) == MultiLanguage.GetString(16152) && Path.GetExtension(targetfiles[i]) == MultiLanguage.GetString(16152))
                {
                    string sourceextractfolder = Path.GetDirectoryName(sourcefiles[i]) +MultiLanguage.GetString(1634) + Path.GetFileNameWithoutExtension(sourcefiles[i]);
                    string targetextractfolder = Path.GetDirectoryName(targetfiles[i]) + MultiLanguage.GetString(1634) + Path.GetFileNameWithoutExtension(targetfiles[i]);
                    if (Directory.Exists(sourceextractfolder))
                    {
                        Directory.Delete(sourceextractfolder, true);
                    }
                    if (Directory.Exists(targetextractfolder))
                    {
                        Directory.Delete(targetextractfolder, true);
                    }
                }
                // A file is added to the report only when Dispatcher2 returns exactly two entries.
                // Any other count leaves that file out of the body and the total.
                if (answer.Count == 2)
                {
                    resultBody = resultBody + ((answer[0] + MultiLanguage.GetString(20634)));
                    if (answer[1] != "")
                    {
                        // An empty count adds nothing. Text that int.Parse cannot read throws, so
                        // ProcessT catches it and no report is written.
                        tusum += int.Parse(answer[1]);
                    }
                }
            }
            // The replace runs once over the joined body of all files, not over each file
            // separately.
            resultBody = Regex.Replace(resultBody, MultiLanguage.GetString(20648), MultiLanguage.GetString(20722), ro);
            int senhitsusum = 0;
            string senhitsu1 = MultiLanguage.GetString(6486);
            string senhitsu2 = MultiLanguage.GetString(6286);
            string senhitsu3 = MultiLanguage.GetString(20802);
            List<string> senhitsus = new List<string>();
            senhitsus.Add(senhitsu1);
            senhitsus.Add(senhitsu2);
            senhitsus.Add(senhitsu3);
            // Adds up the matches of three patterns over the final body. Text that matches more
            // than one pattern is counted once for each.
            for (int i = 0; i < senhitsus.Count; i++)
            {
                MatchCollection macollect = Regex.Matches(resultBody, senhitsus[i], ro);
                if (macollect != null)
                {
                    senhitsusum += macollect.Count;
                }
            }
            // Both totals are known only after the loop, but the result places this totals line
            // before the body.
            string resultFoot1 = MultiLanguage.GetString(20864) + tusum.ToString() + MultiLanguage.GetString(21116) + senhitsusum.ToString() + MultiLanguage.GetString(21172);
            string result = resultHead + resultFoot1 + resultBody + resultFoot;
            common.createFile(report,result);
        }

        /// <summary>
        /// comboBox1_SelectedIndexChanged
        /// </summary>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected. In that case the option controls keep
            // their state.
            if (comboBox1.SelectedIndex > -1)
            {
                if (comboBox1.SelectedIndex == 1)
                {
                    checkBox1.Enabled = true;
                    comboBox2.Enabled = true;
                    checkBox2.Enabled = true;
                }
                else if (comboBox1.SelectedIndex == 0)
                {
                    // Each check box is unchecked before it is disabled, so button1_Click reads
                    // false for both. The disabled comboBox2 keeps its selection and still sets
                    // targetbase.
                    checkBox1.Checked = false;
                    checkBox1.Enabled = false;
                    comboBox2.Enabled = false;
                    checkBox2.Checked = false;
                    checkBox2.Enabled = false;
                }
            }
        }

        /// <summary>
        /// 保存しないで終了
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            // Makes the MDI parent's control with the key name visible again before this form is
            // disposed.
            foreach (Control item in MdiParent.Controls)
            {
                if (item.Name == MultiLanguage.GetString(6))
                {
                    item.Visible = true;
                }
            }
            Dispose();
        }

        private void Form2_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is set in InitializeComponent, so the form sees this key before the
            // focused control does. Modifiers must be exactly Control, so Ctrl+Shift+W does
            // nothing.
            if (e.KeyCode == Keys.W && e.Modifiers == Keys.Control)
            {
                button2_Click(this, EventArgs.Empty);
            }
        }
    }
}
