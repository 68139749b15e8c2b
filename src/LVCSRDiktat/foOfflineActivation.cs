/*
 * Shows the data a licence giver needs for offline activation and collects the registration number
 * returned for it, in a dialog built in code. The caller passes three values to display read-only
 * and the last registration number, which is the only editable field. On OK the trimmed entry goes
 * back through the ref parameter.
 */
using System;
using System.Windows.Forms;

namespace LVCSRDiktat
{
    /// <summary>
    /// Offline activation: shows the activation name, the confirmation number and the product
    /// number to be sent to the licence giver, and takes the registration number received for them.
    /// </summary>
    public class foOfflineActivation : BaseForm
    {
        private TextBox tRegName;
        private TextBox tConfirmationNumber;
        private TextBox tProductNumber;
        private TextBox tRegistrationNumber;

        public foOfflineActivation()
        {
            Text = "Offline aktivace";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            // Kept out of the taskbar and centred on its owner.
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(460, 190);
            Label info = new Label();
            info.Text = "Zašlete aktivační jméno, potvrzovací a licenční číslo poskytovateli licence a zadejte registrační číslo, které obdržíte.";
            info.SetBounds(10, 8, 440, 32);
            Controls.Add(info);
            // The first three fields are read-only, so their values can be selected and copied but
            // not changed.
            tRegName = AddField("tRegName", "Aktivační jméno", 45, true);
            tConfirmationNumber = AddField("tConfirmationNumber", "Potvrzovací číslo", 72, true);
            tProductNumber = AddField("tProductNumber", "Licenční číslo", 99, true);
            tRegistrationNumber = AddField("tRegistrationNumber", "Registrační číslo", 126, false);
            Button buOK = new Button();
            buOK.Text = "OK";
            buOK.Image = global::Universal.UniversalResources.button_ok;
            buOK.TextImageRelation = TextImageRelation.ImageBeforeText;
            buOK.DialogResult = DialogResult.OK;
            buOK.SetBounds(262, 156, 94, 26);
            Button buStorno = new Button();
            buStorno.Text = "&Storno";
            buStorno.Image = global::Universal.UniversalResources.button_cancel;
            buStorno.TextImageRelation = TextImageRelation.ImageBeforeText;
            buStorno.DialogResult = DialogResult.Cancel;
            buStorno.SetBounds(358, 156, 94, 26);
            Controls.Add(buOK);
            Controls.Add(buStorno);
            // Enter confirms and Esc cancels, each closing the dialog with its button's
            // DialogResult.
            AcceptButton = buOK;
            CancelButton = buStorno;
        }

        /// <summary>
        /// Adds a right-aligned label 116 pixels wide and a text box from x 128 on the row at aTop.
        /// </summary>
        private TextBox AddField(string aName, string aLabel, int aTop, bool aReadOnly)
        {
            Label l = new Label();
            l.Text = aLabel;
            l.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            l.SetBounds(6, aTop, 116, 20);
            TextBox t = new TextBox();
            t.Name = aName;
            t.ReadOnly = aReadOnly;
            t.SetBounds(128, aTop, 324, 20);
            Controls.Add(l);
            Controls.Add(t);
            return t;
        }

        /// <summary>
        /// Obsolete with error set makes calling this overload a compile error; because it hides
        /// rather than overrides, a call through a Form reference still reaches
        /// Form.ShowDialog(owner), as does the parameterless ShowDialog.
        /// </summary>
        [Obsolete("Použijte ShowDialog se správnými parametry", true)]
        public new DialogResult ShowDialog(IWin32Window owner)
        {
            throw new NotImplementedException("Použijte ShowDialog se správnými parametry");
        }

        /// <summary>
        /// Shows the activation data; on OK aRegistrationNumber is what the user typed.
        /// </summary>
        public DialogResult ShowDialog(IWin32Window aOwner, string aRegName, string aConfirmationNumber, string aProductNumber, ref string aRegistrationNumber)
        {
            tRegName.Text = aRegName;
            tConfirmationNumber.Text = aConfirmationNumber;
            tProductNumber.Text = aProductNumber;
            // Prefilled so an earlier entry can be kept or corrected.
            tRegistrationNumber.Text = aRegistrationNumber;
            DialogResult result = base.ShowDialog(aOwner);
            // On cancel the ref argument keeps the value it came in with.
            if (result == DialogResult.OK) aRegistrationNumber = tRegistrationNumber.Text.Trim();
            return result;
        }
    }
}
