/*
 * Helpers drive modal WinForms dialogs from inside their own message loop, and tests use them on
 * the name dialog, the about box and sound device selection. Ui.WhenShown starts a 50 ms WinForms
 * timer before the blocking call that opens a dialog. The timer ticks on the UI thread's message
 * loop, so it keeps firing inside the modal loop and acts on the first matching visible form.
 * WhenMessage builds on it to read and answer a message box. SoundDeviceTests writes a device list
 * to a file named by COMPANIONS_DEVICES for each test and deletes it in Dispose; tests read this
 * list and append to it to change the devices.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using cz.jaldefen.drariza.LVCSR.API;
using LVCSRDiktat;
using Xunit;

namespace Companions.Tests
{
    /// <summary>
    /// Acts on a modal dialog of type T once it is shown.
    /// </summary>
    public static class Ui
    {
        /// <summary>
        /// Must be called before the blocking ShowDialog or Show call. The action runs once, on the
        /// first tick that finds a visible form of type T that aWhich accepts.
        /// </summary>
        public static void WhenShown<T>(Action<T> aAction, Func<T, bool> aWhich = null) where T : Form
        {
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                // Visible skips forms created but not yet shown; aWhich picks between several open
                // forms of the same type, such as a reopened activation dialog.
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (aWhich == null || aWhich(f)));
                if (form == null) return;
                // The timer stops before aAction runs, because aAction may block in a nested modal
                // loop while the timer would keep ticking.
                timer.Stop();
                aAction(form);
            };
            timer.Start();
        }

        /// <summary>
        /// Reads the text of the next message box and answers it.
        /// </summary>
        public static void WhenMessage(Action<string> aRead, DialogResult aAnswer = DialogResult.OK)
        {
            WhenShown<Form>(f =>
            {
                // The text comes from the nonpublic instance field msgbox_text of the form whose
                // type name is MessageBoxForm.
                aRead((string)f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f));
                // Setting DialogResult on a modal form closes it with that result, which is what
                // the message box call then returns.
                f.DialogResult = aAnswer;
            }, f => f.GetType().Name == "MessageBoxForm");
        }

        public static C Find<C>(Control aForm, string aName) where C : Control
        {
            // Searches all descendants and takes the first match; Find returns an empty array when
            // no control has that name, so indexing it throws, and the cast throws on a control of
            // another type.
            return (C)aForm.Controls.Find(aName, true)[0];
        }
    }

    [Collection("engine")]
    public class DialogTests
    {
        [Fact]
        public void DialogReturnsTheTextOnOkAndNullOnStorno()
        {
            Ui.WhenShown<foDialog>(f =>
            {
                // OK starts enabled because the initial text passed below is not empty; clearing
                // the text disables it.
                Assert.True(Ui.Find<Button>(f, "buOK").Enabled);
                Ui.Find<TextBox>(f, "tMain").Text = "";
                Assert.False(Ui.Find<Button>(f, "buOK").Enabled);
                Ui.Find<TextBox>(f, "tMain").Text = "Jan";
                Ui.Find<Button>(f, "buOK").PerformClick();
            });
            // Show blocks until the dialog closes, and OK makes it return the typed text rather
            // than the initial one.
            Assert.Equal("Jan", foDialog.Show(null, "Jméno:", "Uživatel", "staré", false, false));

            Ui.WhenShown<foDialog>(f => Ui.Find<Button>(f, "buStorno").PerformClick());
            // Storno gives null, not the initial text.
            Assert.Null(foDialog.Show(null, "Jméno:", "Uživatel", "staré", false, false));
        }

        [Fact]
        public void AboutShowsTheProductAndTheVersionsOfTheProgramAndTheEngine()
        {
            string product = null, version = null;
            Ui.WhenShown<foAbout>(f =>
            {
                product = Ui.Find<Label>(f, "lProductName").Text;
                version = Ui.Find<Label>(f, "lVersion").Text;
                // Closing the modal form ends the ShowDialog call below.
                f.Close();
            });
            using (foAbout about = new foAbout()) about.ShowDialog(null, null, PictureBoxSizeMode.Normal, true);
            Assert.Equal("Companions", product);
            // The version label carries the build date, taken from the assembly file's last write
            // time and formatted day.month.year.
            string built = File.GetLastWriteTime(typeof(foAbout).Assembly.Location).ToString("dd.MM.yyyy");
            Assert.StartsWith("Verze " + Universal.AssemblyInfo.AssemblyVersion + " ze dne " + built + ",", version);
            // The label ends with the version of the loaded engine.
            Assert.EndsWith(", LVCSR 1.0.0.0 build 1", version);
        }
    }

    [Collection("engine")]
    public class SoundDeviceTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so each test starts from the four
        /// lines written below.
        /// </summary>
        private readonly string devices = Path.GetTempFileName();

        public SoundDeviceTests()
        {
            Environment.SetEnvironmentVariable("COMPANIONS_DEVICES", devices);
            // Each line holds a direction, a name and an optional flag, separated by tabs: a
            // default input, a second input, a default output and an inactive input.
            File.WriteAllText(devices, "in\tMikrofon\tdefault\nin\tUSB mikrofon\nout\tReproduktory\tdefault\nin\tOdpojený\tinactive\n");
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("COMPANIONS_DEVICES", null);
            File.Delete(devices);
        }

        [Fact]
        public void CheckDevicesFindsTheNamedAndTheDefaultDevices()
        {
            string input = "usb mikrofon", output = null;
            // Matching ignores case: "usb mikrofon" finds "USB mikrofon" at input index 1, and a
            // null output takes the default output at index 0. Changed stays false because the
            // named input exists.
            foSelectMic.ReturnedDevices res = foSelectMic.CheckDevices(null, ref input, ref output);
            Assert.Equal(1u, res.InDevice);
            Assert.Equal(0u, res.OutDevice);
            Assert.False(res.Changed);
            // With true, the inactive input is left out, giving two names; with false, all three
            // inputs are counted.
            Assert.Equal(new[] { "Mikrofon", "USB mikrofon" }, foSelectMic.GetAllDevices(foSelectMic.DeviceType.IN, true).ConvertAll(d => d.Name).ToArray());
            Assert.Equal(3, foSelectMic.GetAllDevices(foSelectMic.DeviceType.IN, false).Count);
        }

        [Fact]
        public void CheckDevicesWaitsUntilTheMissingDeviceIsPluggedIn()
        {
            // "Sluchátka" is not in the list, so CheckDevices shows a wait form and blocks until
            // the device appears.
            string input = "Sluchátka", output = null;
            string waitText = null;
            bool closedOnItsThread = false;
            Ui.WhenShown<Form>(f =>
            {
                waitText = f.Controls.OfType<Label>().First().Text;
                // Inside FormClosing, InvokeRequired is false only on the form's own thread, which
                // the assertion below requires.
                f.FormClosing += delegate { closedOnItsThread = !f.InvokeRequired; };
                // Appending the device ends the wait. It becomes the fourth input line, so its
                // index is 3, and the inactive device still counts toward that index.
                File.AppendAllText(devices, "in\tSluchátka\n");
            });
            foSelectMic.ReturnedDevices res = foSelectMic.CheckDevices(null, ref input, ref output);
            Assert.Equal("Připojte vstupní zvukové zařízení Sluchátka ...", waitText);
            Assert.True(closedOnItsThread);
            Assert.Equal(3u, res.InDevice);
        }

        [Fact]
        public void TheDialogReturnsTheChosenDevices()
        {
            string input = null, output = "Reproduktory";
            Ui.WhenShown<foSelectMic>(f =>
            {
                Assert.Equal("Reproduktory", Ui.Find<ComboBox>(f, "cbOutputDevices").SelectedItem.ToString());
                // As the assertions show, entry 0 of a combo maps to null, so input entry 2 is the
                // second device, "USB mikrofon", and output entry 0 returns a null output.
                Ui.Find<ComboBox>(f, "cbInputDevices").SelectedIndex = 2;
                Ui.Find<ComboBox>(f, "cbOutputDevices").SelectedIndex = 0;
                Ui.Find<Button>(f, "buOK").PerformClick();
            });
            using (foSelectMic dialog = new foSelectMic()) Assert.Equal(DialogResult.OK, dialog.ShowDialog(null, ref input, ref output));
            Assert.Equal("USB mikrofon", input);
            Assert.Null(output);
        }

        [Fact]
        public void CancellingTheDevicesAtTheStartClosesTheWindowBeforeTheEngineStarts()
        {
            // A missing input device at startup makes MainWindow show a plain Form whose cancel
            // button leads to foSelectMic.
            Settings.Now.deviceInput = "Sluchátka";
            Ui.WhenShown<Form>(f =>
            {
                // Armed before the cancel click, because that click opens foSelectMic modally.
                Ui.WhenShown<foSelectMic>(g => Ui.Find<Button>(g, "buStorno").PerformClick());
                f.CancelButton.PerformClick();
            }, f => f.GetType() == typeof(Form));
            // Cleared so the assertion below can show whether the set was read.
            LvcsrAPI.currentSetInfo = null;
            using (MainWindow w = new MainWindow(false))
            {
                BackgroundWorker init = w.Get<BackgroundWorker>("bwInitialize");
                // Waits until the window is disposed and its initialization worker has finished.
                MainWindow.WaitFor(() => w.Form.IsDisposed && !init.IsBusy);
                // Reset before the assertion so a failure does not leave the missing device set
                // for later tests.
                Settings.Now.deviceInput = null;
                // The set is read just before the engine is initialized.
                Assert.Null(LvcsrAPI.currentSetInfo);
            }
        }
    }
}
