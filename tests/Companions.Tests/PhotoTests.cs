/*
 * Tests where the main window takes its photos from: a folder, an HTML page, a Flickr album, and a
 * photo carrying an EXIF orientation. ChooseSource registers the answer for the options dialog and
 * then opens it through the private menu handler. Every choice therefore runs the same loading
 * path a user starts. Pages and images come from the Folder of an ActivationServer object over
 * HTTP. WaitForPhoto is called before each turn so that a photo still loading does not overlap the
 * next step.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LVCSRDiktat;
using Xunit;

namespace Companions.Tests
{
    [Collection("engine")]
    public class PhotoTests
    {
        private static void AnswerOptions(TSave_UserSettings.Source aSource, string aUrl)
        {
            Ui.WhenShown<foSettings>(f =>
            {
                // The enum value is used directly as the combo box index, so the items must follow
                // the order of Source.
                Ui.Find<ComboBox>(f, "cSource").SelectedIndex = (int)aSource;
                Ui.Find<TextBox>(f, "tSourceUrl").Text = aUrl;
                f.AcceptButton.PerformClick();
            });
        }

        private static void ChooseSource(MainWindow w, TSave_UserSettings.Source aSource, string aUrl)
        {
            // The answer is registered first, because the dialog is shown modally inside the menu
            // call.
            AnswerOptions(aSource, aUrl);
            w.Call("tsmOptions_Click", null, EventArgs.Empty);
        }

        private static void Image(string aFile, int aWidth, int aHeight)
        {
            // A blank bitmap of the given size, saved as PNG, is enough here: only the file and
            // its dimensions matter.
            using (Bitmap b = new Bitmap(aWidth, aHeight)) b.Save(aFile, System.Drawing.Imaging.ImageFormat.Png);
        }

        [Fact]
        public void FolderPhotosTurnRoundAndTheSavedListIsUsedUntilTheFolderChanges()
        {
            using (MainWindow w = new MainWindow())
            {
                Label index = w.Get<Label>("lFotoIndex");
                w.WaitForPhoto();
                // Previous on the first photo wraps to the last one, [2/2]. Next from there wraps
                // back to [1/2].
                w.Call("buPrevFoto_Click", null, EventArgs.Empty);
                Assert.Equal("[2/2]", index.Text);
                w.WaitForPhoto();
                w.Call("buNextFoto_Click", null, EventArgs.Empty);
                Assert.Equal("[1/2]", index.Text);
                w.WaitForPhoto();

                // Choosing the same folder string again reuses the saved list, so the new third
                // photo is not seen and the index stays [1/2].
                Image(Path.Combine(w.Photos, "nová.png"), 120, 100);
                ChooseSource(w, TSave_UserSettings.Source.DIR, w.Photos);
                Assert.Equal("[1/2]", index.Text);
                w.WaitForPhoto();
                // A trailing separator makes the folder string differ, so the folder is read anew
                // and the list shows [1/3].
                ChooseSource(w, TSave_UserSettings.Source.DIR, w.Photos + Path.DirectorySeparatorChar);
                Assert.Equal("[1/3]", index.Text);
                File.Delete(Path.Combine(w.Photos, "nová.png"));
            }
        }

        [Fact]
        public void AnHtmlPageGivesItsLargeImagesWhichAreCachedUntilThePageChanges()
        {
            using (MainWindow w = new MainWindow())
            using (ActivationServer www = new ActivationServer("1.0.0.0+1"))
            {
                // The page has a 50 x 40 image and a 200 x 150 one under img/. Only the larger one
                // is expected in the list, with its relative src resolved against the page
                // address.
                File.WriteAllText(Path.Combine(www.Folder, "album.html"), "<html><body><img src=\"small.png\" alt=\"malý\"><p><img class=\"x\" src=\"img/big.png\"></body></html>");
                File.WriteAllText(Path.Combine(www.Folder, "other.html"), "<html><body></body></html>");
                Image(Path.Combine(www.Folder, "small.png"), 50, 40);
                Directory.CreateDirectory(Path.Combine(www.Folder, "img"));
                Image(Path.Combine(www.Folder, "img", "big.png"), 200, 150);
                string page = "http://localhost:" + www.Server.Port + "/album.html";

                ChooseSource(w, TSave_UserSettings.Source.HTML, page);
                Assert.Equal("[1/1]", w.Get<Label>("lFotoIndex").Text);
                Assert.Equal("big.png", w.Get<Label>("lFotoName").Text);
                PhotoItem photo = w.Form.currentList.fileList[0];
                Assert.Equal("http://localhost:" + www.Server.Port + "/img/big.png", photo.source);
                // The image is cached in the background, so the test waits for Cached before it
                // checks the file under the HTML cache folder and the saved list.
                MainWindow.WaitFor(() => photo.Cached);
                Assert.Equal(Path.Combine(Settings.DirCache, "HTML", "big.png"), photo.localSource);
                Assert.True(File.Exists(photo.localSource));
                Assert.True(Universal.ObjectXmlSerializer<TSave_FileList>.Load(Path.Combine(Settings.DirCache, "files_HTML.xml")).fileList[0].Cached);

                // A page with no images empties the list to [0/0], and the file cached for the old
                // page is deleted.
                ChooseSource(w, TSave_UserSettings.Source.HTML, "http://localhost:" + www.Server.Port + "/other.html");
                Assert.Equal("[0/0]", w.Get<Label>("lFotoIndex").Text);
                Assert.False(File.Exists(photo.localSource));
            }
        }

        [Fact]
        public void AMissingFolderOrAnUnreachablePageGivesTheMessageAndTheOptionsAgain()
        {
            using (MainWindow w = new MainWindow())
            using (ActivationServer www = new ActivationServer("1.0.0.0+1"))
            {
                w.WaitForPhoto();
                string missing = Path.Combine(w.Photos, "chybí"), message = null;
                // The options that the loading opens again choose a folder with a large photo; their OK
                // starts loading it, and the loading that opened them then loads it once more, mostly
                // while the first load still runs (a small photo would be loaded before that).
                string large = Path.Combine(Path.GetTempPath(), "companions-large");
                // The folder is recreated empty so that files left from an earlier run cannot
                // change the list.
                if (Directory.Exists(large)) Directory.Delete(large, true);
                Directory.CreateDirectory(large);
                // A 4000 x 3000 bitmap saved as BMP loads slowly enough for the second load to
                // start while the first still runs, as the comment above needs.
                using (Bitmap b = new Bitmap(4000, 3000)) b.Save(Path.Combine(large, "velká.bmp"), System.Drawing.Imaging.ImageFormat.Bmp);
                // When the missing-folder message comes, the handler both records it and registers
                // the answer for the options that open next.
                Ui.WhenMessage(m => { message = m; AnswerOptions(TSave_UserSettings.Source.DIR, large); });
                ChooseSource(w, TSave_UserSettings.Source.DIR, missing);
                Assert.Equal("Složka s fotkami '" + missing + "' neexistuje.", message);
                w.WaitForPhoto();
                Assert.Equal("velká.bmp", w.Get<Label>("lFotoName").Text);
                // The picture box holds the full-size image, not a scaled copy.
                Assert.Equal(new Size(4000, 3000), w.Get<PictureBox>("imPhoto").Image.Size);
                w.Call("buNextFoto_Click", null, EventArgs.Empty);
                w.WaitForPhoto();
                // The folder shown before the missing one, chosen again, shows its photo, not an emptied list.
                Ui.WhenMessage(m => AnswerOptions(TSave_UserSettings.Source.DIR, large));
                ChooseSource(w, TSave_UserSettings.Source.DIR, missing);
                Assert.Equal("[1/1]", w.Get<Label>("lFotoIndex").Text);
                w.WaitForPhoto();
                Directory.Delete(large, true);

                bool optionsAgain = false;
                // For the unreachable page the options are only checked for being shown. They are
                // closed without OK, and the list stays empty at [0/0].
                Ui.WhenMessage(m => { message = m; Ui.WhenShown<foSettings>(f => { optionsAgain = true; f.Close(); }); });
                ChooseSource(w, TSave_UserSettings.Source.HTML, "http://localhost:" + www.Server.Port + "/chybi.html");
                Assert.Equal("Tato stránka neexistuje nebo ji nelze načíst.", message);
                Assert.True(optionsAgain);
                Assert.Equal("[0/0]", w.Get<Label>("lFotoIndex").Text);
            }
        }

        [Fact]
        public void AFlickrAlbumIsReadFromAllItsPagesWithDuplicateTitlesNumbered()
        {
            using (MainWindow w = new MainWindow())
            using (ActivationServer www = new ActivationServer("1.0.0.0+1"))
            {
                string host = "http://localhost:" + www.Server.Port + "/";
                // Builds an img tag as the album markup has it: class pc_img, an address ending in
                // _m.jpg, and the title in alt. The listed source is expected without the _m part.
                Func<string, string, string> photo = (file, title) => "<img  src=\"" + host + file + "_m.jpg\" width=\"240\" alt=\"" + title + "\" class=\"pc_img\" />";
                // The first page has two photos with the same title and a link to page 2 inside
                // the Pages block.
                File.WriteAllText(Path.Combine(www.Folder, "album.html"), "<div class=\"Section\">" + photo("a", "Hrad") + photo("b", "Hrad") + "<div class=\"Pages\"><a href=\"/photos/tester/page2\">2</a></div></div>");
                Directory.CreateDirectory(Path.Combine(www.Folder, "photos", "tester"));
                // The escaped title on page 2 must come out decoded as "Les & louka".
                File.WriteAllText(Path.Combine(www.Folder, "photos", "tester", "page2"), "<div class=\"Section\">" + photo("c", "Les &amp; louka") + "</div>");
                // c.jpg is missing from the server: its load fails.
                foreach (string f in new[] { "a", "b" }) Image(Path.Combine(www.Folder, f + ".jpg"), 200, 150);

                ChooseSource(w, TSave_UserSettings.Source.FLICKR, host + "album.html");
                // Duplicate titles are numbered from the second one, so the list reads Hrad, then
                // Hrad 2.
                Assert.Equal(new[] { "Hrad", "Hrad 2", "Les & louka" }, w.Form.currentList.fileList.Select(p => p.name).ToArray());
                Assert.Equal(host + "c.jpg", w.Form.currentList.fileList[2].source);
                // The relative link to page 2 is expected to be requested as an address on the
                // Flickr host, and that request must appear in the local server's record.
                Assert.Contains(www.Server.Requests, r => r == "GET http://www.flickr.com/photos/tester/page2");

                // A photo that fails to load is not cached: the error image is not kept as the photo.
                w.WaitForPhoto();
                // Previous on the first photo wraps to the third, the one whose file the server
                // does not have.
                w.Call("buPrevFoto_Click", null, EventArgs.Empty);
                // Waiting for the request and for the loading bar to hide makes sure the failed
                // load has ended before the cache state is read.
                MainWindow.WaitFor(() => www.Server.Requests.Contains("GET " + host + "c.jpg") && !w.Get<ProgressBar>("pPhotoLoading").Visible);
                Assert.False(w.Form.currentList.fileList[2].Cached);
                Assert.Null(w.Form.currentList.fileList[2].localSource);
            }
        }

        [Fact]
        public void AnExifOrientationTurnsThePhoto()
        {
            using (MainWindow w = new MainWindow())
            {
                // A JPEG of 40 x 20 whose EXIF orientation (6) asks for a quarter turn.
                MemoryStream jpeg = new MemoryStream();
                // A blank 40 x 20 bitmap encoded as JPEG, which carries no orientation segment.
                using (Bitmap b = new Bitmap(40, 20)) b.Save(jpeg, System.Drawing.Imaging.ImageFormat.Jpeg);
                byte[] plain = jpeg.ToArray();
                byte[] exif = { 0xFF, 0xE1, 0, 34, (byte)'E', (byte)'x', (byte)'i', (byte)'f', 0, 0, 0x49, 0x49, 0x2A, 0, 8, 0, 0, 0, 1, 0, 0x12, 0x01, 3, 0, 1, 0, 0, 0, 6, 0, 0, 0, 0, 0, 0, 0 };
                string dir = Path.Combine(Path.GetTempPath(), "companions-exif"), file = Path.Combine(dir, "otočená.jpg");
                Directory.CreateDirectory(dir);
                // The segment is spliced in after the first two bytes of the encoded JPEG, ahead
                // of everything else the encoder wrote.
                File.WriteAllBytes(file, plain.Take(2).Concat(exif).Concat(plain.Skip(2)).ToArray());
                w.WaitForPhoto();
                ChooseSource(w, TSave_UserSettings.Source.DIR, dir);
                w.WaitForPhoto();

                // Mono's picture box loads from a stream, and libgdiplus reads EXIF only from a
                // file, so the handler gets the photo as the .NET picture box hands it over.
                PictureBox box = w.Get<PictureBox>("imPhoto");
                box.Image = System.Drawing.Image.FromFile(file);
                // The private imPhotoLoadingCnt is set to 1, as after one started load, so that
                // the completion handler takes the call as the end of that load.
                typeof(foMain).GetField("imPhotoLoadingCnt", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(w.Form, 1);
                w.Call("imPhoto_LoadCompleted", box, new System.ComponentModel.AsyncCompletedEventArgs(null, false, null));
                // The 40 x 20 image comes back as 20 x 40, so the handler turned it a quarter
                // turn.
                Assert.Equal(new Size(20, 40), box.Image.Size);
                Directory.Delete(dir, true);
            }
        }
    }
}
