/*
 * Drives the main window through a conversation with a local Inamode server object and checks what
 * the server receives and what the window shows. Conversation starts the Hosts.InamodeStandIn
 * server, points the static InamodeClient at its port and hooks the form's private
 * incoming-message handler to the static event. It then turns on waiting for Inamode. The tests
 * read everything the server got through Log. Each Conversation must be disposed before the next
 * one, so that the shared static event loses this form's handler and the server stops.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Companions.Comunication;
using Xunit;

namespace Companions.Tests
{
    /// <summary>
    /// The main window talking to the Inamode stand-in on a loopback port, connected as the
    /// program's first start connects it.
    /// </summary>
    public sealed class Conversation : IDisposable
    {
        public readonly MainWindow Window = new MainWindow();
        /// <summary>
        /// Log takes a lock on this writer before reading it, so every reader of the received text
        /// must use the same lock.
        /// </summary>
        public readonly StringWriter Received = new StringWriter();
        public readonly Hosts.InamodeStandIn Server;
        private readonly InamodeClient.OnIncommingMessageDelegate handler;

        public Conversation()
        {
            Server = new Hosts.InamodeStandIn(Received);
            Server.Start(0);
            InamodeClient.Init("localhost", Server.Port);
            // The handler is private on the form, so it is bound by name through reflection.
            // Keeping the delegate in a field lets Dispose remove the same instance from the
            // static event.
            handler = (InamodeClient.OnIncommingMessageDelegate)Delegate.CreateDelegate(typeof(InamodeClient.OnIncommingMessageDelegate), Window.Form, "InamodeClient_OnIncommingMessage");
            InamodeClient.OnIncommingMessage += handler;
            Window.Get<ToolStripMenuItem>("tsmWaitForInamode").Checked = true;
        }

        public string Log
        {
            get { lock (Received) return Received.ToString(); }
        }

        public void Dispose()
        {
            Window.Dispose();
            // The event is static, so without this removal a later test's Conversation would still
            // deliver messages to this disposed form.
            InamodeClient.OnIncommingMessage -= handler;
            Server.Stop();
        }
    }

    /// <summary>
    /// Tests in the engine collection run one after another, because they share the static client,
    /// the settings and the engine.
    /// </summary>
    [Collection("engine")]
    public class InamodeTests
    {
        [Fact]
        public void PresencePhotoListAndTheUtteranceGoOutAndTheAnswerComesBack()
        {
            using (Conversation c = new Conversation())
            {
                c.Window.Form.SendSignInMessage();
                c.Window.Form.SendPhotoListMessage();
                // The messages reach the server apart from this thread, so the test polls until
                // the later photo list appears before it asserts on both messages.
                MainWindow.WaitFor(() => c.Log.Contains("eca_photo_list"));
                Assert.Contains("<message sender=\"companions\" receiver=\"eca\" counter=\"", c.Log);
                Assert.Contains("type=\"eca_presence\"><presence login=\"jan\"/></message>", c.Log);
                // The photo ids are paths relative to the photo folder, with a backslash before
                // the subfolder file.
                Assert.Contains("<photo_list count=\"2\"><photo photo_id=\"hrad.png\"/><photo photo_id=\"výlet\\les.png\"/></photo_list>", c.Log);

                c.Window.Say("dobrý den");
                // The system echo of the sentence appears first. Waiting also for
                // recordingPausedBySystem to clear makes sure the turn has ended before the log
                // and the history are read.
                MainWindow.WaitFor(() => c.Window.Get<RichTextBox>("rbHistory").Text.Contains("System: Říkáte: Dobrý den.") && !c.Window.Form.recordingPausedBySystem);
                // The utterance goes out as asr_nbest with the login and a single hypothesis,
                // capitalized and ending in a full stop, as it also appears in the history.
                Assert.Contains("type=\"asr_nbest\"><nbest login=\"jan\" time_begin=\"0\" time_end=\"", c.Log);
                Assert.Contains("<hypothesis rank=\"1\" text=\"Dobrý den.\"/></nbest>", c.Log);
                Assert.Contains("Uživatel: Dobrý den.", c.Window.Get<RichTextBox>("rbHistory").Text);
                Assert.Contains("Uživatel: Dobrý den.", File.ReadAllText(LogTalk.FileName));
                Assert.Equal("Uživatel říká", c.Window.Get<GroupBox>("groupBox2").Text);
            }
        }

        [Fact]
        public void PhotoChangeRequestsTurnThePhotosAndABadPayloadGivesTheMessage()
        {
            using (Conversation c = new Conversation())
            {
                Label index = c.Window.Get<Label>("lFotoIndex");
                c.Window.WaitForPhoto();
                c.Server.RequestPhotoChange("next");
                // A next request turns from photo 1 to 2 of 2. The window reports the change back
                // with initiator dm, the new index and the count.
                MainWindow.WaitFor(() => index.Text == "[2/2]" && c.Log.Contains("action=\"next\" login=\"jan\" photo_id=\"výlet\\les.png\" initiator=\"dm\" index=\"2\" count=\"2\""));
                // A jump request names its target by the photo id.
                c.Server.RequestPhotoChange("jump hrad.png");
                MainWindow.WaitFor(() => index.Text == "[1/2]");

                string message = null;
                Ui.WhenMessage(m => message = m);
                // An unknown id leaves the current photo in place and shows a message, which
                // Ui.WhenMessage catches.
                c.Server.RequestPhotoChange("jump neznámá");
                MainWindow.WaitFor(() => message != null);
                Assert.Equal("Bohužel fotografie s názvem 'neznámá' nebyla nalezena.", message);

                message = null;
                Ui.WhenMessage(m => message = m);
                // A payload without the expected content fails to parse. The message quotes the
                // payload, and the shown photo stays at 1 of 2.
                c.Server.Send("dm", "eca_photo_change_request", "<photo/>");
                MainWindow.WaitFor(() => message != null);
                Assert.StartsWith("Chyba pri parsovani Payloadu\r\n<photo />", message);
                Assert.Equal("[1/2]", index.Text);
            }
        }
    }
}
