// Stand-in of the Haptek Player installer: the player with Samuela is a renderer that is not
// here. It only writes the release the program checks into the registry (Mono keeps it in its
// own registry folder) and a blank HTML page that stands in for the Samuela page.
using System.IO;
using Microsoft.Win32;

namespace Hosts
{
    public static class HaptekStandIn
    {
        public const string KEY = @"SOFTWARE\Haptek\Haptek VirtualFriend 3\Current Version";

        /// <returns>the URI of the blank Samuela page</returns>
        public static string Install(string aRelease, string aFolder)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(KEY))
            {
                key.SetValue("Release", aRelease);
            }
            string page = Path.GetFullPath(Path.Combine(aFolder, "samuela.html"));
            File.WriteAllText(page, "<html><head><title>Samuela</title></head><body></body></html>");
            return new System.Uri(page).AbsoluteUri;
        }
    }
}
