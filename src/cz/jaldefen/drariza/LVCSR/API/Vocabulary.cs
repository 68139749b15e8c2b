/*
 * Holds a vocabulary as an array of items, where the items from LengthPrimary onward form a
 * separate group, shown as User in the debugger display. GenerateNameHashtable must run before any
 * lookup or replacement, because every method that searches by word reads nameTable.
 * ProcessReplaceWords then applies the two replacement lists: it overwrites each matched item's
 * display text and print flag, and records which list the match came from.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using cz.jaldefen.drariza.LVCSR.OtherTypes;
using cz.jaldefen.drariza.LVCSR.APITypes;
using System.Diagnostics;

namespace cz.jaldefen.drariza.LVCSR.API
{
    [DebuggerDisplay("{Name}, Count = {Items.Length}, User = {Items.Length - LengthPrimary}")]
    public class Vocabulary
    {
        /// <summary>
        /// Items at indices at or above this value are the ones put in nameTableUserItems.
        /// </summary>
        public int LengthPrimary;
        public VocabularyItem[] Items;
        /// <summary>
        /// Maps chWordFromServer to the first item index with that text. It is null until
        /// GenerateNameHashtable runs.
        /// </summary>
        public Hashtable nameTable;
        public Hashtable nameTableUserItems;
        public List<cz.jaldefen.drariza.LVCSR.OtherTypes.ReplaceWord> ReplaceWords = new List<cz.jaldefen.drariza.LVCSR.OtherTypes.ReplaceWord>();
        public List<cz.jaldefen.drariza.LVCSR.OtherTypes.ReplaceWord> ReplaceWordsSystem = new List<cz.jaldefen.drariza.LVCSR.OtherTypes.ReplaceWord>();
        public List<cz.jaldefen.drariza.LVCSR.OtherTypes.UserVocItem> UserVocItems = new List<cz.jaldefen.drariza.LVCSR.OtherTypes.UserVocItem>();
        public List<cz.jaldefen.drariza.LVCSR.OtherTypes.UserVocItem> UserVocItemsSystem = new List<cz.jaldefen.drariza.LVCSR.OtherTypes.UserVocItem>();
        public tDecoderUnitSettings vocabularyInfo;
        
        public cz.jaldefen.drariza.LVCSR.OtherTypes.VocabularyItem this[int aNumber]
        {
            get { return Items[aNumber]; }
        }

        /// <summary>Zpracuje info o zamenovanych slovech.
        /// <para>Pro kazde Src hleda jestli neni v nasi tabulce, resp. jestli tam ten retezec je.</para>
        /// <para>Pokud je, jmeno Src zamenim za jmeno Dst.</para>
        /// </summary>
        public void ProcessReplaceWords(bool aFirstTime)
        {
            // On a repeat run, the print flag, user word and replacement index are reset before
            // the lists are applied again.
            if (!aFirstTime)
            {
                foreach (VocabularyItem _item in Items)
                {
                    _item.bPrintWord = true;
                    _item.chWordFromUser = null;
                    _item.iReplaceWordIndex = -1;                    
                }
            }

            // j counts only the replace words that matched, so iReplaceWordIndex is the position
            // among matches, not in ReplaceWords; if the first of three entries is not found, the
            // second gets 0.
            int j = 0;
            foreach (cz.jaldefen.drariza.LVCSR.OtherTypes.ReplaceWord _replaceWord in ReplaceWords)
            {
                object _i = nameTable[_replaceWord.lWordText];
                if (_i != null)
                {
                    int _iindex = (int)_i;
                    ProcessReplaceWord(_replaceWord, _iindex);
                    VocabularyItem _item = Items[_iindex];
                    _item.iReplaceWordIndex = j++;
                }
            }

            // The system list runs second, so a word in both lists ends with the system
            // replacement and index -2.
            foreach (cz.jaldefen.drariza.LVCSR.OtherTypes.ReplaceWord _replaceWord in ReplaceWordsSystem)
            {
                object _i = nameTable[_replaceWord.lWordText];
                if (_i != null)
                {
                    int _iindex = (int)_i;
                    ProcessReplaceWord(_replaceWord, _iindex);
                    VocabularyItem _item = Items[_iindex];
                    _item.iReplaceWordIndex = -2;
                }
            }
        }


        public void GenerateNameHashtable()
        {
            nameTable = new Hashtable(Items.Length);

            int i = 0;
            foreach (VocabularyItem _item in Items)
            {
                // When the server text is duplicated, the first index is kept.
                if (!nameTable.ContainsKey(_item.chWordFromServer))
                {
                    nameTable.Add(_item.chWordFromServer, i);
                }
                i++;
            }

            // Covers only indices LengthPrimary to the end; with 10 items and LengthPrimary 7,
            // that is indices 7, 8 and 9.
            nameTableUserItems = new Hashtable(Items.Length - LengthPrimary);
            for (int j = LengthPrimary; j < Items.Length; j++)
            {
                if (!nameTableUserItems.ContainsKey(Items[j].chWordFromServer))
                {
                    nameTableUserItems.Add(Items[j].chWordFromServer, j);
                }
            }
        }

        /// <returns>Index zmeneneho vocabulary item nebo -1.</returns>
        public int ProcessReplaceWord(cz.jaldefen.drariza.LVCSR.OtherTypes.ReplaceWord aReplaceWord)
        {
            // The Hashtable indexer gives null for a missing key, which is reported as -1.
            object _i = nameTable[aReplaceWord.lWordText];
            if (_i == null)
            {
                return -1;
            }

            ProcessReplaceWord(aReplaceWord, (int)_i);
            return (int)_i;
        }

        public void ProcessReplaceWord(cz.jaldefen.drariza.LVCSR.OtherTypes.ReplaceWord aReplaceWord, int aIndex)
        {
            // Only chWord changes; chWordFromServer stays, so later lookups by server text still
            // find this item.
            VocabularyItem _item = Items[aIndex];
            _item.chWord = aReplaceWord.lUserText;
            _item.bPrintWord = aReplaceWord.bPrintWord;
        }

        public string Name
        {
            get { return LvcsrAPI.CharToString(vocabularyInfo.Description); }
        }

        /// <returns>-1, kdyz se nenajde slovo</returns>
        public int GetWordIndex(string aWord)
        {
            // Searches by the server text, so a replaced word is not found under its new text.
            object _i = nameTable[aWord];
            if (_i == null)
            {
                return -1;
            }

            return (int)_i;
        }
    }
}
