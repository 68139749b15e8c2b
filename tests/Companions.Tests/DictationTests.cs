/*
 * Starts the engine with the shipped companions.set the way the program does and puts an
 * LVCSRRichTextBox on a shown form. Speech is fed by appending lines to the file named by
 * LVCSR_SPEECH_FILE. The constructor needs its order: the variable and callbacks come before
 * LvcsrAPI.Initialize, and the form is shown before the box is initialized and its vocabularies
 * prepared. WaitFor pumps the message queue, so results delivered through the UI thread reach the
 * box while a test waits for a silence count.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using cz.jaldefen.drariza.LVCSR.API;
using cz.jaldefen.drariza.LVCSR.APITypes;
using LVCSRDiktat;
using Xunit;

namespace Companions.Tests
{
    /// <summary>
    /// The engine stand-in with the shipped set, started as the program starts it, and a dictation box on a form.
    /// </summary>
    public sealed class Dictation : IDisposable
    {
        public readonly string SpeechFile = Path.GetTempFileName();
        public readonly LVCSRHandlersHolder Holder = new LVCSRHandlersHolder();
        public readonly Form Form = new Form();
        public readonly LVCSRRichTextBox Box = new LVCSRRichTextBox();

        public Dictation()
        {
            // Set before the engine is initialized below.
            Environment.SetEnvironmentVariable("LVCSR_SPEECH_FILE", SpeechFile);
            // The callbacks are created before Holder.getHandlers is passed to the engine.
            Holder.InitCallbacks();
            LvcsrAPI.Initialize(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "companions.set"), Holder.getHandlers, new tLVCSRSettings(), true, "Tester", "", "", LVCSR_Constants.SOURCE_SOUND);
            Box.Dock = DockStyle.Fill;
            Form.Controls.Add(Box);
            Form.Show();
            Box.Initialize(Holder, new MemoryStream());
            Box.PrepareVocabularies(null, null, null);
        }

        public void Say(string aLine)
        {
            // Each line is one utterance; the newline ends it.
            File.AppendAllText(SpeechFile, aLine + "\n");
        }

        /// <summary>
        /// One utterance dictated into the box, recording from its start to its silence.
        /// </summary>
        public void Dictate(string aLine)
        {
            int silences = 0;
            // Returning false here, as in the dictation test, lets the box handle the silence
            // normally.
            Box.SilenceTresholdReached += delegate (ref LvcsrResponse r) { silences++; return false; };
            Box.RecordingStarted();
            LvcsrAPI.StartRecording(Path.GetTempPath(), new int[2], false, null);
            Say(aLine);
            // Exactly one silence marks the end of this single utterance.
            WaitFor(() => silences == 1);
            LvcsrAPI.StopRecording(false);
        }

        /// <summary>
        /// Polls every 10 ms and pumps messages, so UI-thread callbacks and Ui.WhenShown timers
        /// run. After 20000 ms it fails with "timed out"; subtracting TickCount values stays
        /// correct even when the counter wraps.
        /// </summary>
        public static void WaitFor(Func<bool> aCondition)
        {
            int start = Environment.TickCount;
            while (!aCondition())
            {
                Assert.True(Environment.TickCount - start < 20000, "timed out");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public void Dispose()
        {
            // The engine is shut down before the form and box it reports to are disposed.
            LvcsrAPI.DeInitialize();
            Form.Dispose();
            File.Delete(SpeechFile);
        }
    }

    [Collection("engine")]
    public class DictationTests
    {
        [Fact]
        public void TwoUtterancesAreDictatedIntoTheText()
        {
            using (Dictation d = new Dictation())
            {
                int silences = 0;
                d.Box.SilenceTresholdReached += delegate (ref LvcsrResponse r) { silences++; return false; };
                d.Box.RecordingStarted();
                LvcsrAPI.StartRecording(Path.GetTempPath(), new int[2], false, null);
                d.Say("dobrý den");
                Dictation.WaitFor(() => silences == 1);
                d.Say("to je krásná fotka");
                // Both utterances come from one recording, so the silence count reaches 2 without
                // restarting.
                Dictation.WaitFor(() => silences == 2);
                LvcsrAPI.StopRecording(false);

                // Each utterance becomes a capitalized sentence with a full stop and a line break;
                // \r is removed so only \n separates them.
                Assert.Equal("Dobrý den.\nTo je krásná fotka.\n", d.Box.Text.Replace("\r", ""));
                Assert.Equal(new[] { "dobrý", "den", "to", "je", "krásná", "fotka" }, d.Box.finalWords.ConvertAll(w => w.chWord).ToArray());
                // Each word keeps the path of the recording it came from.
                Assert.True(File.Exists(d.Box.finalWords[0].sSource));
            }
        }
    }
}
