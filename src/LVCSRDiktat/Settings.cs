namespace LVCSRDiktat {
	public static class Settings {
		/// <summary>
		/// Získá reference na nastavení uživatele.
		/// </summary>
		public static TSave_PermaSettings Now;

		/* Ukládání konfigurace. */
		public static bool SavePermaSettings() {
			try {
				// Version and product name are overwritten on every save, so values read from the
				// file are replaced.
				Now.ProgramVersion = Universal.AssemblyInfo.AssemblyVersion;
				Now.ProgramName = Universal.AssemblyInfo.AssemblyProduct;

				// The file takes the executable's name with an .xml extension and sits in DirMain;
				// the static constructor builds the same path, so both must change together.
				string pchPath = System.IO.Path.Combine(DirMain, System.IO.Path.GetFileNameWithoutExtension(System.Windows.Forms.Application.ExecutablePath) + ".xml");

				Universal.ObjectXmlSerializer<TSave_PermaSettings>.Save(Now, pchPath);

				return true;
			} catch (System.Exception ex) {
				System.Windows.Forms.MessageBox.Show(Universal.Utils.GetExceptionForShowing(ex), "Nastala chyba při ukládání obecných nastavení.", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
				Universal.Log.Error("Nastala chyba při ukládání obecných nastavení", ex);
			}

			return false;
		}

		/* Načítání konfigurace. */
		static Settings() {
			string pchPath = System.IO.Path.Combine(DirMain, System.IO.Path.GetFileNameWithoutExtension(System.Windows.Forms.Application.ExecutablePath) + ".xml");

			if (System.IO.File.Exists(pchPath)) {
				try {
					Now = Universal.ObjectXmlSerializer<TSave_PermaSettings>.Load(pchPath);
				} catch (System.Exception ex) {
					Universal.Log.Error("Nastala chyba při načítání obecných nastavení", ex);
				}
			}

			// Guarantees Now is never null after the type is initialised, even when the file is
			// missing or loading failed.
			if (Now == null) {
				Now = new TSave_PermaSettings();
			}
		}

		/// <summary>
		/// Drží cestu do hlavního pracovního adresáře.
		/// </summary>
		public static string DirMain {
			get {
				return System.AppDomain.CurrentDomain.BaseDirectory;
			}
		}

		///<summary>
		///Drží cestu do adresáře s daty rekonstrukčních sad.
		///</summary>
		public static string DirRecognitionSets {
			// Shares the main directory rather than a subfolder.
			get {
				return DirMain;
			}
		}


		/// <summary>
		/// Drží cestu do instalačního adresáře s aktualizacemi.
		/// </summary>
		public static string DirUpdate {
			get {
				return System.IO.Path.Combine(DirMain, "Update");
			}
		}

		/// <summary>
		/// Drží cestu do adresáře s nastaveními.
		/// </summary>
		public static string DirSettings {
			get {
				return System.IO.Path.Combine(DirMain, "Settings");
			}
		}

		/// <summary>
		/// Drží cestu do adresáře s licencemi.
		/// </summary>
		public static string DirLicence {
			get {
				return System.IO.Path.Combine(DirMain, "Licence");
			}
		}

		///<summary>
		///Drží cestu do adresáře s mezipamětí.
		///</summary>
		public static string DirCache {
			// Depends on Now.CurrentSettingsPath, which is never loaded from the file;
			// Path.Combine throws if it is still null.
			get {
				return System.IO.Path.Combine(Now.CurrentSettingsPath, "Cache");
			}
		}
	}
}
