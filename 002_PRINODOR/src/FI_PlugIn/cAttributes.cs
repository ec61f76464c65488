using System;

namespace FI_PlugIn
{
    /// <summary>
    /// The attributes of one file, as stored in the att* columns of TAB_FILES.
    /// Duration is in milliseconds, DataSize in bytes.
    /// </summary>
    public class cAttributes
    {
        public string About = "";
        public string Album = "";
        public string Artist = "";
        public string Author = "";
        public string BitRate = "";
        public string Description = "";
        public string FileType = "";
        public string FormattedDuration = "";
        public string Frequency = "";
        public string Genre = "";
        public string Layer = "";
        public string Mode = "";
        public string Title = "";

        public long DataSize;
        public double Duration;
        public int Height;
        public int Width;
        public int Year;
        public int TrackNumber;
        public bool IsLocal;
        public bool IsStreaming;
        public bool IsVideo;
    }
}
