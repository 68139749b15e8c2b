using System;
using System.Collections.Generic;
using cz.jaldefen.drariza.LVCSR.OtherTypes;
using LVCSRDiktat;

namespace LVCSR4.V1_04
{
    /// <summary>
    /// The word list of a version-1.99 archive (its first entry, words.xml).
    /// </summary>
    [System.Xml.Serialization.XmlRoot("Words")]
    public class TSave_OldWords
    {
        public string VocabularyID = "";
        public string VocabularyName = "";
        public int TextLength;
        public List<Word> Words = new List<Word>();
    }

    public static class ConvertWords
    {
        /// <summary>
        /// The old word list as a document of this version; the archive's creation time is kept
        /// as the attribute "Created".
        /// </summary>
        public static TSave_Words ConvertIt(TSave_OldWords aOld, DateTime aCreated)
        {
            TSave_Words words = new TSave_Words();
            words.ProgramVersion = "1.99";
            words.VocabularyID = aOld.VocabularyID;
            words.VocabularyName = aOld.VocabularyName;
            words.TextLength = aOld.TextLength;
            words.Words = aOld.Words;
            words.SetAttribute("Created", aCreated.ToString("s"));
            return words;
        }
    }
}
