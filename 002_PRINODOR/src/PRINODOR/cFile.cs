using System;
using FI_PlugIn;

namespace PRINODOR
{
    /// <summary>
    /// A track in the library. FileName is the name only. ID is the folder ID for a folder's
    /// files, or the playlist row ID for a playlist's files. FileName and FolderPath stay null
    /// until set.
    /// </summary>
    public class cFile
    {
        public string FileName;
        public string FolderPath;
        public int ID;
        public DateTime Modified;
        public cAttributes Attributes;

        public cFile()
        {
            Attributes = new cAttributes();
        }
    }
}
