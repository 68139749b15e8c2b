/*
 * Collects a recognition set's activation data and builds the request posted to the activation
 * server. ActivateSet asks the engine for the set's name and licence mode and seeds the numbers
 * from Settings.Now. It then lets foActivation edit them, and writes them back and saves when they
 * changed. FillPostParams builds a POST of product, version, set and user name, through the
 * configured proxy if any.
 */
using System.Windows.Forms;
using cz.jaldefen.drariza.LVCSR.API;
using cz.jaldefen.drariza.LVCSR.APITypes;
using Universal;

namespace LVCSRDiktat
{
    public delegate PostSubmitter FillPostParamsDelegate();

    public delegate string GenerateConfirmationNumberDelegate(string aVocFilePath, string aRegName);

    /// <summary>
    /// The activation data of a recognition set.
    /// </summary>
    public class TSave_VocSettings
    {
        public enum LicenceMode
        {
            DEMO,
            FULL
        }

        public string Name;
        public string pchProductNumber;
        public string pchConfirmationNumber;
        public string pchRegistrationNumber;
        public string pchUserName;
        /// <summary>
        /// Defaults to FULL; ActivateSet sets it from the engine's set info.
        /// </summary>
        public LicenceMode licenceMode = LicenceMode.FULL;
    }

    /// <summary>
    /// Activation of the recognition set and the parameters the activation server is posted.
    /// </summary>
    public static class Activate
    {
        public const string ServerUrl = "http://www.activation-server.example/reg/aktivace/";

        /// <summary>
        /// Activates the set with foActivation and keeps its activation data in Settings.Now.
        /// </summary>
        /// <returns>true when the set is activated</returns>
        public static bool ActivateSet(Form aOwner, string aSetFile)
        {
            tSetInfo info = new tSetInfo();
            LvcsrAPI.GetNewSetInfo(aSetFile, info);
            TSave_VocSettings voc = new TSave_VocSettings();
            voc.Name = info.Name;
            // Engine licence mode 0 maps to DEMO and any other value to FULL.
            voc.licenceMode = info.LicenceMode == 0 ? TSave_VocSettings.LicenceMode.DEMO : TSave_VocSettings.LicenceMode.FULL;
            voc.pchProductNumber = Settings.Now.pchProductNumber;
            voc.pchConfirmationNumber = Settings.Now.pchConfirmationNumber;
            voc.pchRegistrationNumber = Settings.Now.pchRegistrationNumber;

            bool changed;
            DialogResult result;
            using (foActivation f = new foActivation())
            {
                // Only the dialog result decides the return value; changed and voc are checked
                // below whatever it is, so numbers edited before a cancel are still saved.
                result = f.ShowDialog(aOwner, aSetFile, Settings.Now.pchUserName, voc, out changed, false, null);
            }
            // The three numbers are copied together so the stored product, confirmation and
            // registration numbers all come from one activation.
            if (changed || voc.pchProductNumber != Settings.Now.pchProductNumber)
            {
                Settings.Now.pchProductNumber = voc.pchProductNumber;
                Settings.Now.pchConfirmationNumber = voc.pchConfirmationNumber;
                Settings.Now.pchRegistrationNumber = voc.pchRegistrationNumber;
                Settings.SavePermaSettings();
            }
            return result == DialogResult.OK;
        }

        /// <summary>
        /// The update check's request: the program, its version, the set and the user.
        /// </summary>
        public static PostSubmitter FillPostParams()
        {
            PostSubmitter post = new PostSubmitter();
            post.Url = ServerUrl;
            // An empty proxy setting leaves the request without an explicit proxy.
            if (!string.IsNullOrEmpty(Settings.Now.proxy)) post.Proxy = new System.Net.WebProxy(Settings.Now.proxy);
            post.Type = PostSubmitter.PostTypeEnum.Post;
            // Marks the request as an update check; the other fields tell the server what is
            // installed and for whom.
            post.PostItems.Add("action[py-update]", "1");
            post.PostItems.Add("program", AssemblyInfo.AssemblyProduct);
            post.PostItems.Add("version", AssemblyInfo.AssemblyVersion);
            post.PostItems.Add("set", Settings.Now.pchSetPathName);
            post.PostItems.Add("regname", Settings.Now.pchUserName);
            return post;
        }
    }
}
