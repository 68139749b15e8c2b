/*
 * Downloads an update file from a URL into a temporary path with a FileGetter, shows throttled
 * progress, and on success moves the file into Settings.DirUpdate. The caller must use the
 * three-argument ShowDialog, which stores the URL and version before the modal loop starts. The
 * Shown handler then starts the download, and the FileGetter callbacks update the progress bar and
 * finally close the form. Cancel aborts the getter and closes the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Net;
using System.IO;

using Universal;
namespace LVCSRDiktat
{
    public class foUpdateDownload : BaseForm
    {

        DateTime lastProgressShown = DateTime.Now;
        public foUpdateDownload()
        {
            InitializeComponent();
            // Both callbacks are attached here, before Shown can start any download.
            fGetter = new Universal.FileGetter();
            fGetter.ProgressChanged += new FileGetter.ProgressChangedDelegate(onProgressChanged);
            fGetter.FileDownloaded += new FileGetter.FileDownloadedDelegate(onDownloaded);
        }

        /// <summary>
        /// With error set to true, any call to these hidden overloads fails at compile time, so
        /// callers are forced onto the overload that supplies a URL and version.
        /// </summary>
        [Obsolete("Použijte ShowDialog se správnými parametry", true)]
        new public DialogResult Show()
        {
            throw new NotImplementedException("Použijte ShowDialog se správnými parametry");
        }

        [Obsolete("Použijte ShowDialog se správnými parametry", true)]
        new public DialogResult Show(IWin32Window owner)
        {
            throw new NotImplementedException("Použijte ShowDialog se správnými parametry");
        }

        [Obsolete("Použijte ShowDialog se správnými parametry", true)]
        new public DialogResult ShowDialog()
        {
            throw new NotImplementedException("Použijte ShowDialog se správnými parametry");
        }

        [Obsolete("Použijte ShowDialog se správnými parametry", true)]
        new public DialogResult ShowDialog(IWin32Window owner)
        {
            throw new NotImplementedException("Použijte ShowDialog se správnými parametry");
        }

        public DialogResult ShowDialog(IWin32Window owner, string aURL, string aVersion)
        {
            this.URL = aURL;
            this.version = aVersion;
            base.ShowDialog(owner);
            // OK needs both the flag set by a successful move and the moved file still existing,
            // checked under the same file name onDownloaded used.
            if (updatePlaced && System.IO.File.Exists(Path.Combine(Settings.DirUpdate, Path.GetFileName(fileName))))
                return DialogResult.OK;
            else
                return DialogResult.Cancel;
        }
        public void onProgressChanged(object aUserState, long aReaded, long aFullLength, int aStartTime)
        {
            // Updates closer than 200 ms apart are skipped. They still go through while Maximum is
            // 0 (length not yet known) or when the download is complete. For example, a callback
            // 150 ms after the last one is dropped unless aReaded equals aFullLength.
            if ((DateTime.Now < this.lastProgressShown.AddMilliseconds(200)) && (pbStatus.Maximum != 0) && (aReaded != aFullLength))
                return;
            this.lastProgressShown = DateTime.Now;
                // The getter's callbacks are marshalled to the UI thread before touching controls.
                pbStatus.Invoke(new MethodInvoker(() =>
                {
                    if (pbStatus.Maximum == 0)
                    {
                        // A negative length leaves Maximum at 0, so a later callback retries
                        // setting it. For example, 5242880 bytes is shown as 5.00 MB.
                        if (aFullLength < 0) return;
                        pbStatus.Maximum = (int)aFullLength;
                        lWaiting.Text = "Stahuje se aktualizace na verzi " + this.version + " (" + (aFullLength / 1024.0 / 1024.0).ToString("#,##0.00") + " MB) ...";
                    }
                    pbStatus.Value = (int)aReaded;
                    // For example, 512 of 1024 bytes gives 50%.
                    lPercent.Text = ((float)aReaded * 100 / aFullLength).ToString("0") + "%";
                }));
        }

        public void onDownloaded(object aUserState, bool aSucceed, Exception e, System.Net.CookieCollection aCookies, string aServerFileName)
        {
            // Without a window handle there is no UI to update or close, so only the failure
            // cleanup below runs.
            if (this.IsHandleCreated)
                this.Invoke(new MethodInvoker(() =>
                    {
                        if (!aSucceed)
                        {
                            MessageBox.Show(Universal.Utils.GetExceptionForShowing(e), "Stáhnout aktualizaci", MessageBoxButtons.OK, MessageBoxIcon.Error);

                        }
                        else
                        {
                            Directory.CreateDirectory(Settings.DirUpdate);
                            string toFileName = Path.Combine(Settings.DirUpdate, Path.GetFileName(fileName));
                            try
                            {
                                // File.Move fails when the destination exists, so an older copy is
                                // removed first.
                                if (File.Exists(toFileName))
                                    File.Delete(toFileName);
                                File.Move(fileName, toFileName);
                                updatePlaced = true;
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(Universal.Utils.GetExceptionForShowing(ex), "Stáhnout aktualizaci", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                        // Closing ends the modal ShowDialog on both success and failure.
                        Close();
                    }));
            // After a failed download the partial temporary file is removed; any error doing so is
            // ignored.
            if (!aSucceed)
                try
                {
                    if (File.Exists(fileName))
                        File.Delete(fileName);
                }
                catch
                {
                }
        }

        private void buStorno_Click(object sender, EventArgs e)
        {
            fGetter.Abort();
            // Pending messages are processed before closing the form.
            Application.DoEvents();
            this.Close();
        }


        #region privates

        String GetFileName(string aURL)
        {
            string result = Utils.GetTempPath() + Path.GetFileName(aURL);
            if (Path.GetFileName(aURL).Equals(""))
                result = Utils.GetTempFileName("URL", true);
            return result;
        }

        private void foUpdateDownload_Shown(object sender, EventArgs e)
        {
            this.fileName = GetFileName(URL);
            // Resets Maximum to 0 so the first progress callback can set the real length.
            pbStatus.Maximum = 0;
            lWaiting.Text = "Stahuje se aktualizace na verzi " + this.version + " ...";
            Application.DoEvents();
            WebProxy webProxy = null;
            // A proxy is used only when the setting is non-null and non-empty.
            if ((Settings.Now.proxy != null) && (!Settings.Now.proxy.Equals("")))
                webProxy = new WebProxy(Settings.Now.proxy);
            fGetter.GetFile(URL, fileName, webProxy, null, new CookieCollection(), null);
        }

        private FileGetter fGetter;

        #endregion

        #region inicializace

        private IContainer components;
        private Button buStorno;
        private ProgressBar pbStatus;
        private Label lWaiting;
        private Label lPercent;
        private string fileName;
        /// <summary>
        /// Set only after the downloaded file has been moved into the update directory.
        /// </summary>
        private bool updatePlaced;
        private string URL;
        private string version;

        protected override void Dispose(bool disposing)
        {
            if ((disposing) && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pbStatus = new System.Windows.Forms.ProgressBar();
            this.buStorno = new System.Windows.Forms.Button();
            this.lWaiting = new System.Windows.Forms.Label();
            this.lPercent = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // pbStatus
            // 
            this.pbStatus.Location = new System.Drawing.Point(15, 25);
            this.pbStatus.Maximum = 0;
            this.pbStatus.Name = "pbStatus";
            this.pbStatus.Size = new System.Drawing.Size(365, 23);
            this.pbStatus.TabIndex = 1;
            // 
            // buStorno
            // 
            this.buStorno.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buStorno.Image = global::Universal.UniversalResources.button_cancel;
            this.buStorno.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buStorno.Location = new System.Drawing.Point(426, 22);
            this.buStorno.Name = "buStorno";
            this.buStorno.Size = new System.Drawing.Size(75, 26);
            this.buStorno.TabIndex = 3;
            this.buStorno.Text = "&Zavřít";
            this.buStorno.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buStorno.UseVisualStyleBackColor = true;
            this.buStorno.Click += new System.EventHandler(this.buStorno_Click);
            // 
            // lWaiting
            // 
            this.lWaiting.AutoSize = true;
            this.lWaiting.Location = new System.Drawing.Point(12, 9);
            this.lWaiting.Name = "lWaiting";
            this.lWaiting.Size = new System.Drawing.Size(190, 13);
            this.lWaiting.TabIndex = 14;
            this.lWaiting.Text = "Stahuje se aktualizace na novou verzi ";
            // 
            // lPercent
            // 
            this.lPercent.Location = new System.Drawing.Point(383, 25);
            this.lPercent.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.lPercent.Name = "lPercent";
            this.lPercent.Size = new System.Drawing.Size(37, 23);
            this.lPercent.TabIndex = 15;
            this.lPercent.Text = "0 %";
            this.lPercent.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // foUpdateDownload
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buStorno;
            this.ClientSize = new System.Drawing.Size(513, 62);
            this.Controls.Add(this.lPercent);
            this.Controls.Add(this.lWaiting);
            this.Controls.Add(this.pbStatus);
            this.Controls.Add(this.buStorno);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "foUpdateDownload";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Stažení aktualizace";
            this.Shown += new System.EventHandler(this.foUpdateDownload_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
