namespace LVCSRDiktat.Properties
{
    /// <summary>
    /// Texts of the About dialog.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Sections "MailTo:", "Company and URLs:" and "Components:", each ending with "\r\n---\r\n".
        /// This build has no support address, no company pages and ships no component with a
        /// licence file of its own, so every section is left out.
        /// </summary>
        internal static string components
        {
            get { return ""; }
        }
    }
}
