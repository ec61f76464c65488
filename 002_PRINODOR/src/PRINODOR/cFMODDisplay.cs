/*
 * Renders FMOD audio data into WinForms PictureBoxes as a line or gradient-bar spectrum, one of
 * four oscilloscope layouts, or a pair of VU meters, and mirrors the VU level onto PortAddress
 * bits and the ExternalVUDataChanged event. DrawVisualization routes each frame to a drawer. That
 * drawer syncs the cached pens and brushes from the colour fields through CheckPensAndBrushes,
 * pulls spectrum or wave data from the FMOD system, and draws off-screen. It then either blits the
 * result to the window handle or hands the bitmap to the box, depending on AutoRedraw. The
 * spectrum drawers share one back buffer and the per-bin peak arrays, whose lengths follow
 * SpectrumSize. The VU path keeps smoothed levels, held peaks and timestamps across calls, so each
 * call builds on the state left by the previous one.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using FMODAPI = FMOD;

namespace PRINODOR
{
    #region FMOD Display / Control Class
    /// <summary>
    /// Holds all state between frames: the bin arrays sized by SPECTRUMSIZE, the wave buffer sized
    /// by WAVEDATASIZE, the spectrum back buffer, and the VU timing and peak fields. Colour
    /// properties only store a value, and the matching pens and brushes pick it up on a later draw.
    /// </summary>
    public class cFMODDisplay
    {
        #region Storage Variables
        #region Constant Defines
        /// <summary>
        /// Defaults used by the parameterless constructor; Init and the SpectrumSize and WaveSize
        /// setters overwrite them. SPECTRUMSIZE is both the bin count requested from getSpectrum
        /// and the length of every per-bin array, and WAVEDATASIZE is the sample count passed to
        /// getWaveData.
        /// </summary>
        int SPECTRUMSIZE = 4096;
        int WAVEDATASIZE = 512;
        #endregion
        #region Colours and Brushes
        /// <summary>
        /// Colour settings exposed through the properties below. Most reach drawing only when
        /// CheckPensAndBrushes copies them into a pen or brush. The VU low, mid and high colours
        /// are read by DrawVu on each call, and SpectrumColorA to C are compared by
        /// SetUpLinearGradientBrushes against its cached brushes.
        /// </summary>
        Color m_ControlBorderColor = Color.Black;
        Color m_ControlBackgroundColor = Color.DarkGreen;
        Color m_OscilliscopeCenterLineColor = Color.White;
        Color m_OscilliscopeLeftLineColor = Color.Red;
        Color m_OscilliscopeRightLineColor = Color.Yellow;
        Color m_SpectrumColor = Color.AliceBlue;
        Color m_SpectrumColorA = Color.Red;
        Color m_SpectrumColorB = Color.Yellow;
        Color m_SpectrumColorC = Color.Green;
        Color m_OscilliscopeSeparatorColor = Color.White;
        Color m_VUMeterLowColor = Color.Green;
        Color m_VUMeterMidColor = Color.Yellow;
        Color m_VUMeterHighColor = Color.Red;
        Color m_VUMeterBackgroundColor = Color.DarkGreen;
        /// <summary>
        /// Step in pixels between sampled spectrum columns, which is also the bar width in the
        /// gradient spectrum.
        /// </summary>
        int m_SpectrumSeparation = 1;
        /// <summary>
        /// Applied to each Graphics the drawers create on a bitmap; the SmoothingMode setter keeps
        /// Invalid and None out of it.
        /// </summary>
        SmoothingMode m_SmoothingMode = SmoothingMode.HighSpeed;

        /// <summary>
        /// Cached drawing objects, created black and recoloured by CheckPensAndBrushes, so each
        /// frame reuses them. _DrawPen is also widened and made translucent during the peak
        /// overlays, and its width is set back to 1 afterwards.
        /// </summary>
        SolidBrush _DrawBrush = new SolidBrush(Color.Black);
        SolidBrush _DrawBrushCompressor = new SolidBrush(Color.Black);
        SolidBrush _DrawBrushLeftCenterLine = new SolidBrush(Color.Black);
        SolidBrush _DrawBrushRightCenterLine = new SolidBrush(Color.Black);
        Pen _DrawPen = new Pen(Color.Black);
        Pen _DrawPenCompressorLine = new Pen(Color.Black);
        Pen _DrawPenGrid = new Pen(Color.Black);
        Pen _OscilliscopeCenterLine = new Pen(Color.Black);
        Pen _ControlBorder = new Pen(Color.Black);
        Pen _OscilliscopeSeparator = new Pen(Color.Black);
        SolidBrush _ControlBackground = new SolidBrush(Color.Black);
        SolidBrush _VuMeterBackground = new SolidBrush(Color.Black);
        #endregion

        #region Drawing Storage Variables
        /// <summary>
        /// Font for the text printed by the spectrum drawers; the oscilloscope makes its own Tahoma
        /// 10 font on each call.
        /// </summary>
        private Font _Font = new Font("Tahoma", 8);
        private bool _ShowCompressorInfo = true;
        private bool _DrawPeak = true;
        private bool _DrawGrid = true;
        /// <summary>
        /// VU timing settings. _VuDrawSpeed multiplies the seconds between VU frames to give the
        /// SmoothStep amount for a falling bar. _VuPeakFallBackSpeed times 0.1 is how far a held
        /// peak drops per second once released. _vuPeakDelay is the hold time in milliseconds
        /// before that drop starts.
        /// </summary>
        private float _VuDrawSpeed = 15;
        private float _VuPeakFallBackSpeed = 10;
        private float _vuPeakDelay = 1000f;
        /// <summary>
        /// When set, these divide levels by the channel volume passed in, so a quiet channel still
        /// spans the meter or the scope.
        /// </summary>
        private bool _VuCompressor = true;
        private bool _OscCompressor = true;
        #endregion
        /// <summary>
        /// Receives eight flags after each external VU update, with the lit ones at the lowest
        /// indices; ResetPortAddress sends all false.
        /// </summary>
        public delegate void ExternalVUData(bool[] Bits);
        private ExternalVUData m_ExternalVUDataChanged;
        /// <summary>
        /// The explicit accessors store handlers in m_ExternalVUDataChanged, which _DrawVUMeters
        /// and ResetPortAddress invoke directly after a null check.
        /// </summary>
        public event ExternalVUData ExternalVUDataChanged { add { m_ExternalVUDataChanged += value; } remove { m_ExternalVUDataChanged -= value; } }
        #region Direct Play<->USB<->PIC Related
        /// <summary>
        /// Start time of the previous VU frame and the gap measured from it; _DrawVUMeters turns
        /// that gap into _VuElapsed seconds.
        /// </summary>
        DateTime _VuDT = System.DateTime.Now;
        TimeSpan _VuDrawTime = new TimeSpan();
        #endregion
        #region Read Only Draw Variables
        /// <summary>
        /// spectrum holds the left/right average for the current frame, and wavedata holds the
        /// samples of the last channel fetched; both are overwritten on each call.
        /// </summary>
        private float[] spectrum, wavedata;
        /// <summary>
        /// In the line and gradient spectrum these hold per-column peak heights in pixels and the
        /// flag that lets a column fall. Reallocating through SpectrumSize zeroes them.
        /// </summary>
        private float[] _PeakSpectrum;
        private bool[] _PeakSpectrumReset;
        private float[] spectrumL, spectrumR;
        /// <summary>
        /// False: each spectrum or oscilloscope frame is drawn straight onto the box's window and
        /// its Image is cleared. True: the bitmap is assigned to Image. The VU meters always assign
        /// to Image either way.
        /// </summary>
        private bool m_AutoRedraw = false;
        /// <summary>
        /// Shared by both spectrum drawers and ClearSpectrum, and replaced whenever the target box
        /// changes size. With AutoRedraw on, the box's Image is this same bitmap, so the next frame
        /// draws into what the box is showing.
        /// </summary>
        private Bitmap _BackBuffer;
        /// <summary>
        /// _PeakTimer restarts whenever either VU channel sets a new held peak. A new left peak
        /// therefore also postpones the fall of the right peak, and the reverse.
        /// </summary>
        private DateTime _PeakTimer = System.DateTime.Now;
        /// <summary>
        /// Held VU peaks in the 0..1 range, drawn as the marker line.
        /// </summary>
        private float _PeakL = 0, _PeakR = 0;
        /// <summary>
        /// Start of the current one-second peak window in the spectrum drawers.
        /// </summary>
        private DateTime _SpectrumPeakTimer = System.DateTime.Now;
        private bool _UseExternalVU = false;
        private float peak_max = 0f;
        /// <summary>
        /// Smoothed bar levels in the 0..1 range. They jump up to a louder level at once and ease
        /// down towards a quieter one.
        /// </summary>
        private float _peakLD = 0f, _peakRD = 0f;
        private float _VuElapsed = 0f;
        #endregion

        #endregion
        #region Constructors
        /// <summary>
        /// Uses 4096 spectrum bins and 512 wave samples.
        /// </summary>
        public cFMODDisplay()
        {
            Init(SPECTRUMSIZE, WAVEDATASIZE);
        }
        /// <summary>
        /// The sizes are used as given: SpectrumSize bins are read with getSpectrum and WaveSize
        /// samples with getWaveData.
        /// </summary>
        public cFMODDisplay(int SpectrumSize, int WaveSize)
        {
            Init(SpectrumSize, WaveSize);
        }
        #endregion
        #region Init -- Initiate All Instance Variables
        /// <summary>
        /// Allocates every per-bin array at SpectrumSize and the wave buffer at WaveSize, so all
        /// bin arrays share the one length the spectrum loops check against. It also sets
        /// PortAddress to 0.
        /// </summary>
        void Init(int SpectrumSize, int WaveSize)
         {// all variable initialisation done here
            // spectrum related init
            SPECTRUMSIZE = SpectrumSize;
            WAVEDATASIZE = WaveSize;
            spectrum = new float[SPECTRUMSIZE];
            wavedata = new float[WAVEDATASIZE];
            _PeakSpectrum = new float[SPECTRUMSIZE];
            _PeakSpectrumReset = new bool[SPECTRUMSIZE];
            spectrumL = new float[SPECTRUMSIZE];
            spectrumR = new float[SPECTRUMSIZE];

            PortAddress.SetValue(0);
        }
        #endregion
        #region Destructors
        /// <summary>
        /// Runs when the garbage collector finalizes the instance, so the PortAddress bits are
        /// cleared at some point after the last use rather than when drawing stops.
        /// ResetPortAddress clears them on demand.
        /// </summary>
        ~cFMODDisplay()
        {
            PortAddress.ResetBits();
        }
        #endregion
        /// <summary>
        /// Draws the visualisation on a PictureBox
        /// </summary>
        /// <param name="system">The FMOD System</param>
        /// <param name="TargetPictureBox">The Target PictureBox</param>
        /// <param name="OsType">The Visualisation Type</param>
        /// <param name="ShowInfo">Show Information Text</param>
        public void DrawVisualization(FMODAPI.System system, PictureBox TargetPictureBox, cFMODDisplay.VisType OsType, bool ShowInfo, float channelVolume)
        {
            // Four oscilloscope layouts share one drawer. Spectrum selects the line spectrum and
            // SpectrumLinearGradient the gradient bars. channelVolume only reaches the
            // oscilloscope, and an unlisted value draws nothing.
            switch (OsType)
            {
                case cFMODDisplay.VisType.Oscilliscope:
                case cFMODDisplay.VisType.OscilliscopeDouble:
                case cFMODDisplay.VisType.OscilliscopeL:
                case cFMODDisplay.VisType.OscilliscopeR:
                    drawOscilliscope(system, TargetPictureBox, OsType, ShowInfo, channelVolume);
                    break;
                    case cFMODDisplay.VisType.Spectrum:
                    drawSpectrumX(system, TargetPictureBox, ShowInfo);
                    break;
                case cFMODDisplay.VisType.SpectrumLinearGradient:
                    drawSpectrumXS(system, TargetPictureBox, ShowInfo);
                    break;
                default:
                    break;
            }
        }

        #region drawSpectrum -- Draw Spectrum
        private void drawSpectrum(FMODAPI.System system, PictureBox TargetPictureBox, bool ShowInfo)
        {
            #region Variable Declarations
            int size;
            float height1, max = 0, height2;
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            System.Drawing.Drawing2D.GraphicsPath pathCompressor = new System.Drawing.Drawing2D.GraphicsPath();
            System.Drawing.Drawing2D.GraphicsPath path3 = new System.Drawing.Drawing2D.GraphicsPath();
            #endregion

            #region Backbuffer Stuff
            if (_BackBuffer == null)
            {
                _BackBuffer = new Bitmap(TargetPictureBox.Width, TargetPictureBox.Height);
            }
            else
            {
                if ((_BackBuffer.Width != TargetPictureBox.Width) || (_BackBuffer.Height != TargetPictureBox.Height))
                {
                    _BackBuffer = new Bitmap(TargetPictureBox.Width, TargetPictureBox.Height);
                }
            }
            #endregion

            // Checking Brushes and Pens
            CheckPensAndBrushes();

            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(_BackBuffer))
            {
                g.SmoothingMode = m_SmoothingMode;
                g.Clear(m_ControlBackgroundColor);
                if (_DrawGrid)
                {
                    for (int c = 8; c < TargetPictureBox.Width; c += 8)
                    {
                        g.DrawLine(_DrawPenGrid, c, 0, c, TargetPictureBox.Height);
                    }
                    for (int c = 8; c < TargetPictureBox.Height; c += 8)
                    {
                        g.DrawLine(_DrawPenGrid, 0, TargetPictureBox.Height - c, TargetPictureBox.Width, TargetPictureBox.Height - c);
                    }
                }
                system.getSpectrum(spectrumL, SPECTRUMSIZE, 0, FMODAPI.DSP_FFT_WINDOW.TRIANGLE);
                system.getSpectrum(spectrumR, SPECTRUMSIZE, 1, FMODAPI.DSP_FFT_WINDOW.TRIANGLE);

                // resetting peak value
                if (_DrawPeak) {
                    if ((System.DateTime.Now - _SpectrumPeakTimer).TotalMilliseconds >= 1000) {
                        _SpectrumPeakTimer = System.DateTime.Now;
                        peak_max = 0f;
                    }
                }

                #region Invoke FMODAPI.System Spectrum Retrieval Properties
                for (int x = 0; x < TargetPictureBox.Width; x++)
                {
                    spectrum[x] = (spectrumL[x] + spectrumR[x]) / 2;
                    if (max < spectrum[x])
                        max = spectrum[x];
                    if (_DrawPeak)
                    {
                        if (_PeakSpectrum[x] > spectrum[x])
                            _PeakSpectrum[x] -= 0.1f;
                        else
                            _PeakSpectrum[x] = spectrum[x];
                    }

                }
                #endregion
                for (size = 0; size < TargetPictureBox.Width; size += m_SpectrumSeparation)
                {
                    // Scales against this frame's loudest bin, so the tallest bar always reaches
                    // the top. For example, a bin at half of max in a 100 px box gives 50 px. A
                    // silent frame (max 0) draws every bar at 0.
                    height1 = max > 0 ? spectrum[size] / max * TargetPictureBox.Height : 0;
                    if (height1 >= TargetPictureBox.Height)
                        height1 = TargetPictureBox.Height - 1;
                    if (height1 < 0)
                        height1 = 0;
                    height1 = TargetPictureBox.Height - height1;
                    
                        // Peak Value
                    if (_DrawPeak)
                    {
                        // Getting Peak Max
                        for (int c = 0; c < TargetPictureBox.Width; c += m_SpectrumSeparation)
                        {
                            if (peak_max < _PeakSpectrum[c])
                                peak_max = _PeakSpectrum[c];
                        }

                        // Calculating Peak
                        height2 = peak_max > 0 ? _PeakSpectrum[size] / peak_max * TargetPictureBox.Height : 0;
                            if (height2 >= TargetPictureBox.Height)
                                height2 = TargetPictureBox.Height - 1;
                            if (height2 < 0)
                                height2 = 0;
                            height2 = TargetPictureBox.Height - height2;

                            path.AddLine(size, height2, size, TargetPictureBox.Height);
                            path.CloseFigure();
                     }

                    path3.AddLine(size, height1, size, height1);
                }
                g.DrawPath(_DrawPen, path3);

                #region Drawing Compressor Info
                if (_ShowCompressorInfo)
                    {
                        int noDashes = 10;
                        g.SmoothingMode = SmoothingMode.HighSpeed;
                        float factor = 22050 / SPECTRUMSIZE * max;
                        string dg = "";
                        for (int c = 0; c < (factor * noDashes) / 2f; c++)
                        {
                            dg += "-";
                        }
                        dg += ((factor * noDashes) / 2f).ToString("0.0");
                        for (int c = 0; c < (factor * noDashes) / 2f; c++)
                        {
                            dg += "-";
                        }
                        dg = "[" + dg + "]";
                        g.DrawString(dg, _Font, _DrawBrushCompressor, (TargetPictureBox.Width / 2) - (g.MeasureString(dg, _Font).Width / 2f), max * TargetPictureBox.Height);
                    }

                #endregion

                // Peaks
                if (_DrawPeak)
                {
                    _DrawPen.Color = Color.FromArgb(100, _DrawPen.Color);
                    g.DrawPath(_DrawPen, path);
                }
                // Border
                g.DrawRectangle(_ControlBorder, 0, 0, TargetPictureBox.Width - 1, TargetPictureBox.Height - 1);

            }
            #region Writing Spectrum To Image
            if (!m_AutoRedraw)
            {
                if (TargetPictureBox.Image != null)
                {
                    TargetPictureBox.Image = null;
                }
                using (System.Drawing.Graphics gf = System.Drawing.Graphics.FromHwnd(TargetPictureBox.Handle))
                {
                    gf.DrawImageUnscaled(_BackBuffer, 0, 0);
                }
            }
            else
            {
                TargetPictureBox.Image = _BackBuffer;
            }
            #endregion
        }
        #endregion

        /// <summary>
        /// Replaces each non-null box's Image with a fresh bitmap filled with the VU background and
        /// outlined by the border pen; both orientations produce the same picture. The brush and
        /// pen come from the last CheckPensAndBrushes call, so colour changes made since then show
        /// only after a spectrum or oscilloscope frame.
        /// </summary>
        public void ClearVu(ref PictureBox picVuL, ref PictureBox picVuR, bool Horizontal)
        {
            Bitmap BmpL = null;
            Bitmap BmpR = null;

            // A null box is skipped, so either meter can be cleared alone.
            if (picVuL != null)
                BmpL = new Bitmap(picVuL.Width, picVuL.Height);

            if (picVuR != null)
                BmpR = new Bitmap(picVuR.Width, picVuR.Height);

            System.Drawing.Graphics g;
            if (!Horizontal)
            {
                if (BmpL != null)
                {
                    g = Graphics.FromImage(BmpL);
                    g.FillRectangle(_VuMeterBackground, 0, 0, picVuL.Width, picVuL.Height);
                    g.DrawRectangle(_ControlBorder, 0, 0, picVuL.Width - 1, picVuL.Height - 1);
                    g.Dispose();
                    picVuL.Image = BmpL;
                }
                if (BmpR != null)
                {
                    g = Graphics.FromImage(BmpR);
                    g.FillRectangle(_VuMeterBackground, 0, 0, picVuR.Width, picVuR.Height);
                    g.DrawRectangle(_ControlBorder, 0, 0, picVuR.Width - 1, picVuR.Height - 1);
                    g.Dispose();
                    picVuR.Image = BmpR;
                }
            }
            else
            {
                if (BmpL != null)
                {
                    g = Graphics.FromImage(BmpL);
                    g.FillRectangle(_VuMeterBackground, 0, 0, picVuL.Width, picVuL.Height);
                    g.DrawRectangle(_ControlBorder, 0, 0, picVuL.Width - 1, picVuL.Height - 1);
                    g.Dispose();
                    picVuL.Image = BmpL;
                }
                if (BmpR != null)
                {
                    g = Graphics.FromImage(BmpR);
                    g.FillRectangle(_VuMeterBackground, 0, 0, picVuR.Width, picVuR.Height);
                    g.DrawRectangle(_ControlBorder, 0, 0, picVuR.Width - 1, picVuR.Height - 1);
                    g.Dispose();
                    picVuR.Image = BmpR;
                }

            }

        }

        /// <summary>
        /// Resizes the shared back buffer to the box if needed and fills it with the background and
        /// border. It then presents the buffer by the same AutoRedraw rule as the spectrum drawers,
        /// so the box shows an empty spectrum area.
        /// </summary>
        public void ClearSpectrum(ref PictureBox TargetPictureBox)
        {
        // Backbuffer ********************
            if (_BackBuffer == null)
            {
                _BackBuffer = new Bitmap(TargetPictureBox.Width, TargetPictureBox.Height);
            }
            else
            {
                if ((_BackBuffer.Width != TargetPictureBox.Width) || (_BackBuffer.Height != TargetPictureBox.Height))
                {
                    _BackBuffer = new Bitmap(TargetPictureBox.Width, TargetPictureBox.Height);
                }
            }
        
        //Update Pens
         CheckPensAndBrushes();

        // Update Image
         System.Drawing.Graphics g = Graphics.FromImage(_BackBuffer);
            g.Clear(m_ControlBackgroundColor);
            g.DrawRectangle(_ControlBorder, 0, 0, TargetPictureBox.Width - 1, TargetPictureBox.Height - 1);
        // In direct mode the bitmap Graphics is disposed and g is reused for the window. The final
        // Dispose below releases whichever one g holds.
        if (!m_AutoRedraw)
            {
                if (TargetPictureBox.Image != null)
                {
                    TargetPictureBox.Image = null;
                }
                g.Dispose();
                g = System.Drawing.Graphics.FromHwnd(TargetPictureBox.Handle);
                g.DrawImageUnscaled(_BackBuffer, 0, 0);
            }
            else
            {
                TargetPictureBox.Image = _BackBuffer;
            }

            g.Dispose();
        }

        /// <summary>
        /// Line spectrum whose held peaks are pixel heights. Every second, all bins are marked to
        /// fall by 2 px per frame until they are beaten again. A cross marks the highest held bin.
        /// </summary>
        private void drawSpectrumX(FMODAPI.System system, PictureBox TargetPictureBox, bool ShowInfo)
        {
        #region Variable Declarations
            // size is the pixel column and also the bin index, so column x shows bin x.
            int size;
            float height1, max = 0;
            // Track the column with the highest held peak met in this frame's loop, read before
            // that column's peak is updated.
            int peakmaxpos = 0;
            // True only for the frame in which the one-second window rolls over.
            bool ResetPeakValues=false;
            float peakmax = 0f;
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            System.Drawing.Drawing2D.GraphicsPath path3 = new System.Drawing.Drawing2D.GraphicsPath();
        #endregion

        #region Backbuffer Stuff
            // Recreates the shared buffer when it is absent or when the box's size differs from
            // it, so drawing always covers exactly the box.
            if (_BackBuffer == null)
            {
                _BackBuffer = new Bitmap(TargetPictureBox.Width, TargetPictureBox.Height);
            }
            else
            {
                if ((_BackBuffer.Width != TargetPictureBox.Width) || (_BackBuffer.Height != TargetPictureBox.Height))
                {
                    _BackBuffer = new Bitmap(TargetPictureBox.Width, TargetPictureBox.Height);
                }
            }
        #endregion

            // Checking Brushes and Pens
            CheckPensAndBrushes();

            // All drawing goes to the off-screen buffer, which is presented only after this
            // Graphics is disposed.
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(_BackBuffer))
            {
                g.SmoothingMode = m_SmoothingMode;
                g.Clear(m_ControlBackgroundColor);
                // Grid lines every 8 px. The horizontals are counted up from the bottom, so the
                // lowest one sits 8 px above the bottom edge.
                int gridSize = 8;
                if (_DrawGrid)
                {
                    for (int c = gridSize; c < TargetPictureBox.Width; c += gridSize)
                    {
                        g.DrawLine(_DrawPenGrid, c, 0, c, TargetPictureBox.Height);
                    }
                    for (int c = gridSize; c < TargetPictureBox.Height; c += gridSize)
                    {
                        g.DrawLine(_DrawPenGrid, 0, TargetPictureBox.Height - c, TargetPictureBox.Width, TargetPictureBox.Height - c);
                    }
                }
                // Reads the channel 0 and channel 1 spectra with a triangle window into
                // SpectrumSize-long arrays; they are averaged below into one mono spectrum.
                system.getSpectrum(spectrumL, SPECTRUMSIZE, 0, FMODAPI.DSP_FFT_WINDOW.TRIANGLE);
                system.getSpectrum(spectrumR, SPECTRUMSIZE, 1, FMODAPI.DSP_FFT_WINDOW.TRIANGLE);

                // resetting peak value
                if (_DrawPeak)
                {
                    // Once per second this flag makes every sampled column enter its falling
                    // state.
                    if ((System.DateTime.Now - _SpectrumPeakTimer).TotalMilliseconds >= 1000)
                    {
                        _SpectrumPeakTimer = System.DateTime.Now;
                        ResetPeakValues = true;
                    }
                }

                #region Invoke FMODAPI.System Spectrum Retrieval Properties
                // Averages only as many bins as the box is wide, so max is the loudest visible
                // bin. Example: a 300 px box averages bins 0 to 299 of 4096.
                for (int x = 0; x < TargetPictureBox.Width && x < spectrum.Length; x++)
                {
                    spectrum[x] = (spectrumL[x] + spectrumR[x]) / 2;
                    if (max < spectrum[x])
                        max = spectrum[x];
                }
                #endregion
                // Columns are sampled every m_SpectrumSeparation pixels, and the line joins the
                // sampled points.
                for (size = 0; size <= TargetPictureBox.Width; size += m_SpectrumSeparation)
                {
                    // Columns past the bin count end the loop, so a box wider than SpectrumSize
                    // leaves its right part empty.
                    if (size > (spectrum.Length - 1))
                        break;
                    // Height is relative to this frame's loudest visible bin and clamped to
                    // 0..Height-1. Example: in a 100 px box with max 0.4, a bin of 0.2 gives 50
                    // px, and the loudest bin gives 100, clamped to 99.
                    height1 = max > 0 ? spectrum[size] / max * TargetPictureBox.Height : 0;
                    if (height1 >= TargetPictureBox.Height)
                        height1 = TargetPictureBox.Height - 1;
                    if (height1 < 0)
                        height1 = 0;

                    // Peak Value
                    if (_DrawPeak)
                    {
                        // Calculating Peak
                        if (_PeakSpectrum[size] > peakmax)
                        {
                            // The cross is placed from held values before this frame updates them,
                            // so a new highest peak moves it one frame later.
                            peakmax = _PeakSpectrum[size];
                            peakmaxpos = size;
                        }
                        // Outside a reset frame, a louder bar raises the held height and stops its
                        // fall. On a reset frame every column is only marked, even a louder one.
                        // Otherwise a marked column drops. Example: a column held at 60 px, marked
                        // and staying quieter, reads 58, 56 and 54 on the next three frames.
                        if (height1 > _PeakSpectrum[size] && (!ResetPeakValues))
                        {
                            _PeakSpectrum[size] = height1;
                            _PeakSpectrumReset[size] = false;
                        }
                        else if (ResetPeakValues)
                        {
                            _PeakSpectrumReset[size] = true;
                        }
                        else if (_PeakSpectrumReset[size])
                        {
                            _PeakSpectrum[size] = _PeakSpectrum[size] - 2f;
                        }
                        // Held peaks are stored as heights and become y coordinates by subtracting
                        // them from the box height.
                        path.AddLine(size, TargetPictureBox.Height - _PeakSpectrum[size], size, TargetPictureBox.Height - _PeakSpectrum[size]);
                    }

                            // The height is flipped to a y coordinate only after the peak logic,
                            // which works in heights. Zero-length segments in one GraphicsPath
                            // figure are joined by connecting lines, so path3 becomes the curve
                            // through the sampled points.
                            height1 = TargetPictureBox.Height - height1;
                            path3.AddLine(size, height1, size, height1);
                }
                g.DrawPath(_DrawPen, path3);

                // Peaks
                if (_DrawPeak)
                {
                   // The cross is drawn at full spectrum colour and width 2, centred 5 px below
                   // the highest held peak. Its horizontal stroke runs from x-4 to x+4 and its
                   // vertical one spans 4 px above and below. Example: a peak of 80 px in a 100 px
                   // box centres it at y 25.
                   _DrawPen.Width = 2;
                    g.DrawLine(_DrawPen, (peakmaxpos-4), TargetPictureBox.Height - _PeakSpectrum[peakmaxpos] + 5, (peakmaxpos+4), TargetPictureBox.Height - _PeakSpectrum[peakmaxpos] + 5);
                    g.DrawLine(_DrawPen, peakmaxpos, TargetPictureBox.Height - _PeakSpectrum[peakmaxpos]-4+5, peakmaxpos, TargetPictureBox.Height - _PeakSpectrum[peakmaxpos]+4+5);
                    // Alpha 50 for the peak line. As in drawSpectrum, the next CheckPensAndBrushes
                    // call restores full opacity.
                    _DrawPen.Color = Color.FromArgb(50, _DrawPen.Color);
                    g.DrawPath(_DrawPen, path);
                    _DrawPen.Width = 1;
                }
                #region Drawing Compressor Info
                // Text centred horizontally whose dash count and number come from max. With
                // SpectrumSize 4096, integer division makes 22050 / 4096 equal 5, so factor is 5 ×
                // max. Max 0.2 gives factor 1 and half-length 5.0, so the text is five dashes, 5.0
                // and five dashes in brackets. A SpectrumSize above 22050 gives factor 0 and the
                // text [0.0].
                if (_ShowCompressorInfo)
                {
                    int noDashes = 10;
                    g.SmoothingMode = SmoothingMode.HighSpeed;
                    g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
                    float factor = 22050 / SPECTRUMSIZE * max;
                    string dg = "";
                    for (int c = 0; c < (factor * noDashes) / 2f; c++)
                    {
                        dg += "-";
                    }
                    dg += ((factor * noDashes) / 2f).ToString("0.0");
                    for (int c = 0; c < (factor * noDashes) / 2f; c++)
                    {
                        dg += "-";
                    }
                    dg = "[" + dg + "]";
                    // The text sits at y = max × Height. Example: max 0.2 in a 100 px box puts it
                    // at y 20.
                    g.DrawString(dg, _Font, _DrawBrushCompressor, (TargetPictureBox.Width / 2) - (g.MeasureString(dg, _Font).Width / 2f), (max * TargetPictureBox.Height));
                }

                #endregion

                
                // Border
                g.DrawRectangle(_ControlBorder, 0, 0, TargetPictureBox.Width - 1, TargetPictureBox.Height - 1);

            }
            #region Writing Spectrum To Image
            // Direct mode clears any assigned Image and then draws the buffer onto the window
            // through its handle; AutoRedraw mode assigns the buffer itself as the Image.
            if (!m_AutoRedraw)
            {
                if (TargetPictureBox.Image != null)
                {
                    TargetPictureBox.Image = null;
                }
                using (System.Drawing.Graphics gf = System.Drawing.Graphics.FromHwnd(TargetPictureBox.Handle))
                {
                    gf.DrawImageUnscaled(_BackBuffer, 0, 0);
                }
            }
            else
            {
                TargetPictureBox.Image = _BackBuffer;
            }
            #endregion
        }

        #region drawSpectrumXS
        /// <summary>
        /// Updates the Required Brushes
        /// </summary>
        /// <param name="AreaA"></param>
        /// <param name="AreaB"></param>

        private void SetUpLinearGradientBrushes(RectangleF AreaA, RectangleF AreaB)
        {
            // Keeps the cached brushes when both exist, their rectangles match the areas rounded
            // up, and the colours match. LG_BrushB's start colour is not compared separately
            // because it is SpectrumColorB, which LG_BrushA's end colour already checks.
            if ((LG_BrushA != null) && (LG_BrushB != null) &&
                (Rectangle.Ceiling(AreaA) == LG_BrushA.Rectangle) && (Rectangle.Ceiling(AreaB) == LG_BrushB.Rectangle) &&
                (LG_BrushA.LinearColors[0].ToArgb() == m_SpectrumColorA.ToArgb()) && (LG_BrushA.LinearColors[1].ToArgb() == m_SpectrumColorB.ToArgb()) &&
                (LG_BrushB.LinearColors[1].ToArgb() == m_SpectrumColorC.ToArgb()))
            {
                return;
            }
            else
            {
                // Otherwise both brushes are disposed and rebuilt, so a change in box height or in
                // any of the three colours takes effect on the next frame.
                if (LG_BrushA != null) LG_BrushA.Dispose();
                if (LG_BrushB != null) LG_BrushB.Dispose();
                // A runs from SpectrumColorA at the top to B at the middle, and B runs from B down
                // to C at the bottom. The gradient is fixed to the box, so a bar shows only the
                // part of it that its height reaches.
                LG_BrushA = new LinearGradientBrush(AreaA, m_SpectrumColorA,
                    m_SpectrumColorB, LinearGradientMode.Vertical);
                LG_BrushB = new LinearGradientBrush(AreaB, m_SpectrumColorB,
                    m_SpectrumColorC, LinearGradientMode.Vertical);
            }
        }
        /// <summary>
        /// Gradient bar spectrum with the same peak hold and cross logic as drawSpectrumX. The bars
        /// are filled rectangles whose colour depends on their y position, not on their height.
        /// </summary>
        private void drawSpectrumXS(FMODAPI.System system, PictureBox TargetPictureBox, bool ShowInfo)
        {
        #region Variable Declarations
            int size;
            float height1, max = 0;
            int peakmaxpos = 0;
            bool ResetPeakValues = false;
            float peakmax = 0f;
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            System.Drawing.Drawing2D.GraphicsPath pathCompressor = new System.Drawing.Drawing2D.GraphicsPath();
            // Gradient areas for the top and bottom halves, using integer halves of the height. B
            // starts one row above the middle, so the two areas overlap by a row. Example: height
            // 100 puts A at y 0 to 50 and B at y 49 to 100.
            RectangleF AreaA = new RectangleF(0, 0, 1, TargetPictureBox.Height / 2);
            RectangleF AreaB = new RectangleF(0, TargetPictureBox.Height / 2 - 1, 1, TargetPictureBox.Height / 2 + 1);
        #endregion

        #region Backbuffer Stuff
            if (_BackBuffer == null)
            {
                _BackBuffer = new Bitmap(TargetPictureBox.Width, TargetPictureBox.Height);
            }
            else
            {
                if ((_BackBuffer.Width != TargetPictureBox.Width) || (_BackBuffer.Height != TargetPictureBox.Height))
                {
                    _BackBuffer = new Bitmap(TargetPictureBox.Width, TargetPictureBox.Height);
                }
            }
        #endregion
            // Runs before any drawing, so the brushes match this frame's areas and colours.
            SetUpLinearGradientBrushes(AreaA, AreaB);

            // Checking Brushes and Pens
            CheckPensAndBrushes();

            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(_BackBuffer))
            {
                g.SmoothingMode = m_SmoothingMode;
                g.Clear(m_ControlBackgroundColor);
                int gridSize = 8;
                if (_DrawGrid)
                {
                    for (int c = gridSize; c < TargetPictureBox.Width; c += gridSize)
                    {
                        g.DrawLine(_DrawPenGrid, c, 0, c, TargetPictureBox.Height);
                    }
                    for (int c = gridSize; c < TargetPictureBox.Height; c += gridSize)
                    {
                        g.DrawLine(_DrawPenGrid, 0, TargetPictureBox.Height - c, TargetPictureBox.Width, TargetPictureBox.Height - c);
                    }
                }
                system.getSpectrum(spectrumL, SPECTRUMSIZE, 0, FMODAPI.DSP_FFT_WINDOW.TRIANGLE);
                system.getSpectrum(spectrumR, SPECTRUMSIZE, 1, FMODAPI.DSP_FFT_WINDOW.TRIANGLE);

                // resetting peak value
                if (_DrawPeak)
                {
                    if ((System.DateTime.Now - _SpectrumPeakTimer).TotalMilliseconds >= 1000)
                    {
                        _SpectrumPeakTimer = System.DateTime.Now;
                        ResetPeakValues = true;
                    }
                }

                #region Invoke FMODAPI.System Spectrum Retrieval Properties
                // Unlike drawSpectrumX, all SpectrumSize bins are averaged, so max is the loudest
                // bin overall even when the box shows fewer columns, and the visible bars are
                // scaled against it.
                for (int x = 0; x < spectrum.Length; x++)
                {
                    spectrum[x] = (spectrumL[x] + spectrumR[x]) / 2;
                    if (max < spectrum[x])
                        max = spectrum[x];
                }
                
                #endregion
                for (size = 0; size <= TargetPictureBox.Width; size += m_SpectrumSeparation)
                {
                    // Same cut-off as drawSpectrumX for boxes wider than the bin count.
                    if (size > (spectrum.Length - 1))
                        break;
                    height1 = max > 0 ? spectrum[size] / max * TargetPictureBox.Height : 0;
                    if (height1 >= TargetPictureBox.Height)
                        height1 = TargetPictureBox.Height - 1;
                    if (height1 < 0)
                        height1 = 0;

                    // Peak Value
                    if (_DrawPeak)
                    {
                        // Calculating Peak
                        if (_PeakSpectrum[size] > peakmax)
                        {
                            peakmax = _PeakSpectrum[size];
                            peakmaxpos = size;
                        }
                        // Same three-way peak update as drawSpectrumX: raise the peak and stop its
                        // fall, mark it on the reset frame, or drop it 2 px per frame while
                        // marked.
                        if (height1 > _PeakSpectrum[size] && (!ResetPeakValues))
                        {
                            _PeakSpectrum[size] = height1;
                            _PeakSpectrumReset[size] = false;
                        }
                        else if (ResetPeakValues)
                        {
                            _PeakSpectrumReset[size] = true;
                        }
                        else if (_PeakSpectrumReset[size])
                        {
                            _PeakSpectrum[size] = _PeakSpectrum[size] - 2f;
                        }
                        path.AddLine(size, TargetPictureBox.Height - _PeakSpectrum[size], size, TargetPictureBox.Height - _PeakSpectrum[size]);
                    }
                            RectangleF rec;

                            // Bars shorter than half the box lie wholly in B's area and get one
                            // rectangle. Taller bars are split at the middle: A from the bar top
                            // to the middle, and B from the middle to the bottom. Example in a 100
                            // px box: height 30 gives one B rectangle at y 70, 30 tall. Height 80
                            // gives A at y 20, 30 tall, and B at y 50, 50 tall.
                            float BarTop = TargetPictureBox.Height - height1;
                            // Each bar is as wide as the column step, so neighbouring bars touch
                            // without overlapping.
                            float DrawRectWidth = m_SpectrumSeparation;
                            if (BarTop > TargetPictureBox.Height / 2)
                            {
                                rec = new RectangleF(size, BarTop, DrawRectWidth, height1);
                                g.FillRectangle(LG_BrushB, rec);
                            }
                            else
                            {
                                rec = new RectangleF(size, BarTop, DrawRectWidth, TargetPictureBox.Height / 2 - BarTop);
                                g.FillRectangle(LG_BrushA, rec);

                                rec = new RectangleF(size, TargetPictureBox.Height / 2, DrawRectWidth, TargetPictureBox.Height / 2);
                                g.FillRectangle(LG_BrushB, rec);
                            }
                }

                // Peaks
                if (_DrawPeak)
                {
                    // Same cross and translucent peak line as drawSpectrumX.
                    _DrawPen.Width = 2;
                    g.DrawLine(_DrawPen, (peakmaxpos - 4), TargetPictureBox.Height - _PeakSpectrum[peakmaxpos] + 5, (peakmaxpos + 4), TargetPictureBox.Height - _PeakSpectrum[peakmaxpos] + 5);
                    g.DrawLine(_DrawPen, peakmaxpos, TargetPictureBox.Height - _PeakSpectrum[peakmaxpos] - 4 + 5, peakmaxpos, TargetPictureBox.Height - _PeakSpectrum[peakmaxpos] + 4 + 5);
                    _DrawPen.Color = Color.FromArgb(50, _DrawPen.Color);
                    g.DrawPath(_DrawPen, path);
                    _DrawPen.Width = 1;
                }
                #region Drawing Compressor Info
                if (_ShowCompressorInfo)
                {
                    int noDashes = 10;
                    g.SmoothingMode = SmoothingMode.HighSpeed;
                    // Same text as drawSpectrumX, but here max covers all bins.
                    float factor = 22050 / SPECTRUMSIZE * max;
                    string dg = "";
                    for (int c = 0; c < (factor * noDashes) / 2f; c++)
                    {
                        dg += "-";
                    }
                    dg += ((factor * noDashes) / 2f).ToString("0.0");
                    for (int c = 0; c < (factor * noDashes) / 2f; c++)
                    {
                        dg += "-";
                    }
                    dg = "[" + dg + "]";
                    g.DrawString(dg, _Font, _DrawBrushCompressor, (TargetPictureBox.Width / 2) - (g.MeasureString(dg, _Font).Width / 2f), max * TargetPictureBox.Height);
                }

                #endregion


                // Border
                g.DrawRectangle(_ControlBorder, 0, 0, TargetPictureBox.Width - 1, TargetPictureBox.Height - 1);

            }
            #region Writing Spectrum To Image
            if (!m_AutoRedraw)
            {
                if (TargetPictureBox.Image != null)
                {
                    TargetPictureBox.Image = null;
                }
                using (System.Drawing.Graphics gf = System.Drawing.Graphics.FromHwnd(TargetPictureBox.Handle))
                {
                    gf.DrawImageUnscaled(_BackBuffer, 0, 0);
                }
            }
            else
            {
                TargetPictureBox.Image = _BackBuffer;
            }
            #endregion
        }
        #endregion
        #region CheckPensAndBrushes -- Check if something has been changed
        /// <summary>
        /// Copies the colour settings into the cached pens and brushes, setting only those that
        /// differ. Several of them get fixed translucency: the grid pen uses the spectrum colour at
        /// alpha 30, while the compressor brush and pen and the oscilloscope centre and separator
        /// lines use alpha 150.
        /// </summary>
        private void CheckPensAndBrushes()
        {
            if (_DrawBrushLeftCenterLine.Color != m_OscilliscopeLeftLineColor)
            {
                _DrawBrushLeftCenterLine.Color = m_OscilliscopeLeftLineColor;
            }
            if (_DrawBrushRightCenterLine.Color != m_OscilliscopeRightLineColor)
            {
                _DrawBrushRightCenterLine.Color = m_OscilliscopeRightLineColor;
            }
            if (_ControlBorder.Color != m_ControlBorderColor)
            {
                _ControlBorder.Color = m_ControlBorderColor;
            }
            if (_OscilliscopeCenterLine.Color != Color.FromArgb(150, m_OscilliscopeCenterLineColor))
            {
                _OscilliscopeCenterLine.Color = Color.FromArgb(150, m_OscilliscopeCenterLineColor);
            }
            if (_OscilliscopeSeparator.Color != Color.FromArgb(150, m_OscilliscopeSeparatorColor))
            {
                _OscilliscopeSeparator.Color = Color.FromArgb(150, m_OscilliscopeSeparatorColor);
            }
            if (_DrawBrush.Color != m_SpectrumColor)
            {
                _DrawBrush.Color = m_SpectrumColor;
            }
            if (_DrawBrushCompressor.Color != Color.FromArgb(150, m_SpectrumColor))
            {
                _DrawBrushCompressor.Color = Color.FromArgb(150, m_SpectrumColor);
            }
            if (_DrawPen.Color != m_SpectrumColor)
            {
                _DrawPen.Color = m_SpectrumColor;
            }

            if (_DrawPenCompressorLine.Color != Color.FromArgb(150, m_SpectrumColor))
            {
                _DrawPenCompressorLine.Color = Color.FromArgb(150, m_SpectrumColor);
            }

            if (_DrawPenGrid.Color != Color.FromArgb(30, m_SpectrumColor))
            {
                _DrawPenGrid.Color = Color.FromArgb(30, m_SpectrumColor);
            }

            if (_ControlBackground.Color != m_ControlBackgroundColor)
            {
                _ControlBackground.Color = m_ControlBackgroundColor;
            }
            if (_VuMeterBackground.Color != m_VUMeterBackgroundColor)
            {
                _VuMeterBackground.Color = m_VUMeterBackgroundColor;
            }

        }
        #endregion

        #region drawOscilliscope - Draw Oscilliscope
        /// <summary>
        /// Draws one oscilloscope frame into a new bitmap on each call, not into the shared back
        /// buffer. After optional volume compression, each sample s maps to y = (s + 1) / 2 ×
        /// Height, so -1 lands on the top edge, 0 in the middle and +1 at the bottom.
        /// </summary>
        void drawOscilliscope(FMODAPI.System system, PictureBox TargetPictureBox, cFMODDisplay.VisType OsType, bool ShowInfo, float channelVolume)
        {
            // Any exception from FMOD or GDI+ inside the try is swallowed, so a failing frame is
            // skipped.
            try
            {
                // A null system ends the call before anything is created.
                if (system == null)
                    return;

                // Label font for L, R and L+R, disposed at the end of the frame.
                System.Drawing.Font f = new System.Drawing.Font("Tahoma", 10);
                CheckPensAndBrushes();
                System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                System.Drawing.Drawing2D.GraphicsPath path3 = new System.Drawing.Drawing2D.GraphicsPath();
                int freq=0, chans=0, i, j;
                FMODAPI.SOUND_FORMAT  format = FMODAPI.SOUND_FORMAT.NONE;
                FMODAPI.DSP_RESAMPLER resampler = FMODAPI.DSP_RESAMPLER.LINEAR;

                int OutChannels=0;
                int datalen=0;

                // Create Image
                Bitmap bmp = new Bitmap(TargetPictureBox.Width, TargetPictureBox.Height);
                System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp);
                g.SmoothingMode = m_SmoothingMode;
                // The bitmap starts as the plain background; traces, separator, centre line and
                // border are drawn over it in that order.
                g.Clear(m_ControlBackgroundColor);

                // Get Sizes and Stuff
                system.getSoftwareFormat(ref freq, ref format, ref OutChannels, ref chans, ref resampler, ref datalen);

                #region Switching Type
                // OutChannels from getSoftwareFormat sets how many channels the combined and split
                // layouts loop over; the L and R layouts read channels 0 and 1 directly.
                switch (OsType)
                {
                    #region Oscilliscope OsType
                    // Combined layout: each output channel is fetched in turn into the shared wave
                    // buffer. Even-numbered channels feed the left-colour path and odd-numbered
                    // ones the right-colour path, both across the full width.
                    case cFMODDisplay.VisType.Oscilliscope:
                        //Get left channel. 
                        for (i = 0; i < OutChannels; i++)
                        {
                            system.getWaveData(wavedata, WAVEDATASIZE, i);
                            // j stops at WaveSize - 2 or at the box width, whichever comes first,
                            // so at most Width + 1 points are plotted. Example: with 512 samples
                            // and a 300 px box, j runs from 0 to 300.
                            for (j = 0; j < (WAVEDATASIZE-1); j++)
                            {
                                // Resetting if out of bitmap
                                if (j > TargetPictureBox.Width)
                                    break;

                                // Compressing values if enabled
                                float CompressedValue;
                                // With compression on and a positive channelVolume, the sample is
                                // divided by the volume. Example: volume 0.5 turns 0.3 into 0.6. A
                                // zero or negative volume leaves the sample unchanged.
                                if (_OscCompressor)
                                {
                                    if (channelVolume > 0f)
                                    {
                                        CompressedValue = wavedata[j] * (1f / channelVolume);
                                    }
                                    else
                                        CompressedValue = wavedata[j];
                                }
                                else
                                    CompressedValue = wavedata[j];

                                // Calculating Height
                                float Height = (CompressedValue + 1.0f) / 2.0f * TargetPictureBox.Height;

                                if ((i % 2) == 0)
                                {
                                    // Each point is a zero-length segment, which GraphicsPath
                                    // joins to the previous one to form the trace.
                                    path.AddLine(j, Height, j, Height);
                                }
                                else
                                {
                                    path3.AddLine(j, Height, j, Height);
                                }
                            }
                        }
                        // The traces use pens built from the left and right brushes, disposed
                        // right after drawing.
                        using (System.Drawing.Pen tracePen = new System.Drawing.Pen(_DrawBrushLeftCenterLine)) g.DrawPath(tracePen, path);
                        using (System.Drawing.Pen tracePen = new System.Drawing.Pen(_DrawBrushRightCenterLine)) g.DrawPath(tracePen, path3);
                        if (ShowInfo)
                            g.DrawString("L+R", f, Brushes.Yellow, 1, 0);
                        break;
                    #endregion
                    #region Double Oscilliscope
                    // Split layout: even channels draw in the left half, and odd channels are
                    // shifted right by Width / 2. Example: a 300 px box plots j from 0 to 150 per
                    // channel, with the right channel at x 150 to 300.
                    case VisType.OscilliscopeDouble:
                        for (i = 0; i < OutChannels; i++)
                        {
                            system.getWaveData(wavedata, WAVEDATASIZE, i);
                            for (j = 0; j < WAVEDATASIZE-1; j++)
                            {
                                // Resetting if out of bitmap
                                if (j > (TargetPictureBox.Width/2))
                                break;

                                // Compressing values if enabled
                                float CompressedValue;
                                if (_OscCompressor)
                                {
                                    if (channelVolume > 0f)
                                    {
                                        CompressedValue = wavedata[j] * (1f / channelVolume);
                                    }
                                    else
                                        CompressedValue = wavedata[j];
                                }
                                else
                                    CompressedValue = wavedata[j];
                                
                                // Calculating Height
                                float Height =(CompressedValue + 1.0f) / 2.0f * TargetPictureBox.Height;

                                if ((i % 2) == 0)
                                {
                                    path.AddLine(j, Height, j, Height);
                                    if (ShowInfo)
                                        g.DrawString("L", f, Brushes.Yellow, 1, 0);

                                }
                                else
                                {
                                    path3.AddLine(j+(TargetPictureBox.Width/2), Height, j+(TargetPictureBox.Width/2), Height);
                                    if (ShowInfo)
                                        g.DrawString("R", f, Brushes.Yellow, (TargetPictureBox.Width / 2)+1, 0);
                                }
                            }
                        }
                        using (System.Drawing.Pen tracePen = new System.Drawing.Pen(_DrawBrushLeftCenterLine)) g.DrawPath(tracePen, path);
                        using (System.Drawing.Pen tracePen = new System.Drawing.Pen(_DrawBrushRightCenterLine)) g.DrawPath(tracePen, path3);
                        break;
                    #endregion
                    #region Left Channel Oscilliscope
                    // Left-only layout reads channel 0 and draws it in the left colour across the
                    // full width.
                    case VisType.OscilliscopeL:
                        system.getWaveData(wavedata, WAVEDATASIZE, 0);
                        for (j = 0; j < WAVEDATASIZE-1; j++)
                        {
                            // Resetting if out of bitmap
                            if (j > TargetPictureBox.Width)
                                break;
                                // Compressing values if enabled
                                float CompressedValue;
                                if (_OscCompressor)
                                {
                                    if (channelVolume > 0f)
                                    {
                                        CompressedValue = wavedata[j] * (1f / channelVolume);
                                    }
                                    else
                                        CompressedValue = wavedata[j];
                                }
                                else
                                    CompressedValue = wavedata[j];
                                
                                // Calculating Height
                                float Height =(CompressedValue + 1.0f) / 2.0f * TargetPictureBox.Height;

                                path.AddLine(j, Height, j, Height);
                        }
                        using (System.Drawing.Pen tracePen = new System.Drawing.Pen(_DrawBrushLeftCenterLine)) g.DrawPath(tracePen, path);
                        if (ShowInfo)
                            g.DrawString("L", f, Brushes.Yellow, 1, 0);
                        break;
                    #endregion
                    #region Right Channel Oscilliscope Type
                    // Right-only layout reads channel 1 and draws it in the right colour across
                    // the full width.
                    case VisType.OscilliscopeR:
                        system.getWaveData(wavedata, WAVEDATASIZE, 1);
                        for (j = 0; j < WAVEDATASIZE-1; j++)
                        {
                            // Resetting if out of bitmap
                            if (j > TargetPictureBox.Width)
                                break;

                            // Compressing values if enabled
                                float CompressedValue;
                                if (_OscCompressor)
                                {
                                    if (channelVolume > 0f)
                                    {
                                        CompressedValue = wavedata[j] * (1f / channelVolume);
                                    }
                                    else
                                        CompressedValue = wavedata[j];
                                }
                                else
                                    CompressedValue = wavedata[j];
                                
                                // Calculating Height
                                float Height =(CompressedValue + 1.0f) / 2.0f * TargetPictureBox.Height;
                                path3.AddLine(j, Height, j, Height);
                        }
                        using (System.Drawing.Pen tracePen = new System.Drawing.Pen(_DrawBrushRightCenterLine)) g.DrawPath(tracePen, path3);
                        if (ShowInfo)
                            g.DrawString("R", f, Brushes.Yellow, 1, 0);
                        break;
                    #endregion
                    default:
                        break;

                }
                    #endregion
                // The split layout gets a vertical separator at the middle. Every layout then gets
                // the centre line at Height / 2, where a zero sample lands, and the border.
                if (OsType == VisType.OscilliscopeDouble)
                {
                    g.DrawLine(_OscilliscopeSeparator, (TargetPictureBox.Width / 2), 0, (TargetPictureBox.Width / 2), TargetPictureBox.Height);
                }

                // Center Line
                g.DrawLine(_OscilliscopeCenterLine, 0, (TargetPictureBox.Height / 2), TargetPictureBox.Width, (TargetPictureBox.Height / 2));

                // Border
                g.DrawRectangle(_ControlBorder, 0, 0, TargetPictureBox.Width - 1, TargetPictureBox.Height - 1);

                // Follows the same AutoRedraw rule as the spectrum drawers, except that in direct
                // mode the frame bitmap is disposed after the blit, since each call makes a new
                // one.
                if (!m_AutoRedraw)
                {
                    if (TargetPictureBox.Image != null)
                    {
                        TargetPictureBox.Image = null;
                    }
                    // In direct mode, g is pointed at the window to blit the bitmap. The bitmap
                    // Graphics and the bitmap are disposed here, the window Graphics below.
                    g.Dispose();
                    g = System.Drawing.Graphics.FromHwnd(TargetPictureBox.Handle);
                    g.DrawImageUnscaled(bmp, 0, 0);
                    bmp.Dispose();
                }
                else
                {
                    TargetPictureBox.Image = bmp;

                }

                g.Dispose();
                f.Dispose();
            }
            catch { }
        }
        #endregion

        #region drawVUMeters - Draw VU Meters
        /// <summary>
        /// Draws a left and a right meter in one call; either box may be null and is then skipped.
        /// </summary>
        public void DrawVUMeters(ref FMODAPI.System system, ref PictureBox TargetPictureBoxL, ref PictureBox TargetPictureBoxR, bool Horizontal, bool NoExternal,bool NoBorder, float channelVolume)
        {
            _DrawVUMeters(ref system, ref TargetPictureBoxL, ref TargetPictureBoxR, Horizontal, NoExternal, NoBorder, channelVolume);
        }
        /// <summary>
        /// Single-meter form: IsRight chooses which side the box is, and the other side is passed
        /// as null so only that meter is drawn. The levels, held peaks and external output are
        /// still computed from all channels.
        /// </summary>
        public void DrawVUMeters(ref FMODAPI.System system, ref PictureBox TargetPictureBox, bool IsRight, bool Horizontal, bool NoExternal, bool NoBorder, float channelVolume)
        {
            PictureBox Empty = null;
            if (IsRight)
                _DrawVUMeters(ref system, ref Empty, ref TargetPictureBox, Horizontal, NoExternal, NoBorder, channelVolume);
            else
                _DrawVUMeters(ref system, ref TargetPictureBox, ref Empty, Horizontal, NoExternal, NoBorder, channelVolume);
        }

        /// <summary>
        /// One VU frame. It measures the time since the previous call and takes the highest
        /// positive sample of the even and odd output channels as the left and right levels. It
        /// optionally divides them by channelVolume and caps them at 1, then updates the smoothed
        /// bars and held peaks and draws each non-null meter. The easing and the peak fall both
        /// scale with the measured gap.
        /// </summary>
        void _DrawVUMeters(ref FMODAPI.System system, ref PictureBox picVuL, ref PictureBox picVuR, bool Horizontal, bool NoExternal, bool NoBorder, float channelVolume)
        {
            try
            {
                if (system == null)
                    return;
                #region system TimeSpan Calculation
                // Elapsed Time
                _VuDrawTime = System.DateTime.Now - _VuDT;
                // _VuDT is restarted just below, so this is the gap since the start of the
                // previous call. Example: calls every 20 ms give 0.02.
                _VuElapsed = (float)_VuDrawTime.TotalSeconds;
                _VuDT = System.DateTime.Now;
                #endregion

                float peakL = 0;
                float peakR = 0;
                int chans = 0;
                float peakLineWidth = 1f;
                FMODAPI.SOUND_FORMAT format = FMODAPI.SOUND_FORMAT.NONE;
                FMODAPI.DSP_RESAMPLER resampler = FMODAPI.DSP_RESAMPLER.LINEAR;

                int OutChannels = 0;

                Rectangle SrcRect = new Rectangle();
                Rectangle SrcRect2 = new Rectangle();

                #region Get peakL and peakR
                // Only OutChannels is read after this call; it sets how many channels are scanned.
                system.getSoftwareFormat(ref chans, ref format, ref OutChannels, ref chans, ref resampler, ref chans);
                for (int i = 0; i < OutChannels; i++)
                {
                    system.getWaveData(wavedata, WAVEDATASIZE, i);
                                
                    // Only positive excursions count, since both levels start at 0 and keep the
                    // largest sample: a channel swinging between -0.8 and 0.3 reads 0.3. Channels
                    // 0, 2, 4 and so on feed peakL, and 1, 3, 5 and so on feed peakR.
                    for (int j = 0; j < (WAVEDATASIZE-1); j++)
                    {
                        if ((i % 2) == 0)
                        {
                            if (peakL < wavedata[j])
                                peakL = wavedata[j];
                        }
                        else
                        {
                            if (peakR < wavedata[j])
                                peakR = wavedata[j];
                        }
                    }
                }
                #endregion

                #region Compressing
                if (_VuCompressor)
                {
                    if (channelVolume > 0f)
                    {
                        // Example: with volume 0.25 a peak of 0.2 becomes 0.8. A zero or negative
                        // volume leaves the peaks as they are.
                        peakL = peakL * (1f / channelVolume);
                        peakR = peakR * (1f / channelVolume);
                    }
                }
                #endregion

                #region Correcting
                // Capped at 1 so compressed levels cannot exceed a full meter; no lower cap is
                // needed because both levels start at 0.
                if (peakL > 1)
                    peakL = 1;
                if (peakR > 1)
                    peakR = 1;
                #endregion

                #region Peak Drawing
                // Rises take effect at once, while falls ease through SmoothStep with amount =
                // VuDrawSpeed × elapsed seconds. Example: speed 15 and 0.02 s give 0.3, shaped to
                // 0.216, so the bar moves 21.6% of the way down this frame. A gap of 1/15 s or
                // more jumps straight to the new level.
                if (_peakLD < peakL)
                    _peakLD = peakL; // Adjust at 100% speed
                else
                    _peakLD = SmoothStep(_peakLD, peakL, _VuDrawSpeed *_VuElapsed);

                if (_peakRD < peakR)
                    _peakRD = peakR;
                else
                    _peakRD = SmoothStep(_peakRD, peakR, _VuDrawSpeed * _VuElapsed);
                #endregion
                
                // Fetch Images, make empty if null
                Bitmap BmpL=null;
                Bitmap BmpR =null;

                // Each meter gets a fresh bitmap every frame, and the box's previous Image is
                // disposed after the swap below.
                if (picVuL != null)
                    BmpL = new Bitmap(picVuL.Width, picVuL.Height);
                if (picVuR != null)
                    BmpR = new Bitmap(picVuR.Width, picVuR.Height);

                // Calculate Peak Fallback
                if ((System.DateTime.Now - _PeakTimer).TotalMilliseconds >= _vuPeakDelay)
                {
                    // Held peaks start to fall only after VuPeakDelay ms without a new peak on
                    // either side, and then drop by elapsed × VuPeakFBSpeed × 0.1 per call.
                    // Example: speed 10 and 0.02 s give 0.02 per frame, or one full scale per
                    // second.
                    if (_PeakL > peakL)
                        _PeakL -= (_VuElapsed*_VuPeakFallBackSpeed*0.1f);
                    if (_PeakR > peakR)
                        _PeakR -= (_VuElapsed * _VuPeakFallBackSpeed*0.1f);
                }

                #region Peak Related Events
                // A level above the held peak replaces it and restarts the shared delay. If a fall
                // step went below the current level, this also lifts the peak back to that level
                // and restarts the delay.
                if (peakL > _PeakL)
                {
                    _PeakL = peakL;
                    _PeakTimer = System.DateTime.Now;
                }
                if (peakR > _PeakR)
                {
                    _PeakR = peakR;
                    _PeakTimer = System.DateTime.Now;
                }
                #endregion

                

                System.Drawing.Graphics g;
                // Draw Images
                if (!Horizontal)
                {


                    if (BmpL != null)
                    {
                        g = Graphics.FromImage(BmpL);
                        g.FillRectangle(_VuMeterBackground, 0, 0, picVuL.Width, picVuL.Height);
                        SrcRect.X = 0;
                        // Vertical bar: level × Height rows, measured up from the bottom and
                        // truncated to whole pixels. Example: Height 200 and level 0.4 give Y 120
                        // and a bar 80 rows tall.
                        SrcRect.Y = picVuL.Height - (int)((picVuL.Height / 100.0) * (_peakLD * 100));
                        SrcRect.Width = picVuL.Width;
                        SrcRect.Height = picVuL.Height - SrcRect.Y;
                        Color peak;

                        // DrawVu paints the bar and returns the gradient colour at the held peak's
                        // row for the marker.
                        DrawVu(ref g, Horizontal, picVuL.Size, SrcRect, picVuL.Height - (int)((picVuL.Height / 100.0) * (_PeakL * 100)), out peak);
                        

                                SrcRect.X = 0;
                                SrcRect.Y = picVuL.Height - (int)((picVuL.Height / 100.0) * (_PeakL * 100));
                                SrcRect.Width = picVuL.Width;
                                SrcRect.Height = 1;

                                // Keeps the marker on row 1 or lower, so a full-scale peak still
                                // shows at the top.
                                if (SrcRect.Y < (int)peakLineWidth)
                                    SrcRect.Y = (int)peakLineWidth;

                                // The marker pen takes the sampled colour; a Transparent colour
                                // draws nothing visible.
                                using (Pen peakPen = new Pen(peak, peakLineWidth)) g.DrawLine(peakPen, 0, SrcRect.Y, picVuL.Width, SrcRect.Y);

                                if (!NoBorder)
                                    g.DrawRectangle(_ControlBorder, 0, 0, picVuL.Width - 1, picVuL.Height - 1);
                                g.Dispose();
                                // The new bitmap is assigned before the old Image is disposed, so
                                // the box never holds a disposed image.
                                Image oldL = picVuL.Image; picVuL.Image = BmpL; if (oldL != null) oldL.Dispose();
                    }

                    // Right Meter
                    if (BmpR != null)
                    {
                        // Same steps for the right meter, using its own smoothed level and held
                        // peak.
                        g = Graphics.FromImage(BmpR);
                        g.FillRectangle(_VuMeterBackground, 0, 0, picVuR.Width, picVuR.Height);
                        SrcRect2.X = 0;
                        SrcRect2.Y = picVuR.Height - (int)((picVuR.Height / 100.0) * (_peakRD * 100));
                        SrcRect2.Width = picVuR.Width;
                        SrcRect2.Height = picVuR.Height - SrcRect2.Y;
                        Color peak;
                        DrawVu(ref g, Horizontal, picVuR.Size, SrcRect2, picVuR.Height - (int)((picVuR.Height / 100.0) * (_PeakR * 100)), out peak);
                                SrcRect2.X = 0;
                                SrcRect2.Y = picVuR.Height - (int)((picVuR.Height / 100.0) * (_PeakR * 100));
                                SrcRect2.Width = picVuR.Width;
                                SrcRect2.Height = 1;

                                if (SrcRect2.Y < (int)peakLineWidth)
                                    SrcRect2.Y = (int)peakLineWidth;

                                using (Pen peakPen = new Pen(peak, peakLineWidth)) g.DrawLine(peakPen, 0, SrcRect2.Y, picVuR.Width, SrcRect2.Y);
                                if (!NoBorder)
                                    g.DrawRectangle(_ControlBorder, 0, 0, picVuR.Width - 1, picVuR.Height - 1);
                                g.Dispose();
                                Image oldR = picVuR.Image; picVuR.Image = BmpR; if (oldR != null) oldR.Dispose();
                    }

                }
                else
                {
                    //horisontal = true

                    // Left Meter
                    if (BmpL != null)
                    {
                        g = Graphics.FromImage(BmpL);
                        g.FillRectangle(_VuMeterBackground, 0, 0, picVuL.Width, picVuL.Height);
                        SrcRect.X = 0;
                        SrcRect.Y = 0;
                        // The horizontal bar grows from the left over level × Width columns.
                        // Example: Width 150 and level 0.5 give 75 columns.
                        SrcRect.Width = (int)((picVuL.Width / 100.0) * (_peakLD * 100));
                        SrcRect.Height = picVuL.Height;
                        Color peak;
                        DrawVu(ref g, Horizontal, picVuL.Size, SrcRect, (int)((picVuL.Width / 100.0) * (_PeakL * 100)), out peak);
                                SrcRect.X = (int)((picVuL.Width / 100.0) * (_PeakL * 100));
                                SrcRect.Y = 0;
                                SrcRect.Width = 1;
                                SrcRect.Height = picVuL.Height;

                                // The marker x is capped at Width - 1, and the line is drawn one
                                // column to its left. Example: Width 100 and a held peak of 1 give
                                // x 99 and a line at column 98. A held peak of 0 gets Transparent
                                // from DrawVu, so no marker shows.
                                if (SrcRect.X > picVuL.Width - (int)peakLineWidth)
                                    SrcRect.X = picVuL.Width - (int)peakLineWidth;
                                
                                

                                using (Pen peakPen = new Pen(peak, peakLineWidth)) g.DrawLine(peakPen, SrcRect.X - 1, 0, SrcRect.X - 1, SrcRect.Height);
                                if (!NoBorder)
                                    g.DrawRectangle(_ControlBorder, 0, 0, picVuL.Width - 1, picVuL.Height - 1);
                                g.Dispose();
                                Image oldL = picVuL.Image; picVuL.Image = BmpL; if (oldL != null) oldL.Dispose();
                    }

                    if (BmpR != null)
                    {
                        // Same steps for the right horizontal meter.
                        g = Graphics.FromImage(BmpR);
                        g.FillRectangle(_VuMeterBackground, 0, 0, picVuR.Width, picVuR.Height);
                        SrcRect2.X = 0;
                        SrcRect2.Y = 0;
                        SrcRect2.Width = (int)((picVuR.Width / 100.0) * (_peakRD * 100));
                        SrcRect2.Height = picVuR.Height;
                        Color peak;
                        DrawVu(ref g, Horizontal, picVuR.Size, SrcRect2, (int)((picVuR.Width / 100.0) * (_PeakR * 100)), out peak);
                                SrcRect2.X = (int)((picVuR.Width / 100.0) * (_PeakR * 100));
                                SrcRect2.Y = 0;
                                SrcRect2.Width = 1;
                                SrcRect2.Height = picVuR.Height;

                                if (SrcRect2.X > picVuR.Width - (int)peakLineWidth)
                                    SrcRect2.X = picVuR.Width - (int)peakLineWidth;

                                using (Pen peakPen = new Pen(peak, peakLineWidth)) g.DrawLine(peakPen, SrcRect2.X - 1, 0, SrcRect2.X - 1, SrcRect2.Height);
                                if (!NoBorder)
                                    g.DrawRectangle(_ControlBorder, 0, 0, picVuR.Width - 1, picVuR.Height - 1);
                                g.Dispose();
                                Image oldR = picVuR.Image; picVuR.Image = BmpR; if (oldR != null) oldR.Dispose();
                    }

                }

                

                // Peforming External / Parallell Port VU-Meter (If Activated / Enabled)
                if (_UseExternalVU && !NoExternal)
                {
                    // Calculating VU-Stat from PeakL and PeakR
                    int stat = (int)(((peakL + peakR) / 2) * 100f);

                    // Setting Parallell Port to VU

                    PortAddress.ResetBits();
                    // Do Bit for bit
                    int len = (int)Math.Ceiling((0.08 * stat));
                    // The external level uses the capped levels before smoothing. Their average is
                    // taken as a percentage, multiplied by 0.08, rounded up and clamped to 0..8
                    // lit bits starting at index 0. Example: levels 0.5 and 0.3 give 40, then 3.2,
                    // then 4 bits.
                    bool[] bits = new bool[8];

                    if (len < 0)
                        len = 0;
                    if (len > 8)
                        len = 8;

                    // PortAddress was cleared above and is now set bit by bit, matching the bits
                    // array passed to listeners.
                    for (int i = 0; i < len; i++)
                    {
                        PortAddress.SetBit(i, true);
                        bits[i] = true;
                    }
                    // External Event
                    if (m_ExternalVUDataChanged != null)
                        m_ExternalVUDataChanged.Invoke(bits);
                }

                #region system TimeSpan Calculation
                // Elapsed Time
                _VuDrawTime = System.DateTime.Now - _VuDT;
                _VuElapsed = (float)_VuDrawTime.TotalSeconds;
                #endregion
            }
            catch
            {
            }

        }

        /// <summary>
        /// Clears PortAddress and notifies listeners with eight false flags, the same shape the VU
        /// update sends.
        /// </summary>
        public void ResetPortAddress()
        {
            bool[] bits = new bool[8];
            PortAddress.ResetBits();
            // External Event
            if (m_ExternalVUDataChanged != null)
                m_ExternalVUDataChanged.Invoke(bits);
        }

        /// <summary>
        /// Cubic ease between from and to. An amount below 0 returns from and one above 1 returns
        /// to; otherwise it is shaped as 3t² - 2t³. Example: from 0.8 to 0.2 with amount 0.5 gives
        /// a shaped 0.5 and returns 0.5.
        /// </summary>
        private float SmoothStep(float from, float to, float amount)
        {
            if (amount < 0f)
                return from;
            if (amount > 1f)
                return to;
            amount = amount * amount * (3f - 2f * amount);
            return (1f - amount) * from + amount * to;
        }

        /// <summary>
        /// Builds a full-size gradient image of the meter, copies only the DestRect part onto gr at
        /// the same position, and samples the colour at peakValue for the marker. Because the
        /// source and destination rectangles are equal, each pixel's colour depends on its position
        /// and not on the current level.
        /// </summary>
        void DrawVu(ref System.Drawing.Graphics gr, bool Horizontal, System.Drawing.Size surfaceSize, Rectangle DestRect, int peakValue, out Color peak)
        {
            LinearGradientBrush br = null;
            RectangleF rec;
            // Create the gradient image (which is used for drawing)
            Bitmap rtMemSurface = new Bitmap(surfaceSize.Width, surfaceSize.Height);

            // Calculate drawing area
            float fifth=0;
            if (!Horizontal)
            {
                // The gradient is split into fifths: two fifths blending high to mid, one fifth of
                // solid mid, and two fifths blending mid to low. Example: a 200 px vertical meter
                // has high-to-mid in rows 0 to 80, mid in rows 80 to 120 and mid-to-low in rows
                // 120 to 200.
                fifth = surfaceSize.Height / 5f;
            }
            else
            {
                fifth = surfaceSize.Width / 5f;
            }

            // Get everything between 0 & 1; (From VU-Lowest To Max)
            // Vertical VU

                if (!Horizontal)
                {
                    using (Graphics temp = Graphics.FromImage(rtMemSurface))
                    {
                        rec = new RectangleF(0, 0, rtMemSurface.Width, fifth * 2);
                        // Angle 90 runs the blend downward, so the top of a vertical meter is the
                        // high colour. Sampling at x 1 needs a meter at least 2 px wide.
                        br = new LinearGradientBrush(rec, m_VUMeterHighColor, m_VUMeterMidColor, 90f);
                        temp.FillRectangle(br, rec);
                        br.Dispose();

                        rec = new RectangleF(0, fifth * 2, rtMemSurface.Width, fifth);
                        using (SolidBrush mid = new SolidBrush(m_VUMeterMidColor)) temp.FillRectangle(mid, rec);

                        rec = new RectangleF(0, fifth * 3, rtMemSurface.Width, fifth * 2);
                        br = new LinearGradientBrush(rec, m_VUMeterMidColor, m_VUMeterLowColor, 90f);
                        temp.FillRectangle(br, rec);
                        br.Dispose();
                    }

                    // Draw the image.
                    gr.DrawImage(rtMemSurface, DestRect, DestRect, GraphicsUnit.Pixel);

                    // Get Peak Color
                    if (peakValue >= 0)
                    {
                        // Samples the column at x = 1 on the row just above the marker. A peak at
                        // 0 (full scale) samples row 0, where the marker is drawn just below.
                        peak = rtMemSurface.GetPixel(1, Math.Max(peakValue - 1, 0));
                    }
                    else
                    {
                        peak = Color.Transparent;
                    }
                }
                else
                {
                    // Horizontal VU
                    using (Graphics temp = Graphics.FromImage(rtMemSurface))
                    {
                        rec = new RectangleF(0, 0, fifth * 2, rtMemSurface.Height);
                        // Horizontal meters run from low at the left to high at the right, with
                        // angle 0 blending left to right.
                        br = new LinearGradientBrush(rec, m_VUMeterLowColor, m_VUMeterMidColor, 0f);
                        temp.FillRectangle(br, rec);
                        br.Dispose();

                        rec = new RectangleF(fifth * 2, 0, fifth, rtMemSurface.Height);
                        using (SolidBrush mid = new SolidBrush(m_VUMeterMidColor)) temp.FillRectangle(mid, rec);

                        rec = new RectangleF(fifth * 3, 0, fifth * 2, rtMemSurface.Height);
                        br = new LinearGradientBrush(rec, m_VUMeterMidColor, m_VUMeterHighColor, 0f);
                        temp.FillRectangle(br, rec);
                        br.Dispose();
                    }

                    // Draw the image.
                    gr.DrawImage(rtMemSurface, DestRect, DestRect, GraphicsUnit.Pixel);

                    // Get Peak Color
                    if (peakValue > 0)
                    {
                        // Samples column peakValue - 1 on row 1, the column the marker line is
                        // drawn on; this needs a meter at least 2 px tall.
                        peak = rtMemSurface.GetPixel(peakValue-1, 1);
                    }
                    else
                    {
                        peak = Color.Transparent;
                    }
                }
                // The temporary surface is rebuilt and disposed on every call.
                rtMemSurface.Dispose();
        }

        /// <summary>
        /// Values accepted by DrawVisualization: Spectrum is the line spectrum and
        /// SpectrumLinearGradient the gradient bars, while the four oscilloscope values pick the
        /// combined, split, left-only and right-only layouts.
        /// </summary>
        public enum VisType { Spectrum, Oscilliscope, OscilliscopeDouble, OscilliscopeL, OscilliscopeR, SpectrumLinearGradient };
        #endregion
        #region Read Only Properties
        /// <summary>
        /// Gradient brushes for the top and bottom halves of the bar spectrum, owned by this
        /// instance and rebuilt by SetUpLinearGradientBrushes when the height or the colours
        /// change.
        /// </summary>
        LinearGradientBrush LG_BrushA, LG_BrushB;
        #endregion
        #region Plugin Settings/Configuration Properties
        // # Visualization - General
            [Description("Defines the font used to print in the visualization area."), Browsable(false), ReadOnly(false), Category("General")]
        public Font Font
        {
            get { return _Font; }
            set { _Font = value; }
        }
            [Description("Defines if the buffer should be auto-redrawn. (This does not include the VUMeters.)"), ReadOnly(false), Category("General")]
        public bool AutoRedraw
        {
            // A change takes effect on the next spectrum or oscilloscope frame; the VU meters
            // ignore it.
            get { return m_AutoRedraw; }
            set { m_AutoRedraw = value;}
        }
            [Description("Defines the drawing method."), ReadOnly(false), Category("General")]
        public SmoothingMode SmoothingMode
        {
            get { return m_SmoothingMode; }
            set 
            {
                // Invalid and None are both stored as HighSpeed; Graphics rejects Invalid when it
                // is assigned.
                if (value == SmoothingMode.Invalid || value == SmoothingMode.None)
                    m_SmoothingMode = SmoothingMode.HighSpeed;
                else
                    m_SmoothingMode = value;
            }
        }

        // # Visualization - Spectrum
            [Description("Defines the Spectrum Data Width. The higher the more accurate, but may decrease the performance. Spectrum Data Width is used for both Spectrum and Oscilliscope calculations."), TypeConverter(typeof(DefaultBufferSize)), ReadOnly(false), Category("Spectrum")]
        public int SpectrumSize
        {
            get { return SPECTRUMSIZE; }
            // Reallocates every per-bin array at the new size, so held peaks and reset flags start
            // again from zero. The back buffer and gradient brushes are not touched, and a box
            // wider than the new size shows only its first SpectrumSize columns.
            set { SPECTRUMSIZE = value; spectrum = new float[SPECTRUMSIZE]; _PeakSpectrum = new float[SPECTRUMSIZE]; _PeakSpectrumReset = new bool[SPECTRUMSIZE]; spectrumL = new float[SPECTRUMSIZE]; spectrumR = new float[SPECTRUMSIZE]; }
        }
            [Description("Defines the Spectrum separation."), TypeConverter(typeof(DefaultSpectrumSeparation)), Category("Spectrum"), ReadOnly(false)]
        public int SpectrumSeparation
        {
            get { return m_SpectrumSeparation; }
            // Used as the column step in both spectrum drawers; it must be at least 1 for their
            // loops to advance.
            set { m_SpectrumSeparation = value; }
        }
            [Description("Defines if the Compressor Information is to be shown."), Category("Spectrum"), ReadOnly(false)]
        public bool ShowCompressorInfo
        {
            get { return _ShowCompressorInfo; }
            set { _ShowCompressorInfo = value; }
        }
            [Description("Defines if the Peak-Values should be drawn."), ReadOnly(false), Category("Spectrum")]
        public bool DrawPeak
        {
            get { return _DrawPeak;}
            set { _DrawPeak = value; }
        }
            [Description("Defines if the Grid should be drawn."), Category("Spectrum"), ReadOnly(false)]
        public bool DrawGrid
        {
            get { return _DrawGrid;}
            set { _DrawGrid = value; }
        }

        // # Visualization - Oscilliscope
            [Description("Defines the Wave Data Width. The higher the more accurate, but may decrease the performance. Wave Data Width is only used for VU Meter Visualization calculations."), TypeConverter(typeof(DefaultBufferSize)), ReadOnly(false), Category("VU-Meter")]
        public int WaveSize
        {
            get { return WAVEDATASIZE; }
            // Reallocates the wave buffer used by both the oscilloscope and the VU scan. Example:
            // 512 lets the oscilloscope plot at most 511 points.
            set { WAVEDATASIZE = value; wavedata = new float[WAVEDATASIZE]; }
        }
            [Description("Use Osc-Compressor. If enabled the Osc-Compressor will be used. This ensures that the peak-niveau is relative to the lower-peak. (makes the oscilliscope show full range even at low volume)"), Category("Oscilliscope")]
        public bool OscCompressor
        {
            get { return _OscCompressor; }
            set { _OscCompressor = value; }
        }

        // # Visualization - Color related
            [Browsable(false)]
        public Color SpectrumBackColor
        {
            get { return m_ControlBackgroundColor; }
            // Used for the spectrum and oscilloscope backgrounds, which read it directly when
            // clearing each frame.
            set { m_ControlBackgroundColor = value;}
        }
            [Browsable(false)]
        public Color SpectrumBorderColor
        {
            get { return m_ControlBorderColor; }
            // Reaches the shared border pen only through CheckPensAndBrushes, which the VU path
            // and ClearVu do not call, so VU borders change after the next spectrum or
            // oscilloscope frame.
            set { m_ControlBorderColor = value;}
        }
            [Browsable(false)]
        public Color VUMeterBackColor
        {
            get { return m_VUMeterBackgroundColor; }
            // Like the border colour, this reaches the VU background brush only through a spectrum
            // or oscilloscope frame's CheckPensAndBrushes call.
            set { m_VUMeterBackgroundColor = value; }
        }
            [Browsable(false)]
        public Color VUMeterLowColor
        {
            get { return m_VUMeterLowColor; }
            // Read by DrawVu on every VU frame, so a change shows at once; the mid and high
            // colours behave the same way.
            set { m_VUMeterLowColor = value; }
        }
            [Browsable(false)]
        public Color VUMeterMidColor
        {
            get { return m_VUMeterMidColor; }
            set { m_VUMeterMidColor = value; }
        }
            [Browsable(false)]
        public Color VUMeterHighColor
        {
            get { return m_VUMeterHighColor; }
            set { m_VUMeterHighColor = value; }
        }
            [Browsable(false)]
        public Color OscilliscopeCenterLineColor
        {
            get { return m_OscilliscopeCenterLineColor; }
            // Applied at alpha 150 by CheckPensAndBrushes.
            set { m_OscilliscopeCenterLineColor = value;}
        }
            [Browsable(false)]
        public Color OscilliscopeLeftLineColor
        {
            get { return m_OscilliscopeLeftLineColor; }
            // Copied into the left-trace brush from which the oscilloscope builds its pen; the
            // right colour works the same way.
            set { m_OscilliscopeLeftLineColor = value;}
        }
            [Browsable(false)]
        public Color OscilliscopeRightLineColor
        {
            get { return m_OscilliscopeRightLineColor; }
            set { m_OscilliscopeRightLineColor = value; }
        }
            [Browsable(false)]
        public Color SpectrumColor
        {
            get { return m_SpectrumColor; }
            // Base for the spectrum pen and brush, the alpha 150 text brush and compressor pen,
            // and the alpha 30 grid pen.
            set { m_SpectrumColor = value; }
        }
            [Browsable(false)]
        public Color SpectrumColorA
        {
            get { return m_SpectrumColorA; }
            // A, B and C set the top, middle and bottom of the bar gradient; a change rebuilds
            // both gradient brushes on the next gradient frame.
            set { m_SpectrumColorA = value; }
        }
            [Browsable(false)]
        public Color SpectrumColorB
        {
            get { return m_SpectrumColorB; }
            set { m_SpectrumColorB = value; }
        }
            [Browsable(false)]
        public Color SpectrumColorC
        {
            get { return m_SpectrumColorC; }
            set { m_SpectrumColorC = value; }
        }
            [Browsable(false)]
        public Color OscilliscopeSeparatorColor
        {
            get { return m_OscilliscopeSeparatorColor; }
            // Applied at alpha 150 to the split-oscilloscope divider.
            set { m_OscilliscopeSeparatorColor = value; }
        }
            [Description("Adjust the draw-speed of the internal VU-Meter."), ReadOnly(false), Category("VU-Meter")]
        public float VuDrawSpeed
        {
            get { return _VuDrawSpeed; }
            // Scales elapsed seconds into the SmoothStep amount; at 15, any gap of 1/15 s or
            // longer makes a falling bar jump directly to its level.
            set { _VuDrawSpeed = value; }
        }
            [Description("Adjust the fall-back speed of the internal VU-Meter Peak's."), ReadOnly(false), Category("VU-Meter")]
        public float VuPeakFBSpeed
        {
            get { return _VuPeakFallBackSpeed; }
            // Multiplied by 0.1 and by the elapsed seconds: a value of 10 drops a released peak by
            // one full scale per second.
            set { _VuPeakFallBackSpeed = value; }
        }
            [Description("Adjust the peak fall-back delay in milliseconds."), ReadOnly(false), Category("VU-Meter")]
        public float VuPeakDelay
        {
            get { return _vuPeakDelay; }
            // Milliseconds since the last new peak on either channel before the held peaks begin
            // to fall.
            set { _vuPeakDelay = value; }
        }
            [Description("Use Vu-Compressor. If enabled the vu-compressor will be used. This ensures that the peak-niveau is relative to the lower-peak. (makes the vu meter show full range even at low volume)"), ReadOnly(false), Category("VU-Meter")]
        public bool VuCompressor
        {
            get { return _VuCompressor; }
            set { _VuCompressor = value; }
        }

            [Description("Defines if the External (parallel) VU-Meter is activated."), ReadOnly(false), Category("External Vu-Meter")]
        public bool UseExternalVU
        {
            get { return _UseExternalVU; }
            // Enables setting PortAddress bits and raising ExternalVUDataChanged from the VU path;
            // each DrawVUMeters call can still suppress it with NoExternal.
            set { _UseExternalVU = value; }
        }
        #endregion
    }
        #endregion
    }
