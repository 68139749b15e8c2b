/*
 * A modal dialog for adjusting the microphone volume. ShowDialog(Form, handlers) reads the
 * engine's current volume and maps it to a 0–100 slider position. It then subscribes to signal
 * quality events and starts recording, so the level bar moves while the user speaks. Dragging the
 * slider sets the volume at once, so anything but OK writes back the volume read at the start. The
 * finally block always stops recording and unsubscribes, and the volume the engine then reports is
 * returned.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using cz.jaldefen.drariza.LVCSR.API;
using cz.jaldefen.drariza.LVCSR.APITypes;

namespace LVCSRDiktat
{
    /// <summary>
    /// The microphone volume: records while open, shows the signal level the engine reports and
    /// sets the volume the user chooses.
    /// </summary>
    public class foVolumeSettings : BaseForm
    {
        private MyProgressBar.MyProgressBar pLevel;
        private TrackBar tVolume;
        private LVCSRHandlersHolder fHandlers;
        /// <summary>
        /// Volume read when the dialog opened. It is written back unless the user confirms with OK,
        /// because the slider changes the real volume while it moves.
        /// </summary>
        private float fVolume;

        public foVolumeSettings()
        {
            Text = "Nastavení mikrofonu";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 150);
            Label l = new Label();
            l.Text = "Mluvte do mikrofonu a nastavte hlasitost tak, aby úroveň signálu byla v zelené oblasti.";
            l.SetBounds(10, 8, 340, 32);
            pLevel = new MyProgressBar.MyProgressBar();
            pLevel.Name = "pLevel";
            pLevel.FillStyle = MyProgressBar.MyProgressBar.FillStyles.Dashed;
            pLevel.DashesCount = 20;
            pLevel.SetBounds(10, 45, 340, 20);
            tVolume = new TrackBar();
            tVolume.Name = "tVolume";
            tVolume.Maximum = 100;
            tVolume.TickFrequency = 10;
            tVolume.SetBounds(10, 72, 340, 40);
            tVolume.Scroll += new EventHandler(tVolume_Scroll);
            Button buOK = new Button();
            buOK.Text = "OK";
            buOK.Image = Universal.UniversalResources.button_ok;
            buOK.TextImageRelation = TextImageRelation.ImageBeforeText;
            buOK.DialogResult = DialogResult.OK;
            buOK.SetBounds(160, 116, 94, 26);
            Button buStorno = new Button();
            buStorno.Text = "&Storno";
            buStorno.Image = Universal.UniversalResources.button_cancel;
            buStorno.TextImageRelation = TextImageRelation.ImageBeforeText;
            buStorno.DialogResult = DialogResult.Cancel;
            buStorno.SetBounds(256, 116, 94, 26);
            Controls.AddRange(new Control[] { l, pLevel, tVolume, buOK, buStorno });
            AcceptButton = buOK;
            CancelButton = buStorno;
        }

        /// <summary>
        /// With error set to true, any direct call is a compile error. The method hides
        /// Form.ShowDialog(IWin32Window) only when called through this type; a Form reference still
        /// reaches the base version.
        /// </summary>
        [Obsolete("Použijte ShowDialog se správnými parametry", true)]
        public new DialogResult ShowDialog(IWin32Window owner)
        {
            throw new NotImplementedException("Použijte ShowDialog se správnými parametry");
        }

        /// <summary>
        /// Shows the dialog while the engine records.
        /// </summary>
        /// <returns>the chosen volume; on Storno the volume it had before</returns>
        public float ShowDialog(Form aOwner, LVCSRHandlersHolder aHandlers)
        {
            fHandlers = aHandlers;
            fVolume = LvcsrAPI.LvcsrAPIWrapper.GetSoundVolume();
            // The transform result is scaled by 100, truncated and clamped to the slider's 0–100
            // range. For example 0.456 gives 45, 1.3 gives 100 and -0.2 gives 0.
            tVolume.Value = Math.Max(0, Math.Min(100, (int)(LvcsrAPI.LvcsrAPIWrapper.VolumeTransform(fVolume, Companions.foMain.SOUND_LOW, Companions.foMain.SOUND_HIGH) * 100f)));
            // Subscribing before recording starts ensures the first quality events already reach
            // the level bar.
            fHandlers.clbks.OnSignalQualityEvent += new EventHandler<LvcsrSignalQuality>(OnSignalQuality);
            LvcsrAPI.StartRecording(Path.GetTempPath(), new int[2], false, null);
            try
            {
                // base.ShowDialog blocks until the form closes. Storno, Esc and the close box all
                // give Cancel, which restores the starting volume.
                if (base.ShowDialog(aOwner) != DialogResult.OK) LvcsrAPI.LvcsrAPIWrapper.SetSoundVolume(fVolume);
            }
            finally
            {
                LvcsrAPI.StopRecording(false);
                // Removing a new delegate instance works because delegates compare equal when
                // their target and method match.
                fHandlers.clbks.OnSignalQualityEvent -= new EventHandler<LvcsrSignalQuality>(OnSignalQuality);
            }
            // The value is read back from the engine rather than from the slider, so after Storno
            // it reflects the restored volume.
            return LvcsrAPI.LvcsrAPIWrapper.GetSoundVolume();
        }

        private void tVolume_Scroll(object sender, EventArgs e)
        {
            // The slider position is divided by 100 and mapped back through the inverse transform;
            // for example, 45 becomes 0.45.
            LvcsrAPI.LvcsrAPIWrapper.SetSoundVolume(LvcsrAPI.LvcsrAPIWrapper.VolumeTransformInverse(Companions.foMain.SOUND_LOW, Companions.foMain.SOUND_HIGH, tVolume.Value / 100f));
        }

        private void OnSignalQuality(object aSrc, LvcsrSignalQuality aQuality)
        {
            // Quality events arrive on the engine's thread. BeginInvoke queues the update on the
            // UI thread without blocking the caller.
            if (InvokeRequired)
            {
                // Events that arrive while no window handle exists are dropped, because
                // BeginInvoke would throw.
                if (IsHandleCreated) BeginInvoke(new EventHandler<LvcsrSignalQuality>(OnSignalQuality), aSrc, aQuality);
                return;
            }
            // The volume is shown in percent, so 0.37 sets the bar to 37.
            pLevel.Value = (int)(aQuality.fVolume * 100);
            // A quality of at least 0.5 paints the bar green, and anything lower paints it red,
            // matching the green zone the label asks for.
            pLevel.BarColor = aQuality.fQuality >= 0.5f ? Color.Green : Color.Red;
        }
    }
}
