namespace LVCSRDiktat
{
    partial class foUser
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.tFirstName = new System.Windows.Forms.TextBox();
            this.tSurname = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.tSex = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.buAddUser = new System.Windows.Forms.Button();
            this.tLogin = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.listUsers = new ListViewPatched();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.buOK = new System.Windows.Forms.Button();
            this.buStorno = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList
            // 
            this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(66, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Jméno";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tFirstName
            // 
            this.tFirstName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tFirstName.Enabled = false;
            this.tFirstName.Location = new System.Drawing.Point(84, 19);
            this.tFirstName.Name = "tFirstName";
            this.tFirstName.Size = new System.Drawing.Size(170, 20);
            this.tFirstName.TabIndex = 0;
            // 
            // tSurname
            // 
            this.tSurname.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tSurname.Enabled = false;
            this.tSurname.Location = new System.Drawing.Point(84, 45);
            this.tSurname.Name = "tSurname";
            this.tSurname.Size = new System.Drawing.Size(170, 20);
            this.tSurname.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 48);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(66, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Příjmení";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(12, 74);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(66, 13);
            this.label3.TabIndex = 3;
            this.label3.Text = "Pohlaví";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tSex
            // 
            this.tSex.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tSex.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tSex.Enabled = false;
            this.tSex.FormattingEnabled = true;
            this.tSex.Items.AddRange(new object[] {
            "Muž",
            "Žena"});
            this.tSex.Location = new System.Drawing.Point(84, 71);
            this.tSex.Name = "tSex";
            this.tSex.Size = new System.Drawing.Size(170, 21);
            this.tSex.TabIndex = 2;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBox1.Controls.Add(this.tSex);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.buAddUser);
            this.groupBox1.Controls.Add(this.tLogin);
            this.groupBox1.Controls.Add(this.tSurname);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.tFirstName);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(193, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(260, 163);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Informace o uživateli";
            // 
            // buAddUser
            // 
            this.buAddUser.Enabled = false;
            this.buAddUser.Location = new System.Drawing.Point(84, 124);
            this.buAddUser.Name = "buAddUser";
            this.buAddUser.Size = new System.Drawing.Size(79, 28);
            this.buAddUser.TabIndex = 4;
            this.buAddUser.Text = "Přidat";
            this.buAddUser.UseVisualStyleBackColor = true;
            this.buAddUser.Click += new System.EventHandler(this.buAddUser_Click);
            // 
            // tLogin
            // 
            this.tLogin.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tLogin.Enabled = false;
            this.tLogin.Location = new System.Drawing.Point(84, 98);
            this.tLogin.Name = "tLogin";
            this.tLogin.Size = new System.Drawing.Size(170, 20);
            this.tLogin.TabIndex = 3;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(12, 101);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(66, 13);
            this.label4.TabIndex = 1;
            this.label4.Text = "Login";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBox2.Controls.Add(this.listUsers);
            this.groupBox2.Location = new System.Drawing.Point(12, 12);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(175, 195);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Seznam uživatelů";
            // 
            // listUsers
            // 
            this.listUsers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listUsers.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader2});
            this.listUsers.FullRowSelect = true;
            this.listUsers.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listUsers.HideSelection = false;
            this.listUsers.LargeImageList = this.imageList;
            this.listUsers.Location = new System.Drawing.Point(6, 19);
            this.listUsers.MultiSelect = false;
            this.listUsers.Name = "listUsers";
            this.listUsers.OwnerDraw = true;
            this.listUsers.ShowGroups = false;
            this.listUsers.Size = new System.Drawing.Size(163, 170);
            this.listUsers.SmallImageList = this.imageList;
            this.listUsers.TabIndex = 0;
            this.listUsers.UseCompatibleStateImageBehavior = false;
            this.listUsers.View = System.Windows.Forms.View.SmallIcon;
            this.listUsers.SelectedIndexChanged += new System.EventHandler(this.listUsers_SelectedIndexChanged);
            this.listUsers.DoubleClick += new System.EventHandler(this.listUsers_DoubleClick);
            this.listUsers.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.listUsers_PreviewKeyDown);
            // 
            // columnHeader2
            // 
            this.columnHeader2.Width = -2;
            // 
            // buOK
            // 
            this.buOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buOK.Image = Universal.UniversalResources.button_ok;
            this.buOK.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buOK.Location = new System.Drawing.Point(220, 181);
            this.buOK.Name = "buOK";
            this.buOK.Size = new System.Drawing.Size(75, 26);
            this.buOK.TabIndex = 2;
            this.buOK.Text = "&OK";
            this.buOK.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buOK.UseVisualStyleBackColor = true;
            this.buOK.Click += new System.EventHandler(this.buOK_Click);
            // 
            // buStorno
            // 
            this.buStorno.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buStorno.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buStorno.Image = Universal.UniversalResources.button_cancel;
            this.buStorno.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buStorno.Location = new System.Drawing.Point(316, 181);
            this.buStorno.Name = "buStorno";
            this.buStorno.Size = new System.Drawing.Size(75, 26);
            this.buStorno.TabIndex = 3;
            this.buStorno.Text = "&Storno";
            this.buStorno.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buStorno.UseVisualStyleBackColor = true;
            // 
            // foUser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buStorno;
            this.ClientSize = new System.Drawing.Size(462, 215);
            this.Controls.Add(this.buStorno);
            this.Controls.Add(this.buOK);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "foUser";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Výběr uživatele";
            this.Load += new System.EventHandler(this.foUser_Load);
            this.Resize += new System.EventHandler(this.foUser_Resize);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private ListViewPatched listUsers;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tFirstName;
        private System.Windows.Forms.TextBox tSurname;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox tSex;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button buOK;
        private System.Windows.Forms.Button buStorno;
        private System.Windows.Forms.Button buAddUser;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.TextBox tLogin;
        private System.Windows.Forms.Label label4;
    }
}
