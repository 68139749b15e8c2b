using System;
using System.IO;

namespace Companions
{
    /// <summary>
    /// The talk log: what the user and the system said, in &lt;exe name&gt;_talk.log beside the program.
    /// </summary>
    public static class LogTalk
    {
        private static readonly object fLock = new object();

        public static string FileName
        {
            get { return Path.Combine(LVCSRDiktat.Settings.DirMain, Path.GetFileNameWithoutExtension(global::System.Windows.Forms.Application.ExecutablePath) + "_talk.log"); }
        }

        public static void User(string aText)
        {
            Write("Uživatel", aText);
        }

        public static void System(string aText)
        {
            Write("System", aText);
        }

        private static void Write(string aSpeaker, string aText)
        {
            lock (fLock)
            {
                File.AppendAllText(FileName, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + aSpeaker + ": " + aText + Environment.NewLine);
            }
        }
    }

    /// <summary>
    /// The browser of the Samuela page.
    /// </summary>
    public class WebBrowserMy : global::System.Windows.Forms.WebBrowser
    {
    }
}
