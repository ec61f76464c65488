using System;

namespace PRINODOR
{
    /// <summary>
    /// A playlist with its number of tracks and total play time. Playlists 1 and 2 are built in.
    /// </summary>
    public class cPlaylist
    {
        public int PlaylistID;
        public string PlaylistName = "";
        public int FilesCount;
        private double m_Seconds;

        public cPlaylist()
        {
        }

        /// <summary>
        /// Seconds is the total play time.
        /// </summary>
        public cPlaylist(int PlaylistID, string PlaylistName, int FilesCount, double Seconds)
        {
            this.PlaylistID = PlaylistID;
            this.PlaylistName = PlaylistName;
            this.FilesCount = FilesCount;
            m_Seconds = Seconds;
        }

        /// <summary>
        /// The total play time as hh:mm:ss, e.g. 3725 seconds gives "01:02:05".
        /// </summary>
        public string PlayTimeText
        {
            get
            {
                TimeSpan d = TimeSpan.FromSeconds(m_Seconds);
                return ((int)d.TotalHours).ToString("00") + ":" + d.Minutes.ToString("00") + ":" + d.Seconds.ToString("00");
            }
        }
    }
}
