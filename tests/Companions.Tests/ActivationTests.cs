/*
 * Tests activation and the update check against a local HTTP server that the program reaches by
 * pointing Settings.Now.proxy at it. ActivationServer creates a temporary folder holding an update
 * file, starts the server, sets the proxy and sets foActivation's POST parameter hook, and Dispose
 * undoes these. The activation test drives the dialogs through nested Ui.WhenShown handlers. Each
 * handler is armed before the click that opens the next modal dialog, and the test checks the
 * collected texts, the server's requests and the stored settings afterwards. The update test runs
 * the menu check against a server reporting the current version, then a newer one, then against an
 * unreachable proxy.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Hosts;
using LVCSRDiktat;
using Xunit;

namespace Companions.Tests
{
    /// <summary>
    /// The activation and update server stand-in, reached through the program's proxy setting.
    /// </summary>
    public sealed class ActivationServer : IDisposable
    {
        /// <summary>
        /// A GUID in the name gives each instance its own folder, so Dispose deletes only what this
        /// instance created.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "companions-www-" + Guid.NewGuid());
        public readonly HttpStandIn Server;

        public ActivationServer(string aVersion)
        {
            Directory.CreateDirectory(Folder);
            // The content "update" is what the download test later reads back from
            // Settings.DirUpdate.
            File.WriteAllText(Path.Combine(Folder, HttpStandIn.UPDATE_FILE), "update");
            Server = new HttpStandIn(Folder, aVersion, null);
            // The server starts with port 0, and the port it actually listens on is read from
            // Server.Port on the next line.
            Server.Start(0);
            Settings.Now.proxy = "http://localhost:" + Server.Port + "/";
            // Sets the static hook that foActivation uses to get its POST parameters, so the body
            // is built by Activate.FillPostParams; the request assertion in the activation test
            // matches that body.
            foActivation.GetPostParams = new FillPostParamsDelegate(Activate.FillPostParams);
        }

        public void Dispose()
        {
            // The proxy is cleared first, so the settings no longer point at the port once the
            // server stops.
            Settings.Now.proxy = null;
            Server.Stop();
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// Tests in the same xUnit collection never run in parallel; these share Settings.Now, the
    /// proxy and static engine state.
    /// </summary>
    [Collection("engine")]
    public class ActivationTests
    {
        [Fact]
        public void ActivationIsRefusedOnlineByTheServerAndOfflineByTheEngine()
        {
            using (ActivationServer www = new ActivationServer("1.0.0.0+1"))
            {
                // With no stored product number, the dialog opens showing its empty-number
                // message, which is read into empty before any click.
                Settings.Now.pchProductNumber = null;
                string empty = null, online = null, offline = null, confirmation = null;
                // Each refusal is read on the next turn of the dialog's message loop, so the dialog
                // is still open then.
                Ui.WhenShown<foActivation>(f =>
                {
                    empty = f.rbError.Text;
                    Ui.Find<TextBox>(f, "tProductNumber").Text = "ABC-123";
                    Ui.Find<Button>(f, "buOK").PerformClick();
                    // This handler matches the same form f again, through the g == f predicate, on
                    // a later timer tick, after the online refusal is shown.
                    Ui.WhenShown<foActivation>(g =>
                    {
                        online = f.rbError.Text;
                        // Armed before buOffline is clicked, because that click opens the offline
                        // dialog modally and does not return until it closes.
                        Ui.WhenShown<foOfflineActivation>(o =>
                        {
                            confirmation = Ui.Find<TextBox>(o, "tConfirmationNumber").Text;
                            Ui.Find<TextBox>(o, "tRegistrationNumber").Text = "1234-5678";
                            // The generated confirmation number is read before the registration
                            // number is entered; the engine refuses that registration, which
                            // produces the offline message.
                            o.AcceptButton.PerformClick();
                        });
                        Ui.Find<Button>(f, "buOffline").PerformClick();
                        Ui.WhenShown<foActivation>(h =>
                        {
                            offline = f.rbError.Text;
                            // Cancelling closes the activation dialog, which ends ActivateSet with
                            // false.
                            Ui.Find<Button>(f, "buStorno").PerformClick();
                        }, h => h == f);
                    }, g => g == f);
                });

                // ActivateSet stays in the dialog's modal loop while the handlers armed above
                // drive it, and returns only after buStorno.
                Assert.False(Activate.ActivateSet(null, Path.Combine(Settings.DirMain, "companions.set")));
                Assert.Equal("Prosím zadejte licenční číslo.", empty);
                Assert.Equal("licence Licenční číslo ABC-123 nebylo přijato.\r\nTento server aktivaci vždy odmítá.", online);
                Assert.Matches("^[0-9]{4}-[0-9]{4}$", confirmation);
                Assert.StartsWith("Nepodařilo se aktivovat komplet. Pokud jste stáhli novou verzi", offline);
                // The request line carries the absolute URL because it went through the proxy
                // rather than directly to a host.
                Assert.Contains(www.Server.Requests, r => r.StartsWith("POST http://www.activation-server.example/reg/aktivace/ action%5bpy-activate%5d=1&regname=Companions&confnum="));
                // The typed number is stored although activation failed, while the registration
                // number stays null.
                Assert.Equal("ABC-123", Settings.Now.pchProductNumber);
                Assert.Null(Settings.Now.pchRegistrationNumber);
            }
        }

        [Fact]
        public void TheUpdateCheckAnswersOkOrDownloadAndAnUnreachableServerGivesTheError()
        {
            using (MainWindow w = new MainWindow())
            {
                string message = null;
                Action check = () =>
                {
                    // Armed before each check because the message box is modal inside
                    // checkUpdate_DoWork; answering No declines any offered download.
                    Ui.WhenMessage(m => message = m, DialogResult.No);
                    // Runs the worker's DoWork handler directly on this thread, with "menu" as its
                    // argument.
                    w.Call("checkUpdate_DoWork", null, new DoWorkEventArgs("menu"));
                };
                // The server reports the program's own version, so the check finds nothing newer.
                using (new ActivationServer(Universal.AssemblyInfo.AssemblyVersion + "+1"))
                {
                    check();
                    Assert.Equal("Používáte nejnovější dostupnou verzi programu.", message);
                }
                using (ActivationServer www = new ActivationServer("9.1.0.0+7"))
                {
                    check();
                    Assert.StartsWith("Je dostupná novější verze programu (9.1.0).", message);
                    // The check sends the running version in its request.
                    Assert.Contains(www.Server.Requests, r => r.Contains("version=" + Universal.AssemblyInfo.AssemblyVersion));

                    // Removing the update folder first means the read below can only succeed on a
                    // fresh download.
                    if (Directory.Exists(Settings.DirUpdate)) Directory.Delete(Settings.DirUpdate, true);
                    // The URL names the example host; the download reaches the local server only
                    // because www has set the proxy.
                    using (foUpdateDownload dialog = new foUpdateDownload()) Assert.Equal(DialogResult.OK, dialog.ShowDialog(w.Form, "http://www.activation-server.example/" + HttpStandIn.UPDATE_FILE, "9.1.0"));
                    Assert.Equal("update", File.ReadAllText(Path.Combine(Settings.DirUpdate, HttpStandIn.UPDATE_FILE)));
                }
                // After both servers are disposed, the proxy points at port 1 on localhost, so the
                // check cannot connect.
                Settings.Now.proxy = "http://localhost:1/";
                check();
                // The proxy is reset before the assertion, so a failing assertion does not leave
                // it set for later tests.
                Settings.Now.proxy = null;
                Assert.StartsWith("Nezdařilo se kontaktovat aktivační server.", message);
            }
        }
    }
}
