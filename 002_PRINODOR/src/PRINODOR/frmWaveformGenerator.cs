/*
 * Shows a progress dialog that builds waveform cache files for a list of songs on a background
 * worker. When the form loads, the worker walks the list. For each file it loads an existing
 * cache, or else computes the waveform through cWaveFormTools, renders a preview with the colour
 * scheme and saves the cache. Labels, bars and the preview are updated through
 * UpdateOverallProgress and WT_ReadingAudioData, which marshal to the UI thread. The Cancel button
 * asks the worker to stop, the progress callback forwards that request to WT, and when the worker
 * ends a message gives the failure count and the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using UJ.Controls;

namespace PRINODOR
{
    /// <summary>
    /// Generates large waveform caches for a list of songs.
    /// </summary>
    public partial class frmWaveformGenerator : Form
    {
        private System.ComponentModel.BackgroundWorker BW;
        private List<cFile> Files;
        private cSettings Settings;
        private cColorScheme ColorScheme;
        /// <summary>
        /// Shared by the worker loop and the progress callback, which sets GlobalCancel on it.
        /// </summary>
        cWaveFormTools WT = new cWaveFormTools();
        /// <summary>
        /// Files whose waveform could not be read, computed or saved; the closing message names
        /// the count.
        /// </summary>
        private int Failed = 0;
        /// <summary>
        /// Generates large waveform caches for a list of files.
        /// </summary>
        /// <param name="files">Files to process</param>
        /// <param name="settings">JukeBox settings</param>
        /// <param name="colorscheme">Current ColorScheme</param>
        public frmWaveformGenerator(List<cFile> files, ref cSettings settings, cColorScheme colorscheme)
        {
            // The list reference is kept as given and is read from the worker thread for the whole
            // run.
            Files = files;
            Settings = settings;
            ColorScheme = colorscheme;
            InitializeComponent();
        }
        private void GenerateWaveForms()
        {
            cFMODDisplayWaveForm Wave = new cFMODDisplayWaveForm();
            // The callback reports per-file read progress, and it is also where a cancel request
            // is passed on to WT.
            WT.ReadingAudioData += new cWaveFormTools.ReadingAudioDataHandler(WT_ReadingAudioData);
            Bitmap Preview = null;

            // This runs on the worker thread, so the control is set through Invoke.
            if (pgsAll.InvokeRequired)
                pgsAll.Invoke(new MethodInvoker(delegate { pgsAll.Maximum = Files.Count; }));
            else
                pgsAll.Maximum = Files.Count;

            for (int i = 0; i < Files.Count; i++)
            {
                // Checked only between files; returning here skips the final Done update, but the
                // completion handler still runs.
                if (BW.CancellationPending)
                    return;
                try
                {
                    string overall = "Overall (" + (i + 1).ToString() + " / " + Files.Count.ToString() + ")";
                    string current = "Current File:" + Win32Native.CompactPath(System.IO.Path.Combine(Files[i].FolderPath, Files[i].FileName), 75);
                    UpdateOverallProgress(overall, current, null, i, false);
                    // A non-null result is treated as an existing cache for this file, so the file
                    // is only reported and skipped.
                    cWaveFormData data = WT.LoadWaveFormData(System.IO.Path.Combine(Files[i].FolderPath, Files[i].FileName), Settings.WaveFormQuality, true);
                    if (data == null)
                    {


                        data = WT.GetWaveFormData(System.IO.Path.Combine(Files[i].FolderPath, Files[i].FileName), Settings.WaveFormQuality, 25);
                        if (data != null)
                        {
                            Wave._WFData = data;
                            // The preview is rendered at the preview box's size with the scheme's
                            // seek-bar colours.
                            Preview = Wave.Redraw(ColorScheme.SeekBarWaveFormA, ColorScheme.SeekBarWaveFormB, picW.Width, picW.Height, ColorScheme.SeekBarBackgroundColor, false);

                            if (!WT.SaveWaveFormData(System.IO.Path.Combine(Files[i].FolderPath, Files[i].FileName), data, true))
                                Failed++;
                        }
                        else if (!BW.CancellationPending)
                            Failed++;
                        // Reports the file as finished even when no data was produced; Preview then
                        // still holds the previous file's image, or null for the first one.
                        UpdateOverallProgress(null, Win32Native.CompactPath(System.IO.Path.Combine(Files[i].FolderPath, Files[i].FileName), 75), Preview, i, true);


                    }
                    else
                    {
                        UpdateOverallProgress(null, "Waveform Cache OK, skipping to next...", null, i, true);
                    }
                }
                catch { Failed++; }
            }
            // Passes Files.Count as the progress, so the overall bar reaches its maximum.
            UpdateOverallProgress("Done", "Done", null, Files.Count, false);
        }

        /// <summary>
        /// LastProgress chooses which controls change: true sets the preview, if one is given, and
        /// the Last label from current; false sets both labels from overall and current and moves
        /// the overall bar.
        /// </summary>
        private void UpdateOverallProgress(string overall, string current, Bitmap picWave, int progress, bool LastProgress)
        {
            if (this.InvokeRequired)
            {
                // Invoke waits for the UI thread, so the worker does not move on until the
                // controls are updated.
                this.Invoke(new MethodInvoker(delegate { UpdateOverallProgress(overall, current, picWave, progress, LastProgress); }));
                return;
            }

            if (LastProgress) //The current item has been processed
            {
                if (picWave != null) picW.Image = picWave;
                lbLast.Text = current;
            }
            else //We're about to process the next item
            {
                label3.Text = overall;
                label2.Text = current;
                pgsAll.Value = progress;
            }


        }

        private void frmWaveformGenerator_Load(object sender, EventArgs e)
        {
            picW.BackColor = ColorScheme.SeekBarBackgroundColor;
            // The worker starts as soon as the form loads, so the constructor must already have
            // set Files, Settings and ColorScheme.
            BW = new BackgroundWorker();
            BW.DoWork += new DoWorkEventHandler(BW_DoWork);
            BW.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BW_RunWorkerCompleted);
            BW.WorkerSupportsCancellation = true;
            BW.RunWorkerAsync();
        }

        /// <summary>
        /// Runs after a cancel too, so the same message is shown either way before the dialog
        /// closes; it gives the count of files that failed, if any.
        /// </summary>
        private void BW_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            MessageBox.Show("Finished generating Waveform Cache files." + (Failed > 0 ? " " + Failed.ToString() + " file(s) could not be generated." : ""), "Done", MessageBoxButtons.OK, MessageBoxIcon.Information);
            this.Close();
        }

        private void BW_DoWork(object sender, DoWorkEventArgs e)
        {
            GenerateWaveForms();
        }

        void WT_ReadingAudioData(int Progress, bool Cancel)
        {
            if (pgsCur.InvokeRequired)
            {
                pgsCur.Invoke(new MethodInvoker(delegate { WT_ReadingAudioData(Progress, Cancel); }));
                return;
            }
            pgsCur.Value = Progress;
            // A cancel request is forwarded to WT here, so a file that is being read can stop at
            // its next progress report; no failure is then counted for it.
            if (BW.CancellationPending)
                WT.GlobalCancel = true;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Cancel waveform generator?", "Cancel?", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                // Only requests cancellation; the worker stops at the next progress report or file
                // boundary, and the completion handler then shows the message and closes the form.
                BW.CancelAsync();
            }
        }
    }
}
