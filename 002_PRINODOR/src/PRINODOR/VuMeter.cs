/*
 * Draws level meters for the left and right output channels of an FMOD system into one or two
 * picture boxes. After Start, a background worker loops: DrawVUMetersEx reads the wave data of
 * every output channel and takes the largest sample per side. It then sets an eased bar level and
 * a held peak marker and paints them into off-screen bitmaps. UpdateBufferL and UpdateBufferR then
 * copy those bitmaps into the boxes on the UI thread. The constructors must set the picture boxes
 * and the type before calling Initialize, which sizes the buffers from them; Stop asks the loop to
 * end after its current pass, and drawing errors are kept in LastException rather than thrown.
 */
using System;
using System.Windows.Forms;
using System.Drawing;


namespace PRINODOR
{
    /// <summary>
    /// Allows to create a VuMeter.
    /// </summary>
    public class VuMeter
    {
        /// <summary>
        /// VU direction. If up then from bottom to top, if down than from top to bottom.
        /// </summary>
        public enum VuMeterDirections { DownUp, UpDown, LeftRight, RightLeft };

        /// <summary>
        /// VU Type. Types: Left, Right or Both.
        /// </summary>
        public enum VuMeterTypes { Left, Right, Both };

        /// <summary>
        /// Set only by the picture-box constructors; the parameterless constructor leaves it at
        /// Left with no picture box, so Initialize builds no bufferL for it.
        /// </summary>
        VuMeterTypes VuMeterType;

        /// <summary>
        /// Sample buffer that getWaveData fills for one channel at a time; AdjustWaveLength
        /// reallocates it when WaveDataSize changes, so its length matches the count passed to
        /// FMOD.
        /// </summary>
        private float[] wavedata = new float[_def_WaveLength];
        private const int _def_WaveLength = 256;
        private const int _def_ThreadDelay = 15;
        private const int _def_PeakClearDelay = 1000;
        private const float _def_DrawSpeed = 10f;
        private const float _def_PeakFallbackSpeed = 5f;
        /// <summary>
        /// Time of the last new peak on either channel; both peak markers stay put until
        /// PeakClearDelay milliseconds have passed since it, so a new peak on one side also holds
        /// the other.
        /// </summary>
        private System.DateTime _PeakTimer = new System.DateTime();

        /// <summary>
        /// PictureBox for left channel
        /// </summary>
        public PictureBox PicL { get; set; }
        /// <summary>
        /// PictureBox for right channel
        /// </summary>
        public PictureBox PicR { get; set; }
        /// <summary>
        /// VuMeter direction
        /// </summary>
        public VuMeterDirections VuMeterDirection { get; set; }

        /// <summary>
        /// Border
        /// </summary>
        public bool Border { get; set; }

        /// <summary>
        /// FMOD system.
        /// </summary>
        public FMOD.System system { get; set; }

        private SolidBrush _VuMeterBackground = new SolidBrush(Color.Black);
        private SolidBrush _VUMeterL = new SolidBrush(Color.Red);
        private SolidBrush _VUMeterR = new SolidBrush(Color.Yellow);
        private Pen _VuMeterBorder = new Pen(Color.Blue);
        /// <summary>
        /// _PeakL and _PeakR are the held peak markers drawn as a line; they jump up to any higher
        /// reading and only sink once the hold time has run out.
        /// </summary>
        private float _PeakL;
        private float _PeakR;
        /// <summary>
        /// _peakLD and _peakRD are the displayed bar levels: they rise at once to a higher reading
        /// and otherwise ease down through SmoothStep.
        /// </summary>
        private float _peakLD;
        private float _peakRD;

        /// <summary>
        /// Created in Initialize and running BW_DoWork until Stop requests cancellation.
        /// </summary>
        private System.ComponentModel.BackgroundWorker BW;
        /// <summary>
        /// Off-screen bitmaps sized once from the picture boxes in Initialize; the worker draws
        /// into them and the Update methods copy them to the boxes, so resizing a box later does
        /// not resize its meter.
        /// </summary>
        private Bitmap bufferL;
        private Bitmap bufferR;

        /// <summary>
        /// Sleep in milliseconds after each drawing pass.
        /// </summary>
        public int ThreadDelay { get; set; }

