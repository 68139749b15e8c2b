/*
 * Tests for the Universal helper library: the generic XML serializer for settings, saving under a
 * lock file, HTTP download and form posting against a local server, file name and path helpers,
 * URL completion, Czech spelling of numbers and transcription of text for speech. SavedSample and
 * SavedPart exist only to exercise the XML attributes that the serializer has to honour. The HTTP
 * tests start a LocalHttp server whose handler answers every request, and they dispose it at the
 * end of the test.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using Universal;
using Xunit;

namespace Companions.Tests
{
    /// <summary>
    /// The root element is written as "Saved", Name as a LastUser element, Scale as an attribute
    /// and RuntimeOnly not at all.
    /// </summary>
    [XmlRoot("Saved")]
    public class SavedSample
    {
        [XmlElement("LastUser")]
        public string Name;
        [XmlIgnore]
        public string RuntimeOnly;
        public int Count;
        public double Ratio;
        public System.Collections.Generic.List<string> Items = new System.Collections.Generic.List<string>();
        [XmlAttribute]
        public double Scale;
        [XmlElement(IsNullable = true)]
        public string Note;
        public SavedPart Part;
    }

    /// <summary>
    /// Nested type whose Id, as an attribute, must also survive a save and load.
    /// </summary>
    public class SavedPart
    {
        [XmlAttribute]
        public int Id;
    }

    public class UniversalTests
    {
        [Fact]
        public void SettingsAreSavedAndLoadedBackHonouringTheXmlAttributes()
        {
            SavedSample s = new SavedSample { Name = "jan", RuntimeOnly = "x", Count = 3, Ratio = 1.5, Scale = 2.5, Note = "pozn", Part = new SavedPart { Id = 7 } };
            s.Items.Add("a");
            s.Items.Add("b");
            string file = Path.GetTempFileName();
            // Under a culture with a decimal comma, numbers are still written with a dot.
            System.Globalization.CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // Czech culture uses a decimal comma; the old culture is restored in finally so later
            // tests are unaffected.
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("cs-CZ");
            try { ObjectXmlSerializer<SavedSample>.Save(s, file); }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
            // An element of an older version, unknown now, is passed over.
            File.WriteAllText(file, File.ReadAllText(file).Replace("<LastUser>", "<Old><Value>1</Value></Old><LastUser>"));
            string xml = File.ReadAllText(file);
            Assert.Contains("<Saved", xml);
            Assert.Contains("<LastUser>jan</LastUser>", xml);
            Assert.DoesNotContain("RuntimeOnly", xml);

            // Loading must put every field back; RuntimeOnly stays null because it was never
            // written.
            SavedSample back = ObjectXmlSerializer<SavedSample>.Load(file);
            Assert.Equal("jan", back.Name);
            Assert.Null(back.RuntimeOnly);
            Assert.Equal(3, back.Count);
            Assert.Equal(1.5, back.Ratio);
            Assert.Equal(new[] { "a", "b" }, back.Items);
            Assert.Equal(2.5, back.Scale);
            Assert.Equal("pozn", back.Note);
            Assert.Equal(7, back.Part.Id);

            MemoryStream ms = new MemoryStream();
            ObjectXmlSerializer<SavedSample>.Save(s, ms);
            // The stream must be rewound after saving, or Load would read from its end.
            ms.Position = 0;
            Assert.Equal("jan", ObjectXmlSerializer<SavedSample>.Load(ms).Name);
        }

        [Fact]
        public void AFailedSafeSaveThrowsAndStillReleasesTheLock()
        {
            string file = Path.GetTempFileName();
            // Taking the lock creates a lock file beside the target and returns an open stream on
            // it.
            FileStream fileLock = Utils.threadSafeFileWorkBegin(file, 100, 100);
            Assert.True(File.Exists(file + ".$lock"));
            // Nothing was written to file.new, so it cannot replace the file.
            Assert.Throws<FileNotFoundException>(() => Utils.threadSafeFileSaveEnd(file, false, fileLock, true));
            // The lock file must be gone even though the save threw.
            Assert.False(File.Exists(file + ".$lock"));
            File.Delete(file);
        }

        [Fact]
        public void FileGetterDownloadsThroughHttpIntoAStreamAndAFile()
        {
            using (LocalHttp server = new LocalHttp(ctx => LocalHttp.Answer(ctx, "obsah souboru")))
            {
                MemoryStream ms = new MemoryStream();
                CookieCollection cookies = new CookieCollection();
                // The synchronous overload writes the response body into the given stream.
                new FileGetter().GetFileSynchronous(server.Url + "file.txt", ms, null, false, null, ref cookies, false, null);
                Assert.Equal("obsah souboru", Encoding.UTF8.GetString(ms.ToArray()));

                string target = Path.GetTempFileName();
                FileGetter getter = new FileGetter();
                ManualResetEvent done = new ManualResetEvent(false);
                bool succeeded = false;
                long progress = 0;
                // Keeps only the latest count of bytes read; "obsah souboru" is 13 bytes, all
                // ASCII.
                getter.ProgressChanged += (state, readed, full, start) => progress = readed;
                getter.FileDownloaded += (state, ok, e, c, name) => { succeeded = ok; done.Set(); };
                getter.GetFile(server.Url + "file.txt", target, null, null, new CookieCollection(), null);
                // GetFile returns before the download ends, so the test waits up to ten seconds
                // for FileDownloaded.
                Assert.True(done.WaitOne(10000));
                Assert.True(succeeded);
                Assert.Equal(13, progress);
                Assert.Equal("obsah souboru", File.ReadAllText(target));
            }
        }

        [Fact]
        public void PostSubmitterPostsTheItemsAndReturnsTheAnswer()
        {
            string body = null;
            using (LocalHttp server = new LocalHttp(ctx =>
            {
                // The handler stores the raw request body so the test can check the encoding.
                body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                LocalHttp.Answer(ctx, ctx.Request.HttpMethod + "\nhotovo");
            }))
            {
                PostSubmitter post = new PostSubmitter();
                post.Url = server.Url;
                post.Type = PostSubmitter.PostTypeEnum.Post;
                post.PostItems.Add("regname", "Jan Novák");
                post.PostItems.Add("prodnum", "1&2");
                Assert.Equal("POST\nhotovo", post.Post());
                // Form encoding turns the space into "+", the accented letter into its UTF-8 bytes
                // %c3%a1 and the "&" inside a value into %26, and joins the items with "&" in the
                // order they were added.
                Assert.Equal("regname=Jan+Nov%c3%a1k&prodnum=1%262", body);
                Assert.Equal(body, post.postParams);
            }
        }

        [Fact]
        public void FileNamesAreMadeValidAndSafe()
        {
            // Characters not allowed in file names become underscores.
            Assert.Equal("a_b_c_d.txt", Utils.GetValidFileName("a/b:c*d.txt"));
            // Only the last dot is kept as the extension separator; earlier dots become
            // underscores.
            Assert.Equal("a_b.txt", Utils.GetValidFileName("a.b.txt"));

            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // The directory does not exist yet; with these flags the call yields a path to a file
            // that then exists.
            string first = Utils.GetSafeFileName(dir, "x.txt", true, true);
            Assert.True(File.Exists(first));
            string second = Utils.GetSafeFileName(dir, "x.txt", true, true);
            // The name is taken, so a numbered suffix is added before the extension.
            Assert.Equal(Path.Combine(dir, "x_0001.txt"), second);
            // A 300-character name is shortened to a full path of 226 characters that still ends
            // in its extension.
            string longName = Utils.GetSafeFileName(dir, new string('n', 300) + ".txt", false, false);
            Assert.Equal(226, longName.Length);
            Assert.EndsWith(".txt", longName);
        }

        [Fact]
        public void RelativePathsAndUrlCompletion()
        {
            // The result always uses backslashes, even for forward-slash inputs, and uses ".." to
            // climb out of the base folder.
            Assert.Equal("b\\c.jpg", Utils.GetRelativePath("/tmp/a", "/tmp/a/b/c.jpg"));
            Assert.Equal("..\\d\\c.jpg", Utils.GetRelativePath("c:\\a\\b", "c:\\a\\d\\c.jpg"));
            // Paths on different drives have no relative form and throw.
            Assert.Throws<ArgumentException>(() => Utils.GetRelativePath("c:\\a", "d:\\a"));

            Assert.Equal("http://h/p/img.jpg", Utils.CompleteURL("http://h/p/page.html", "img.jpg"));
            Assert.Equal("http://h/img.jpg", Utils.CompleteURL("http://h/p/q/page.html", "../../img.jpg"));
            Assert.Equal("http://h/x/img.jpg", Utils.CompleteURL("http://h/p/page.html", "/x/img.jpg"));
            Assert.Equal("http://o/img.jpg", Utils.CompleteURL("http://h/p/page.html", "http://o/img.jpg"));
            Assert.Equal("http://www.o.cz/i.jpg", Utils.CompleteURL("http://h/page.html", "www.o.cz/i.jpg"));
            Assert.Equal("http://h/p/page.html", Utils.CompleteURL("http://h/p/page.html?a=1", ""));
            Assert.Equal("http://h/p/", Utils.CompleteURL("http://h/p/q/page.html", ".."));
        }

        [Fact]
        public void NumbersAreSpelledInCzechAndGrouped()
        {
            Assert.Equal("nula", Utils.ConvertNumberToWord(0));
            Assert.Equal("dvanáct", Utils.ConvertNumberToWord(12));
            Assert.Equal("sto pět", Utils.ConvertNumberToWord(105));
            Assert.Equal("dvě stě čtyřicet jedna", Utils.ConvertNumberToWord(241));
            // Three takes "tisíce" while twenty-one takes "tisíc".
            Assert.Equal("tři tisíce sedm", Utils.ConvertNumberToWord(3007));
            Assert.Equal("dvacet jedna tisíc", Utils.ConvertNumberToWord(21000));
            Assert.Equal("sto tisíc jedna", Utils.ConvertNumberToWord(100001));
            Assert.Equal("sto jedna tisíc pět set", Utils.ConvertNumberToWord(101500));
            Assert.Equal("dvě stě tisíc pět set", Utils.ConvertNumberToWord(200500));
            Assert.Equal("sto dvacet tři tisíc čtyři sta padesát šest", Utils.ConvertNumberToWord(123456));
            // Seven-digit numbers are read out digit by digit rather than as a whole.
            Assert.Equal("jedna dva tři čtyři pět šest sedm", Utils.ConvertNumberToWord(1234567));
            // Thousands are grouped with the given separator, and numbers under 1000 are left as
            // they are.
            Assert.Equal("1 234 567", Utils.FormatNumber(1234567, ' '));
            Assert.Equal("123", Utils.FormatNumber(123, ' '));
        }

        [Fact]
        public void TextIsTranscribedForSpeech()
        {
            // With the third argument false, digits are spelled out and "e-mail" is respelled as
            // pronounced; with it true, digits stay and only the hyphen goes; punctuation and "%"
            // are always spoken as words.
            Assert.Equal("ímejl čárka dvacet pět procento", Utils.TranscribeText("e-mail, 25%", false, false));
            Assert.Equal("email čárka 25 procento", Utils.TranscribeText("e-mail, 25%", false, true));
            Assert.Equal("verze jedna tečka dva", Utils.TranscribeText("verze 1.2", false, false));
            // The "&" accelerator mark is dropped, and a button text can give several spoken
            // variants.
            Assert.Equal(new[] { "oukej", "okej" }, Utils.TranscribeButtonText("&OK", false));
            Assert.Equal(new[] { "Kencl" }, Utils.TranscribeButtonText("Cancel", false));
            // Null input gives an empty string instead of throwing.
            Assert.Equal("", Utils.TranscribeText(null, false, false));
        }
    }
}
