/*
 * The bytes from the stream's current position to its end are copied into an array on the caller's
 * thread. PlaySync then runs on a background thread, so the caller returns at once and may close
 * the stream. Playback errors are logged as warnings and never reach the caller.
 */
using System.IO;
using System.Media;
using System.Threading;

namespace Universal
{
    /// <summary>
    /// Plays a short WAV sound without blocking the caller.
    /// </summary>
    public static class SoundPlayerAsync
    {
        public static void PlaySound(Stream aSound)
        {
            byte[] data = new byte[aSound.Length - aSound.Position];
            aSound.Read(data, 0, data.Length);
            new Thread(delegate ()
            {
                try
                {
                    using (SoundPlayer player = new SoundPlayer(new MemoryStream(data))) player.PlaySync();
                }
                catch (System.Exception e)
                {
                    Log.Warning("Zvuk nelze přehrát: " + e.Message);
                }
            }) { IsBackground = true }.Start();
        }
    }
}
