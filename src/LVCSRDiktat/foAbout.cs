using System;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Collections.Generic;

using cz.jaldefen.drariza.LVCSR.API;
using Universal;

namespace LVCSRDiktat {

  class foAbout : BaseForm {
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Panel pBackground;
    private System.Windows.Forms.PictureBox imgLogo;
    private System.Windows.Forms.Label lProductName;
    private System.Windows.Forms.Label lVersion;
    private System.Windows.Forms.Label lCopyright;
    private System.Windows.Forms.Button buOK;
    private System.Windows.Forms.PictureBox imgEltato;
    private System.Windows.Forms.TableLayoutPanel tabComponents;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.Label label6;
    private GroupBox gbComponents;
    private ExtendedRichTextBox tbDescription;

    /// <summary>
    /// Steps run in order: fill the texts, fit `tbDescription` to its text, then add dynamic rows
    /// that push controls down by 17 px each.
    /// </summary>
    public foAbout()  {
      InitializeComponent();
      Win32.SendMessage(tbDescription.Handle, 0x400U + 120U, 0U, 0U);
      //nacist verzi LVCSR
      ulong version = 0;
      ulong buildVersion = 0;
      ulong serialNumber = 0;      
      // If `version` stays 0, the LVCSR number is left out of the version label below, but the
      // build number is always appended.
      LvcsrAPI.LvcsrAPIWrapper.GetVersion(ref version, ref buildVersion, ref serialNumber);      
      
      //zobrazeni verzi
      Text = string.Format("O Aplikaci {0}", AssemblyInfo.AssemblyProduct);
      lProductName.Text = AssemblyInfo.AssemblyProduct;
      lVersion.Text = String.Format("Verze {0}", AssemblyInfo.AssemblyVersion);
      // The build date comes from the linker timestamp in the calling assembly's PE header.
      lVersion.Text += " ze dne " + RetrieveLinkerTimestamp().ToString("dd.MM.yyyy");
      lVersion.Text += ", LVCSR";
      if (version != 0)
        lVersion.Text += " " + Utils.GetVersionFromLong(version);
      lVersion.Text += " build " + buildVersion;

      lCopyright.Text = AssemblyInfo.AssemblyCopyright;
      tbDescription.Text = AssemblyInfo.AssemblyDescription;                  
          
      string e_mail = "";
      // A section starts after its header line ending in CRLF and runs until `\r\n---\r\n` or the
      // end of the text. A missing header leaves the string empty.
      if (Properties.Resources.components.IndexOf("MailTo:\r\n") != -1)
        e_mail = Properties.Resources.components.Substring(Properties.Resources.components.IndexOf("MailTo:\r\n") + "MailTo:\r\n".Length);
      if (e_mail.IndexOf("\r\n---\r\n") != -1)
        e_mail = e_mail.Substring(0, e_mail.IndexOf("\r\n---\r\n"));

      if (!e_mail.Equals("")) {
        tbDescription.AppendText("\r\n\r\nNávrhy na vylepšení, chyby programu (nejlépe se souborem " + Path.GetFileNameWithoutExtension(Application.ExecutablePath) + ".log z hlavního adresáře programu a popisem, jak k chybě došlo) posílejte na adresu ");
        // `Substring(6)` drops the six characters of the leading "Verze " so the mail subject gets
        // the product name followed by the bare version text.
        string app_version = lProductName.Text + " " + lVersion.Text.Substring(6); 
        // The link is appended at the current end of the text. Its target has diacritics removed
        // and spaces encoded as %20 for the mailto URL.
        tbDescription.InsertLink(e_mail.Trim(), Utils.RemoveDiacritics("mailto:" + e_mail.Trim() + "?subject=Podpora k programu " + app_version).Replace(" ", "%20"), tbDescription.TextLength);
      }

      int h = tbDescription.Height;
      // Height is the number of lines times the font height, plus 1 and the vertical margin. For
      // example, 3 lines with a 13 px font and no margin give 40. The group box is then moved by
      // the change so the gap stays the same.
      tbDescription.Height = (tbDescription.GetLineFromCharIndex(tbDescription.Text.Length) + 1) * tbDescription.Font.Height + 1 + tbDescription.Margin.Vertical;
      gbComponents.Top += tbDescription.Height - h;

      // OK serves as both the accept and cancel button, so Enter and Esc both close the dialog.
      // Its designer `DialogResult` is Cancel.
      AcceptButton = buOK;
      CancelButton = buOK;
      ActiveControl = buOK;

      //nacteni zakladnich komponent
      string rows = "";
      if (Properties.Resources.components.IndexOf("Company and URLs:\r\n") != -1)
        rows = Properties.Resources.components.Substring(Properties.Resources.components.IndexOf("Company and URLs:\r\n") + "Company and URLs:\r\n".Length);
      if (rows.IndexOf("\r\n---\r\n") != -1)
        rows = rows.Substring(0, rows.IndexOf("\r\n---\r\n"));

      // Company lines come in groups of four: caption, link text and link target, with the fourth
      // line skipped by the stride.
      string[] items = rows.Split(new string[] { "\r\n" }, StringSplitOptions.None);
      int pocet = 0;
      if (items.Length >= 3) {
        for (int i = 0; i < items.Length; i += 4) {
          pocet++;

          Label l = new Label();
          l.Text = items[i];
          l.AutoSize = true;
          l.TextAlign = ContentAlignment.MiddleLeft;
          l.Top = lCopyright.Top + lCopyright.Height + 5 + (pocet-1) * (17);
          l.Left = lCopyright.Left;
          pBackground.Controls.Add(l);

          LinkLabel ll = new LinkLabel();
          pBackground.Controls.Add(ll);
          ll.Text = items[i+1];
          ll.Tag = items[i+2];
          ll.AutoSize = true;
          ll.LinkClicked += new LinkLabelLinkClickedEventHandler(label_LinkClicked);
          ll.TextAlign = ContentAlignment.MiddleLeft;
          ll.Top = l.Top;
          ll.Left = l.Left + l.Width + 4;
        }
      }
      // Description and module box move down by 17 px per added row, for example 34 px for two
      // rows.
      if (pocet > 0) {
        tbDescription.Top += 17*pocet;
        gbComponents.Top += 17*pocet;
      }

      //nacteni modulu
      rows = "";
      if (Properties.Resources.components.IndexOf("Components:\r\n") != -1)
        rows = Properties.Resources.components.Substring(Properties.Resources.components.IndexOf("Components:\r\n") + "Components:\r\n".Length);
      if (rows.IndexOf("\r\n---\r\n") != -1)
        rows = rows.Substring(0, rows.IndexOf("\r\n---\r\n"));

             
      // Module lines come in groups of five: name, URL (empty gives a plain label), license
      // caption, license file name under `Settings.DirLicence`, and a skipped fifth line.
      string[] rows2 = rows.Split(new string[] { "\r\n" }, StringSplitOptions.None);
      // Row 0 of `tabComponents` holds the two header labels, so module rows start at 1.
      pocet = 1;
      // With fewer than four lines there is no module entry. The box is hidden and the panel ends
      // 3 px below the description.
      if (rows2.Length < 4) {
        gbComponents.Visible = false;      
        pBackground.Height = tbDescription.Top + tbDescription.Height + 3;
      }
      else {
        for (int i = 0; i < rows2.Length; i += 5) {
          LinkLabel ll = new LinkLabel();

          if (rows2[i + 1].Equals("")) {
            Label l = new Label();
            l.Text = rows2[i];
            l.AutoSize = true;
            l.TextAlign = ContentAlignment.MiddleLeft;
            tabComponents.Controls.Add(l, 0, pocet);
          }
          else {
            ll.Text = rows2[i];
            ll.Tag = rows2[i + 1];
            ll.AutoSize = true;
            ll.LinkClicked += new LinkLabelLinkClickedEventHandler(label_LinkClicked);
            ll.TextAlign = ContentAlignment.MiddleLeft;
            tabComponents.Controls.Add(ll, 0, pocet);
          }

          // The license link in column 1 opens the license file path built from
          // `Settings.DirLicence` and the given file name.
          ll = new LinkLabel();
          ll.Text = rows2[i + 2];
          ll.Tag = Path.Combine(Settings.DirLicence, rows2[i + 3]);
          ll.AutoSize = true;
          ll.LinkClicked +=new LinkLabelLinkClickedEventHandler(label_LinkClicked) ;
          ll.TextAlign = ContentAlignment.MiddleLeft;
          tabComponents.Controls.Add(ll, 1, pocet);
          pocet++;
        }
        // All rows are switched to AutoSize so the designer's fixed 19 px rows do not clip the
        // content. The box is then the table height plus 28 for its caption and padding.
        for (int i = 0; i < tabComponents.RowStyles.Count; ++i)
          tabComponents.RowStyles[i].SizeType = SizeType.AutoSize;
        gbComponents.Height = tabComponents.Height + 28;        
        pBackground.Height = gbComponents.Top + gbComponents.Height + 3;
      }        
    }

