/*
 * Tests the main form foMain through the MainWindow helper: its start checks, its dialogs and menu
 * items, acoustic adaptation, the debug notes and what closing saves. Each dialog is answered by a
 * handler registered with Ui.WhenShown or Ui.WhenMessage before the call that opens it. The
 * dialogs are modal, so they open inside that call. Private handlers are invoked by name through
 * Call. The engine collection runs these tests one at a time over the static Settings.Now and the
 * engine.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using cz.jaldefen.drariza.LVCSR.API;
using LVCSRDiktat;
using Xunit;

namespace Companions.Tests
{
    [Collection("engine")]
    public class MainWindowTests
    {
        [Fact]
        public void TheHaptekPlayerMustBeThereInRelease410OrNewer()
        {
            // Version 4.9 must make the constructor throw, while 4.10 passes. As text, 4.10 would
            // sort before 4.9, so the check must compare the versions as numbers.
            Hosts.HaptekStandIn.Install("4.9", Path.GetTempPath());
            Exception e = Assert.ThrowsAny<Exception>(() => new foMain());
            Assert.Equal("Nebyl nalezen Haptek Player se Samuelou verze alespoň 4.10. Nainstalujte jej prosím.", e.Message);
            Hosts.HaptekStandIn.Install("4.10", Path.GetTempPath());
            new foMain().Dispose();
        }

        [Fact]
        public void InamodeSettingsAreConfirmedSavedAndStornoEndsTheProgram()
        {
            // The file is deleted first so that the first round does not start from saved values.
            // The second round then shows the saved url already filled in.
            File.Delete(foInamodeSettings.FileName);
            Ui.WhenShown<foInamodeSettings>(f =>
            {
                Ui.Find<TextBox>(f, "tUrl").Text = "localhost";
                Ui.Find<NumericUpDown>(f, "nPort").Value = 7000;
                // OK confirms the values, so LoadInamodeSettings returns true and the port can be
                // read from Settings.Now.
                f.AcceptButton.PerformClick();
            });
            Assert.True(foInamodeSettings.LoadInamodeSettings());
            Assert.Equal(7000, Settings.Now.InamodeSettings.inamodePort);

            string url = null;
            Ui.WhenShown<foInamodeSettings>(f =>
            {
                url = Ui.Find<TextBox>(f, "tUrl").Text;
                Ui.Find<TextBox>(f, "tUrl").Text = "";
                // Storno after clearing the url makes LoadInamodeSettings return false. The later
                // load of the file shows that the saved url is left untouched.
                f.CancelButton.PerformClick();
            });
            Assert.False(foInamodeSettings.LoadInamodeSettings());
            Assert.Equal("localhost", url);
            Assert.Equal("localhost", Universal.ObjectXmlSerializer<TSave_InamodeSettings>.Load(foInamodeSettings.FileName).inamodeUrl);
            File.Delete(foInamodeSettings.FileName);
        }

        [Fact]
        public void OptionsChangeTheLoginThePhotoSourceAndTheSilenceThreshold()
        {
            using (MainWindow w = new MainWindow())
            {
                // A subfolder of the test photos that holds one photo, les.png.
                string other = Path.Combine(w.Photos, "výlet");
                Ui.WhenShown<foSettings>(f =>
                {
                    Ui.Find<TextBox>(f, "tLogin").Text = "honza";
                    Ui.Find<TextBox>(f, "tSourceUrl").Text = other;
                    Ui.Find<NumericUpDown>(f, "nSilence").Value = 80;
                    f.AcceptButton.PerformClick();
                });
                // The options dialog opens inside this private menu handler, where the WhenShown
                // handler above fills it and presses OK.
                w.Call("tsmOptions_Click", null, EventArgs.Empty);

                Assert.Equal("[1/1]", w.Get<Label>("lFotoIndex").Text);
                Assert.Equal("les.png", w.Get<Label>("lFotoName").Text);
                // The silence threshold is a private static field of the engine, read by
                // reflection to confirm that the dialog passed the value on.
                Assert.Equal(80, typeof(LVCSR.Engine).GetField("silenceThreshold", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null));
                // The same values must also reach the user's settings.xml, not only the running
                // objects.
                TSave_UserSettings saved = Universal.ObjectXmlSerializer<TSave_UserSettings>.Load(Path.Combine(Settings.Now.CurrentSettingsPath, "settings.xml"));
                Assert.Equal("honza", saved.sLogin);
                Assert.Equal(other, saved.currentSourceURL);
                Assert.Equal(80, saved.silenceFrameTreshold);
            }
        }

        [Fact]
        public void TheVolumeDialogReturnsTheChosenVolumeAndTheTrackBarStoresIt()
        {
            using (MainWindow w = new MainWindow())
            {
                Ui.WhenShown<foVolumeSettings>(f =>
                {
                    TrackBar volume = Ui.Find<TrackBar>(f, "tVolume");
                    volume.Value = 80;
                    // Setting Value alone does not raise Scroll, so OnScroll is invoked by
                    // reflection to act like the user dragging the bar.
                    typeof(TrackBar).GetMethod("OnScroll", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(volume, new object[] { EventArgs.Empty });
                    f.AcceptButton.PerformClick();
                });
                w.Call("tsmMicrophoneSet_Click", null, EventArgs.Empty);
                // The dialog's 80 is stored as 0.68, so the dialog's scale is not the plain
                // division by 100 seen below, where 50 on the main bar gives 0.5.
                Assert.Equal(0.68f, Settings.Now.CurrentSettings.lSoundVolume, 3);
                // Closing the volume dialog leaves recording running, so the start button offers
                // Stop.
                Assert.EndsWith("Stop", w.Get<Button>("buStart").Text);

                w.Get<TrackBar>("soundVolume").Value = 50;
                w.Call("soundVolume_Scroll", null, EventArgs.Empty);
                Assert.Equal(0.5f, Settings.Now.CurrentSettings.lSoundVolume, 3);
                // The main bar's value reaches both the settings and the engine's sound volume.
                Assert.Equal(0.5f, LvcsrAPI.LvcsrAPIWrapper.GetSoundVolume(), 3);
            }
        }

        [Fact]
        public void AdaptationRunsThreeCyclesThenStopsAndTheAdaptedSetIsSavedOnExit()
        {
            // Twenty confident words make a cycle; an utterance of four of them is one line (a long
            // line trips Mono's text box when it wraps).
            string[] lines = { "a ale ano auto", "babička barva bratr byl", "byla bylo co dcera", "den děda děti dobrý", "dnes doma dům fotka" };
            // saved keeps the path of the adapted set so the file can be read after the window is
            // disposed.
            string message = null, saved;
            using (MainWindow w = new MainWindow())
            {
                Assert.True(w.Get<ProgressBar>("tsAdaptationProgress").Visible);
                // Each line has four words, so five lines complete a cycle. The cycles end at i =
                // 4, 9 and 14.
                for (int i = 0; i < 15; i++)
                {
                    // Only the last cycle ends with a message, so the catcher is registered just
                    // before it.
                    if (i == 14) Ui.WhenMessage(m => message = m);
                    w.Say(string.Join(" ", lines[i % 5].Split(' ').Select(x => x + ":1")));
                    // The history gains one user line per utterance. Waiting also for recording to
                    // resume and adaptation to stop keeps the next Say from overlapping a running
                    // cycle.
                    MainWindow.WaitFor(() => w.Get<RichTextBox>("rbHistory").Lines.Count(l => l.StartsWith("Uživatel:")) == i + 1 && !w.Form.recordingPaused && !w.Form.adaptRunning);
                    // After the cycles ending at i = 4 and i = 9, i / 5 + 2 gives 2 and 3. The
                    // label reads "Adaptace 2/3", then "Adaptace 3/3".
                    if (i % 5 == 4 && i < 14) Assert.Equal("Adaptace " + (i / 5 + 2) + "/3", w.Get<Label>("tsAdaptationLabel").Text);
                }
                // After the third cycle the labeler's counter is 3, AdaptSet is cleared and the
                // progress bar is hidden.
                Assert.Equal(3, LvcsrAPI.LvcsrAPIWrapper.GetLabelerAdaptationIteration(0));
                Assert.StartsWith("Akustický model je již dostatečně zadaptován", message);
                Assert.False(Settings.Now.CurrentSettings.AdaptSet);
                Assert.False(w.Get<ProgressBar>("tsAdaptationProgress").Visible);
                saved = Path.Combine(Settings.Now.CurrentSettingsPath, "RecognitionSets", "companions.set");
            }
            // The set file is checked only after the using block, because it is written as the
            // window closes.
            Assert.Contains("Adapted=3", File.ReadAllText(saved));
        }

        [Fact]
        public void TheWindowIsNormalMaximizedOrFullScreen()
        {
            using (MainWindow w = new MainWindow())
            {
                // These window-size handlers are public on the form, so they are called directly
                // rather than through Call.
                w.Form.tsmWindowFullscreen_Click(null, EventArgs.Empty);
                // Without a window manager (Xvfb) the window state itself stays as the X server has it.
                Assert.Equal(FormBorderStyle.None, w.Form.FormBorderStyle);
                Assert.True(w.Get<ToolStripMenuItem>("tsmWindowFullscreen").Checked);
                w.Form.tsmWindowMax_Click(null, EventArgs.Empty);
                // Leaving full screen restores the sizable border and moves the check mark from
                // full screen to maximized.
                Assert.Equal(FormBorderStyle.Sizable, w.Form.FormBorderStyle);
                Assert.False(w.Get<ToolStripMenuItem>("tsmWindowFullscreen").Checked);
                Assert.True(w.Get<ToolStripMenuItem>("tsmWindowMax").Checked);
                w.Form.tsmWindowNormal_Click(null, EventArgs.Empty);
                Assert.True(w.Get<ToolStripMenuItem>("tsmWindowNormal").Checked);
            }
        }

        [Fact]
        public void DebugNotesShowTheEngineStatusAndAboutOpensFromTheMenu()
        {
            using (MainWindow w = new MainWindow())
            {
                RichTextBox notes = w.Get<RichTextBox>("notes");
                Assert.False(notes.Visible);
                // Ctrl+Alt+F10, passed to the form's key-up handler, shows the hidden notes.
                w.Call("foMain_KeyUp", null, new KeyEventArgs(Keys.F10 | Keys.Control | Keys.Alt));
                Assert.True(notes.Visible);
                // The notes list engine status bits, and bit 8 reads ON while recording runs.
                Assert.Contains("bit 8 - ON Záznam běží", notes.Text);

                bool about = false;
                // The handler closes About itself, so the modal call returns and the test goes on.
                Ui.WhenShown<foAbout>(f => { about = true; f.Close(); });
                w.Call("tsmAbout_Click", null, EventArgs.Empty);
                Assert.True(about);
            }
        }

        [Fact]
        public void ClosingSavesTheSettingsAndThePhotoList()
        {
            string user, cache;
            using (MainWindow w = new MainWindow())
            {
                w.WaitForPhoto();
                // Moving on to the second photo makes the saved list index 1.
                w.Call("buNextFoto_Click", null, EventArgs.Empty);
                // The volume is changed only in memory, so it can reach the file only through the
                // save done on closing.
                Settings.Now.CurrentSettings.lSoundVolume = 0.3f;
                user = Path.Combine(Settings.Now.CurrentSettingsPath, "settings.xml");
                cache = Path.Combine(Settings.DirCache, "files_DIR.xml");
            }
            Assert.Equal(0.3f, Universal.ObjectXmlSerializer<TSave_UserSettings>.Load(user).lSoundVolume);
            TSave_FileList list = Universal.ObjectXmlSerializer<TSave_FileList>.Load(cache);
            Assert.Equal(1, list.fileIndex);
            // The saved list keeps names relative to the photo folder, including the subfolder
            // with a backslash.
            Assert.Equal(new[] { "hrad.png", "výlet\\les.png" }, list.fileList.Select(p => p.name).ToArray());
        }
    }
}
