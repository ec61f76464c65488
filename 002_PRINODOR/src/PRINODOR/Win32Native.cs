using System;
using System.Runtime.InteropServices;
using System.Text;

namespace PRINODOR
{
    /// <summary>
    /// Windows API calls the forms use.
    /// </summary>
    public static class Win32Native
    {
        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        private static extern bool LockWindowUpdate(IntPtr hWndLock);

        [DllImport("shlwapi.dll", CharSet = CharSet.Auto)]
        private static extern bool PathCompactPathEx([Out] StringBuilder pszOut, string szPath, int cchMax, int dwFlags);

        /// <summary>
        /// Stops drawing of the window until it is called with IntPtr.Zero.
        /// </summary>
        public static bool LockWindowUpd(IntPtr hWnd)
        {
            return LockWindowUpdate(hWnd);
        }

        /// <summary>
        /// Shortens a path with an ellipsis so that it has at most maxChars characters.
        /// </summary>
        public static string CompactPath(string path, int maxChars)
        {
            StringBuilder sb = new StringBuilder(maxChars + 1);
            PathCompactPathEx(sb, path, maxChars + 1, 0);
            return sb.ToString();
        }
    }
}
