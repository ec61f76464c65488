/*
 * Searches the track database and lets the user act on the matching files. FindTrack sends the
 * search box text and the Con connection to cFileSystem.GetDBFilesWithFilter and fills lstFiles
 * with one row per file. Each row's Tag holds "folder;file". Every action splits that Tag and
 * passes the parts to the owning frmMain, which must be the Owner, to locate, play, copy or add to
 * playlists. In party mode the context menu is removed, only one row can be selected, and Enter or
 * double-click adds the track to playlist 2. A timer checks the selection every 250 ms and enables
 * the buttons to match.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

namespace PRINODOR {
	public class frmFindTrack : Form {
		/// <summary>
		/// Passed unchanged to every cFileSystem call in this form; the form never opens or assigns
		/// it itself.
		/// </summary>
		public System.Data.OleDb.OleDbConnection Con;

		private System.ComponentModel.IContainer components;
		private TextBox textBox1;
		private cListView lstFiles;
		private Button cmdPlay;
		private Button cmdLocate;
		private Button cmdCancel;
		private Label label1;
		private Button cmdLocateOnly;
		private Button cmdPlayOnly;
		private StatusStrip statusStrip1;
		private ToolStripStatusLabel lbMatch;
		/// <summary>
		/// Created in the constructor and holds SortColumn and Order. FindTrack detaches it while
		/// filling the list and reattaches it in its finally block.
		/// </summary>
		ListViewColumnSorter lvwColumnSorter;
		private Label label2;
		private Button cmdSearch;
		private Timer tmrEnabledStates;
		private ContextMenuStrip ctxFiles;
		private ToolStripMenuItem addToPlaylistToolStripMenuItem;
		private ToolStripMenuItem menuContextPlaylists;
		private ToolStripSeparator toolStripMenuItem1;
		private ToolStripMenuItem locateFileToolStripMenuItem;
		private ToolStripSeparator toolStripMenuItem2;
		private ToolStripMenuItem copyToToolStripMenuItem;
		private ToolStripMenuItem pickFolderToolStripMenuItem;
		private ToolStripSeparator toolStripMenuItem3;
		private ToolStripMenuItem mnuCopyTo;
		private Button cmdPartyAdd;
		private Label label3;
		private Label label4;
		/// <summary>
		/// The text of the last search that ran, compared without case so a repeat search is
		/// skipped; null lets the next search always run.
		/// </summary>
		string LastSearchString;

		public frmFindTrack() {
			InitializeComponent();
			this.lvwColumnSorter = new ListViewColumnSorter();
			this.lstFiles.ListViewItemSorter = lvwColumnSorter;
		}

		/// <summary>
		/// Enter runs the search. Down moves into the list and selects the first row, which pairs
		/// with lstFiles_KeyDown, where Up on the first row returns focus here.
		/// </summary>
		private void textBox1_KeyDown(object sender, KeyEventArgs e) {
			if (e.KeyCode == Keys.Enter) {
				this.FindTrack(textBox1.Text);
				return;
			}
			if (e.KeyCode == Keys.Down && this.lstFiles.Items.Count > 0) {
				this.lstFiles.Items[0].Selected = true;
				this.lstFiles.Items[0].EnsureVisible();
				this.lstFiles.Focus();
			}
		}

		/// <summary>
		/// Every caller passes textBox1.Text, so the query below, which reads the box directly,
		/// uses the same text. Example: searching "Bad" right after "bad" returns at once without
		/// touching the list or the database.
		/// </summary>
		private void FindTrack(string TrackName) {
			if (this.LastSearchString != null) {
				if (this.LastSearchString.ToLower() == TrackName.ToLower()) {
					return;
				}
			}
			((frmMain)this.Owner).LastFindTrack = TrackName;
			this.LastSearchString = TrackName;
			Cursor = Cursors.WaitCursor;
			// Lets the wait cursor appear before the blocking query runs.
			Application.DoEvents();
			this.lstFiles.Items.Clear();
			// Buttons stay off until the next timer tick re-enables them when exactly one row is
			// selected.
			SetButtonStates(false);
			try {
				this.lstFiles.BeginUpdate();
				// With no sorter attached, adding each row does not sort the list; the finally
				// block restores the sorter and sorts once.
				this.lstFiles.ListViewItemSorter = null;
				cFileSystem objFileSystem = new cFileSystem();
				List<PRINODOR.cFile> files = objFileSystem.GetDBFilesWithFilter(textBox1.Text, "attTrackNumber,attAlbum,attTitle", true, Con);
				int idx = 0;
				foreach (cFile objFile in files) {
					idx++;
					// Running number, 1-based and padded, so row 7 shows "0007" and text sorting
					// keeps the query order up to 9999.
					ListViewItem item = new ListViewItem(idx.ToString("0000"));
					// Padded to two digits, so track 3 becomes "03" and sorts before "10" as text.
					item.SubItems.Add(objFile.Attributes.TrackNumber.ToString("00"));
					item.SubItems.Add(objFile.Attributes.Title);
					item.SubItems.Add(objFile.Attributes.Album);
					item.SubItems.Add(objFile.Attributes.Artist);
					item.SubItems.Add(objFile.Attributes.Genre);
					item.SubItems.Add(objFile.Attributes.FormattedDuration);
					item.SubItems.Add(objFileSystem.ConvBytes(objFile.Attributes.DataSize));
					item.SubItems.Add(objFile.Attributes.Mode);
					item.SubItems.Add(objFile.Attributes.Layer);
					item.SubItems.Add(objFile.Attributes.BitRate);
					item.SubItems.Add(objFile.Attributes.Frequency);

					// Column 12 ("Source") holds the full path that the locate menu item opens.
					item.SubItems.Add(Path.Combine(objFile.FolderPath, objFile.FileName));
					item.ImageIndex = 0;
					// Example: "Music\Pop;track.mp3" splits into s[0] folder "Music\Pop" and s[1]
					// file "track.mp3".
					item.Tag = objFile.FolderPath + ";" + objFile.FileName;
					this.lstFiles.Items.Add(item);
				}
			} catch 
			{
				// Any failure leaves whatever rows were added before it; the finally block still
				// updates the count and restores sorting.
				// The failed text is forgotten, so the same search can be tried again.
				this.LastSearchString = null;
				MessageBox.Show("Error, please try again");
			} finally{
				// Counts whatever rows are in the list, including rows added before a failure.
				lbMatch.Text = this.lstFiles.Items.Count.ToString() + " tracks in list.";
				Cursor = Cursors.Default;
				this.lstFiles.ListViewItemSorter = this.lvwColumnSorter;
				this.lstFiles.EndUpdate();
				this.lstFiles.Sort();
			}
		}

		/// <summary>
		/// Acts only when exactly one row is selected. Both branches ask the owner to FindFile;
		/// playing then calls HandleFileSelect(true). The form closes when close is true, whether
		/// or not the file was found.
		/// </summary>
		private void FilePick(bool Locate, bool close) {
			if (this.lstFiles.SelectedItems.Count == 1) {

				string[] s = this.lstFiles.SelectedItems[0].Tag.ToString().Split(';');
				string FileName = s[1];
				string FolderPath = s[0];
				if (Locate) {

					bool blnFound = ((frmMain)this.Owner).FindFile(FileName, FolderPath);
					if (!blnFound) {
						MessageBox.Show("Internal error, file could not be located!");
					}
				} else {
					bool blnFound = ((frmMain)this.Owner).FindFile(FileName, FolderPath);
					
					if (!blnFound) {
						MessageBox.Show("Internal error, file could not be located!");
					} else {
						((frmMain)this.Owner).HandleFileSelect(true);
					}
				}
				if (close) {
					this.Close();
				}
			}
		}

		/// <summary>
		/// Party mode is read once here; the column order below must match the SubItems order in
		/// FindTrack, since index 2 (Title) and 12 (Source) are read by position elsewhere.
		/// </summary>
		private void frmFindTrack_Load(object sender, EventArgs e) {
			if (((frmMain)this.Owner).Settings.PartyMode) {
				this.lstFiles.ContextMenuStrip = null;
				this.cmdPartyAdd.Visible = true;
				this.lstFiles.MultiSelect = false;
				
			}
			this.textBox1.Text = ((frmMain)this.Owner).LastFindTrack;

			this.lstFiles.SmallImageList = ((frmMain)this.Owner).lstFileIconsSmall;
			this.lstFiles.Columns.Add("No", 50);
			this.lstFiles.Columns.Add("TN", 50);
			this.lstFiles.Columns.Add("Title", 200);
			this.lstFiles.Columns.Add("Album");
			this.lstFiles.Columns.Add("Artist");
			this.lstFiles.Columns.Add("Genre");
			this.lstFiles.Columns.Add("Duration");
			this.lstFiles.Columns.Add("Size");
			this.lstFiles.Columns.Add("Mode");
			this.lstFiles.Columns.Add("Layer");
			this.lstFiles.Columns.Add("BitRate");
			this.lstFiles.Columns.Add("Freq");
			this.lstFiles.Columns.Add("Source");

			// Starts sorted by the TN column ascending, with arrow image 8, the same image
			// ColumnClick uses for ascending.
			this.lvwColumnSorter.SortColumn = 1;
			this.lvwColumnSorter.Order = SortOrder.Ascending;
			this.lstFiles.Columns[1].ImageIndex = 8;


		}

		private void cmdLocate_Click(object sender, EventArgs e) {
			this.FilePick(true, true);
		}

		private void cmdPlay_Click(object sender, EventArgs e) {
			this.FilePick(false, true);
		}


		private void cmdCancel_Click(object sender, EventArgs e) {
			this.Close();
		}

		/// <summary>
		/// Up on the first selected row sends focus back to the box, and suppressing the key keeps
		/// the list from handling it. Return in party mode closes the form only if the track was
		/// added; otherwise it plays the track and leaves the form open.
		/// </summary>
		private void lstFiles_KeyDown(object sender, KeyEventArgs e) {
			if (e.KeyCode == Keys.Up) {
				if (this.lstFiles.Items.Count > 0) {
					if (this.lstFiles.Items[0].Selected) {
						e.SuppressKeyPress = true;
						this.textBox1.Focus();
						return;
					}
				}

			} else if (e.KeyCode == Keys.Return) {
				e.SuppressKeyPress = true;
				if (((frmMain)this.Owner).Settings.PartyMode) {
					if (AddFileToPartyList()) {
						this.Close();
					}
					return;
				} else {
					FilePick(false, false);
				}
			}
		}

		private void textBox1_Enter(object sender, EventArgs e) {
			textBox1.SelectAll();
		}

		private void cmdLocateOnly_Click(object sender, EventArgs e) {
			FilePick(true, false);
		}

		private void cmdPlayOnly_Click(object sender, EventArgs e) {
			FilePick(false, false);
		}

		/// <summary>
		/// Unlike Enter, a double-click in party mode leaves the form open even after a successful
		/// add.
		/// </summary>
		private void lstFiles_DoubleClick(object sender, EventArgs e) {
			if (((frmMain)this.Owner).Settings.PartyMode) {
				AddFileToPartyList();
			} else {
				FilePick(false, false);
			}
		}

		/// <summary>
		/// In party mode all four buttons stay disabled whatever is passed in.
		/// </summary>
		private void SetButtonStates(bool enabled) {
			if (((frmMain)this.Owner).Settings.PartyMode) {
				this.cmdLocate.Enabled = false;
				this.cmdLocateOnly.Enabled = false;
				this.cmdPlay.Enabled = false;
				this.cmdPlayOnly.Enabled = false;
				return;
			}
			this.cmdLocate.Enabled = enabled;
			this.cmdLocateOnly.Enabled = enabled;
			this.cmdPlay.Enabled = enabled;
			this.cmdPlayOnly.Enabled = enabled;
		}

		private void cmdSearch_Click(object sender, EventArgs e) {
			this.FindTrack(textBox1.Text);
		}


		/// <summary>
		/// Character 13 is the Enter key; marking it handled stops the text box from processing it
		/// after KeyDown has already run the search.
		/// </summary>
		private void textBox1_KeyPress(object sender, KeyPressEventArgs e) {
			if (e.KeyChar == 13) {
				e.Handled = true;
			}
		}

		/// <summary>
		/// Exactly one selected row is required, the same condition FilePick checks.
		/// </summary>
		private void tmrEnabledStates_Tick(object sender, EventArgs e) {
			SetButtonStates(this.lstFiles.SelectedItems.Count == 1);
		}

		/// <summary>
		/// With no selection, the context menu is disabled. A right-click rebuilds the playlist
		/// submenu from the database each time. The first item is tagged -1, a separator appears
		/// only when playlists exist, and each playlist item is tagged with its PlaylistID for
		/// AddTrackToPlaylist.
		/// </summary>
		private void lstFiles_MouseUp(object sender, MouseEventArgs e) {
			if (this.lstFiles.SelectedItems.Count == 0) {
				this.ctxFiles.Enabled = false ;
				return;
			}
			this.ctxFiles.Enabled = true;
			if (e.Button == MouseButtons.Right) {
				this.addToPlaylistToolStripMenuItem.DropDownItems.Clear();
				cFileSystem objFileSystem = new cFileSystem();
				List<cPlaylist> objPlaylists = objFileSystem.GetPlaylists(Con);
				ToolStripItem t = this.addToPlaylistToolStripMenuItem.DropDownItems.Add("Add to new playlist...", null, new EventHandler(AddTrackToNewPlaylist));
				t.Tag = -1;
				if (objPlaylists.Count > 0) {
					this.addToPlaylistToolStripMenuItem.DropDownItems.Add("-");
				}
				foreach (cPlaylist objP in objPlaylists) {
					t = this.addToPlaylistToolStripMenuItem.DropDownItems.Add(objP.PlaylistName, null, new EventHandler(AddTrackToPlaylist));
					t.Tag = objP.PlaylistID;
				}

			}
		}

		/// <summary>
		/// On OK, each selected row is added to the new playlist with track numbers 1, 2, 3… in
		/// selection order, and then the owner reloads its playlists. Cancel disposes the dialog
		/// and changes nothing.
		/// </summary>
		private void AddTrackToNewPlaylist(object Sender, EventArgs e) {
			frmPlaylists objfrmPlaylists = new frmPlaylists();
			cFileSystem objFileSystem = new cFileSystem();
			int newPlaylistID = -1;
			int trackNo = 0;
			DialogResult dlgResult = objfrmPlaylists.ShowDialog(this.Owner);
			if (dlgResult == DialogResult.OK) {
				newPlaylistID = objfrmPlaylists.NewPlaylistID;
			} else {
				objfrmPlaylists.Dispose();
				return;
			}
			objfrmPlaylists.Dispose();
			if (this.lstFiles.SelectedItems.Count > 0) {
				for (int i = 0; i < this.lstFiles.SelectedItems.Count; i++) {
					trackNo++;
					string folderPath = this.lstFiles.SelectedItems[i].Tag.ToString().Split(';')[0];
					string fileName = this.lstFiles.SelectedItems[i].Tag.ToString().Split(';')[1];

					objFileSystem.AddTrackToPlayList(newPlaylistID, fileName, folderPath, trackNo, Con);
				}
				((frmMain)this.Owner).LoadPlaylists();
			}
		}
		/// <summary>
		/// The target ID comes from the clicked menu item's Tag, set in lstFiles_MouseUp. Tracks
		/// are added with -1 as the track number, and then the owner reloads with that playlist ID.
		/// </summary>
		private void AddTrackToPlaylist(object Sender, EventArgs e) {

			if (this.lstFiles.SelectedItems.Count > 0) {
				ToolStripItem menuItem = (ToolStripItem)Sender;
				cFileSystem objFileSystem = new cFileSystem();
				for (int i = 0; i < this.lstFiles.SelectedItems.Count; i++) {
					string folderPath = this.lstFiles.SelectedItems[i].Tag.ToString().Split(';')[0];
					string fileName = this.lstFiles.SelectedItems[i].Tag.ToString().Split(';')[1];

					objFileSystem.AddTrackToPlayList((int)menuItem.Tag, fileName, folderPath, -1, Con);
				}
				((frmMain)this.Owner).LoadPlaylists((int)menuItem.Tag);

			}
		}

		/// <summary>
		/// Opens the Source path of each selected row. An exception stops the loop and shows its
		/// message; rows before it have already been opened.
		/// </summary>
		private void locateFileToolStripMenuItem_Click(object sender, EventArgs e) {
			try {
				for (int i = 0; i < this.lstFiles.SelectedItems.Count; i++) {
					((frmMain)this.Owner).OpenFileInExplorer(this.lstFiles.SelectedItems[i].SubItems[12].Text, false);
				}
			} catch (Exception ex) {
				MessageBox.Show(ex.Message);
			}

		}

		private void textBox1_TextChanged(object sender, EventArgs e) {
			// The window title follows the search text as it is typed.
			this.Text = textBox1.Text + " - Universal JukeBox - Find Track";
		}

		/// <summary>
		/// Refreshed each time the submenu opens: an empty CopyToFolder setting disables the copy
		/// item, and otherwise the item shows the folder.
		/// </summary>
		private void copyToToolStripMenuItem_DropDownOpening(object sender, EventArgs e) {
			if (((frmMain)this.Owner).Settings.CopyToFolder.Length == 0) {
				this.mnuCopyTo.Text = "Pick folder!";
				this.mnuCopyTo.Enabled = false;
				return;
			}
			this.mnuCopyTo.Text = ((frmMain)this.Owner).Settings.CopyToFolder;
			this.mnuCopyTo.Enabled = true;
		}

		private void mnuCopyTo_Click(object sender, EventArgs e) {
			CopySelectedFiles();
		}

		/// <summary>
		/// Builds two parallel arrays, so index i in both comes from the same selected row.
		/// </summary>
		private void CopySelectedFiles() {
			if (this.lstFiles.SelectedItems.Count == 0) {
				return;
			}
			string[] fileNames = new string[this.lstFiles.SelectedItems.Count];
			string[] folderPaths = new string[this.lstFiles.SelectedItems.Count];
			for (int i = 0; i < this.lstFiles.SelectedItems.Count; i++) {
				string[] s = ((string)this.lstFiles.SelectedItems[i].Tag).Split(';');
				fileNames[i] = s[1];
				folderPaths[i] = s[0];

			}
			((frmMain)this.Owner).CopySelectedFileToFolder(fileNames, folderPaths);
		}

		/// <summary>
		/// The chosen folder is saved in the owner's settings, and the copy runs at once; a
		/// cancelled dialog does nothing.
		/// </summary>
		private void pickFolderToolStripMenuItem_Click(object sender, EventArgs e) {
			FolderBrowserDialog fDlg = new FolderBrowserDialog();
			DialogResult dlgResult = fDlg.ShowDialog();
			if (dlgResult == DialogResult.OK) {
				((frmMain)this.Owner).Settings.CopyToFolder = fDlg.SelectedPath;
				CopySelectedFiles();
			}

		}

		private void frmFindTrack_KeyDown(object sender, KeyEventArgs e) {
		}

		/// <summary>
		/// Returns on an empty selection; AddFileToPartyList also refuses more than one selected
		/// row.
		/// </summary>
		private void cmdPartyAdd_Click(object sender, EventArgs e) {
			if (this.lstFiles.SelectedItems.Count == 0) {
				return;
			}
			AddFileToPartyList();
		}

		/// <summary>
		/// Returns true only when the single selected track was not yet in playlist 2 and has now
		/// been added. A duplicate shows a warning naming the track's title and returns false,
		/// which keeps the form open after Enter.
		/// </summary>
		private bool AddFileToPartyList() {
			if (this.lstFiles.SelectedItems.Count == 1) {
				cFileSystem objFileSystem = new cFileSystem();
				string folderPath = this.lstFiles.SelectedItems[0].Tag.ToString().Split(';')[0];
				string fileName = this.lstFiles.SelectedItems[0].Tag.ToString().Split(';')[1];
				if (!objFileSystem.PlaylistTrackExist(2, fileName, folderPath, -1, Con)) {
					objFileSystem.AddTrackToPlayList(2, fileName, folderPath, -1, Con);
					((frmMain)this.Owner).LoadPlaylists(2);
					return true;
				} else {
					MessageBox.Show("The track '" + this.lstFiles.SelectedItems[0].SubItems[2].Text + "' already exists in the list. A track can only be in the list once!", "Problems!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
			} else {
				return false;
			}


		}

		/// <summary>
		/// Example: clicking TN (column 1) while it is ascending gives image 9 and Descending
		/// order; clicking Title (column 2) then gives image 8, and column 2 sorts ascending.
		/// </summary>
		private void lstFiles_ColumnClick(object sender, ColumnClickEventArgs e) {
			// Remove the sort arrow from any other column
			for (int i = 0; i < this.lstFiles.Columns.Count; i++) {
				this.lstFiles.Columns[i].ImageIndex = -1;
			}
			// The arrow image follows the order set below: 9 (descending) when the same column
			// was ascending, otherwise 8.
			this.lstFiles.Columns[e.Column].ImageIndex = (e.Column == lvwColumnSorter.SortColumn && this.lvwColumnSorter.Order == SortOrder.Ascending) ? 9 : 8;


			// Determine what the last sort order was and change it.
			if (e.Column == lvwColumnSorter.SortColumn) {
				// Reverse the current sort direction for this column.
				if (lvwColumnSorter.Order == SortOrder.Ascending) {
					lvwColumnSorter.Order = SortOrder.Descending;
				} else {
					lvwColumnSorter.Order = SortOrder.Ascending;
				}
			} else {
				// Set the column number that is to be sorted; default to ascending.
				lvwColumnSorter.SortColumn = e.Column;
				lvwColumnSorter.Order = SortOrder.Ascending;
			}

			// Perform the sort with these new sort options.
			this.lstFiles.Sort();
		}

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The timer runs from creation at 250 ms. KeyPreview lets the form see keys first, and
		/// CancelButton makes Escape act as the Close button.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmFindTrack));
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.lstFiles = new PRINODOR.cListView();
			this.ctxFiles = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.addToPlaylistToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.menuContextPlaylists = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.locateFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
			this.copyToToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuCopyTo = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
			this.pickFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.cmdPlay = new System.Windows.Forms.Button();
			this.cmdLocate = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.cmdLocateOnly = new System.Windows.Forms.Button();
			this.cmdPlayOnly = new System.Windows.Forms.Button();
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.lbMatch = new System.Windows.Forms.ToolStripStatusLabel();
			this.label2 = new System.Windows.Forms.Label();
			this.cmdSearch = new System.Windows.Forms.Button();
			this.tmrEnabledStates = new System.Windows.Forms.Timer(this.components);
			this.cmdPartyAdd = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.ctxFiles.SuspendLayout();
			this.statusStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// textBox1
			// 
			this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.textBox1.Location = new System.Drawing.Point(12, 25);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(575, 20);
			this.textBox1.TabIndex = 0;
			this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
			this.textBox1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox1_KeyDown);
			this.textBox1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox1_KeyPress);
			this.textBox1.Enter += new System.EventHandler(this.textBox1_Enter);
			// 
			// lstFiles
			// 
			this.lstFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.lstFiles.ContextMenuStrip = this.ctxFiles;
			this.lstFiles.FullRowSelect = true;
			this.lstFiles.GridLines = true;
			this.lstFiles.HideSelection = false;
			this.lstFiles.Location = new System.Drawing.Point(12, 105);
			this.lstFiles.Name = "lstFiles";
			this.lstFiles.ShowGroups = false;
			this.lstFiles.Size = new System.Drawing.Size(640, 266);
			this.lstFiles.TabIndex = 1;
			this.lstFiles.UseCompatibleStateImageBehavior = false;
			this.lstFiles.View = System.Windows.Forms.View.Details;
			this.lstFiles.DoubleClick += new System.EventHandler(this.lstFiles_DoubleClick);
			this.lstFiles.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lstFiles_MouseUp);
			this.lstFiles.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lstFiles_ColumnClick);
			this.lstFiles.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lstFiles_KeyDown);
			// 
			// ctxFiles
			// 
			this.ctxFiles.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addToPlaylistToolStripMenuItem,
            this.toolStripMenuItem1,
            this.locateFileToolStripMenuItem,
            this.toolStripMenuItem2,
            this.copyToToolStripMenuItem});
			this.ctxFiles.Name = "contextMenuPlaylist";
			this.ctxFiles.Size = new System.Drawing.Size(198, 82);
			// 
			// addToPlaylistToolStripMenuItem
			// 
			this.addToPlaylistToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuContextPlaylists});
			this.addToPlaylistToolStripMenuItem.Image = global::PRINODOR.Properties.Resources.playlist_2;
			this.addToPlaylistToolStripMenuItem.Name = "addToPlaylistToolStripMenuItem";
			this.addToPlaylistToolStripMenuItem.Size = new System.Drawing.Size(197, 22);
			this.addToPlaylistToolStripMenuItem.Text = "Add to playlist";
			// 
			// menuContextPlaylists
			// 
			this.menuContextPlaylists.Name = "menuContextPlaylists";
			this.menuContextPlaylists.Size = new System.Drawing.Size(111, 22);
			this.menuContextPlaylists.Text = "Playlist";
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			this.toolStripMenuItem1.Size = new System.Drawing.Size(194, 6);
			// 
			// locateFileToolStripMenuItem
			// 
			this.locateFileToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("locateFileToolStripMenuItem.Image")));
			this.locateFileToolStripMenuItem.Name = "locateFileToolStripMenuItem";
			this.locateFileToolStripMenuItem.Size = new System.Drawing.Size(197, 22);
			this.locateFileToolStripMenuItem.Text = "Locate File in Explorer...";
			this.locateFileToolStripMenuItem.Click += new System.EventHandler(this.locateFileToolStripMenuItem_Click);
			// 
			// toolStripMenuItem2
			// 
			this.toolStripMenuItem2.Name = "toolStripMenuItem2";
			this.toolStripMenuItem2.Size = new System.Drawing.Size(194, 6);
			// 
			// copyToToolStripMenuItem
			// 
			this.copyToToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuCopyTo,
            this.toolStripMenuItem3,
            this.pickFolderToolStripMenuItem});
			this.copyToToolStripMenuItem.Image = global::PRINODOR.Properties.Resources.copy;
			this.copyToToolStripMenuItem.Name = "copyToToolStripMenuItem";
			this.copyToToolStripMenuItem.Size = new System.Drawing.Size(197, 22);
			this.copyToToolStripMenuItem.Text = "Copy To";
			this.copyToToolStripMenuItem.DropDownOpening += new System.EventHandler(this.copyToToolStripMenuItem_DropDownOpening);
			// 
			// mnuCopyTo
			// 
			this.mnuCopyTo.Image = global::PRINODOR.Properties.Resources.copy;
			this.mnuCopyTo.Name = "mnuCopyTo";
			this.mnuCopyTo.Size = new System.Drawing.Size(141, 22);
			this.mnuCopyTo.Text = "Pick Folder!";
			this.mnuCopyTo.Click += new System.EventHandler(this.mnuCopyTo_Click);
			// 
			// toolStripMenuItem3
			// 
			this.toolStripMenuItem3.Name = "toolStripMenuItem3";
			this.toolStripMenuItem3.Size = new System.Drawing.Size(138, 6);
			// 
			// pickFolderToolStripMenuItem
			// 
			this.pickFolderToolStripMenuItem.Image = global::PRINODOR.Properties.Resources.folder;
			this.pickFolderToolStripMenuItem.Name = "pickFolderToolStripMenuItem";
			this.pickFolderToolStripMenuItem.Size = new System.Drawing.Size(141, 22);
			this.pickFolderToolStripMenuItem.Text = "Pick Folder...";
			this.pickFolderToolStripMenuItem.Click += new System.EventHandler(this.pickFolderToolStripMenuItem_Click);
			// 
			// cmdPlay
			// 
			this.cmdPlay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdPlay.Enabled = false;
			this.cmdPlay.Location = new System.Drawing.Point(440, 377);
			this.cmdPlay.Name = "cmdPlay";
			this.cmdPlay.Size = new System.Drawing.Size(103, 23);
			this.cmdPlay.TabIndex = 2;
			this.cmdPlay.Text = "Play and Close";
			this.cmdPlay.UseVisualStyleBackColor = true;
			this.cmdPlay.Click += new System.EventHandler(this.cmdPlay_Click);
			// 
			// cmdLocate
			// 
			this.cmdLocate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdLocate.Enabled = false;
			this.cmdLocate.Location = new System.Drawing.Point(331, 377);
			this.cmdLocate.Name = "cmdLocate";
			this.cmdLocate.Size = new System.Drawing.Size(103, 23);
			this.cmdLocate.TabIndex = 3;
			this.cmdLocate.Text = "Locate and Close";
			this.cmdLocate.UseVisualStyleBackColor = true;
			this.cmdLocate.Click += new System.EventHandler(this.cmdLocate_Click);
			// 
			// cmdCancel
			// 
			this.cmdCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdCancel.Location = new System.Drawing.Point(549, 377);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(103, 23);
			this.cmdCancel.TabIndex = 4;
			this.cmdCancel.Text = "Close";
			this.cmdCancel.UseVisualStyleBackColor = true;
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.Location = new System.Drawing.Point(9, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(118, 13);
			this.label1.TabIndex = 5;
			this.label1.Text = "Enter search string:";
			// 
			// cmdLocateOnly
			// 
			this.cmdLocateOnly.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdLocateOnly.Enabled = false;
			this.cmdLocateOnly.Location = new System.Drawing.Point(222, 377);
			this.cmdLocateOnly.Name = "cmdLocateOnly";
			this.cmdLocateOnly.Size = new System.Drawing.Size(103, 23);
			this.cmdLocateOnly.TabIndex = 6;
			this.cmdLocateOnly.Text = "Locate";
			this.cmdLocateOnly.UseVisualStyleBackColor = true;
			this.cmdLocateOnly.Click += new System.EventHandler(this.cmdLocateOnly_Click);
			// 
			// cmdPlayOnly
			// 
			this.cmdPlayOnly.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdPlayOnly.Enabled = false;
			this.cmdPlayOnly.Location = new System.Drawing.Point(113, 377);
			this.cmdPlayOnly.Name = "cmdPlayOnly";
			this.cmdPlayOnly.Size = new System.Drawing.Size(103, 23);
			this.cmdPlayOnly.TabIndex = 7;
			this.cmdPlayOnly.Text = "Play";
			this.cmdPlayOnly.UseVisualStyleBackColor = true;
			this.cmdPlayOnly.Click += new System.EventHandler(this.cmdPlayOnly_Click);
			// 
			// statusStrip1
			// 
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lbMatch});
			this.statusStrip1.Location = new System.Drawing.Point(0, 413);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new System.Drawing.Size(664, 22);
			this.statusStrip1.TabIndex = 9;
			this.statusStrip1.Text = "statusStrip1";
			// 
			// lbMatch
			// 
			this.lbMatch.Name = "lbMatch";
			this.lbMatch.Size = new System.Drawing.Size(649, 17);
			this.lbMatch.Spring = true;
			this.lbMatch.Text = "0 tracks in list.";
			this.lbMatch.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label2.Location = new System.Drawing.Point(9, 89);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(80, 13);
			this.label2.TabIndex = 10;
			this.label2.Text = "Select track:";
			// 
			// cmdSearch
			// 
			this.cmdSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdSearch.Location = new System.Drawing.Point(593, 25);
			this.cmdSearch.Name = "cmdSearch";
			this.cmdSearch.Size = new System.Drawing.Size(59, 20);
			this.cmdSearch.TabIndex = 11;
			this.cmdSearch.Text = "Search";
			this.cmdSearch.UseVisualStyleBackColor = true;
			this.cmdSearch.Click += new System.EventHandler(this.cmdSearch_Click);
			// 
			// tmrEnabledStates
			// 
			this.tmrEnabledStates.Enabled = true;
			this.tmrEnabledStates.Interval = 250;
			this.tmrEnabledStates.Tick += new System.EventHandler(this.tmrEnabledStates_Tick);
			// 
			// cmdPartyAdd
			// 
			this.cmdPartyAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.cmdPartyAdd.Location = new System.Drawing.Point(12, 377);
			this.cmdPartyAdd.Name = "cmdPartyAdd";
			this.cmdPartyAdd.Size = new System.Drawing.Size(103, 23);
			this.cmdPartyAdd.TabIndex = 12;
			this.cmdPartyAdd.Text = "Add to playlist";
			this.cmdPartyAdd.UseVisualStyleBackColor = true;
			this.cmdPartyAdd.Visible = false;
			this.cmdPartyAdd.Click += new System.EventHandler(this.cmdPartyAdd_Click);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(12, 48);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(492, 13);
			this.label3.TabIndex = 13;
			this.label3.Text = "You may use , to separate several search words. Each word can be prefixed with + " +
				"or - for (and, or Not)";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(12, 61);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(168, 13);
			this.label4.TabIndex = 14;
			this.label4.Text = "Example: +michael,+jackson, -bad";
			// 
			// frmFindTrack
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cmdCancel;
			this.ClientSize = new System.Drawing.Size(664, 435);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.cmdPartyAdd);
			this.Controls.Add(this.cmdSearch);
			this.Controls.Add(this.statusStrip1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.cmdPlayOnly);
			this.Controls.Add(this.cmdLocateOnly);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.cmdLocate);
			this.Controls.Add(this.cmdPlay);
			this.Controls.Add(this.lstFiles);
			this.Controls.Add(this.textBox1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.MinimumSize = new System.Drawing.Size(680, 298);
			this.Name = "frmFindTrack";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Universal JukeBox - Find Track";
			this.Load += new System.EventHandler(this.frmFindTrack_Load);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmFindTrack_KeyDown);
			this.ctxFiles.ResumeLayout(false);
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

	}
}
