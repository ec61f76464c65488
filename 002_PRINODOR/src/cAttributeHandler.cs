/*
 * Supplies file attributes to the host as an iAttributeHandler plug-in. GetAttributes reads tags
 * and audio properties through TagLib for .mp3, .mp2 and .wma files, and builds a fixed record for
 * .cda tracks. It returns null for any other extension. HandledExtensions exposes the list set up
 * in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FI_PlugIn;
using TagLib;

public class cAttributeHandler : iAttributeHandler
{
    #region iAttributeHandler Members

    List<string> m_Extensions;

    public string PluginName
    {
        get { return "* Universal JukeBox MP3 Handler"; }
    }

    public string PluginAuthor
    {
        get { return "Alex Sample"; }
    }

    public string PluginDescription
    {
        get { return "Standard plug-in for MP3 files. Handles ID3TagV1 and ID3TagV2.x"; }
    }

    /// <summary>
    /// Extensions are stored lowercase with the dot, matching how GetAttributes compares
    /// fi.Extension.
    /// </summary>
    public cAttributeHandler()
    {
        m_Extensions = new List<string>();

        m_Extensions.Add(".mp3");
        m_Extensions.Add(".mp2");
        m_Extensions.Add(".wma");
        m_Extensions.Add(".cda");
    }

    public void ShowAbout()
    {
        MessageBox.Show("Copyright 2007, Example Software\nThis is the default attribute descriptor for Universal JukeBox.");
    }

    public cAttributes GetAttributes(string FilePath)
    {
        System.IO.FileInfo fi = new System.IO.FileInfo(FilePath);
        cAttributes aTag = new cAttributes();

        switch (fi.Extension.ToLower())
        {
            case ".cda":
                aTag.FileType = "CD-Audio";
                aTag.DataSize = 2048L; // Konstant
                // Takes the two characters after the first "track" in the lowercased path: a file
                // named "Track03.cda" gives "CD Audio Track 03".
                aTag.Title = "CD Audio Track " + FilePath.Substring(FilePath.ToLower().IndexOf("track") + 5, 2);
                return aTag;
            case ".mp3":
            case ".mp2":
            case ".wma":
                
                // No try block surrounds this, so an exception from TagLib for a file it cannot
                // read passes out of GetAttributes.
                TagLib.File f = TagLib.File.Create(FilePath);

                if (f.Tag.Album != null)
                    aTag.Album = f.Tag.Album;

                if (f.Tag.FirstPerformer != null)
                    aTag.Artist = f.Tag.FirstPerformer;

                if (f.Tag.FirstComposer != null)
                    aTag.Author = f.Tag.Composers[0];


                aTag.BitRate = f.Properties.AudioBitrate.ToString();

                aTag.DataSize = fi.Length;

                if (f.Tag.Comment != null)
                    aTag.Description = f.Tag.Comment;

                // Duration: 
                aTag.Duration = f.Properties.Duration.TotalMilliseconds;

                // Formated Duration
                aTag.FormattedDuration =    f.Properties.Duration.Hours.ToString("00") + ":" +
                                            f.Properties.Duration.Minutes.ToString("00") + ":" +
                                            f.Properties.Duration.Seconds.ToString("00");

                

                // ".mp3" becomes "MP3".
                aTag.FileType = fi.Extension.ToUpper().TrimStart('.');

                // Frequency
                aTag.Frequency = f.Properties.AudioSampleRate.ToString();

                if (f.Tag.FirstGenre != null)
                    aTag.Genre = f.Tag.FirstGenre;


                // Track and Year are cast to int from TagLib's unsigned values.
                aTag.TrackNumber = (int)f.Tag.Track;
                aTag.Height = 0;
                aTag.IsLocal = true;
                aTag.IsStreaming = false;
                aTag.IsVideo = false;

                if (f.Properties.Description != null)
                    aTag.Layer = f.Properties.Description;


                // Any channel count other than 1 is reported as Stereo.
                aTag.Mode = f.Properties.AudioChannels == 1 ? "Mono" : "Stereo";

                if (f.Tag.Title != null)
                    aTag.Title = f.Tag.Title;
                // An empty title falls back to the file name, including its extension.
                if (aTag.Title.Length == 0)
                    aTag.Title = fi.Name;

                aTag.Year = (int)f.Tag.Year;
                aTag.Width = 0;

                return aTag;
            default:
                break;
        }

        return null;
    }

    public List<string> HandledExtensions
    {
        get { return m_Extensions; }
        set { m_Extensions = value; }
    }

    #endregion
}
