/*
 * Replaces files through side copies and serializes work on them with a lock file.
 * threadSafeFileWorkBegin takes the lock, then the content is written to the name plus ".new",
 * then threadSafeFileSaveEnd moves it into place or deletes it. The lock file uses DeleteOnClose,
 * so closing its stream removes it.
 */
using System;
using System.IO;

namespace Universal
{
    public static partial class Utils
    {
        public static void safeSaveFile(string aFile, bool aKeepBackup)
        {
            // File.Move fails when the target exists, so an old .bak is removed first, but only
            // when a .new is there.
            if (File.Exists(aFile + ".new") && File.Exists(aFile + ".bak")) File.Delete(aFile + ".bak");
            if (File.Exists(aFile)) File.Move(aFile, aFile + ".bak");
            File.Move(aFile + ".new", aFile);
            if (!aKeepBackup && File.Exists(aFile + ".bak")) File.Delete(aFile + ".bak");
        }

        public static FileStream threadSafeFileWorkBegin(string aFile, int aTimeout, int aTimeoutForced)
        {
            FileStream fileLock = null;
            int start = Environment.TickCount;
            // Waits up to aTimeout ms for the lock file to vanish, then retries creating it for up
            // to aTimeoutForced ms. A null result means no lock was obtained.
            while (File.Exists(aFile + ".$lock") && (Environment.TickCount - start < aTimeout))
                System.Threading.Thread.Sleep(10);
            start = Environment.TickCount;
            while ((fileLock == null) && (Environment.TickCount - start < aTimeoutForced))
                try { fileLock = File.Create(aFile + ".$lock", 1024, FileOptions.DeleteOnClose); }
                catch { System.Threading.Thread.Sleep(10); }
            return fileLock;
        }

        public static void threadSafeFileWorkEnd(FileStream aFileLock)
        {
            aFileLock.Close();
        }

        /// <summary>
        /// On failure only the .new file is discarded; the lock is released in both cases, also when
        /// the replacing throws.
        /// </summary>
        public static void threadSafeFileSaveEnd(string aFile, bool aKeepBackup, FileStream aFileLock, bool aSuccess)
        {
            try
            {
                if (!aSuccess) 
                {
                    if (File.Exists(aFile + ".new")) File.Delete(aFile + ".new");
                }
                else
                {
                    safeSaveFile(aFile, aKeepBackup);
                }
            }
            finally
            {
                threadSafeFileWorkEnd(aFileLock);
            }

        }
    }
}
