/*
 * P/Invoke declarations for user32 message and caret calls and for winmm wave device counts and
 * capabilities, plus a helper that gives a control's window handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Universal
{
    /// <summary>
    /// Windows API calls of the program (user32 and winmm).
    /// </summary>
    public static class Win32
    {
        /// <summary>
        /// Sequential layout with an ANSI name of 32 characters, in the field order the winmm
        /// capability functions fill in.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct WAVEOUTCAPS
        {
            public ushort wMid;
            public ushort wPid;
            public uint vDriverVersion;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string szPname;
            public uint dwFormats;
            public ushort wChannels;
            public ushort wReserved1;
            public uint dwSupport;
        }

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, uint wParam, uint lParam);

        [DllImport("user32.dll")]
        public static extern bool CreateCaret(IntPtr hWnd, IntPtr hBitmap, int nWidth, int nHeight);

        [DllImport("user32.dll")]
        public static extern bool ShowCaret(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool HideCaret(IntPtr hWnd);

        [DllImport("winmm.dll")]
        public static extern int waveInGetNumDevs();

        [DllImport("winmm.dll")]
        public static extern int waveOutGetNumDevs();

        /// <summary>
        /// Pass Marshal.SizeOf(typeof(WAVEOUTCAPS)) as the size. Valid device IDs run from 0 to the
        /// count from waveInGetNumDevs minus 1, and a return value of 0 means success.
        /// </summary>
        [DllImport("winmm.dll", CharSet = CharSet.Ansi)]
        public static extern int waveInGetDevCaps(int uDeviceID, ref WAVEOUTCAPS pwic, int cbwic);

        /// <summary>
        /// The same rules apply with waveOutGetNumDevs: device IDs from 0 to count minus 1, the
        /// struct size as the last argument, and 0 on success.
        /// </summary>
        [DllImport("winmm.dll", CharSet = CharSet.Ansi)]
        public static extern int waveOutGetDevCaps(int uDeviceID, ref WAVEOUTCAPS pwoc, int cbwoc);

        /// <summary>
        /// The window handle of a control.
        /// </summary>
        public static IntPtr GetHandle(Control aControl)
        {
            // Reading Handle creates the control's window if it does not exist yet.
            return aControl.Handle;
        }
    }
}
