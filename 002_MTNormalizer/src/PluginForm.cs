/*
 * Lists the plug-in programs found in the Plugins folder beside the application and runs the
 * chosen one inside this process. FindPlugins keeps the .exe assemblies that PluginType can
 * resolve, and PluginName gives each one its list label. The Run button passes the selected file
 * and the option text through the plugin and options fields to a worker task. That task calls
 * RunPlugin, which redirects Console output and errors into the shared printed writer while the
 * plug-in's Main runs, and stores the captured text in result for the output box.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace MT_Normalizer
{
    public class PluginForm : Form
    {
        /// <summary>
        /// The plug-in assemblies of the Plugins folder, in the order of the list.
        /// </summary>
        private string[] plugins;

        /// <summary>
        /// Same strip as statusStrip1; button1_Click writes the chosen plug-in's file name into its
        /// first item.
        /// </summary>
        private StatusStrip statusstrip;

        private Common common;

        /// <summary>
        /// plugin, options and result carry one run's input to pv on the worker thread and carry
        /// its captured output back to button1_Click.
        /// </summary>
        private string plugin;

        private string options;

        private string result;

        /// <summary>
        /// One writer for every run: the command line parser keeps the error writer it first sees.
        /// </summary>
        private static readonly StringWriter printed = new StringWriter();

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox listBox1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;

        public PluginForm()
        {
            common = new Common();
            InitializeComponent();
            //footer
            toolStripStatusLabel1.Alignment = ToolStripItemAlignment.Right;
            statusstrip = statusStrip1;
            // Every exe in the folder is loaded to test it. A missing folder gives an empty list,
            // so nothing is selected and Run only warns.
            plugins = FindPlugins(Path.Combine(Application.StartupPath, "Plugins"));
            listBox1.Items.AddRange(plugins.Select(PluginName).ToArray<object>());
            if (plugins.Length > 0)
            {
                listBox1.SelectedIndex = 0;
            }
            // Resize records the controls' bounds as they are now, so it must be made after
            // InitializeComponent; controls added later would not be scaled.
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
            this.label1 = new System.Windows.Forms.Label();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 23);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "Plug-ins:";
            // 
            // listBox1
            // 
            this.listBox1.FormattingEnabled = true;
            this.listBox1.Location = new System.Drawing.Point(130, 20);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(660, 76);
            this.listBox1.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 113);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(47, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "Options:";
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(130, 110);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(660, 21);
            this.textBox1.TabIndex = 3;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(600, 145);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(90, 27);
            this.button1.TabIndex = 4;
            this.button1.Text = "Run";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(700, 145);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(90, 27);
            this.button2.TabIndex = 5;
            this.button2.Text = "Close";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 188);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(41, 12);
            this.label3.TabIndex = 6;
            this.label3.Text = "Output:";
            // 
            // textBox2
            // 
            this.textBox2.Location = new System.Drawing.Point(130, 185);
            this.textBox2.Multiline = true;
            this.textBox2.Name = "textBox2";
            this.textBox2.ReadOnly = true;
            this.textBox2.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBox2.Size = new System.Drawing.Size(660, 180);
            this.textBox2.TabIndex = 7;
            this.textBox2.WordWrap = false;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1});
            this.statusStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.statusStrip1.Location = new System.Drawing.Point(0, 378);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(810, 22);
            this.statusStrip1.TabIndex = 8;
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.AutoSize = false;
            this.toolStripStatusLabel1.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(300, 17);
            // 
            // PluginForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(810, 400);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.listBox1);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.Name = "PluginForm";
            this.Text = "Plugins";
            this.KeyPreview = true;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PluginForm_KeyDown);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// The assemblies of the folder that hold a class MT_Normalizer_Plugin implementing Iplugin.
        /// </summary>
        public static string[] FindPlugins(string folder)
        {
            if (!Directory.Exists(folder))
            {
                return new string[0];
            }
            // The files are sorted before filtering, so the plugins array and the listBox1 items
            // line up index for index, which button1_Click relies on.
            return Directory.GetFiles(folder, "*.exe").OrderBy(x => x).Where(x => PluginType(x) != null).ToArray();
        }

        /// <summary>
        /// The plug-in's Function, or its file name where Function gives nothing or fails.
        /// </summary>
        public static string PluginName(string file)
        {
            try
            {
                Type type = PluginType(file);
                // A null type, a type without a parameterless constructor or a missing Function
                // property all throw here and fall back to the file name.
                string function = (string)type.GetInterface("Iplugin").GetProperty("Function").GetValue(Activator.CreateInstance(type));
                if (!string.IsNullOrEmpty(function))
                {
                    return function;
                }
            }
            catch (Exception)
            {
            }
            return Path.GetFileNameWithoutExtension(file);
        }

        /// <summary>
        /// Calls the plug-in's Main with the options as its arguments (quotes keep spaces) and
        /// returns what it printed.
        /// </summary>
        public static string RunPlugin(string file, string options)
        {
            // A quoted run becomes one argument without its quotes, and any other run of non-space
            // characters is one argument. For example, -i "a b.txt" -v gives -i, a b.txt and -v,
            // and empty options give no arguments.
            string[] args = Regex.Matches(options, "\"([^\"]*)\"|\\S+").Cast<Match>()
                .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();
            TextWriter oldout = Console.Out;
            TextWriter olderror = Console.Error;
            // Cleared first because the writer outlives each run; button1 stays disabled during a
            // run, so two runs never share it from this form.
            printed.GetStringBuilder().Clear();
            Console.SetOut(printed);
            Console.SetError(printed);
            try
            {
                PluginType(file).GetMethod("Main", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, new object[] { args });
            }
            catch (Exception ex)
            {
                // This is still inside the redirection, so the message lands in the returned text.
                // GetBaseException unwraps the TargetInvocationException that Invoke puts around
                // an exception thrown by Main.
                Console.WriteLine(ex.GetBaseException().Message);
            }
            finally
            {
                Console.SetOut(oldout);
                Console.SetError(olderror);
            }
            return printed.ToString();
        }

        private static Type PluginType(string file)
        {
            try
            {
                // A file that is not a .NET assembly, or whose types fail to load, throws and
                // counts as no plug-in.
                return Assembly.LoadFrom(file).GetTypes().FirstOrDefault(x => x.Name == "MT_Normalizer_Plugin" && x.GetInterface("Iplugin") != null);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private async void button1_Click(object sender, EventArgs e)
        {
            if (listBox1.SelectedIndex < 0)
            {
                MessageBox.Show("Choose a plug-in.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            plugin = plugins[listBox1.SelectedIndex];
            options = textBox1.Text.Trim();
            statusstrip.Items[0].Text = Path.GetFileName(plugin);
            textBox2.Text = "";
            button1.Enabled = false;
            await ProcessT();
            // CRLF is listed first so a Windows line end splits once instead of leaving a stray
            // carriage return on each line.
            textBox2.Lines = result.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
            button1.Enabled = true;
            MessageBox.Show("Finished.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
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
            result = RunPlugin(plugin, options);
        }

        private void button2_Click(object sender, EventArgs e)
        {
            Dispose();
        }

        private void PluginForm_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview lets Ctrl+W reach this handler whichever control has focus.
            if (e.KeyCode == Keys.W && e.Modifiers == Keys.Control)
            {
                button2_Click(this, EventArgs.Empty);
            }
        }
    }
}
