/*
 * Shows a modal prompt that asks for one line of text and returns it. The static Show sets up a
 * new dialog with the prompt, title, start value and two flags, and grows the window to fit the
 * prompt. It then shows the dialog and returns the text only when the dialog closes with OK. The
 * text-change handler and the closing handler use the two flags to decide when OK is enabled and
 * whether the dialog may close.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LVCSRDiktat
{
  public class foDialog : BaseForm
  {
    private bool emptyEnabled;
    private bool forcedEntry;

    private System.ComponentModel.IContainer components;
    private Button buStorno;
    private PictureBox img;
    private Button buOK;
    private Label lMain;
    private TextBox tMain;

    public foDialog()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Marking these overloads obsolete as errors makes calls to them fail at compile time, so
    /// callers must go through the static Show.
    /// </summary>
    [Obsolete("Použijte ShowDialog se správnými parametry", true)]
    public new DialogResult Show()
    {
      throw new NotImplementedException("Použijte ShowDialog se správnými parametry");
    }

    [Obsolete("Použijte ShowDialog se správnými parametry", true)]
    public new DialogResult Show(IWin32Window owner)
    {
      throw new NotImplementedException("Použijte ShowDialog se správnými parametry");
    }

    [Obsolete("Použijte ShowDialog se správnými parametry", true)]
    public new DialogResult ShowDialog()
    {
      throw new NotImplementedException("Použijte ShowDialog se správnými parametry");
    }

    public new DialogResult ShowDialog(IWin32Window owner)
    {
      base.ShowDialog(owner);
      return this.DialogResult;
    }

    public static string Show(Form owner, string aText, string aTitle, string aOldValue, bool aEmptyEnabled, bool aForceEntry)
    {
      foDialog dialog = new foDialog();

      try
      {
        dialog.emptyEnabled = aEmptyEnabled;
        dialog.forcedEntry = aForceEntry;
        dialog.img.Image = SystemIcons.Question.ToBitmap();
        dialog.ActiveControl = dialog.tMain;
        dialog.Text = aTitle;
        dialog.tMain.Text = aOldValue;
        dialog.lMain.Text = aText;

        // Adjust the dialog size as needed to fit the needed text size
        var vertChange = dialog.lMain.Height - 13;
        dialog.Height += vertChange;
        // The text box's right edge is 53+243=296, so a label 300 wide at left 50 gives 350-296=54
        // extra pixels of width.
        var horizChange = dialog.lMain.Left + dialog.lMain.Width - (dialog.tMain.Left + dialog.tMain.Width);
        if (horizChange > 0)
        {
          dialog.Width += horizChange;
        }

        if (aForceEntry)
        {
          dialog.buStorno.Enabled = false;
        }

        // Sets the starting enabled state of OK for the preset text, because setting Text before
        // the dialog is shown may not have run the handler.
        dialog.tMain_TextChanged(null, null);

        if (owner == null)
        {
          dialog.StartPosition = FormStartPosition.CenterScreen;
        }

        // This call blocks until the dialog closes.
        dialog.ShowDialog(owner);

        if (dialog.DialogResult == DialogResult.OK)
        {
          return dialog.tMain.Text;
        }

        return null;
      }
      finally
      {
        // The return value has already been read from tMain, so disposing here is safe. The dialog
        // is also disposed if showing it throws.
        dialog.Dispose();
        dialog = null;
      }
    }

    private void foDialog_KeyDown(object sender, KeyEventArgs e)
    {
      // Because KeyPreview is on, the form gets these keys before the text box does.
      if (e.KeyData == Keys.Escape)
      {
        this.buStorno.PerformClick();
      }
      if (e.KeyData == Keys.Enter)
      {
        this.buOK.PerformClick();
      }
    }

    private void tMain_TextChanged(object sender, EventArgs e)
    {
      // Empty text disables OK unless empty input is allowed.
      this.buOK.Enabled = this.emptyEnabled || !this.tMain.Text.Equals("");
    }

    private void foDialog_FormClosing(object sender, FormClosingEventArgs e)
    {
      // When entry is forced, Escape, the close box and Alt+F4 are all refused, so only OK can
      // close the dialog.
      if (this.forcedEntry && this.DialogResult != DialogResult.OK)
      {
        e.Cancel = true;
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.buStorno = new Button();
      this.img = new PictureBox();
      this.buOK = new Button();
      this.lMain = new Label();
      this.tMain = new TextBox();
      ((System.ComponentModel.ISupportInitialize)this.img).BeginInit();
      this.SuspendLayout();

      // buStorno
      this.buStorno.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      this.buStorno.DialogResult = DialogResult.Cancel;
      this.buStorno.Image = Universal.UniversalResources.button_cancel;
      this.buStorno.ImageAlign = ContentAlignment.MiddleRight;
      this.buStorno.Location = new Point(214, 72);
      this.buStorno.Name = "buStorno";
      this.buStorno.Size = new Size(82, 26);
      this.buStorno.TabIndex = 3;
      this.buStorno.Text = "&Storno";
      this.buStorno.TextImageRelation = TextImageRelation.ImageBeforeText;
      this.buStorno.UseVisualStyleBackColor = true;

      // img
      this.img.Location = new Point(12, 12);
      this.img.Name = "img";
      this.img.Size = new Size(32, 32);
      this.img.TabIndex = 50;
      this.img.TabStop = false;

      // buOK
      this.buOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      this.buOK.DialogResult = DialogResult.OK;
      this.buOK.Image = Universal.UniversalResources.button_ok;
      this.buOK.ImageAlign = ContentAlignment.MiddleRight;
      this.buOK.Location = new Point(125, 72);
      this.buOK.Name = "buOK";
      this.buOK.Size = new Size(83, 26);
      this.buOK.TabIndex = 2;
      this.buOK.Text = "&OK";
      this.buOK.TextImageRelation = TextImageRelation.ImageBeforeText;
      this.buOK.UseVisualStyleBackColor = true;

      // lMain
      this.lMain.AutoSize = true;
      this.lMain.Location = new Point(50, 21);
      this.lMain.Name = "lMain";
      this.lMain.Size = new Size(32, 13);
      this.lMain.TabIndex = 0;
      this.lMain.Text = "popis";

      // tMain
      this.tMain.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      this.tMain.Location = new Point(53, 46);
      this.tMain.Name = "tMain";
      this.tMain.Size = new Size(243, 20);
      this.tMain.TabIndex = 1;
      this.tMain.TextChanged += new EventHandler(this.tMain_TextChanged);

      // foDialog
      this.AcceptButton = this.buOK;
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.CancelButton = this.buStorno;
      this.ClientSize = new Size(308, 105);
      this.Controls.Add(this.tMain);
      this.Controls.Add(this.lMain);
      this.Controls.Add(this.img);
      this.Controls.Add(this.buStorno);
      this.Controls.Add(this.buOK);
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.KeyPreview = true;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "foDialog";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = FormStartPosition.CenterParent;
      this.FormClosing += new FormClosingEventHandler(this.foDialog_FormClosing);
      this.KeyDown += new KeyEventHandler(this.foDialog_KeyDown);
      ((System.ComponentModel.ISupportInitialize)this.img).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
