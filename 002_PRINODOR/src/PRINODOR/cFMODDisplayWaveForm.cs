/*
 * Builds a mirrored waveform bitmap for an audio file. DisplayWaveForm has cWaveFormTools decode
 * the file into per-block peaks, forwards its progress through ReadingAudioData, and then calls
 * Redraw. LoadWaveForm and SaveWaveForm move the same _WFData through a .uwf cache file beside the
 * sound file. Redraw paints _WFData into one reusable bitmap, so data must be loaded by one of
 * those calls first. Dispose only raises a flag that makes a running Redraw stop and return null.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace PRINODOR
{
    public class cFMODDisplayWaveForm : IDisposable
    {
        public delegate void ReadingAudioDataHandler(int Progress);
        public event ReadingAudioDataHandler ReadingAudioData;

        /// <summary>
        /// Kept between calls and handed back to the caller, so each Redraw at the same size draws
        /// over the bitmap returned last time.
        /// </summary>
        private Bitmap _Buffer = null;

        bool disposed = false;

        /// <summary>
        /// Set by DisplayWaveForm and LoadWaveForm, and left null by either when it fails; Redraw
        /// then returns null until good data is set.
        /// </summary>
        public cWaveFormData _WFData = new cWaveFormData();

        public cFMODDisplayWaveForm()
        {}
        
        ~cFMODDisplayWaveForm()
        {
            this.Dispose();
        }

        public enum enCrossFadeSpeed
        {
            Fast = 0,
            Normal = 1,
            Slow = 2
        }

        public enum enCrossFade
        {
            FadeOut = 0,
            FadeIn = 1,
            FadeOutIn = 2,
            Disabled = 3,
            SilenceFadeOutIn = 4
        }

        public bool LoadWaveForm(string SoundFile, double wScale)
        {
            cWaveFormTools wt = new cWaveFormTools();

            // Passing false for VerifyOnly reads the peak arrays too; a missing or stale cache
            // yields null.
            cWaveFormData d = wt.LoadWaveFormData(SoundFile, wScale, false);

            if (d != null)
            {
                this._WFData = d;
                return true;
            }
            else
            {
                this._WFData = null;
            }
            return false;
        }

        public bool SaveWaveForm(string SoundFile, bool ReplaceIfExist)
        {
            cWaveFormTools wt = new cWaveFormTools();
            
            return wt.SaveWaveFormData(SoundFile, this._WFData, ReplaceIfExist);
        }


        public Bitmap DisplayWaveForm(int Width, int Height, string SoundFile, Color BackColor, 
                                      Color WeakColor, Color PeakColor, bool Smooth, double wScale, int callbackpct)
        {
            try
            {
                cWaveFormTools wt = new cWaveFormTools();
                wt.ReadingAudioData += new cWaveFormTools.ReadingAudioDataHandler(wt_ReadingAudioData);
                // Progress arrives through wt_ReadingAudioData while the file decodes; a null
                // result means the read failed or was cancelled.
                _WFData = wt.GetWaveFormData(SoundFile, wScale, callbackpct);

                if (_WFData == null)
                {
                    return null;
                }

                // A final 100 is sent here because the decoder reports only when a callbackpct
                // step is crossed: steps of 30 end at 90, and a callbackpct of 0 gives no reports
                // at all.
                if (ReadingAudioData != null)
                    ReadingAudioData(100);

                return Redraw(WeakColor, PeakColor, Width, Height, BackColor, Smooth);
            }
            catch (Exception)
            {
                return null;
            }
        }

        void wt_ReadingAudioData(int Progress, bool Cancel)
        {
            if (ReadingAudioData != null)
                ReadingAudioData(Progress);
        }


        public Bitmap Redraw(Color WeakColor, Color PeakColor, int Width, int Height, Color BackColor, bool Smooth)
        {
            try
            {
                // A new bitmap is made only on first use or after a size change; otherwise the old
                // pixels are cleared below.
                if (_Buffer == null)
                {
                    _Buffer = new Bitmap(Width, Height);
                }
                else if (_Buffer.Width != Width || _Buffer.Height != Height)
                {
                    _Buffer = new Bitmap(Width, Height);
                }

                Graphics gfx = Graphics.FromImage(_Buffer);

                if (Smooth == true)
                    gfx.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                else
                    gfx.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;

                gfx.Clear(BackColor);

                int block = 0;
                // Units per pixel, so the global peak reaches the half height: peak 3000 at height
                // 200 gives 3000/200 = 15, times 2 = 30 units per pixel.
                float unitsPerPixel = (float)_WFData.globalpeak / _Buffer.Height * 2;

                // A zero or tiny result (a near-silent file) falls back to full-scale
                // short.MaxValue so the division below is never by zero.
                if (unitsPerPixel < 0.1)
                    unitsPerPixel = (float)short.MaxValue / _Buffer.Height * 2;
                // Horizontal pixels per block: 400 pixels over 200 blocks gives 2, so one bar is
                // drawn every 2 pixels.
                float blockWidth = (float)_Buffer.Width / (float)_WFData.audiolength;


                try
                {
                    // The brush rectangles span the top half and the bottom half, so each gradient
                    // runs from PeakColor at the outer edge to WeakColor at the middle line, and a
                    // taller bar shows more of PeakColor.
                    RectangleF r = new RectangleF(0, 0, 1, _Buffer.Height / 2);

                    // Dynamic Color
                    System.Drawing.Drawing2D.LinearGradientBrush upperBrush = new System.Drawing.Drawing2D.LinearGradientBrush(r, PeakColor, WeakColor, System.Drawing.Drawing2D.LinearGradientMode.Vertical);

                    r = new RectangleF(0, _Buffer.Height / 2, 1, _Buffer.Height / 2);

                    // Dynamic Color
                    System.Drawing.Drawing2D.LinearGradientBrush lowerBrush = new System.Drawing.Drawing2D.LinearGradientBrush(r, WeakColor, PeakColor, System.Drawing.Drawing2D.LinearGradientMode.Vertical);

                    // Draw Background (middle line)
                    if (Smooth == true)
                    {
                        using (Pen middle = new Pen(System.Drawing.Color.FromArgb(100, WeakColor))) gfx.DrawLine(middle, 0, _Buffer.Height / 2f, (float)(_Buffer.Width), _Buffer.Height / 2f);
                    }
                    else
                    {
                        using (Pen middle = new Pen(WeakColor)) gfx.DrawLine(middle, 0, _Buffer.Height / 2f, (float)(_Buffer.Width), _Buffer.Height / 2f);
                    }

                    // block advances one per step and stops at the array length, so narrow data
                    // repeats its last value instead of overrunning.
                    for (float i = 0; i < _Buffer.Width - 1; i += blockWidth)
                    {
                        // Checked once per bar, so a Dispose called from elsewhere stops drawing
                        // and no partial bitmap is returned.
                        if (this.disposed == true)
                            return null;

                        // Max steg så det inte dras outanför
                        if (block + 1 <= _WFData.peakdata.Length)
                            block++;

                        // Above
                        r = new RectangleF(i, (_Buffer.Height / 2f) - (_WFData.peakdata[block - 1] / unitsPerPixel), blockWidth, (_WFData.peakdata[block - 1] / unitsPerPixel));
                        // The upper bar rises from the middle by peak/unitsPerPixel pixels: at 30
                        // units per pixel, a peak of 1500 makes it 50 pixels tall, and the lower
                        // bar mirrors it downward.
                        gfx.FillRectangle(upperBrush, r);

                        // Below
                        r = new RectangleF(i, (_Buffer.Height / 2f), blockWidth, (_WFData.peakdata[block - 1] / unitsPerPixel));
                        gfx.FillRectangle(lowerBrush, r);
                    }
                    upperBrush.Dispose();
                    lowerBrush.Dispose();
                }
                catch (Exception )
                {}

                // Reached even after a drawing error, because the inner catch swallows it and the
                // partly drawn buffer is still returned.
                gfx.Dispose();

                return _Buffer;
            }
            catch (Exception)
            {
                return null;
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Only marks the object disposed; a Redraw in progress sees the flag at its next bar and
        /// returns null.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (disposed == false)
                {
                    this.disposed = true;
                }
            }
            catch
            { }
        }

        #endregion
    }
}
