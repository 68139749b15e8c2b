/*
 * Reads entries in sequence from a gzip-compressed archive. Its decompressed stream starts with a
 * ten-char marker and an entry count, then holds entries made of size, description, data and one
 * trailing char. All state is static and shared: one open reader, the archive name, the number of
 * entries consumed so far and a cached name-to-index table. Entries are numbered from 1 and can
 * only be read forward, so going back means closing the archive, reopening it by its stored name
 * and skipping entries up to the target. OpenArchive must be called first; entry 1 holds the XML
 * word data and entry 2 is mapped to the name main.rtf.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;
using LVCSR4.V1_04;

namespace LVCSRDiktat.OldLoad.V199 {
    public class GZiper {
        public static int lFilesCount = 0;
        /// <summary>
        /// Counts the entries fully read since opening; the next entry to be read is lActiveFile +
        /// 1.
        /// </summary>
        private static int lActiveFile = 0;
        /// <summary>
        /// Kept after CloseArchive so that GetMainData, MoveToIndex and ExtractFile can reopen the
        /// same archive.
        /// </summary>
        private static string lFileName = null;

        private static System.IO.FileStream gzFile;
        private static System.IO.Compression.GZipStream gzStream;
        private static System.IO.BinaryReader reader;

        private static int currFileSize = 0;
        /// <summary>
        /// Maps lowercase entry names to 1-based entry indexes; it is cleared only when a different
        /// archive file is opened.
        /// </summary>
        private static Dictionary<string, int> obsah = null;

        public static void OpenArchive(string aFile) {
            lActiveFile = 0;
            if (gzStream != null) CloseArchive();
            // Reopening the same file keeps the cached name table, which saves another full scan.
            if (!aFile.Equals(lFileName)) obsah = null;

            lFilesCount = 0;
            gzFile = new System.IO.FileStream(aFile, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            gzStream = new System.IO.Compression.GZipStream(gzFile, System.IO.Compression.CompressionMode.Decompress);
            reader = new System.IO.BinaryReader(gzStream);

            try {
                char[] buf = new char[10];
                reader.Read(buf, 0, 10);
                String s = new String(buf);
                // The first 10 chars must match this marker. The entry count follows as decimal
                // text ending in a zero char (or the end of the stream).
                if (!s.Equals("LVCSR FILE")) throw new Exception("Toto není datový LVCSR soubor.");
                lFilesCount = int.Parse(ReadZeroTerminated());
                lFileName = aFile;
            } catch (Exception) {
                // The partly opened streams are closed before the error is passed on.
                CloseArchive();
                throw;
            }
        }
        public static TSave_Words GetMainData() {
            // Main data is entry 1, so if any entry has already been read, the archive is reopened
            // to get back to the start.
            if (lActiveFile != 0) {
                CloseArchive();
                OpenArchive(lFileName);
            }
            try {
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                ExtractOneFile(ms);
                ms.Seek(0, System.IO.SeekOrigin.Begin);
                try {
                    TSave_OldWords w = Universal.ObjectXmlSerializer<TSave_OldWords>.Load(ms);
                    // The creation time of the archive file is passed along with the deserialized
                    // words.
                    return ConvertWords.ConvertIt(w, System.IO.File.GetCreationTime(lFileName));
                } finally { ms.Close(); }
            }
            catch (Exception)
            {
                CloseArchive();
                throw;
            }
        }
        public static void CloseArchive() {
            lActiveFile = 0;
            // Errors on close are swallowed, including those from null streams when nothing is
            // open, so this can be called at any time; the count is reset either way.
            try {
                reader.Close();
                gzStream.Close();
                gzFile.Close();
                gzFile = null;
                gzStream = null;
                reader = null;
            }
            catch { }

            lFilesCount = 0;
        }
        /// <summary>
        /// Each entry starts with its size as decimal text and then its description, both ending in
        /// a zero char or the end of the stream. A non-numeric or missing size makes int.Parse throw.
        /// </summary>
        private static string GetDescriptionCurrFile() {
            currFileSize = int.Parse(ReadZeroTerminated());
            if (currFileSize < 0) throw new Exception("Toto není datový LVCSR soubor.");
            return ReadZeroTerminated();
        }
        /// <summary>
        /// Reads text up to a zero char, which is consumed, or up to the end of the stream.
        /// </summary>
        private static string ReadZeroTerminated() {
            List<char> ch = new List<char>();
            int i = reader.Read();
            // Read returns -1 at end of stream and 0 for the terminator, so either one ends the
            // loop.
            while (i > 0) {
                ch.Add((char)i);
                i = reader.Read();
            }
            return new String(ch.ToArray());
        }
        public static void GetDataCurrFile(System.IO.Stream aFile, bool aSkipIt) {
            // nacitame data
            int remaining = currFileSize;
            // The buffer holds at most 81920 bytes. For example, a size of 200000 is read as
            // 81920, 81920 and 36160, while a size of 0 gives an empty buffer and no reads.
            byte[] buf = new byte[Math.Min(remaining, 81920)];
            System.IO.BinaryWriter b = aSkipIt ? null : new System.IO.BinaryWriter(aFile);
            while (remaining > 0) {
                int n = reader.Read(buf, 0, Math.Min(remaining, buf.Length));
                // If the stream ends early, the copy stops without an error.
                if (n <= 0) break;
                if (b != null) b.Write(buf, 0, n);
                remaining -= n;
            }
            if (b != null) b.Flush();
            // nacitame nulu na konec
            reader.Read();
            // Skipped entries are counted too, which keeps MoveToIndex and the name table in step
            // with the stream position.
            lActiveFile++;
            buf = null;
        }
        public static string ExtractOneFile(System.IO.Stream aFile) {
            String s = GetDescriptionCurrFile();
            GetDataCurrFile(aFile, false);
            return s;
        }

        public static void MoveToIndex(int lIndex) {
            // Being at lIndex - 1 means entry lIndex is next, so nothing is skipped; for example,
            // lIndex 3 needs two entries consumed.
            if (lActiveFile == lIndex - 1) return;

            // If the target entry has already been passed, the archive is reopened from the start
            // and the call is retried, which then takes the forward loop.
            if (lActiveFile > lIndex - 1) {
                CloseArchive();
                OpenArchive(lFileName);
                MoveToIndex(lIndex);
                return;
            }
            // The header and data of each skipped entry are read and discarded.
            for (int i = lActiveFile; i < lIndex - 1; i++) {
                GetDescriptionCurrFile();
                GetDataCurrFile(null, true);
            }
        }
        public static bool ExtractFile(string aName, System.IO.Stream aStream, out string aDescription) {
            aDescription = null;
            // The name table is built once for each archive by reading through all its entries.
            // Lookups ignore case.
            if (obsah == null) {
                obsah = new Dictionary<string, int>();
                // jsme na zacatku
                obsah.Add("words.xml", 1);
                obsah.Add("main.rtf", 2);
                // If more than two entries have been consumed, the scan restarts from the
                // beginning so that every later entry gets a name.
                if (lActiveFile > 2) {
                    CloseArchive();
                    OpenArchive(lFileName);
                }
                // Entries 1 and 2 have fixed names, so they are only skipped here.
                for (int i = lActiveFile; i < 2; i++) {
                    GetDescriptionCurrFile();
                    GetDataCurrFile(null, true);
                }
                while (lActiveFile < lFilesCount) {
                    // The name uses the count before the read, while the stored index uses the
                    // count after it; for example, with 2 entries consumed, "sources/0" maps to
                    // entry 3.
                    string sourceName = "Sources/" + (lActiveFile - 2).ToString();
                    GetDescriptionCurrFile();
                    GetDataCurrFile(null, true);
                    obsah.Add(sourceName.ToLowerInvariant(), lActiveFile);
                }
            }
            int lIndex;
            // An unknown name returns false without moving in the stream.
            bool lExists = obsah.TryGetValue(aName.ToLowerInvariant(), out lIndex);
            if (!lExists) return false;

            MoveToIndex(lIndex);
                aDescription = GetDescriptionCurrFile();
                GetDataCurrFile(aStream, false);
            // aStream is rewound for the caller, so it must be seekable.
            aStream.Seek(0, System.IO.SeekOrigin.Begin);

            return true;
        }
        public static string ExtractFile(string aName, string aDirectory, bool aOverwrite, bool aTrimPath) {
            string filename = null;
            if (aTrimPath)
            {
                string s = aName;
                // For example, "Sources/3" becomes "3".
                int ii = s.LastIndexOfAny(@"/\".ToCharArray());
                if (ii > -1) s = s.Substring(ii + 1);
                filename = Universal.Utils.GetSafeFileName(aDirectory, s, !aOverwrite, true);
            }
            else
                filename = Universal.Utils.GetSafeFileName(aDirectory, aName, !aOverwrite, true);
            // The target file is created before it is known whether the entry exists.
            System.IO.FileStream fs = System.IO.File.Create(filename);
            String desc;
            bool found;
            try {
                found = ExtractFile(aName, fs, out desc);
            } finally {
                fs.Close();
            }
            if (found)
            {
                // With an empty description, the entry keeps the file name derived from aName.
                if (desc.Equals(""))
                    return filename;
                string filename2 = filename;
                // Otherwise the file is moved within the same folder to a name built from its
                // description, and any file already at that path is deleted first.
                filename = Universal.Utils.GetSafeFileName(System.IO.Path.GetDirectoryName(filename), desc, !aOverwrite, false);
                if (System.IO.File.Exists(filename))
                    System.IO.File.Delete(filename);
                System.IO.File.Move(filename2, filename);
                return filename;
            }
            else
            {
                // The empty file created for a missing entry is removed.
                System.IO.File.Delete(filename);
                return null;
            }
        }
    }
}
