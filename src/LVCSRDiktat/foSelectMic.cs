/*
 * Lets the user pick the dictation input and output sound devices, then waits until the chosen
 * devices are present. Devices come from the waveIn and waveOut APIs and can be filtered through
 * the shared static Mixers, so that only devices with an active, connected line remain. They are
 * shown in combo boxes headed by a system-default entry with ID -1. CheckDevices runs the check
 * for input, then output: checkDevice looks for the named or default device, and if it is absent
 * shows a wait dialog while a background worker polls every 200 ms. Cancelling the wait opens the
 * selection dialog, and its OK restarts the whole check with the new names.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using WaveLib.AudioMixer;
using System.Threading;
using wave = Universal.Win32;

namespace LVCSRDiktat
{
    public partial class foSelectMic : BaseForm
    {
        #region members

        /// <summary>
        /// Chooses whether enumeration and waiting use waveIn (IN) or waveOut (OUT) devices, and
        /// the Recording or Playback mixer.
        /// </summary>
        public enum DeviceType : byte
        {
            IN, OUT,
        }
        /// <summary>
        /// One combo box entry: ID is the wave device index, or -1 for the system-default entry.
        /// ToString returns Name, so the ComboBox shows the device name.
        /// </summary>
        public class DeviceReturned
        {
            public int ID;
            public string Name;
            public DeviceReturned(string aName, int aID)
            {
                Name = aName;
                ID = aID;
            }
            public override string ToString()
            {
                return this.Name;
            }
        }
        /// <summary>
        /// Result of CheckDevices: the wave device indices found for input and output, and whether
        /// either device name was changed in the selection dialog.
        /// </summary>
        public class ReturnedDevices
        {
            public uint InDevice;
            public uint OutDevice;
            public bool Changed;
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Konstruktor formulare
        /// </summary>
        public foSelectMic()

        {
            InitializeComponent();
        }
        #endregion

        #region Block not Needed Version

        /// <summary>
        /// These hide the base Show/ShowDialog overloads and are marked obsolete as errors, so any
        /// call to them fails to compile; callers must use the overload that takes the device
        /// names.
        /// </summary>
        [Obsolete("Použijte ShowDialog se správnými parametry", true)]
        new public System.Windows.Forms.DialogResult Show() { throw new NotImplementedException("Použijte ShowDialog se správnými parametry"); }
        [Obsolete("Použijte ShowDialog se správnými parametry", true)]
        new public System.Windows.Forms.DialogResult Show(IWin32Window owner) { throw new NotImplementedException("Použijte ShowDialog se správnými parametry"); }
        [Obsolete("Použijte ShowDialog se správnými parametry", true)]
        new public System.Windows.Forms.DialogResult ShowDialog() { throw new NotImplementedException("Použijte ShowDialog se správnými parametry"); }
        [Obsolete("Použijte ShowDialog se správnými parametry", true)]
        new public System.Windows.Forms.DialogResult ShowDialog(IWin32Window owner) { throw new NotImplementedException("Použijte ShowDialog se správnými parametry"); }

        /// <summary>
        /// Fills both combo boxes with the entries for aDeviceIn and aDeviceOut preselected, then
        /// shows the form modally. The ref names are rewritten only on OK: the default entry (ID
        /// -1) gives null and any other entry gives its Name. On Cancel they stay as passed.
        /// </summary>
        public System.Windows.Forms.DialogResult ShowDialog(IWin32Window owner, ref string aDeviceIn, ref string aDeviceOut)
        {
            LoadToComboBoxIn(cbInputDevices, aDeviceIn);
            LoadToComboBoxOut(cbOutputDevices, aDeviceOut);

            base.ShowDialog(owner);

            if (DialogResult == DialogResult.OK)
            {
                if (((DeviceReturned)cbInputDevices.SelectedItem).ID < 0)
                    aDeviceIn = null;
                else
                    aDeviceIn = ((DeviceReturned)cbInputDevices.SelectedItem).Name;

                if (((DeviceReturned)cbOutputDevices.SelectedItem).ID < 0)
                    aDeviceOut = null;
                else
                    aDeviceOut = ((DeviceReturned)cbOutputDevices.SelectedItem).Name;
            }
            return this.DialogResult;
        }
        #endregion

        #region Static Methods
        /// <summary>
        /// Created lazily on first use and shared by all static methods and every form instance, so
        /// the UI thread and the polling worker use the same Recording and Playback mixers.
        /// </summary>
        private static Mixers mMixers = null;

        /// <summary>
        /// Builds the device list with each entry's ID equal to its wave API index, from 0 to
        /// count-1. With aCheckWithMixers, a mixer device counts as invalid when none of its user
        /// lines has Volume &gt;= 0 and is both Active and Connected. Each invalid mixer device
        /// removes the first list entry with exactly its name; a name not in the list removes
        /// nothing.
        /// </summary>
        public static List<DeviceReturned> GetAllDevices(DeviceType aDeviceType, bool aCheckWithMixers)
        {
            List<DeviceReturned> res = new List<DeviceReturned>();
            Universal.Win32.WAVEOUTCAPS caps;
            switch (aDeviceType)
            {
                case DeviceType.IN:
                    for (int inDevice = 0; inDevice < wave.waveInGetNumDevs(); inDevice++)
                    {
                        caps = new Universal.Win32.WAVEOUTCAPS();
                        wave.waveInGetDevCaps(inDevice, ref caps, System.Runtime.InteropServices.Marshal.SizeOf(caps));
                        res.Add(new DeviceReturned(caps.szPname, inDevice));
                    }
                    break;
                case DeviceType.OUT:
                    for (int outDevice = 0; outDevice < wave.waveOutGetNumDevs(); outDevice++)
                    {
                        caps = new Universal.Win32.WAVEOUTCAPS();
                        wave.waveOutGetDevCaps(outDevice, ref caps, System.Runtime.InteropServices.Marshal.SizeOf(caps));
                        res.Add(new DeviceReturned(caps.szPname, outDevice));
                    }
                    break;
            }

            // Without the mixer check the raw list is returned and mMixers is not created.
            if (!aCheckWithMixers)
                return res;

            if (mMixers == null)
                mMixers = new Mixers();

            Mixer mixer = null;
            if (aDeviceType == DeviceType.IN)
                mixer = mMixers.Recording;
            if (aDeviceType == DeviceType.OUT)
                mixer = mMixers.Playback;

            for (int i = 0; i < mixer.Devices.Count; i++)
            {
                MixerDetail device = mixer.Devices[i];
                // DeviceId is set before UserLines is read, so the lines are taken for this
                // device; the UI thread and a waiting worker share the mixer.
                MixerLines lines;
                lock (mixer)
                {
                    mixer.DeviceId = device.DeviceId;
                    lines = mixer.UserLines;
                }
                bool valid = false;
                for (int j = 0; j < lines.Count; j++)
                {
                    MixerLine line = lines[j];
                    if (line.Volume >= 0 && line.Active && line.Connected)
                    {
                        valid = true;
                        break;
                    }
                }
                if (!valid)
                {
                    #region odstran zarizeni z vystupu
                    // Removing while enumerating works here only because the loop breaks right
                    // after Remove; continuing would make the enumerator throw.
                    foreach (DeviceReturned a in res)
                    {
                        if (a.Name.Equals(device.MixerName))
                        {
                            res.Remove(a);
                            break;
                        }
                    }
                    #endregion
                }
            }
            return res;
        }

        /// <summary>
        /// Index 0 is the default entry, and it stays selected when aDeviceIn is null or matches no
        /// name. Matching ignores case, so a stored "usb mic" selects an entry named "USB Mic". If
        /// two devices share a name, the first one wins.
        /// </summary>
        public static void LoadToComboBoxIn(ComboBox aComboBox, string aDeviceIn)
        {
            aComboBox.Items.Clear();
            aComboBox.Items.Add(new DeviceReturned("Výchozí systémové zařízení", -1));
            aComboBox.Items.AddRange(foSelectMic.GetAllDevices(DeviceType.IN, true).ToArray());
            aComboBox.SelectedIndex = 0;
            foreach (DeviceReturned a in aComboBox.Items)
            {
                if (aDeviceIn == null)
                    break;
                if (aDeviceIn.Equals(a.Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    aComboBox.SelectedItem = a;
                    break;
                }
            }
        }

        /// <summary>
        /// Works like LoadToComboBoxIn, but lists waveOut devices.
        /// </summary>
        public static void LoadToComboBoxOut(ComboBox aComboBox, string aDeviceOut)
        {
            aComboBox.Items.Clear();
            aComboBox.Items.Add(new DeviceReturned("Výchozí systémové zařízení", -1));
            aComboBox.Items.AddRange(foSelectMic.GetAllDevices(DeviceType.OUT, true).ToArray());
            aComboBox.SelectedIndex = 0;
            foreach (DeviceReturned a in aComboBox.Items)
            {
                if (aDeviceOut == null)
                    break;
                if (aDeviceOut.Equals(a.Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    aComboBox.SelectedItem = a;
                    break;
                }
            }
        }

        /// <summary>
        /// Each round checks input, then output, each with its own foSelectMic instance that is
        /// disposed right after use. Cancel at either step returns null. Retry means the user
        /// picked devices in the selection dialog, which updated aDeviceIn and aDeviceOut through
        /// ref, so the round repeats with the new names. Output is still checked in a round where
        /// input returned Retry. The loop ends only when both checks return OK.
        /// </summary>
        public static ReturnedDevices CheckDevices(System.Windows.Forms.Form owner ,ref string aDeviceIn, ref string aDeviceOut)
        {
            string oldDeviceIn = aDeviceIn;
            string oldDeviceOut = aDeviceOut;

            ReturnedDevices res = new ReturnedDevices();

            if (mMixers == null)
            {
                mMixers = new Mixers();
            }

            DialogResult inDev = DialogResult.Retry;
            DialogResult outDev = DialogResult.Retry;

            while (inDev == DialogResult.Retry || outDev == DialogResult.Retry)
            {
                WaitParams waitParams = new WaitParams();
                waitParams.mixer = mMixers.Recording;
                waitParams.name = aDeviceIn;
                waitParams.type = DeviceType.IN;
                foSelectMic selMic = new foSelectMic();
                inDev = selMic.checkDevice(owner, waitParams, ref aDeviceIn, ref aDeviceOut);
                selMic.Dispose();
                selMic = null;

                if (inDev == DialogResult.Cancel)
                    return null;

                // On OK this holds the index found by checkDevice or the worker; after a Retry it
                // may not be set, but the next round overwrites it.
                res.InDevice = waitParams.RES_DevID;

                waitParams = new WaitParams();
                waitParams.mixer = mMixers.Playback;
                waitParams.name = aDeviceOut;
                waitParams.type = DeviceType.OUT;
                selMic = new foSelectMic();
                outDev = selMic.checkDevice(owner, waitParams, ref aDeviceIn, ref aDeviceOut);
                selMic.Dispose();
                selMic = null;

                if (outDev == DialogResult.Cancel)
                    return null;

                res.OutDevice = waitParams.RES_DevID;
            }

            // object.Equals treats two nulls as equal and compares case-sensitively, so a name
            // that changes only in case still sets Changed.
            if (!object.Equals(oldDeviceOut, aDeviceOut))
                res.Changed = true;
            if (!object.Equals(oldDeviceIn, aDeviceIn))
                res.Changed = true;

            return res;
        }

        /// <summary>
        /// Checks once synchronously before showing anything. A named device must match
        /// case-insensitively, while a null name stands for the mixer's current default device,
        /// matched by exact name. A match stores its index and returns OK at once. Otherwise the
        /// result is OK (the worker found the device), Retry (the user stopped waiting and
        /// confirmed new devices) or Cancel.
        /// </summary>
        DialogResult checkDevice(System.Windows.Forms.Form owner, WaitParams waitFor, ref string aDeviceIn, ref string aDeviceOut)
        {
            foreach (DeviceReturned a in GetAllDevices(waitFor.type, true))
            {
                if (waitFor.name != null)
                {
                    if (a.Name.Equals(waitFor.name, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // IDs from GetAllDevices are indices from 0 up and never the -1 default
                        // entry, so the cast to uint keeps the value.
                        waitFor.RES_DevID = (uint)a.ID;
                        return DialogResult.OK;
                    }
                }
                else
                {
                    if (waitFor.mixer.Devices.GetMixerByDeviceId(waitFor.mixer.DeviceIdDefault).MixerName.Equals(a.Name))
                    {
                        waitFor.RES_DevID = (uint)a.ID;
                        return DialogResult.OK;
                    }
                }
            }

            string iOText = waitFor.type == DeviceType.IN ? "vstupní" : "výstupní";
            System.Windows.Forms.Form wait = new System.Windows.Forms.Form();
            System.Windows.Forms.Label lb = new System.Windows.Forms.Label();
            lb.Text = waitFor.name == null ? "Připojte výchozí " + iOText + " zvukové zařízení ..." : "Připojte " + iOText + " zvukové zařízení " + waitFor.name + " ...";
            lb.AutoSize = true;
            lb.Location = new System.Drawing.Point(8, 8);
            lb.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            wait.Controls.Add(lb);

            System.Windows.Forms.Button but = new System.Windows.Forms.Button();
            but.Text = "&Storno";
            but.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            but.Size = new System.Drawing.Size(75, 26);
            // The button goes right of the label, using the label's auto-sized width. That width
            // is then fixed and the label made as tall as the button, so the MiddleLeft text lines
            // up with the button.
            but.Location = new System.Drawing.Point(lb.Left + lb.Width + 8, 8);
            wait.CancelButton = but;
            wait.Controls.Add(but);
            int labelWidth = lb.Width;
            lb.AutoSize = false;
            lb.Size = new System.Drawing.Size(labelWidth, but.Height);
            wait.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            // Margins are 8 pixels: a 26-pixel button gives a client height of 2 * 8 + 26 = 42.
            wait.ClientSize = new System.Drawing.Size(but.Left + but.Width + 8, (2 * 8) + but.Height);
            wait.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            wait.Text = "Výběr zvukového zařízení";
            wait.ShowInTaskbar = false;
            wait.MaximizeBox = false;
            wait.MinimizeBox = false;

            waitFor.waitForm = wait;
            // The worker gets the same WaitParams, including the wait form, so it can close the
            // form and write RES_DevID.
            bwWaitForDevice.RunWorkerAsync(waitFor);
            // The result is OK only when the worker sets DialogResult; Storno or closing the
            // window gives Cancel.
            DialogResult ds = wait.ShowDialog(owner);
            wait.Dispose();
            if (ds != DialogResult.OK)
            {
                // Stops the polling, then reuses this form as the selection dialog so the user can
                // pick other devices.
                bwWaitForDevice.CancelAsync();

                DialogResult res = this.ShowDialog(owner, ref aDeviceIn, ref aDeviceOut);
                if (res == DialogResult.OK)
                    return DialogResult.Retry;
                else
                    return DialogResult.Cancel;
            }
            return DialogResult.OK;
        }

        /// <summary>
        /// State passed from checkDevice to the worker: what to look for, which form to close and
        /// where to store the found index, which CheckDevices reads back.
        /// </summary>
        private class WaitParams
        {
            public WaveLib.AudioMixer.Mixer mixer;
            public string name;
            public System.Windows.Forms.Form waitForm;
            public DeviceType type;
            public uint RES_DevID;
        }

        /// <summary>
        /// Runs off the UI thread and uses the same matching rules as checkDevice.
        /// </summary>
        private void bwWaitForDevice_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            WaitParams waitFor = (WaitParams)e.Argument;
            // Polls every 10 ms until the wait form's handle exists (or the wait is cancelled), so
            // closing it cannot come before it is shown.
            while (!waitFor.waitForm.IsHandleCreated && !this.bwWaitForDevice.CancellationPending)
            {
                System.Threading.Thread.Sleep(10);
            }

            // Each pass lists the devices again with the mixer check. A cancel request is seen at
            // most about 200 ms later, and the worker then ends without touching the form.
            while (!this.bwWaitForDevice.CancellationPending)
            {
                bool found = false;
                foreach (DeviceReturned a in GetAllDevices(waitFor.type, true))
                {
                    if (waitFor.name != null)
                    {
                        if (a.Name.Equals(waitFor.name, StringComparison.InvariantCultureIgnoreCase))
                        {
                            waitFor.RES_DevID = (uint)a.ID;
                            found = true;
                        }
                    }
                    else
                    {
                        if (waitFor.mixer.Devices.GetMixerByDeviceId(waitFor.mixer.DeviceIdDefault).MixerName.Equals(a.Name))
                        {
                            waitFor.RES_DevID = (uint)a.ID;
                            found = true;
                        }
                    }
                    if (found)
                        break;
                }
                if (found)
                {
                    // Setting DialogResult on the UI thread closes the modal wait form with OK.
                    waitFor.waitForm.Invoke(new MethodInvoker(delegate ()
                    {
                        waitFor.waitForm.DialogResult = DialogResult.OK;
                    }));
                    return;
                }

                System.Threading.Thread.Sleep(200);
            }
        }

        /// <summary>
        /// Asks the shared mixer for its default device id and returns that device's mixer name,
        /// the same name checkDevice compares when no device is named.
        /// </summary>
        public static string GetDefaultDeviceName(DeviceType aDeviceType)
        {
            if (mMixers == null)
            {
                mMixers = new Mixers();
            }

            Mixer mixer = null;
            if (aDeviceType == DeviceType.IN)
                mixer = mMixers.Recording;
            if (aDeviceType == DeviceType.OUT)
                mixer = mMixers.Playback;

            return mixer.Devices.GetMixerByDeviceId(mixer.DeviceIdDefault).MixerName;
        }
        #endregion
    }
}