    /// <summary>
    /// The plain `Show`/`ShowDialog` overloads are compile errors through this type, so callers
    /// must supply the logo arguments.
    /// </summary>
    [Obsolete("Použijte ShowDialog se správnými parametry", true)]
    public new DialogResult Show() {
      throw new NotImplementedException("Použijte ShowDialog se správnými parametry");
    }

    [Obsolete("Použijte ShowDialog se správnými parametry", true)]
    public new DialogResult Show(IWin32Window owner) {
      throw new NotImplementedException("Použijte ShowDialog se správnými parametry");
    }

    [Obsolete("Použijte ShowDialog se správnými parametry", true)]
    public new DialogResult ShowDialog() {
      throw new NotImplementedException("Použijte ShowDialog se správnými parametry");
    }

    [Obsolete("Použijte ShowDialog se správnými parametry", true)]
    public new DialogResult ShowDialog(IWin32Window owner) {
      throw new NotImplementedException("Použijte ShowDialog se správnými parametry");
    }

    /// <summary>
    /// A null `aLogo` keeps the current image. When `aTopLogo` is false, the top banner is hidden
    /// and the panel moves up to its position. The client height is set to the panel bottom + 4
    /// before the dialog is shown modally.
    /// </summary>
    public DialogResult ShowDialog(IWin32Window aOwner, Bitmap aLogo, System.Windows.Forms.PictureBoxSizeMode aLogoSizeMode, bool aTopLogo) {   
      if (aLogo != null) {
        imgLogo.Image = aLogo;
        imgLogo.SizeMode = aLogoSizeMode;
      }
      if (aTopLogo==false) {
        imgEltato.Visible = false;
        pBackground.Top = imgEltato.Top;   
      }
      ClientSize = new Size(ClientSize.Width, pBackground.Top + pBackground.Height + 4);
      base.ShowDialog(aOwner);
      return DialogResult;
    }

