/*
 * Tests the program start and the user dialog. StartTests resets the static state that a first
 * start finds, answers each dialog as it opens, and waits until the refused activation disposes
 * the form. UserTests drives foUser through its loop: first OK on the new-user entry, then failed
 * and successful adds, then selection, and a second run that selects the last user without showing
 * the dialog.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using cz.jaldefen.drariza.LVCSR.API;
using LVCSRDiktat;
using Xunit;

namespace Companions.Tests
{
    [Collection("engine")]
    public class StartTests
    {
        [Fact]
        public void TheFirstStartAsksForInamodeTheUserAndTheActivationAndEndsWhenItIsRefused()
        {
            using (new ActivationServer("1.0.0.0+1"))
            {
                // A Haptek version that passes the check, so the start gets on to the dialogs.
                Hosts.HaptekStandIn.Install("4.10", Path.GetTempPath());
                MainWindow.AddUser("Jan", "Novák", "jan", "");
                Settings.Now.CurrentSettingsName = "Jan Novák";
                // No product number is set, so the start asks for activation.
                Settings.Now.pchProductNumber = null;
                Universal.Log.ApplicationClosing = false;
                // The engine flag is reset so that the final assert shows the refused activation
                // ended the start before the engine began.
                LvcsrAPI.LVCSRStarted = false;
                string refused = null, end = null;
                Ui.WhenShown<foInamodeSettings>(f => f.AcceptButton.PerformClick());
                Ui.WhenShown<foActivation>(f =>
                {
                    Ui.Find<TextBox>(f, "tProductNumber").Text = "ABC-123";
                    // OK submits the number and it is refused. The refusal is read from rbError
                    // before Storno is pressed.
                    Ui.Find<Button>(f, "buOK").PerformClick();
                    refused = f.rbError.Text;
                    Ui.WhenMessage(m => end = m);
                    // The message catcher is registered before Storno, because Storno leads to the
                    // closing message.
                    Ui.Find<Button>(f, "buStorno").PerformClick();
                });
                foMain main = new foMain();
                main.Show();
                // The form disposes itself once activation is refused, so the test waits for that
                // rather than for a dialog result.
                MainWindow.WaitFor(() => main.IsDisposed);
                Assert.StartsWith("licence Licenční číslo ABC-123 nebylo přijato.", refused);
                Assert.Equal("Program nebyl aktivován.", end);
                Assert.False(LvcsrAPI.LVCSRStarted);
            }
        }
    }

    [Collection("engine")]
    public class UserTests
    {
        [Fact]
        public void AUserIsAddedThenSelectedAndTheLastUserIsSelectedAtStart()
        {
            using (MainWindow w = new MainWindow())
            {
                string empty = null, exists = null;
                Ui.WhenShown<foUser>(f =>
                {
                    Ui.Find<ListView>(f, "listUsers").Items.Cast<ListViewItem>().Last().Selected = true;
                    // OK on "< nový >" selects nobody: the dialog stays open for the next turn of its loop.
                    Ui.Find<Button>(f, "buOK").PerformClick();
                    // The filter g == f makes this handler fire only when the same dialog shows
                    // again, so the steps inside keep using f.
                    Ui.WhenShown<foUser>(g =>
                    {
                        Ui.WhenMessage(m => empty = m);
                        // Add with empty fields brings the empty-fields message.
                        Ui.Find<Button>(f, "buAddUser").PerformClick();
                        Ui.Find<TextBox>(f, "tFirstName").Text = "Eva";
                        Ui.Find<TextBox>(f, "tSurname").Text = "Malá";
                        Ui.Find<TextBox>(f, "tLogin").Text = "eva";
                        Ui.Find<ComboBox>(f, "tSex").Text = "Žena";
                        Ui.Find<Button>(f, "buAddUser").PerformClick();
                        Ui.WhenMessage(m => exists = m);
                        // The button is enabled again by hand, so the same user can be added a
                        // second time and bring the exists message.
                        Ui.Find<Button>(f, "buAddUser").Enabled = true;
                        Ui.Find<Button>(f, "buAddUser").PerformClick();
                        Ui.Find<Button>(f, "buOK").PerformClick();
                    }, g => g == f);
                });
                // With false the dialog opens, and the handlers above run inside ShowDialog.
                using (foUser dialog = new foUser()) Assert.Equal(DialogResult.OK, dialog.ShowDialog(w.Form, false));
                Assert.Equal("Zadejte vaše jméno, příjmení a login.", empty);
                Assert.Equal("Tento uživatel již existuje.", exists);
                Assert.Equal("eva", Settings.Now.CurrentSettings.sLogin);
                Assert.Equal(TSave_UserSettings.Pohlavi.Žena, Settings.Now.CurrentSettings.eSex);
                Assert.Equal("Eva Malá", Settings.Now.CurrentSettingsName);

                // At the next start the last user is selected without the dialog.
                using (foUser dialog = new foUser()) Assert.Equal(DialogResult.OK, dialog.ShowDialog(w.Form, true));
                Assert.Equal("Eva Malá", Settings.Now.CurrentSettingsName);
                // The main window re-initializes for a new user and makes its photo cache; this
                // test closes it before that.
                Directory.CreateDirectory(Settings.DirCache);
            }
        }
    }
}
