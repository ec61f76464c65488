using System;

namespace PRINODOR
{
    /// <summary>
    /// A file whose attributes could not be read during a scan, with the reason.
    /// </summary>
    public class cFileError
    {
        public string FilePath;
        public string FileProblem;

        public cFileError(string FilePath, string FileProblem)
        {
            this.FilePath = FilePath;
            this.FileProblem = FileProblem;
        }
    }
}
