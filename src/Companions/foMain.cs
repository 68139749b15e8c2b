/*
 * Main window of a speech-driven photo companion. It starts a speech recognizer on a background
 * worker, shows what the user says, forwards each finished utterance through InamodeClient, shows
 * the replies that come back and steps through a photo list on request. Control runs constructor →
 * Load (starts bwInitialize) → Shown (user dialog sets userSelected, which releases the worker) →
 * recognizer callbacks and Inamode messages. Callbacks arrive off the UI thread and are marshalled
 * with Invoke or BeginInvoke. A stack of busy reasons drives a blocking overlay, and currentList
 * is shared by the photo loaders, LoadFoto and the message handlers.
 */
namespace Companions
{
    using System;
    using LVCSRDiktat;
    using Universal;
    using System.Windows.Forms;
    using System.Threading;
    using System.ComponentModel;
    using cz.jaldefen.drariza.LVCSR.OtherTypes;
    using System.Drawing;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Text.RegularExpressions;
    using System.Web;
    using cz.jaldefen.drariza.LVCSR.APITypes;
    using cz.jaldefen.drariza.LVCSR.API;
    using System.Reflection;
    using System.Collections;
    using System.Drawing.Imaging;
    using System.Xml;
    using System.Text;
    using Companions.Properties;
    using Companions.Comunication;
    using Settings = LVCSRDiktat.Settings;
    using Log = Universal.Log;
    using Utils = Universal.Utils;

    public partial class foMain : Form
    {
        /// <summary>
        /// Static handle to the single form instance, assigned first in the constructor so code
        /// outside the form can reach the window.
        /// </summary>
        public static foMain mainForm;
        /// <summary>
        /// Lower bound passed to VolumeTransform and VolumeTransformInverse; together with
        /// SOUND_HIGH it decides how a device volume maps onto the 0–100 slider, so changing either
        /// shifts how saved volumes appear.
        /// </summary>
        public const float SOUND_LOW = 0.2f;
        /// <summary>
        /// Upper bound of the same mapping; it must stay paired with SOUND_LOW in both the forward
        /// and inverse transform calls or the slider and device drift apart.
        /// </summary>
        public const float SOUND_HIGH = 0.8f;
        /// <summary>
        /// Threshold handed to LabelerAdaptationAddData for every final result that is fed to
        /// adaptation.
        /// </summary>
        public const float ADAPTATION_TRESHOLD = 0.99f;
        /// <summary>
        /// Blank prefix added before button captions so the text clears the left-aligned icon;
        /// buStart_Click trims it before comparing, so "Start" and the padded "Start" behave the
        /// same.
        /// </summary>
        public const string BUTTON_PADDING = "          ";

        /// <summary>
        /// Mirror of the recognizer's pause state, updated only from status notifications;
        /// buPause_Click reads it to choose between pausing and unpausing.
        /// </summary>
        internal bool recordingPaused = false;
        /// <summary>
        /// Set when the program pauses recording (silence reached, system speaking, closing). While
        /// set the pause button is disabled and keeps the "Pauza" look, and utterance_done only
        /// resumes recording when it is set.
        /// </summary>
        internal bool recordingPausedBySystem = false;
        /// <summary>
        /// True only while the microphone dialog stops and restarts recording, so the status
        /// handler skips the start, stop and pause notifications that this produces.
        /// </summary>
        internal bool settingVolume = false;
        /// <summary>
        /// Polled by bwInitialize_DoWork; recognizer start waits until the first user dialog sets
        /// it, and on later reruns it is already true.
        /// </summary>
        internal bool userSelected = false;
        /// <summary>
        /// True while FinalResultAdaptation is processing one result; reset in that method's
        /// finally block.
        /// </summary>
        public bool adaptRunning = false;

        /// <summary>
        /// Shared photo list: fileIndex is the photo on screen, and the whole object is persisted
        /// as XML per source so the position survives restarts.
        /// </summary>
        public TSave_FileList currentList = new TSave_FileList(); // current foto list
        /// <summary>
        /// WorkingEnable pushes a reason here and WorkingDisable removes the matching one; the
        /// overlay stays up until the stack is empty. Access is locked because worker threads call
        /// both methods.
        /// </summary>
        private Stack<string> workingList = new Stack<string>(); // stack of reasons why mouse is working cursor

        /// <summary>
        /// Holder whose callbacks receive recognizer events; it is passed to recognized.Initialize
        /// and to the microphone dialog so both share the same handlers.
        /// </summary>
        cz.jaldefen.drariza.LVCSR.APITypes.LVCSRHandlersHolder callbackHandlers;

        private Universal.WindowStateMonitor wsm;

        /// <summary>
        /// Set during closing; from then on status notifications are dropped so they no longer
        /// drive the buttons while the recognizer is torn down.
        /// </summary>
        internal bool statusIgnoring = false;
        /// <summary>
        /// Set by every fatal path. It ends the init worker's wait for the recognizer, makes the
        /// worker return early, and makes closing skip the settings save.
        /// </summary>
        bool isInError = false;
        /// <summary>
        /// Released by the init worker once the recognizer has started; wbSamuela_Navigated pumps
        /// messages until it becomes true.
        /// </summary>
        bool canLoadSamula = false;

        /// <summary>
        /// Full-size transparent layer shown while busy so that clicks do not reach the controls
        /// beneath it.
        /// </summary>
        Panel tpPanel;

        /// <summary>
        /// Who spoke; PublicSpeech uses it to pick the label, the log channel and the follow-up
        /// action.
        /// </summary>
        private enum SpeechSource
        {
            USER,
            SYSTEM,
        };

        /// <summary>
        /// One utterance with its time span; both times are -1 when unknown, as for system
        /// utterances or when no tagged word is found.
        /// </summary>
        public struct SpeechParams
        {
            public string Text;
            public double TimeBegin;
            public double TimeEnd;

            public SpeechParams(string aText, double aTimeBegin, double aTimeEnd)
            {
                Text = aText;
                TimeBegin = aTimeBegin;
                TimeEnd = aTimeEnd;
            }
        }

        /// <summary>
        /// Menu colour table. The gradient's begin and end are the same colour, so the strip is
        /// drawn flat, and the constructor gives the form that colour as its background.
        /// </summary>
        private class CustomProfessionalColors : ProfessionalColorTable
        {
            public override Color MenuStripGradientBegin
            {
                get { return Color.FromArgb(255, 165, 190, 255); }
            }

            public override Color MenuStripGradientEnd
            {
                get { return MenuStripGradientBegin; }
            }

            public override Color MenuItemSelected
            {
                // The highlight for a selected item is the base selected-gradient colour at alpha
                // 100, so it tints the flat strip colour rather than covering it.
                get { return Color.FromArgb(100, MenuItemSelectedGradientEnd); }
            }
        }

        /// <summary>
        /// Raised while windowChange_Click changes WindowState so the monitor's
        /// Maximized/Normalized events do not re-enter the menu handlers.
        /// </summary>
        private bool ignoreWindowState = false;
        /// <summary>
        /// Photo loads in flight: LoadFoto caps it at 1 and then increments it, LoadCompleted
        /// decrements it, and only the completion that brings it to zero updates the UI.
        /// </summary>
        private int imPhotoLoadingCnt = 0;
        /// <summary>
        /// Action name ("next", "previous", "jump") recorded by LoadFoto and sent in the
        /// acknowledgement once the image has loaded.
        /// </summary>
        private string imLastAction = null;
        /// <summary>
        /// Login or message sender that requested the current photo change, echoed back in the
        /// acknowledgement.
        /// </summary>
        private string imLastInitiator = null;
        /// <summary>
        /// Computed in setAdaptationAndOnlinePosteriors; it also decides whether model adaptation
        /// is switched on or off.
        /// </summary>
        private bool tsAdaptationProgressVisible = false;

        /// <summary>
        /// The recognizer DLL check and the player check run before InitializeComponent, so a
        /// missing component aborts construction with an exception before any window exists. The
        /// callback handlers are subscribed before recognized.Initialize receives the holder.
        /// </summary>
        public foMain()
        {
            mainForm = this;
            
            LvcsrAPI.CheckDLLPresent(LVCSRDiktat.Settings.DirMain);
            CheckHaptekPlayer();
            InitializeComponent();

            // Turned off here even though the designer sets it on, so Tab is not typed into the
            // recognized text.
            recognized.AcceptsTab = false;
            // notes is moved from the photo panel onto the form, along its bottom edge with a 4 px
            // margin and tracking the form's width; its height of 110 is what notes_VisibleChanged
            // adds to or removes from the form.
            notes.Parent = this;
            notes.Left = 4;
            notes.Height = 110;
            notes.Width = ClientSize.Width - 8;
            notes.Top = ClientSize.Height - notes.Height - 4;
            notes.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            // The busy panel is reparented to the form and centred; anchor None keeps it centred
            // when the form is resized.
            panelWorking.Parent = this;
            panelWorking.Location = new Point(ClientSize.Width / 2 - panelWorking.Size.Width / 2, ClientSize.Height / 2 - panelWorking.Size.Height / 2);
            panelWorking.Anchor = AnchorStyles.None;
            panelWorking.BringToFront();

            // The blocking layer is added last and brought to front so it covers every control; it
            // stays hidden until WorkingEnable.
            tpPanel = new TransparentPanel();
            tpPanel.Name = "tpPanel";
            tpPanel.Visible = false;
            tpPanel.Dock = DockStyle.Fill;
            tpPanel.TabStop = false;
            Controls.Add(tpPanel);
            tpPanel.BringToFront();

            recognized.Dock = DockStyle.Fill;
            recognizedSystem.Dock = DockStyle.Fill;

            // Reports maximize and restore done through the title bar; routing them to the menu
            // handlers keeps the Okno check marks in step.
            wsm = new Universal.WindowStateMonitor(this);
            wsm.Maximized += OnMaximized;
            wsm.Normalized += OnNormalized;

            TitleRefresh();

            // Supplies the POST parameters that checkUpdate_DoWork sends to the activation server.
            LVCSRDiktat.foActivation.GetPostParams = new LVCSRDiktat.FillPostParamsDelegate(LVCSRDiktat.Activate.FillPostParams);

            Universal.Win32.SendMessage(rbHistory.Handle, 0x478, 0, 0);
            Universal.Win32.SendMessage(notes.Handle, 0x478, 0, 0);
            Universal.Win32.SendMessage(recognizedSystem.Handle, 0x478, 0, 0);


            // These handlers run on recognizer threads, which is why each of them marshals to the
            // UI thread itself.
            callbackHandlers = new LVCSRHandlersHolder();
            callbackHandlers.InitCallbacks();
            callbackHandlers.clbks.OnExceptWarnEvent += new EventHandler<LvcsrExceptWarn>(OnLvcsrExceptWarnHandler);
            callbackHandlers.clbks.OnSignalQualityEvent += new EventHandler<LvcsrSignalQuality>(OnLvcsrSignalQualityHandler);
            callbackHandlers.clbks.OnSoundVolumeEvent += new EventHandler<LvcsrSoundVolume>(OnLvcsrSoundVolumeHandler);
            callbackHandlers.clbks.OnStatusEvent += new EventHandler<LvcsrStatus>(OnLvcsrStatusHandler);
            callbackHandlers.clbks.GetComputePosteriors += new GetBoolValue(GetComputePosteriors);
            callbackHandlers.clbks.OnFinalResultAdaptation += new OnFinalResultAdaptation(FinalResultAdaptation);

            recognized.Initialize(callbackHandlers, null);

            menu.Renderer = new ToolStripProfessionalRenderer(new CustomProfessionalColors());
            
            // Form and text boxes take the menu strip colour (165, 190, 255), so the window reads
            // as one surface.
            BackColor = ((ToolStripProfessionalRenderer)menu.Renderer).ColorTable.MenuStripGradientBegin;
            recognizedSystem.BackColor = BackColor;
            recognized.BackColor = BackColor;
            rbHistory.BackColor = BackColor;
            soundVolume.BackColor = BackColor;

            panelWorking.BackColor = Color.CornflowerBlue;
        }

        /// <summary>
        /// Reads the Release string under the player's LocalMachine registry key and requires at
        /// least 4.10. A missing key, missing value, unparsable text or lower version all land in
        /// the catch. Example: "4.9" parses as Version 4.9, which is below 4.10 because the minor
        /// parts compare as 9 &lt; 10, so it fails.
        /// </summary>
        private void CheckHaptekPlayer()
        {
            try
            {
                Microsoft.Win32.RegistryKey RegKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Haptek\Haptek VirtualFriend 3\Current Version");
                string release = (string) RegKey.GetValue("Release");
                Version ver = new Version(release);
                if (ver < new Version(4, 10)) throw new Exception("Nizka verze");
            }
            catch
            {
                // Turns off file logging, tries to open the player download page in the default
                // browser (ignoring any failure), then throws the message exception that aborts
                // the constructor.
                Log.DisableFileLoging();
                try { System.Diagnostics.Process.Start("http://www.haptek.com/?url=http://www.haptek.com/products/player/"); }
                catch { }
                throw new Exception("Nebyl nalezen Haptek Player se Samuelou verze alespoň 4.10. Nainstalujte jej prosím.");
            }
        }

