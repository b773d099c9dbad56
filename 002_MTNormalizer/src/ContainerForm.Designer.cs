namespace MT_Normalizer
{
    partial class ContainerForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows窗体设计器生成的代码
        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContainerForm));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.moduleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mTNormalizeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fileCompareToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.modifySourceSegmentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.extractTextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.markColorInTargetSegmentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pseudoTranslateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.machineTranslateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.overlapSourceAndTranslationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.vetContentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.searchTMToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.alignParallelCorpusToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.convertFileEncodingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pluginToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.languageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.englishToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.simplifiedChineseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.traditionalChineseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.checkUpdateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.userGuideToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.moduleToolStripMenuItem,
            this.settingsToolStripMenuItem,
            this.pluginToolStripMenuItem,
            this.languageToolStripMenuItem,
            this.helpToolStripMenuItem});
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Name = "menuStrip1";
            // 
            // moduleToolStripMenuItem
            // 
            this.moduleToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mTNormalizeToolStripMenuItem,
            this.fileCompareToolStripMenuItem,
            this.modifySourceSegmentToolStripMenuItem,
            this.extractTextToolStripMenuItem,
            this.markColorInTargetSegmentToolStripMenuItem,
            this.pseudoTranslateToolStripMenuItem,
            this.machineTranslateToolStripMenuItem,
            this.overlapSourceAndTranslationToolStripMenuItem,
            this.vetContentToolStripMenuItem,
            this.searchTMToolStripMenuItem,
            this.alignParallelCorpusToolStripMenuItem,
            this.convertFileEncodingToolStripMenuItem});
            this.moduleToolStripMenuItem.Name = "moduleToolStripMenuItem";
            resources.ApplyResources(this.moduleToolStripMenuItem, "moduleToolStripMenuItem");
            // 
            // mTNormalizeToolStripMenuItem
            // 
            this.mTNormalizeToolStripMenuItem.Name = "mTNormalizeToolStripMenuItem";
            resources.ApplyResources(this.mTNormalizeToolStripMenuItem, "mTNormalizeToolStripMenuItem");
            this.mTNormalizeToolStripMenuItem.Click += new System.EventHandler(this.mTNormalizeToolStripMenuItem_Click);
            // 
            // fileCompareToolStripMenuItem
            // 
            this.fileCompareToolStripMenuItem.Name = "fileCompareToolStripMenuItem";
            resources.ApplyResources(this.fileCompareToolStripMenuItem, "fileCompareToolStripMenuItem");
            this.fileCompareToolStripMenuItem.Click += new System.EventHandler(this.fileCompareToolStripMenuItem_Click);
            // 
            // modifySourceSegmentToolStripMenuItem
            // 
            this.modifySourceSegmentToolStripMenuItem.Name = "modifySourceSegmentToolStripMenuItem";
            resources.ApplyResources(this.modifySourceSegmentToolStripMenuItem, "modifySourceSegmentToolStripMenuItem");
            this.modifySourceSegmentToolStripMenuItem.Click += new System.EventHandler(this.modifySourceSegmentToolStripMenuItem_Click);
            // 
            // extractTextToolStripMenuItem
            // 
            this.extractTextToolStripMenuItem.Name = "extractTextToolStripMenuItem";
            resources.ApplyResources(this.extractTextToolStripMenuItem, "extractTextToolStripMenuItem");
            this.extractTextToolStripMenuItem.Click += new System.EventHandler(this.extractTextToolStripMenuItem_Click);
            // 
            // markColorInTargetSegmentToolStripMenuItem
            // 
            this.markColorInTargetSegmentToolStripMenuItem.Name = "markColorInTargetSegmentToolStripMenuItem";
            resources.ApplyResources(this.markColorInTargetSegmentToolStripMenuItem, "markColorInTargetSegmentToolStripMenuItem");
            this.markColorInTargetSegmentToolStripMenuItem.Click += new System.EventHandler(this.markColorInTargetSegmentToolStripMenuItem_Click);
            // 
            // pseudoTranslateToolStripMenuItem
            // 
            this.pseudoTranslateToolStripMenuItem.Name = "pseudoTranslateToolStripMenuItem";
            resources.ApplyResources(this.pseudoTranslateToolStripMenuItem, "pseudoTranslateToolStripMenuItem");
            this.pseudoTranslateToolStripMenuItem.Click += new System.EventHandler(this.pseudoTranslateSDLXLIFFToolStripMenuItem_Click);
            // 
            // machineTranslateToolStripMenuItem
            // 
            this.machineTranslateToolStripMenuItem.Name = "machineTranslateToolStripMenuItem";
            resources.ApplyResources(this.machineTranslateToolStripMenuItem, "machineTranslateToolStripMenuItem");
            this.machineTranslateToolStripMenuItem.Click += new System.EventHandler(this.machineTranslateToolStripMenuItem_Click);
            // 
            // overlapSourceAndTranslationToolStripMenuItem
            // 
            this.overlapSourceAndTranslationToolStripMenuItem.Name = "overlapSourceAndTranslationToolStripMenuItem";
            resources.ApplyResources(this.overlapSourceAndTranslationToolStripMenuItem, "overlapSourceAndTranslationToolStripMenuItem");
            this.overlapSourceAndTranslationToolStripMenuItem.Click += new System.EventHandler(this.overlapSourceAndTranslationToolStripMenuItem_Click);
            // 
            // vetContentToolStripMenuItem
            // 
            this.vetContentToolStripMenuItem.Name = "vetContentToolStripMenuItem";
            resources.ApplyResources(this.vetContentToolStripMenuItem, "vetContentToolStripMenuItem");
            this.vetContentToolStripMenuItem.Click += new System.EventHandler(this.vetContentToolStripMenuItem_Click);
            // 
            // searchTMToolStripMenuItem
            // 
            this.searchTMToolStripMenuItem.Name = "searchTMToolStripMenuItem";
            resources.ApplyResources(this.searchTMToolStripMenuItem, "searchTMToolStripMenuItem");
            this.searchTMToolStripMenuItem.Click += new System.EventHandler(this.searchTMToolStripMenuItem_Click);
            // 
            // alignParallelCorpusToolStripMenuItem
            // 
            this.alignParallelCorpusToolStripMenuItem.Name = "alignParallelCorpusToolStripMenuItem";
            resources.ApplyResources(this.alignParallelCorpusToolStripMenuItem, "alignParallelCorpusToolStripMenuItem");
            this.alignParallelCorpusToolStripMenuItem.Click += new System.EventHandler(this.alignParallelCorpusToolStripMenuItem_Click);
            // 
            // convertFileEncodingToolStripMenuItem
            // 
            this.convertFileEncodingToolStripMenuItem.Name = "convertFileEncodingToolStripMenuItem";
            resources.ApplyResources(this.convertFileEncodingToolStripMenuItem, "convertFileEncodingToolStripMenuItem");
            this.convertFileEncodingToolStripMenuItem.Click += new System.EventHandler(this.convertFileEncodingToolStripMenuItem_Click);
            // 
            // settingsToolStripMenuItem
            // 
            this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            resources.ApplyResources(this.settingsToolStripMenuItem, "settingsToolStripMenuItem");
            this.settingsToolStripMenuItem.Click += new System.EventHandler(this.settingsToolStripMenuItem_Click);
            // 
            // pluginToolStripMenuItem
            // 
            this.pluginToolStripMenuItem.Name = "pluginToolStripMenuItem";
            resources.ApplyResources(this.pluginToolStripMenuItem, "pluginToolStripMenuItem");
            this.pluginToolStripMenuItem.Click += new System.EventHandler(this.pluginToolStripMenuItem_Click);
            // 
            // languageToolStripMenuItem
            // 
            this.languageToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.englishToolStripMenuItem,
            this.simplifiedChineseToolStripMenuItem,
            this.traditionalChineseToolStripMenuItem});
            this.languageToolStripMenuItem.Name = "languageToolStripMenuItem";
            resources.ApplyResources(this.languageToolStripMenuItem, "languageToolStripMenuItem");
            // 
            // englishToolStripMenuItem
            // 
            this.englishToolStripMenuItem.Name = "englishToolStripMenuItem";
            resources.ApplyResources(this.englishToolStripMenuItem, "englishToolStripMenuItem");
            this.englishToolStripMenuItem.Click += new System.EventHandler(this.englishToolStripMenuItem_Click);
            // 
            // simplifiedChineseToolStripMenuItem
            // 
            this.simplifiedChineseToolStripMenuItem.Name = "simplifiedChineseToolStripMenuItem";
            resources.ApplyResources(this.simplifiedChineseToolStripMenuItem, "simplifiedChineseToolStripMenuItem");
            this.simplifiedChineseToolStripMenuItem.Click += new System.EventHandler(this.simplifiedChineseToolStripMenuItem_Click);
            // 
            // traditionalChineseToolStripMenuItem
            // 
            this.traditionalChineseToolStripMenuItem.Name = "traditionalChineseToolStripMenuItem";
            resources.ApplyResources(this.traditionalChineseToolStripMenuItem, "traditionalChineseToolStripMenuItem");
            this.traditionalChineseToolStripMenuItem.Click += new System.EventHandler(this.traditionalChineseToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.checkUpdateToolStripMenuItem,
            this.helpToolStripMenuItem1,
            this.userGuideToolStripMenuItem,
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            resources.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
            // 
            // checkUpdateToolStripMenuItem
            // 
            this.checkUpdateToolStripMenuItem.Name = "checkUpdateToolStripMenuItem";
            resources.ApplyResources(this.checkUpdateToolStripMenuItem, "checkUpdateToolStripMenuItem");
            this.checkUpdateToolStripMenuItem.Click += new System.EventHandler(this.checkUpdateToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem1
            // 
            this.helpToolStripMenuItem1.Name = "helpToolStripMenuItem1";
            resources.ApplyResources(this.helpToolStripMenuItem1, "helpToolStripMenuItem1");
            this.helpToolStripMenuItem1.Click += new System.EventHandler(this.helpToolStripMenuItem1_Click);
            // 
            // userGuideToolStripMenuItem
            // 
            this.userGuideToolStripMenuItem.Name = "userGuideToolStripMenuItem";
            resources.ApplyResources(this.userGuideToolStripMenuItem, "userGuideToolStripMenuItem");
            this.userGuideToolStripMenuItem.Click += new System.EventHandler(this.userGuideToolStripMenuItem_Click);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            resources.ApplyResources(this.aboutToolStripMenuItem, "aboutToolStripMenuItem");
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // webBrowser1
            // 
            resources.ApplyResources(this.webBrowser1, "webBrowser1");
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.ScriptErrorsSuppressed = true;
            // 
            // ContainerForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.webBrowser1);
            this.Controls.Add(this.menuStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.IsMdiContainer = true;
            this.KeyPreview = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "ContainerForm";
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem moduleToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mTNormalizeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fileCompareToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;


        private System.Windows.Forms.ToolStripMenuItem modifySourceSegmentToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem settingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem userGuideToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem extractTextToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem markColorInTargetSegmentToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pseudoTranslateToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem checkUpdateToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem machineTranslateToolStripMenuItem;
        private System.Windows.Forms.WebBrowser webBrowser1;
        private System.Windows.Forms.ToolStripMenuItem languageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem englishToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem simplifiedChineseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem traditionalChineseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem overlapSourceAndTranslationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pluginToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem vetContentToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem searchTMToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem alignParallelCorpusToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem convertFileEncodingToolStripMenuItem;
    }
}
