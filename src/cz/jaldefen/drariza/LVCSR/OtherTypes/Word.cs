using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using cz.jaldefen.drariza.LVCSR.API;

namespace cz.jaldefen.drariza.LVCSR.OtherTypes
{
    public enum VocabularyItemType
    {
        PRIMARY,
        USER,
        SYSTEM
    }

    /// <summary>
    /// One recognized word of a document: its vocabulary entry, confidence, source recording and place in the text.
    /// </summary>
    public class Word
    {
        public double dPosteriorProbability = 1;
        public int lStartFrame;
        public int lEndFrame;
        /// <summary>Index in the vocabulary of the decoder unit; -1 = not in the vocabulary.</summary>
        public int lWordID = -1;
        public string sSource;
        public int lDecoderUnitNumber;
        public bool bPrintWord = true;
        /// <summary>Position in the text; negative = not shown.</summary>
        public int lStartPosition = -1;
        public int lLength;
        public int nextWords;

        private string chWordFromServer;
        private string annotation;

        private VocabularyItem VocabularyEntry
        {
            get
            {
                if (lWordID < 0 || lDecoderUnitNumber < 0 || lDecoderUnitNumber >= LvcsrAPI.Slovnik.Length) return null;
                Vocabulary v = LvcsrAPI.Slovnik[lDecoderUnitNumber];
                return (v.Items == null || lWordID >= v.Items.Length) ? null : v[lWordID];
            }
        }

        /// <summary>
        /// The word as printed: the vocabulary's form (with the user's replacement), else the stored one.
        /// </summary>
        public string chWord
        {
            get
            {
                VocabularyItem item = VocabularyEntry;
                return item != null ? item.chWord : (chWordFromServer ?? "");
            }
        }

        /// <summary>
        /// The vocabulary's annotation of the word (" " for a plain word).
        /// </summary>
        [XmlIgnore]
        public string chAnnotation
        {
            get
            {
                VocabularyItem item = VocabularyEntry;
                if (item != null && item.chAnnotation != null) return item.chAnnotation;
                return string.IsNullOrEmpty(annotation) ? " " : annotation;
            }
            set { annotation = value; }
        }

        [XmlElement("chWordFromServer")]
        public string XmlChWordFromServer
        {
            get { VocabularyItem item = VocabularyEntry; return item != null ? item.chWordFromServer : chWordFromServer; }
            set { chWordFromServer = value; }
        }

        [XmlElement("chAnnotation")]
        public string XmlChAnnotation
        {
            get { return chAnnotation; }
            set { annotation = value; }
        }

        /// <summary>Start in seconds.</summary>
        public double lStartTime
        {
            get { return lStartFrame / 100.0; }
        }

        /// <summary>End in seconds.</summary>
        public double lEndTime
        {
            get { return lEndFrame / 100.0; }
        }

        public Word CopyIt()
        {
            return (Word)MemberwiseClone();
        }

        /// <summary>
        /// Finds the stored word in the current vocabulary of its decoder unit (lWordID -1 when it is not there).
        /// </summary>
        public void SearchForItInVocabulary()
        {
            string text = XmlChWordFromServer;
            string ann = chAnnotation;
            lWordID = -1;
            chWordFromServer = text;
            annotation = ann;
            if (text == null || lDecoderUnitNumber < 0 || lDecoderUnitNumber >= LvcsrAPI.Slovnik.Length || LvcsrAPI.Slovnik[lDecoderUnitNumber].nameTable == null) return;
            lWordID = LvcsrAPI.Slovnik[lDecoderUnitNumber].GetWordIndex(text);
        }
    }

    /// <summary>
    /// A vocabulary word printed in the user's form.
    /// </summary>
    public class ReplaceWord
    {
        public string lWordText;
        public string lUserText;
        public bool bPrintWord = true;
    }

    /// <summary>
    /// A word the user adds to a vocabulary.
    /// </summary>
    public class UserVocItem
    {
        public string chWord;
        public string chAnnotation = " ";
        public List<string> lTranscriptions = new List<string>();
    }
}