        /// <summary>
        /// Stage 0 puts the controls into the locked start state, then init starts on the worker.
        /// Load runs before Shown, so the worker starts and then waits on userSelected until
        /// Shown's dialog finishes.
        /// </summary>
        private void foMain_Load(object sender, EventArgs e)
        {
            bwInitialize_ProgressChanged(null, new ProgressChangedEventArgs(0, null));
            bwInitialize.RunWorkerAsync();
        }

        private void foMain_Shown(object sender, EventArgs e)
        {
            // Raises the UI thread's priority to Highest for the rest of the session.
            Thread thr = Thread.CurrentThread;
            thr.Priority = ThreadPriority.Highest;

            // Without Inamode settings the window closes before any user is chosen.
            if (!foInamodeSettings.LoadInamodeSettings())
            {
                Close();
                return;
            }
            // The string "Init" as sender marks the first selection: success sets userSelected
            // instead of restarting the worker, and cancelling closes the program.
            tsmSelectUser_Click("Init", null);
        }

        /// <summary>
        /// Runs on the worker thread and touches controls only through Invoke. A rerun, detected by
        /// the recognizer already being started, first turns adaptation off, stops and
        /// deinitializes the recognizer and clears the text. Then it activates (first run), checks
        /// audio devices, sets up Inamode (first run), starts the recognizer and waits for the
        /// started flag. It prepares vocabularies and finally, on the UI thread, signs in, runs
        /// stages 100 and 101 and starts recording. Any exception is logged, shown, and closes the
        /// form.
        /// </summary>
        private void bwInitialize_DoWork(object sender, DoWorkEventArgs e)
        {
            bool firstTime = true;

            if (LvcsrAPI.LVCSRStarted)
            {
                firstTime = false;
            }

            // Pushed here and popped at stage 101; if init fails the form closes with this reason
            // still on the stack.
            WorkingEnable("Inicializace");

            try
            {
                if (!firstTime)
                {
                    if (Settings.Now.modelAdaptationRunning)
                    {
                        LvcsrAPI.LabelerAdaptation(LvcsrAPI.GetLastSetLabelerUnit(), false);
                    }
                    Settings.Now.modelAdaptationRunning = false;
                    LvcsrAPI.LVCSRStarted = false;
                    LvcsrAPI.Stop(false);
                    LvcsrAPI.DeInitialize();
                    this.Invoke(new MethodInvoker(delegate ()
                    {
                        recognized.ClearAll();
                    }));
                }

                // Polled every 10 ms until the user dialog on the UI thread sets the flag.
                while (!userSelected)
                {
                    Thread.Sleep(10);
                }
                // Activation always uses the set stored in the main directory.
                string komplet = Path.Combine(Settings.DirMain, Settings.Now.pchSetPathName);

                // aktivace programu
                if (firstTime) this.Invoke(new MethodInvoker(delegate ()
                {
                    // An exception thrown inside this Invoke delegate, such as the missing-set
                    // one, is rethrown on the worker thread and reaches the catch at the end of
                    // the method. A refused activation only shows a message and closes the form.
                    WorkingSetReason("Aktivace programu");
                    if (!File.Exists(komplet))
                    {
                        throw new Exception("Nebyl nalezen komplet " + Path.GetFileName(komplet));
                    }
                    else
                    {
                        if (!LVCSRDiktat.Activate.ActivateSet(this, komplet))
                        {
                            MessageBox.Show("Program nebyl aktivován.", "Chyba programu", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            Close();
                        }
                    }
                }));

                tLVCSRSettings initSettings = new tLVCSRSettings();
                this.Invoke(new MethodInvoker(delegate ()
                {
                    // check dostupnosti zvolených zvukových zarízení, pripadne zvolí jiná
                    foSelectMic.ReturnedDevices devs = foSelectMic.CheckDevices(this, ref Settings.Now.deviceInput, ref Settings.Now.deviceOutput);
                    // A null result means no usable device was found: the form closes and
                    // isInError makes the worker return right after this Invoke.
                    if (devs == null)
                    {
                        isInError = true;
                        Close();
                        return;
                    }
                    initSettings.uintInputDeviceID = devs.InDevice;
                    initSettings.uintOutputDeviceID = devs.OutDevice;
                    // A null device setting is kept as null, and only the display name falls back
                    // to the system default device name.
                    Settings.Now.deviceInputRealName = Settings.Now.deviceInput;
                    if (Settings.Now.deviceInputRealName == null) Settings.Now.deviceInputRealName = foSelectMic.GetDefaultDeviceName(foSelectMic.DeviceType.IN);
                    Settings.Now.deviceOutputRealName = Settings.Now.deviceOutput;
                    if (Settings.Now.deviceOutputRealName == null) Settings.Now.deviceOutputRealName = foSelectMic.GetDefaultDeviceName(foSelectMic.DeviceType.OUT);

                    // Persistent settings are written only when CheckDevices changed a device
                    // choice.
                    if (devs.Changed) Settings.SavePermaSettings();
                }));
                if (isInError)
                    return;
                //--------------

                while (!userSelected)
                {
                    Thread.Sleep(100);
                }

                
                if (firstTime)
                {
                    // Inamode is set up once per process. With an empty URL the wait option is
                    // unchecked, so PublicSpeech simulates the reply locally. The handler is
                    // subscribed only on the first run, so reruns never receive each message
                    // twice.
                    WorkingSetReason("Inicializace Inamode");

                    if (string.IsNullOrEmpty(Settings.Now.InamodeSettings.inamodeUrl))
                    {
                        this.Invoke(new MethodInvoker(delegate ()
                        {
                            tsmWaitForInamode.Checked = false;
                        }));
                    }
                    else
                    {
                        InamodeClient.Init(Settings.Now.InamodeSettings.inamodeUrl, Settings.Now.InamodeSettings.inamodePort);
                    }
                    InamodeClient.OnIncommingMessage += new InamodeClient.OnIncommingMessageDelegate(InamodeClient_OnIncommingMessage);
                }


                WorkingSetReason("Inicializace LVCSR");
                //spuštení samostatného vlákna pro rozpoznávání
                komplet = Path.Combine(Path.Combine(Settings.Now.CurrentSettingsPath, "RecognitionSets"), Settings.Now.pchSetPathName);
                if (!File.Exists(komplet))
                {
                    komplet = Path.Combine(Settings.DirMain, Settings.Now.pchSetPathName);
                }

                // Set info is read before the existence check, so the check below guards only
                // Initialize.
                LvcsrAPI.currentSetInfo = new tSetInfo();
                LvcsrAPI.GetNewSetInfo(komplet, LvcsrAPI.currentSetInfo);

                if (!File.Exists(komplet))
                    throw new Exception("Nebyl nalezen komplet " + Path.GetFileName(komplet));
                Settings.Now.CurrentVocabularyFile = komplet;
                // Initialize only requests the start; the started state arrives later as status
                // bit 0x04, which the loop below waits for.
                LvcsrAPI.Initialize(komplet, callbackHandlers.getHandlers,
                    initSettings, true, Settings.Now.pchUserName, Settings.Now.pchConfirmationNumber, Settings.Now.pchRegistrationNumber, LVCSR_Constants.SOURCE_SOUND);

                // Leaves when the status handler sets LVCSRStarted, when the exception/warning
                // handler sets isInError, or when closing begins.
                while (!LvcsrAPI.LVCSRStarted && !isInError && !Universal.Log.ApplicationClosing)
                {
                    Thread.Sleep(10);
                }
                if (isInError) 
                    return;

                if (Universal.Log.ApplicationClosing) 
                    return;

                PrepareVocabularies();

                // Silence threshold for decoder unit 0 comes from the user settings; the worker
                // returns if the recognizer has stopped in the meantime.
                LvcsrAPI.SetDecoderUnitSilenceTimeThreshold(0, Settings.Now.CurrentSettings.silenceFrameTreshold, false);
                if (!LvcsrAPI.LVCSRStarted) 
                    return;

                // Releases wbSamuela_Navigated. The page itself is assigned only on the first run
                // and only when one is configured.
                canLoadSamula = true;
                if (firstTime && !string.IsNullOrEmpty(Settings.Now.InamodeSettings.samuelaHtmlPage))
                {
                    this.Invoke(new MethodInvoker(delegate ()
                    {
                        wbSamuela.Url = new Uri(Settings.Now.InamodeSettings.samuelaHtmlPage);
                    }));
                }

                this.Invoke(new MethodInvoker(delegate ()
                {
                    setAdaptationAndOnlinePosteriors();
                }));

                // Order: sign-in before stage 100, which loads the photos and sends the photo
                // list; then 101 re-enables the UI; then buStart_Click, seeing the "Start"
                // caption, begins recording.
                this.Invoke(new MethodInvoker(delegate ()
                {
                    SendSignInMessage();
                    bwInitialize_ProgressChanged(null, new ProgressChangedEventArgs(100, e.Argument));
                    bwInitialize_ProgressChanged(null, new ProgressChangedEventArgs(101, e.Argument));
                    buStart_Click(null, null);
                }));

            }
            catch (Exception except)
            {
                // One catch covers every step, including exceptions rethrown from the Invoke
                // delegates; isInError is set before Close so closing skips the save.
                Log.Error(except);
                this.Invoke(new MethodInvoker(delegate ()
                {
                    isInError = true;
                    MessageBox.Show(this, Universal.Utils.GetExceptionForShowing(except), "Chyba inicializace", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Close();
                }));
            }
        }

        /// <summary>
        /// Called directly on the UI thread, not through ReportProgress, with three stage codes. 0
        /// locks the UI and clears both pause flags before init; 100 loads the volume, fonts, empty
        /// text areas and photos; 101 re-enables the controls and pops the "Inicializace" reason.
        /// </summary>
        private void bwInitialize_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage == 0)
            {
                recordingPausedBySystem = false;
                SetBuPausedImageText();
                recordingPaused = false;
                groupBox2.Text = "Uživatel říká";
                recognized.Visible = true;
                recognizedSystem.Visible = false;
                buLogin.Enabled = false;
                buPause.Enabled = false;
                menu.Enabled = false;
                soundVolume.Enabled = false;
                vybuzeni.Enabled = false;
                panelWorking.Enabled = true;

                // Focus goes to the recognized text so keyboard input lands there.
                recognized.Select();
            }

            if (e.ProgressPercentage == 100)
            {
                //nacteme hlasitost mikrofonu
                float soundVol = LvcsrAPI.LvcsrAPIWrapper.GetSoundVolume();
                LvcsrSoundVolume vol = new LvcsrSoundVolume();
                vol.fSoundVolume = soundVol;
                vol.iStatus = 0;
                OnLvcsrSoundVolumeHandler(null, vol);

                //nastavime hlasitost mikrofonu podle ulozeneho nastaveni (pokud je ulozena)
                vol.fSoundVolume = Settings.Now.CurrentSettings.lSoundVolume;
                if (vol.fSoundVolume != -1)
                {
                    LvcsrAPI.LvcsrAPIWrapper.SetSoundVolume(vol.fSoundVolume);
                    OnLvcsrSoundVolumeHandler(null, vol);
                }
                this.soundVolume.Invoke(new MethodInvoker(delegate () { this.soundVolume.Enabled = true; }));
                //
                this.tsAdaptationProgress.Value = 0;
                toolTips.SetToolTip(this.tsAdaptationProgress, string.Format("{0:0.00}% dat pro další adaptaci", tsAdaptationProgress.Value * 100.0 / tsAdaptationProgress.Maximum));

                recognizedSystem.Font = Settings.Now.CurrentSettings.TEXT_FONT;
                rbHistory.Font = Settings.Now.CurrentSettings.TEXT_FONT;
                this.recognized.ClearAll();
                this.rbHistory.Clear();
                this.LoadAllFotos();
            }

            if (e.ProgressPercentage == 101)
            {
                buLogin.Enabled = true;
                buPause.Enabled = true;
                menu.Enabled = true;
                soundVolume.Enabled = true;
                vybuzeni.Enabled = true;
                WorkingDisable("Inicializace");

                // Passing "silent" suppresses the overlay and every message except a found update
                // or info notice.
                if (Settings.Now.CheckForUpdates)
                {
                    tsmCheckUpdate_Click("silent", null);
                }
            }
        }

