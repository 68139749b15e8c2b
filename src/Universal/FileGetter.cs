/*
 * Both public methods run the same private Download. GetFile runs it on a background thread into a
 * newly created file and reports the outcome only through FileDownloaded: a success flag, the
 * exception, the cookies and the server file name. GetFileSynchronous runs it on the caller's
 * thread and lets exceptions propagate. Download copies the response in 8 KB chunks, raising
 * ProgressChanged after each chunk and checking the shared aborted flag before every read. Both
 * entry points reset that flag, so an instance serves one download at a time, and starting another
 * clears an earlier Abort.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace Universal
{
    /// <summary>
    /// Downloads a file over HTTP: to a file on its own thread with progress and completion
    /// events, or into a stream synchronously.
    /// </summary>
    public class FileGetter
    {
        /// <summary>
        /// aStartTime is Environment.TickCount taken before the request, so a listener can compute
        /// the elapsed milliseconds. aFullLength is the response ContentLength, which is -1 when
        /// the server sends none.
        /// </summary>
        public delegate void ProgressChangedDelegate(object aUserState, long aReaded, long aFullLength, int aStartTime);
        public delegate void FileDownloadedDelegate(object aUserState, bool aSucceed, Exception e, CookieCollection aCookies, string aServerFileName);

        public event ProgressChangedDelegate ProgressChanged;
        public event FileDownloadedDelegate FileDownloaded;

        /// <summary>
        /// Volatile so that the copy loop on the download thread sees a write made by Abort on
        /// another thread.
        /// </summary>
        private volatile bool aborted;

        /// <summary>
        /// Stops a running download; it then ends as not succeeded.
        /// </summary>
        public void Abort()
        {
            aborted = true;
        }

        /// <summary>
        /// Starts downloading aURL into aFileName and returns at once; FileDownloaded tells the end.
        /// </summary>
        public void GetFile(string aURL, string aFileName, IWebProxy aProxy, object aUserState, CookieCollection aCookies, string aReferer)
        {
            aborted = false;
            new Thread(delegate ()
            {
                string serverFileName = null;
                try
                {
                    // FileMode.Create truncates an existing file. After a failure or an abort, the
                    // partly written file stays on disk.
                    using (FileStream fs = new FileStream(aFileName, FileMode.Create, FileAccess.Write))
                        serverFileName = Download(aURL, fs, aProxy, false, aReferer, ref aCookies, aUserState);
                    // An aborted copy loop returns normally. This check turns that case into a
                    // failure with status RequestCanceled, after the file has been closed.
                    if (aborted) throw new WebException("Stahování bylo přerušeno.", WebExceptionStatus.RequestCanceled);
                    // Both events fire on the download thread, so UI handlers must marshal to
                    // their own thread. serverFileName is still null if the failure came before a
                    // response.
                    if (FileDownloaded != null) FileDownloaded(aUserState, true, null, aCookies, serverFileName);
                }
                catch (Exception e)
                {
                    if (FileDownloaded != null) FileDownloaded(aUserState, false, e, aCookies, serverFileName);
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Downloads aURL into aOutput; a failure throws.
        /// </summary>
        public void GetFileSynchronous(string aURL, Stream aOutput, IWebProxy aProxy, bool aKeepAlive, string aReferer, ref CookieCollection aCookies, bool aReportProgress, object aUserState)
        {
            aborted = false;
            // When no progress is requested, only the user state becomes null; ProgressChanged
            // still fires, with a null state.
            Download(aURL, aOutput, aProxy, aKeepAlive, aReferer, ref aCookies, aReportProgress ? aUserState : null);
        }

        private string Download(string aURL, Stream aOutput, IWebProxy aProxy, bool aKeepAlive, string aReferer, ref CookieCollection aCookies, object aUserState)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(aURL);
            request.Proxy = aProxy;
            request.KeepAlive = aKeepAlive;
            if (aReferer != null) request.Referer = aReferer;
            // A fresh container is made for each request. The given cookies are added to it, and
            // the response's cookies are handed back through aCookies.
            request.CookieContainer = new CookieContainer();
            if (aCookies != null) request.CookieContainer.Add(aCookies);
            int start = Environment.TickCount;
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (Stream input = response.GetResponseStream())
            {
                byte[] buffer = new byte[8192];
                long readed = 0;
                int count;
                while (!aborted && (count = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    aOutput.Write(buffer, 0, count);
                    readed += count;
                    if (ProgressChanged != null) ProgressChanged(aUserState, readed, response.ContentLength, start);
                }
                aCookies = response.Cookies;
                // The name is taken from the final URL after any redirects. For example,
                // "/dl/setup.exe?x=1" gives "setup.exe", and a path ending in '/' gives an empty
                // string.
                return Path.GetFileName(response.ResponseUri.LocalPath);
            }
        }
    }
}
