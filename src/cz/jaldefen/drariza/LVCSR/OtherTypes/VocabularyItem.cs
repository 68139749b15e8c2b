using System;
using System.Diagnostics;

namespace cz.jaldefen.drariza.LVCSR.OtherTypes
{
    /// <summary>
    /// One recognized word: the server's form and annotation, plus an optional spelling set by the
    /// user.
    /// </summary>
    [DebuggerDisplay("Text = {chWordFromServer} ({chAnnotation}), NewText = {chWordFromUser}, {type}")]
    public class VocabularyItem
    {
        /// <summary>
        /// Indikuje, zda se má slovo vũbec tisknout
        /// </summary>
        public bool bPrintWord = true;

        /// <summary>
        /// Index slova, kterým se má nynĂ slovo nahradit
        /// </summary>
        public int iReplaceWordIndex = -1;

        /// <summary>
        /// SlovnĂ forma ze serveru
        /// </summary>
        public string chWordFromServer;

        /// <summary>
        /// SlovnĂ forma v pĹesnĂ tranlitraci ze serveru
        /// </summary>
        public string chAnnotation;

        /// <summary>
        /// SlovnĂ forma (k ĆčelĹŻm pĹepsĂĄnĂ) nastavenĂĄ uĹŸivatelem v rozhranĂ­
        /// </summary>
        public string chWordFromUser;

        /// <summary>
        /// Typ promÄnnĂŠ
        /// </summary>
        public VocabularyItemType type;

        /// <summary>
        /// ReĂĄlnĂĄ slovnĂ forma, kterĂĄ mĂĄ bĂ˝t pouĹžita
        /// </summary>
        public string chWord
        {
            // The user spelling wins whenever it is non-null, even when empty, so "" hides the
            // server word.
            get
            {
                if (chWordFromUser != null)
                    return chWordFromUser;

                return chWordFromServer;
            }
            set
            {
                // Only the user spelling changes; setting null brings back the server word.
                chWordFromUser = value;
            }
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="aWordFromServer">SlovnĂ­ tvar pĹevzatĂ˝ ze serveru</param>
        public VocabularyItem(string aWordFromServer)
        {
            // The user spelling starts null, so chWord returns this server form until one is set.
            chWordFromServer = aWordFromServer;
        }
    }
}