        public void PrepareVocabularies()
        {
            // The labeler argument is -2 when the sex setting is Muž and -1 otherwise; the same
            // choice is repeated after each adaptation round.
            SetLabeler(Settings.Now.CurrentSettings.eSex == LVCSRDiktat.TSave_UserSettings.Pohlavi.Muž ? -2 : -1);

            List<List<ReplaceWord>> replaces = new List<List<ReplaceWord>>();
            // The replacement list passed in is empty.
            recognized.PrepareVocabularies(replaces, null, null);
        }

        private void OnLvcsrStatusHandler(object aSrc, LvcsrStatus aResponse)
        {
            // Everything is dropped once closing has set statusIgnoring.
            if (statusIgnoring) return;

            if (InvokeRequired)
            {
                EventHandler<LvcsrStatus> del = new EventHandler<LvcsrStatus>(OnLvcsrStatusHandler);
                // Re-posted asynchronously to the UI thread; notifications that arrive before the
                // window handle exists are dropped.
                if (IsHandleCreated) BeginInvoke(del, new object[] { aSrc, aResponse });
                return;
            }

            notes.BeginInvoke(new MethodInvoker(delegate ()
            {
                // Debug line for the notes box: finds the lowest set bit of lStatusChange by
                // scanning 0 to 0x20, ending at 0x21 when none is set. Example: lStatusChange 0x20
                // with lStatus 0x34 gives "bit 5 - ON". Bits 6 and 10 are not logged.
                byte bitChange = 0x00;
                for (bitChange = 0x00; bitChange <= 0x20; bitChange++)
                {
                    if (((aResponse.lStatusChange >> bitChange) & 1) == 1) break;
                }

                if (bitChange != 0x0A && bitChange != 0x06)
                {
                    recognized_SendStatusMessage(Convert.ToString(aResponse.lStatus, 2).PadLeft(32, '0')
                        + " bit " + bitChange + " - " + ((aResponse.lStatus & aResponse.lStatusChange) != 0 ? "ON " : "OFF ")
                        + LvcsrAPI.GetStatusDescription(bitChange));
                }
            }));

            // The switch matches the whole change mask, so a notification that changes two bits at
            // once matches no case.
            switch (aResponse.lStatusChange)
            {
                case 0x02:
                case 0x08:
                    break; //nothing needed ...

                case 0x10:
                    // Skipped while the microphone dialog restarts recording. Turning on sets
                    // "Stop" and asks for a pause with the "pause" sender, which does nothing if
                    // already paused; turning off disables the pause button.
                    if (settingVolume) return; //bez navestí

                    if ((aResponse.lStatus & 0x10) != 0)
                    {
                        //zapnutí LVCSR
                        this.buStart.Text = "Stop";
                        this.buPause_Click("pause", null);
                    }
                    else
                    {
                        //vypnutí LVCSR
                        this.buStart.Text = "Start";
                        buPause.Enabled = false;
                    }
                    this.buStart.Enabled = true;
                    recordingPaused = false;
                    SetBuPausedImageText();
                    break;

                case 0x20:
                    if (settingVolume) return; //bez navestí

                    // The pause mirror follows bit 0x20; when paused the level meter is zeroed so
                    // it does not freeze at the last reading.
                    recordingPaused = (aResponse.lStatus & 0x20) != 0;
                    SetBuPausedImageText();
                    if (recordingPaused)
                    {
                        this.vybuzeni.Value = 0;
                    }
                    break;

                case 0x100:
                    if (settingVolume) return; //bez navestí

                    // Recording on/off: captions get the padding, and the pause button is enabled
                    // only while recording, since pausing without recording has no effect.
                    if ((aResponse.lStatus & 0x100) != 0)
                    {
                        //zapnutí recordingu
                        this.buStart.Text = BUTTON_PADDING + "Stop";
                        this.buStart.Enabled = true;
                        buPause.Enabled = true;
                    }
                    else
                    {
                        this.buStart.Text = BUTTON_PADDING + "Start";
                        buPause.Enabled = false; //vypladneme pause button - cyklus jest (bez záznamu nemá pause smysl)
                    }
                    recordingPaused = false;
                    SetBuPausedImageText();
                    break;

                case 0x200:
                    // Same handling as bit 0x20, except that it is not skipped while the volume is
                    // being set.
                    recordingPaused = (aResponse.lStatus & 0x200) != 0;
                    SetBuPausedImageText();
                    if (recordingPaused)
                    {
                        this.vybuzeni.Value = 0;
                    }
                    break;

                case 0x04:
                    // LVCSRStarted mirrors bit 0x04; the init worker polls it and buPause_Click
                    // refuses to act while it is false.
                    LvcsrAPI.LVCSRStarted = (aResponse.lStatus & 0x04) != 0;
                    break;

                case 0x400:
                case 0x40:
                    //NOP
                    break;
            }
        }

        private void SetBuPausedImageText()
        {
            // The play icon and "Pokračovat" appear only for a user pause; a pause made by the
            // program keeps the "Pauza" look.
            buPause.Image = recordingPaused && !recordingPausedBySystem ? Resources.record_play : Resources.record_pause;
            buPause.Text = BUTTON_PADDING + (recordingPaused && !recordingPausedBySystem ? "Pokračovat" : "Pauza");
        }

        private void OnLvcsrExceptWarnHandler(object aSrc, LvcsrExceptWarn aResponse)
        {
            // Every recognizer exception or warning is fatal here. It clears the started flag,
            // logs, shows the text, sets isInError (ending the init wait and skipping the save)
            // and closes. Invoke is synchronous, so the callback thread waits until the message
            // box is dismissed.
            this.Invoke(new MethodInvoker(delegate ()
            {
                LvcsrAPI.LVCSRStarted = false;
                Log.Error(aResponse.strDescription + aResponse.strExtendDescription);
                MessageBox.Show(aResponse.strDescription + aResponse.strExtendDescription, "Chyba programu", MessageBoxButtons.OK, MessageBoxIcon.Error);
                isInError = true;
                Close();
            }));
        }

        private void OnLvcsrSignalQualityHandler(object aSrc, LvcsrSignalQuality aResponse)
        {
            if (InvokeRequired)
            {
                EventHandler<LvcsrSignalQuality> del = new EventHandler<LvcsrSignalQuality>(OnLvcsrSignalQualityHandler);
                // After disposal the event is dropped instead of being invoked.
                if (!IsDisposed) Invoke(del, new object[] { aSrc, aResponse });
                return;
            }
            // The level bar runs 0–100, so fVolume is scaled by 100.
            vybuzeni.Value = (int)(aResponse.fVolume * 100);
            //--
            Color firstColor = Color.Red, lastColor = Color.Green;

            // The bar colour is interpolated from Red (255,0,0) to Green (0,128,0) by fQuality.
            // Example: 0.5 gives r = 255 + round(-127.5) = 127 (Math.Round rounds half to even,
            // giving -128), g = 64, b = 0.
            byte r = (byte)(firstColor.R + Math.Round(aResponse.fQuality * (lastColor.R - firstColor.R)));
            byte g = (byte)(firstColor.G + Math.Round(aResponse.fQuality * (lastColor.G - firstColor.G)));
            byte b = (byte)(firstColor.B + Math.Round(aResponse.fQuality * (lastColor.B - firstColor.B)));

            vybuzeni.ForeColor = Color.FromArgb(r, g, b);
            vybuzeni.BarColor = Color.FromArgb(r, g, b);
        }

        private void OnLvcsrSoundVolumeHandler(object aSrc, LvcsrSoundVolume aResponse)
        {
            if (InvokeRequired)
            {
                EventHandler<LvcsrSoundVolume> del = new EventHandler<LvcsrSoundVolume>(OnLvcsrSoundVolumeHandler);
                if (!IsDisposed) Invoke(del, new object[] { aSrc, aResponse });
                return;
            }

            // A non-zero iStatus zeroes the level meter; the slider is updated in either case.
            if (aResponse.iStatus != 0)
            {
                vybuzeni.Value = 0;
            }

            // The device volume goes through the SOUND_LOW–SOUND_HIGH transform and is scaled to
            // the slider's 0–100 range; soundVolume_Scroll applies the inverse.
            float val = LvcsrAPI.LvcsrAPIWrapper.VolumeTransform(aResponse.fSoundVolume, SOUND_LOW, SOUND_HIGH) * 100f;
            soundVolume.Value = (int)val;
        }

        private void recognized_SendStatusMessage(string aParam)
        {
            // Each line is prefixed with an HH:mm:ss timestamp, and a line break is added only
            // when text already exists, so the box never starts with an empty line. Calls from
            // other threads are marshalled synchronously.
            if (notes.InvokeRequired)
            {
                notes.Invoke(new MethodInvoker(delegate ()
                {
                    notes.AppendText((notes.TextLength == 0 ? "" : "\r\n") + DateTime.Now.ToString("HH:mm:ss ") + aParam);
                    notes.ScrollToCaret();
                }));
            }
            else
            {
                notes.AppendText((notes.TextLength == 0 ? "" : "\r\n") + DateTime.Now.ToString("HH:mm:ss ") + aParam);
                notes.ScrollToCaret();
            }
        }

        private void buStart_Click(object sender, EventArgs e)
        {
            // The caption is trimmed, so the padded and unpadded "Start" both begin recording into
            // the temp directory with a two-element buffer array; any other caption stops
            // recording. Captions change only in the status handler, so they follow the
            // recognizer's real state.
            if (buStart.Text.Trim().Equals("Start"))
            {
                //nastavit vsechny potrebne casovace pro std vse ..
                recognized.RecordingStarted();
                string dir = Path.GetTempPath();
                int[] _buffers = new int[2];
                LvcsrAPI.StartRecording(dir, _buffers, false, null);
            }
            else
            {
                LvcsrAPI.StopRecording(false);
            }
        }

        private void buPause_Click(object sender, EventArgs e)
        {
            // Ignored until the recognizer has reported it started.
            if (!LvcsrAPI.LVCSRStarted) return;
            // The button is disabled while the program holds the pause, so the user cannot lift a
            // pause the system needs.
            if (recordingPausedBySystem) 
                buPause.Enabled = false;
            else 
                buPause.Enabled = true;
            //pauza se nejprve dezaktivuje, nez se posle povel k pousteni a pause rec. Duvod je ten, ze system
            //neodpovida okamzite, ale naporad a opakovane vola pause pri plnem collectoru.

            if ("pause".Equals(sender as string) && recordingPaused) return;
            // The string senders make the call idempotent: "pause" while already paused and
            // "unpause" while not paused return without a request. Any other sender, such as the
            // button or the Space key, toggles.
            if ("unpause".Equals(sender as string) && !recordingPaused) return;

            // The request is asynchronous; recordingPaused changes only when the status
            // notification comes back.
            if (recordingPaused) LvcsrAPI.UnpauseRecording(false);
            else LvcsrAPI.PauseRecording(false);
        }

        private void foMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing order matters. Pause with the system flag, set ApplicationClosing, let the
            // recognized box and model save finish, then ignore status and tear down the
            // recognizer.
            WorkingEnable("Ukončování");
            if (!recordingPausedBySystem)
            {
                recordingPausedBySystem = true;
                buPause_Click("pause", null);
            }
            // ApplicationClosing ends the wait loops in the init worker, LoadFoto and
            // wbSamuela_Navigated.
            Universal.Log.ApplicationClosing = true;
            recognized.prepareToClose();

            LVCSRDiktat.foSettings.saveNewModel();
            Application.DoEvents();

            // From here on, status notifications produced by the teardown are ignored.
            statusIgnoring = true;
            if (LvcsrAPI.LVCSRStarted)
            {
                if (Settings.Now.modelAdaptationRunning)
                {
                    LvcsrAPI.LabelerAdaptation(LvcsrAPI.GetLastSetLabelerUnit(), false);
                }
                Settings.Now.modelAdaptationRunning = false;
                LvcsrAPI.Stop(false);
                LvcsrAPI.DeInitialize();
                LvcsrAPI.LVCSRStarted = false;
                Application.DoEvents();

                // Settings and the photo list are written only when no fatal error occurred.
                if (!isInError)
                {
                    foSettings.SaveSettings();
                    Settings.SavePermaSettings();
                    saveCurrentFileList();
                }
                
                // Sign-out and InamodeClient.Deinit run only when the recognizer had started.
                SendSignOutMessage(Settings.Now.CurrentSettings.sLogin);
                InamodeClient.Deinit();
            }
            WorkingDisable("Ukončování");
        }

        private void saveCurrentFileList()
        {
            // The file name is "files_" plus the source name plus ".xml" in DirCache; LoadAllFotos
            // and ClearCachedList use the same name.
            ObjectXmlSerializer<TSave_FileList>.Save(currentList, Path.Combine(Settings.DirCache, "files_" + Settings.Now.CurrentSettings.currentSource.ToString() + ".xml"));
        }

        private bool recognized_GetActionEnabled(string aDesiredAction)
        {
            // Always false, so every action the recognized box asks about is reported as disabled.
            return false;
        }

