using System.Collections.Generic;

namespace Companions
{
    /// <summary>
    /// The photo album of a source, saved as Cache/files_&lt;source&gt;.xml.
    /// </summary>
    [System.Serializable]
    public class TSave_FileList
    {
        public List<PhotoItem> fileList = new List<PhotoItem>();
        public int fileIndex;
        public string sourceUrl;
    }

    /// <summary>
    /// One photo: its source (a file or a URL), its name in the album and its local copy.
    /// </summary>
    [System.Serializable]
    public class PhotoItem
    {
        public string source;
        public string name;
        public string localSource;
        /// <summary>
        /// The local copy was downloaded into the cache.
        /// </summary>
        public bool Cached;

        public PhotoItem()
        {
        }

        public PhotoItem(string aSource, string aName) : this(aSource, aName, null)
        {
        }

        public PhotoItem(string aSource, string aName, string aLocalSource)
        {
            source = aSource;
            name = aName;
            localSource = aLocalSource;
        }

        /// <summary>
        /// The photo has a local file: a file of the folder source or its copy in the cache.
        /// </summary>
        public bool LocalFile
        {
            get { return localSource != null; }
        }
    }

    public class TSave_Form
    {
        public enum WinState
        {
            Normal,
            Maximized,
            Fullscreen
        }
    }
}
