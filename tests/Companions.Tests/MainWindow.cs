using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using cz.jaldefen.drariza.LVCSR.API;
using LVCSRDiktat;
using Xunit;

namespace Companions.Tests
{
    /// <summary>
    /// The main window started as the program starts it, behind the licence check: as on a user
    /// change, the engine counts as started, so the activation is not reached. The user has a photo
    /// folder with two images (one in a subfolder); dictation comes from a speech file.
    /// </summary>
    public sealed class MainWindow : IDisposable
    {
        public readonly string SpeechFile = Path.GetTempFileName();
        // One folder for all windows: a closing window may still save a user's settings that name it.
        public readonly string Photos = Path.Combine(Path.GetTempPath(), "companions-photos");
        public readonly foMain Form;

        static MainWindow()
        {
            // Mono's GDI+ sometimes fails to paint a label while the start's dialogs are open; on
            // Windows an error in the message loop offers to continue, so the tests continue too.
            Application.ThreadException += (o, e) => Console.WriteLine(e.Exception);
        }

        public MainWindow(bool aWaitForStart = true)
        {
            Hosts.HaptekStandIn.Install("4.10", Path.GetTempPath());
            Environment.SetEnvironmentVariable("LVCSR_SPEECH_FILE", SpeechFile);
            if (Directory.Exists(Photos)) Directory.Delete(Photos, true);
            Directory.CreateDirectory(Path.Combine(Photos, "výlet"));
            using (Bitmap b = new Bitmap(120, 100)) b.Save(Path.Combine(Photos, "hrad.png"));
            using (Bitmap b = new Bitmap(120, 100)) b.Save(Path.Combine(Photos, "výlet", "les.png"));
            if (Directory.Exists(Settings.DirSettings)) Directory.Delete(Settings.DirSettings, true);
            AddUser("Jan", "Novák", "jan", Photos);
            File.Delete(foInamodeSettings.FileName);
            Settings.Now.CurrentSettingsName = "Jan Novák";
            // A fresh program holds no user's settings yet; the previous window's would be saved
            // over the user's file when the user is selected.
            Settings.Now.CurrentSettings = null;
            Settings.Now.AutoSelectLastUserSet = true;
            Settings.Now.CheckForUpdates = false;
            LvcsrAPI.LVCSRStarted = true;
            // A fresh program: the previous window's closing is over.
            Universal.Log.ApplicationClosing = false;

            Ui.WhenShown<foInamodeSettings>(f => f.AcceptButton.PerformClick());
            Form = new foMain();
            Form.Show();
            // Without an Inamode server the program answers the user itself (the menu item "wait for Inamode" off).
            Get<ToolStripMenuItem>("tsmWaitForInamode").Checked = false;
            if (!aWaitForStart) return;
            try
            {
                WaitFor(() => Get<Button>("buStart").Text.EndsWith("Stop") && Get<Label>("lFotoIndex").Text == "[1/2]" && !Get<Panel>("panelWorking").Visible && LvcsrAPI.LVCSRStarted);
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        public static void AddUser(string aFirstName, string aSurname, string aLogin, string aPhotos)
        {
            string dir = Path.Combine(Settings.DirSettings, aFirstName + " " + aSurname);
            Directory.CreateDirectory(dir);
            Universal.ObjectXmlSerializer<TSave_UserSettings>.Save(new TSave_UserSettings { sUserFirstName = aFirstName, sUserSurname = aSurname, sLogin = aLogin, currentSourceURL = aPhotos }, Path.Combine(dir, "settings.xml"));
        }

        public T Get<T>(string aField)
        {
            return (T)typeof(foMain).GetField(aField, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(Form);
        }

        /// <summary>
        /// Calls a handler of the window as its control would.
        /// </summary>
        public object Call(string aMethod, params object[] aArgs)
        {
            return typeof(foMain).GetMethod(aMethod, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(Form, aArgs);
        }

        public void Say(string aLine)
        {
            File.AppendAllText(SpeechFile, aLine + "\n");
        }

        public static void WaitFor(Func<bool> aCondition)
        {
            Dictation.WaitFor(aCondition);
        }

        /// <summary>
        /// Waits until the photo being loaded is shown. The loading bar alone is not enough: a photo
        /// that completes just after the next one was asked for hides the bar of the next, whose
        /// picture box stays empty until it is loaded.
        /// </summary>
        public void WaitForPhoto()
        {
            WaitFor(() => !Get<ProgressBar>("pPhotoLoading").Visible && Get<PictureBox>("imPhoto").Image != null);
        }

        /// <summary>
        /// Mono keeps the records of destroyed X windows ("zombies") and still paints them from the
        /// next window's message loop, where libgdiplus fails on the missing window and at times
        /// crashes. A program ends with its window; the tests start the next one in the same process.
        /// </summary>
        private static void ForgetDestroyedWindows()
        {
            Type hwndType = typeof(Form).Assembly.GetType("System.Windows.Forms.Hwnd");
            Type x11 = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUIX11");
            if (hwndType == null || x11 == null) return;
            const BindingFlags any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic;
            FieldInfo zombie = hwndType.GetField("zombie", any);
            Hashtable windows = (Hashtable)hwndType.GetField("windows", any).GetValue(null);
            lock (windows)
                foreach (object key in new ArrayList(windows.Keys))
                    if ((bool)zombie.GetValue(windows[key])) windows.Remove(key);
            foreach (object queue in ((Hashtable)x11.GetField("MessageQueues", any).GetValue(null)).Values)
            {
                object paint = queue.GetType().GetField("paint", any).GetValue(queue);
                ArrayList hwnds = (ArrayList)paint.GetType().GetField("hwnds", any).GetValue(paint);
                lock (hwnds)
                    foreach (object hwnd in hwnds.ToArray())
                        if ((bool)zombie.GetValue(hwnd)) hwnds.Remove(hwnd);
            }
        }

        public void Dispose()
        {
            if (!Form.IsDisposed) Form.Close();
            WaitFor(() => Form.IsDisposed && !LvcsrAPI.LVCSRStarted);
            ForgetDestroyedWindows();
            File.Delete(SpeechFile);
        }
    }
}
