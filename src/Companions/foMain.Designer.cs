namespace Companions
{
    partial class foMain
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            LVCSRDiktat.ExtendedRichTextBox.CharStyle charStyle1 = new LVCSRDiktat.ExtendedRichTextBox.CharStyle();
            LVCSRDiktat.ExtendedRichTextBox.ParaLineSpacing paraLineSpacing1 = new LVCSRDiktat.ExtendedRichTextBox.ParaLineSpacing();
            LVCSRDiktat.ExtendedRichTextBox.ParaListStyle paraListStyle1 = new LVCSRDiktat.ExtendedRichTextBox.ParaListStyle();
            LVCSRDiktat.ExtendedRichTextBox.CharStyle charStyle2 = new LVCSRDiktat.ExtendedRichTextBox.CharStyle();
            LVCSRDiktat.ExtendedRichTextBox.ParaLineSpacing paraLineSpacing2 = new LVCSRDiktat.ExtendedRichTextBox.ParaLineSpacing();
            LVCSRDiktat.ExtendedRichTextBox.ParaListStyle paraListStyle2 = new LVCSRDiktat.ExtendedRichTextBox.ParaListStyle();
            LVCSRDiktat.ExtendedRichTextBox.CharStyle charStyle3 = new LVCSRDiktat.ExtendedRichTextBox.CharStyle();
            LVCSRDiktat.ExtendedRichTextBox.ParaLineSpacing paraLineSpacing3 = new LVCSRDiktat.ExtendedRichTextBox.ParaLineSpacing();
            LVCSRDiktat.ExtendedRichTextBox.ParaListStyle paraListStyle3 = new LVCSRDiktat.ExtendedRichTextBox.ParaListStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(foMain));
            this.notes = new System.Windows.Forms.RichTextBox();
            this.buStart = new System.Windows.Forms.Button();
            this.imPhoto = new System.Windows.Forms.PictureBox();
            this.buLogin = new System.Windows.Forms.Button();
            this.soundVolume = new System.Windows.Forms.TrackBar();
            this.buPause = new System.Windows.Forms.Button();
            this.menu = new System.Windows.Forms.MenuStrip();
            this.tsmFile = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmExit = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmCheckUpdate = new System.Windows.Forms.ToolStripMenuItem();
            this.tssm1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmTools = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmSelectUser = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmOptions = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmMicrophoneSet = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmShow = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmWindow = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmWindowNormal = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmWindowMax = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmWindowFullscreen = new System.Windows.Forms.ToolStripMenuItem();
            this.dEBUGToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmWaitForInamode = new System.Windows.Forms.ToolStripMenuItem();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.recognizedSystem = new LVCSRDiktat.ExtendedRichTextBox();
            this.recognized = new LVCSRDiktat.LVCSRRichTextBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.rbHistory = new LVCSRDiktat.ExtendedRichTextBox();
            this.buPrevFoto = new System.Windows.Forms.Button();
            this.buNextFoto = new System.Windows.Forms.Button();
            this.panelWorking = new System.Windows.Forms.Panel();
            this.lReason = new System.Windows.Forms.Label();
            this.lWaiting = new System.Windows.Forms.Label();
            this.lFotoName = new System.Windows.Forms.Label();
            this.pPhotoLoading = new System.Windows.Forms.ProgressBar();
            this.lFotoIndex = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.vybuzeni = new MyProgressBar.MyProgressBar();
            this.bwInitialize = new System.ComponentModel.BackgroundWorker();
            this.logo = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tsAdaptationProgress = new System.Windows.Forms.ProgressBar();
            this.tsAdaptationLabel = new System.Windows.Forms.Label();
            this.toolTips = new System.Windows.Forms.ToolTip(this.components);
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.wbSamuela = new WebBrowserMy();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            ((System.ComponentModel.ISupportInitialize)(this.imPhoto)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.soundVolume)).BeginInit();
            this.menu.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.panelWorking.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.logo)).BeginInit();
            this.panel1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.SuspendLayout();
            // 
            // notes
            // 
            this.notes.Location = new System.Drawing.Point(39, 93);
            this.notes.Name = "notes";
            this.notes.Size = new System.Drawing.Size(27, 26);
            this.notes.TabIndex = 2;
            this.notes.TabStop = false;
            this.notes.Tag = "0";
            this.notes.Text = "";
            this.notes.Visible = false;
            this.notes.VisibleChanged += new System.EventHandler(this.notes_VisibleChanged);
            // 
            // buStart
            // 
            this.buStart.Location = new System.Drawing.Point(72, 93);
            this.buStart.Name = "buStart";
            this.buStart.Size = new System.Drawing.Size(72, 26);
            this.buStart.TabIndex = 3;
            this.buStart.TabStop = false;
            this.buStart.Text = "Start";
            this.buStart.UseVisualStyleBackColor = true;
            this.buStart.Visible = false;
            this.buStart.Click += new System.EventHandler(this.buStart_Click);
            // 
            // imPhoto
            // 
            this.imPhoto.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.imPhoto.InitialImage = null;
            this.imPhoto.Location = new System.Drawing.Point(26, 23);
            this.imPhoto.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.imPhoto.Name = "imPhoto";
            this.imPhoto.Size = new System.Drawing.Size(508, 351);
            this.imPhoto.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.imPhoto.TabIndex = 1;
            this.imPhoto.TabStop = false;
            this.imPhoto.LoadCompleted += new System.ComponentModel.AsyncCompletedEventHandler(this.imPhoto_LoadCompleted);
            this.imPhoto.LoadProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.imPhoto_LoadProgressChanged);
            // 
            // buLogin
            // 
            this.buLogin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buLogin.Image = global::Companions.Properties.Resources.Users_16;
            this.buLogin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buLogin.Location = new System.Drawing.Point(4, 633);
            this.buLogin.Name = "buLogin";
            this.buLogin.Size = new System.Drawing.Size(100, 33);
            this.buLogin.TabIndex = 1;
            this.buLogin.Text = "          Login";
            this.buLogin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buLogin.UseVisualStyleBackColor = true;
            this.buLogin.Click += new System.EventHandler(this.tsmSelectUser_Click);
            // 
            // soundVolume
            // 
            this.soundVolume.LargeChange = 10;
            this.soundVolume.Location = new System.Drawing.Point(3, 133);
            this.soundVolume.Maximum = 100;
            this.soundVolume.Name = "soundVolume";
            this.soundVolume.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.soundVolume.Size = new System.Drawing.Size(45, 124);
            this.soundVolume.TabIndex = 1;
            this.soundVolume.TickFrequency = 10;
            this.soundVolume.TickStyle = System.Windows.Forms.TickStyle.Both;
            this.soundVolume.Scroll += new System.EventHandler(this.soundVolume_Scroll);
            // 
            // buPause
            // 
            this.buPause.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buPause.Enabled = false;
            this.buPause.Image = global::Companions.Properties.Resources.record_pause;
            this.buPause.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buPause.Location = new System.Drawing.Point(110, 633);
            this.buPause.Name = "buPause";
            this.buPause.Size = new System.Drawing.Size(100, 33);
            this.buPause.TabIndex = 2;
            this.buPause.Text = "          Pauza";
            this.buPause.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buPause.UseVisualStyleBackColor = true;
            this.buPause.Click += new System.EventHandler(this.buPause_Click);
            // 
            // menu
            // 
            this.menu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmFile,
            this.tsmHelp,
            this.tsmTools,
            this.tsmShow,
            this.dEBUGToolStripMenuItem});
            this.menu.Location = new System.Drawing.Point(0, 0);
            this.menu.Name = "menu";
            this.menu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.menu.Size = new System.Drawing.Size(1038, 24);
            this.menu.TabIndex = 2;
            this.menu.Text = "menuStrip1";
            // 
            // tsmFile
            // 
            this.tsmFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmExit});
            this.tsmFile.Name = "tsmFile";
            this.tsmFile.Size = new System.Drawing.Size(53, 20);
            this.tsmFile.Text = "&Soubor";
            // 
            // tsmExit
            // 
            this.tsmExit.Image = global::Companions.Properties.Resources.fileclose;
            this.tsmExit.Name = "tsmExit";
            this.tsmExit.Size = new System.Drawing.Size(103, 22);
            this.tsmExit.Text = "&Konec";
            this.tsmExit.Click += new System.EventHandler(this.tsmExit_Click);
            // 
            // tsmHelp
            // 
            this.tsmHelp.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsmHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmCheckUpdate,
            this.tssm1,
            this.tsmAbout});
            this.tsmHelp.Name = "tsmHelp";
            this.tsmHelp.Size = new System.Drawing.Size(68, 20);
            this.tsmHelp.Text = "&Nápověda";
            // 
            // tsmCheckUpdate
            // 
            this.tsmCheckUpdate.Name = "tsmCheckUpdate";
            this.tsmCheckUpdate.ShowShortcutKeys = false;
            this.tsmCheckUpdate.Size = new System.Drawing.Size(156, 22);
            this.tsmCheckUpdate.Text = "Zjistit novější verzi";
            this.tsmCheckUpdate.Click += new System.EventHandler(this.tsmCheckUpdate_Click);
            // 
            // tssm1
            // 
            this.tssm1.Name = "tssm1";
            this.tssm1.Size = new System.Drawing.Size(153, 6);
            // 
            // tsmAbout
            // 
            this.tsmAbout.Name = "tsmAbout";
            this.tsmAbout.Size = new System.Drawing.Size(156, 22);
            this.tsmAbout.Text = "O &Aplikaci";
            this.tsmAbout.Click += new System.EventHandler(this.tsmAbout_Click);
            // 
            // tsmTools
            // 
            this.tsmTools.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmSelectUser,
            this.tsmOptions,
            this.tsmMicrophoneSet});
            this.tsmTools.Name = "tsmTools";
            this.tsmTools.Size = new System.Drawing.Size(60, 20);
            this.tsmTools.Text = "Nástr&oje";
            // 
            // tsmSelectUser
            // 
            this.tsmSelectUser.Image = global::Companions.Properties.Resources.Users_16;
            this.tsmSelectUser.Name = "tsmSelectUser";
            this.tsmSelectUser.ShowShortcutKeys = false;
            this.tsmSelectUser.Size = new System.Drawing.Size(172, 22);
            this.tsmSelectUser.Text = "&Výběr uživatele...";
            this.tsmSelectUser.Click += new System.EventHandler(this.tsmSelectUser_Click);
            // 
            // tsmOptions
            // 
            this.tsmOptions.Image = global::Companions.Properties.Resources.Settings_16;
            this.tsmOptions.Name = "tsmOptions";
            this.tsmOptions.Size = new System.Drawing.Size(172, 22);
            this.tsmOptions.Text = "&Nastavení programu";
            this.tsmOptions.Click += new System.EventHandler(this.tsmOptions_Click);
            // 
            // tsmMicrophoneSet
            // 
            this.tsmMicrophoneSet.Image = global::Companions.Properties.Resources.microphone;
            this.tsmMicrophoneSet.Name = "tsmMicrophoneSet";
            this.tsmMicrophoneSet.Size = new System.Drawing.Size(172, 22);
            this.tsmMicrophoneSet.Text = "Nastavení &mikrofonu";
            this.tsmMicrophoneSet.Click += new System.EventHandler(this.tsmMicrophoneSet_Click);
            // 
            // tsmShow
            // 
            this.tsmShow.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmWindow});
            this.tsmShow.Name = "tsmShow";
            this.tsmShow.Size = new System.Drawing.Size(58, 20);
            this.tsmShow.Text = "Zobrazit";
            // 
            // tsmWindow
            // 
            this.tsmWindow.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmWindowNormal,
            this.tsmWindowMax,
            this.tsmWindowFullscreen});
            this.tsmWindow.Name = "tsmWindow";
            this.tsmWindow.Size = new System.Drawing.Size(99, 22);
            this.tsmWindow.Text = "Okno";
            // 
            // tsmWindowNormal
            // 
            this.tsmWindowNormal.Checked = true;
            this.tsmWindowNormal.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tsmWindowNormal.Image = global::Companions.Properties.Resources.selected;
            this.tsmWindowNormal.Name = "tsmWindowNormal";
            this.tsmWindowNormal.Size = new System.Drawing.Size(149, 22);
            this.tsmWindowNormal.Tag = "1";
            this.tsmWindowNormal.Text = "Normální";
            this.tsmWindowNormal.Click += new System.EventHandler(this.tsmWindowNormal_Click);
            // 
            // tsmWindowMax
            // 
            this.tsmWindowMax.Name = "tsmWindowMax";
            this.tsmWindowMax.Size = new System.Drawing.Size(149, 22);
            this.tsmWindowMax.Tag = "1";
            this.tsmWindowMax.Text = "Maximalizované";
            this.tsmWindowMax.Click += new System.EventHandler(this.tsmWindowMax_Click);
            // 
            // tsmWindowFullscreen
            // 
            this.tsmWindowFullscreen.Name = "tsmWindowFullscreen";
            this.tsmWindowFullscreen.Size = new System.Drawing.Size(149, 22);
            this.tsmWindowFullscreen.Tag = "2";
            this.tsmWindowFullscreen.Text = "Celá obrazovka";
            this.tsmWindowFullscreen.Click += new System.EventHandler(this.tsmWindowFullscreen_Click);
            // 
            // dEBUGToolStripMenuItem
            // 
            this.dEBUGToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmWaitForInamode});
            this.dEBUGToolStripMenuItem.Name = "dEBUGToolStripMenuItem";
            this.dEBUGToolStripMenuItem.Size = new System.Drawing.Size(52, 20);
            this.dEBUGToolStripMenuItem.Text = "DEBUG";
            // 
            // tsmWaitForInamode
            // 
            this.tsmWaitForInamode.Checked = true;
            this.tsmWaitForInamode.CheckOnClick = true;
            this.tsmWaitForInamode.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tsmWaitForInamode.Name = "tsmWaitForInamode";
            this.tsmWaitForInamode.Size = new System.Drawing.Size(190, 22);
            this.tsmWaitForInamode.Text = "Čekat na odpoveď z DM";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.recognizedSystem);
            this.groupBox2.Controls.Add(this.recognized);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox2.Location = new System.Drawing.Point(0, 0);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(624, 109);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Uživatel říká:";
            // 
            // recognizedSystem
            // 
            this.recognizedSystem.BackColor = System.Drawing.SystemColors.Control;
            this.recognizedSystem.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.recognizedSystem.Location = new System.Drawing.Point(185, 30);
            this.recognizedSystem.Name = "recognizedSystem";
            this.recognizedSystem.ReadOnly = true;
            this.recognizedSystem.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            charStyle1.Bold = false;
            charStyle1.Italic = false;
            charStyle1.Link = false;
            charStyle1.Strikeout = false;
            charStyle1.Underline = false;
            this.recognizedSystem.SelectionCharStyle = charStyle1;
            this.recognizedSystem.SelectionFont2 = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Inch);
            paraLineSpacing1.ExactSpacing = 0;
            paraLineSpacing1.SpacingStyle = LVCSRDiktat.ExtendedRichTextBox.ParaLineSpacing.LineSpacingStyle.Unknown;
            this.recognizedSystem.SelectionLineSpacing = paraLineSpacing1;
            paraListStyle1.BulletCharCode = ((short)(0));
            paraListStyle1.NumberingStart = ((short)(0));
            paraListStyle1.Style = LVCSRDiktat.ExtendedRichTextBox.ParaListStyle.ListStyle.NumberAndParenthesis;
            paraListStyle1.Type = LVCSRDiktat.ExtendedRichTextBox.ParaListStyle.ListType.None;
            this.recognizedSystem.SelectionListType = paraListStyle1;
            this.recognizedSystem.SelectionOffsetType = LVCSRDiktat.ExtendedRichTextBox.OffsetType.None;
            this.recognizedSystem.SelectionSpaceAfter = 0;
            this.recognizedSystem.SelectionSpaceBefore = 0;
            this.recognizedSystem.Size = new System.Drawing.Size(280, 63);
            this.recognizedSystem.TabIndex = 1;
            this.recognizedSystem.Text = "";
            this.recognizedSystem.Visible = false;
            // 
            // recognized
            // 
            this.recognized.AcceptsTab = true;
            this.recognized.BackColor = System.Drawing.SystemColors.Control;
            this.recognized.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.recognized.EditEnabled = false;
            this.recognized.HideSelection = false;
            this.recognized.HintEnabled = false;
            this.recognized.LastWordDeleteEnabled = false;
            this.recognized.Location = new System.Drawing.Point(39, 19);
            this.recognized.Name = "recognized";
            this.recognized.OverwriteMode = false;
            this.recognized.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            charStyle2.Bold = false;
            charStyle2.Italic = false;
            charStyle2.Link = false;
            charStyle2.Strikeout = false;
            charStyle2.Underline = false;
            this.recognized.SelectionCharStyle = charStyle2;
            this.recognized.SelectionFont2 = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Inch);
            paraLineSpacing2.ExactSpacing = 0;
            paraLineSpacing2.SpacingStyle = LVCSRDiktat.ExtendedRichTextBox.ParaLineSpacing.LineSpacingStyle.Unknown;
            this.recognized.SelectionLineSpacing = paraLineSpacing2;
            paraListStyle2.BulletCharCode = ((short)(0));
            paraListStyle2.NumberingStart = ((short)(0));
            paraListStyle2.Style = LVCSRDiktat.ExtendedRichTextBox.ParaListStyle.ListStyle.NumberAndParenthesis;
            paraListStyle2.Type = LVCSRDiktat.ExtendedRichTextBox.ParaListStyle.ListType.None;
            this.recognized.SelectionListType = paraListStyle2;
            this.recognized.SelectionOffsetType = LVCSRDiktat.ExtendedRichTextBox.OffsetType.None;
            this.recognized.SelectionSpaceAfter = 0;
            this.recognized.SelectionSpaceBefore = 0;
            this.recognized.Size = new System.Drawing.Size(240, 63);
            this.recognized.TabIndex = 0;
            this.recognized.Text = "";
            this.recognized.ResulBreakReached += new LVCSRDiktat.LVCSRRichTextBox.StatusReached(this.recognized_ResulBreakReached);
            this.recognized.ProcessCommand += new LVCSRDiktat.LVCSRRichTextBox.ProcessCommandDelegate(this.recognized_ProcessCommand);
            this.recognized.GetActionEnabled += new LVCSRDiktat.LVCSRRichTextBox.GetActionEnabledDelegate(this.recognized_GetActionEnabled);
            this.recognized.SilenceTresholdReached += new LVCSRDiktat.LVCSRRichTextBox.StatusReached(this.recognized_SilenceTresholdReached);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.rbHistory);
            this.groupBox3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox3.Location = new System.Drawing.Point(0, 0);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(624, 134);
            this.groupBox3.TabIndex = 0;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Historie:";
            // 
            // rbHistory
            // 
            this.rbHistory.BackColor = System.Drawing.SystemColors.Control;
            this.rbHistory.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rbHistory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rbHistory.Location = new System.Drawing.Point(3, 16);
            this.rbHistory.Name = "rbHistory";
            this.rbHistory.ReadOnly = true;
            this.rbHistory.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.ForcedVertical;
            charStyle3.Bold = false;
            charStyle3.Italic = false;
            charStyle3.Link = false;
            charStyle3.Strikeout = false;
            charStyle3.Underline = false;
            this.rbHistory.SelectionCharStyle = charStyle3;
            this.rbHistory.SelectionFont2 = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Inch);
            paraLineSpacing3.ExactSpacing = 0;
            paraLineSpacing3.SpacingStyle = LVCSRDiktat.ExtendedRichTextBox.ParaLineSpacing.LineSpacingStyle.Unknown;
            this.rbHistory.SelectionLineSpacing = paraLineSpacing3;
            paraListStyle3.BulletCharCode = ((short)(0));
            paraListStyle3.NumberingStart = ((short)(0));
            paraListStyle3.Style = LVCSRDiktat.ExtendedRichTextBox.ParaListStyle.ListStyle.NumberAndParenthesis;
            paraListStyle3.Type = LVCSRDiktat.ExtendedRichTextBox.ParaListStyle.ListType.None;
            this.rbHistory.SelectionListType = paraListStyle3;
            this.rbHistory.SelectionOffsetType = LVCSRDiktat.ExtendedRichTextBox.OffsetType.None;
            this.rbHistory.SelectionSpaceAfter = 0;
            this.rbHistory.SelectionSpaceBefore = 0;
            this.rbHistory.Size = new System.Drawing.Size(618, 115);
            this.rbHistory.TabIndex = 0;
            this.rbHistory.Text = "";
            // 
            // buPrevFoto
            // 
            this.buPrevFoto.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.buPrevFoto.FlatAppearance.BorderSize = 0;
            this.buPrevFoto.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buPrevFoto.Location = new System.Drawing.Point(1, 23);
            this.buPrevFoto.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.buPrevFoto.Name = "buPrevFoto";
            this.buPrevFoto.Size = new System.Drawing.Size(22, 351);
            this.buPrevFoto.TabIndex = 0;
            this.buPrevFoto.TabStop = false;
            this.buPrevFoto.Text = "<";
            this.buPrevFoto.UseVisualStyleBackColor = true;
            this.buPrevFoto.Click += new System.EventHandler(this.buPrevFoto_Click);
            // 
            // buNextFoto
            // 
            this.buNextFoto.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.buNextFoto.FlatAppearance.BorderSize = 0;
            this.buNextFoto.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buNextFoto.Location = new System.Drawing.Point(537, 24);
            this.buNextFoto.Margin = new System.Windows.Forms.Padding(0, 3, 3, 0);
            this.buNextFoto.Name = "buNextFoto";
            this.buNextFoto.Size = new System.Drawing.Size(25, 350);
            this.buNextFoto.TabIndex = 1;
            this.buNextFoto.TabStop = false;
            this.buNextFoto.Text = ">";
            this.buNextFoto.UseVisualStyleBackColor = true;
            this.buNextFoto.Click += new System.EventHandler(this.buNextFoto_Click);
            // 
            // panelWorking
            // 
            this.panelWorking.BackColor = System.Drawing.SystemColors.ControlDark;
            this.panelWorking.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelWorking.Controls.Add(this.lReason);
            this.panelWorking.Controls.Add(this.lWaiting);
            this.panelWorking.Location = new System.Drawing.Point(39, 37);
            this.panelWorking.Name = "panelWorking";
            this.panelWorking.Size = new System.Drawing.Size(266, 50);
            this.panelWorking.TabIndex = 53;
            this.panelWorking.Visible = false;
            // 
            // lReason
            // 
            this.lReason.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lReason.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lReason.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lReason.Location = new System.Drawing.Point(1, 0);
            this.lReason.Name = "lReason";
            this.lReason.Size = new System.Drawing.Size(262, 25);
            this.lReason.TabIndex = 0;
            this.lReason.Text = "Zpracování ...";
            this.lReason.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lWaiting
            // 
            this.lWaiting.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lWaiting.Location = new System.Drawing.Point(2, 25);
            this.lWaiting.Name = "lWaiting";
            this.lWaiting.Size = new System.Drawing.Size(261, 23);
            this.lWaiting.TabIndex = 1;
            this.lWaiting.Text = "Čekejte prosím ...";
            this.lWaiting.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lFotoName
            // 
            this.lFotoName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lFotoName.Location = new System.Drawing.Point(23, 7);
            this.lFotoName.Name = "lFotoName";
            this.lFotoName.Size = new System.Drawing.Size(439, 13);
            this.lFotoName.TabIndex = 4;
            this.lFotoName.Text = "Zdroj: neznámý";
            this.lFotoName.UseMnemonic = false;
            // 
            // pPhotoLoading
            // 
            this.pPhotoLoading.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pPhotoLoading.Location = new System.Drawing.Point(400, 10);
            this.pPhotoLoading.Name = "pPhotoLoading";
            this.pPhotoLoading.Size = new System.Drawing.Size(62, 10);
            this.pPhotoLoading.TabIndex = 54;
            this.pPhotoLoading.Visible = false;
            // 
            // lFotoIndex
            // 
            this.lFotoIndex.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lFotoIndex.Location = new System.Drawing.Point(468, 7);
            this.lFotoIndex.Name = "lFotoIndex";
            this.lFotoIndex.Size = new System.Drawing.Size(70, 13);
            this.lFotoIndex.TabIndex = 5;
            this.lFotoIndex.Text = "[0/0]";
            this.lFotoIndex.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.vybuzeni, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.soundVolume, 0, 1);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(570, 120);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(51, 260);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // vybuzeni
            // 
            this.vybuzeni.BarColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            this.vybuzeni.BorderColor = System.Drawing.Color.Black;
            this.vybuzeni.DashesCount = 8;
            this.vybuzeni.FillStyle = MyProgressBar.MyProgressBar.FillStyles.Dashed;
            this.vybuzeni.Location = new System.Drawing.Point(3, 3);
            this.vybuzeni.Maximum = 100;
            this.vybuzeni.Minimum = 0;
            this.vybuzeni.Name = "vybuzeni";
            this.vybuzeni.OrientationStyle = MyProgressBar.MyProgressBar.OrientationStyles.Vertical;
            this.vybuzeni.Size = new System.Drawing.Size(44, 124);
            this.vybuzeni.Step = 10;
            this.vybuzeni.TabIndex = 0;
            this.vybuzeni.TabStop = false;
            this.vybuzeni.Value = 0;
            // 
            // bwInitialize
            // 
            this.bwInitialize.WorkerReportsProgress = true;
            this.bwInitialize.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bwInitialize_DoWork);
            this.bwInitialize.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.bwInitialize_ProgressChanged);
            // 
            // logo
            // 
            this.logo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.logo.Image = global::Companions.Properties.Resources.copaLogoColor;
            this.logo.Location = new System.Drawing.Point(570, 3);
            this.logo.Name = "logo";
            this.logo.Size = new System.Drawing.Size(51, 114);
            this.logo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.logo.TabIndex = 3;
            this.logo.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.notes);
            this.panel1.Controls.Add(this.buNextFoto);
            this.panel1.Controls.Add(this.lFotoName);
            this.panel1.Controls.Add(this.pPhotoLoading);
            this.panel1.Controls.Add(this.imPhoto);
            this.panel1.Controls.Add(this.panelWorking);
            this.panel1.Controls.Add(this.buPrevFoto);
            this.panel1.Controls.Add(this.buStart);
            this.panel1.Controls.Add(this.lFotoIndex);
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(565, 377);
            this.panel1.TabIndex = 1;
            // 
            // tsAdaptationProgress
            // 
            this.tsAdaptationProgress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.tsAdaptationProgress.Location = new System.Drawing.Point(304, 645);
            this.tsAdaptationProgress.Maximum = 10000;
            this.tsAdaptationProgress.Name = "tsAdaptationProgress";
            this.tsAdaptationProgress.Size = new System.Drawing.Size(100, 16);
            this.tsAdaptationProgress.TabIndex = 56;
            // 
            // tsAdaptationLabel
            // 
            this.tsAdaptationLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.tsAdaptationLabel.AutoSize = true;
            this.tsAdaptationLabel.Location = new System.Drawing.Point(218, 647);
            this.tsAdaptationLabel.Name = "tsAdaptationLabel";
            this.tsAdaptationLabel.Size = new System.Drawing.Size(80, 13);
            this.tsAdaptationLabel.TabIndex = 57;
            this.tsAdaptationLabel.Text = "Další adaptace";
            // 
            // toolTips
            // 
            this.toolTips.AutomaticDelay = 1000;
            this.toolTips.UseAnimation = false;
            this.toolTips.UseFading = false;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.panel1);
            this.splitContainer1.Panel1.Controls.Add(this.logo);
            this.splitContainer1.Panel1.Controls.Add(this.tableLayoutPanel1);
            this.splitContainer1.Panel1MinSize = 383;
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.groupBox2);
            this.splitContainer1.Size = new System.Drawing.Size(624, 496);
            this.splitContainer1.SplitterDistance = 383;
            this.splitContainer1.TabIndex = 1;
            // 
            // wbSamuela
            // 
            this.wbSamuela.AllowWebBrowserDrop = false;
            this.wbSamuela.IsWebBrowserContextMenuEnabled = false;
            this.wbSamuela.Location = new System.Drawing.Point(4, 27);
            this.wbSamuela.MaximumSize = new System.Drawing.Size(400, 600);
            this.wbSamuela.MinimumSize = new System.Drawing.Size(20, 20);
            this.wbSamuela.Name = "wbSamuela";
            this.wbSamuela.ScriptErrorsSuppressed = true;
            this.wbSamuela.ScrollBarsEnabled = false;
            this.wbSamuela.Size = new System.Drawing.Size(400, 600);
            this.wbSamuela.TabIndex = 55;
            this.wbSamuela.TabStop = false;
            this.wbSamuela.Url = new System.Uri("", System.UriKind.Relative);
            this.wbSamuela.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.wbSamuela_DocumentCompleted);
            this.wbSamuela.Navigated += new System.Windows.Forms.WebBrowserNavigatedEventHandler(this.wbSamuela_Navigated);
            // 
            // splitContainer2
            // 
            this.splitContainer2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer2.Location = new System.Drawing.Point(410, 27);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.splitContainer1);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.groupBox3);
            this.splitContainer2.Size = new System.Drawing.Size(624, 634);
            this.splitContainer2.SplitterDistance = 496;
            this.splitContainer2.TabIndex = 58;
            // 
            // foMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1038, 671);
            this.Controls.Add(this.splitContainer2);
            this.Controls.Add(this.buLogin);
            this.Controls.Add(this.tsAdaptationLabel);
            this.Controls.Add(this.tsAdaptationProgress);
            this.Controls.Add(this.wbSamuela);
            this.Controls.Add(this.buPause);
            this.Controls.Add(this.menu);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(1009, 705);
            this.Name = "foMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Companions";
            this.Load += new System.EventHandler(this.foMain_Load);
            this.Shown += new System.EventHandler(this.foMain_Shown);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.foMain_KeyUp);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.foMain_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.imPhoto)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.soundVolume)).EndInit();
            this.menu.ResumeLayout(false);
            this.menu.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.panelWorking.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.logo)).EndInit();
            this.panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.PictureBox imPhoto;
        private LVCSRDiktat.LVCSRRichTextBox recognized;
        private System.Windows.Forms.Button buStart;
        private MyProgressBar.MyProgressBar vybuzeni;
        private System.Windows.Forms.Button buLogin;
        private System.Windows.Forms.TrackBar soundVolume;
        private System.Windows.Forms.Button buPause;
        private System.Windows.Forms.MenuStrip menu;
        private System.Windows.Forms.ToolStripMenuItem tsmFile;
        private System.Windows.Forms.ToolStripMenuItem tsmExit;
        private System.Windows.Forms.ToolStripMenuItem tsmHelp;
        private System.Windows.Forms.ToolStripMenuItem tsmAbout;
        private System.Windows.Forms.ToolStripSeparator tssm1;
        private System.Windows.Forms.ToolStripMenuItem tsmCheckUpdate;
        private System.Windows.Forms.ToolStripMenuItem tsmTools;
        private System.Windows.Forms.ToolStripMenuItem tsmOptions;
        private System.Windows.Forms.ToolStripMenuItem tsmMicrophoneSet;
        private System.Windows.Forms.ToolStripMenuItem tsmShow;
        private System.Windows.Forms.ToolStripMenuItem tsmWindow;
        public System.Windows.Forms.ToolStripMenuItem tsmWindowNormal;
        public System.Windows.Forms.ToolStripMenuItem tsmWindowMax;
        public System.Windows.Forms.ToolStripMenuItem tsmWindowFullscreen;
        private System.Windows.Forms.RichTextBox notes;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private LVCSRDiktat.ExtendedRichTextBox rbHistory;
        private System.Windows.Forms.Button buPrevFoto;
        private System.Windows.Forms.Button buNextFoto;
        private System.Windows.Forms.Panel panelWorking;
        private System.Windows.Forms.Label lReason;
        private System.Windows.Forms.Label lWaiting;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ProgressBar pPhotoLoading;
        private System.Windows.Forms.Label lFotoIndex;
        private System.ComponentModel.BackgroundWorker bwInitialize;
        public System.Windows.Forms.Label lFotoName;
        private System.Windows.Forms.PictureBox logo;
        private WebBrowserMy wbSamuela;
        private System.Windows.Forms.Panel panel1;
        private LVCSRDiktat.ExtendedRichTextBox recognizedSystem;
        private System.Windows.Forms.Label tsAdaptationLabel;
        private System.Windows.Forms.ProgressBar tsAdaptationProgress;
        private System.Windows.Forms.ToolTip toolTips;
        private System.Windows.Forms.ToolStripMenuItem dEBUGToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tsmWaitForInamode;
        private System.Windows.Forms.ToolStripMenuItem tsmSelectUser;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.SplitContainer splitContainer2;
    }
}