        /// <summary>
        /// Hold time in milliseconds before a peak marker starts to fall, measured from _PeakTimer.
        /// </summary>
        public float PeakClearDelay { get; set; }
        /// <summary>
        /// Multiplied by the seconds of the last pass to give the SmoothStep amount for a falling
        /// bar; at 10 and a 0.02 s pass the amount is 0.2, which the curve turns into a weight of
        /// 0.104.
        /// </summary>
        public float DrawSpeed { get; set; }
        /// <summary>
        /// Once the hold has run out, a peak marker sinks by Elapsed * PeakFallBackSpeed * 0.1 per
        /// pass; at 5 and 0.02 s that is 0.01, one hundredth of full scale.
        /// </summary>
        public float PeakFallBackSpeed { get; set; }

        /// <summary>
        /// Compared with the brushes on every frame; a change replaces the brush on the next draw.
        /// Initialize sets them to the default brush colours.
        /// </summary>
        public Color vuBackgroundColor { get; set; }
        public Color vuLeftColor { get; set; }
        public Color vuRightColor { get; set; }
        public Color vuBorderColor { get; set; }

        /// <summary>
        /// DrawTime and Elapsed describe the previous loop pass, sleep included; Elapsed, in
        /// seconds, scales the bar easing and the peak fall so both follow real time rather than
        /// the number of passes.
        /// </summary>
        private TimeSpan DrawTime = new TimeSpan(0);
        private float Elapsed = 0f;
        /// <summary>
        /// Constructor.
        /// </summary>
        public VuMeter()
        {
            // The system is null here as well, so DrawVUMetersEx returns at once until the system
            // property is set.
            Initialize();
        }