    /// <summary>
    /// `Tag` holds a URL or a license file path. Exceptions from `Process.Start` are swallowed, so
    /// a bad target does nothing.
    /// </summary>
    private void label_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
      try {
        Process.Start((string)((LinkLabel)sender).Tag);
      }
      catch {
      }
    }

    /// <summary>
    /// Reads the first 2048 bytes of the file. Offset 60 holds the PE header position, and the
    /// timestamp sits 8 bytes past it, after the signature, machine and section-count fields. This
    /// requires the PE header to lie within those bytes.
    /// </summary>
    private DateTime RetrieveLinkerTimestamp() {
      string filePath = Assembly.GetCallingAssembly().Location;
      const int c_PeHeaderOffset = 60;
      const int c_LinkerTimestampOffset = 8;
      byte[] b = new byte[2048];
      Stream s = null;

      try {
        s = new FileStream(filePath, FileMode.Open, FileAccess.Read);
        s.Read(b, 0, 2048);
      }
      finally {
        if (s != null) s.Close();
      }

      int i = BitConverter.ToInt32(b, c_PeHeaderOffset);
      int secondsSince1970 = BitConverter.ToInt32(b, i + c_LinkerTimestampOffset);
      DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0);
      dt = dt.AddSeconds(secondsSince1970);
      // The seconds are counted from 1970 UTC. Only the whole hours of the local UTC offset are
      // added, so any minutes part of the offset is dropped.
      dt = dt.AddHours(TimeZone.CurrentTimeZone.GetUtcOffset(dt).Hours);
      return dt;
    }

    private void labelUri_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
      // Uses the label's own text as the target to open.
      Process.Start(((Label)sender).Text);
    }

    private void imgLogo_Click(object sender, EventArgs e) {
    }

    private void tbDescription_LinkClicked(object sender, LinkClickedEventArgs e) {
      // Opens the text after the first '#'. With no '#', `IndexOf` returns -1 and the whole link
      // text is used.
      Process.Start(e.LinkText.Substring(e.LinkText.IndexOf('#') + 1));
    }

    /// <summary>
    /// Returns null when KWS is not running and an empty list in SIMPLE mode. Otherwise it offers a
    /// close command and the OK button.
    /// </summary>
    public override List<GrammarItem> GetGrammarItems() {
      if (!KwsExtendedAPI.Running)
        return null;
      else if (KwsExtendedAPI.currentKWSType == KwsExtendedAPI.KWSType.SIMPLE)
        return new List<GrammarItem>();
      else
        return new List<GrammarItem>(new GrammarItem[] {
          new GrammarCommand(new GrammarCommandDelegate(OnStandardCommand), "Close", "Zavřít okno", Win32.GetHandle(this)),
          new GrammarButton(buOK),          
        });
    }

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private void InitializeComponent() {
      ExtendedRichTextBox.CharStyle charStyle1 = new ExtendedRichTextBox.CharStyle();
      ExtendedRichTextBox.ParaLineSpacing paraLineSpacing1 = new ExtendedRichTextBox.ParaLineSpacing();
      ExtendedRichTextBox.ParaListStyle paraListStyle1 = new ExtendedRichTextBox.ParaListStyle();
      this.pBackground = new System.Windows.Forms.Panel();
      this.buOK = new System.Windows.Forms.Button();
      this.tbDescription = new ExtendedRichTextBox();
      this.gbComponents = new System.Windows.Forms.GroupBox();
      this.tabComponents = new System.Windows.Forms.TableLayoutPanel();
      this.label5 = new System.Windows.Forms.Label();
      this.label6 = new System.Windows.Forms.Label();
      this.imgLogo = new System.Windows.Forms.PictureBox();
      this.lProductName = new System.Windows.Forms.Label();
      this.lVersion = new System.Windows.Forms.Label();
      this.lCopyright = new System.Windows.Forms.Label();
      this.imgEltato = new System.Windows.Forms.PictureBox();
      this.pBackground.SuspendLayout();
      this.gbComponents.SuspendLayout();
      this.tabComponents.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.imgLogo)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.imgEltato)).BeginInit();
      this.SuspendLayout();
      // 
      // pBackground
      // 
      this.pBackground.Controls.Add(this.buOK);
      this.pBackground.Controls.Add(this.tbDescription);
      this.pBackground.Controls.Add(this.gbComponents);
      this.pBackground.Controls.Add(this.imgLogo);
      this.pBackground.Controls.Add(this.lProductName);
      this.pBackground.Controls.Add(this.lVersion);
      this.pBackground.Controls.Add(this.lCopyright);
      this.pBackground.Location = new System.Drawing.Point(4, 106);
      this.pBackground.Name = "pBackground";
      this.pBackground.Size = new System.Drawing.Size(523, 199);
      this.pBackground.TabIndex = 1;
      // 
      // buOK
      // 
      this.buOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.buOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buOK.Image = global::Universal.UniversalResources.button_ok;
      this.buOK.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.buOK.Location = new System.Drawing.Point(6, 169);
      this.buOK.Name = "buOK";
      this.buOK.Size = new System.Drawing.Size(91, 26);
      this.buOK.TabIndex = 6;
      this.buOK.Text = "&OK";
      this.buOK.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      // 
      // tbDescription
      // 
      this.tbDescription.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.tbDescription.Location = new System.Drawing.Point(109, 59);
      this.tbDescription.Name = "tbDescription";
      this.tbDescription.ReadOnly = true;
      charStyle1.Bold = false;
      charStyle1.Italic = false;
      charStyle1.Link = false;
      charStyle1.Strikeout = false;
      charStyle1.Underline = false;
      this.tbDescription.SelectionCharStyle = charStyle1;
      this.tbDescription.SelectionFont2 = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Inch);
      paraLineSpacing1.ExactSpacing = 0;
      paraLineSpacing1.SpacingStyle = ExtendedRichTextBox.ParaLineSpacing.LineSpacingStyle.Unknown;
      this.tbDescription.SelectionLineSpacing = paraLineSpacing1;
      paraListStyle1.BulletCharCode = 0;
      paraListStyle1.NumberingStart = 0;
      paraListStyle1.Style = ExtendedRichTextBox.ParaListStyle.ListStyle.NumberAndParenthesis;
      paraListStyle1.Type = ExtendedRichTextBox.ParaListStyle.ListType.None;
      this.tbDescription.SelectionListType = paraListStyle1;
      this.tbDescription.SelectionOffsetType = ExtendedRichTextBox.OffsetType.None;
      this.tbDescription.SelectionSpaceAfter = 0;
      this.tbDescription.SelectionSpaceBefore = 0;
      this.tbDescription.Size = new System.Drawing.Size(405, 82);
      this.tbDescription.TabIndex = 45;
      this.tbDescription.TabStop = false;
      this.tbDescription.Text = "Description";
      this.tbDescription.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.tbDescription_LinkClicked);
      // 
      // gbComponents
      // 
      this.gbComponents.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.gbComponents.Controls.Add(this.tabComponents);
      this.gbComponents.Location = new System.Drawing.Point(109, 147);
      this.gbComponents.Name = "gbComponents";
      this.gbComponents.Size = new System.Drawing.Size(405, 46);
      this.gbComponents.TabIndex = 44;
      this.gbComponents.TabStop = false;
      this.gbComponents.Text = "Software využívá těchto modulů třetích stran:";
      // 
      // tabComponents
      // 
      this.tabComponents.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.tabComponents.AutoSize = true;
      this.tabComponents.ColumnCount = 2;
      this.tabComponents.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tabComponents.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
      this.tabComponents.Controls.Add(this.label5, 0, 0);
      this.tabComponents.Controls.Add(this.label6, 1, 0);
      this.tabComponents.Location = new System.Drawing.Point(6, 19);
      this.tabComponents.Name = "tabComponents";
      this.tabComponents.RowCount = 1;
      this.tabComponents.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tabComponents.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 19F));
      this.tabComponents.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 19F));
      this.tabComponents.Size = new System.Drawing.Size(393, 19);
      this.tabComponents.TabIndex = 2;
      // 
      // label5
      // 
      this.label5.AutoSize = true;
      this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this.label5.Location = new System.Drawing.Point(3, 3);
      this.label5.Margin = new System.Windows.Forms.Padding(3);
      this.label5.Name = "label5";
      this.label5.Size = new System.Drawing.Size(69, 13);
      this.label5.TabIndex = 3;
      this.label5.Text = "Název díla";
      // 
      // label6
      // 
      this.label6.AutoSize = true;
      this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this.label6.Location = new System.Drawing.Point(296, 3);
      this.label6.Margin = new System.Windows.Forms.Padding(3);
      this.label6.Name = "label6";
      this.label6.Size = new System.Drawing.Size(52, 13);
      this.label6.TabIndex = 4;
      this.label6.Text = "Licence";
      // 
      // imgLogo
      // 
      this.imgLogo.Location = new System.Drawing.Point(6, 3);
      this.imgLogo.Name = "imgLogo";
      this.imgLogo.Size = new System.Drawing.Size(91, 91);
      this.imgLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
      this.imgLogo.TabIndex = 43;
      this.imgLogo.TabStop = false;
      this.imgLogo.Click += new System.EventHandler(this.imgLogo_Click);
      // 
      // lProductName
      // 
      this.lProductName.AutoSize = true;
      this.lProductName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this.lProductName.Location = new System.Drawing.Point(106, 5);
      this.lProductName.Margin = new System.Windows.Forms.Padding(6, 6, 3, 0);
      this.lProductName.MaximumSize = new System.Drawing.Size(0, 17);
      this.lProductName.Name = "lProductName";
      this.lProductName.Size = new System.Drawing.Size(87, 13);
      this.lProductName.TabIndex = 0;
      this.lProductName.Text = "Product Name";
      this.lProductName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // lVersion
      // 
      this.lVersion.AutoSize = true;
      this.lVersion.Location = new System.Drawing.Point(106, 24);
      this.lVersion.Margin = new System.Windows.Forms.Padding(6, 6, 3, 0);
      this.lVersion.Name = "lVersion";
      this.lVersion.Size = new System.Drawing.Size(42, 13);
      this.lVersion.TabIndex = 1;
      this.lVersion.Text = "Version";
      // 
      // lCopyright
      // 
      this.lCopyright.AutoSize = true;
      this.lCopyright.Location = new System.Drawing.Point(106, 43);
      this.lCopyright.Margin = new System.Windows.Forms.Padding(6, 6, 3, 0);
      this.lCopyright.MaximumSize = new System.Drawing.Size(0, 17);
      this.lCopyright.Name = "lCopyright";
      this.lCopyright.Size = new System.Drawing.Size(51, 13);
      this.lCopyright.TabIndex = 2;
      this.lCopyright.Text = "Copyright";
      this.lCopyright.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // imgEltato
      // 
      this.imgEltato.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.imgEltato.Image = global::Universal.UniversalResources.logo_EltaTo;
      this.imgEltato.Location = new System.Drawing.Point(12, 6);
      this.imgEltato.Name = "imgEltato";
      this.imgEltato.Size = new System.Drawing.Size(508, 94);
      this.imgEltato.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
      this.imgEltato.TabIndex = 42;
      this.imgEltato.TabStop = false;
      // 
      // foAbout
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(532, 310);
      this.Controls.Add(this.pBackground);
      this.Controls.Add(this.imgEltato);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "foAbout";
      this.Padding = new System.Windows.Forms.Padding(9);
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "O Aplikaci";
      this.pBackground.ResumeLayout(false);
      this.pBackground.PerformLayout();
      this.gbComponents.ResumeLayout(false);
      this.gbComponents.PerformLayout();
      this.tabComponents.ResumeLayout(false);
      this.tabComponents.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.imgLogo)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.imgEltato)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion
  }
}
