/*
 * A user-selection dialog: ShowDialog(Form, bool) reads one settings.xml per subdirectory of
 * Settings.DirSettings into list rows, adds a trailing "< nový >" placeholder row and preselects
 * the current user. Picking a row either shows that user's details read-only or, for the
 * placeholder, unlocks the fields so buAddUser_Click can write a new settings.xml and insert the
 * user before the placeholder. buOK_Click, reached by the OK button, double-click, Enter or the
 * auto-select path, stores the outgoing user's settings and loads the chosen user's settings into
 * Settings.Now. Each user row's sub-items hold display name, directory, first name, surname, login
 * and sex, in that order.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Drawing;
using Universal;
using LVCSRDiktat;
using cz.jaldefen.drariza.LVCSR.API;

namespace LVCSRDiktat
{
    public partial class foUser : BaseForm
    {
        Form fOwner;
        public bool mustSelect = false;

        /// <summary>
        /// Icon index 0 is what marks a row as an existing user, because AddUserToList gives every
        /// user row ImageIndex 0 and the placeholder keeps the default -1.
        /// </summary>
        public foUser()
        {
            InitializeComponent();
            // On OS versions at or above 5.1 the 32-bit icon is used; otherwise a 256-colour icon
            // with white as its transparent colour.
            if (Environment.OSVersion.Version.CompareTo(new Version(5, 1, 0, 0)) >= 0)
                imageList.Images.Add(Companions.Properties.Resources.Users_16);
            else
                imageList.Images.Add(Companions.Properties.Resources.Users_16_256, Color.White);
            // Overrides the designer's SmallIcon view; column 0 is sized to the list's width in
            // foUser_Load and foUser_Resize.
            listUsers.View = View.Details;
            this.BackColor = Companions.foMain.mainForm.BackColor;
            listUsers.BackColor = ControlPaint.Light(this.BackColor);
            tFirstName.BackColor = ControlPaint.Light(this.BackColor);
            tSurname.BackColor = tFirstName.BackColor;
            tSex.BackColor = tFirstName.BackColor;
            tLogin.BackColor = tFirstName.BackColor;
        }

        /// <summary>
        /// Called by the list on selection change and directly by ShowDialog with the row as
        /// sender, since selection events may not fire before the form is shown.
        /// </summary>
        private void listUsers_SelectedIndexChanged(object sender, EventArgs e)
        {
            ListViewItem selUser;
            if (sender is ListViewItem)
                selUser = (ListViewItem)sender;
            else
            {
                // With nothing selected the fields are cleared but their Enabled state is left
                // unchanged.
                if (listUsers.SelectedItems.Count == 0)
                {
                    tFirstName.Text = "";
                    tSurname.Text = "";
                    tLogin.Text = "";
                    // On a DropDownList combo, setting Text selects the matching item.
                    tSex.Text = "Muž";
                    return;
                }
                selUser = listUsers.SelectedItems[0];
            }
            bool bEnable = true;
            if (selUser.ImageIndex == 0)
                bEnable = false;
            tFirstName.Enabled = bEnable;
            tSurname.Enabled = bEnable;
            tLogin.Enabled = bEnable;
            tSex.Enabled = bEnable;
            // An existing user is shown read-only from sub-items 2 to 5; the placeholder gets
            // empty, editable fields, focus on the first name, and an enabled Add button.
            if (selUser.ImageIndex == 0)
            {
                tFirstName.Text = selUser.SubItems[2].Text;
                tSurname.Text = selUser.SubItems[3].Text;
                tLogin.Text = selUser.SubItems[4].Text;
                tSex.Text = selUser.SubItems[5].Text;
                buAddUser.Enabled = false;
            }
            else
            {
                tFirstName.Text = "";
                tSurname.Text = "";
                tLogin.Text = "";
                tSex.Text = "Muž";
                tFirstName.Select();
                buAddUser.Enabled = true;
            }
            if (listUsers.SelectedIndices.Count > 0)
                listUsers.EnsureVisible(listUsers.SelectedIndices[0]);
        }

        private void buOK_Click(object sender, EventArgs e)
        {
            // buOK has no DialogResult of its own: the dialog stays open unless the switch reaches
            // the OK assignment below.
            DialogResult = DialogResult.None;

            // A ListViewItem sender comes from the auto-select path in ShowDialog; any other
            // sender uses the current selection and quietly ignores the placeholder row.
            ListViewItem selUser = null;
            if (sender is ListViewItem)
                selUser = (ListViewItem)sender;
            else
            {
                if (listUsers.SelectedItems.Count == 0)
                    return;
                if (listUsers.SelectedItems[0].ImageIndex == -1)
                    return;
                selUser = listUsers.SelectedItems[0];
            }

            // Both buttons stay disabled while settings load and are re-enabled in finally,
            // whatever the outcome.
            buOK.Enabled = false;
            buStorno.Enabled = false;
            try
            {
                // The outgoing user's settings are saved only while the recognizer is running,
                // before Settings.Now is switched.
                if (LvcsrAPI.LVCSRStarted)
                {
                    Settings.SavePermaSettings();
                    if (Settings.Now.CurrentSettings != null)
                    {
                        foSettings.SaveSettings();
                    }
                }
                // A load failure here goes to the outer catch, so Settings.Now is untouched and
                // the user is reported as unchanged.
                TSave_UserSettings settings = Universal.ObjectXmlSerializer<TSave_UserSettings>.Load(selUser.SubItems[1].Text + Path.DirectorySeparatorChar + "settings.xml");
                try
                {
                    // If anything after this point throws, the assignments already made stay in
                    // place but DialogResult stays None, so the dialog remains open.
                    Settings.Now.CurrentSettings = settings;
                    Settings.Now.CurrentSettingsPath = selUser.SubItems[1].Text + Path.DirectorySeparatorChar;
					Settings.Now.CurrentSettingsName = selUser.SubItems[0].Text;

                    bool bdShowValue = false;
                    #region toto je Magicka Restoration. Kapmu z toho levou půlku...!
                    // Looks for a public instance method named debugInfoShow on the main form and
                    // calls it with false, keeping its bool result; if no such method exists,
                    // bdShowValue stays false and the second loop does nothing.
                    foreach (var meme in Companions.foMain.mainForm.GetType().FindMembers(System.Reflection.MemberTypes.Method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public, null, null))
                    {
                        if (meme.Name == "debugInfoShow")
                            bdShowValue = (bool)Companions.foMain.mainForm.GetType().InvokeMember("debugInfoShow",
                                                       System.Reflection.BindingFlags.Instance |
                                                       System.Reflection.BindingFlags.Public |
                                                       System.Reflection.BindingFlags.InvokeMethod,
                                                       null, Companions.foMain.mainForm, new object[] { false });
                    }
                    #endregion
                    Settings.Now.CurrentSettings.LoadParams();
                    // The method is called again with true after LoadParams only if the first call
                    // returned true.
                    if (bdShowValue)
                        foreach (var meme in Companions.foMain.mainForm.GetType().FindMembers(System.Reflection.MemberTypes.Method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public, null, null))
                        {
                            if (meme.Name == "debugInfoShow")
                                Companions.foMain.mainForm.GetType().InvokeMember("debugInfoShow",
                                                       System.Reflection.BindingFlags.Instance |
                                                       System.Reflection.BindingFlags.Public |
                                                       System.Reflection.BindingFlags.InvokeMethod,
                                                       null, Companions.foMain.mainForm, new object[] { true });
                        }

                    // When reached from ShowDialog before the form is shown, this value is what
                    // ShowDialog returns; on the open modal form it closes the dialog.
                    DialogResult = DialogResult.OK;
                }
                catch (Exception oe)
                {
                    MessageBox.Show(this, Utils.GetExceptionForShowing(oe), "Nastala chyba při inicializaci nastavení uživatele.", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception oe)
            {
                MessageBox.Show(this, Utils.GetExceptionForShowing(oe), "Nastala chyba při načítání nastavení uživatele. Uživatel nebyl změněn.", MessageBoxButtons.OK, MessageBoxIcon.Error);
				Log.Error( selUser.SubItems[1].Text, oe );
            }
            finally
            {
                buOK.Enabled = true;
                buStorno.Enabled = true;
            }
        }

        private void listUsers_DoubleClick(object sender, EventArgs e)
        {
            // A null sender makes buOK_Click use the list's current selection.
            buOK_Click(null, null);
        }

        /// <summary>
        /// These overloads hide the inherited Show and ShowDialog and cause a compile error at any
        /// call site, so callers must use ShowDialog(Form, bool).
        /// </summary>
        [Obsolete("Použijte ShowDialog se správnými parametry", true)]
        public new DialogResult Show()
        {
            throw new NotImplementedException("Použijte ShowDialog se správnými parametry");
        }
        [Obsolete("Použijte ShowDialog se správnými parametry", true)]
        public new DialogResult Show(IWin32Window owner)
        {
            throw new NotImplementedException("Použijte ShowDialog se správnými parametry");
        }
        [Obsolete("Použijte ShowDialog se správnými parametry", true)]
        public new DialogResult ShowDialog()
        {
            throw new NotImplementedException("Použijte ShowDialog se správnými parametry");
        }
        [Obsolete("Použijte ShowDialog se správnými parametry", true)]
        public new DialogResult ShowDialog(IWin32Window owner)
        {
            throw new NotImplementedException("Použijte ShowDialog se správnými parametry");
        }
        public DialogResult ShowDialog(Form owner, bool aInit)
        {
            fOwner = owner;
            int iMyPos = -1;
            // Creates the settings root if needed, so GetDirectories never fails for a missing
            // folder.
            Directory.CreateDirectory(Settings.DirSettings);
            string[] spUserPaths = Directory.GetDirectories(Settings.DirSettings);
            // i counts only users actually added, so it equals the row index each user gets; this
            // relies on the list starting empty.
            int i = 0;

            foreach (string userPath in spUserPaths)
            {
                try
                {
                    if (!File.Exists(userPath + Path.DirectorySeparatorChar + "settings.xml")) // nemá uložená nastavení - je to systemový adresář
                        continue;
                    TSave_UserSettings userSettings = Universal.ObjectXmlSerializer<TSave_UserSettings>.Load(userPath + Path.DirectorySeparatorChar + "settings.xml");
                    AddUserToList(userSettings, userPath);
                    // The match uses the same "first surname" string that buOK_Click stores as
                    // CurrentSettingsName, ignoring case; if several rows match, the last one
                    // wins.
                    if ((userSettings.sUserFirstName + " " + userSettings.sUserSurname).Equals(Settings.Now.CurrentSettingsName, StringComparison.CurrentCultureIgnoreCase))
                        iMyPos = i;
                    i++;
                }
                catch
                {
                    continue;
                }
            }

            ListViewItem newUserItem = new ListViewItem("< nový >");
            newUserItem.ForeColor = Color.Gray;
            listUsers.Items.Add(newUserItem);
            // With no match, row 0 is selected: the first user or, with no users at all, the
            // placeholder. For example, with two users where the current one is second, iMyPos is
            // 1 and row 1 is selected.
            listUsers.Items[iMyPos == -1 ? 0 : iMyPos].Selected = true;
            listUsers_SelectedIndexChanged(listUsers.Items[iMyPos == -1 ? 0 : iMyPos], null);

            if (iMyPos != -1) // byl nalezen dříve přihlášený uživatel
            {
                // With aInit and AutoSelectLastUserSet, the last user is confirmed without showing
                // the dialog; if that fails, the dialog is shown as usual.
                if (aInit && Settings.Now.AutoSelectLastUserSet)
                {
                    buOK_Click(listUsers.Items[iMyPos], null);
                    if (DialogResult == DialogResult.OK)
                        return DialogResult;
                }
            }
            // An owner disposed in the meantime yields Cancel instead of showing a dialog with no
            // owner.
            if (owner.IsDisposed)
                return DialogResult.Cancel;
            return base.ShowDialog(owner);
        }

        private void listUsers_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                listUsers_DoubleClick(null, null);
                // Marking Enter as an input key keeps the list handling it rather than the form
                // processing it as a dialog key.
                e.IsInputKey = true;
            }
        }

        private void buAddUser_Click(object sender, EventArgs e)
        {
            // Only the trimmed values are checked; the untrimmed text is what gets stored.
            if (tSurname.Text.Trim().Equals("") || tFirstName.Text.Trim().Equals("") || tLogin.Text.Trim().Equals(""))
            {
                MessageBox.Show("Zadejte vaše jméno, příjmení a login.", "Přidat uživatele", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            try
            {
                TSave_UserSettings newUser = new TSave_UserSettings();
                newUser.sUserFirstName = tFirstName.Text;
                newUser.sUserSurname = tSurname.Text;
                newUser.sLogin = tLogin.Text;
                newUser.eSex = tSex.Text.Equals("Muž") ? TSave_UserSettings.Pohlavi.Muž : TSave_UserSettings.Pohlavi.Žena;
                newUser.GUID = Guid.NewGuid().ToString();
                // The folder name uses only first name and surname, so two users with different
                // logins but the same names share one folder and the second is rejected as
                // existing.
                string dir = Path.Combine(Settings.DirSettings, newUser.sUserFirstName + " " + newUser.sUserSurname);
                // The folder is created before the duplicate check, so it exists even when the add
                // is refused.
                Directory.CreateDirectory(dir);
                if (File.Exists(dir + Path.DirectorySeparatorChar + "settings.xml"))
                {
                    MessageBox.Show("Tento uživatel již existuje.", "Přidání uživatele", MessageBoxButtons.OK, MessageBoxIcon.Question);
                    return;
                }
                Universal.ObjectXmlSerializer<TSave_UserSettings>.Save(newUser, dir + Path.DirectorySeparatorChar + "settings.xml");
                // The placeholder is removed and added again after the new row, so it always stays
                // last; selecting the new row locks the fields through
                // listUsers_SelectedIndexChanged.
                listUsers.Items.RemoveAt(listUsers.Items.Count - 1);
                AddUserToList(newUser, dir).Selected = true;
                ListViewItem newUserItem = new ListViewItem("< nový >");
                newUserItem.ForeColor = Color.Gray;
                listUsers.Items.Add(newUserItem);
                buAddUser.Enabled = false;
            }
            catch (Exception oe)
            {
                MessageBox.Show(Utils.GetExceptionForShowing(oe), "Nepodařilo se vytvořit uživatele", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Log.Error(oe);
            }
        }

        private ListViewItem AddUserToList(TSave_UserSettings aSettings, string aUserDir)
        {
            // The order here sets the sub-item indexes that listUsers_SelectedIndexChanged and
            // buOK_Click read.
            string[] lvNames = { aSettings.sUserFirstName + " " + aSettings.sUserSurname,
                                 aUserDir,  
                                 aSettings.sUserFirstName,
                                 aSettings.sUserSurname,
                                 aSettings.sLogin,
                                 aSettings.eSex == TSave_UserSettings.Pohlavi.Muž ? "Muž" : "Žena" }; // pohlaví
            return listUsers.Items.Add(new ListViewItem(lvNames, 0));
        }

        /// <summary>
        /// The dialog supplies no grammar items.
        /// </summary>
        public override List<GrammarItem> GetGrammarItems()
        {
            return null;
        }

        private void foUser_Load(object sender, EventArgs e)
        {
            // With the header hidden, the single column is kept as wide as the list's client area,
            // here and on every resize.
            this.listUsers.Columns[0].Width = this.listUsers.ClientSize.Width;
        }

        private void foUser_Resize(object sender, EventArgs e)
        {
            this.listUsers.Columns[0].Width = this.listUsers.ClientSize.Width;

        }
    }
}
