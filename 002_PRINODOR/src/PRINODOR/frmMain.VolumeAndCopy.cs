/*
 * Handles the main player window's hotkeys, volume bar, fading, seeking, copying files to a
 * folder, opening Explorer, color schemes and tray-icon clicks. Settings.Volume is the shared
 * volume value: hotkeys, mouse drags and the fade timer all change it and then call SetVolume, and
 * UpdateVolumeBar redraws the bar from it. Audio calls go through channel[_PrimaryChannelIndex]
 * and are skipped when that entry is null. The three copy commands build a list of source files,
 * show one frmCopyFile dialog, and pass each file to CopyFileTo, which fills in the same dialog's
 * per-file progress and abort flag.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace PRINODOR
{
	public partial class frmMain : vbAccelerator.Components.HotKey.HotKeyForm
	{
		#region Hotkeys

		/// <summary>
		/// Dispatches a registered hotkey by its lower-cased name, so name matching ignores case
		/// and unknown names do nothing. The transport hotkeys act only while the matching
		/// on-screen button is enabled, so they follow the same rules as the buttons. Any exception
		/// is reported through cErrorHandler rather than escaping the hotkey callback.
		/// </summary>
		private void hotKey_Pressed(object sender, vbAccelerator.Components.HotKey.HotKeyPressedEventArgs e)
		{
			try
			{
				switch (e.HotKey.Name.ToLower())
				{
					case "hkpausecontinue":
						if (pauseButton.Enabled)
							Pause();
						break;
					case "hkplaystop":
						if (stopButton.Enabled)
							Play();
						break;
					case "hkprevioustrack":
						if (cmdPrev.Enabled)
							PlayPreviousTrack();
						break;
					case "hknexttrack":
						if (cmdNext.Enabled)
							EndOfTrack(false, true);
						break;
					// After switching lists, playback moves on to a track, so the list hotkeys
					// change what is playing and not just the selection.
					case "hknextlist":
						NextList();
						PlayNextTrack();
						break;
					case "hkpreviouslist":
						PreviousList();
						PlayNextTrack();
						break;
					case "hkaddtoplaylist":
						this.AddPlayingTrackToDefaultPlaylist();
						break;
					case "hkseekbackward":
						this.SeekBackward(2);
						break;
					case "hkseekforward":
						this.SeekForward(2);
						break;
					// A press near either end stops at 0 or 1.
					case "hkvolumedown":
						if (Settings.Volume > 0)
						{
							Settings.Volume = Math.Max(0f, Settings.Volume - (1f / picVol.Height) * 4);
							this.SetVolume(Settings.Volume);
						}
						break;
					case "hkvolumeup":
						if (Settings.Volume < 1)
						{
							Settings.Volume = Math.Min(1f, Settings.Volume + (1f / picVol.Height) * 4);
							this.SetVolume(Settings.Volume);
						}
						break;
					// lbMUTE.Visible is read as the current mute state. Muting stores the channel
					// volume in HiddenVolume before setting 0. Because SetVolume also writes
					// Settings.Volume, the saved setting becomes 0 until the mute is undone.
					// GetVolume gives -1 when there is no primary channel.
					case "hkmute":
						if (ifreset > 0)
						{
							if (lbMUTE.Visible)
							{
								SetVolume(HiddenVolume);
							}
							else
							{
								HiddenVolume = GetVolume();
								SetVolume(0);
							}
						}
						break;
				}

			}
			catch (Exception ex)
			{
				cErrorHandler.ShowError(ex, "UJ.frmMain::hot_Key_Pressed()");
			}
		}
		private void VolumeUP()
		{

		}
		private void VolumeDOWN()
		{

		}
		private void defineHotkeysToolStripMenuItem_Click(object sender, EventArgs e)
		{
			frmHotkeyDefine frm = null;
			try
			{
				frm = new frmHotkeyDefine();

				// Registered hotkeys are removed while the define dialog is open. They are
				// registered again however the dialog closes.
				HotKeys.Clear(); // unregister hotkeys

				frm.ShowDialog(this);
				RegisterHotkeys(); // register hotkeys
			}
			catch (Exception ex)
			{
				cErrorHandler.ShowError(ex, "UJ.frmMain::defineHotkeysToolStripMenuItem_Click()");
			}
			finally
			{
				// frm is assigned first in the try block, so it is set here unless the
				// frmHotkeyDefine constructor itself throws.
				frm.Dispose();
			}
		}

		#endregion
		#region Volume methods
		/// <summary>
		/// Shortcut that shows the volume label and stores the value in Settings.Volume.
		/// </summary>
		private void SetVolume(float Volume)
		{
			this.SetVolume(Volume, true);
		}
		private void SetVolume(float Volume, bool VisualizeVolume)
		{
			this.SetVolume(Volume, VisualizeVolume, true);
		}
		/// <summary>
		/// Settings.Volume is updated only when a primary channel exists. Without one, the bar is
		/// still redrawn, but from the previous Settings.Volume.
		/// </summary>
		private void SetVolume(float Volume, bool VisualizeVolume, bool AdjustmentVolumeVariable)
		{
			if (channel[_PrimaryChannelIndex] != null)
			{
				channel[_PrimaryChannelIndex].setVolume(Volume);
				if (AdjustmentVolumeVariable)
					Settings.Volume = Volume;
			}

			UpdateVolumeBar(VisualizeVolume);
		}
		/// <summary>
		/// Reads the live channel volume, or returns -1 when no primary channel exists, so callers
		/// can tell "no channel" apart from 0.
		/// </summary>
		private float GetVolume()
		{
			float volume = 0;

			if (channel[_PrimaryChannelIndex] != null)
			{
				channel[_PrimaryChannelIndex].getVolume(ref volume);
				return volume;
			}
			else
				return -1;
		}
		private void UpdateVolumeBar()
		{
			this.UpdateVolumeBar(true);
		}
		/// <summary>
		/// Renders the volume bar into a new bitmap and swaps it into picVol. The previous image is
		/// disposed only after the swap, so the control never shows a disposed image.
		/// </summary>
		private void UpdateVolumeBar(bool VisualizeVolume)
		{
			Pen actpen = new Pen(ColorSchemes[Settings.ColorSchemeIndex].VolumeActiveDotColor);
			Pen inactpen = new Pen(ColorSchemes[Settings.ColorSchemeIndex].VolumeInActiveDotColor);
			// t is the filled height in pixels. For example, a height of 100 and a volume of 0.5
			// give t = 50.
			int t = (int)((picVol.Height / 1f) * Settings.Volume);
			Bitmap BMP = new Bitmap(picVol.Width, picVol.Height);
			Graphics G = Graphics.FromImage(BMP);

			G.Clear(ColorSchemes[Settings.ColorSchemeIndex].VolumeBackground);
			// Draws every second row from the bottom up. A row is active while its distance from
			// the bottom, Height - y, is below t. With t = 50, y = 100 (distance 0) is active and
			// y = 50 (distance 50) is inactive.
			for (int y = picVol.Height; y > 0; y-=2)
			{
				if (picVol.Height - y >= t)
					G.DrawLine(inactpen, 0, y, picVol.Width, y);
				else
					G.DrawLine(actpen, 0, y, picVol.Width, y);
			}
			using (Pen borderpen = new Pen(ColorSchemes[Settings.ColorSchemeIndex].VolumeBorderColor))
				G.DrawRectangle(borderpen, 0, 0, picVol.Width - 1, picVol.Height - 1);
			G.Dispose();
			actpen.Dispose();
			inactpen.Dispose();

			Image old = picVol.Image;
			picVol.Image = BMP;
			if (old != null) old.Dispose();

			// t is clamped to 0..100 only after drawing, and the clamped value then places the
			// label.
			if (t > 100)
				t = 100;
			if (t < 0)
				t = 0;

			if (VisualizeVolume)
			{
				// The timer is started only when the label first becomes visible, so repeated
				// changes while it is shown do not restart it.
				if (!lbVolumeInfo.Visible)
				{
					lbVolumeInfo.Visible = true;
					tmrlbVolumeRemove.Enabled = true;
				}
				// Formats the percent with at least two digits: 0.05 shows "05%", 1.0 shows
				// "100%".
				lbVolumeInfo.Text = "Volume " + Convert.ToInt32(Settings.Volume * 100).ToString("00") + "%";
				lbVolumeInfo.Left = picVol.Left - lbVolumeInfo.Width;
				// Puts the label's top at the fill level, measured from the top of picVol.
				lbVolumeInfo.Top = picVol.Height - t + picVol.Top;
			}
			UpdateChannelVis();
		}
		/// <summary>
		/// Dragging over the bar works like pressing: the left button sets the volume directly and
		/// the right button starts a fade. In party mode without master mode, mouse input is
		/// ignored.
		/// </summary>
		private void picVol_MouseMove(object sender, MouseEventArgs e)
		{
			if (Settings.PartyMode && !Settings.MasterMode)
				return;

			if (e.Button == System.Windows.Forms.MouseButtons.Right)
				this.SetVolumeFader(e.Y);

			if (e.Button == System.Windows.Forms.MouseButtons.Left)
				this.SetVolumeFromMousePoint(e.Y);
		}
		/// <summary>
		/// Maps Y from the top to volume, so the top is 1 and the bottom is 0. With a height of
		/// 100, Y = 25 gives 0.75. The clamp covers drags that leave the control, where Y can be
		/// negative or past the height.
		/// </summary>
		private void SetVolumeFromMousePoint(int Y)
		{
			float vol = 1f - ((1f / picVol.Height) * Y);
			if (vol > 1)
				vol = 1;
			if (vol < 0)
				vol = 0;
			SetVolume(vol);
		}
		/// <summary>
		/// Sets the fade target from the pointer, using the same mapping as a direct click. It
		/// picks the direction by comparing with the current volume, then lets tmrFade step toward
		/// the target.
		/// </summary>
		private void SetVolumeFader(int Y)
		{
			m_FadeTo = 1f - ((1f / picVol.Height) * Y);
			if (m_FadeTo > 1)
				m_FadeTo = 1;
			if (m_FadeTo < 0)
				m_FadeTo = 0;

			if (m_FadeTo < Settings.Volume)
				m_FadeUP = false;
			else
				m_FadeUP = true;

			tmrFade.Enabled = true;
		}
		private void picVol_MouseDown(object sender, MouseEventArgs e)
		{
			if (Settings.PartyMode && !Settings.MasterMode)
				return;

			if (e.Button == System.Windows.Forms.MouseButtons.Right)
				this.SetVolumeFader(e.Y);

			if (e.Button == System.Windows.Forms.MouseButtons.Left)
				this.SetVolumeFromMousePoint(e.Y);

		}
		/// <summary>
		/// Moves the volume 0.01 per tick toward m_FadeTo and stops the timer on the first tick
		/// that is no longer short of the target. The last step can pass the target by up to 0.01:
		/// fading up from 0.50 to 0.735 stops at about 0.74.
		/// </summary>
		private void tmrFade_Tick(object sender, EventArgs e)
		{
			if (m_FadeUP)
			{
				if (Settings.Volume < m_FadeTo)
				{
					Settings.Volume += 0.01f;
					if (Settings.Volume > 1)
						Settings.Volume = 1;
					SetVolume(Settings.Volume);
					return;
				}
			}
			else
			{
				if (Settings.Volume > m_FadeTo)
				{
					Settings.Volume -= 0.01f;
					if (Settings.Volume < 0)
						Settings.Volume = 0;
					SetVolume(Settings.Volume);
					return;
				}
			}
			tmrFade.Enabled = false;
		}
		#endregion
		#region Seek routines
		/// <summary>
		/// Works in milliseconds. A target before the start is clamped to 0: at 1500 ms, seeking
		/// back 2 s gives -500 and so position 0.
		/// </summary>
		private void SeekBackward(int Seconds)
		{
			if (channel[_PrimaryChannelIndex] != null)
			{
				uint pos = 0;

				channel[_PrimaryChannelIndex].getPosition(ref pos, FMOD.TIMEUNIT.MS);
				int position = (int)pos;
				int new_pos = position - (Seconds * 1000);
				if (new_pos >= 0)
					channel[_PrimaryChannelIndex].setPosition((uint)new_pos, FMOD.TIMEUNIT.MS);
				else
					channel[_PrimaryChannelIndex].setPosition(0, FMOD.TIMEUNIT.MS);

				DrawPosBar();
			}
		}
		/// <summary>
		/// Track length comes from the sound entry and position from the channel at the same index.
		/// A jump past the length hands over to EndOfTrack instead of setting a position.
		/// </summary>
		private void SeekForward(int Seconds)
		{
			if (channel[_PrimaryChannelIndex] != null)
			{
				uint len = 0;

				sound[_PrimaryChannelIndex].getLength(ref len, FMOD.TIMEUNIT.MS);
				int length = (int)len;
				// len is reused here to receive the position. The length was already copied into
				// length.
				channel[_PrimaryChannelIndex].getPosition(ref len, FMOD.TIMEUNIT.MS);
				int position = (int)len;
				int new_pos = position + (Seconds * 1000);
				if (new_pos <= length)
					channel[_PrimaryChannelIndex].setPosition((uint)new_pos, FMOD.TIMEUNIT.MS);
				else
					EndOfTrack(false, false);

				DrawPosBar();
			}
		}
		/// <summary>
		/// While a seek button is held down, its timer repeats 1-second seeks on every tick.
		/// Releasing the button turns the timer off.
		/// </summary>
		private void cmdSeekBackward_MouseDown(object sender, MouseEventArgs e)
		{
			tmrSeekBackward.Enabled = true;
		}
		private void tmrSeekBackward_Tick(object sender, EventArgs e)
		{
			this.SeekBackward(1);
		}
		private void tmrSeekForward_Tick(object sender, EventArgs e)
		{
			this.SeekForward(1);
		}
		private void cmdSeekBackward_MouseUp(object sender, MouseEventArgs e)
		{
			tmrSeekBackward.Enabled = false;
		}
		private void cmdSeekForward_MouseDown(object sender, MouseEventArgs e)
		{
			tmrSeekForward.Enabled = true;
		}
		private void cmdSeekForward_MouseUp(object sender, MouseEventArgs e)
		{
			tmrSeekForward.Enabled = false;
		}
		#endregion
		#region Explorer weirdness
		/// <summary>
		/// Collapses scan paths so that no kept path lies under another kept path. Comparison is a
		/// case-insensitive string prefix test, so "C:\Mus" also covers "C:\Music". Example: with
		/// ["C:\Music\Rock", "C:\Music"], the first is added. The second finds it as a longer entry
		/// starting with "C:\Music" and replaces it. The redo pass then sees an equal entry, sets
		/// dup, and the result is ["C:\Music"].
		/// </summary>
		private System.Collections.ArrayList GetUniqueScanArray(System.Collections.ArrayList Paths)
		{
			System.Collections.ArrayList ar = new System.Collections.ArrayList();
			bool dup = false;

			foreach (string xp in Paths)
			{
				dup = false;
				bool redo = true;
				while (redo)
				{
					redo = false;
					// An entry that is a prefix of xp, or equal to it, marks xp as a duplicate. A
					// longer entry under xp is replaced by xp or removed.
					foreach (string x in ar)
					{
						if (x.Length < xp.Length)
						{
							if (xp.Substring(0, x.Length).ToLower() == x.ToLower())
								dup = true;
						}
						else
						{
							if (x.ToLower() == xp.ToLower())
							{
								dup = true;
							}
							else if (x.Substring(0, xp.Length).ToLower() == xp.ToLower())
							{
								// Once xp is kept, each further entry under it is removed.
								if (dup)
									ar.Remove(x);
								else
									ar[ar.IndexOf(x)] = xp;
								// The list was just changed, so the foreach cannot continue. The
								// scan restarts from the first entry.
								redo = true;
								break;
							}
						}
					}
				}
				if (!dup)
					ar.Add(xp);
			}
			return ar;
		}
		/// <summary>
		/// DoScan is read after the modal dialog closes, and the folder scan runs only when the
		/// dialog set it.
		/// </summary>
		private void mnuScanFolders_Click(object sender, EventArgs e)
		{
			frmFolders frm = new frmFolders();

			frm.Settings = Settings;

			frm.ShowDialog();
			if (frm.DoScan)
				DefineScanFoldersAndScan();
			frm.Dispose();
		}
		private void openFolderToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				// Acts only on a single selection. Column 3 of the row supplies the folder path.
				if (lstSystemFolders.SelectedItems.Count == 1)
				{
					string sPath = lstSystemFolders.SelectedItems[0].SubItems[3].Text;
					OpenFolderInExplorer(sPath);
				}

			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		private void locateFileToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				// Opens one Explorer window per selected row, using the path in column 12.
				for (int i = 0; i < lstFiles.SelectedItems.Count; i++)
				{
					OpenFileInExplorer(lstFiles.SelectedItems[i].SubItems[12].Text, false);
				}

			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}

		}
		/// <summary>
		/// Starts Explorer with either /open or /select for the quoted path. /select shows the
		/// containing folder with the file highlighted. Failures are shown in a message box and not
		/// rethrown.
		/// </summary>
		public void OpenFileInExplorer(string FilePath, bool Open)
		{
			try
			{
				string fld = System.IO.Path.GetDirectoryName(FilePath);
				string fp = FilePath;

				string param = string.Empty;
				if (Open)
					param = "/e,/n,/open,\"" + fp + "\"";
				else
					param = "/e,/n,/select,\"" + fp + "\"";

				System.Diagnostics.Process.Start("Explorer.exe", param);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}
		public void OpenFolderInExplorer(string FolderPath)
		{
			try
			{
				string param = "/e,\"" + FolderPath + "\"";
				System.Diagnostics.Process.Start("Explorer.exe", param);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}
		#endregion
		#region Display

		private void dispPanel_SizeChanged(object sender, EventArgs e)
		{
		}
		#endregion
		#region Color schemes
		private void colorSchemesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			frmColorSchemes frm = new frmColorSchemes();
			frm.ShowDialog(this);
			frm.Dispose();
		}
		/// <summary>
		/// Loads the schemes from the two configured paths. An out-of-range ColorSchemeIndex is
		/// reset to 0; for example, 5 with three schemes becomes 0. The chosen scheme is then
		/// applied.
		/// </summary>
		public void LoadColorSchemes()
		{
			this.ColorSchemes = cColorSchemeHelper.LoadColorSchemes(cFileTools.ColorSchemesPath, cFileTools.ColorSchemesPathOrg);
			if (Settings.ColorSchemeIndex < 0)
				Settings.ColorSchemeIndex = 0;
			if (Settings.ColorSchemeIndex > ColorSchemes.Count - 1)
				Settings.ColorSchemeIndex = 0;
			LoadColorScheme(ColorSchemes[Settings.ColorSchemeIndex]);
		}
		/// <summary>
		/// Suspends window redraw, copies scheme colors into the LCD display, oscilloscope,
		/// spectrum, VU meter, panels and buttons, then redraws the derived graphics. The finally
		/// block always releases the lock. Exceptions are swallowed, so a partly applied scheme can
		/// remain.
		/// </summary>
		public void LoadColorScheme(cColorScheme ColorScheme)
		{
			try
			{
				Win32Native.LockWindowUpd(this.Handle);

				// Display
				foreach (Control c in dispPanel.Controls)
				{
					// The `is` test also matches subclasses of LCD. The GlassButton test below
					// uses an exact type comparison, so subclasses are skipped there.
					if (c is LCDDotMatrix.LCD)
					{
						((LCDDotMatrix.LCD)c).BackgroundColor = ColorScheme.DisplayBackgroundColor;
						((LCDDotMatrix.LCD)c).ActiveDot = ColorScheme.DisplayActiveDotColor;
						((LCDDotMatrix.LCD)c).InactiveDot = ColorScheme.DisplayInActiveDotColor;
					}
				}

				// Oscilliscope
				FMODDisplay.OscilliscopeCenterLineColor = ColorScheme.OscilliscopeCenterLineColor;
				FMODDisplay.OscilliscopeLeftLineColor = ColorScheme.OscilliscopeLeftLineColor;
				FMODDisplay.OscilliscopeRightLineColor = ColorScheme.OscilliscopeRightLineColor;
				FMODDisplay.OscilliscopeSeparatorColor = ColorScheme.OscilliscopeSeparatorColor;

				// Spectrum
				FMODDisplay.SpectrumBackColor = ColorScheme.SpectrumBackgroundColor;
				FMODDisplay.SpectrumBorderColor = ColorScheme.SpectrumBorderColor;
				FMODDisplay.SpectrumColor = ColorScheme.SpectrumColor;
				FMODDisplay.SpectrumColorA = ColorScheme.SpectrumColorA;
				FMODDisplay.SpectrumColorB = ColorScheme.SpectrumColorB;
				FMODDisplay.SpectrumColorC = ColorScheme.SpectrumColorC;

				// VU Meter
				FMODDisplay.VUMeterBackColor = ColorScheme.VUBackgroundColor;
				FMODDisplay.VUMeterLowColor = ColorScheme.VUMeterLowColor;
				FMODDisplay.VUMeterMidColor = ColorScheme.VUMeterMidColor;
				FMODDisplay.VUMeterHighColor = ColorScheme.VUMeterHighColor;

				// Panels and buttons
				dispPanel.BackColor = ColorScheme.DisplayBackgroundColor;
				radioPanel.BackColor = ColorScheme.SpectrumBorderColor;
				ex_vuPanel.BackColor = ColorScheme.SpectrumBorderColor;
				foreach (Control c in cmdPanel.Controls)
				{
					if (c.GetType() == typeof(Glass.GlassButton))
						((Glass.GlassButton)c).InnerBorderColor = ColorScheme.SeekBarBorderColor;
				}

				// Redraw steps run after all colors are set, so each one paints with the new
				// scheme.
				dispPanel_SizeChanged(this, new EventArgs());

				UpdateSpectrum();
				DrawPosBar();
				CheckAndUpdateWaveForm();
				UpdateVolumeBar();
				this.PosPanel_SizeChanged(null, null);
			}
			catch
			{
			}
			finally
			{
				Win32Native.LockWindowUpd(IntPtr.Zero);
			}
		}
		#endregion

		#region Copy files/folders/stuff

		/// <summary>
		/// Refreshes the menu each time it opens. An empty CopyToFolder disables the copy and open
		/// entries and shows "Pick folder!".
		/// </summary>
		private void copyToToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
		{
			if (Settings.CopyToFolder.Length == 0)
			{
				mnuCopyToFolder.Text = "Pick folder!";
				mnuCopyToFolder.Enabled = false;
				mnuCopyToFolderOpen.Text = "...";
				mnuCopyToFolderOpen.Enabled = false;
			}
			else
			{
				mnuCopyToFolder.Text = Settings.CopyToFolder;
				mnuCopyToFolder.Enabled = true;
				mnuCopyToFolderOpen.Text = "Open \"" + Settings.CopyToFolder + "\"";
				mnuCopyToFolderOpen.Enabled = true;
			}
		}
		/// <summary>
		/// Picking a folder saves it as the shared CopyToFolder for all three copy menus, then
		/// copies at once. Cancelling changes nothing.
		/// </summary>
		private void pickFolderToolStripMenuItem_Click(object sender, EventArgs e)
		{
			FolderBrowserDialog F = new FolderBrowserDialog();
			DialogResult Res = F.ShowDialog();
			if (Res == DialogResult.OK)
			{
				Settings.CopyToFolder = F.SelectedPath;
				this.CopySelectedFileToFolder();
			}
		}
		private void mnuCopyToFolder_Click(object sender, EventArgs e)
		{
			this.CopySelectedFileToFolder();
		}
		private void pickFolderToolStripMenuItem1_Click(object sender, EventArgs e)
		{
			FolderBrowserDialog F = new FolderBrowserDialog();
			DialogResult Res = F.ShowDialog();
			if (Res == DialogResult.OK)
			{
				Settings.CopyToFolder = F.SelectedPath;
				this.CopySelectedSystemFolderToFolder();
			}
		}

		private void copyToToolStripMenuItem1_DropDownOpening(object sender, EventArgs e)
		{
			if (Settings.CopyToFolder.Length == 0)
			{
				mnuSystemCopyToFolder.Text = "Pick folder!";
				mnuSystemCopyToFolder.Enabled = false;

				mnuSystemCopyToFolderOpen.Text = "...";
				mnuSystemCopyToFolderOpen.Enabled = false;
			}
			else
			{
				mnuSystemCopyToFolder.Text = Settings.CopyToFolder;
				mnuSystemCopyToFolder.Enabled = true;

				mnuSystemCopyToFolderOpen.Text = "Open \"" + Settings.CopyToFolder + "\"";
				mnuSystemCopyToFolderOpen.Enabled = true;
			}
		}

		private void mnuSystemCopyToFolder_Click(object sender, EventArgs e)
		{
			this.CopySelectedSystemFolderToFolder();
		}
		private void pickFolderToolStripMenuItem2_Click(object sender, EventArgs e)
		{
			FolderBrowserDialog F = new FolderBrowserDialog();
			DialogResult Res = F.ShowDialog();
			if (Res == DialogResult.OK)
			{
				Settings.CopyToFolder = F.SelectedPath;
				this.CopySelectedPlaylistToFolder();
			}
		}
		private void copyToToolStripMenuItem2_DropDownOpening(object sender, EventArgs e)
		{
			if (Settings.CopyToFolder.Length == 0)
			{
				mnuCopyPlaylistToFolder.Text = "Pick folder!";
				mnuCopyPlaylistToFolder.Enabled = false;
			}
			else
			{
				mnuCopyPlaylistToFolder.Text = Settings.CopyToFolder;
				mnuCopyPlaylistToFolder.Enabled = true;
			}
		}
		private void mnuCopyPlaylistToFolder_Click(object sender, EventArgs e)
		{
			this.CopySelectedPlaylistToFolder();
		}
		private void CopySelectedFileToFolder()
		{
			this.CopySelectedFileToFolder(null, null);
		}
		/// <summary>
		/// Copies either the given paired arrays (folder paths and file names with matching
		/// indexes) or, when either array is null, the selected lstFiles rows.
		/// </summary>
		public void CopySelectedFileToFolder(string[] Filenames, string[] Filepaths)
		{
			int n = 0;
			string[] fn;
			string[] fp;

			if (Filenames != null && Filepaths != null)
			{
				fn = Filenames;
				fp = Filepaths;
			}
			else
			{
				fn = new string[lstFiles.SelectedItems.Count];
				fp = new string[lstFiles.SelectedItems.Count];
				for (int i = 0; i < lstFiles.SelectedItems.Count; i++)
				{
					// Each row's Tag holds "folder;filename": part 0 is the folder and part 1 is
					// the name.
					string[] tagParts = ((string)lstFiles.SelectedItems[i].Tag).Split(new char[] { ';' });
					fn[i] = tagParts[1];
					fp[i] = tagParts[0];
				}
			}


			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			// DoEvents lets the wait cursor and the progress dialog paint before copying blocks
			// the thread.
			Application.DoEvents();

			frmCopyFile frm = new frmCopyFile();
			frm.lbCaption.Text = "Copying files...";
			frm.lbCurProgress.Text = "...";
			frm.lbOverallProgress.Text = "...";
			frm.Show(this);

			for (int i = 0; i < fn.Length; i++)
			{
				n++;
				frm.lbOverallProgress.Text = n.ToString() + " / " + fn.Length.ToString();
				frm.ProgressBar2(n, fn.Length);
				Application.DoEvents();

				// Stops when CopyFileTo returns false, which happens when the user answers No
				// after an error or the target exists without auto-rename. It also stops once the
				// dialog reports an abort. CopyFileTo returns true even after an abort, so the
				// Aborted check here is what ends the batch.
				if (!CopyFileTo(System.IO.Path.Combine(fp[i], fn[i]), Settings.CopyToFolder, m_FileCopy_BufferSize, ref frm, true))
					break;
				else if (frm.Aborted)
					break;
			}

			frm.Close();
			frm.Dispose();

			this.Cursor = System.Windows.Forms.Cursors.Default;
		}
		/// <summary>
		/// Needs exactly one selected folder. Its Tag path is looked up in the database through
		/// Con. If the folder has no database record, nothing is copied and only the cursor is
		/// reset.
		/// </summary>
		private void CopySelectedSystemFolderToFolder()
		{
			int n = 0;
			cFileSystem Sys = new cFileSystem(false);
			if (lstSystemFolders.SelectedItems.Count != 1)
				return;

			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			Application.DoEvents();

			string folderPath = (string)lstSystemFolders.SelectedItems[0].Tag;
			cFolder dbFld = Sys.GetDBFolder(folderPath, Con);
			if (dbFld != null)
			{
				System.Collections.Generic.List<cFile> dbFiles = dbFld.GetDBFiles("", false, Con);

				frmCopyFile frm = new frmCopyFile();
				frm.lbCaption.Text = "Copying files...";
				frm.lbCurProgress.Text = "...";
				frm.lbOverallProgress.Text = "...";
				frm.Show(this);

				foreach (cFile dbFile in dbFiles)
				{
					n++;
					frm.lbOverallProgress.Text = n.ToString() + " / " + dbFiles.Count.ToString();
					frm.ProgressBar2(n, dbFiles.Count);
					Application.DoEvents();

					if (!CopyFileTo(System.IO.Path.Combine(dbFile.FolderPath, dbFile.FileName), Settings.CopyToFolder, m_FileCopy_BufferSize, ref frm, true) || frm.Aborted)
						break;
				}

				frm.Close();
				frm.Dispose();
			}
			this.Cursor = System.Windows.Forms.Cursors.Default;
		}
		/// <summary>
		/// Needs exactly one selected playlist, whose Tag is its integer id. The cFolder built with
		/// empty values serves only to query that playlist's files.
		/// </summary>
		private void CopySelectedPlaylistToFolder()
		{
			int n = 0;
			cFileSystem Sys = new cFileSystem(false);

			if (lstPlayLists.SelectedItems.Count != 1)
				return;

			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			Application.DoEvents();

			int playlistId = (int)lstPlayLists.SelectedItems[0].Tag;
			cFolder plDBFld = new cFolder("", 0, 0, 0, "");
			if (plDBFld != null)
			{
				System.Collections.Generic.List<cFile> dbFiles = plDBFld.GetDBPlaylistFiles(playlistId, "", Con);

				frmCopyFile frm = new frmCopyFile();
				frm.lbCaption.Text = "Copying files...";
				frm.lbCurProgress.Text = "...";
				frm.lbOverallProgress.Text = "...";
				frm.Show(this);

				foreach (cFile dbFile in dbFiles)
				{
					n++;
					frm.lbOverallProgress.Text = n.ToString() + " / " + dbFiles.Count.ToString();
					frm.ProgressBar2(n, dbFiles.Count);
					Application.DoEvents();

					if (!CopyFileTo(System.IO.Path.Combine(dbFile.FolderPath, dbFile.FileName), Settings.CopyToFolder, m_FileCopy_BufferSize, ref frm, true) || frm.Aborted)
						break;
				}

				frm.Close();
				frm.Dispose();

			}
			this.Cursor = System.Windows.Forms.Cursors.Default;
		}

		/// <summary>
		/// Overload for callers that do not need the final target path.
		/// </summary>
		private bool CopyFileTo(string SourceFile, string DestinationFolder, int BufferSize, ref frmCopyFile fm, bool AutoRename)
		{
			string d = "";
			return CopyFileTo(SourceFile, DestinationFolder, BufferSize, ref fm, AutoRename, ref d);
		}
		/// <summary>
		/// Streams SourceFile into DestinationFolder under the same file name. It returns true on
		/// success or abort, and otherwise returns the user's choice to continue after an error.
		/// NewDestination is set only after a copy that was not aborted.
		/// </summary>
		private bool CopyFileTo(string SourceFile, string DestinationFolder, int BufferSize, ref frmCopyFile fm, bool AutoRename, ref string NewDestination)
		{
			System.IO.FileStream fin = null;
			System.IO.FileStream fout = null;
			string target = System.IO.Path.Combine(DestinationFolder, System.IO.Path.GetFileName(SourceFile));
			int i = 0;

			// With AutoRename, numbers are appended until a free name is found: "song.mp3" becomes
			// "song (1).mp3", then "song (2).mp3".
			if (AutoRename)
			{
				while (System.IO.File.Exists(target))
				{
					i++;
					string numberedName = System.IO.Path.GetFileNameWithoutExtension(System.IO.Path.GetFileName(SourceFile)) + " (" + i.ToString() + ")" + System.IO.Path.GetExtension(System.IO.Path.GetFileName(SourceFile));
					target = System.IO.Path.Combine(DestinationFolder, numberedName);
				}
			}
			else if (System.IO.File.Exists(target))
				return false;

			try
			{
				fin = new System.IO.FileStream(SourceFile, System.IO.FileMode.Open, System.IO.FileAccess.Read);
				fout = new System.IO.FileStream(target, System.IO.FileMode.Create, System.IO.FileAccess.Write);

				// count starts at -1 so the loop runs at least once. It ends when Read returns 0
				// at end of file.
				int count = -1;
				int remaining = (int)fin.Length;
				int read = 0;
				double percent = 0;
				DateTime lastupdate = DateTime.Now;
				byte[] iobuffer = new byte[BufferSize];

				fm.lbCurProgress.Text = "...";
				fm.Progress1Clear();
				while (count != 0)
				{
					count = fin.Read(iobuffer, 0, BufferSize);
					read += count;
					remaining -= count;
					fout.Write(iobuffer, 0, count);
					// progress reporting
					percent = ((double)fin.Length - (double)remaining) / ((double)fin.Length / 100d);
					TimeSpan sinceUpdate = DateTime.Now - lastupdate;
					// The label and bar refresh at most every 500 ms, and Aborted is checked only
					// at those refreshes. After pressing abort, copying can run up to about half a
					// second longer.
					if (sinceUpdate.TotalMilliseconds >= 500)
					{
						lastupdate = DateTime.Now;
						fm.lbCurProgress.Text = System.IO.Path.GetFileName(SourceFile) + " (" + percent.ToString("00") + "%)";
						fm.ProgressBar1((int)percent, 100);
						if (fm.Aborted)
							break;
					}
					Application.DoEvents();
				}

				// close all
				fin.Close();
				fout.Close();

				// update progress for 100%
				percent = 100;
				fm.lbCurProgress.Text = System.IO.Path.GetFileName(SourceFile) + " (" + percent.ToString("00") + "%)";
				fm.ProgressBar1((int)percent, 100);
				Application.DoEvents();

				// An aborted copy deletes the partial target and leaves NewDestination unchanged.
				if (fm.Aborted)
				{
					if (System.IO.File.Exists(target))
						System.IO.File.Delete(target);
				}
				else
					NewDestination = target;

				return true;
			}
			catch (Exception ex)
			{
				// Yes continues the batch in the calling loop and No stops it.
				DialogResult res = MessageBox.Show("Error copying file '" + SourceFile + "' To '" + target + "'" + Environment.NewLine + ex.Message + Environment.NewLine + Environment.NewLine + "Continue operation?", "Error", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);

				return res == DialogResult.Yes;


			}
			finally
			{
				if (fin != null)
					fin.Close();
				if (fout != null)
					fout.Close();
			}

		}

		#endregion
		#region SysTray functions
		private void SysTray_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
				this.RestoreFromTray();
		}
		/// <summary>
		/// A left click restores the window if it is hidden in the tray, or brings it forward if it
		/// is open but not in front. Without tray minimizing, a minimized window is first returned
		/// to Normal. With MinimizeToTray on, a visible but minimized window is left as it is.
		/// </summary>
		private void SysTray_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				if (Settings.MinimizeToTray)
				{
					if (!this.Visible)
						this.RestoreFromTray();
					else
					{
						if (WindowState != System.Windows.Forms.FormWindowState.Minimized && Win32Native.GetForegroundWindow() != this.Handle)
							this.Activate();
					}
				}
				else
				{
					if (WindowState == System.Windows.Forms.FormWindowState.Minimized)
					{
						WindowState = System.Windows.Forms.FormWindowState.Normal;
						this.Activate();
					}
					else if (Win32Native.GetForegroundWindow() != this.Handle)
						this.Activate();
				}
			}
		}
		/// <summary>
		/// Sets exactly one check mark from the stored tray type. Any type other than VU meters or
		/// scope shows as the static icon.
		/// </summary>
		private void trayVisualizationToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
		{
			switch (Settings.TrayVisType)
			{
				case cSettings.TrayVisTypes.tvVUMeters:
					vuMetersToolStripMenuItem.Checked = true;
					scopeToolStripMenuItem.Checked = false;
					staticIconToolStripMenuItem.Checked = false;
					break;
				case cSettings.TrayVisTypes.tvScope:
					vuMetersToolStripMenuItem.Checked = false;
					scopeToolStripMenuItem.Checked = true;
					staticIconToolStripMenuItem.Checked = false;
					break;
				default:
					vuMetersToolStripMenuItem.Checked = false;
					scopeToolStripMenuItem.Checked = false;
					staticIconToolStripMenuItem.Checked = true;
					break;
			}
		}
		/// <summary>
		/// Only stores the choice. The check marks are refreshed the next time the submenu opens.
		/// </summary>
		private void vuMetersToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Settings.TrayVisType = cSettings.TrayVisTypes.tvVUMeters;
		}

		private void scopeToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Settings.TrayVisType = cSettings.TrayVisTypes.tvScope;
		}

		private void staticIconToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Settings.TrayVisType = cSettings.TrayVisTypes.tvStaticIcon;
		}
		#endregion
	}
}