        /// <summary>
        /// Eases from one value to another: the early returns clamp amount to 0..1, the curve
        /// 3a²-2a³ reshapes it, and the result is a linear blend. Example: from 0.8, to 0.2, amount
        /// 0.2 gives weight 0.104 and result 0.7376.
        /// </summary>
        private float SmoothStep(float from, float to, float amount)
        {
            if (amount < 0) return from;
            if (amount > 1) return to;

            amount = amount * amount * (3 - 2 * amount);

            return (1 - amount) * from + amount * to;
        }
        /// <summary>
        /// Constructor mono.
        /// </summary>
        /// <param name="system">FMOD System</param>
        /// <param name="pic">Picturebox to draw on</param>
        /// <param name="type">VU Meter Type</param>
        /// <param name="direction">VU Direction</param>
        /// <param name="border">Border</param>
        public VuMeter(ref FMOD.System system, ref PictureBox pic, VuMeterTypes type, VuMeterDirections direction, bool border)
        {
            // Both needs two boxes, so this constructor accepts only Left or Right.
            if (type == VuMeterTypes.Both) throw new Exception("Can't use VuMeterTypes.Both for this constructor.");

            this.PicL = pic;
            // For Right, the same box is stored as both PicL and PicR; Initialize builds only
            // bufferR for this type, so UpdateBufferL returns at once and only the right channel
            // is shown.
            if (type == VuMeterTypes.Right) this.PicR = pic;
            this.VuMeterType = type;
            this.VuMeterDirection = direction;
            this.Border = border;
            this.system = system;
            // Initialize has to run after these assignments, because it sizes the buffers from
            // PicL and PicR according to VuMeterType.
            Initialize();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="system">FMOD System</param>
        /// <param name="picL">PictureBox for Left Channel</param>
        /// <param name="picR">PictureBox for Right Channel</param>
        /// <param name="direction">Direction to draw the VU Meter</param>
        /// <param name="border">Border</param>
        public VuMeter(ref FMOD.System system, ref PictureBox picL, ref PictureBox picR, VuMeterDirections direction, bool border)
        {
            this.PicL = picL;
            this.PicR = picR;
            this.VuMeterType = VuMeterTypes.Both;
            this.VuMeterDirection = direction;
            this.Border = border;
            this.system = system;
            Initialize();
        }


        /// <summary>
        /// Gets or sets the WaveLength. The Wavelength is used by FMOD to read the wavedata. 
        /// I'd experiment with this value as it might vary between soundcards, but most have it at the default value of 256.
        /// The bigger the number the more precise the data it get.
        /// </summary>
        public int WaveDataSize { get; set; }



        /// <summary>
        /// Called at the start of each draw pass, so a new WaveDataSize takes effect on the next
        /// frame; the old samples are dropped.
        /// </summary>
        private void AdjustWaveLength()
        {
            if (wavedata.Length != WaveDataSize)
                wavedata = new float[WaveDataSize];
        }

        /// <summary>
        /// Runs on the worker thread each pass; a changed colour replaces its brush or pen after
        /// the old one is disposed, so setting a colour property is all a caller needs to do.
        /// </summary>
        private void CheckColors()
        {
            if (this._VuMeterBackground.Color != vuBackgroundColor) { this._VuMeterBackground.Dispose(); this._VuMeterBackground = new SolidBrush(this.vuBackgroundColor); }
            if (this._VUMeterL.Color != vuLeftColor) { this._VUMeterL.Dispose(); this._VUMeterL = new SolidBrush(this.vuLeftColor); }
            if (this._VUMeterR.Color != vuRightColor) { this._VUMeterR.Dispose(); this._VUMeterR = new SolidBrush(this.vuRightColor); }
            if (this._VuMeterBorder.Color != vuBorderColor) { this._VuMeterBorder.Dispose(); this._VuMeterBorder = new Pen(this.vuBorderColor); }

        }

        private void Initialize()
        {
            // Sets defaults for all tuning properties; the colour properties are read back from
            // the initial brushes, so CheckColors sees no change until a caller sets one.
            WaveDataSize = _def_WaveLength;
            ThreadDelay = _def_ThreadDelay;
            PeakClearDelay = _def_PeakClearDelay;
            DrawSpeed = _def_DrawSpeed;
            PeakFallBackSpeed = _def_PeakFallbackSpeed;
            vuBackgroundColor = _VuMeterBackground.Color;
            vuLeftColor = _VUMeterL.Color;
            vuRightColor = _VUMeterR.Color;
            vuBorderColor = _VuMeterBorder.Color;

            // The buffers match the box sizes at this moment. Both needs both boxes to be non-null
            // and Right needs PicR, while Left tolerates a missing box, which the parameterless
            // constructor relies on.
            switch (VuMeterType)
            {
                case VuMeterTypes.Both:
                    bufferL = new Bitmap(this.PicL.Width, this.PicL.Height);
                    bufferR = new Bitmap(this.PicR.Width, this.PicR.Height);
                    break;

                case VuMeterTypes.Left:
                    if (this.PicL != null) bufferL = new Bitmap(this.PicL.Width, this.PicL.Height);
                    break;
                case VuMeterTypes.Right:
                    bufferR = new Bitmap(this.PicR.Width, this.PicR.Height);
                    break;
            }

            // Cancellation support is what lets Stop end the loop; no progress or completion
            // handlers are attached.
            this.BW = new System.ComponentModel.BackgroundWorker();
            this.BW.DoWork += new System.ComponentModel.DoWorkEventHandler(BW_DoWork);
            this.BW.WorkerSupportsCancellation = true;
        }


        /// <summary>
        /// Start the VU Meter
        /// </summary>
        public void Start()
        {
            // RunWorkerAsync throws while the worker is still busy, so Start cannot be called
            // again until a previous loop has actually ended.
            BW.RunWorkerAsync();
        }

        private void BW_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Each pass draws into the buffers, pushes them to the boxes, sleeps, and then records
            // how long the whole pass took; cancellation is checked only between passes.
            while (!this.BW.CancellationPending)
            {

                System.DateTime start = DateTime.Now;
                // Drawing happens on this worker thread; only the two Update calls below touch the
                // controls, and they marshal to the UI thread.
                this.DrawVUMetersEx();
                this.UpdateBufferL();
                this.UpdateBufferR();

                System.Threading.Thread.Sleep(ThreadDelay);
                // Measured after the sleep, so at the defaults Elapsed is about 0.015 s plus the
                // drawing time.
                DrawTime = (DateTime.Now - start);
                Elapsed = (float)DrawTime.TotalSeconds;
            }
        }

        /// <summary>
        /// Stop the VU Meter
        /// </summary>
        public void Stop()
        {
            // Only requests cancellation and returns without waiting; the loop finishes its
            // current pass first.
            BW.CancelAsync();
        }



