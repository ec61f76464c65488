// Stand-in for the XtractPro.Files shell calls (outside code, Windows shell): ShellExecuteEx with
// the "properties" verb shows a file's or folder's properties in a plain message box.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace XtractPro.Files
{
    public enum SEE_MASK
    {
        INVOKEIDLIST = 0x0000000C
    }

    public enum SW
    {
        SHOWNORMAL = 1
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public class SHELLEXECUTEINFO
    {
        public int cbSize;
        public int fMask;
        public IntPtr hwnd;
        public string lpVerb;
        public string lpFile;
        public string lpParameters;
        public string lpDirectory;
        public int nShow;
        public IntPtr hInstApp;
        public IntPtr lpIDList;
        public string lpClass;
        public IntPtr hkeyClass;
        public int dwHotKey;
        public IntPtr hIcon;
        public IntPtr hProcess;
    }

    public class Win32
    {
        /// <summary>Returns false when the verb is not "properties" or no file or folder has that path.</summary>
        public static bool ShellExecuteEx(SHELLEXECUTEINFO info)
        {
            // Any verb other than "properties" gives false here, while the real ShellExecuteEx
            // carries out the other shell verbs. fMask, hwnd and nShow are ignored.
            if (info.lpVerb != "properties")
                return false;
            if (Directory.Exists(info.lpFile))
            {
                DirectoryInfo di = new DirectoryInfo(info.lpFile);
                FileInfo[] files = di.GetFiles("*", SearchOption.AllDirectories);
                long size = 0;
                foreach (FileInfo f in files)
                    size += f.Length;
                // A message box shows the properties in place of the shell's Properties dialog.
                MessageBox.Show("Location: " + di.FullName + Environment.NewLine
                    + "Contains: " + files.Length + " files" + Environment.NewLine
                    + "Size: " + size.ToString("N0") + " bytes" + Environment.NewLine
                    + "Created: " + di.CreationTime, di.Name + " Properties");
                return true;
            }
            if (!File.Exists(info.lpFile))
                return false;
            FileInfo fi = new FileInfo(info.lpFile);
            MessageBox.Show("Location: " + fi.DirectoryName + Environment.NewLine
                + "Size: " + fi.Length.ToString("N0") + " bytes" + Environment.NewLine
                + "Created: " + fi.CreationTime + Environment.NewLine
                + "Modified: " + fi.LastWriteTime + Environment.NewLine
                + "Attributes: " + fi.Attributes, fi.Name + " Properties");
            return true;
        }
    }
}
