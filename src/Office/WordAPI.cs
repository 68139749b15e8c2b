namespace Office
{
    /// <summary>
    /// Class for easy COM Access to the incredibly beautiful Microsoft term "Word"
    /// </summary>
    public static class WordAPI
    {
        /// <summary>
        /// Starts false; nothing in this class sets it, so any check sees false until other code
        /// assigns it.
        /// </summary>
        public static bool wordInstalled = false;
    }

}
