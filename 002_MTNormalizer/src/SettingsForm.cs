/*
 * Edits four named rows of the Setting.txt file that sits beside the executable. Picking an entry
 * in the list box rebuilds the group box with controls filled from the matching row, and button1
 * writes those controls back as a row. Rows come from Common.LoadSetting and go out through
 * Common.UpdateSetting. Each row is a list of strings that starts with the row name. The list
 * index is the shared key: Construct_GroupBox and Save_Setting both switch on it, so each page's
 * layout and the order in which its fields are saved must stay in step.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using System.IO;
using System.Text;
using System.Data.SQLite;
using System.Collections.Generic;

namespace MT_Normalizer
{
    public partial class SettingsForm : Form
    {
        private string appFolder;
        /// <summary>
        /// Full path of Setting.txt, set in Settings_Load. Every page build and every save reads
        /// it, so it must be set before the first page is shown.
        /// </summary>
        private string settingfile;
        /// <summary>
        /// Each inner list is one row: element 0 is the row name, followed by that row's values in
        /// a fixed order.
        /// </summary>
        private List<List<String>> settings = new List<List<String>>();
        private Common common = new Common();
        /// <summary>
        /// Index of the page now shown in the group box. button1 saves this page, so the field
        /// changes only when the group box is rebuilt.
        /// </summary>
        private int selectedindex;
        /// <summary>
        /// These controls are created once and reused on every page. Controls.Clear only detaches
        /// them from the group box, so the next page can add them again with new positions and
        /// text.
        /// </summary>
        private Label label1 = new Label();
        private Label label2 = new Label();
        private CheckBox checkbox1 = new CheckBox();
        private CheckBox checkbox2 = new CheckBox();
        private CheckBox checkbox3 = new CheckBox();
        private TextBox textbox1 = new TextBox();
        private TextBox textbox2 = new TextBox();

        public SettingsForm()
        {
            InitializeComponent();
        }

        private void Settings_Load(object sender, EventArgs e)
        {
            // The folder of the running executable, so the settings file is looked up beside the
            // program rather than in the working directory.
            appFolder = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
            settingfile = appFolder + "\\Setting.txt";

            try
            {
                // When the file is missing, an error is shown and Environment.Exit ends the whole
                // process, so no code below runs. The catch also ends the process on any exception
                // from the check.
                if (!File.Exists(settingfile))
                {
                    MessageBox.Show(AppMessage.MSG0129, AppMessage.MSG0130, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Environment.Exit(0);
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(AppMessage.MSG0025 + exception.Message);
                Environment.Exit(0);
            }

            settings = common.LoadSetting(settingfile);
            // Changing SelectedIndex from -1 to 0 raises SelectedIndexChanged, which builds the
            // first page. selectedindex is then set to match it.
            listBox1.SelectedIndex = 0;
            selectedindex = 0;

        }

        private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            string selectedText = listBox1.SelectedItem.ToString();

            // The page is rebuilt only when the group box title differs from the chosen item's
            // text, so choosing an item whose text equals the current title leaves the controls as
            // they are.
            if (this.groupBox1.Text != selectedText)
            {
                selectedindex = listBox1.SelectedIndex;
                Construct_GroupBox(this.groupBox1, listBox1.SelectedIndex);
            }
        }

        private void Construct_GroupBox(GroupBox gb, int index)
        {
            // The file is reloaded on every rebuild, so the page shows what is stored now,
            // including a save made moments before.
            settings = common.LoadSetting(settingfile);
            gb.Controls.Clear();
            gb.Text = "";

            switch (index)
            {
                case 0:
                    // Every row named NofillColor is applied, so the last match wins. If no row
                    // matches, the shared controls keep the values from the page shown before.
                    // Element 1 must be "true" or "false" in any letter case; element 2 goes into
                    // the text box.
                    for (int i = 0; i < settings.Count; i++)
                    {
                        if (settings[i][0] == "NofillColor")
                        {
                            if (settings[i][1] == null || settings[i][2] == null) { MessageBox.Show(AppMessage.MSG0146, AppMessage.MSG0130, MessageBoxButtons.OK, MessageBoxIcon.Error); this.Dispose(); }

                            if (settings[i][1].ToLower() == "true") { checkbox1.Checked = true; }
                            else if (settings[i][1].ToLower() == "false") { checkbox1.Checked = false; }
                            else { MessageBox.Show(AppMessage.MSG0146, AppMessage.MSG0130, MessageBoxButtons.OK, MessageBoxIcon.Error); this.Dispose(); }

                            textbox1.Text = settings[i][2];

                        }
                    }

                    // Fixed pixel positions inside the group box: the checkbox sits at the top and
                    // the label and text box share a line about 45 pixels lower.
                    checkbox1.Location = new Point(15, 30);
                    checkbox1.Text = MultiLanguage.GetString(AppMessage.MSG0147);
                    checkbox1.Size = new Size(150, 21);

                    label1.Location = new Point(15, 75);
                    label1.Size = new Size(140, 24);
                    label1.AutoSize = false;
                    label1.Text = MultiLanguage.GetString(AppMessage.MSG0149);

                    textbox1.Location = new Point(160, 76);
                    textbox1.Size = new Size(400, 21);

                    gb.Controls.Add(checkbox1);
                    gb.Controls.Add(label1);
                    gb.Controls.Add(textbox1);
                    gb.Text = MultiLanguage.GetString(AppMessage.MSG0155);

                    break;

                case 1:
                    for (int i = 0; i < settings.Count; i++)
                    {
                        // FuzzyColor uses the same layout and field order as NofillColor, with a
                        // different group box title.
                        if (settings[i][0] == "FuzzyColor")
                        {
                            if (settings[i][1] == null || settings[i][2] == null) { MessageBox.Show(AppMessage.MSG0146, AppMessage.MSG0130, MessageBoxButtons.OK, MessageBoxIcon.Error); this.Dispose(); }
                            if (settings[i][1].ToLower() == "true") { checkbox1.Checked = true; }
                            else if (settings[i][1].ToLower() == "false") { checkbox1.Checked = false; }
                            else { MessageBox.Show(AppMessage.MSG0146, AppMessage.MSG0130, MessageBoxButtons.OK, MessageBoxIcon.Error); this.Dispose(); }

                            textbox1.Text = settings[i][2];
                        }
                    }

                    checkbox1.Location = new Point(15, 30);
                    checkbox1.Text = MultiLanguage.GetString(AppMessage.MSG0147);
                    checkbox1.Size = new Size(150, 21);

                    label1.Location = new Point(15, 75);
                    label1.Size = new Size(140, 24);
                    label1.AutoSize = false;
                    label1.Text = MultiLanguage.GetString(AppMessage.MSG0149);

                    textbox1.Location = new Point(160, 76);
                    textbox1.Size = new Size(400, 21);

                    gb.Controls.Add(checkbox1);
                    gb.Controls.Add(label1);
                    gb.Controls.Add(textbox1);
                    gb.Text = MultiLanguage.GetString(AppMessage.MSG0157);

                    break;

                case 2:
                    for (int i = 0; i < settings.Count; i++)
                    {
                        if (settings[i][0] == "Fuzzy_50_74_Color")
                        {
                            if (settings[i][1] == null || settings[i][2] == null || settings[i][3] == null) { MessageBox.Show(AppMessage.MSG0146, AppMessage.MSG0130, MessageBoxButtons.OK, MessageBoxIcon.Error); this.Dispose(); }

                            // Elements 1, 2 and 3 drive checkbox1, checkbox2 and checkbox3 in that
                            // order; each must read "true" or "false", case ignored.
                            if (settings[i][1].ToLower() == "true") { checkbox1.Checked = true; }
                            else if (settings[i][1].ToLower() == "false") { checkbox1.Checked = false; }
                            else { MessageBox.Show(AppMessage.MSG0146, AppMessage.MSG0130, MessageBoxButtons.OK, MessageBoxIcon.Error); this.Dispose(); }

                            if (settings[i][2].ToLower() == "true") { checkbox2.Checked = true; }
                            else if (settings[i][2].ToLower() == "false") { checkbox2.Checked = false; }
                            else { MessageBox.Show(AppMessage.MSG0146, AppMessage.MSG0130, MessageBoxButtons.OK, MessageBoxIcon.Error); this.Dispose(); }

                            if (settings[i][3].ToLower() == "true") { checkbox3.Checked = true; }
                            else if (settings[i][3].ToLower() == "false") { checkbox3.Checked = false; }
                            else { MessageBox.Show(AppMessage.MSG0146, AppMessage.MSG0130, MessageBoxButtons.OK, MessageBoxIcon.Error); this.Dispose(); }
                        }
                    }

                    // The three checkboxes are 45 pixels apart (y = 30, 75, 120) and 550 wide,
                    // which leaves room for longer captions.
                    checkbox1.Location = new Point(15, 30);
                    checkbox1.Text = MultiLanguage.GetString(AppMessage.MSG0158);
                    checkbox1.Size = new Size(550, 21);

                    checkbox2.Location = new Point(15, 75);
                    checkbox2.Text = MultiLanguage.GetString(AppMessage.MSG0160);
                    checkbox2.Size = new Size(550, 21);

                    checkbox3.Location = new Point(15, 120);
                    checkbox3.Text = MultiLanguage.GetString(AppMessage.MSG0162);
                    checkbox3.Size = new Size(550, 21);

                    gb.Controls.Add(checkbox1);
                    gb.Controls.Add(checkbox2);
                    gb.Controls.Add(checkbox3);
                    gb.Text = MultiLanguage.GetString(AppMessage.MSG0163);

                    break;

                case 3:
                    for (int i = 0; i < settings.Count; i++)
                    {
                        if (settings[i][0] == "MTColor")
                        {
                            if (settings[i][1] == null || settings[i][2] == null || settings[i][3] == null) { MessageBox.Show(AppMessage.MSG0146, AppMessage.MSG0130, MessageBoxButtons.OK, MessageBoxIcon.Error); this.Dispose(); }
                            // In MTColor the flag is the last element, index 3. Index 1 is plain
                            // text and index 2 is stored encrypted.
                            if (settings[i][3].ToLower() == "true") { checkbox1.Checked = true; }
                            else if (settings[i][3].ToLower() == "false") { checkbox1.Checked = false; }
                            else { MessageBox.Show(AppMessage.MSG0146, AppMessage.MSG0130, MessageBoxButtons.OK, MessageBoxIcon.Error); this.Dispose(); }

                            textbox1.Text = settings[i][1];
                            textbox2.PasswordChar = '*';
                            // The stored value is decrypted with common.AES_Decrypt and
                            // PublicElement.aeskey, then shown masked because PasswordChar was set
                            // on the line above.
                            textbox2.Text = common.AES_Decrypt(settings[i][2], PublicElement.aeskey);
                        }
                    }

                    // The label and text box pairs are 52 pixels apart (y = 25/24 and 77/76), and
                    // the checkbox follows at 129.
                    label1.Location = new Point(15, 25);
                    label1.Size = new Size(60, 24);
                    label1.AutoSize = false;
                    label1.Text = MultiLanguage.GetString(AppMessage.MSG0167);

                    textbox1.Location = new Point(100, 24);
                    textbox1.Size = new Size(400, 21);

                    label2.Location = new Point(15, 77);
                    label2.Size = new Size(60, 24);
                    label2.AutoSize = false;
                    label2.Text = MultiLanguage.GetString(AppMessage.MSG0170);

                    textbox2.Location = new Point(100, 76);
                    textbox2.Size = new Size(400, 21);

                    checkbox1.Location = new Point(15, 129);
                    checkbox1.Text = MultiLanguage.GetString(AppMessage.MSG0173);
                    checkbox1.Size = new Size(500, 21);

                    gb.Controls.Add(label1);
                    gb.Controls.Add(label2);
                    gb.Controls.Add(textbox1);
                    gb.Controls.Add(textbox2);
                    gb.Controls.Add(checkbox1);
                    gb.Text = MultiLanguage.GetString(AppMessage.MSG0174);
                    break;
            }
        }

        private void Save_Setting(int index)
        {
            // The row is built in the same element order that Construct_GroupBox reads, with the
            // row name first. Text values are trimmed; checkbox states become the literal strings
            // "true" or "false".
            List<string> data = new List<string>();
            string chkbox_string = "false";
            try
            {
                switch (index)
                {
                    case 0:
                        data.Add("NofillColor");
                        chkbox_string = (checkbox1.Checked) ? "true" : "false";
                        data.Add(chkbox_string);
                        data.Add(textbox1.Text.Trim());
                        // The whole row, name first, goes to UpdateSetting together with the file
                        // path.
                        common.UpdateSetting(settingfile, data);

                        break;
                    case 1:
                        data.Add("FuzzyColor");
                        chkbox_string = (checkbox1.Checked) ? "true" : "false";
                        data.Add(chkbox_string);
                        data.Add(textbox1.Text.Trim());
                        common.UpdateSetting(settingfile, data);
                        break;
                    case 2:
                        data.Add("Fuzzy_50_74_Color");
                        chkbox_string = (checkbox1.Checked) ? "true" : "false";
                        data.Add(chkbox_string);

                        chkbox_string = (checkbox2.Checked) ? "true" : "false";
                        data.Add(chkbox_string);

                        chkbox_string = (checkbox3.Checked) ? "true" : "false";
                        data.Add(chkbox_string);
                        common.UpdateSetting(settingfile, data);
                        break;
                    case 3:
                        // MTColor is written as name, textbox1, textbox2, flag. The flag is last
                        // here too, matching index 3 on load.
                        data.Add("MTColor");
                        data.Add(textbox1.Text.Trim());
                        data.Add(textbox2.Text.Trim());

                        chkbox_string = (checkbox1.Checked) ? "true" : "false";
                        data.Add(chkbox_string);
                        common.UpdateSetting(settingfile, data);
                        break;
                }

                // Reached only when the switch finishes without an exception. If UpdateSetting
                // throws, the catch shows the error text instead of this message.
                MessageBox.Show(AppMessage.MSG0175, AppMessage.MSG0176, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception exception)
            {
                MessageBox.Show(AppMessage.MSG0025 + exception.Message);
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Saves the page that was last built, as tracked in selectedindex.
            Save_Setting(selectedindex);
        }

        private void SettingsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Before the form goes away, the MDI parent's control named txtMain is made visible
            // again.
            foreach (Control ctrl in MdiParent.Controls)
            {
                if (ctrl.Name == "txtMain") { ctrl.Visible = true; }
            }

            // Disposing the form inside its own FormClosing handler tears down the window and its
            // controls.
            this.Dispose();
        }

        private void button2_Click(object sender, EventArgs e)
        {
            // Closes the form by the same path as FormClosing: txtMain is shown again, then the
            // form is disposed.
            foreach (Control ctrl in MdiParent.Controls)
            {
                if (ctrl.Name == "txtMain") { ctrl.Visible = true; }
            }

            this.Dispose();
        }

        private void SettingsForm_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is set in the designer, so the form gets Ctrl+W even when a child control
            // has focus. It then takes the same path as button2.
            if (e.KeyCode == Keys.W && e.Modifiers == Keys.Control)
            {
                button2_Click(this, EventArgs.Empty);
            }
        }

    }
}
