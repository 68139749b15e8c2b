/*
 * Gathers unrelated helpers: exception text, diacritic removal, temporary and collision-free file
 * names, starting programs, path and URL joining, clipboard snapshots and MD5 hex digests.
 * GetTempFileName builds on GetTempPath and GetSafeFileName, and the two launchers wrap
 * RunProgram. The static data list is the only shared state: the parameterless ClipboardDataBackup
 * fills it, and ClipboardDataRestore puts it back and empties it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using System.Security.Cryptography;
using System.Globalization;

namespace Universal
{
    public static partial class Utils
    {
        public static string GetExceptionForShowing(Exception aException)
        {
            return GetExceptionForShowing(null, aException);
        }

        public static string GetExceptionForShowing(string aDescription, Exception aException)
        {
            // The description and " - " are prefixed only when the description is non-empty.
            return (string.IsNullOrEmpty(aDescription) ? "" : aDescription + " - ") + (new LoggableException(aException)).GetExceptions(false);
        }

        public static string RemoveDiacritics(string s)
        {
            // FormD splits accented letters into a base letter plus combining marks, and dropping
            // the NonSpacingMark characters leaves the base, so "č" gives "c".
            string normalizedString = s.Normalize(NormalizationForm.FormD);
            StringBuilder stringBuilder = new StringBuilder();

            for (int i = 0; i < normalizedString.Length; i++)
            {
                if (CharUnicodeInfo.GetUnicodeCategory(normalizedString[i]) != UnicodeCategory.NonSpacingMark)
                    stringBuilder.Append(normalizedString[i]);
            }

            return stringBuilder.ToString();
        }

        public static string GetTempPath()
        {
            string vAdr = "";
            object[] vAtr = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
            // The assembly's product name, with diacritics removed, becomes a subfolder of the
            // system temp folder. Without the attribute, the temp folder itself is used.
            if (vAtr.Length != 0) vAdr = ((AssemblyProductAttribute)vAtr[0]).Product + Path.DirectorySeparatorChar;
            string vAdap = Path.GetTempPath() + RemoveDiacritics(vAdr);
            Directory.CreateDirectory(vAdap);
            return vAdap;
        }

        public static string GetTempFileName(string aFileName, bool aUnique)
        {
            if ((aFileName == null) || aFileName.Equals("")) aFileName = Guid.NewGuid().ToString();
            return GetSafeFileName(GetTempPath(), aFileName, aUnique, true);
        }

        public static string GetSafeFileName(string aDirectory, string aFileName, bool aUnique, bool aCreateNew)
        {
            if ((aFileName == null) || aFileName.Equals("")) aFileName = Guid.NewGuid().ToString();
            // The directory is cut to 214 characters and the full path to 226, keeping the
            // extension. For example, a 240-character path ending in ".txt" keeps its first 222
            // characters plus ".txt".
            if (aDirectory.Length >= 214) aDirectory = aDirectory.Substring(0, 214);
            string vFileName = Path.Combine(aDirectory, aFileName);
            if (vFileName.Length >= 226) vFileName = vFileName.Substring(0, 226 - Path.GetExtension(vFileName).Length) + Path.GetExtension(vFileName);
            Directory.CreateDirectory(Path.GetDirectoryName(vFileName));
            int vCounter = 1;
            if (aUnique && File.Exists(vFileName))
            {
                aFileName = vFileName;
                // Cutting the base to 221 characters leaves room for the five-character counter,
                // so the result stays within 226.
                if (aFileName.Length >= 221) aFileName = aFileName.Substring(0, 221 - Path.GetExtension(aFileName).Length) + Path.GetExtension(aFileName);
                // The counter starts at 1 and rises until a name is free. With "report.txt" taken,
                // the result is "report_0001.txt", then "report_0002.txt".
                while (aUnique && File.Exists(vFileName))
                    vFileName = Path.Combine(Path.GetDirectoryName(vFileName), Path.GetFileNameWithoutExtension(aFileName) + (vCounter++).ToString("_0000") + Path.GetExtension(aFileName));
            }
            if (aCreateNew)
            {
                // Setting the attributes to Archive alone clears read-only, so File.Create can
                // truncate the file. The stream is closed at once, leaving an empty file under the
                // returned name.
                if (File.Exists(vFileName)) File.SetAttributes(vFileName, FileAttributes.Archive);
                File.Create(vFileName).Close();
            }
            return vFileName;
        }

        public static Version GetVersionFromLong(ulong aVersion)
        {
            // The four 16-bit fields, from most to least significant, become major, minor, build
            // and revision. For example, 0x0001000200030004 gives 1.2.3.4.
            return new Version(Convert.ToInt32(aVersion >> 48 & 0xFFFF), Convert.ToInt32(aVersion >> 32 & 0xFFFF), Convert.ToInt32(aVersion >> 16 & 0xFFFF), Convert.ToInt32(aVersion & 0xFFFF));
        }

        public static bool RunProgramShown(string aFile, string aParams, string aWorkingDir, bool aWaitForEnd)
        {
            // Both launchers wait with DoEvents and kill the program when the application closes.
            // They dispose the returned process and report only whether there was one.
            Process vRes = RunProgram(aFile, aParams, aWorkingDir, aWaitForEnd, true, true, ProcessPriorityClass.Normal, true);
            if (vRes != null) vRes.Dispose();
            return vRes != null;
        }

        public static bool RunProgramHidden(string aFile, string aParams, string aWorkingDir, bool aWaitForEnd)
        {
            Process vRes = RunProgram(aFile, aParams, aWorkingDir, aWaitForEnd, true, false, ProcessPriorityClass.Normal, true);
            if (vRes != null) vRes.Dispose();
            return vRes != null;
        }

        public static Process RunProgram(string aFile, string aParams, string aWorkingDir, bool aWaitForEnd, bool aDoEventsWaitMode, bool aShowWindow, ProcessPriorityClass aPriority, bool aKillOnAppExit)
        {
            Process vProc = new Process();
            try
            {
                vProc.StartInfo.FileName = aFile;
                vProc.StartInfo.Arguments = aParams;
                vProc.StartInfo.WorkingDirectory = aWorkingDir;
                // With the shell in use, aFile may also be a document that is opened by its
                // associated program.
                vProc.StartInfo.UseShellExecute = true;
                if (aShowWindow)
                {
                    vProc.StartInfo.CreateNoWindow = false;
                    vProc.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                }
                else
                {
                    vProc.StartInfo.CreateNoWindow = true;
                    vProc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                }
                vProc.Start();
                // A program that has already ended, or a document handed to a running one, takes no priority.
                try { vProc.PriorityClass = aPriority; }
                catch { };
                if (aWaitForEnd)
                {
                    // WaitForInputIdle runs only when the program is not tied to application exit.
                    // Its exception for programs without a graphical interface is ignored.
                    if (!aKillOnAppExit) try { vProc.WaitForInputIdle(); }
                        catch { };
                    // Polling every 100 ms with DoEvents keeps this application's windows
                    // responding. With aKillOnAppExit, the loop also stops once
                    // Log.ApplicationClosing is set. The other mode blocks in WaitForExit.
                    if (aDoEventsWaitMode) while (!vProc.HasExited && (!aKillOnAppExit || !Log.ApplicationClosing))
                        {
                            Application.DoEvents();
                            Thread.Sleep(100);
                        }
                    else vProc.WaitForExit();
                    // A program still running while the application closes is killed and reported
                    // as null, the same as a start failure.
                    if (!vProc.HasExited && aKillOnAppExit && Log.ApplicationClosing) 
                    { 
                        vProc.Kill(); 
                        vProc = null; 
                    }
                    return vProc;
                }
            }
            catch (Exception e)
            {
                Log.Error("Chyba pri spusteni programu '" + aFile + "' - ", Utils.GetExceptionForShowing(e));
                return null;
            }
            // Without waiting, the running Process goes back to the caller, who must dispose it.
            return vProc;
        }

        public static string Reverse(string aString)
        {
            char[] charArray = new char[aString.Length];
            int len = aString.Length - 1;
            for (int i = 0; i <= len; i++) charArray[i] = aString[len - i];
            return new String(charArray);
        }

        public static string GetValidFileName(string aFilename)
        {
            // Invalid path characters, plus ?, *, /, \ and :, become '_'.
            char[] vInvalidChars = Path.GetInvalidPathChars();
            foreach (char vChar in vInvalidChars) aFilename = aFilename.Replace(vChar, '_');
            aFilename = aFilename.Replace('?', '_');
            aFilename = aFilename.Replace('*', '_');
            aFilename = aFilename.Replace('/', '_');
            aFilename = aFilename.Replace('\\', '_');
            aFilename = aFilename.Replace(':', '_');
            // Every dot but the last becomes '_', so "a.b.c.txt" gives "a_b_c.txt".
            while (aFilename.IndexOf('.') != aFilename.LastIndexOf('.'))
                aFilename = aFilename.Substring(0, aFilename.IndexOf('.')) + '_' + aFilename.Substring(aFilename.IndexOf('.') + 1, aFilename.Length - aFilename.IndexOf('.') - 1);
            return aFilename;
        }

        /// <summary>
        /// Yields the path from folder absolutePath to relativeTo, splitting both on backslashes
        /// and comparing segments case-sensitively. For example, "C:\a\b\" and "C:\a\c\d.txt" share
        /// "C:\a". The empty segment after the trailing backslash adds no "..", so the result is
        /// "..\c\d.txt".
        /// </summary>
        public static String GetRelativePath(String absolutePath, String relativeTo)
        {
            absolutePath = absolutePath.Replace('/', '\\');
            relativeTo = relativeTo.Replace('/', '\\');

            String[] absoluteDirectories = absolutePath.Split('\\');
            String[] relativeDirectories = relativeTo.Split('\\');

            //Get the shortest of the two paths
            int length = absoluteDirectories.Length < relativeDirectories.Length ?
            absoluteDirectories.Length : relativeDirectories.Length;

            //Use to determine where in the loop we exited
            int lastCommonRoot = -1;
            int index;

            //Find common root
            for (index = 0; index < length; index++)
                if (absoluteDirectories[index] == relativeDirectories[index]) lastCommonRoot = index;
                else break;

            //If we didn't find a common prefix then throw
            if (lastCommonRoot == -1) throw new ArgumentException("Paths do not have a common base");

            //Build up the relative path
            StringBuilder relativePath = new StringBuilder();

            //Add on the ..
            for (index = lastCommonRoot + 1; index < absoluteDirectories.Length; index++)
                if (absoluteDirectories[index].Length > 0) relativePath.Append("..\\");

            //Add on the folders
            for (index = lastCommonRoot + 1; index < relativeDirectories.Length - 1; index++) relativePath.Append(relativeDirectories[index] + "\\");
            // The last segment is appended without a trailing separator.
            relativePath.Append(relativeDirectories[relativeDirectories.Length - 1]);

            return relativePath.ToString();
        }

        public static string CompleteURL(string pageUrl, string relativeLink)
        {
            // An empty link gives the page URL without its query.
            if (string.IsNullOrEmpty(relativeLink))
            {
                if (pageUrl.IndexOf('?') == -1) return pageUrl;
                return pageUrl.Substring(0, pageUrl.IndexOf('?'));
            }
            // A link with "://" before any '?' is already absolute and is returned unchanged.
            if (((relativeLink.IndexOf('?') == -1) && (relativeLink.IndexOf("://") != -1)) ||
                ((relativeLink.IndexOf('?') != -1) && (relativeLink.IndexOf("://") != -1) && (relativeLink.IndexOf("://") < relativeLink.IndexOf('?'))))
                return relativeLink;
            if (relativeLink.StartsWith("www.", StringComparison.CurrentCultureIgnoreCase)) return "http://" + relativeLink;
            if (pageUrl.IndexOf('?') != -1) pageUrl = pageUrl.Substring(0, pageUrl.IndexOf('?') + 1);
            pageUrl = pageUrl.Replace('/', '\\');
            pageUrl = pageUrl.Substring(0, pageUrl.LastIndexOf('\\') + 1);
            while (relativeLink.StartsWith(".."))
            {
                // Each ".." and the one separator character after it, if any, are removed per level.
                relativeLink = relativeLink.Substring(Math.Min(3, relativeLink.Length));
                pageUrl = pageUrl.Substring(0, pageUrl.TrimEnd('\\').LastIndexOf('\\') + 1);
            }
            if (!string.IsNullOrEmpty(relativeLink) && relativeLink[0].Equals('/'))
            {
                string host = pageUrl.Substring(pageUrl.IndexOf(":\\\\") + 3);
                host = host.Substring(0, host.IndexOf('\\'));
                pageUrl = pageUrl.Substring(0, pageUrl.IndexOf(":\\\\") + 3) + host;
            }
            return pageUrl.Replace('\\', '/') + relativeLink;
        }

        /// <summary>
        /// Snapshot used by the parameterless clipboard pair.
        /// </summary>
        private static List<KeyValuePair<string, object>> data = new List<KeyValuePair<string,object>>();

        public static void ClipboardDataBackup(ref List<KeyValuePair<string, object>> aDataList)
        {
            aDataList.Clear();
            // The list is cleared first, so each backup holds one snapshot of every format
            // present.
            IDataObject data = Clipboard.GetDataObject();
            string[] formats = data.GetFormats();
            foreach (string format in formats) aDataList.Add(new KeyValuePair<string, object>(format, data.GetData(format)));
            data = null;
        }

        public static void ClipboardDataRestore(ref List<KeyValuePair<string, object>> aDataList)
        {
            DataObject dataObj = new DataObject();
            foreach (KeyValuePair<string, object> item in aDataList) dataObj.SetData(item.Key, item.Value);
            // Passing true keeps the data on the clipboard after this application exits.
            Clipboard.SetDataObject(dataObj, true);
            dataObj = null;          
        }

        public static void ClipboardDataBackup()
        {
            ClipboardDataBackup(ref data);
        }

        public static void ClipboardDataRestore()
        {
          ClipboardDataRestore(ref data);
          // After restoring, the snapshot is emptied, so a second restore without a new backup
          // sets an empty data object.
          data.Clear();
        }

        public static string CalculateMD5Hash(string input) 
        {
          MD5 md5 = System.Security.Cryptography.MD5.Create();
          // ASCII encoding turns characters outside ASCII into '?' before hashing.
          byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
          byte[] hash = md5.ComputeHash(inputBytes);
          
          StringBuilder sb = new StringBuilder();
          for (int i = 0; i < hash.Length; i++)
            sb.Append(hash[i].ToString("X2"));

          return sb.ToString();
        }

        public static string CalculateMD5FileHash(string aFilePath)
        {
            StringBuilder sb = new StringBuilder();
            FileStream file = new FileStream(aFilePath, FileMode.Open, FileAccess.Read);
            System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
            // ComputeHash reads the stream to its end, and the digest is then formatted like
            // CalculateMD5Hash's.
            byte[] retVal = md5.ComputeHash(file);
            file.Close();

            for (int i = 0; i < retVal.Length; i++)
                sb.Append(retVal[i].ToString("X2"));
            return sb.ToString();
        }
    }
}