        private void WorkingSetReason(string aReason)
        {
            // Changes only the overlay text and leaves the reason stack alone; skipped before the
            // handle exists, with DoEvents repainting the label at once.
            if (!IsHandleCreated) return;
            Invoke(new MethodInvoker(delegate ()
            {
                lReason.Text = aReason;
                Application.DoEvents();
            }));
        }

        public void WorkingEnable(string aReason)
        {
            WorkingEnable(aReason, true);
        }

        /// <summary>
        /// aInToStack is false when WorkingDisable re-shows the next reason, so that reason is not
        /// pushed twice. The stack is locked, and the UI changes go through synchronous Invoke so
        /// worker threads can call this too.
        /// </summary>
        private void WorkingEnable(string aReason, bool aInToStack)
        {
            if (aInToStack) lock (workingList) workingList.Push(aReason);

            if (!IsHandleCreated) return;

            Invoke(new MethodInvoker(delegate ()
            {
                lReason.Text = aReason;
                panelWorking.Show();
                this.UseWaitCursor = true;
                menu.Enabled = false;

                tpPanel.Show();

                Application.DoEvents();
            }));
        }
        /// <summary>
        /// Removes one reason and shows whatever is now on top, or unlocks the form when the stack
        /// is empty. Example: stack A,B,C and Disable("B"): C is popped and kept aside, B is found
        /// and removed, C is pushed back, so the stack is A,C and C's text is shown.
        /// </summary>
        public void WorkingDisable(string aReason)
        {
            string top;
            lock (workingList)
            {
                // A null reason clears every pending reason at once.
                if (aReason == null) workingList.Clear();
                else if (workingList.Count > 0)
                {
                    string poped = workingList.Pop();
                    if (!poped.Equals(aReason))
                    {
                        List<string> tempStack = new List<string>();
                        tempStack.Add(poped);
                        while (workingList.Count > 0 && !aReason.Equals(workingList.Peek()))
                        {
                            poped = workingList.Pop();
                            tempStack.Add(poped);
                        }
                        // If the reason is not found, every entry is set aside, nothing extra is
                        // popped, and all of them are pushed back in their original order.
                        if (workingList.Count > 0) workingList.Pop();
                        //vratime zpet
                        for (int i = tempStack.Count - 1; i >= 0; i--)
                        {
                            workingList.Push(tempStack[i]);
                        }
                    }
                }
                top = workingList.Count > 0 ? workingList.Peek() : null;
            }
            // The remaining top reason is shown again without being pushed a second time.
            if (top != null) WorkingEnable(top, false);
            else
            {
                //odblokujeme form
                if (!IsHandleCreated) return;

                Invoke(new MethodInvoker(delegate ()
                {
                    // The overlay and the blocking layer are hidden, and focus returns to the
                    // recognized text.
                    tpPanel.Hide();
                    panelWorking.Hide();
                    this.UseWaitCursor = false;
                    menu.Enabled = true;
                    recognized.Focus();

                    Application.DoEvents();
                }));
            }
        }

        private void tsmExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void tsmMicrophoneSet_Click(object sender, EventArgs e)
        {
            this.WorkingEnable("Nastavení mikrofonu");
            // Set before recording stops so the status handler ignores the stop and restart that
            // follow.
            this.settingVolume = true;
            LvcsrAPI.StopRecording(false);
            this.vybuzeni.Value = 0;
            recognized.ClearAll();
            foVolumeSettings f = new foVolumeSettings();
            // The dialog's return value becomes the saved volume, which stage 100 applies at the
            // next initialization.
            LVCSRDiktat.Settings.Now.CurrentSettings.lSoundVolume = f.ShowDialog(this, callbackHandlers);
            string dir = Path.GetTempPath();
            int[] _buffers = new int[2];
            // Recording is restarted unconditionally after the dialog closes.
            LvcsrAPI.StartRecording(dir, _buffers, false, null);
            WorkingDisable("Nastavení mikrofonu");
            this.settingVolume = false;
        }

        private void tsmAbout_Click(object sender, EventArgs e)
        {
            LVCSRDiktat.foAbout f = new LVCSRDiktat.foAbout();
            // The about dialog shows the large product image centred.
            f.ShowDialog(this, Resources.CompanionsBig, PictureBoxSizeMode.CenterImage, false);
        }

        private void OnMaximized(object sender, EventArgs e)
        {
            // During windowChange_Click's own state change the event is ignored; otherwise a
            // title-bar maximize is treated like the menu item.
            if (ignoreWindowState) return;
            tsmWindowMax_Click(null, null);
        }

        private void OnNormalized(object sender, EventArgs e)
        {
            if (ignoreWindowState) return;
            tsmWindowNormal_Click(null, null);
        }

        public void tsmWindowFullscreen_Click(object sender, EventArgs e)
        {
            // A mode that is already checked is not applied again; this also stops repeat events
            // from the state monitor.
            if (tsmWindowFullscreen.Checked) return;
            windowChange_Click(TSave_Form.WinState.Fullscreen);
        }

        public void tsmWindowNormal_Click(object sender, EventArgs e)
        {
            if (tsmWindowNormal.Checked) return;
            windowChange_Click(TSave_Form.WinState.Normal);
        }

        public void tsmWindowMax_Click(object sender, EventArgs e)
        {
            if (tsmWindowMax.Checked) return;
            windowChange_Click(TSave_Form.WinState.Maximized);
        }

        public void windowChange_Click(TSave_Form.WinState aNewState)
        {
            // The flag blocks monitor events caused by the WindowState changes below, and all
            // three items are unchecked before one is checked again.
            ignoreWindowState = true;
            tsmWindowNormal.Image = null;
            tsmWindowNormal.Checked = false;
            tsmWindowFullscreen.Image = null;
            tsmWindowFullscreen.Checked = false;
            tsmWindowMax.Image = null;
            tsmWindowMax.Checked = false;
            switch (aNewState)
            {
                case TSave_Form.WinState.Maximized:
                    tsmWindowMax.Image = Resources.selected;
                    tsmWindowMax.Checked = true;
                    FormBorderStyle = FormBorderStyle.Sizable;
                    WindowState = FormWindowState.Maximized;
                    break;

                case TSave_Form.WinState.Normal:
                    tsmWindowNormal.Image = Resources.selected;
                    tsmWindowNormal.Checked = true;
                    FormBorderStyle = FormBorderStyle.Sizable;
                    WindowState = FormWindowState.Normal;
                    break;

                case TSave_Form.WinState.Fullscreen:
                    tsmWindowFullscreen.Image = Resources.selected;
                    tsmWindowFullscreen.Checked = true;
                    // Fullscreen is a borderless maximized window; an already maximized form is
                    // normalised first, then the border is removed and it is maximized again.
                    if (WindowState == FormWindowState.Maximized) WindowState = FormWindowState.Normal;
                    FormBorderStyle = FormBorderStyle.None;
                    WindowState = FormWindowState.Maximized;
                    break;
            }

            ignoreWindowState = false;
        }

        private void soundVolume_Scroll(object sender, EventArgs e)
        {
            // The slider's 0–100 becomes 0–1, goes through the inverse of the display transform,
            // is applied to the device and is stored for saving on close.
            float volume = this.soundVolume.Value / 100.0f;
            volume = LvcsrAPI.LvcsrAPIWrapper.VolumeTransformInverse(SOUND_LOW, SOUND_HIGH, volume);
            LvcsrAPI.LvcsrAPIWrapper.SetSoundVolume(volume);
            LVCSRDiktat.Settings.Now.CurrentSettings.lSoundVolume = volume;
        }