        private void UpdateBufferL()
        {
            if (PicL == null || bufferL == null) return;

            // Invoke is synchronous, so the worker waits for the copy below to finish on the UI
            // thread and does not draw into bufferL while that copy is running.
            if (PicL.InvokeRequired)
            {
                this.PicL.Invoke(new MethodInvoker(UpdateBufferL));
                return;
            }

            if (PicL.Image == null)
            {
                // The first call assigns a copy of the buffer as the image and shows nothing new
                // until the next pass; later passes copy into that copy, so the worker never
                // draws into the bitmap the box is painting.
                PicL.Image = (Image)bufferL.Clone();
                return;
            }
            else
            {
                // Paints the finished buffer over the box's own image in place; Refresh then
                // repaints the box at once.
                using (Graphics gl = Graphics.FromImage(PicL.Image))
                {
                    gl.DrawImageUnscaled(bufferL, 0, 0);
                }
            }
            PicL.Refresh();
        }

        private void UpdateBufferR()
        {
            // Takes the same path as UpdateBufferL for the right buffer, and is skipped when no
            // right buffer was built.
            if (PicR == null || bufferR == null) return;

            if (this.PicR.InvokeRequired)
            {
                this.PicR.Invoke(new MethodInvoker(UpdateBufferR));
            }
            else
            {
                if (PicR.Image == null)
                {
                    // As on the left side, the right box gets a copy, so later frames are copied
                    // into it instead of sharing the drawing bitmap.
                    PicR.Image = (Image)bufferR.Clone();
                    return;
                }
                else
                {
                    using (Graphics gl = Graphics.FromImage(PicR.Image))
                    {
                        gl.DrawImageUnscaled(bufferR, 0, 0);
                    }
                }
                PicR.Refresh();
            }
        }

        /// <summary>
        /// Last exception. Exceptions might occur while the VuMeter is running, so keep an eye on this.
        /// </summary>
        public Exception LastException { get; private set; }


