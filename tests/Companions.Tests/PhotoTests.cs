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
        private static void ChooseSource(MainWindow w, TSave_UserSettings.Source aSource, string aUrl)
        {
            Ui.WhenShown<foSettings>(f =>
            {
                Ui.Find<ComboBox>(f, "cSource").SelectedIndex = (int)aSource;
                Ui.Find<TextBox>(f, "tSourceUrl").Text = aUrl;
                f.AcceptButton.PerformClick();
            });
            w.Call("tsmOptions_Click", null, EventArgs.Empty);
        }

        private static void Image(string aFile, int aWidth, int aHeight)
        {
            using (Bitmap b = new Bitmap(aWidth, aHeight)) b.Save(aFile, System.Drawing.Imaging.ImageFormat.Png);
        }

        [Fact]
        public void FolderPhotosTurnRoundAndTheSavedListIsUsedUntilTheFolderChanges()
        {
            using (MainWindow w = new MainWindow())
            {
                Label index = w.Get<Label>("lFotoIndex");
                // Mono's picture box loads one photo at a time: wait as a user looks at each.
                Action shown = () => MainWindow.WaitFor(() => !w.Get<ProgressBar>("pPhotoLoading").Visible);
                shown();
                w.Call("buPrevFoto_Click", null, EventArgs.Empty);
                Assert.Equal("[2/2]", index.Text);
                shown();
                w.Call("buNextFoto_Click", null, EventArgs.Empty);
                Assert.Equal("[1/2]", index.Text);
                shown();

                Image(Path.Combine(w.Photos, "nová.png"), 120, 100);
                ChooseSource(w, TSave_UserSettings.Source.DIR, w.Photos);
                Assert.Equal("[1/2]", index.Text);
                shown();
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
                MainWindow.WaitFor(() => photo.Cached);
                Assert.Equal(Path.Combine(Settings.DirCache, "HTML", "big.png"), photo.localSource);
                Assert.True(File.Exists(photo.localSource));
                Assert.True(Universal.ObjectXmlSerializer<TSave_FileList>.Load(Path.Combine(Settings.DirCache, "files_HTML.xml")).fileList[0].Cached);

                ChooseSource(w, TSave_UserSettings.Source.HTML, "http://localhost:" + www.Server.Port + "/other.html");
                Assert.Equal("[0/0]", w.Get<Label>("lFotoIndex").Text);
                Assert.False(File.Exists(photo.localSource));
            }
        }

        [Fact]
        public void AFlickrAlbumIsReadFromAllItsPagesWithDuplicateTitlesNumbered()
        {
            using (MainWindow w = new MainWindow())
            using (ActivationServer www = new ActivationServer("1.0.0.0+1"))
            {
                string host = "http://localhost:" + www.Server.Port + "/";
                Func<string, string, string> photo = (file, title) => "<img  src=\"" + host + file + "_m.jpg\" width=\"240\" alt=\"" + title + "\" class=\"pc_img\" />";
                File.WriteAllText(Path.Combine(www.Folder, "album.html"), "<div class=\"Section\">" + photo("a", "Hrad") + photo("b", "Hrad") + "<div class=\"Pages\"><a href=\"/photos/tester/page2\">2</a></div></div>");
                Directory.CreateDirectory(Path.Combine(www.Folder, "photos", "tester"));
                File.WriteAllText(Path.Combine(www.Folder, "photos", "tester", "page2"), "<div class=\"Section\">" + photo("c", "Les &amp; louka") + "</div>");
                foreach (string f in new[] { "a", "b", "c" }) Image(Path.Combine(www.Folder, f + ".jpg"), 200, 150);

                ChooseSource(w, TSave_UserSettings.Source.FLICKR, host + "album.html");
                Assert.Equal(new[] { "Hrad", "Hrad 2", "Les & louka" }, w.Form.currentList.fileList.Select(p => p.name).ToArray());
                Assert.Equal(host + "c.jpg", w.Form.currentList.fileList[2].source);
                Assert.Contains(www.Server.Requests, r => r == "GET http://www.flickr.com/photos/tester/page2");
            }
        }
    }
}
