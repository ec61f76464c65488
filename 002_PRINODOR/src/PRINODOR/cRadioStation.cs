using System;
using System.Collections.Generic;
using System.Drawing;

namespace PRINODOR
{
    /// <summary>
    /// A radio station: a random pick of library tracks filtered by genres, years and words.
    /// </summary>
    [Serializable]
    public class cRadioStation
    {
        public string StationName = "";
        public Image StationLogo;
        public int NumberOfTracks;
        public List<string> Years = new List<string>();
        public List<string> Genres = new List<string>();
        public List<string> NoWords = new List<string>();
        public string SearchCriteria = "";
    }
}
