using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace LVCSRDiktat
{
    /// <summary>
    /// A file for an archive: from a stream under a name, or a file on disk, in a directory of the archive.
    /// </summary>
    public class ZipFileEntry
    {
        public string Directory;
        public Stream Stream;
        public string Name;
        public string File;

        public ZipFileEntry(string aDirectory, Stream aStream, string aName)
        {
            Directory = aDirectory;
            Stream = aStream;
            Name = aName;
        }

        public ZipFileEntry(string aDirectory, string aFile)
        {
            Directory = aDirectory;
            File = aFile;
            Name = Path.GetFileName(aFile);
        }

        public string EntryName
        {
            get { return string.IsNullOrEmpty(Directory) ? Name : Directory + "/" + Name; }
        }
    }

    public class ZipFileResult
    {
        public string extractedTo;
    }

    /// <summary>
    /// The document archive (.LVCSR): a zip with words.xml, main.rtf and the source recordings.
    /// One archive is open for reading at a time.
    /// </summary>
    public static class Zipper
    {
        private static ZipArchive archive;

        /// <summary>
        /// Writes the entries into aFileName; aOverwrite allows replacing an existing file.
        /// aCompressionLevel 0 stores, 1-5 compress fast, higher compress best.
        /// </summary>
        public static bool CreateArchive(string aFileName, List<ZipFileEntry> aEntries, bool aOverwrite, int aCompressionLevel)
        {
            if (!aOverwrite && System.IO.File.Exists(aFileName)) return false;
            CompressionLevel level = aCompressionLevel == 0 ? CompressionLevel.NoCompression : aCompressionLevel <= 5 ? CompressionLevel.Fastest : CompressionLevel.Optimal;
            using (FileStream fs = new FileStream(aFileName, FileMode.Create))
            using (ZipArchive zip = new ZipArchive(fs, ZipArchiveMode.Create))
                foreach (ZipFileEntry entry in aEntries)
                    using (Stream target = zip.CreateEntry(entry.EntryName, level).Open())
                    {
                        if (entry.File != null)
                            using (FileStream source = System.IO.File.OpenRead(entry.File)) source.CopyTo(target);
                        else
                        {
                            entry.Stream.Position = 0;
                            entry.Stream.CopyTo(target);
                        }
                    }
            return true;
        }

        public static void OpenArchive(string aFileName)
        {
            CloseArchive();
            archive = ZipFile.OpenRead(aFileName);
        }

        public static void CloseArchive()
        {
            if (archive != null) archive.Dispose();
            archive = null;
        }

        /// <summary>
        /// The words of the open archive (words.xml).
        /// </summary>
        public static TSave_Words ExtractMainData()
        {
            MemoryStream ms = ExtractOneFileToMemory("words.xml");
            return ms == null ? null : Universal.ObjectXmlSerializer<TSave_Words>.Load(ms);
        }

        /// <summary>
        /// An entry of the open archive in memory, positioned at its start; null when it is not there.
        /// </summary>
        public static MemoryStream ExtractOneFileToMemory(string aName)
        {
            ZipArchiveEntry entry = archive.GetEntry(aName);
            if (entry == null) return null;
            MemoryStream ms = new MemoryStream();
            using (Stream s = entry.Open()) s.CopyTo(ms);
            ms.Position = 0;
            return ms;
        }

        /// <summary>
        /// Extracts an entry into aDirectory (with aTrimPath without the entry's directories); an existing
        /// file is kept unless aOverwrite. Null when the entry is not there.
        /// </summary>
        public static ZipFileResult ExtractOneFile(string aName, string aDirectory, bool aOverwrite, bool aTrimPath)
        {
            ZipArchiveEntry entry = archive.GetEntry(aName);
            if (entry == null) return null;
            string target = Path.Combine(aDirectory, aTrimPath ? entry.Name : entry.FullName.Replace('/', Path.DirectorySeparatorChar));
            System.IO.Directory.CreateDirectory(Path.GetDirectoryName(target));
            if (aOverwrite || !System.IO.File.Exists(target)) entry.ExtractToFile(target, true);
            ZipFileResult result = new ZipFileResult();
            result.extractedTo = target;
            return result;
        }
    }
}
