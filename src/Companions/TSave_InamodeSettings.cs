namespace Companions
{
	/// <summary>
	/// Where the Inamode dialogue server and the Samuela page are; an empty URL means without Inamode.
	/// </summary>
	[System.Xml.Serialization.XmlRoot("InamodeSettings", Namespace = "", IsNullable = false)]
	public class TSave_InamodeSettings
	{
		public string inamodeUrl = "";
		public int inamodePort = 0;
		public string samuelaHtmlPage = "";
	}
}
