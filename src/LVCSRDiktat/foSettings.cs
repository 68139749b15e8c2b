/*
 * Edits the current user's options and two global ones in a dialog built in code. The constructor
 * fills each control from Settings.Now.CurrentSettings or Settings.Now. The OK button's handler
 * copies everything back, flags needRestart when the font changed and saves the user's
 * settings.xml. The static members track whether the engine adapted its set, and only then write
 * the adapted set into the user's RecognitionSets folder.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using cz.jaldefen.drariza.LVCSR.API;
using Universal;

namespace LVCSRDiktat
{
    /// <summary>
    /// The options: Inamode login, photo source, silence threshold, text font, adaptation, proxy
    /// and the update check. OK writes them into the current user's settings and saves them.
    /// </summary>
    public class foSettings : BaseForm
    {
        /// <summary>
        /// Shared across all instances; set by modelHasChanged and cleared only after a successful
        /// save.
        /// </summary>
        private static bool fModelChanged;

        /// <summary>A change takes effect only after a restart.</summary>
        public bool needRestart;

        private TextBox tLogin;
        private ComboBox cSource;
        private TextBox tSourceUrl;
        private NumericUpDown nSilence;
        private Label lFont;
        private Font fFont;
        private CheckBox chAdapt;
        private TextBox tProxy;
        private CheckBox chCheckUpdates;

        public foSettings()
        {
            Text = "Nastavení";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(470, 285);
            TSave_UserSettings user = Settings.Now.CurrentSettings;

            tLogin = AddField("tLogin", "Přihlašovací jméno Inamode", 10, new TextBox());
            tLogin.Text = user.sLogin;
            cSource = AddField("cSource", "Zdroj fotografií", 40, new ComboBox());
            cSource.DropDownStyle = ComboBoxStyle.DropDownList;
            cSource.Items.AddRange(new object[] { "Složka", "Album na flickr.com", "HTML stránka" });
            // The items follow the Source enum order (DIR, FLICKR, HTML), so index and enum value
            // convert directly in both directions.
            cSource.SelectedIndex = (int)user.currentSource;
            tSourceUrl = AddField("tSourceUrl", "Složka nebo adresa", 70, new TextBox());
            tSourceUrl.Text = user.currentSourceURL;
            Button buBrowse = new Button();
            buBrowse.Text = "...";
            buBrowse.SetBounds(430, 69, 30, 22);
            buBrowse.Click += new EventHandler(buBrowse_Click);
            Controls.Add(buBrowse);
            // AddField ends the box at x 460; taking away 35 pixels leaves room for the browse
            // button at 430.
            tSourceUrl.Width -= 35;
            nSilence = AddField("nSilence", "Konec promluvy po tichu (snímky)", 100, new NumericUpDown());
            nSilence.Maximum = 1000;
            // NumericUpDown.Value throws outside its range, so the stored value is clamped; e.g.
            // 1500 shows as 1000.
            nSilence.Value = Math.Max(0, Math.Min(1000, user.silenceFrameTreshold));
            // The chosen font is kept here and reaches the user's settings only on OK.
            fFont = user.TEXT_FONT;
            lFont = AddField("lFont", "Písmo textu", 130, new Label());
            // Shown as name and point size, e.g. "Times New Roman, 12".
            lFont.Text = fFont.Name + ", " + fFont.SizeInPoints;
            Button buFont = new Button();
            buFont.Text = "...";
            buFont.SetBounds(430, 129, 30, 22);
            buFont.Click += new EventHandler(buFont_Click);
            Controls.Add(buFont);
            chAdapt = AddField("chAdapt", "Adaptace akustického modelu", 160, new CheckBox());
            chAdapt.Checked = user.AdaptSet;
            tProxy = AddField("tProxy", "Proxy server", 190, new TextBox());
            tProxy.Text = Settings.Now.proxy;
            chCheckUpdates = AddField("chCheckUpdates", "Zjišťovat aktualizace při startu", 220, new CheckBox());
            chCheckUpdates.Checked = Settings.Now.CheckForUpdates;

            Button buOK = new Button();
            buOK.Text = "OK";
            buOK.Image = UniversalResources.button_ok;
            buOK.TextImageRelation = TextImageRelation.ImageBeforeText;
            buOK.DialogResult = DialogResult.OK;
            buOK.SetBounds(270, 252, 94, 26);
            // Click runs before ShowDialog returns OK, so the settings are already stored when the
            // caller sees the result.
            buOK.Click += new EventHandler(buOK_Click);
            Button buStorno = new Button();
            buStorno.Text = "&Storno";
            buStorno.Image = UniversalResources.button_cancel;
            buStorno.TextImageRelation = TextImageRelation.ImageBeforeText;
            buStorno.DialogResult = DialogResult.Cancel;
            buStorno.SetBounds(366, 252, 94, 26);
            Controls.Add(buOK);
            Controls.Add(buStorno);
            AcceptButton = buOK;
            CancelButton = buStorno;
        }

        /// <summary>
        /// Puts the label in the left column, 3 pixels lower than the control, and the control from
        /// x 205 on the same row; returns the control with its own type.
        /// </summary>
        private T AddField<T>(string aName, string aLabel, int aTop, T aControl) where T : Control
        {
            Label l = new Label();
            l.Text = aLabel;
            l.SetBounds(10, aTop + 3, 190, 20);
            aControl.Name = aName;
            aControl.SetBounds(205, aTop, 255, 22);
            Controls.Add(l);
            Controls.Add(aControl);
            return aControl;
        }

        private void buBrowse_Click(object sender, EventArgs e)
        {
            // Browsing applies only to a folder source; the Flickr and HTML addresses are typed.
            if (cSource.SelectedIndex != (int)TSave_UserSettings.Source.DIR) return;
            using (FolderBrowserDialog d = new FolderBrowserDialog())
            {
                d.SelectedPath = tSourceUrl.Text;
                if (d.ShowDialog(this) == DialogResult.OK) tSourceUrl.Text = d.SelectedPath;
            }
        }

        private void buFont_Click(object sender, EventArgs e)
        {
            using (FontDialog d = new FontDialog())
            {
                // Opens on the pending font, so a second change starts from the first.
                d.Font = fFont;
                if (d.ShowDialog(this) == DialogResult.OK)
                {
                    fFont = d.Font;
                    lFont.Text = fFont.Name + ", " + fFont.SizeInPoints;
                }
            }
        }

        private void buOK_Click(object sender, EventArgs e)
        {
            TSave_UserSettings user = Settings.Now.CurrentSettings;
            user.sLogin = tLogin.Text.Trim();
            user.currentSource = (TSave_UserSettings.Source)cSource.SelectedIndex;
            user.currentSourceURL = tSourceUrl.Text.Trim();
            user.silenceFrameTreshold = (int)nSilence.Value;
            // The dictation box takes the font when a user is selected.
            if (!fFont.Equals(user.TEXT_FONT)) needRestart = true;
            user.TEXT_FONT = fFont;
            user.AdaptSet = chAdapt.Checked;
            Settings.Now.proxy = tProxy.Text.Trim();
            // The proxy and the update check change Settings.Now in memory; SaveSettings below
            // writes only the user's file.
            Settings.Now.CheckForUpdates = chCheckUpdates.Checked;
            SaveSettings();
        }

        /// <summary>
        /// Saves the current user's settings.xml.
        /// </summary>
        public static void SaveSettings()
        {
            // Writes the whole current user's settings to settings.xml in that user's folder.
            ObjectXmlSerializer<TSave_UserSettings>.Save(Settings.Now.CurrentSettings, Path.Combine(Settings.Now.CurrentSettingsPath, "settings.xml"));
        }

        /// <summary>
        /// The engine's set was adapted (or not) since it was loaded.
        /// </summary>
        public static void modelHasChanged(bool aChanged, int aLabelerUnit)
        {
            // Only the flag is kept; saveNewModel acts on it.
            fModelChanged = aChanged;
        }

        /// <summary>
        /// After an adaptation the engine writes the adapted set into the user's RecognitionSets folder.
        /// </summary>
        /// <returns>true when nothing failed</returns>
        public static bool saveNewModel()
        {
            // Nothing was adapted, which counts as success.
            if (!fModelChanged) return true;
            try
            {
                string dir = Path.Combine(Settings.Now.CurrentSettingsPath, "RecognitionSets");
                // CreateDirectory does nothing when the folder already exists.
                Directory.CreateDirectory(dir);
                // pchSetPathName names the file in that folder; if it is a rooted path,
                // Path.Combine returns it alone.
                LvcsrAPI.SaveSet(Path.Combine(dir, Settings.Now.pchSetPathName));
                // Cleared only after SaveSet returns, so after a failure the next call tries
                // again.
                fModelChanged = false;
                return true;
            }
            catch (Exception ex)
            {
                Log.Error("Nepodařilo se uložit změny kompletu", ex);
                // The failure is logged and the flag stays set.
                return false;
            }
        }
    }
}
