/*
 * Tests saving and opening documents. Text survives .LVCSR, .RTF and .TXT, but only the .LVCSR
 * archive restores the words and their recordings. Other cases are inserting an archive before
 * existing text, archives saved by an older version or for another set, and an unknown file type.
 * The last test builds version 1.99 archives by hand and reads them with GZiper. Each is a gzip
 * stream with "LVCSR FILE", the entry count and a zero, then each entry as its size, a zero, a
 * description, a zero, its data and a zero.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using cz.jaldefen.drariza.LVCSR.API;
using cz.jaldefen.drariza.LVCSR.OtherTypes;
using LVCSR4.V1_04;
using LVCSRDiktat;
using LVCSRDiktat.OldLoad.V199;
using Xunit;

namespace Companions.Tests
{
    [Collection("engine")]
    public class DocumentTests
    {
        [Fact]
        public void ADocumentSavedAsLvcsrRtfOrTxtOpensWithTheSameTextAndTheArchiveWithItsWords()
        {
            using (Dictation d = new Dictation())
            {
                // .TXT is written in code page 1250 and read in the system's code page (1250 on a
                // Czech Windows, UTF-8 under Mono here), so the text keeps to ASCII.
                d.Dictate("to je moje fotka");
                string text = d.Box.Text;
                string dir = Path.Combine(Path.GetTempPath(), "companions-doc-" + Guid.NewGuid());
                Directory.CreateDirectory(dir);
                foreach (string ext in new[] { ".LVCSR", ".RTF", ".TXT" })
                {
                    string file = Path.Combine(dir, "dokument" + ext);
                    string setId;
                    // The metadata names the current set, so opening the file later does not treat
                    // it as belonging to another set.
                    TSave_Words save = new TSave_Words { VocabularyName = LvcsrAPI.GetSetInfo(out setId).Name };
                    save.VocabularyID = setId;
                    // The text's length as an insertion puts it in: without the final line break.
                    save.TextLength = d.Box.Text.TrimEnd('\n').Length;
                    Assert.True(d.Box.saveFile(file, ext, save));
                    // Cleared so the open below must restore the text and words by itself.
                    d.Box.ClearAll();
                    TSave_Words loaded;
                    // Recordings in the archive are extracted into dir, the second argument.
                    Assert.True(d.Box.openFile(file, dir, ext, out loaded, true, true));
                    Assert.Equal(text.TrimEnd(), d.Box.Text.TrimEnd());
                    if (ext == ".LVCSR")
                    {
                        Assert.Equal(new[] { "to", "je", "moje", "fotka" }, d.Box.finalWords.ConvertAll(w => w.chWord).ToArray());
                        Assert.True(File.Exists(d.Box.finalWords[0].sSource));
                        // The word's source now points at its extracted copy in dir.
                        Assert.Equal(Path.Combine(dir, Path.GetFileName(d.Box.finalWords[0].sSource)), d.Box.finalWords[0].sSource);
                    }
                    else Assert.Empty(d.Box.finalWords);
                }

                // Inserting the archive before the text shifts the words after it.
                d.Box.ClearAll();
                d.Dictate("dobrý den");
                // Placing the caret at 0 makes the insertion go before the dictated text.
                d.Box.Select(0, 0);
                Assert.True(d.Box.insertFile(Path.Combine(dir, "dokument.LVCSR"), dir, true, true));
                // The inserted words come first, and "den" has shifted by the inserted text's
                // length; the substring check proves its position matches the text.
                Assert.Equal(new[] { "to", "je", "moje", "fotka", "dobrý", "den" }, d.Box.finalWords.ConvertAll(w => w.chWord).ToArray());
                Word den = d.Box.finalWords[5];
                Assert.Equal("den", d.Box.Text.Substring(den.lStartPosition, den.lLength));

                // A document saved before version 1.0.1.0 opens as formatted text only; its
                // extracted recordings are deleted when the user does not keep them.
                string old = Path.Combine(dir, "stary.LVCSR"), wavs = Path.Combine(dir, "wavy");
                Directory.CreateDirectory(wavs);
                string oldSetId;
                TSave_Words oldSave = new TSave_Words { VocabularyName = LvcsrAPI.GetSetInfo(out oldSetId).Name, ProgramVersion = "1.0.0.0" };
                oldSave.VocabularyID = oldSetId;
                Assert.True(d.Box.saveFile(old, ".LVCSR", oldSave));
                string question = null;
                // Answering No to the question about keeping the recordings makes openFile delete
                // the files extracted into wavs.
                Ui.WhenMessage(m => question = m, System.Windows.Forms.DialogResult.No);
                TSave_Words oldLoaded;
                Assert.True(d.Box.openFile(old, wavs, ".LVCSR", out oldLoaded, true, true));
                Assert.StartsWith("Tento soubor je uložen ve starém formátu", question);
                Assert.Empty(d.Box.finalWords);
                Assert.Empty(Directory.GetFiles(wavs));
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void AnArchiveOfAnotherSetGoesToOpenSetOrOpensInThisOneAndAnUnknownTypeIsNotSaved()
        {
            using (Dictation d = new Dictation())
            {
                d.Dictate("dobrý den");
                string dir = Path.Combine(Path.GetTempPath(), "companions-doc-" + Guid.NewGuid());
                Directory.CreateDirectory(dir);
                string file = Path.Combine(dir, "jiny.LVCSR");
                // The set id and name differ from the loaded set's, which is what the opens below
                // react to.
                TSave_Words save = new TSave_Words { VocabularyID = "jiny-komplet", VocabularyName = "Jiný komplet", TextLength = d.Box.TextLength };
                string message = null;
                Ui.WhenMessage(m => message = m);
                // .DOC is not a known type, so the save shows a message and returns false without
                // writing.
                Assert.False(d.Box.saveFile(Path.Combine(dir, "jiny.DOC"), ".DOC", save));
                Assert.Equal("Neznámý typ souboru", message);
                Assert.True(d.Box.saveFile(file, ".LVCSR", save));
                // checkFileData reads the stored metadata without opening the document, and gives
                // null for the file that was never written.
                Assert.Equal("Jiný komplet", d.Box.checkFileData(file).VocabularyName);
                Assert.Null(d.Box.checkFileData(Path.Combine(dir, "jiny.DOC")));

                TSave_Words loaded;
                string asked = null;
                bool otherSetInstalled = true;
                d.Box.OpenSet += (aName, aFile) => { asked = aName + "|" + aFile; return otherSetInstalled; };
                // When the OpenSet handler returns true, openFile returns false and loads nothing
                // into the box.
                Assert.False(d.Box.openFile(file, dir, ".LVCSR", out loaded, true, true));
                Assert.Equal("Jiný komplet|" + file, asked);
                Assert.Empty(d.Box.finalWords);

                otherSetInstalled = false;
                Ui.WhenMessage(m => message = m);
                // When the handler returns false, the archive opens in the current set after a
                // warning, and its words are loaded.
                Assert.True(d.Box.openFile(file, dir, ".LVCSR", out loaded, true, true));
                Assert.StartsWith("Tento soubor je určen pro komplet \"Jiný komplet\"", message);
                Assert.Equal(new[] { "dobrý", "den" }, d.Box.finalWords.ConvertAll(w => w.chWord).ToArray());
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void AVersion199ArchiveIsReadAndItsWordsConvertedAndASecondArchiveGetsItsOwnSources()
        {
            TSave_OldWords old = new TSave_OldWords { VocabularyID = "companions-cs", TextLength = 5 };
            old.Words.Add(new Word { lWordID = 3, lStartPosition = 0, lLength = 5, sSource = "0.wav" });
            MemoryStream words = new MemoryStream();
            Universal.ObjectXmlSerializer<TSave_OldWords>.Save(old, words);
            byte[] rtf = Encoding.ASCII.GetBytes("{\\rtf1 Dobry}");

            // The word list, the text, then the sources, each as size, description and data.
            Func<string[], string> archive = sources =>
            {
                string file = Path.GetTempFileName();
                using (GZipStream gz = new GZipStream(File.Create(file), CompressionMode.Compress))
                {
                    // The count is the word list and the text plus the sources, so one source
                    // gives 3, matching lFilesCount below.
                    byte[] head = Encoding.ASCII.GetBytes("LVCSR FILE" + (2 + sources.Length) + "\0");
                    gz.Write(head, 0, head.Length);
                    foreach (byte[] entry in new[] { words.ToArray(), rtf }.Concat(sources.Select(Encoding.ASCII.GetBytes)))
                    {
                        // The size and the description "popis" are each followed by a zero.
                        byte[] size = Encoding.ASCII.GetBytes(entry.Length + "\0popis\0");
                        gz.Write(size, 0, size.Length);
                        gz.Write(entry, 0, entry.Length);
                        // A zero follows each entry's data.
                        gz.WriteByte(0);
                    }
                }
                return file;
            };
            string first = archive(new[] { "zvuk 0" }), second = archive(new[] { "zvuk A", "zvuk B" });

            GZiper.OpenArchive(first);
            Assert.Equal(3, GZiper.lFilesCount);
            // GetMainData converts the old word list to TSave_Words and sets ProgramVersion to
            // "1.99".
            TSave_Words converted = GZiper.GetMainData();
            Assert.Equal("1.99", converted.ProgramVersion);
            Assert.Equal("companions-cs", converted.VocabularyID);
            Assert.Equal(3, converted.Words[0].lWordID);
            MemoryStream main = new MemoryStream();
            string description;
            // The text entry is extracted by the name main.rtf, and sources by Sources/ followed
            // by their index.
            Assert.True(GZiper.ExtractFile("main.rtf", main, out description));
            Assert.Equal("popis", description);
            Assert.Equal("{\\rtf1 Dobry}", Encoding.ASCII.GetString(main.ToArray()));

            GZiper.OpenArchive(second);
            MemoryStream source = new MemoryStream();
            // After the second archive is opened, Sources/1 is its second source, "zvuk B", with
            // nothing left over from the first archive.
            Assert.True(GZiper.ExtractFile("Sources/1", source, out description));
            Assert.Equal("zvuk B", Encoding.ASCII.GetString(source.ToArray()));

            // A damaged archive that ends after its count (with no zero after it) fails instead of
            // reading on past its end.
            string damaged = Path.GetTempFileName();
            using (GZipStream gz = new GZipStream(File.Create(damaged), CompressionMode.Compress))
                gz.Write(Encoding.ASCII.GetBytes("LVCSR FILE3"), 0, 11);
            // Runs on a task so that a read which never ends cannot hang the test. Wait(10000)
            // throws AggregateException only if the task faults within 10 seconds, and on timeout
            // returns false, which fails Assert.Throws.
            Task<bool> extract = Task.Run(() =>
            {
                GZiper.OpenArchive(damaged);
                return GZiper.ExtractFile("Sources/0", new MemoryStream(), out description);
            });
            Assert.Throws<AggregateException>(() => extract.Wait(10000));
            // Closes the archive left open by the failed read before the temporary files are
            // deleted.
            GZiper.CloseArchive();
            File.Delete(first);
            File.Delete(second);
            File.Delete(damaged);
        }
    }
}