        /// <summary>
        /// Draw the VU Meters.
        /// </summary>
        public void DrawVUMetersEx()
        {
            // Any exception in a pass, including one from an FMOD call or a missing buffer, ends
            // that pass and is stored in LastException, while the worker loop keeps running.
            try
            {
                // Without an FMOD system nothing is redrawn, and the boxes keep receiving the
                // unchanged buffers.
                if (system == null) return;
                CheckColors();
                AdjustWaveLength();

                //internal values
                float peakL = 0.0f;
                float peakR = 0.0f;
                // One rectangle is reused for each channel's bar and then for its peak line.
                Rectangle r = new Rectangle();

                // c only receives the integer outputs of getSoftwareFormat that are not needed;
                // numchannels is the only one read.
                int c = 0;
                int numchannels = 0;
                // Width of the peak line in pixels; the clamps below keep the line at least this
                // far from the edge it could cross.
                float linethick = 2;
                FMOD.SOUND_FORMAT sndFormat = new FMOD.SOUND_FORMAT();
                FMOD.DSP_RESAMPLER resampler = FMOD.DSP_RESAMPLER.LINEAR;

                //produce the max peaks as normal
                system.getSoftwareFormat(ref c, ref sndFormat, ref numchannels, ref c, ref resampler, ref c);
                // Even channel indices feed the left peak and odd ones the right, so with more
                // than two output channels each side takes the maximum over several. Only positive
                // samples can raise a peak, and silence leaves both peaks at 0.
                for (int i = 0; i < numchannels; i++)
                {
                    system.getWaveData(wavedata, WaveDataSize, i);
                    for (int j = 0; j < WaveDataSize - 1; j++)
                    {
                        if (i % 2 == 0)
                        {/* left channel */
                            if (peakL < wavedata[j])
                                peakL = wavedata[j];
                        }
                        else
                        {/* right channel */
                            if (peakR < wavedata[j])
                                peakR = wavedata[j];
                        }
                    }
                }

                // The rise is instant and the fall is eased: if the level drops from 0.8 to 0.2
                // after a 0.02 s pass, the bar shows 0.7376 on this frame.
                if (this._peakLD < peakL)
                    this._peakLD = peakL;
                else
                    this._peakLD = SmoothStep(this._peakLD, peakL, this.DrawSpeed * Elapsed);

                if (this._peakRD < peakR)
                    this._peakRD = peakR;
                else
                    this._peakRD = SmoothStep(this._peakRD, peakR, this.DrawSpeed * Elapsed);

                //Peak handling
                if ((DateTime.Now - _PeakTimer).TotalMilliseconds >= PeakClearDelay)
                {
                    // After the hold time a marker sinks one fixed step per pass, but only while
                    // it is above the current reading; it may land slightly below the reading, and
                    // the checks below then lift it back and restart the timer.
                    if (this._PeakL > peakL) this._PeakL -= (Elapsed * PeakFallBackSpeed * 0.1f);
                    if (this._PeakR > peakR) this._PeakR -= (Elapsed * PeakFallBackSpeed * 0.1f);
                }


                // A new high sets the marker and restarts the shared hold timer.
                if (peakL > _PeakL)
                {
                    _PeakL = peakL;
                    _PeakTimer = DateTime.Now;
                }
                if (peakR > _PeakR)
                {
                    _PeakR = peakR;
                    _PeakTimer = DateTime.Now;
                }


                // All four directions scale a level as Height/100*(level*100), which is the level
                // times the full size. The Left type draws bufferL with _VUMeterL, the Right type
                // draws bufferR with _VUMeterR, and Both draws each.
                switch (VuMeterDirection)
                {
                    case VuMeterDirections.DownUp:
                        if (VuMeterType == VuMeterTypes.Left || VuMeterType == VuMeterTypes.Both)
                        {
                            using (Graphics gl = Graphics.FromImage(bufferL))
                            {
                                gl.FillRectangle(_VuMeterBackground, 0, 0, bufferL.Width, bufferL.Height);

                                r.X = 0;
                                // The bar grows upward from the bottom: with Height 100 and level
                                // 0.42 the cast gives 42, so Y is 58 and the filled height is 42.
                                r.Y = bufferL.Height - (int)((double)bufferL.Height / 100 * (this._peakLD * 100));
                                r.Width = bufferL.Width;
                                r.Height = bufferL.Height - r.Y;

                                gl.FillRectangle(_VUMeterL, r);


                                //PEAK
                                r.X = 0;
                                r.Y = bufferL.Height - (int)((double)bufferL.Height / 100 * (_PeakL * 100));
                                r.Width = bufferL.Width;
                                r.Height = 1;

                                // Keeps the 2-pixel line from being cut at the top edge; a peak at
                                // or above full scale is drawn at Y = 2.
                                if (r.Y < (int)linethick) r.Y = (int)linethick;

                                using (Pen peakPen = new Pen(_VUMeterL, linethick)) gl.DrawLine(peakPen, 0, r.Y, bufferL.Width, r.Y);

                                // The border is drawn last, so it stays on top of the bar and the
                                // peak line.
                                if (this.Border)
                                    gl.DrawRectangle(this._VuMeterBorder, new Rectangle(0, 0, bufferL.Width - 1, bufferL.Height - 1));
                            }

                        }

                        // The same steps for the right channel, using bufferR, _peakRD and _PeakR.
                        if (VuMeterType == VuMeterTypes.Right || VuMeterType == VuMeterTypes.Both)
                        {
                            using (Graphics gl = Graphics.FromImage(bufferR))
                            {
                                gl.FillRectangle(_VuMeterBackground, 0, 0, bufferR.Width, bufferR.Height);

                                r.X = 0;
                                r.Y = bufferR.Height - (int)((double)bufferR.Height / 100 * (_peakRD * 100));
                                r.Width = bufferR.Width;
                                r.Height = bufferR.Height - r.Y;

                                gl.FillRectangle(_VUMeterR, r);


                                //PEAK
                                r.X = 0;
                                r.Y = bufferR.Height - (int)((double)bufferR.Height / 100 * (_PeakR * 100));
                                r.Width = bufferR.Width;
                                r.Height = 1;

                                if (r.Y < (int)linethick) r.Y = (int)linethick;

                                using (Pen peakPen = new Pen(_VUMeterR, linethick)) gl.DrawLine(peakPen, 0, r.Y, bufferR.Width, r.Y);

                                if (this.Border)
                                    gl.DrawRectangle(this._VuMeterBorder, new Rectangle(0, 0, bufferR.Width - 1, bufferR.Height - 1));
                            }
                        }

                        break;
                    case VuMeterDirections.UpDown:
                        if (VuMeterType == VuMeterTypes.Left || VuMeterType == VuMeterTypes.Both)
                        {
                            using (Graphics gl = Graphics.FromImage(bufferL))
                            {
                                gl.FillRectangle(_VuMeterBackground, 0, 0, bufferL.Width, bufferL.Height);

                                r.X = 0;
                                r.Y = 0;
                                r.Width = bufferL.Width;
                                // The bar hangs from the top edge: level 0.42 in a 100-pixel box
                                // fills rows 0 to 41.
                                r.Height = (int)((double)bufferL.Height / 100 * (this._peakLD * 100));

                                gl.FillRectangle(_VUMeterL, r);


                                //PEAK
                                r.X = 0;
                                r.Y = (int)((double)bufferL.Height / 100 * (_PeakL * 100));
                                r.Width = bufferL.Width;
                                r.Height = 1;

                                // Clamped to Height - 2, so a full-scale peak line stays inside
                                // the box.
                                if (r.Y > bufferL.Height - (int)linethick) r.Y = bufferL.Height - (int)linethick;


                                using (Pen peakPen = new Pen(_VUMeterL, linethick)) gl.DrawLine(peakPen, 0, r.Y, bufferL.Width, r.Y);
                                if (this.Border)
                                    gl.DrawRectangle(this._VuMeterBorder, new Rectangle(0, 0, bufferL.Width - 1, bufferL.Height - 1));
                            }
                        }

                        if (VuMeterType == VuMeterTypes.Right || VuMeterType == VuMeterTypes.Both)
                        {
                            using (Graphics gl = Graphics.FromImage(bufferR))
                            {
                                gl.FillRectangle(_VuMeterBackground, 0, 0, bufferR.Width, bufferR.Height);

                                r.X = 0;
                                r.Y = 0;
                                r.Width = bufferR.Width;
                                r.Height = (int)((double)bufferR.Height / 100 * (_peakRD * 100));

                                gl.FillRectangle(_VUMeterR, r);


                                //PEAK
                                r.X = 0;
                                r.Y = (int)((double)bufferR.Height / 100 * (_PeakR * 100));
                                r.Width = bufferR.Width;
                                r.Height = 1;

                                if (r.Y > bufferR.Height - (int)linethick) r.Y = bufferR.Height - (int)linethick;


                                using (Pen peakPen = new Pen(_VUMeterR, linethick)) gl.DrawLine(peakPen, 0, r.Y, bufferR.Width, r.Y);
                                if (this.Border)
                                    gl.DrawRectangle(this._VuMeterBorder, new Rectangle(0, 0, bufferR.Width - 1, bufferR.Height - 1));
                            }
                        }
                        break;
                    case VuMeterDirections.LeftRight:
                        if (VuMeterType == VuMeterTypes.Left || VuMeterType == VuMeterTypes.Both)
                        {
                            using (Graphics gl = Graphics.FromImage(bufferL))
                            {
                                gl.FillRectangle(_VuMeterBackground, 0, 0, bufferL.Width, bufferL.Height);

                                r.X = 0;
                                r.Y = 0;
                                // The bar grows from the left edge: width 200 and level 0.25 give
                                // a 50-pixel bar.
                                r.Width = (int)((double)bufferL.Width / 100 * (this._peakLD * 100));
                                r.Height = bufferL.Height;

                                gl.FillRectangle(_VUMeterL, r);


                                //PEAK
                                r.X = (int)((double)bufferL.Width / 100 * (_PeakL * 100));
                                r.Y = 0;
                                r.Width = 1;
                                r.Height = bufferL.Height;

                                // Peak X is clamped to Width - 2, so the vertical line stays
                                // visible at full scale.
                                if (r.X > bufferL.Width - (int)linethick) r.X = bufferL.Width - (int)linethick;


                                using (Pen peakPen = new Pen(_VUMeterL, linethick)) gl.DrawLine(peakPen, r.X, 0, r.X, r.Height);
                                if (this.Border)
                                    gl.DrawRectangle(this._VuMeterBorder, new Rectangle(0, 0, bufferL.Width - 1, bufferL.Height - 1));
                            }
                        }

                        if (VuMeterType == VuMeterTypes.Right || VuMeterType == VuMeterTypes.Both)
                        {
                            using (Graphics gl = Graphics.FromImage(bufferR))
                            {
                                gl.FillRectangle(_VuMeterBackground, 0, 0, bufferR.Width, bufferR.Height);

                                r.X = 0;
                                r.Y = 0;
                                r.Width = (int)((double)bufferR.Width / 100 * (_peakRD * 100));
                                r.Height = bufferR.Height;

                                gl.FillRectangle(_VUMeterR, r);


                                //PEAK
                                r.X = (int)((double)bufferR.Width / 100 * (_PeakR * 100));
                                r.Y = 0;
                                r.Width = 1;
                                r.Height = bufferR.Height;

                                if (r.X > bufferR.Width - (int)linethick) r.X = bufferR.Width - (int)linethick;


                                using (Pen peakPen = new Pen(_VUMeterR, linethick)) gl.DrawLine(peakPen, r.X, 0, r.X, r.Height);
                                if (this.Border)
                                    gl.DrawRectangle(this._VuMeterBorder, new Rectangle(0, 0, bufferR.Width - 1, bufferR.Height - 1));
                            }
                        }
                        break;
                    case VuMeterDirections.RightLeft:
                        if (VuMeterType == VuMeterTypes.Left || VuMeterType == VuMeterTypes.Both)
                        {
                            using (Graphics gl = Graphics.FromImage(bufferL))
                            {
                                gl.FillRectangle(_VuMeterBackground, 0, 0, bufferL.Width, bufferL.Height);

                                r.Y = 0;
                                r.Width = (int)((double)bufferL.Width / 100 * (this._peakLD * 100));
                                // The bar grows from the right edge: X is the width minus the bar
                                // width, so width 200 and level 0.25 put X at 150.
                                r.X = bufferL.Width - r.Width;
                                r.Height = bufferL.Height;

                                gl.FillRectangle(_VUMeterL, r);

                                //PEAK
                                r.X = bufferL.Width - (int)((double)bufferL.Width / 100 * (_PeakL * 100));
                                r.Y = 0;
                                r.Width = 1;
                                r.Height = bufferL.Height;

                                // A peak above full scale gives a negative X, which is moved to 1
                                // so the line stays in the box.
                                if (r.X < 0) r.X = 1;

                                using (Pen peakPen = new Pen(_VUMeterL, linethick)) gl.DrawLine(peakPen, r.X, 0, r.X, r.Height);
                                if (this.Border)
                                    gl.DrawRectangle(this._VuMeterBorder, new Rectangle(0, 0, bufferL.Width - 1, bufferL.Height - 1));
                            }
                        }

                        if (VuMeterType == VuMeterTypes.Right || VuMeterType == VuMeterTypes.Both)
                        {
                            using (Graphics gl = Graphics.FromImage(bufferR))
                            {
                                gl.FillRectangle(_VuMeterBackground, 0, 0, bufferR.Width, bufferR.Height);

                                r.Y = 0;
                                r.Width = (int)((double)bufferR.Width / 100 * (_peakRD * 100));
                                r.X = bufferR.Width - r.Width;
                                r.Height = bufferR.Height;

                                gl.FillRectangle(_VUMeterR, r);


                                //PEAK
                                r.X = bufferR.Width - (int)((double)bufferR.Width / 100 * (_PeakR * 100));
                                r.Y = 0;
                                r.Width = 1;
                                r.Height = bufferR.Height;

                                if (r.X < 0) r.X = 1;

                                using (Pen peakPen = new Pen(_VUMeterR, linethick)) gl.DrawLine(peakPen, r.X, 0, r.X, r.Height);
                                if (this.Border)
                                    gl.DrawRectangle(this._VuMeterBorder, new Rectangle(0, 0, bufferR.Width - 1, bufferR.Height - 1));
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Stored for callers to poll; it is not rethrown, and later successful passes do
                // not clear it.
                this.LastException = ex;
            }
        }
    }
}