        /// <summary>
        /// Runs on a throwaway worker. "silent" as the argument hides the overlay and every result
        /// except DOWNLOAD and INFO. The server reply's first line is "STATUS [version]", and the
        /// rest is the payload used as a message, link or download address.
        /// </summary>
        private void checkUpdate_DoWork(object sender, DoWorkEventArgs e)
        {
            object aSender = e.Argument;
            System.Windows.Forms.Application.DoEvents();

            if (!"silent".Equals(aSender))
            {
                this.WorkingEnable("Zjišťování nové verze");
            }

            //REMARK: Kód pro online aktualizaci
            PostSubmitter post = LVCSRDiktat.foActivation.GetPostParams();
            String result = null;
            try
            {
                // Any failure to post ends the check: the parameters are logged to notes and the
                // error is shown unless silent.
                result = post.Post();
            }
            catch (Exception ex)
            {
                recognized_SendStatusMessage("POST params: " + post.postParams);
                if (!"silent".Equals(aSender))
                {
                    MessageBox.Show("Nezdařilo se kontaktovat aktivační server.\r\n" + Utils.GetExceptionForShowing(ex), "Aktualizace", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                WorkingDisable("Zjišťování nové verze");
                return;
            }
            recognized_SendStatusMessage("POST params: " + post.postParams);

            if (!"silent".Equals(aSender))
            {
                WorkingDisable("Zjišťování nové verze");
            }

            int iend = result.IndexOf('\n');
            String status;
            // Without a line break the status becomes ERROR; Substring(iend + 1) is then
            // Substring(0), so the whole reply is shown as the error text.
            if (iend == -1)
            {
                status = "ERROR";
            }
            else
            {
                status = result.Substring(0, iend);
            }
            result = result.Substring(iend + 1);

            string statusVersion = "";
            // The status word is the part before the first space, and the version, if present, is
            // the second part.
            string[] statusSplitter = status.Split(new char[] { ' ' });
            if (statusSplitter.Length > 1)
            {
                statusVersion = statusSplitter[1];
            }
            status = statusSplitter[0];

            // Result dialogs run on the UI thread so they are owned by the form.
            this.Invoke(new MethodInvoker(delegate ()
            {
                switch (status)
                {
                    case "OK":
                        {
                            if (!"silent".Equals(aSender))
                            {
                                MessageBox.Show("Používáte nejnovější dostupnou verzi programu.", "Aktualizace", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                        }
                        break;

                    case "INFO":
                        {
                            //zobraz informace o nové verzi na URLase
                            MessageBox.Show("K Vaší verzi programu byly zveřejněny nové informace.\r\nInformace Vám budou zobrazeny v okně prohlížeče.", "Aktualizace", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            Uri infoUri;
                            // The payload is opened only when it parses as an absolute http or
                            // https address.
                            if (!result.Equals("") && TryGetWebUri(result, out infoUri))
                                System.Diagnostics.Process.Start(infoUri.AbsoluteUri);
                        }
                        break;

                    case "DOWNLOAD":
                        {
                            //update je k dispozici
                            try
                            {
                                // The version is cut at '+' and a trailing ".0" is dropped:
                                // "x.y.0+n" is shown as "x.y". A version without '+' makes
                                // Substring throw, which the catch below reports.
                                statusVersion = statusVersion.Substring(0, statusVersion.IndexOf('+'));
                                if (statusVersion.EndsWith(".0")) statusVersion = statusVersion.Remove(statusVersion.Length - 2);
                                if (MessageBox.Show("Je dostupná novější verze programu (" + statusVersion + ").\r\nChcete ji stáhnout a nainstalovat?", "Aktualizace", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                                {
                                    //update zvolen, chceme ho stahnout v separatni instanci dialogu, kteremu damu formu jako owner
                                    string url = result;
                                    foUpdateDownload f = new foUpdateDownload();
                                    if (f.ShowDialog(this, url, statusVersion) == DialogResult.OK)
                                    {
                                        MessageBox.Show("Program bude nyní ukončen a následně aktualizován.", "Aktualizovat", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                        // The batch text comes from the "wait" resource with %1
                                        // set to the LVCSR.dll path, %3 to the batch path itself
                                        // and %2 to the installer command, which uses -d/-s1 for
                                        // files ending in "_update.exe" and /SILENT for others.
                                        string tmpBatpath = Utils.GetTempFileName("LVCSRwait.bat", true);
                                        string batVal = Properties.Resources.wait;
                                        batVal = batVal.Replace("%1", Path.Combine(Settings.DirMain, "LVCSR.dll"));
                                        batVal = batVal.Replace("%3", tmpBatpath);
                                        if (Path.GetFileName(url).EndsWith("_update.exe")) batVal = batVal.Replace("%2", "\"" + Path.Combine(Settings.DirUpdate, Path.GetFileName(url)) + "\" -d\"" + Settings.DirMain + "\" -s1");
                                        else batVal = batVal.Replace("%2", "\"" + Path.Combine(Settings.DirUpdate, Path.GetFileName(url)) + "\" /SILENT");
                                        // The batch is written in code page 852.
                                        File.WriteAllText(tmpBatpath, batVal, System.Text.Encoding.GetEncoding(852));
                                        // The form closes before the batch is started.
                                        Close();
                                        System.Diagnostics.Process.Start(tmpBatpath);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("Nastala chyba pri aktualizaci: " + Utils.GetExceptionForShowing(ex), "Aktualizace", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                        break;

                    case "ERROR":
                    default:
                        {
                            // Unknown statuses are treated as ERROR; in silent mode they pass
                            // without a message.
                            if (!"silent".Equals(aSender))
                            {
                                MessageBox.Show("Aktivační server vrátil chybu.\r\n" + result, "Aktualizace", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                        break;
                }
            }));
        }

        private static bool TryGetWebUri(string aText, out Uri aUri)
        {
            // Only absolute http or https addresses pass; on failure the out value is reset to
            // null.
            if (Uri.TryCreate(aText.Trim(), UriKind.Absolute, out aUri)
                && (aUri.Scheme == Uri.UriSchemeHttp || aUri.Scheme == Uri.UriSchemeHttps))
            {
                return true;
            }
            aUri = null;
            return false;
        }

        private void tsmCheckUpdate_Click(object aSender, EventArgs e)
        {
            // A new worker is made per request, and the sender is its argument, so the "silent"
            // string reaches checkUpdate_DoWork.
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(checkUpdate_DoWork);
            worker.RunWorkerAsync(aSender);
        }

        private void tsmOptions_Click(object sender, EventArgs e)
        {
            // Remembers whether recording was paused, pauses it and saves the photo list before
            // the dialog. After the dialog recording is unpaused only if it was running before.
            // The loaders also call this when a source fails, in which case the reason goes on top
            // of the loading reason already on the stack.
            WorkingEnable("Změna nastavení");
            bool initialPaused = recordingPaused;
            LVCSRDiktat.TSave_UserSettings.Source oldSource = Settings.Now.CurrentSettings.currentSource;
            buPause_Click("pause", null);

            //ulozime fotolist
            saveCurrentFileList();

            string oldLogin = Settings.Now.CurrentSettings.sLogin;

            LVCSRDiktat.foSettings f = new LVCSRDiktat.foSettings();
            if (f.ShowDialog(this) == DialogResult.OK)
            {
                // ------------ Inamode Login Option
                if (!Settings.Now.CurrentSettings.sLogin.Equals(oldLogin))
                {
                    // A changed login signs the old name out and the new one in.
                    SendSignOutMessage(oldLogin);
                    SendSignInMessage();
                }
                //--------
                TitleRefresh();
                LVCSRDiktat.Settings.SavePermaSettings();
                setAdaptationAndOnlinePosteriors();
                LvcsrAPI.SetDecoderUnitSilenceTimeThreshold(0, LVCSRDiktat.Settings.Now.CurrentSettings.silenceFrameTreshold, false);
                // The caret moves to the end and the font is set there, so only text appended
                // later uses the new font.
                this.rbHistory.Select(this.rbHistory.TextLength, 0);
                this.rbHistory.SelectionFont = Settings.Now.CurrentSettings.TEXT_FONT;
                // Reloading photos may call back into this method when the new source fails.
                this.LoadAllFotos();
            }
            if (!initialPaused)
            {
                this.buPause_Click("unpause", null);
            }
            WorkingDisable("Změna nastavení");
            // The restart notice appears even when the dialog was cancelled, if the dialog set
            // needRestart.
            if (f.needRestart)
            {
                MessageBox.Show("Změna nastavení se projeví až po restartu programu.", "Nastavení", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        public bool debugInfoShow(bool aShow)
        {
            // Returns the previous visibility so callers can restore it.
            bool wasVisible = notes.Visible;
            notes.Visible = aShow;
            return wasVisible;
        }

        private void notes_VisibleChanged(object sender, EventArgs e)
        {
            // Tag records the last state applied ("0" hidden, "1" shown), so repeated
            // VisibleChanged events never resize the form twice.
            if (notes.Tag.Equals("0") && !notes.Visible) return;
            if (notes.Tag.Equals("1") && notes.Visible) return;
            if (notes.Visible)
            {
                // Showing adds notes.Height + 4 = 114 px to a normal window, and hiding removes
                // it; a maximized window adjusts its height in the opposite direction.
                if (WindowState == FormWindowState.Maximized) Height -= notes.Height + 4;
                else Height += notes.Height + 4;
                notes.Tag = "1";
            }
            else
            {
                if (WindowState == FormWindowState.Maximized) Height += notes.Height + 4;
                else Height -= notes.Height + 4;
                notes.Tag = "0";
            }
        }

        private void foMain_KeyUp(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so these keys reach the form before the focused control.
            switch (e.KeyData)
            {
                case Keys.Space:
                    // Space toggles pause only while the button is enabled, so it cannot lift a
                    // pause held by the program.
                    if (buPause.Enabled)
                    {
                        buPause.PerformClick();
                        e.SuppressKeyPress = true;
                    }
                    break;

                case Keys.F10 | Keys.Control | Keys.Alt:
                    // Ctrl+Alt+F10 shows or hides the notes box, which resizes the form through
                    // notes_VisibleChanged.
                    notes.Visible = !notes.Visible;
                    e.SuppressKeyPress = true;
                    break;

                case Keys.F11:
                    // F11 is honoured only while the notes box is visible.
                    if (notes.Visible)
                    {
                        TestFunction();
                        e.SuppressKeyPress = true;
                    }
                    break;
            }
        }

        private bool recognized_ProcessCommand(ref Word word, ref LvcsrResponse aResulBuffer, ref string aPrintText)
        {
            // A word annotated "M+" is printed as "další fotku" in place of its own text; every
            // word is accepted.
            if (word.chAnnotation.Equals("M+"))
            {
                aPrintText = "další fotku";
                return true;
            }
            return true;
        }

        private bool recognized_SilenceTresholdReached(ref LvcsrResponse aResulBuffer)
        {
            // The utterance is the trimmed recognized text with a final period added.
            string text = recognized.Text.Trim() + ".";
            double timeBegin = -1;
            double timeEnd = -1;

            // The start time comes from the tagged word found from position 0 (second index) and
            // the end time from the one found from the end (first index); both stay -1 when no
            // word is found.
            int[] splitChange = recognized.FindNearestTaggedWord(0);
            if (splitChange[1] != -1) timeBegin = recognized.finalWords[splitChange[1]].lStartTime;
            splitChange = recognized.FindNearestTaggedWord(recognized.TextLength);
            if (splitChange[0] != -1) timeEnd = recognized.finalWords[splitChange[0]].lEndTime;

            foreach (Word Word in recognized.finalWords)
            {
                // Only words placed in the text count. The first "M+" word makes the utterance a
                // photo command: it is logged, the text is cleared, and the next photo is loaded
                // under the user's login. Nothing is sent onward.
                if (Word.lStartPosition >= 0)
                {
                    if (Word.chAnnotation.Equals("M+"))
                    {
                        PublicSpeech(SpeechSource.USER, new SpeechParams(text, timeBegin, timeEnd), true);
                        recognized.ClearAll();
                        recognized.GetContext(1);

                        LoadFoto(-1, 1, Settings.Now.CurrentSettings.sLogin);
                        return true;
                    }
                }
            }

            // Otherwise the program pauses recording with the system flag and publishes the
            // utterance, which sends it onward and waits for utterance_done.
            recordingPausedBySystem = true;
            buPause_Click("pause", null);
            PublicSpeech(SpeechSource.USER, new SpeechParams(text, timeBegin, timeEnd), false);
            return true;
        }

        private bool recognized_ResulBreakReached(ref LvcsrResponse aResulBuffer)
        {
            // Resets the recognized box after a result break and switches the view back from the
            // system text to the user's text.
            recognized.ClearAll();
            recognized.GetContext(1);
            recognized.Visible = true;
            recognizedSystem.Visible = false;
            return true;
        }

        private void PublicSpeech(SpeechSource aSource, SpeechParams aSpeechParams, bool aOnlyLogSpeech)
        {
            // The history update is bracketed by TextUpdateBegin and TextUpdateEnd.
            rbHistory.TextUpdateBegin();

            string speaker = "";
            switch (aSource)
            {
                case SpeechSource.USER:
                    speaker = "Uživatel";
                    if (aSpeechParams.Text != null)
                        LogTalk.User(aSpeechParams.Text);
                    break;

                case SpeechSource.SYSTEM:
                    speaker = "System";
                    if (aSpeechParams.Text != null)
                        LogTalk.System(aSpeechParams.Text);
                    break;

                default:
                    speaker = "UNKNOWN";
                    break;
            }

            //zalogujeme to na obrazovku
            if (aSpeechParams.Text != null)
            {
                // After appending "\r\nName:", the last Name.Length + 1 characters are selected so
                // only the label and colon get the heading colour; the caret then moves to the end
                // and the normal colour is set for the text that follows.
                rbHistory.AppendText((rbHistory.TextLength == 0 ? "" : "\r\n") + speaker + ":");
                rbHistory.Select(rbHistory.TextLength - speaker.Length - 1, speaker.Length + 1);
                rbHistory.SelectionColor = Settings.Now.CurrentSettings.TEXT_COLOR_HEAD;
                rbHistory.Select(rbHistory.TextLength, 0);
                rbHistory.SelectionColor = Settings.Now.CurrentSettings.TEXT_COLOR_NORMAL;
                rbHistory.AppendText(" " + aSpeechParams.Text);
                rbHistory.Select(rbHistory.TextLength, 0);
                rbHistory.ScrollToCaret();
            }

            rbHistory.TextUpdateEnd();

            //pokud se hovori jen do logu, tak zde koncime
            if (aOnlyLogSpeech) return;

            //mluví system ještě před odesláním textu ...
            switch (aSource)
            {
                case SpeechSource.USER:

                    // The view switches to the system text with a placeholder while the reply is
                    // pending.
                    groupBox2.Text = "System říká";
                    recognizedSystem.ForeColor = Color.Green;
                    recognizedSystem.Text = "Přemýšlím ...";
                    recognizedSystem.Visible = true;
                    recognized.Visible = false;

                    System.Windows.Forms.Application.DoEvents();
                    // With waiting turned off, a fake utterance_done is handled at once (its null
                    // message parses to null and is not used), so recording resumes without a
                    // reply.
                    if (!tsmWaitForInamode.Checked) InamodeClient_OnIncommingMessage(null, new InamodeClient.MessageEnvelope(null, "nlg", 1, "utterance_done"));
                    else
                    {
                        this.Invoke(new MethodInvoker(delegate ()
                        {
                            // Times are multiplied by 1000 and truncated to long: 1.25 becomes
                            // 1250, and an unknown -1 becomes -1000. Counter is post-incremented
                            // per message.
                            InamodeClient.MessagePayload_NBEST messA = new InamodeClient.MessagePayload_NBEST((long)(aSpeechParams.TimeBegin * 1000), (long)(aSpeechParams.TimeEnd * 1000), aSpeechParams.Text, Settings.Now.CurrentSettings.sLogin);
                            InamodeClient.SendMessage(messA, "eca", InamodeClient.MessagePayload_NBEST.Counter++, "asr_nbest");
                        }));
                    }
                    break;

                case SpeechSource.SYSTEM:
                    // A system reply is shown in the system text box with the normal text colour,
                    // and the caret is placed at its end.
                    recognizedSystem.Visible = true;
                    recognized.Visible = false;
                    recognizedSystem.ForeColor = recognized.COLOR_TEXT_OK;
                    recognizedSystem.Text = aSpeechParams.Text;
                    recognizedSystem.SelectionStart = recognizedSystem.TextLength;
                    groupBox2.Text = "System říká";
                    //---------
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Deletes every cached local copy listed in the source's XML and then the XML itself;
        /// nothing happens when there is no XML.
        /// </summary>
        public static void ClearCachedList(TSave_UserSettings.Source aSource)
        {
            if (File.Exists(Path.Combine(Settings.DirCache, ("files_" + aSource.ToString() + ".xml"))))
            {
                TSave_FileList list = ObjectXmlSerializer<TSave_FileList>.Load(Path.Combine(Settings.DirCache, ("files_" + aSource.ToString() + ".xml")));
                foreach (PhotoItem foto in list.fileList)
                {
                    if (foto.Cached && File.Exists(foto.localSource))
                        File.Delete(foto.localSource);
                }
                File.Delete(Path.Combine(Settings.DirCache, ("files_" + aSource.ToString() + ".xml")));
            }
        }

        private void LoadAllFotos()
        {
            // Resets the index label, buttons and image. Then it reuses the cached list unless the
            // source URL changed, otherwise rebuilds it from the configured source, sends the list
            // to Inamode and shows the saved position.
            this.WorkingEnable("Načítání seznamu fotografií");

            this.lFotoIndex.Text = "[0/0]";
            this.buNextFoto.Enabled = false;
            this.buPrevFoto.Enabled = false;
            this.imPhoto.Image = null;
            Application.DoEvents();

            bool newLoading = true;
            // The cache directory is created before any read or write.
            Directory.CreateDirectory(Settings.DirCache);
            {//if exists .xml of files
                string path = Path.Combine(Settings.DirCache, ("files_" + Settings.Now.CurrentSettings.currentSource.ToString() + ".xml"));
                if (File.Exists(path))
                {
                    newLoading = false;
                    currentList = ObjectXmlSerializer<TSave_FileList>.Load(path);

                    //null if the source URL has changed
                    if (!Settings.Now.CurrentSettings.currentSourceURL.Equals(currentList.sourceUrl))
                    {
                        newLoading = true;
                        currentList.fileIndex = 0;
                        currentList.fileList.Clear();
                        ClearCachedList(Settings.Now.CurrentSettings.currentSource);
                    }
                }
            }

            if (newLoading)
            {
                // A fresh load starts at index 0 with no URL; each loader sets sourceUrl only when
                // it succeeds.
                currentList.fileIndex = 0;
                currentList.fileList.Clear();
                currentList.sourceUrl = null;
                switch (Settings.Now.CurrentSettings.currentSource)
                {
                    case LVCSRDiktat.TSave_UserSettings.Source.DIR:
                        LoadAllFotosFromDir(Settings.Now.CurrentSettings.currentSourceURL);
                        break;
                    case LVCSRDiktat.TSave_UserSettings.Source.FLICKR:
                        LoadAllFotosFromFlickr(Settings.Now.CurrentSettings.currentSourceURL);
                        break;
                    case LVCSRDiktat.TSave_UserSettings.Source.HTML:
                        LoadAllFotosFromHtml(Settings.Now.CurrentSettings.currentSourceURL);
                        break;
                }
                // The rebuilt list is saved even when a loader failed, so an empty or partial list
                // is cached.
                saveCurrentFileList();
            }

            SendPhotoListMessage();
    
            // The saved fileIndex is shown as a "jump"; LoadFoto handles an empty list.
            LoadFoto(currentList.fileIndex, 0, Settings.Now.CurrentSettings.sLogin);

            this.WorkingDisable("Načítání seznamu fotografií");
        }

        private void LoadFromFlickrPage(string content)
        {
            // Parsing starts at the first "Section" block; a page without one makes Substring
            // throw, and the caller's catch reports the page as not a Flickr album.
            content = content.Substring(content.IndexOf("class=\"Section\""));

            // Each match captures the image address without its scheme and the alt text of an
            // image with class pc_img; IgnorePatternWhitespace lets the spaces in the pattern lay
            // out the expression.
            for (Match m1a = Regex.Match(content, "<img   \\s+   src=\"http://([^\"]*?)\"   [^>]*?   alt=\"([^\"]*?)\"   [^>]*?   class=\"pc_img\"", RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace); m1a.Success; m1a = m1a.NextMatch())
            {
                if (m1a.Groups[1].Captures.Count > 0)
                {
                    string link = "http://" + m1a.Groups[1].Captures[0].ToString();
                    // The "_m" and "_s" suffixes are removed from the file name, so each link
                    // points at the plain ".jpg" name.
                    link = link.Replace("_m.jpg", ".jpg");
                    link = link.Replace("_s.jpg", ".jpg");
                    string title = "Album na flickr.com";
                    if (m1a.Groups[2].Captures.Count > 0) title = m1a.Groups[2].Captures[0].ToString();
                    title = HttpUtility.HtmlDecode(title);

                    //name korekce, pokud se již vyskytuje, tak se pridá cislo a opět se to kontroluje
                    string newTitle = title;
                    // Duplicate names get a numeric suffix and the scan restarts (i = -1 becomes
                    // 0). Example: with "Sea" and "Sea 2" present, a new "Sea" becomes "Sea 2",
                    // restarts, becomes "Sea 3", and is added as "Sea 3".
                    int serialName = 2;
                    for (int i = 0; i < currentList.fileList.Count; i++)
                    {
                        if (currentList.fileList[i].name.Equals(title))
                        {
                            title = newTitle + " " + (serialName++).ToString();
                            i = -1;
                        }
                    }
                    //
                    currentList.fileList.Add(new PhotoItem(link, title));
                }
            }


        }

        private void LoadAllFotosFromFlickr(string aUrl)
        {
            // Fetches the album page synchronously on the calling thread (a proxy is used when one
            // is configured), parses it, then fetches and parses each page linked from the "Pages"
            // block. Any failure shows an error and opens the settings dialog.
            this.lFotoName.Text = "Zdroj: Flickr.com";
            Application.DoEvents();
            this.imPhoto.Image = null;

            try
            {
                FileGetter fg = new FileGetter();
                MemoryStream ret = new MemoryStream();
                try
                {
                    CookieCollection cookies = new CookieCollection();
                    WebProxy proxy = null;
                    if (Settings.Now.proxy != null && !Settings.Now.proxy.Equals(""))
                    {
                        proxy = new WebProxy(Settings.Now.proxy);
                    }

                    fg.GetFileSynchronous(aUrl, ret, proxy, false, null, ref cookies, false, null);

                    StreamReader sr = new StreamReader(ret);
                    ret.Seek(0, SeekOrigin.Begin);
                    string content = sr.ReadToEnd();

                    LoadFromFlickrPage(content);

                    // The pager is searched only after the "Section" block, and only up to the
                    // first closing div after "Pages".
                    string s1 = content.Substring(content.IndexOf("class=\"Section\""));
                    if (s1.IndexOf("class=\"Pages\"") != -1)
                    {
                        s1 = s1.Substring(s1.IndexOf("class=\"Pages\""));
                        s1 = s1.Substring(0, s1.IndexOf("</div>"));
                        MatchCollection mc1 = Regex.Matches(s1, "<a href=\"([^\"]*?)\">[^<].*?</a>", RegexOptions.Singleline);
                        // The first page is already loaded, so the total is links + 1 and the
                        // counter starts at 2: three links give "strana 2 z 4" through "strana 4 z
                        // 4".
                        int count = mc1.Count + 1;
                        int countAct = 2;
                        for (Match m1 = Regex.Match(s1, "<a href=\"([^\"]*?)\">[^<].*?</a>", RegexOptions.Singleline); m1.Success; m1 = m1.NextMatch())
                        {
                            if (m1.Groups[1].Captures.Count > 0)
                            {
                                this.WorkingSetReason("Načítání seznamu fotografií (strana " + (countAct++) + " z " + count + ")");
                                Application.DoEvents();

                                FileGetter fg1 = new FileGetter();
                                ret = new MemoryStream();
                                cookies = new CookieCollection();
                                proxy = null;
                                if (Settings.Now.proxy != null && !Settings.Now.proxy.Equals(""))
                                {
                                    proxy = new WebProxy(Settings.Now.proxy);
                                }
                                // Pager links are site-relative and get the flickr.com host
                                // prefixed.
                                fg1.GetFileSynchronous("http://www.flickr.com" + m1.Groups[1].Captures[0].ToString(), ret, proxy, false, null, ref cookies, false, null);
                                sr = new StreamReader(ret);
                                ret.Seek(0, SeekOrigin.Begin);
                                string content1 = sr.ReadToEnd();

                                LoadFromFlickrPage(content1);
                            }
                        }
                    }
                    // sourceUrl is set only when all pages loaded, so LoadAllFotos treats a failed
                    // source as changed next time.
                    currentList.sourceUrl = aUrl;
                }
                finally
                {
                    fg = null;
                    ret = null;
                }
            }
            catch
            {
                // After the message the settings dialog opens so the user can pick another source.
                MessageBox.Show("Tato stránka neexistuje nebo to není stránka Flickr alba.", "Chyba načtení fotografií", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.tsmOptions_Click(null, null);
                return;
            }
        }

        private void LoadAllFotosFromDir(string aPath)
        {
            lFotoName.Text = "Zdroj: složka";
            Application.DoEvents();
            this.imPhoto.Image = null;

            // A missing folder opens the settings dialog; the message is skipped when no path was
            // configured at all.
            if (!Directory.Exists(aPath))
            {
                if (!string.IsNullOrEmpty(aPath))
                    MessageBox.Show("Složka s fotkami '" + aPath + "' neexistuje.", "Chyba načtení fotografií", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.tsmOptions_Click(null, null);
                return;
            }

            // Searched recursively, and the extension test is case-insensitive, so ".JPG" matches.
            string[] fileList = Directory.GetFiles(aPath, "*.*", SearchOption.AllDirectories);
            List<PhotoItem> newList = new List<PhotoItem>();
            bool foto;
            foreach (string fn in fileList)
            {
                foto = false;
                switch (Path.GetExtension(fn).ToLowerInvariant())
                {
                    case ".png":
                    case ".gif":
                    case ".jpg":
                    case ".jpeg":
                    case ".jpe":
                    case ".bmp":
                    case ".wmf":
                    case ".ico":
                        foto = true; break;
                    default:
                        foto = false; break;
                }
                if (foto)
                {
                    // Each item uses the full path as source, the path relative to the root folder
                    // as its name, and the full path as its local copy.
                    newList.Add(new PhotoItem(fn, Utils.GetRelativePath(aPath, fn), fn));
                }
            }
            currentList.fileList = newList;
            currentList.sourceUrl = aPath;
        }

        /// <summary>
        /// Collects every img src on the page, completed to absolute addresses against the page
        /// URL. Then each image is loaded to drop those smaller than the configured minimum width
        /// or height. Both failures show a message and open the settings dialog.
        /// </summary>
        private void LoadAllFotosFromHtml(string aUrl)
        {
            lFotoName.Text = "Zdroj: html stránka";
            Application.DoEvents();
            this.imPhoto.Image = null;

            try
            {
                FileGetter fg = new FileGetter();
                MemoryStream ret = new MemoryStream();
                try
                {
                    CookieCollection cookies = new CookieCollection();
                    WebProxy proxy = null;
                    if (Settings.Now.proxy != null && !Settings.Now.proxy.Equals(""))
                    {
                        proxy = new WebProxy(Settings.Now.proxy);
                    }

                    fg.GetFileSynchronous(aUrl, ret, proxy, false, null, ref cookies, false, null);

                    StreamReader sr = new StreamReader(ret);
                    ret.Seek(0, SeekOrigin.Begin);
                    string content = sr.ReadToEnd();

                    // The pattern accepts any attributes before and after src, and spaces in the
                    // pattern are ignored.
                    for (Match m1a = Regex.Match(content, "<img   [^>]*   src=\"([^\"]*?)\"   [^>]*?  >", RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace); m1a.Success; m1a = m1a.NextMatch())
                    {
                        if (m1a.Groups[1].Captures.Count > 0)
                        {
                            string s = m1a.Groups[1].Captures[0].ToString();
                            s = Utils.CompleteURL(aUrl, s);
                            currentList.fileList.Add(new PhotoItem(s, Path.GetFileName(s)));
                        }
                    }
                    // Reached only when the page downloaded and parsed.
                    currentList.sourceUrl = aUrl;
                }
                finally
                {
                    fg = null;
                    ret = null;
                }
            }
            catch
            {
                MessageBox.Show("Tato stránka neexistuje nebo ji nelze načíst.", "Chyba načtení fotografií", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.tsmOptions_Click(null, null);
            }

            // The size check also runs after a failed download, over whatever was collected.
            Application.DoEvents();
            System.Windows.Forms.PictureBox pb = new PictureBox();
            try
            {
                int count = currentList.fileList.Count;
                int countAct = 0;
                for (int i = 0; i < currentList.fileList.Count; i++)
                {
                    countAct++;
                    this.WorkingSetReason("Analýza fotografií (" + countAct + " z " + count + ")");
                    pb.Load(currentList.fileList[i].source);
                    if (pb.Image.Width < Settings.Now.minImageWidth || pb.Image.Height < Settings.Now.minImageHeight)
                    {
                        // The index is stepped back after a removal so the item that moved into
                        // this slot is checked next. Example: with 3 items and item 1 too small,
                        // it is removed, i returns to 1, and the former item 2 is checked.
                        currentList.fileList.RemoveAt(i);
                        i--;
                        Application.DoEvents();
                    }
                }
            }
            catch
            {
                // One image that fails to load stops the whole analysis; items not yet checked
                // stay in the list.
                MessageBox.Show("Nelze načíst obrázek.", "Chyba načtení fotografií", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.tsmOptions_Click(null, null);
                return;
            }
        }

        //aIndex==-1>>dle aSmer se najde dalsi/predchozi, jinak se presune na aIndex
        private void LoadFoto(int aIndex, int aSmer, string aInitiator)
        {
            // An index of -1 moves by the direction with wrap-around, and any other index jumps
            // straight there. Direction 1 records "next", -1 "previous" and anything else "jump".
            // The image loads asynchronously, and LoadCompleted finishes the UI update and sends
            // the acknowledgement.
            switch (aSmer)
            {
                case 1:
                    imLastAction = "next";
                    break;

                case -1:
                    imLastAction = "previous";
                    break;

                default:
                    imLastAction = "jump";
                    break;
            }

            // The initiator is either a login or the Inamode sender, and it is sent back in the
            // acknowledgement.
            imLastInitiator = aInitiator;

            // With an empty list the counter shows [0/0], both arrows are disabled, and nothing
            // loads.
            if (currentList.fileList.Count == 0)
            {
                this.lFotoIndex.Text = "[0/0]";
                this.buNextFoto.Enabled = false;
                this.buPrevFoto.Enabled = false;
                return;
            }

            if (aIndex == -1)
            {
                // Wrap-around example with 5 photos: index 4 + 1 = 5 fails 5 + 1 > 5, so it
                // becomes 0; index 0 - 1 = -1 becomes 4.
                currentList.fileIndex += aSmer;
                if (currentList.fileIndex + 1 > currentList.fileList.Count) currentList.fileIndex = 0;
                if (currentList.fileIndex < 0) currentList.fileIndex = currentList.fileList.Count - 1;
                aIndex = currentList.fileIndex;
            }
            else
            {
                currentList.fileIndex = aIndex;
            }

            // The label is 1-based: index 0 of 5 shows "[1/5]".
            this.lFotoIndex.Text = "[" + (aIndex + 1) + "/" + currentList.fileList.Count + "]";
            this.buNextFoto.Enabled = true;
            this.buPrevFoto.Enabled = true;

            this.lFotoName.Text = currentList.fileList[aIndex].name;

            this.pPhotoLoading.Value = 0;
            this.pPhotoLoading.Visible = true;

            // The name label is narrowed so it stops before the visible progress bar;
            // LoadCompleted widens it again.
            lFotoName.Width = pPhotoLoading.Left - lFotoName.Left - 8;
            Application.DoEvents();

            // The cap keeps at most one older load pending, so the counter is at most 2 after the
            // increment.
            if (imPhotoLoadingCnt > 1) imPhotoLoadingCnt = 1; //promazat stare loady
            imPhotoLoadingCnt++;

            // A local copy that has disappeared is forgotten, and the photo falls back to its
            // original source.
            if (currentList.fileList[aIndex].LocalFile && !File.Exists(currentList.fileList[aIndex].localSource))
            {
                currentList.fileList[aIndex].localSource = null;
            }
            string source = currentList.fileList[aIndex].localSource;
            if (source == null) source = currentList.fileList[aIndex].source;

            //predchozi load nejprve dobehne: .NET by druhy load ignoroval, Mono ho spusti na tomtez WebClientu a spadne
            while (imPhotoLoadingCnt > 1 && !Universal.Log.ApplicationClosing)
            {
                Thread.Sleep(100);
                Application.DoEvents();
            }
            // Started only after any earlier load has completed.
            this.imPhoto.LoadAsync(source);
        }

        private void buPrevFoto_Click(object sender, EventArgs e)
        {
            LoadFoto(-1, -1, Settings.Now.CurrentSettings.sLogin);
        }

        private void buNextFoto_Click(object sender, EventArgs e)
        {
            LoadFoto(-1, 1, Settings.Now.CurrentSettings.sLogin);
        }

        private void imPhoto_LoadCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // Each completion decrements the counter, and all but the last outstanding load return
            // here without touching the UI.
            imPhotoLoadingCnt--;
            if (imPhotoLoadingCnt != 0) return;

            this.pPhotoLoading.Visible = false;
            lFotoName.Width = lFotoIndex.Left - lFotoName.Left - 8;

            //nenactena nebo zrusena fotka (chybovy obrazek) se neotaci ani neuklada do cache
            bool loaded = e.Error == null && !e.Cancelled && imPhoto.Image != null;

            //problem s exifem
            if (loaded) foreach (System.Drawing.Imaging.PropertyItem pi in imPhoto.Image.PropertyItems)
            {
                // EXIF property 0x0112 is read as an unsigned 16-bit value; values 2–8 each select
                // one rotate/flip of the bitmap in place and 1 leaves it as is. Only the first
                // such property is used.
                if (pi.Id == 0x0112)
                {
                    switch (BitConverter.ToUInt16(pi.Value, 0))
                    {
                        case 1: break;
                        case 2: imPhoto.Image.RotateFlip(RotateFlipType.RotateNoneFlipX); break;
                        case 3: imPhoto.Image.RotateFlip(RotateFlipType.Rotate180FlipNone); break;
                        case 4: imPhoto.Image.RotateFlip(RotateFlipType.Rotate180FlipX); break;
                        case 5: imPhoto.Image.RotateFlip(RotateFlipType.Rotate270FlipX); break;
                        case 6: imPhoto.Image.RotateFlip(RotateFlipType.Rotate90FlipNone); break;
                        case 7: imPhoto.Image.RotateFlip(RotateFlipType.Rotate90FlipX); break;
                        case 8: imPhoto.Image.RotateFlip(RotateFlipType.Rotate270FlipNone); break;
                    }
                    break;
                }
            }

            Application.DoEvents();
            // Only photos without a local file are cached, under DirCache/<source> with a safe
            // file name made from the photo name. The rotated bitmap is saved, and the list is
            // persisted so the copy is reused next time.
            if (loaded && !currentList.fileList[currentList.fileIndex].LocalFile)
            {
                currentList.fileList[currentList.fileIndex].localSource = Utils.GetSafeFileName(Path.Combine(Settings.DirCache, Settings.Now.CurrentSettings.currentSource.ToString()), Utils.GetValidFileName(Path.GetFileName(currentList.fileList[currentList.fileIndex].name)), true, true);
                currentList.fileList[currentList.fileIndex].Cached = true;
                imPhoto.Image.Save(currentList.fileList[currentList.fileIndex].localSource);
                saveCurrentFileList();
            }
            //
            InamodeClient.MessagePayload_PhotoChanged messA = new InamodeClient.MessagePayload_PhotoChanged(imLastAction, Settings.Now.CurrentSettings.sLogin, currentList.fileList[currentList.fileIndex].name, imLastInitiator, currentList.fileIndex+1, currentList.fileList.Count);
            // The acknowledgement carries the last action, the login, the photo name, the
            // initiator, the 1-based index and the count. It is sent even when the load failed.
            InamodeClient.SendMessage(messA, "eca", InamodeClient.MessagePayload_PhotoChanged.Counter++, "eca_photo_change_ack");
        }

        private void imPhoto_LoadProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            // Drives the small progress bar beside the photo name during an asynchronous load.
            this.pPhotoLoading.Value = e.ProgressPercentage;
        }

        private void wbSamuela_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            // Navigation to about:blank passes through; any other page is held, pumping messages,
            // until the recognizer has started or the program is closing.
            if (e.Url.AbsoluteUri.Equals("about:blank"))
                return;
            while (!canLoadSamula && !Universal.Log.ApplicationClosing)
            {
                Thread.Sleep(100);
                Application.DoEvents();
            }
        }

        private void wbSamuela_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Brings the main form to the foreground once the page has finished loading.
            this.Activate();
        }

        public void setRecognizedParams()
        {
            // Copies colours, threshold, number delimiter, result time and font from the user
            // settings to the recognized box. Both the OK and NO colours take the normal text
            // colour.
            recognized.COLOR_BG_PLAY = Settings.Now.CurrentSettings.TEXT_BACKGROUND_COLOR_PLAY;
            recognized.COLOR_TEXT_OK = Settings.Now.CurrentSettings.TEXT_COLOR_NORMAL;
            recognized.COLOR_TEXT_NO = Settings.Now.CurrentSettings.TEXT_COLOR_NORMAL;
            recognized.TEXT_TRESHOLD = Settings.Now.CurrentSettings.TEXT_TRESHOLD;
            recognized.NUMBER_DELIMITER = Settings.Now.CurrentSettings.NUMBER_DELIMITER;

            recognized.iResultTime = Settings.Now.CurrentSettings.iResultTime;

            recognized.TEXT_FONT = Settings.Now.CurrentSettings.TEXT_FONT;
            recognized.colonUpperCase = true;
            recognized.HintEnabled = false;
        }

        private void TitleRefresh()
        {
            // The title is the product name and short version, then the user's first and last name
            // when a user is loaded, then " - bez Inamode" when no Inamode URL is set.
            string val = Universal.AssemblyInfo.AssemblyProduct + " " + Universal.AssemblyInfo.AssemblyVersionshort;
            if (Settings.Now.CurrentSettings != null) val += " - " + Settings.Now.CurrentSettings.sUserFirstName + " " + Settings.Now.CurrentSettings.sUserSurname;
            if (Settings.Now.InamodeSettings != null && string.IsNullOrEmpty(Settings.Now.InamodeSettings.inamodeUrl))
            {
                val += " - bez Inamode";
            }
            this.Text = val;
        }

        /// <summary>
        /// The "Init" sender comes only from foMain_Shown. The login button and menu item pass
        /// their own objects, so they take the change-user path.
        /// </summary>
        private void tsmSelectUser_Click(object sender, EventArgs e)
        {
            //save the previous kit
            if (!LVCSRDiktat.foSettings.saveNewModel())
            {
                // A failed save of the previous set clears every busy reason and aborts the user
                // change.
                MessageBox.Show("Nepodařilo se uložit změny kompletu.", "Uložit komplet", MessageBoxButtons.OK, MessageBoxIcon.Error);
                WorkingDisable(null);
                return;
            }

            // The pause state is remembered before pausing, so the finally block can restore it.
            bool initialPaused = recordingPaused;
            this.buPause_Click("pause", null);

            WorkingEnable("Volba uživatele");

            string oldLogin = null;
            if (Settings.Now.CurrentSettings != null) oldLogin = Settings.Now.CurrentSettings.sLogin;
            try
            {
                LVCSRDiktat.foUser f = new LVCSRDiktat.foUser();
                bool init = (sender.Equals("Init"));
                if (f.ShowDialog(this, init) == DialogResult.OK)
                {
                    setRecognizedParams();
                    TitleRefresh();
                    // The first selection only releases the waiting init worker.
                    if (sender.Equals("Init"))
                    {
                        userSelected = true;
                    }
                    else
                    {
                        SendSignOutMessage(oldLogin);
                        // A later selection signs the old login out, forces initialPaused so the
                        // finally block leaves recording alone, resets the UI with stage 0 and
                        // reruns the init worker, which restarts recording itself.
                        initialPaused = true;
                        bwInitialize_ProgressChanged(null, new ProgressChangedEventArgs(0, null));
                        bwInitialize.RunWorkerAsync();
                    }
                }
                else if (sender.Equals("Init"))
                {
                    // Cancelling the first selection closes the program.
                    Close();
                }
            }
            finally
            {
                // Runs on every path, including exceptions from the dialog.
                WorkingDisable("Volba uživatele");

                if (!initialPaused)
                {
                    this.buPause_Click("unpause", null);
                }
            }
        }

        #region Inamode methods
        private System.Xml.XmlDocument InamodeClient_OnIncommingMessage_Parse(string aMessage)
        {
            // The message is written through a StreamWriter into memory and loaded as XML. An
            // empty message or a parse failure returns null, and the caller's use of the null
            // document fails into its catch.
            try
            {
                if (!String.IsNullOrEmpty(aMessage))
                {
                    System.Xml.XmlDocument xmlDoc = null;
                    MemoryStream stmMessage = new MemoryStream();
                    StreamWriter writer = new StreamWriter(stmMessage);

                    writer.Write(aMessage);
                    writer.Flush();
                    stmMessage.Seek(0, SeekOrigin.Begin);

                    xmlDoc = new System.Xml.XmlDocument();
                    // With no resolver, external references in the message are not fetched.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(stmMessage);
                    return xmlDoc;
                }
            }
            catch
            {
                return null;
            }
            return null;
        }

        public bool GetComputePosteriors(ref tResultBufferType aResultBuffer)
        {
            // Posteriors are requested exactly when adaptation is enabled for the user.
            if (!Settings.Now.CurrentSettings.AdaptSet)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs on the recognizer callback thread and touches controls only through Invoke. Each
        /// final result is added as adaptation data; when the returned progress reaches 1, an
        /// adaptation round runs unless the result only switched the decoder. The UI then shows
        /// progress, reacts to a finished round and turns adaptation off after three rounds or on a
        /// negative result.
        /// </summary>
        public void FinalResultAdaptation(ref tResultBufferType aResultBuffer)
        {
            // Results are ignored unless adaptation is both running and enabled for the user.
            if (!Settings.Now.modelAdaptationRunning) return;
            if (!Settings.Now.CurrentSettings.AdaptSet) return;

            adaptRunning = true;
            this.Invoke(new MethodInvoker(
                delegate()
                {
                    // Marquee style signals work in progress until the finally block below
                    // restores Blocks.
                    tsAdaptationProgress.Style = ProgressBarStyle.Marquee;
                }
                ));

            // The iteration count taken before adding data shows later whether a round actually
            // ran.
            int oldIterCount = LvcsrAPI.LvcsrAPIWrapper.GetLabelerAdaptationIteration(LvcsrAPI.GetLastSetLabelerUnit());

            float fProgress = LvcsrAPI.LabelerAdaptationAddData(LvcsrAPI.GetLastSetLabelerUnit(), ref aResultBuffer, foMain.ADAPTATION_TRESHOLD);
            recognized_SendStatusMessage("LabelerAdaptationAddData vratil " + fProgress);
            if (fProgress >= 1)
            {
                LvcsrResponse val = new LvcsrResponse(null, aResultBuffer.iStatus, 0, 0);
                // When sDecoderChange is set the round is skipped, and the notes record that the
                // result was only a dictionary switch.
                if (!val.sDecoderChange)
                {
                    fProgress = LvcsrAPI.LabelerAdapt(LvcsrAPI.GetLastSetLabelerUnit());
                    recognized_SendStatusMessage("probehla adaptace a LabelerAdapt vratil " + fProgress);
                }
                else
                {
                    recognized_SendStatusMessage("mela probehnout adaptace, ale bylo to jen prepnuti slovniku");
                }
            }


            this.Invoke(new MethodInvoker(
                delegate()
                {
                    try
                    {
                        // A negative progress turns adaptation off for the user and updates
                        // visibility and state; the finally block still resets the bar.
                        if (fProgress < 0)
                        {
                            this.recognized_SendStatusMessage("Adaptace byla automaticky vypnuta.");
                            Settings.Now.CurrentSettings.AdaptSet = false;
                            this.setAdaptationAndOnlinePosteriors();
                            return;
                        }

                        // Progress above 1 is clamped, so 0.4567 shows as 4567 of 10000 (tooltip
                        // "45.67%") and 1.3 shows as full.
                        if (fProgress > 1)
                        {
                            fProgress = 1;
                        }
                        tsAdaptationProgress.Value = (int)(fProgress * 10000);
                        toolTips.SetToolTip(this.tsAdaptationProgress, string.Format("{0:0.00}% dat pro další adaptaci", tsAdaptationProgress.Value * 100.0 / tsAdaptationProgress.Maximum));

                        int newIterCount = LvcsrAPI.LvcsrAPIWrapper.GetLabelerAdaptationIteration(LvcsrAPI.GetLastSetLabelerUnit());
                        // A higher iteration count means a round ran: the model is marked changed
                        // and the labeler is set again, so the adapted model is used.
                        if (newIterCount - oldIterCount >= 1) // pocet adaptací již se zmenil
                        {
                            this.recognized_SendStatusMessage("Prave probehla adaptace - celkem jiz " + LvcsrAPI.LvcsrAPIWrapper.GetLabelerAdaptationIteration(LvcsrAPI.GetLastSetLabelerUnit()) + ".");
                            foSettings.modelHasChanged(true, LvcsrAPI.GetLastSetLabelerUnit());
                            this.SetLabeler(Settings.Now.CurrentSettings.eSex == LVCSRDiktat.TSave_UserSettings.Pohlavi.Muž ? -2 : -1);
                            this.setAdaptationAndOnlinePosteriors();
                            // At the third round adaptation is switched off and the user is told
                            // the adapted set is saved on exit or on a user or set change.
                            if ((LvcsrAPI.LvcsrAPIWrapper.GetLabelerAdaptationIteration(LvcsrAPI.GetLastSetLabelerUnit()) == 3)) // po 3. adaptaci se vypne
                            {
                                this.recognized_SendStatusMessage("Adaptace byla automaticky vypnuta po dosažení 3 adaptatačních cyklů.");
                                Settings.Now.CurrentSettings.AdaptSet = false;
                                this.setAdaptationAndOnlinePosteriors();
                                MessageBox.Show("Akustický model je již dostatečně zadaptován, při ukončení programu nebo změně uživatele/kompletu se uloží adaptovaný komplet.", "Adaptace", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                        }
                    }
                    finally 
                    {
                        tsAdaptationProgress.Style = ProgressBarStyle.Blocks;
                        adaptRunning = false;
                    }
                }
                ));
        }

        /// <summary>
        /// Decides on the UI thread whether the adaptation bar is shown, then switches adaptation
        /// on or off only when that decision differs from the current state, and records the new
        /// state.
        /// </summary>
        public void setAdaptationAndOnlinePosteriors()
        {
            //nastavíme viditelnost adaptace a zobrazov. dat
            this.Invoke(new MethodInvoker(
                delegate()
                {
                    // Shown only when the current labeler unit is adaptive, adaptation is enabled,
                    // the vocabulary file exists and fewer than 3 rounds have run.
                    tsAdaptationProgressVisible = (LvcsrAPI.currentLabelerUnitInfo.Adaptive != 0 && Settings.Now.CurrentSettings.AdaptSet);
                    if (!File.Exists(Settings.Now.CurrentVocabularyFile)) tsAdaptationProgressVisible = false;
                    if (LvcsrAPI.LvcsrAPIWrapper.GetLabelerAdaptationIteration(LvcsrAPI.GetLastSetLabelerUnit()) >= 3) tsAdaptationProgressVisible = false;
                    tsAdaptationProgress.Visible = tsAdaptationProgressVisible;
                    tsAdaptationLabel.Visible = tsAdaptationProgressVisible;
                    // The label shows the next round: after 2 finished rounds it reads "Adaptace
                    // 3/3".
                    tsAdaptationLabel.Text = "Adaptace " + (LvcsrAPI.LvcsrAPIWrapper.GetLabelerAdaptationIteration(LvcsrAPI.GetLastSetLabelerUnit()) + 1) + "/3";
                }
                ));

            //spustíme, pozastavíme adaptaci
            if (tsAdaptationProgressVisible && !Settings.Now.modelAdaptationRunning)
            {
                // Adaptation starts only on a change from off to on, and stops only on a change
                // from on to off.
                LvcsrAPI.LabelerAdaptation(LvcsrAPI.GetLastSetLabelerUnit(), true);
            }
            if (!tsAdaptationProgressVisible && Settings.Now.modelAdaptationRunning)
            {
                LvcsrAPI.LabelerAdaptation(LvcsrAPI.GetLastSetLabelerUnit(), false);
            }

            //zapneme label
            Settings.Now.modelAdaptationRunning = tsAdaptationProgressVisible;
        }

        public void SetLabeler(int lLabelerUnit)
        {
            // Thin pass-through; the -1/-2 choice is made by the callers.
            LvcsrAPI.SetLabeler(lLabelerUnit);
        }

        /// <summary>
        /// Handles three message types from InamodeClient: photo change requests, the start of a
        /// system utterance and the end of one. All UI work runs through Invoke. Exceptions thrown
        /// inside the Invoke delegates come back to this thread and reach the catch, which shows
        /// the payload with the error.
        /// </summary>
        private void InamodeClient_OnIncommingMessage(string aMessage, InamodeClient.MessageEnvelope aEnvelope)
        {
            try
            {
                System.Xml.XmlDocument xmlDoc = null;
                switch (aEnvelope.MessageType)
                {
                    case "eca_photo_change_request":
                        xmlDoc = this.InamodeClient_OnIncommingMessage_Parse(aMessage);
                        // The first photo element supplies the action and an optional photo_id; a
                        // missing element or action fails into the catch.
                        string action = xmlDoc.GetElementsByTagName("photo")[0].Attributes["action"].Value;
                        System.Xml.XmlNode photoIdNode = xmlDoc.GetElementsByTagName("photo")[0].Attributes["photo_id"];

                        this.Invoke(new MethodInvoker(delegate()
                        {
                            // The action is matched case-insensitively; next and previous wrap
                            // around, and the requesting sender is recorded as initiator.
                            switch (action.ToUpper())
                            {
                                case "NEXT":
                                    this.LoadFoto(-1, 1, aEnvelope.Sender);
                                    return;
                        
                                case "PREVIOUS":
                                    this.LoadFoto(-1, -1, aEnvelope.Sender);
                                    return;

                                case "JUMP":
                                    // JUMP searches by photo name and loads the first match; when
                                    // nothing matches, an error names the missing photo and the
                                    // position stays unchanged.
                                    String photoId = photoIdNode.Value;
                                    for (int i = 0; i < currentList.fileList.Count; i++)
                                    {
                                        if (currentList.fileList[i].name.Equals(photoId))
                                        {
                                            LoadFoto(i, 0, aEnvelope.Sender);
                                            return;
                                        }
                                    }
                                    MessageBox.Show(this, "Bohužel fotografie s názvem '" + photoId + "' nebyla nalezena.", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    return;
                            }

                            // Reached only for an unrecognised action; the exception comes back
                            // through Invoke to the catch below.
                            throw new Exception("Neznamy povel k zmene fotky");
                        }));
                        break;

                    case "utterance_start": 
                        xmlDoc = this.InamodeClient_OnIncommingMessage_Parse(aMessage);
                        // Waits 1.3 s on the receiving thread before reading and showing the
                        // utterance.
                        Thread.Sleep(1300);

                        String utterance = xmlDoc.GetElementsByTagName("utterance")[0].Attributes["text"].Value;
                        this.Invoke(new MethodInvoker(delegate()
                        {
                            // Recording is paused with the system flag unless the program already
                            // holds a pause, and the reply is then shown and written to history.
                            if (!recordingPausedBySystem)
                            {
                                recordingPausedBySystem = true;
                                buPause_Click("pause", null);
                            }
                            PublicSpeech(SpeechSource.SYSTEM, new SpeechParams(utterance, -1, -1), false);
                        }));
                        break;

                    case "utterance_done":    
                        xmlDoc = this.InamodeClient_OnIncommingMessage_Parse(aMessage);
                        // Ignored unless the program is holding a pause, so a user pause is never
                        // lifted by the other side.
                        if (!recordingPausedBySystem) return;

                        this.Invoke(new MethodInvoker(delegate ()
                        {
                            recognizedSystem.Text = "";
                            groupBox2.Text = "Uživatel říká";

                            // The system flag is cleared before unpausing so the pause button is
                            // re-enabled; ResultBreak(0, 0) is called just before recording
                            // resumes.
                            recordingPausedBySystem = false;
                            LvcsrAPI.ResultBreak(0, 0);
                            buPause_Click("unpause", null);
                        }));
                        break;
                }
            }
            catch (Exception e)
            {

                // Parse and handling errors are shown with the raw payload on the UI thread.
                this.Invoke(new MethodInvoker(delegate()
                {
                    MessageBox.Show(this, "Chyba pri parsovani Payloadu\r\n" + aMessage + "\r\n" + Universal.Utils.GetExceptionForShowing(e));
                }));
            }
        }

        public void SendSignInMessage()
        {
            // Announces the current login with type eca_presence; each payload type keeps its own
            // post-incremented Counter.
            InamodeClient.MessagePayload_SignInOut messA = new InamodeClient.MessagePayload_SignInOut(Settings.Now.CurrentSettings.sLogin);
            InamodeClient.SendMessage(messA, "eca", InamodeClient.MessagePayload_SignInOut.Counter++, "eca_presence");
        }

        public void SendSignOutMessage(String oldUser)
        {
            // Takes the login explicitly because callers sign out the previous user after the
            // settings have already changed.
            InamodeClient.MessagePayload_SignInOut messA = new InamodeClient.MessagePayload_SignInOut(oldUser);
            InamodeClient.SendMessage(messA, "eca", InamodeClient.MessagePayload_SignInOut.Counter++, "eca_presence_off");
        }

        public void SendPhotoListMessage()
        {
            // Sends the whole current list; LoadAllFotos calls it after every reload, cached or
            // fresh.
            InamodeClient.MessagePayload_PhotoList messA = new InamodeClient.MessagePayload_PhotoList(currentList);
            InamodeClient.SendMessage(messA, "eca", InamodeClient.MessagePayload_PhotoList.Counter++, "eca_photo_list");
        }

        #endregion

        private void TestFunction()
        {
        }

    }
}

public class TransparentPanel : System.Windows.Forms.Panel
{
    /// <summary>
    /// Panel that lets the form show through while still catching mouse input; WorkingEnable shows
    /// it over everything to block clicks during busy phases.
    /// </summary>
    public TransparentPanel()
    {
        BackColor = System.Drawing.Color.Transparent;
        // Transparent BackColor is allowed only after SupportsTransparentBackColor is set.
        SetStyle(System.Windows.Forms.ControlStyles.SupportsTransparentBackColor, true);
    }

    protected override System.Windows.Forms.CreateParams CreateParams
    {
        get
        {
            System.Windows.Forms.CreateParams cp = base.CreateParams;
            // The extended style is added on top of the base parameters, so the other window
            // styles are kept.
            cp.ExStyle |= 0x20; //WS_EX_TRANSPARENT
            return cp;
        }
    }

    /// <summary>
    /// The background is left unpainted, so the controls beneath stay visible.
    /// </summary>
    protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
    {
        //do nothing--let the parent's background show thru
    }
}
