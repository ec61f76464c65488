/*
 * Main window of an audio player. It holds the controls built by InitializeComponent, the FMOD
 * playback state for two sound slots, and the window's start-up and shut-down code. The
 * constructor adds a mute label and wires the background worker and the hot key event. Load starts
 * FMOD before anything that draws, opens the database connection before reading settings, then
 * restores the lists and the last track, and only then starts the update timer and the keyboard
 * LCD. OnFormClosed undoes that in reverse: it stops the timers, closes the LCD, frees both sound
 * slots and then the FMOD system.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.OleDb;
using System.Drawing;
using System.Windows.Forms;
using vbAccelerator.Components.HotKey;

namespace PRINODOR
{
    public partial class frmMain : HotKeyForm
    {
        #region Controls (created in InitializeComponent)
        private System.ComponentModel.Container components;
        private SplitContainer SplitH;
        private Label label1;
        private cListView lstPlayLists;
        private ContextMenuStrip ctxPlaylist;
        private ToolStripMenuItem addNewPlaylistToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem3;
        private ToolStripMenuItem deletePlaylistToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem14;
        private ToolStripMenuItem copyToToolStripMenuItem2;
        private ToolStripMenuItem mnuCopyPlaylistToFolder;
        private ToolStripSeparator toolStripMenuItem15;
        private ToolStripMenuItem pickFolderToolStripMenuItem2;
        private ToolStripSeparator toolStripMenuItem20;
        private ToolStripMenuItem importPlaylistToolStripMenuItem;
        private ToolStripMenuItem mnuPlaylistGenerateImportFile;
        private ToolStripSeparator toolStripMenuItem25;
        private ToolStripMenuItem writeToCDRomToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem36;
        private ToolStripMenuItem generateWaveformsToolStripMenuItem;
        internal ImageList lstFileIconsSmall;
        private Label label2;
        private cListView lstSystemFolders;
        private ContextMenuStrip ctxSystemFolders;
        private ToolStripMenuItem addToPlaylistSysteFolders;
        private ToolStripSeparator toolStripMenuItem9;
        private ToolStripMenuItem openFolderToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem13;
        private ToolStripMenuItem rescanThisFolderToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem21;
        private ToolStripMenuItem copyToToolStripMenuItem1;
        private ToolStripMenuItem mnuSystemCopyToFolder;
        private ToolStripMenuItem mnuSystemCopyToFolderOpen;
        private ToolStripSeparator toolStripMenuItem12;
        private ToolStripMenuItem pickFolderToolStripMenuItem1;
        private ToolStripSeparator toolStripMenuItem28;
        private ToolStripMenuItem openWithMediaPlayerToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem37;
        private ToolStripMenuItem propertiesToolStripMenuItem1;
        private Glass.GlassButton cmdTrackMode;
        private Glass.GlassButton cmdListMode;
        private SplitContainer SplitV;
        private Label label3;
        private cListView lstFiles;
        private ContextMenuStrip ctxFiles;
        private ToolStripMenuItem addToPlaylistToolStripMenuItem;
        private ToolStripMenuItem menuContextPlaylists;
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripMenuItem removeToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem10;
        private ToolStripMenuItem locateFileToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem11;
        private ToolStripMenuItem copyToToolStripMenuItem;
        private ToolStripMenuItem mnuCopyToFolder;
        private ToolStripMenuItem mnuCopyToFolderOpen;
        private ToolStripSeparator mnuPickFolderSplitter;
        private ToolStripMenuItem pickFolderToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem27;
        private ToolStripMenuItem openWithMediaPlayerToolStripMenuItem1;
        private ToolStripSeparator toolStripMenuItem35;
        private ToolStripMenuItem propertiesToolStripMenuItem;
        private StatusStrip StatusBar;
        private ToolStripStatusLabel StatusBarStripA;
        private ToolStripProgressBar StatusProgress;
        private System.Windows.Forms.Timer tmrFMOD;
        private System.Windows.Forms.Timer tmrSpectrum;
        private MenuStrip MainMenu;
        private ToolStripMenuItem mnuFile;
        private ToolStripMenuItem mnuScanFolders;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem importRadioStationsToolStripMenuItem;
        private ToolStripMenuItem exportRadioStationsToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem17;
        private ToolStripMenuItem mnuExit;
        private ToolStripMenuItem mnuRadio;
        private ToolStripMenuItem mnuTools;
        private ToolStripMenuItem menuPlugins;
        private ToolStripSeparator toolStripMenuItem4;
        private ToolStripMenuItem compactDatabaseToolStripMenuItem;
        private ToolStripMenuItem MenuClearDatabase;
        private ToolStripMenuItem mnuOptions;
        private ToolStripMenuItem menuOptionsMinimizeToTray;
        private ToolStripMenuItem mnuShowPopupWhenMinimized;
        private ToolStripMenuItem menuOptionsAllowOneInstanceOnly;
        private ToolStripMenuItem mnuAlwaysTrackPlaying;
        private ToolStripMenuItem mnuShowToolTips;
        private ToolStripMenuItem estimateFilesBeforeScanningToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem8;
        private ToolStripMenuItem mnuCrossFader;
        private ToolStripMenuItem mnuFadeOut;
        private ToolStripMenuItem mnuFadeIn;
        private ToolStripMenuItem mnuFadeOutIn;
        private ToolStripMenuItem mnuFadeDisabled;
        private ToolStripSeparator toolStripMenuItem18;
        private ToolStripMenuItem mnuFadeSpeed;
        private ToolStripMenuItem mnuFadeSpeedFast;
        private ToolStripMenuItem mnuFadeSpeedNormal;
        private ToolStripMenuItem mnuFadeSpeedSlow;
        private ToolStripSeparator toolStripMenuItem26;
        private ToolStripMenuItem mnuFadeFromSilense;
        private ToolStripSeparator toolStripMenuItem5;
        private ToolStripMenuItem mnuChooseColorScheme;
        private ToolStripSeparator toolStripMenuItem7;
        private ToolStripMenuItem enableSpectrumToolStripMenuItem;
        private ToolStripMenuItem enableVuMetersToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem22;
        private ToolStripMenuItem configureMusicVisualizationToolStripMenuItem1;
        private ToolStripMenuItem colorSchemesToolStripMenuItem;
        private ToolStripMenuItem editHotkeysToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem19;
        private ToolStripMenuItem mnuChangePassword;
        private ToolStripSeparator toolStripMenuItem23;
        private ToolStripMenuItem showWavePressureVisualizationToolStripMenuItem;
        private ToolStripMenuItem autoSaveWaveformsToolStripMenuItem;
        private ToolStripMenuItem autoGenerateWaveformToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem24;
        private ToolStripMenuItem mnuWaveFormQuality;
        private ToolStripSeparator toolStripMenuItem29;
        private ToolStripMenuItem g15LCDToolStripMenuItem;
        private ToolStripMenuItem mnu_LCD_MV;
        private ToolStripMenuItem mnu_LCD_TI;
        private ToolStripMenuItem mnu_LCD_BL;
        private ToolStripSeparator toolStripMenuItem34;
        private ToolStripMenuItem mnuLCD_TopMost;
        private ToolStripSeparator toolStripMenuItem31;
        private ToolStripMenuItem effectsToolStripMenuItem;
        private ToolStripMenuItem mnuLCD_SCROLL_VERTICAL;
        private ToolStripMenuItem mnuLCD_SCROLL_HORISONTAL;
        private ToolStripSeparator toolStripMenuItem33;
        private ToolStripMenuItem mnuLCD_SCROLL_TEXTS;
        private ToolStripSeparator toolStripMenuItem32;
        private ToolStripMenuItem mnuLCD_SCROLL_OFF;
        private ToolStripSeparator toolStripMenuItem30;
        private ToolStripMenuItem mnu_LCD_OFF;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ImageList lstFileIconsLarge;
        private NotifyIcon SysTray;
        private ContextMenuStrip ctxTray;
        private ToolStripMenuItem menuShowJukeBox;
        private ToolStripSeparator toolStripMenuItem6;
        private ToolStripMenuItem trayVisualizationToolStripMenuItem;
        private ToolStripMenuItem vuMetersToolStripMenuItem;
        private ToolStripMenuItem scopeToolStripMenuItem;
        private ToolStripMenuItem staticIconToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem16;
        private ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.Timer tmrFade;
        private ToolTip tipInfo;
        private PictureBox picSpectrum;
        private Glass.GlassButton cmdFind;
        private Glass.GlassButton cmdPlaying;
        private Glass.GlassButton cmdPartyMode;
        private PictureBox picVol;
        private PictureBox PosPanel;
        private ContextMenuStrip mnuPosBar;
        private ToolStripMenuItem generateWaveFormToolStripMenuItem;
        private ToolStripMenuItem forceReGenerateWaveFormToolStripMenuItem;
        private ToolStripMenuItem clearToolStripMenuItem;
        private Glass.GlassButton stopButton;
        private Glass.GlassButton cmdPrev;
        private Glass.GlassButton pauseButton;
        private Glass.GlassButton cmdNext;
        private Glass.GlassButton cmdSeekForward;
        private Glass.GlassButton cmdSeekBackward;
        private LCDDotMatrix.LCD lcd4;
        private PictureBox picRadio;
        private LCDDotMatrix.LCD lcd1;
        private LCDDotMatrix.LCD lcd2;
        private LCDDotMatrix.LCD lcd3;
        private LCDDotMatrix.LCD lcd5;
        private Panel dispPanel;
        private Panel cmdPanel;
        private PictureBox picLogo;
        private PictureBox picLCD;
        private Label lbVolumeInfo;
        private PictureBox picVU_MiniR;
        private PictureBox picVU_MiniL;
        private Panel ex_vuPanel;
        private PictureBox picExVu;
        private Panel radioPanel;
        private PictureBox picChannelB;
        private PictureBox picChannelA;
        private PictureBox picVuL;
        private PictureBox picVuR;
        private cListView lstPartyMode;
        private System.Windows.Forms.Timer tmrSeekBackward;
        private System.Windows.Forms.Timer tmrSeekForward;
        private OpenFileDialog openFileDialog1;
        private SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.Timer tmrAutoFadeOut;
        private System.Windows.Forms.Timer tmrAutoFadeIn;
        private System.Windows.Forms.Timer tmrPartyMode;
        private System.Windows.Forms.Timer tmrlbVolumeRemove;
        private System.Windows.Forms.Timer tmrG15draw;
        // Shown on the display while the volume is muted (hot key "hkmute" reads it).
        private Label lbMUTE;
        #endregion

        #region State
        /// <summary>
        /// Persisted options restored in Load: splitter distances, radio station index, last
        /// playlist or folder, party mode, last file and position. Volume from here also decides
        /// whether the mute label shows.
        /// </summary>
        public cSettings Settings = new cSettings();
        /// <summary>
        /// Database connection. OpenCon opens it in Load, and if that fails the form closes before
        /// any settings or lists are read.
        /// </summary>
        public OleDbConnection Con;
        /// <summary>
        /// Starts with one default scheme, so the list is never empty before any schemes are
        /// loaded.
        /// </summary>
        public List<cColorScheme> ColorSchemes = new List<cColorScheme>(new cColorScheme[] { new cColorScheme() });
        public cFMODDisplay FMODDisplay = new cFMODDisplay();
        public List<cRadioStation> _RadioStations = new List<cRadioStation>();
        public string LastFindTrack = "";
        private List<cFile> _RandomRadioTracks;
        private ArrayList m_Random_PlayedTracks = null;
        private cFMODDisplay.VisType Visualization = cFMODDisplay.VisType.Spectrum;

        // Two sound slots: the primary one plays, the other fades out during a cross-fade.
        private FMOD.System system;
        private FMOD.Channel[] channel = new FMOD.Channel[2];
        private FMOD.Sound[] sound = new FMOD.Sound[2];
        /// <summary>
        /// Index into both channel and sound for the slot that is playing now. It must stay 0 or 1
        /// to index these two-element arrays. Load seeks through channel at this index when it
        /// restores the last track.
        /// </summary>
        private int _PrimaryChannelIndex = 0;

        /// <summary>
        /// Cross-fade starts out disabled at normal speed until settings or the menus change it.
        /// </summary>
        private cFMODDisplayWaveForm.enCrossFade _FadeMode = cFMODDisplayWaveForm.enCrossFade.Disabled;
        private cFMODDisplayWaveForm.enCrossFadeSpeed _FadeSpeed = cFMODDisplayWaveForm.enCrossFadeSpeed.Normal;
        private cFMODDisplayWaveForm _WaveForm;
        private Bitmap _WaveFormImage;
        private double _TrackEndSilence = 0;
        /// <summary>
        /// Worker whose DoWork and RunWorkerCompleted handlers are attached in the constructor,
        /// along with cancellation support.
        /// </summary>
        private BackgroundWorker BW = new BackgroundWorker();
        private BackgroundWorker RadioStationBackgroundUpdater;
        private Random _RandomObj = new Random();

        private int m_LastPlaylistID = -1;
        private int m_Random_PlayedTracksPlayListID = -1;
        private int m_FilesProgress;
        private int m_TotalFiles;
        private int ifreset = 1;
        /// <summary>
        /// Load calls OpenLCD only while this is between 0 and 2 inclusive. With the initial value
        /// 1 the LCD is opened unless something sets it outside that range before the check.
        /// </summary>
        private int G15_LCD_TYPE = 1;
        private int LCD_ANIM_OFFSET_X_DIR;
        private int LCD_ANIM_OFFSET_Y_DIR;
        private int LCD_BUTTON_LAST = 0;
        /// <summary>
        /// Shared copy buffer size in bytes: 65536 is 64 KiB. Being static, it is one value for
        /// every instance.
        /// </summary>
        public static int m_FileCopy_BufferSize = 65536;
        private const int WF_PCT_CALLBACK = 25;
        private const double LCD_BUTTON_DOWN_DELAY_SEC = 1;

        private string m_FileListSort = "";
        private string m_PlaylistSort = "SortID";
        private string m_LastFolderID = "";
        private string m_LastFileID = "";
        private string m_Random_PlayedTracksSystemListID = "";
        /// <summary>
        /// Six semicolon-separated wildcard patterns. Load assigns the same six again in a
        /// different order.
        /// </summary>
        private string ScanExt = "*.mp3;*.mp2;*.wav;*.flac;*.ogg;*.wma";
        private string OldSearchString = "";
        private string LastExportFolder = "";
        private string LastImportFolder = "";

        private bool m_EnterIsDown;
        private bool m_IsPositioning;
        private bool m_IsScanning;
        private bool m_StopScan;
        private bool m_FadeUP;
        private bool ShowMinimizeWarning = true;
        private bool AppIsRunning = true;
        private bool LCD_BUTTON_IsDOUBLE;
        private bool LCD_BUTTON_IsDOWN;
        private bool LCD_BUTTON_DOWN_IN_DELAY;

        private float m_FadeTo;
        private float HiddenVolume;
        private DateTime StartTime;
        private DateTime lastResize;
        private DateTime LCD_BUTTON_DOWN_TIMER;

        /// <summary>
        /// Captured in Load only after the splitters are set and AdjustVuAndSpectrumPositions has
        /// run, so it records the position bar's size after that layout.
        /// </summary>
        private Size PosPanelSize;
        private Size _dispPanelSize;
        private Size _cmdPanelSize;
        private Size _oldSize;
        private Point _dispPanelLocation;
        private Point _cmdPanelLocation;
        private Point _OldLocation;

        // The keyboard LCD; null while it is off or no device answers.
        private lgLCDNETWrapper.LcdDevice LCD;
        #endregion

        /// <summary>
        /// Builds the designer controls and adds the mute label in code. It also wires the
        /// background worker and the hot key event. No sound, database or settings work happens
        /// here; that waits for Load.
        /// </summary>
        public frmMain()
        {
            // Must run first: the code below adds a label to dispPanel, hooks lbVolumeInfo and
            // tags lstFiles, and all of these exist only after this call.
            InitializeComponent();

            // Created here rather than in InitializeComponent. It starts hidden and is laid over
            // the display panel.
            lbMUTE = new Label();
            lbMUTE.AutoSize = true;
            lbMUTE.BackColor = Color.Transparent;
            lbMUTE.ForeColor = Color.Red;
            lbMUTE.Font = new Font("Tahoma", 8.25F, FontStyle.Bold);
            lbMUTE.Text = "MUTE";
            lbMUTE.Visible = false;
            dispPanel.Controls.Add(lbMUTE);
            // Keeps the label drawn above the other controls already on dispPanel.
            lbMUTE.BringToFront();
            // Every volume change rewrites the volume label, so the mute label follows it there.
            lbVolumeInfo.TextChanged += delegate(object sender, EventArgs e)
            {
                // Shown for any volume of zero or below. For example, Volume 0 shows MUTE, and
                // Volume 1 hides it again on the next label change.
                lbMUTE.Visible = Settings.Volume <= 0;
                // Right edge sits 2 pixels left of the volume picture, and bottoms are aligned. If
                // picVol.Left is 300 and the label is 30 wide, Left becomes 268. The position is
                // recomputed on each change because AutoSize may have altered the width.
                lbMUTE.Location = new Point(picVol.Left - lbMUTE.Width - 2, picVol.Bottom - lbMUTE.Height);
            };

            // Without this flag, calling CancelAsync on a BackgroundWorker throws
            // InvalidOperationException.
            BW.WorkerSupportsCancellation = true;
            BW.DoWork += new DoWorkEventHandler(BW_DoWork);
            BW.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BW_RunWorkerCompleted);

            // HotKeyPressed comes from the HotKeyForm base class. Every registered hot key is
            // routed to hotKey_Pressed.
            this.HotKeyPressed += this.hotKey_Pressed;

            // The file list is tagged with the loaded folder or playlist ID; -1 is none yet.
            lstFiles.Tag = -1;
        }

        /// <summary>
        /// Start-up sequence. The order matters: FMOD, list columns, database, settings, layout,
        /// lists, radio or play mode, last track, first drawing, and finally the timers and LCD.
        /// Any failure in the first stages closes the window and returns, so nothing later runs
        /// without a sound system or a connection.
        /// </summary>
        private void frmMain_Load(object sender, EventArgs e)
        {
            // The sound engine comes first: loading the colour scheme already draws the spectrum.
            FMOD.Factory.System_Create(ref system);
            // Fails if creation left system null or init did not return OK. The 32 is FMOD's
            // maximum number of virtual channels.
            if (system == null || system.init(32, FMOD.INITFLAGS.NORMAL, IntPtr.Zero) != FMOD.RESULT.OK)
            {
                MessageBox.Show("Unable to start the sound system.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Close does not stop this method by itself. The return is what skips the rest of
                // start-up.
                Close();
                return;
            }

            ScanExt = "*.mp3;*.mp2;*.wav;*.ogg;*.flac;*.wma";

            // Columns are added before any list is filled, so each item's subitems line up with
            // these headers. The files list gets 13 columns and the party list gets 8.
            lstPlayLists.Columns.Add("Name", 120);
            lstPlayLists.Columns.Add("Files", 45, HorizontalAlignment.Right);
            lstPlayLists.Columns.Add("Size", 60, HorizontalAlignment.Right);

            lstSystemFolders.Columns.Add("Name", 120);
            lstSystemFolders.Columns.Add("Files", 45, HorizontalAlignment.Right);
            lstSystemFolders.Columns.Add("Size", 60, HorizontalAlignment.Right);
            lstSystemFolders.Columns.Add("Path", 200);

            lstFiles.Columns.Add("Title", 200);
            lstFiles.Columns.Add("#", 40);
            lstFiles.Columns.Add("Track", 40);
            lstFiles.Columns.Add("Album", 120);
            lstFiles.Columns.Add("Artist", 120);
            lstFiles.Columns.Add("Genre", 80);
            lstFiles.Columns.Add("Duration", 60);
            lstFiles.Columns.Add("Size", 60, HorizontalAlignment.Right);
            lstFiles.Columns.Add("Mode", 50);
            lstFiles.Columns.Add("Layer", 50);
            lstFiles.Columns.Add("BitRate", 50);
            lstFiles.Columns.Add("Frequency", 60);
            lstFiles.Columns.Add("Path", 250);

            lstPartyMode.Columns.Add("#", 40);
            lstPartyMode.Columns.Add("Title", 200);
            lstPartyMode.Columns.Add("Album", 120);
            lstPartyMode.Columns.Add("Artist", 120);
            lstPartyMode.Columns.Add("Genre", 80);
            lstPartyMode.Columns.Add("Duration", 60);
            lstPartyMode.Columns.Add("Start", 60);
            lstPartyMode.Columns.Add("Starts in", 60);

            // The connection opens after the columns are created but before LoadSettings. On
            // failure the window closes without loading settings or lists.
            if (!OpenCon())
            {
                Close();
                return;
            }

            LoadSettings();

            // Only positive stored distances are applied. A value of 0 leaves the distance set by
            // the designer.
            if (Settings.SplitterHDistance > 0)
                SplitH.SplitterDistance = Settings.SplitterHDistance;
            if (Settings.SplitterVDistance > 0)
                SplitV.SplitterDistance = Settings.SplitterVDistance;
            // Runs after both splitters are placed, so the VU and spectrum positions follow the
            // restored layout.
            AdjustVuAndSpectrumPositions();
            PosPanelSize = PosPanel.Size;

            LoadPlaylists();
            LoadSystemFolders();

            // A stored station index of 0 or more restarts that radio station. The -1 case shows
            // the normal play mode instead.
            if (Settings.RadioStationIndex > -1)
                StartRadio(false);
            else
                ShowPlayMode();
            // Called whether or not a radio station was restored.
            StartUpdateRadioStationTrackCount(true);

            // Reopens the same kind of list the user was playing from: a playlist by its ID,
            // otherwise a folder by its ID.
            if (Settings.PlayingFromPlaylist)
                LoadSelectedPlaylist(Settings.LastPlaylistID);
            else
                LoadSelectedFolder(Settings.LastFolderID);
            // Runs after the list is loaded, so the search for the playing track looks through the
            // restored list.
            FindPlaying();
            SetFileIcons();

            if (Settings.PartyMode)
                SetPartymodeStyle(true);

            // The last track is loaded again, paused where it was left.
            if (Settings.LastFilePath.Length > 0 && System.IO.File.Exists(Settings.LastFilePath))
            {
                // If LoadFile returns false, the track is left unloaded and start-up carries on
                // without it.
                if (LoadFile(Settings.LastFilePath))
                {
                    Play(true, false);
                    // Seeks in milliseconds on the primary slot's channel, after Play has been
                    // called.
                    channel[_PrimaryChannelIndex].setPosition((uint)Settings.LastPosition, FMOD.TIMEUNIT.MS);
                }
            }

            // First draw of the position bar, volume bar, channel view, spectrum and VU meters.
            // Nothing is drawn before settings and the track are in place.
            DrawPosBar();
            UpdateVolumeBar(false);
            UpdateChannelVis();
            FMODDisplay.ClearSpectrum(ref picSpectrum);
            FMODDisplay.ClearVu(ref picVuL, ref picVuR, false);

            // The update timer starts only after everything above has been set up, so its ticks
            // never see a half-loaded form.
            tmrFMOD.Enabled = true;
            // The LCD is opened last and only for the three accepted type values. Elsewhere the
            // LCD field stays null while the LCD is off.
            if (G15_LCD_TYPE >= 0 && G15_LCD_TYPE <= 2)
                OpenLCD();
        }

        /// <summary>
        /// Tear-down runs after the base call has raised FormClosed. The timers that could still
        /// fire are stopped first, then the LCD is closed, then each sound slot is freed before the
        /// FMOD system that owns them.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // frmMain_FormClosed saves the settings first; the sound engine and the LCD go last.
            base.OnFormClosed(e);

            // Stopped before the LCD and sound objects are freed, so a late tick cannot draw on
            // the LCD or fade a released channel.
            tmrG15draw.Enabled = false;
            tmrAutoFadeIn.Enabled = false;
            tmrAutoFadeOut.Enabled = false;
            CloseLCD();
            // Runs for both slots, including the one that may still be fading out from a
            // cross-fade.
            for (int i = 0; i < channel.Length; i++)
                ReleaseSlot(i);
            if (system != null)
            {
                // Close comes before release. Setting the field to null afterwards marks the
                // system as gone for any code that checks it.
                system.close();
                system.release();
                system = null;
            }
        }
    }
}
