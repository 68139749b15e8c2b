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
        /// Indikuje, zda se má slovo vůbec tisknout
        /// </summary>
        public bool bPrintWord = true;

        /// <summary>
        /// Index slova, kterým se má nyní slovo nahradit
        /// </summary>
        public int iReplaceWordIndex = -1;

        /// <summary>
        /// Slovní forma ze serveru
        /// </summary>
        public string chWordFromServer;

        /// <summary>
        /// Slovní forma v přesné tranlitraci ze serveru
        /// </summary>
        public string chAnnotation;

        /// <summary>
        /// Slovní forma (k účelům přepsání) nastavená uživatelem v rozhraní
        /// </summary>
        public string chWordFromUser;

        /// <summary>
        /// Typ proměnné
        /// </summary>
        public VocabularyItemType type;

        /// <summary>
        /// Reálná slovní forma, která má být použita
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
        /// <param name="aWordFromServer">Slovní tvar převzatý ze serveru</param>
        public VocabularyItem(string aWordFromServer)
        {
            // The user spelling starts null, so chWord returns this server form until one is set.
            chWordFromServer = aWordFromServer;
        }
    }
}
