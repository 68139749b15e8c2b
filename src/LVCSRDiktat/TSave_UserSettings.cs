/*
 * Holds one user's preferences in a form XmlSerializer can write. The font and colours are kept
 * out of the XML and carried by string properties under the same element names, converted through
 * FontConverter and ColorTranslator. LoadParams passes the silence threshold to the running
 * engine.
 */
using System.Drawing;
using System.Xml.Serialization;
using cz.jaldefen.drariza.LVCSR.API;

namespace LVCSRDiktat
{
	/// <summary>
	/// The settings of one user, saved as settings.xml in the user's folder.
	/// </summary>
	[System.Xml.Serialization.XmlRoot("UserSettings", Namespace = "", IsNullable = false)]
	public class TSave_UserSettings
	{
		/// <summary>
		/// Enum values are written by name, so renaming a member makes older files fail to load.
		/// </summary>
		public enum Pohlavi { Muž, Žena }

		public enum Source { DIR, FLICKR, HTML }

		public string sUserFirstName = "";
		public string sUserSurname = "";
		public string sLogin = "";
		public Pohlavi eSex = Pohlavi.Muž;
		public string GUID = "";

		/// <summary>Microphone volume; -1 = not stored.</summary>
		public float lSoundVolume = -1;

		/// <summary>
		/// Skipped by the serializer; XmlTextFont and the colour properties below write these
		/// members instead.
		/// </summary>
		[XmlIgnore]
		public Font TEXT_FONT = new Font("Times New Roman", 12f, FontStyle.Regular);
		[XmlIgnore]
		public Color TEXT_COLOR_HEAD = Color.Navy;
		[XmlIgnore]
		public Color TEXT_COLOR_NORMAL = Color.Black;
		[XmlIgnore]
		public Color TEXT_BACKGROUND_COLOR_PLAY = Color.Yellow;

		public double TEXT_TRESHOLD = 0.5;
		public char NUMBER_DELIMITER = ' ';
		public int iResultTime = 0;
		/// <summary>Frames of silence that end an utterance.</summary>
		public int silenceFrameTreshold = 50;

		public Source currentSource = Source.DIR;
		public string currentSourceURL = "";
		public bool AdaptSet = true;

		[XmlElement("TEXT_FONT")]
		public string XmlTextFont
		{
			// The invariant string, e.g. "Times New Roman, 12pt", reads back the same under any
			// culture.
			get { return new FontConverter().ConvertToInvariantString(TEXT_FONT); }
			set { TEXT_FONT = (Font)new FontConverter().ConvertFromInvariantString(value); }
		}

		[XmlElement("TEXT_COLOR_HEAD")]
		public string XmlTextColorHead
		{
			// ToHtml gives a name such as "Navy" for known colours and #RRGGBB otherwise; FromHtml
			// reads both.
			get { return ColorTranslator.ToHtml(TEXT_COLOR_HEAD); }
			set { TEXT_COLOR_HEAD = ColorTranslator.FromHtml(value); }
		}

		[XmlElement("TEXT_COLOR_NORMAL")]
		public string XmlTextColorNormal
		{
			get { return ColorTranslator.ToHtml(TEXT_COLOR_NORMAL); }
			set { TEXT_COLOR_NORMAL = ColorTranslator.FromHtml(value); }
		}

		[XmlElement("TEXT_BACKGROUND_COLOR_PLAY")]
		public string XmlTextBackgroundColorPlay
		{
			get { return ColorTranslator.ToHtml(TEXT_BACKGROUND_COLOR_PLAY); }
			set { TEXT_BACKGROUND_COLOR_PLAY = ColorTranslator.FromHtml(value); }
		}

		/// <summary>
		/// Hands the user's recognition parameters to the running engine.
		/// </summary>
		public void LoadParams()
		{
			// Skipped while the engine is not started, so the value applies only at a later call.
			if (LvcsrAPI.LVCSRStarted) LvcsrAPI.SetDecoderUnitSilenceTimeThreshold(0, silenceFrameTreshold, false);
		}
	}
}
