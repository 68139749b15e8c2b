/*
 * Checks how settings are saved. The permanent settings are written beside the program with the
 * last user and the proxy. User settings make a round trip through ObjectXmlSerializer with font,
 * colours, sex and photo source intact.
 */
using System.Drawing;
using System.IO;
using LVCSRDiktat;
using Universal;
using Xunit;

namespace Companions.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void PermanentSettingsAreSavedBesideTheProgramWithTheLastUser()
        {
            Settings.Now.CurrentSettingsName = "Jan Novák";
            Settings.Now.proxy = "http://localhost:8080";
            // The path is set only to show that it is not saved: the loaded value is null.
            Settings.Now.CurrentSettingsPath = "/tmp/ignored";
            Assert.True(Settings.SavePermaSettings());
            // The file lies in DirMain and is named after the executable, with .xml in place of
            // its extension.
            string file = Path.Combine(Settings.DirMain, Path.GetFileNameWithoutExtension(System.Windows.Forms.Application.ExecutablePath) + ".xml");
            Assert.Contains("<LastUser>Jan Novák</LastUser>", File.ReadAllText(file));

            TSave_PermaSettings loaded = ObjectXmlSerializer<TSave_PermaSettings>.Load(file);
            Assert.Equal("Jan Novák", loaded.CurrentSettingsName);
            Assert.Equal("http://localhost:8080", loaded.proxy);
            // The proxy is cleared again so that later tests do not pick it up.
            Settings.Now.proxy = null;
            Assert.Equal("Companions", loaded.ProgramName);
            Assert.Null(loaded.CurrentSettingsPath);
        }

        [Fact]
        public void UserSettingsKeepFontColoursAndSex()
        {
            TSave_UserSettings s = new TSave_UserSettings();
            s.TEXT_FONT = new Font("DejaVu Sans", 14f, FontStyle.Bold);
            s.TEXT_COLOR_NORMAL = Color.FromArgb(10, 20, 30);
            s.eSex = TSave_UserSettings.Pohlavi.Žena;
            s.currentSource = TSave_UserSettings.Source.HTML;
            MemoryStream ms = new MemoryStream();
            // Saved to a memory stream and read back from position 0.
            ObjectXmlSerializer<TSave_UserSettings>.Save(s, ms);
            ms.Position = 0;
            TSave_UserSettings back = ObjectXmlSerializer<TSave_UserSettings>.Load(ms);
            Assert.Equal(14f, back.TEXT_FONT.Size);
            Assert.True(back.TEXT_FONT.Bold);
            Assert.Equal(Color.FromArgb(10, 20, 30).ToArgb(), back.TEXT_COLOR_NORMAL.ToArgb());
            Assert.Equal(TSave_UserSettings.Pohlavi.Žena, back.eSex);
            Assert.Equal(TSave_UserSettings.Source.HTML, back.currentSource);
            // The volume is not set here, so -1 is the value a new settings object keeps through
            // the round trip.
            Assert.Equal(-1f, back.lSoundVolume);
        }
    }
}
