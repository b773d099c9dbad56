/*
 * Hosts the application's tool windows inside one MDI container, and shows a start page in an
 * embedded browser until a tool is opened. Every tool menu handler follows one pattern. It walks
 * the current MDI children, closes any whose Name differs from the target, reuses the matching one
 * if present or else creates it, and then hides the browser, so after a click only children
 * carrying the target name remain open. PublicElement.CurrentLanguage chooses the start page, and
 * the language menu items record a new language and restart the process. The help items launch
 * pages through the shell, and the update check compares a fetched version string.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace MT_Normalizer
{
    public partial class ContainerForm : Form
    {
        /// <summary>
        /// Shared helper instance, used for the URL reachability test in the constructor and for
        /// the version comparison in the update check.
        /// </summary>
        private Common common = new Common();
        /// <summary>
        /// Flag bits for the Win32 AnimateWindow call, combined with bitwise OR; only AW_CENTER and
        /// AW_ACTIVATE are passed in this class.
        /// </summary>
        public const int AW_CENTER = 0x000010;
        public const int AW_HIDE = 0x010000;
        public const int AW_ACTIVATE = 0x020000;
        public const int AW_BLEND = 0x080000;
        /// <summary>
        /// Imported from user32.dll; takes the window handle, the animation length in milliseconds
        /// and the flag set, and returns whether the animation ran. The constructor ignores that
        /// result.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "AnimateWindow")]
        private static extern bool AnimateWindow(IntPtr whnd, int dwtime, int dwflag);
        public ContainerForm()
        {
            // The controls must exist before the animation runs, because reading this.Handle
            // creates the native window with the designer's layout.
            InitializeComponent();
            // Plays a 500 ms animation that expands the window from its center and activates it.
            AnimateWindow(this.Handle, 500, AW_CENTER | AW_ACTIVATE);
            // Only the exact strings "English", "SimplifiedChinese" and "TraditionalChinese"
            // select a start page; any other value leaves PublicElement.Corporateurl as it was.
            // The language menu handlers below compare against the same three strings.
            if (PublicElement.CurrentLanguage == "English")
            {
                PublicElement.Corporateurl = "http://normalizer.example/MT_Normalizer/";
            }
            else if (PublicElement.CurrentLanguage == "SimplifiedChinese")
            {
                PublicElement.Corporateurl = "http://normalizer.example/MT_Normalizer/index_zh.htm";
            }
            else if (PublicElement.CurrentLanguage == "TraditionalChinese")
            {
                PublicElement.Corporateurl = "http://normalizer.example/MT_Normalizer/index_zh_tw.htm";
            }
            // The browser navigates only when checkUrlVisit reports the page reachable; otherwise
            // it stays empty but visible until a tool window is opened.
            if (common.checkUrlVisit(PublicElement.Corporateurl))
            {
                webBrowser1.Navigate(PublicElement.Corporateurl);
            }
        }
        /// <summary>
        /// Opens the tool window Form1. Children are matched by their Name property, so the string
        /// used here must equal the Name that Form1 carries; if they differ, every click closes and
        /// recreates the window.
        /// </summary>
        private void mTNormalizeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Set when a child named "Form1" is found, so the existing instance is reused instead
            // of a second one being created.
            bool appOpened = false;
            if (this.MdiChildren.Count() > 0)
            {
                // Walks every MDI child: the others are closed so that only the selected tool
                // stays in the container, and the match is shown again.
                foreach (Form menuForm in this.MdiChildren)
                {
                    if (menuForm.Name != "Form1")
                        menuForm.Close();
                    else
                    {
                        appOpened = true;
                        menuForm.Show();
                    }
                }
            }
            if (!appOpened)
            {
                // The new instance is attached to this container before Show, so it opens inside
                // the MDI client area and fills it through DockStyle.Fill.
                Form1 app = new Form1();
                app.BringToFront();
                app.MdiParent = this;
                app.Dock = DockStyle.Fill;
                app.Show();
            }
            // The start page browser is hidden as soon as any tool window opens; no handler in
            // this class shows it again.
            if (webBrowser1.Visible)
            {
                webBrowser1.Hide();
            }
        }

        /// <summary>
        /// Same close-others, reuse-or-create pattern as the Form1 handler, keyed on the Name
        /// "Form2".
        /// </summary>
        private void fileCompareToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool appOpened = false;
            if (this.MdiChildren.Count() > 0)
            {
                foreach (Form menuForm in this.MdiChildren)
                {
                    if (menuForm.Name != "Form2")
                        menuForm.Close();
                    else
                    {
                        appOpened = true;
                        menuForm.Show();
                    }
                }
            }
            if (!appOpened)
            {
                Form2 app = new Form2();
                app.BringToFront();
                app.MdiParent = this;
                app.Dock = DockStyle.Fill;
                app.Show();
            }
            if (webBrowser1.Visible)
            {
                webBrowser1.Hide();
            }
        }

        /// <summary>
        /// Same pattern, keyed on "Form3".
        /// </summary>
        private void modifySourceSegmentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool appOpened = false;
            if (this.MdiChildren.Count() > 0)
            {
                foreach (Form menuForm in this.MdiChildren)
                {
                    if (menuForm.Name != "Form3")
                        menuForm.Close();
                    else
                    {
                        appOpened = true;
                        menuForm.Show();
                    }
                }
            }
            if (!appOpened)
            {
                Form3 app = new Form3();
                app.BringToFront();
                app.MdiParent = this;
                app.Dock = DockStyle.Fill;
                app.Show();
            }
            if (webBrowser1.Visible)
            {
                webBrowser1.Hide();
            }
        }

        /// <summary>
        /// Same pattern, keyed on "Form4".
        /// </summary>
        private void extractTextToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool appOpened = false;
            if (this.MdiChildren.Count() > 0)
            {
                foreach (Form menuForm in this.MdiChildren)
                {
                    if (menuForm.Name != "Form4")
                        menuForm.Close();
                    else
                    {
                        appOpened = true;
                        menuForm.Show();
                    }
                }
            }
            if (!appOpened)
            {
                Form4 app = new Form4();
                app.BringToFront();
                app.MdiParent = this;
                app.Dock = DockStyle.Fill;
                app.Show();
            }
            if (webBrowser1.Visible)
            {
                webBrowser1.Hide();
            }
        }

        /// <summary>
        /// Same pattern, keyed on "Form5".
        /// </summary>
        private void markColorInTargetSegmentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool appOpened = false;
            if (this.MdiChildren.Count() > 0)
            {
                foreach (Form menuForm in this.MdiChildren)
                {
                    if (menuForm.Name != "Form5")
                        menuForm.Close();
                    else
                    {
                        appOpened = true;
                        menuForm.Show();
                    }
                }
            }
            if (!appOpened)
            {
                Form5 app = new Form5();
                app.BringToFront();
                app.MdiParent = this;
                app.Dock = DockStyle.Fill;
                app.Show();
            }
            if (webBrowser1.Visible)
            {
                webBrowser1.Hide();
            }
        }

        /// <summary>
        /// The handler name differs from the menu item name; the designer wires
        /// pseudoTranslateToolStripMenuItem to it. It opens Form6 with the same pattern.
        /// </summary>
        private void pseudoTranslateSDLXLIFFToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool appOpened = false;
            if (this.MdiChildren.Count() > 0)
            {
                foreach (Form menuForm in this.MdiChildren)
                {
                    if (menuForm.Name != "Form6")
                        menuForm.Close();
                    else
                    {
                        appOpened = true;
                        menuForm.Show();
                    }
                }
            }
            if (!appOpened)
            {
                Form6 app = new Form6();
                app.BringToFront();
                app.MdiParent = this;
                app.Dock = DockStyle.Fill;
                app.Show();
            }
            if (webBrowser1.Visible)
            {
                webBrowser1.Hide();
            }
        }

        /// <summary>
        /// Same pattern, keyed on "Form7".
        /// </summary>
        private void machineTranslateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool appOpened = false;
            if (this.MdiChildren.Count() > 0)
            {
                foreach (Form menuForm in this.MdiChildren)
                {
                    if (menuForm.Name != "Form7")
                        menuForm.Close();
                    else
                    {
                        appOpened = true;
                        menuForm.Show();
                    }
                }
            }
            if (!appOpened)
            {
                Form7 app = new Form7();
                app.BringToFront();
                app.MdiParent = this;
                app.Dock = DockStyle.Fill;
                app.Show();
            }
            if (webBrowser1.Visible)
            {
                webBrowser1.Hide();
            }
        }

        /// <summary>
        /// Same pattern, keyed on "Form8".
        /// </summary>
        private void overlapSourceAndTranslationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool appOpened = false;
            if (this.MdiChildren.Count() > 0)
            {
                foreach (Form menuForm in this.MdiChildren)
                {
                    if (menuForm.Name != "Form8")
                        menuForm.Close();
                    else
                    {
                        appOpened = true;
                        menuForm.Show();
                    }
                }
            }
            if (!appOpened)
            {
                Form8 app = new Form8();
                app.BringToFront();
                app.MdiParent = this;
                app.Dock = DockStyle.Fill;
                app.Show();
            }
            if (webBrowser1.Visible)
            {
                webBrowser1.Hide();
            }
        }

        /// <summary>
        /// Same pattern, keyed on "Form9".
        /// </summary>
        private void vetContentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool appOpened = false;
            if (this.MdiChildren.Count() > 0)
            {
                foreach (Form menuForm in this.MdiChildren)
                {
                    if (menuForm.Name != "Form9")
                        menuForm.Close();
                    else
                    {
                        appOpened = true;
                        menuForm.Show();
                    }
                }
            }
            if (!appOpened)
            {
                Form9 app = new Form9();
                app.BringToFront();
                app.MdiParent = this;
                app.Dock = DockStyle.Fill;
                app.Show();
            }
            if (webBrowser1.Visible)
            {
                webBrowser1.Hide();
            }
        }

        /// <summary>
        /// Same pattern, keyed on "Form10".
        /// </summary>
        private void searchTMToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool appOpened = false;
            if (this.MdiChildren.Count() > 0)
            {
                foreach (Form menuForm in this.MdiChildren)
                {
                    if (menuForm.Name != "Form10")
                        menuForm.Close();
                    else
                    {
                        appOpened = true;
                        menuForm.Show();
                    }
                }
            }
            if (!appOpened)
            {
                Form10 app = new Form10();
                app.BringToFront();
                app.MdiParent = this;
                app.Dock = DockStyle.Fill;
                app.Show();
            }
            if (webBrowser1.Visible)
            {
                webBrowser1.Hide();
            }
        }

        /// <summary>
        /// Same pattern, keyed on "Form11".
        /// </summary>
        private void alignParallelCorpusToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool appOpened = false;
            if (this.MdiChildren.Count() > 0)
            {
                foreach (Form menuForm in this.MdiChildren)
                {
                    if (menuForm.Name != "Form11")
                        menuForm.Close();
                    else
                    {
                        appOpened = true;
                        menuForm.Show();
                    }
                }
            }
            if (!appOpened)
            {
                Form11 app = new Form11();
                app.BringToFront();
                app.MdiParent = this;
                app.Dock = DockStyle.Fill;
                app.Show();
            }
            if (webBrowser1.Visible)
            {
                webBrowser1.Hide();
            }
        }

        /// <summary>
        /// Same pattern, keyed on "Form12".
        /// </summary>
        private void convertFileEncodingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool appOpened = false;
            if (this.MdiChildren.Count() > 0)
            {
                foreach (Form menuForm in this.MdiChildren)
                {
                    if (menuForm.Name != "Form12")
                        menuForm.Close();
                    else
                    {
                        appOpened = true;
                        menuForm.Show();
                    }
                }
            }
            if (!appOpened)
            {
                Form12 app = new Form12();
                app.BringToFront();
                app.MdiParent = this;
                app.Dock = DockStyle.Fill;
                app.Show();
            }
            if (webBrowser1.Visible)
            {
                webBrowser1.Hide();
            }
        }

        /// <summary>
        /// Settings opens as a floating child rather than a docked one, placed according to its own
        /// size instead of filling the container. It still closes every other child, docked tool
        /// windows included.
        /// </summary>
        private void settingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool appOpened = false;
            if (this.MdiChildren.Count() > 0)
            {
                foreach (Form menuForm in this.MdiChildren)
                {
                    if (menuForm.Name != "SettingsForm")
                        menuForm.Close();
                    else
                    {
                        appOpened = true;
                        // An already open settings window is only repositioned, not shown again. X
                        // centers it horizontally, and Y places its top one third of the way down
                        // the leftover height. For example, a 1000x600 client area and a 400x300
                        // form give the point (300, 100). A form larger than the client area gets
                        // negative coordinates.
                        menuForm.Location = new Point((this.ClientSize.Width - menuForm.Width) / 2, (this.ClientSize.Height - menuForm.Height) / 3);
                    }
                }
            }
            if (!appOpened)
            {
                SettingsForm app = new SettingsForm();
                // Marked as not top-level so that it can live inside the container as an MDI
                // child.
                app.TopLevel = false;
                app.MdiParent = this;
                app.StartPosition = FormStartPosition.CenterScreen;
                app.Location = new Point((this.ClientSize.Width - app.Width) / 2, (this.ClientSize.Height - app.Height) / 3);
                // Show comes before BringToFront, so the window is created first and then raised
                // above any other child.
                app.Show();
                app.BringToFront();
            }
            if (webBrowser1.Visible)
            {
                webBrowser1.Hide();
            }
        }

        /// <summary>
        /// Builds a help address from PublicElement.Functionurl, the running product version, a
        /// help folder, the current language name and a fixed page name. It then hands the address
        /// to the shell, which opens it with the default handler for that kind of address.
        /// </summary>
        private void userGuideToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Process.Start(PublicElement.Functionurl + Application.ProductVersion + "/_help/" + PublicElement.CurrentLanguage + "/Xplatform_Normalizer.htm");
        }

        /// <summary>
        /// The About window follows the settings pattern: a non-docked child centered horizontally
        /// and placed one third of the way down.
        /// </summary>
        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool appOpened = false;
            if (this.MdiChildren.Count() > 0)
            {
                foreach (Form menuForm in this.MdiChildren)
                {
                    if (menuForm.Name != "AboutForm")
                        menuForm.Close();
                    else
                    {
                        appOpened = true;
                        menuForm.Location = new Point((this.ClientSize.Width - menuForm.Width) / 2, (this.ClientSize.Height - menuForm.Height) / 3);
                    }
                }
            }
            if (!appOpened)
            {
                AboutForm app = new AboutForm();
                app.TopLevel = false;
                app.MdiParent = this;
                // A manual start position makes the Location computed on the next line take effect
                // as given.
                app.StartPosition = FormStartPosition.Manual;
                app.Location = new Point((this.ClientSize.Width - app.Width) / 2, (this.ClientSize.Height - app.Height) / 3);
                app.Show();
                app.BringToFront();
            }
            if (webBrowser1.Visible)
            {
                webBrowser1.Hide();
            }
        }

        /// <summary>
        /// Declared async void because an event handler returns nothing; the UI thread stays
        /// responsive while the version is fetched, and the method resumes here afterwards.
        /// </summary>
        private async void checkUpdateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // An empty string from getNewVersion is taken as a failed lookup and produces the
            // warning box instead of a version comparison.
            string newversion = await Common.getNewVersion();
            if (newversion == "")
                MessageBox.Show(PublicElement.myHelp.Text(8), PublicElement.myHelp.Text(2), MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
            else if (common.isUpdateAvailable(newversion))
            {
                // The message and caption texts come from PublicElement.myHelp, looked up by
                // index.
                DialogResult dr1 = MessageBox.Show(PublicElement.myHelp.Text(7), PublicElement.myHelp.Text(1),
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                // Accepting opens the homepage and then closes this container, which also closes
                // its MDI children.
                if (dr1 == DialogResult.OK)
                {
                    Process.Start(PublicElement.Homepageurl);

                    this.Close();
                }
            }
            else
                MessageBox.Show(MultiLanguage.GetString("No_new_update_is_available"),
                    MultiLanguage.GetString("No_Updates"),
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Opens PublicElement.Homepageurl through the shell; unlike most items, it leaves the MDI
        /// children and the browser untouched.
        /// </summary>
        private void helpToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            Process.Start(PublicElement.Homepageurl);
        }


        /// <summary>
        /// Does nothing when English is already the current language. Otherwise it closes all MDI
        /// children, clears this form's controls, records the new language through
        /// MultiLanguage.SetDefaultLanguage and restarts.
        /// </summary>
        private void englishToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (PublicElement.CurrentLanguage != "English")
            {
                foreach (Form childForm in this.MdiChildren)
                {
                    childForm.Close();
                }
                this.Controls.Clear();
                // The choice is recorded before the restart, so it is already in place when the
                // new instance starts.
                MultiLanguage.SetDefaultLanguage("English");
                // Application.Restart starts a new instance; Kill then ends the current process at
                // once instead of letting it continue through normal shutdown.
                Application.Restart();
                Process.GetCurrentProcess().Kill();
            }
        }

        /// <summary>
        /// Same steps as the English handler with "SimplifiedChinese"; the guard makes clicking the
        /// current language a no-op.
        /// </summary>
        private void simplifiedChineseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (PublicElement.CurrentLanguage != "SimplifiedChinese")
            {
                foreach (Form childForm in this.MdiChildren)
                {
                    childForm.Close();
                }
                this.Controls.Clear();
                MultiLanguage.SetDefaultLanguage("SimplifiedChinese");
                Application.Restart();
                Process.GetCurrentProcess().Kill();
            }

        }

        /// <summary>
        /// Same steps with "TraditionalChinese".
        /// </summary>
        private void traditionalChineseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (PublicElement.CurrentLanguage != "TraditionalChinese")
            {
                foreach (Form childForm in this.MdiChildren)
                {
                    childForm.Close();
                }
                this.Controls.Clear();
                MultiLanguage.SetDefaultLanguage("TraditionalChinese");
                Application.Restart();
                Process.GetCurrentProcess().Kill();
            }
        }

        /// <summary>
        /// The plugin window uses the docked, fill-the-container pattern of the tool windows, keyed
        /// on the Name "PluginForm".
        /// </summary>
        private void pluginToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool appOpened = false;
            if (this.MdiChildren.Count() > 0)
            {
                foreach (Form menuForm in this.MdiChildren)
                {
                    if (menuForm.Name != "PluginForm")
                        menuForm.Close();
                    else
                    {
                        appOpened = true;
                        menuForm.Show();
                    }
                }
            }
            if (!appOpened)
            {
                PluginForm app = new PluginForm();
                app.BringToFront();
                app.MdiParent = this;
                app.Dock = DockStyle.Fill;
                app.Show();
            }
            if (webBrowser1.Visible)
            {
                webBrowser1.Hide();
            }
        }
    }
}
