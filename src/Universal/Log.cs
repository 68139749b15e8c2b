using System;
using System.IO;
using System.Text;

namespace Universal
{
    /// <summary>
    /// Program log: the file &lt;exe name&gt;.log beside the executable, one line per record.
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// Set when the application starts closing; long waits and loops end on it.
        /// </summary>
        public static bool ApplicationClosing = false;

        private static bool fileLogging = true;
        private static readonly object locker = new object();

        public static string LogFile
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.GetFileNameWithoutExtension(System.Windows.Forms.Application.ExecutablePath) + ".log"); }
        }

        /// <summary>
        /// Nothing is written to the log file from then on.
        /// </summary>
        public static void DisableFileLoging()
        {
            fileLogging = false;
        }

        public static void Error(string aMessage)
        {
            Write("ERROR", aMessage);
        }

        public static void Error(Exception aException)
        {
            Write("ERROR", new LoggableException(aException).GetExceptions(true));
        }

        public static void Error(string aMessage, Exception aException)
        {
            Write("ERROR", aMessage + " - " + new LoggableException(aException).GetExceptions(true));
        }

        public static void Error(string aMessage, string aDetail)
        {
            Write("ERROR", aMessage + aDetail);
        }

        public static void Warning(string aMessage)
        {
            Write("WARNING", aMessage);
        }

        private static void Write(string aLevel, string aText)
        {
            if (!fileLogging) return;
            try
            {
                lock (locker)
                    File.AppendAllText(LogFile, DateTime.Now.ToString("s") + " " + aLevel + ": " + aText + Environment.NewLine, Encoding.UTF8);
            }
            catch
            {
                // The log must never break the program.
            }
        }
    }

    /// <summary>
    /// Wraps an exception so that its text and the texts of all inner exceptions can be shown or logged.
    /// </summary>
    public class LoggableException : Exception
    {
        public LoggableException(Exception aInner) : base(aInner == null ? "" : aInner.Message, aInner)
        {
        }

        /// <summary>
        /// The messages of the exception and its inner ones, each on its own line; with aStackTrace
        /// also their types and stack traces.
        /// </summary>
        public string GetExceptions(bool aStackTrace)
        {
            StringBuilder sb = new StringBuilder();
            for (Exception e = InnerException; e != null; e = e.InnerException)
            {
                if (sb.Length > 0) sb.Append(Environment.NewLine);
                sb.Append(aStackTrace ? e.GetType().FullName + ": " + e.Message + Environment.NewLine + e.StackTrace : e.Message);
            }
            return sb.ToString();
        }
    }
}
