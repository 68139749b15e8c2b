namespace LVCSRDiktat
{
    partial class foSelectMic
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
            this.buStorno = new System.Windows.Forms.Button();
            this.buOK = new System.Windows.Forms.Button();
            this.bwWaitForDevice = new System.ComponentModel.BackgroundWorker();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.cbOutputDevices = new System.Windows.Forms.ComboBox();
            this.label24 = new System.Windows.Forms.Label();
            this.cbInputDevices = new System.Windows.Forms.ComboBox();
            this.label23 = new System.Windows.Forms.Label();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // buStorno
            // 
            this.buStorno.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.buStorno.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buStorno.Image = Universal.UniversalResources.button_cancel;
            this.buStorno.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buStorno.Location = new System.Drawing.Point(183, 98);
            this.buStorno.Name = "buStorno";
            this.buStorno.Size = new System.Drawing.Size(75, 26);
            this.buStorno.TabIndex = 2;
            this.buStorno.Text = "&Storno";
            this.buStorno.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buStorno.UseVisualStyleBackColor = true;
            // 
            // buOK
            // 
            this.buOK.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.buOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buOK.Image = Universal.UniversalResources.button_ok;
            this.buOK.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buOK.Location = new System.Drawing.Point(102, 98);
            this.buOK.Name = "buOK";
            this.buOK.Size = new System.Drawing.Size(75, 26);
            this.buOK.TabIndex = 1;
            this.buOK.Text = "&OK";
            this.buOK.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buOK.UseVisualStyleBackColor = true;
            // 
            // bwWaitForDevice
            // 
            this.bwWaitForDevice.WorkerSupportsCancellation = true;
            this.bwWaitForDevice.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bwWaitForDevice_DoWork);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.cbOutputDevices);
            this.groupBox3.Controls.Add(this.label24);
            this.groupBox3.Controls.Add(this.cbInputDevices);
            this.groupBox3.Controls.Add(this.label23);
            this.groupBox3.Location = new System.Drawing.Point(12, 12);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(337, 80);
            this.groupBox3.TabIndex = 12;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Zvuková zařízení";
            // 
            // cbOutputDevices
            // 
            this.cbOutputDevices.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbOutputDevices.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOutputDevices.FormattingEnabled = true;
            this.cbOutputDevices.Location = new System.Drawing.Point(76, 46);
            this.cbOutputDevices.Name = "cbOutputDevices";
            this.cbOutputDevices.Size = new System.Drawing.Size(251, 21);
            this.cbOutputDevices.TabIndex = 11;
            // 
            // label24
            // 
            this.label24.Location = new System.Drawing.Point(6, 49);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(64, 13);
            this.label24.TabIndex = 12;
            this.label24.Text = "Výstupní";
            this.label24.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cbInputDevices
            // 
            this.cbInputDevices.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbInputDevices.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbInputDevices.FormattingEnabled = true;
            this.cbInputDevices.Location = new System.Drawing.Point(76, 19);
            this.cbInputDevices.Name = "cbInputDevices";
            this.cbInputDevices.Size = new System.Drawing.Size(251, 21);
            this.cbInputDevices.TabIndex = 9;
            // 
            // label23
            // 
            this.label23.Location = new System.Drawing.Point(6, 22);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(64, 13);
            this.label23.TabIndex = 10;
            this.label23.Text = "Vstupní";
            this.label23.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // foSelectMic
            // 
            this.AcceptButton = this.buOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buStorno;
            this.ClientSize = new System.Drawing.Size(360, 135);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.buStorno);
            this.Controls.Add(this.buOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "foSelectMic";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Výběr zvukových zařízení";
            this.groupBox3.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button buStorno;
        private System.Windows.Forms.Button buOK;
        private System.ComponentModel.BackgroundWorker bwWaitForDevice;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.ComboBox cbOutputDevices;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.ComboBox cbInputDevices;
        private System.Windows.Forms.Label label23;
    }
}
