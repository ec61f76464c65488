using System;

namespace PRINODOR
{
    /// <summary>
    /// What a scan would process: files, their bytes and the folders holding them.
    /// </summary>
    public class cFilesAndFolders
    {
        public int Files;
        public int Folders;
        public long TotalBytes;
    }
}
