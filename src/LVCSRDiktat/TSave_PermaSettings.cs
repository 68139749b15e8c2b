/*
 * Program-wide settings that Settings loads once from, and saves to, an XML file named after the
 * executable, with PermanentSettings as the root element. Fields marked XmlIgnore are runtime-only
 * state that is not written to that file.
 */
namespace LVCSRDiktat {
	///	<summary>
	///	Obecné nastavení programu.
	///	</summary>
	[System.Serializable]
	[System.Xml.Serialization.XmlRoot("PermanentSettings", Namespace = "", IsNullable = false)]
	public class TSave_PermaSettings {
		/// <summary>
		/// Settings.DirCache appends Cache to this path, so it must be assigned before DirCache is
		/// read.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string CurrentSettingsPath;

		[System.Xml.Serialization.XmlIgnore]
		public string CurrentVocabularyFile;

		[System.Xml.Serialization.XmlIgnore]
		public TSave_UserSettings CurrentSettings;

		/// <summary>
		/// Saved under the element name LastUser.
		/// </summary>
		[System.Xml.Serialization.XmlElement("LastUser")]
		public string CurrentSettingsName;

		[System.Xml.Serialization.XmlIgnore]
		public Companions.TSave_InamodeSettings InamodeSettings;

		/// <summary>
		/// SavePermaSettings overwrites ProgramName and ProgramVersion from the assembly info
		/// before every save.
		/// </summary>
		public string ProgramName;
		public string ProgramVersion;
		public string proxy;
		public string deviceInput;
		public string deviceOutput;

		[System.Xml.Serialization.XmlIgnore]
		public string deviceInputRealName;
		[System.Xml.Serialization.XmlIgnore]
		public string deviceOutputRealName;

		[System.Xml.Serialization.XmlIgnore]
		public bool modelAdaptationRunning;

		public string pchProductNumber;
		public string pchConfirmationNumber;
		public string pchRegistrationNumber;

		public bool AutoSelectLastUserSet = true;
		public bool CheckForUpdates = true;

		public string pchUserName = "Companions";
		[System.Xml.Serialization.XmlIgnore]
		public string pchSetPathName = "companions.set";

		[System.Xml.Serialization.XmlIgnore]
		public int minImageWidth = 100;
		[System.Xml.Serialization.XmlIgnore]
		public int minImageHeight = 100;
	}
}
