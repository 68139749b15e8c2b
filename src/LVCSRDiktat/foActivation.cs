/*
 * Runs licence activation for an opened set (a `.vdf` file) and for any extra licence requests the
 * caller supplies, as a modal dialog. `ShowDialog` first tries a silent online activation. It only
 * shows the form if that attempt fails. `buOK_Click` and `buOffline_Click` both drive the static
 * `CheckRegistration`, which may generate a confirmation number, call `Validate` to post to the
 * activation server, and finally calls `LvcsrAPI.TryActivate`. The fields hold the dialog's inputs
 * between these calls. The static `GetPostParams` delegate must be assigned before `ShowDialog` is
 * called.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Universal;
using cz.jaldefen.drariza.LVCSR.API;
using System.Net.NetworkInformation;

namespace LVCSRDiktat
{
	public class foActivation : BaseForm
	{
        /// <summary>
        /// Rich edit message id, sent once in the constructor to the result box.
        /// </summary>
        private const uint EM_SETLANGOPTIONS = 0x0478;

        /// <summary>
        /// Must be set by the caller before `ShowDialog`, which otherwise throws. It is invoked on
        /// every activation attempt, and the string from its `getPostParams()` becomes the
        /// program-version part of the note sent to the server.
        /// </summary>
        public static FillPostParamsDelegate GetPostParams;
        public bool mustSelect;
        string fVocFilePath;
        string fUserName;
        /// <summary>
        /// The same settings object passed to `ShowDialog`. `CheckRegistration` writes generated or
        /// received confirmation and registration numbers into it, and `buOK_Click` writes the user
        /// name.
        /// </summary>
        TSave_VocSettings fVocSettings;
        /// <summary>
        /// Extra activations checked after the main one, in list order. It is never null once
        /// `ShowDialog` has run, because a null argument becomes an empty list.
        /// </summary>
        List<Params> fMoreRequests;
        /// <summary>
        /// Set by each activation attempt and returned through `ShowDialog`'s out parameter. True
        /// means the confirmation or registration numbers changed and must be stored back.
        /// </summary>
        bool fVocSettingsChanged;

// -------------------------

        public foActivation()
        {
            InitializeComponent();
            // Sending `EM_SETLANGOPTIONS` with zero clears all language-option flags of the rich
            // text box before any message is written to it.
            Win32.SendMessage(rbError.Handle, EM_SETLANGOPTIONS, 0u, 0u);
        }

        /// <summary>
        /// Otevřít formulář aktivace slovníku. Má ověřit, zda jsou nastavené aktivační údaje správně,
        /// popř. zjistit aktivační údaje
        /// </summary>
        ///<param name="aVocFilePath">Plná cesta k souboru *.vdf kompletu (slovník nebo jazykový model)</param>
        /// <param name="aUserName">Jméno zákazníka, na které je vystavena licence (způsob nastavení viz aRegNameChangable)</param>
        /// <param name="aVocSettings">Údaje o kompletu (uložené v suboru *.vdf)</param>
        /// <param name="aVocSettingsChanged">Out parametr obasahuje změnu v Aktivačním kódu, pro udržaní konzistence.</param>
        /// <param name="aRegNameChangable">Povolit nastavit Aktivační jméno: 
        /// false = uživatel nemůže v dialogu zadávat jméno, předpokládá se hodnota v aUserName;
        /// true = uživatel může v dialogu zadat text v poli aktivačního jména</param>
        /// <param name="aMoreRequests">pokud je null, neřeší se, pokud ne, má se akceptovat zadaný seznam Params</param>
        /// <returns>DialogResult.OK pokud je aktivace v pořádku</returns>
        public System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.IWin32Window owner, string aVocFilePath, string aUserName, TSave_VocSettings aVocSettings, out bool aVocSettingsChanged, bool aRegNameChangable, List<Params> aMoreRequests)
        {
            // Checked before any control is filled, so a missing delegate fails fast instead of
            // inside the click handler.
            if (GetPostParams == null)
            {
                throw new Exception("Aktivace selhala: Není připojen delagát pro získání parametrů.");
            }
			fMoreRequests = aMoreRequests;
			if(fMoreRequests == null)
			{
				fMoreRequests = new List<Params>();
			}

			fVocFilePath = aVocFilePath;
            fUserName = Utils.RemoveDiacritics( aUserName ).Trim();
            // Example: a 150-character name is cut to its first 99 characters. A shorter name
            // passes unchanged, because `Math.Min` picks its own length.
            fUserName = fUserName.Substring(0, Math.Min(fUserName.Length, 99)); // jména delší než 100 znaků aktivační server neumí zpracovat
            fVocSettings = aVocSettings;
			// draw controls
			tRegName.Text = fUserName;
			tSet.Text = fVocSettings.Name;
			tProductNumber.Text = fVocSettings.pchProductNumber;
			// When the name is not changeable, the name field is both disabled and read-only, so
			// only the caller's name is ever used.
			tRegName.Enabled = aRegNameChangable;
			tRegName.ReadOnly = !aRegNameChangable;
			// zkusit aktivovat
			this.DialogResult = System.Windows.Forms.DialogResult.None;
			// Runs the OK handler without showing the form. If the stored numbers already activate
			// the set, the method returns OK and the user never sees the dialog.
			this.buOK_Click(null, null);
			if (this.DialogResult == System.Windows.Forms.DialogResult.OK)
			{
			    aVocSettingsChanged = fVocSettingsChanged;
			    return this.DialogResult;
			}
			// if doesn't succeeded activation then next try shows below controls
			base.ShowDialog(owner);
            // Reached after the modal loop ends, either through OK set by a successful click or
            // through Storno, whose button result is Cancel.
            aVocSettingsChanged = fVocSettingsChanged;

            // nedej bože, ale mohl by se vymazat py-activation-code ... a nikdo to nezachytit ...
            aVocSettings.pchProductNumber = tProductNumber.Text;
            return this.DialogResult;
        }

#region Nepouzitelna metoda ShowDialog
        /// <summary>
        /// `error: true` turns any call to these hiding overloads into a compile error, so callers
        /// cannot open the form without the activation parameters.
        /// </summary>
        [Obsolete("Použijte ShowDialog se správnými parametry", true)]
        public new System.Windows.Forms.DialogResult Show()
        {
            throw new NotImplementedException("Použijte ShowDialog se správnými parametry");
        }

        [Obsolete("Použijte ShowDialog se správnými parametry", true)]
        public new System.Windows.Forms.DialogResult Show(IWin32Window owner)
        {
            throw new NotImplementedException("Použijte ShowDialog se správnými parametry");
        }

        [Obsolete("Použijte ShowDialog se správnými parametry", true)]
        public new System.Windows.Forms.DialogResult ShowDialog()
        {
            throw new NotImplementedException("Použijte ShowDialog se správnými parametry");
        }

        [Obsolete("Použijte ShowDialog se správnými parametry", true)]
        public new System.Windows.Forms.DialogResult ShowDialog(IWin32Window owner)
        {
            throw new NotImplementedException("Použijte ShowDialog se správnými parametry");
        }
#endregion

        /// <summary>
        /// The Return key in the licence-number box runs the same activation as the OK button.
        /// </summary>
        private void tProductNumber_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // simulujeme stisk tlačítka
                buOK_Click(null, null);
                // následující stisk Return již nechceme dále předávat
                e.IsInputKey = true;
            }
        }

        /// <summary>
        /// Reakce na stisk tlačítka OK ve formuláři Aktivace. Na základě hodnot názvu a licenčních čísel
        /// se zjišťují aktivační údaje voláním API komponenty OnlineActivation.
        /// </summary>
        private void buOK_Click(object sender, EventArgs e)
        {
            // Reset first, so a failed attempt leaves the modal form open. Setting OK at the end
            // closes it.
            this.DialogResult = DialogResult.None;
			string aResult;
            // `buOffline_Click` passes the string "offline" as the sender so that its own
            // "verifying" message is not overwritten here.
            if( !"offline".Equals( sender ) )
            {
				rbError.Clear();
				rbError.AppendText("Připojování k aktivačnímu serveru ...");
            }
            //
            buOK.Enabled = false;
            buOffline.Enabled = false;
            buStorno.Enabled = false;
            Application.DoEvents();
            bool ok = true;
			// Main check: online, with the form's set file and delegate generating the
			// confirmation number, and `aIsLVCSR` true so the local `TryActivate` also runs.
			ok = CheckRegistration(fVocFilePath, Utils.RemoveDiacritics(tRegName.Text).Trim(), fVocSettings, out fVocSettingsChanged, out aResult, tProductNumber.Text, true, GetPostParams().getPostParams(), new GenerateConfirmationNumberDelegate(LvcsrAPI.GenerateConfirmationNumber), true);
			// další aktivace
			foreach( Params par in fMoreRequests )
			{
                Application.DoEvents();
                TSave_VocSettings frg = new TSave_VocSettings();
                frg.pchConfirmationNumber = par.pchConfirmationNumber;
                frg.pchRegistrationNumber = par.pchRegistrationNumber;
                bool fVocSettingsChanged2 = false;
                string aResult2 = "";
                bool ok2 = false;
                // Once any check has failed, later requests are not sent to the server. `ok2`
                // stays false, so their numbers are cleared below.
                if (ok)
                {
                    ok2 = CheckRegistration(null, Utils.RemoveDiacritics(tRegName.Text).Trim(), frg, out fVocSettingsChanged2, out aResult2, tProductNumber.Text, true, par.note, par.GenerateConfirmationNumberFunction, false);
                }
                ok = ok && ok2;
                fVocSettingsChanged = fVocSettingsChanged || fVocSettingsChanged2;
                if (ok2)
				{
				    par.pchConfirmationNumber = frg.pchConfirmationNumber;
				    par.pchRegistrationNumber = frg.pchRegistrationNumber;
				}
				else
				{
				    par.pchRegistrationNumber = null;
				    par.pchConfirmationNumber = null;
				}
				// Keeps the first non-empty message. Example: main check succeeds (empty message)
				// and the second extra fails; that failure text is the one shown.
				if ("".Equals(aResult))
				{
				    aResult = aResult2;
				}
			}
            //
			buOK.Enabled = true;
			buOffline.Enabled = true;
            buStorno.Enabled = true;
            if( ok )
            {
                // The cleaned name is saved only on success, so a failed attempt never changes the
                // stored user name.
                fVocSettings.pchUserName = Utils.RemoveDiacritics( tRegName.Text ).Trim();
                this.DialogResult = DialogResult.OK;
            }
            else
            {
				rbError.Clear();
                rbError.AppendText( aResult );
            }

        }

        private void buOffline_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.None;
            rbError.Clear();
			rbError.AppendText("Zjišťování údajů ...");
            buOK.Enabled = false;
            buOffline.Enabled = false;
            buStorno.Enabled = false;
            Application.DoEvents();
            bool ok = true;
            // Cleared so `CheckRegistration` always generates a fresh confirmation number for
            // offline entry.
            fVocSettings.pchConfirmationNumber = null;
			string aResult;
            // With `aOnlineActivation` false, `CheckRegistration` only checks the licence number
            // and generates confirmation numbers. It fails for DEMO licences and never contacts
            // the server.
            ok = CheckRegistration( fVocFilePath, 
                Utils.RemoveDiacritics(tRegName.Text).Trim(), 
                fVocSettings, out fVocSettingsChanged, 
                out aResult, tProductNumber.Text, 
                false, GetPostParams().getPostParams(), 
                new GenerateConfirmationNumberDelegate(LvcsrAPI.GenerateConfirmationNumber), 
                true);
			// další aktivace
			foreach( Params par in fMoreRequests )
			{
                Application.DoEvents();
                TSave_VocSettings frg = new TSave_VocSettings();
                frg.pchConfirmationNumber = par.pchConfirmationNumber;
                frg.pchRegistrationNumber = par.pchRegistrationNumber;
                bool fVocSettingsChanged2 = false;
                string aResult2 = "";
                bool ok2 = false;
                // Same chaining as in `buOK_Click`: after the first failure, later requests are
                // skipped and their numbers cleared.
                if (ok)
                {
                    ok2 = CheckRegistration(null, Utils.RemoveDiacritics(tRegName.Text).Trim(), frg, out fVocSettingsChanged2, out aResult2, tProductNumber.Text, false, par.note, par.GenerateConfirmationNumberFunction, false);
                }
                ok = ok && ok2;
                fVocSettingsChanged = fVocSettingsChanged || fVocSettingsChanged2;
                if (ok2)
				{
				    par.pchConfirmationNumber = frg.pchConfirmationNumber;
				    par.pchRegistrationNumber = frg.pchRegistrationNumber;
				}
				else
				{
				    par.pchRegistrationNumber = null;
				    par.pchConfirmationNumber = null;
				}
				if ("".Equals(aResult))
				{
				    aResult = aResult2;
				}
			}
			rbError.Clear();
			if (!ok)
			{
            	buOK.Enabled = true;
            	buOffline.Enabled = true;
            	buStorno.Enabled = true;
            	rbError.AppendText( aResult );
            }
            else
            {
            	bool ch = true;
				#region block zobrazovani instrukci offline aktivace a kontrola, zda jsou vyplneny vsechny vyzadovane aktivace ofline
				// One pass for the main set (i = 0) and one for each extra request
				// (`fMoreRequests[i-1]`). Example with two extras: the progress text reads
				// `[1/3]`, `[2/3]`, `[3/3]`. With none, no counter is shown.
				for (int i = 0; i < fMoreRequests.Count+1; i++)
				{
					rbError.Clear();
					rbError.AppendText("Offline aktivace"+(fMoreRequests.Count == 0 ? "" : " ["+(i+1)+"/"+(fMoreRequests.Count+1)+"]")+" ...");
					Application.DoEvents();
					foOfflineActivation off = new foOfflineActivation();
					// After the first dialog the user does not confirm, `ch` stays false and the
					// remaining dialogs are skipped, although the loop still runs to the end.
					if( ch )
					{
						if (i == 0)
						{
							// The offline dialog shows the name, confirmation number and licence
							// number. It writes the registration number the user types directly
							// into the settings field through `ref`.
							ch = ch && ( off.ShowDialog(this,  Utils.RemoveDiacritics(tRegName.Text).Trim(), fVocSettings.pchConfirmationNumber, tProductNumber.Text, ref fVocSettings.pchRegistrationNumber) == DialogResult.OK );
						}
						else
						{
							ch = ch && ( off.ShowDialog(this,  Utils.RemoveDiacritics(tRegName.Text).Trim(), fMoreRequests[i-1].pchConfirmationNumber, tProductNumber.Text, ref fMoreRequests[i-1].pchRegistrationNumber) == DialogResult.OK );
						}
					}
				}
				#endregion
				#region check registration
				rbError.Clear();
				buOK.Enabled = true;
				buOffline.Enabled = true;
				buStorno.Enabled = true;
				Application.DoEvents();
				// Buttons are re-enabled before the follow-up call, because `buOK_Click` disables
				// and re-enables them itself.
				if (ch)
				{
					rbError.Clear();
					rbError.AppendText("Ověřování aktivace ...");
					Application.DoEvents();
					// Now that the registration numbers are filled in and the licence is not DEMO,
					// `CheckRegistration` skips `Validate` and only runs the local `TryActivate`.
					// The changed flag is forced true so the typed numbers get stored.
					buOK_Click("offline", null);
					fVocSettingsChanged = true;
				}
				else
				{
					// With an empty licence number, `CheckRegistration` fails at its first check,
					// so the result box asks for the licence number. The user's text is then put
					// back.
					string old = tProductNumber.Text;
					tProductNumber.Text = "";
					buOK_Click(null, null);
					tProductNumber.Text = old;
				}
				#endregion
			}
        }

        /// <summary>
        /// Zkusí aktivovat kontaktováním aktvačního serveru.
        /// </summary>
        /// <returns>True v případě úspěchu, false při selhání spojení a nepodařené validaci</returns>
        public static bool Validate(string pchRegistrationName, string pchConfirmationNumber, string aProdNum, string aNote, out string aRegNum)
        {
            aRegNum = "";
			PostSubmitter post = new PostSubmitter();
			post.Url = "http://www.activation-server.example/reg/aktivace/";
            // A proxy is used only when one is configured and non-empty. Otherwise the request
            // goes directly.
            if (Settings.Now.proxy != null && !Settings.Now.proxy.Equals(""))
            {
                post.Proxy = new System.Net.WebProxy(Settings.Now.proxy);
            }
			post.Type = PostSubmitter.PostTypeEnum.Post; 
			post.PostItems.Add("action[py-activate]", "1");
			post.PostItems.Add("regname", pchRegistrationName); 
			post.PostItems.Add("confnum", pchConfirmationNumber); 
			post.PostItems.Add("prodnum", aProdNum); 
            string adapters = "";
            // Builds a list of Ethernet adapters that report a physical address and at least one
            // unicast address. Each entry is the physical address, " = ", its first unicast
            // address and " | ". This list is appended to the note.
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (adapter.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                {
                    PhysicalAddress add = adapter.GetPhysicalAddress();
                    if (add != null)
                    {
                        UnicastIPAddressInformationCollection uni = adapter.GetIPProperties().UnicastAddresses;
                        if (uni.Count >= 1)
                        {
                            adapters += add + " = " + uni[0].Address + " | ";
                        }
                    }
                }
            }

            aNote = aNote + " | " + adapters;
			post.PostItems.Add("note", aNote); 
			string response = "";
            try
            {
                response = post.Post();
            }
            catch (Exception exc)
            {
                aRegNum = "Nepodařilo se kontaktovat aktivační server. Jste připojeni k internetu?\r\n" + Utils.GetExceptionForShowing(exc);
				return false;
            }
			// The response's first line is the status code and the rest is the payload. Example:
			// "OK\nXYZ" gives code "OK" and `aRegNum` "XYZ". A response without a newline is
			// treated as "ERROR", and `Substring(0)` keeps the whole text as the message.
			int iEnter = response.IndexOf('\n');
			string code;
			if (iEnter == -1)
			{
				code = "ERROR";
			}
			else
			{
				code = response.Substring(0, iEnter);
			}
			response = response.Substring(iEnter + 1);
			if (!code.Equals("OK"))
			{
			    // The first word of an error payload selects the message. "general" is replaced by
			    // a prompt to check the licence number. Any other text is shown after
			    // reformatting.
			    int iSpace = response.IndexOf(' ');
			    string se = iSpace == -1 ? response : response.Substring(0, iSpace);
                if ("general".Equals(se))
                {
                    response = "Nepodařilo se aktivovat komplet. Zkontrolujte, prosím, licenční číslo.";
                }
			    // Line breaks are removed first, so that only the `<br />` tags become line
			    // breaks. Runs of two or more spaces are then collapsed to one.
			    response = response.Replace("\r\n", "");
			    response = response.Replace("<br />", "\r\n");
			    response = System.Text.RegularExpressions.Regex.Replace(response, " [ ]+", " ");
			}
			aRegNum = response;
			return ("OK".Equals(code));
        }

        /// <summary>
        /// Ověření, že daný komplet (slovník nebo jazykový model) byl zaplacen a je daný uživatel oprávněn ho
        /// používat. Nestahují se data ze slovníku. Interní pouze na základě licenčních dat uložených
        /// u slovníku a uživatele (jména).
        /// </summary>
        /// <param name="aVocFilePath">Plná cesta k *.vdf komplektu</param>
        /// <param name="userName">Jméno zákazníka</param>
        /// <param name="vocSettings">Aktivační data</param>
        /// <param name="aVocSettingsChanged">true = v některých hodnotách se museli provést nějaké změny,
        /// a proto je třeba hodnoty ve vocSettings.pchConfirmationNumber a vocSettings.pchRegistrationNumber
        /// uložit do odpovídající vdf databáze!</param>
        /// <param name="aMessage">Zpráva o výsledku nebo chybě s uživatelsky přítupnou informací</param>
        /// <param name="aProductNumber">Číslo produktu (pchProductNumber tabulky TVocSettings)</param>
        /// <param name="aOnlineActivation">true = volat online web.service pro aktivaci;
        /// false = pouze offline verifikace</param>
        /// <param name="aProgramVersion">Název a/nebo verze programu (práce) - ukládá se spolu aktivací kompletu</param>
        /// <param name="aGenerateConfirmationNumber">Delegát metody zajišťující vygenerování aktivačního
        /// kódu (confirmation number)</param>
        /// <param name="aIsLVCSR">zda je ověřovaný otevřený komplet slovník, nebo jazykový model</param>
        /// <returns>True, pokud je komplet uživatelem uložený aktivován, jinak false</returns>
        /// <remarks>volat po přečtění aktivačních údajů z vdf</remarks>
        public static bool CheckRegistration(string aVocFilePath, string userName, TSave_VocSettings vocSettings,
            out bool aVocSettingsChanged, out string aMessage,
            string aProductNumber, bool aOnlineActivation, string aProgramVersion,
            GenerateConfirmationNumberDelegate aGenerateConfirmationNumber, bool aIsLVCSR)
        {
            // Outputs start empty and false, so every early return leaves them defined.
            aMessage = "";
            aVocSettingsChanged = false;

            string regName = userName;
			string prodNum = aProductNumber;
            string confNum = vocSettings.pchConfirmationNumber;
            string regNum = vocSettings.pchRegistrationNumber;
            if (prodNum == null || prodNum.Equals(""))
            {
                aMessage = "Prosím zadejte licenční číslo.";
                return false;
            }
			// A confirmation number is generated only when none is stored. It comes from the
			// delegate, given the file path (null for extra requests) and the name, and is written
			// back with the changed flag set.
			if( confNum == null )
			{
                try
                {
					confNum = aGenerateConfirmationNumber(aVocFilePath, regName);
                }
                catch (Exception exc)
                {
                    aMessage = Utils.GetExceptionForShowing(exc);
                    return false;
                }
				vocSettings.pchConfirmationNumber = confNum;
				aVocSettingsChanged = true;
			}
			// Offline mode ends here. It succeeds for any non-DEMO licence, having only ensured a
			// confirmation number exists.
			if( !aOnlineActivation )
			{
				if( vocSettings.licenceMode == TSave_VocSettings.LicenceMode.DEMO )
				{
	                aMessage = "Vaše licenční číslo nelze aktivovat offline.";
					return false;
				}
				aMessage = "";
				return true;
			}
            // The server is contacted when there is no registration number yet, or every time for
            // DEMO licences. For the main set, the note sent is the set name, " | ", then
            // `aProgramVersion`.
            if( regNum == null || vocSettings.licenceMode == TSave_VocSettings.LicenceMode.DEMO )
            {
                bool ok = Validate(regName, confNum, prodNum, aIsLVCSR ? vocSettings.Name + " | " + aProgramVersion : aProgramVersion, out regNum);
				if( !ok )
				{
	                aMessage = regNum;
	                // A rejected activation clears both numbers, so the next attempt generates a
	                // new confirmation number and asks the server again.
	                vocSettings.pchRegistrationNumber = null;
                    vocSettings.pchConfirmationNumber = null;
	                aVocSettingsChanged = true;
	                return false;
				}
                vocSettings.pchRegistrationNumber = regNum;
				aVocSettingsChanged = true;
            }
            // Only the main set is activated locally. Extra requests pass `aIsLVCSR` false and
            // succeed once the server has issued their number.
            if (aIsLVCSR)
            {
                // A local activation failure, such as a registration number that no longer fits,
                // also clears both numbers. This forces a fresh online activation next time.
                if (!LvcsrAPI.TryActivate(aVocFilePath, regName, regNum))
                {
                    aMessage = "Nepodařilo se aktivovat komplet. Pokud jste stáhli novou verzi nebo program spouštíte na jiném počítači, zadejte licenční číslo pro novou aktivaci.";
                    vocSettings.pchRegistrationNumber = null;
                    vocSettings.pchConfirmationNumber = null;
                    aVocSettingsChanged = true;
                    return false;
                }
            }
            aMessage = "";
            return true;
        }

#region Vyctovy typ
#endregion Vyctovy typ

#region Code

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox tRegName;
		private System.Windows.Forms.TextBox tSet;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox tProductNumber;
		private System.Windows.Forms.Label label4;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button buOK;
        private System.Windows.Forms.Button buStorno;
		/// <summary>
		/// Shows both progress text and the final message of every attempt. On failure it holds the
		/// text returned by `CheckRegistration`.
		/// </summary>
		public System.Windows.Forms.RichTextBox rbError;
		private System.Windows.Forms.PictureBox logoPictureBox;
        private System.Windows.Forms.Button buOffline;


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposes the designer component container only on explicit disposal, then lets the
			// base form release the rest.
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.label1 = new System.Windows.Forms.Label();
            this.tRegName = new System.Windows.Forms.TextBox();
            this.tSet = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tProductNumber = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.rbError = new System.Windows.Forms.RichTextBox();
            this.buOK = new System.Windows.Forms.Button();
            this.buStorno = new System.Windows.Forms.Button();
            this.logoPictureBox = new System.Windows.Forms.PictureBox();
            this.buOffline = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(6, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(116, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Aktivační jméno";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tRegName
            // 
            this.tRegName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tRegName.Enabled = false;
            this.tRegName.Location = new System.Drawing.Point(128, 19);
            this.tRegName.Name = "tRegName";
            this.tRegName.ReadOnly = true;
            this.tRegName.Size = new System.Drawing.Size(306, 20);
            this.tRegName.TabIndex = 1;
            // 
            // tSet
            // 
            this.tSet.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tSet.Enabled = false;
            this.tSet.Location = new System.Drawing.Point(128, 45);
            this.tSet.Name = "tSet";
            this.tSet.ReadOnly = true;
            this.tSet.Size = new System.Drawing.Size(306, 20);
            this.tSet.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(6, 48);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(116, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Aktivovaný komplet";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tProductNumber
            // 
            this.tProductNumber.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tProductNumber.Location = new System.Drawing.Point(128, 71);
            this.tProductNumber.Name = "tProductNumber";
            this.tProductNumber.Size = new System.Drawing.Size(306, 20);
            this.tProductNumber.TabIndex = 5;
            this.tProductNumber.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.tProductNumber_PreviewKeyDown);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(6, 74);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(116, 13);
            this.label4.TabIndex = 4;
            this.label4.Text = "Licenční číslo";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.tProductNumber);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.tSet);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.tRegName);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(12, 100);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(440, 99);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Aktivační informace";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.rbError);
            this.groupBox2.Location = new System.Drawing.Point(12, 205);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(340, 91);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Výsledek";
            // 
            // rbError
            // 
            this.rbError.BackColor = System.Drawing.SystemColors.Window;
            this.rbError.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rbError.Location = new System.Drawing.Point(3, 16);
            this.rbError.Name = "rbError";
            this.rbError.ReadOnly = true;
            this.rbError.Size = new System.Drawing.Size(334, 72);
            this.rbError.TabIndex = 0;
            this.rbError.Text = "";
            // 
            // buOK
            // 
            this.buOK.Image = global::Universal.UniversalResources.button_ok;
            this.buOK.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buOK.Location = new System.Drawing.Point(358, 205);
            this.buOK.Name = "buOK";
            this.buOK.Size = new System.Drawing.Size(94, 26);
            this.buOK.TabIndex = 2;
            this.buOK.Text = "&Aktivovat";
            this.buOK.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buOK.UseVisualStyleBackColor = true;
            this.buOK.Click += new System.EventHandler(this.buOK_Click);
            // 
            // buStorno
            // 
            this.buStorno.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buStorno.Image = global::Universal.UniversalResources.button_cancel;
            this.buStorno.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buStorno.Location = new System.Drawing.Point(358, 237);
            this.buStorno.Name = "buStorno";
            this.buStorno.Size = new System.Drawing.Size(94, 26);
            this.buStorno.TabIndex = 3;
            this.buStorno.Text = "&Storno";
            this.buStorno.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buStorno.UseVisualStyleBackColor = true;
            // 
            // logoPictureBox
            // 
            this.logoPictureBox.Image = global::Universal.UniversalResources.logo_EltaTo;
            this.logoPictureBox.Location = new System.Drawing.Point(12, 12);
            this.logoPictureBox.Name = "logoPictureBox";
            this.logoPictureBox.Size = new System.Drawing.Size(440, 82);
            this.logoPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.logoPictureBox.TabIndex = 28;
            this.logoPictureBox.TabStop = false;
            // 
            // buOffline
            // 
            this.buOffline.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buOffline.Location = new System.Drawing.Point(358, 270);
            this.buOffline.Name = "buOffline";
            this.buOffline.Size = new System.Drawing.Size(94, 26);
            this.buOffline.TabIndex = 29;
            this.buOffline.Text = "&Offline aktivace";
            this.buOffline.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buOffline.UseVisualStyleBackColor = true;
            this.buOffline.Click += new System.EventHandler(this.buOffline_Click);
            // 
            // foActivation
            // 
            this.AcceptButton = this.buOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buStorno;
            this.ClientSize = new System.Drawing.Size(460, 304);
            this.Controls.Add(this.buOffline);
            this.Controls.Add(this.logoPictureBox);
            this.Controls.Add(this.buStorno);
            this.Controls.Add(this.buOK);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "foActivation";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Aktivace kompletu";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

#endregion Code

        /// <summary>
        /// složení parametrů pro komponentu OfflineActivation
        /// </summary>
		public class Params
		{
				/// <summary>
				/// Read as input before the check and overwritten afterwards. On success it gets
				/// the numbers from the check, on failure it is cleared to null.
				/// </summary>
				public string pchConfirmationNumber;
				/// <summary>
				/// Filled by the server on online activation, or typed by the user in the offline
				/// dialog.
				/// </summary>
				public string pchRegistrationNumber;
				/// <summary>
				/// Sent to the server as the note for this request, followed by the adapter list.
				/// </summary>
				public string note;
                /// <summary>
                /// Generates this request's confirmation number when none is stored. It is called
                /// with a null file path.
                /// </summary>
                public GenerateConfirmationNumberDelegate GenerateConfirmationNumberFunction;
		}
	}
}
