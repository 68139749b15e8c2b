/*
 * Lets the user confirm the Inamode server address, port and Samuela page at each start.
 * LoadInamodeSettings reads the XML file when present, falls back to defaults when it is missing
 * or unreadable, and shows the dialog. On OK it saves the values and publishes them in
 * Settings.Now. The form is built in code, with one label and one control per row.
 */
using System;
using System.IO;
using System.Windows.Forms;
using LVCSRDiktat;
using Universal;

namespace Companions
{
    /// <summary>
    /// The Inamode settings: the dialogue server's URL and port and the Samuela page, kept in
    /// InamodeSettings.xml beside the program and confirmed by the user at each start.
    /// </summary>
    public class foInamodeSettings : BaseForm
    {
        private TextBox tUrl;
        private NumericUpDown nPort;
        private TextBox tSamuela;
        private Button buOK;
        private Button buStorno;

        public static string FileName
        {
            get { return Path.Combine(LVCSRDiktat.Settings.DirMain, "InamodeSettings.xml"); }
        }

        /// <summary>
        /// Loads the settings, lets the user confirm or change them and saves them.
        /// </summary>
        /// <returns>false on Storno: the program closes</returns>
        public static bool LoadInamodeSettings()
        {
            TSave_InamodeSettings settings = null;
            try
            {
                // A file that fails to load is logged and treated as missing, so the user starts
                // from defaults rather than the program stopping.
                if (File.Exists(FileName)) settings = ObjectXmlSerializer<TSave_InamodeSettings>.Load(FileName);
            }
            catch (Exception ex)
            {
                Log.Error("Nastala chyba při načítání nastavení Inamode", ex);
            }
            if (settings == null) settings = new TSave_InamodeSettings();

            using (foInamodeSettings f = new foInamodeSettings())
            {
                // Any result other than OK returns false before anything is saved or published.
                if (f.ShowDialog(null, settings) != DialogResult.OK) return false;
            }
            // Saved before being set in Settings.Now; if Save throws, the settings are not
            // published.
            ObjectXmlSerializer<TSave_InamodeSettings>.Save(settings, FileName);
            LVCSRDiktat.Settings.Now.InamodeSettings = settings;
            return true;
        }

        public foInamodeSettings()
        {
            Text = "Nastavení Inamode";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = true;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new System.Drawing.Size(460, 150);
            tUrl = AddField("tUrl", "Adresa serveru Inamode (prázdná = bez Inamode)", 10, new TextBox());
            nPort = AddField("nPort", "Port", 40, new NumericUpDown());
            // 65535 is the highest TCP port; Minimum stays at its default 0.
            nPort.Maximum = 65535;
            tSamuela = AddField("tSamuela", "Stránka se Samuelou", 70, new TextBox());
            buOK = new Button();
            buOK.Text = "OK";
            buOK.DialogResult = DialogResult.OK;
            buOK.SetBounds(270, 110, 85, 26);
            buStorno = new Button();
            buStorno.Text = "Storno";
            buStorno.DialogResult = DialogResult.Cancel;
            buStorno.SetBounds(365, 110, 85, 26);
            Controls.Add(buOK);
            Controls.Add(buStorno);
            AcceptButton = buOK;
            CancelButton = buStorno;
        }

        /// <summary>
        /// Puts the label in the left column, 3 pixels lower to line up with the control's text,
        /// and the control at x 185 on the same row; returns the control with its own type.
        /// </summary>
        private T AddField<T>(string aName, string aLabel, int aTop, T aControl) where T : Control
        {
            Label l = new Label();
            l.Text = aLabel;
            l.SetBounds(10, aTop + 3, 170, 20);
            aControl.Name = aName;
            aControl.SetBounds(185, aTop, 265, 20);
            Controls.Add(l);
            Controls.Add(aControl);
            return aControl;
        }

        /// <summary>
        /// Obsolete with error set makes any call of the parameterless overload a compile error, so
        /// the settings object must be passed; a call through a Form reference still reaches
        /// Form.ShowDialog.
        /// </summary>
        [Obsolete("Použijte ShowDialog se správnými parametry", true)]
        public new DialogResult ShowDialog()
        {
            throw new NotImplementedException("Použijte ShowDialog se správnými parametry");
        }

        /// <summary>
        /// Shows the settings; on OK they are written back into aSettings.
        /// </summary>
        public DialogResult ShowDialog(IWin32Window aOwner, TSave_InamodeSettings aSettings)
        {
            tUrl.Text = aSettings.inamodeUrl;
            // NumericUpDown.Value throws outside its range, so the stored port is clamped first;
            // e.g. 70000 shows as 65535 and -1 as 0.
            nPort.Value = Math.Max(0, Math.Min(65535, aSettings.inamodePort));
            tSamuela.Text = aSettings.samuelaHtmlPage;
            DialogResult result = base.ShowDialog(aOwner);
            if (result == DialogResult.OK)
            {
                // Trimmed on OK; an empty address is stored as empty.
                aSettings.inamodeUrl = tUrl.Text.Trim();
                aSettings.inamodePort = (int)nPort.Value;
                aSettings.samuelaHtmlPage = tSamuela.Text.Trim();
            }
            return result;
        }
    }
}
