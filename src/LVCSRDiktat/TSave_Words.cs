using System.Collections.Generic;
using cz.jaldefen.drariza.LVCSR.OtherTypes;

namespace LVCSRDiktat
{
    /// <summary>
    /// The words of a dictated document, saved as words.xml in the .LVCSR archive.
    /// </summary>
    [System.Xml.Serialization.XmlRoot("Words")]
    public class TSave_Words
    {
        public string ProgramVersion = Universal.AssemblyInfo.AssemblyVersion;
        public string VocabularyID = "";
        public string VocabularyName = "";
        public int TextLength;
        public List<Word> Words = new List<Word>();
        /// <summary>Extra values as "name=value".</summary>
        public List<string> Attributes = new List<string>();

        public void SetAttribute(string aName, string aValue)
        {
            Attributes.RemoveAll(a => a.StartsWith(aName + "="));
            Attributes.Add(aName + "=" + aValue);
        }

        /// <summary>
        /// Drops missing words and word groups that reach past the end of the list.
        /// </summary>
        public void RepairData()
        {
            if (Words == null) Words = new List<Word>();
            Words.RemoveAll(w => w == null);
            for (int i = 0; i < Words.Count; i++)
                if (Words[i].nextWords < 0 || i + Words[i].nextWords >= Words.Count) Words[i].nextWords = 0;
        }
    }
}
