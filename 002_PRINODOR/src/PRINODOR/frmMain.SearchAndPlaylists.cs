/*
 * Runs the main window's search, playlist, file-list, context-menu, play-mode, database and tray
 * actions. Rows in lstFiles carry a semicolon-separated Tag: fields 0 and 1 are the folder path
 * and file name, and fields 2 and 3 are numbers passed to the playlist-track database calls. The
 * context-menu Opening and MouseUp handlers rebuild "add to playlist" submenus each time, storing
 * each playlist ID in the menu item's Tag. The click handlers cast that Tag back to an int to pick
 * the target playlist. Each database action creates a new cFileSystem, passes it the shared
 * connection Con, and then refreshes the lists through LoadPlaylists.
 */
namespace PRINODOR
{
    using System;
    using System.IO;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Collections;
    using System.Media;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Collections.Generic;
    using vbAccelerator.Components.HotKey;
    using System.Security.Permissions;
    using Microsoft.Win32;
    using System.Xml.XPath;
    using System.Xml.Serialization;
    using System.Security;

    public partial class frmMain : HotKeyForm
    {
        #region "Search"

        /// <summary>
        /// Selects and scrolls to the first row whose title contains SearchFor, ignoring case; an
        /// empty SearchFor opens the search dialog prefilled with the last text. The scan runs
        /// forward only and does not wrap, so a match above the start row is reported as "Not
        /// found!".
        /// </summary>
        private void Find(string SearchFor)
        {
            // continueAfterSelection is true when the caller passed a search text. The search then
            // continues after the selected row. When the text comes from the dialog, it is false
            // and the search restarts at the top.
            bool continueAfterSelection = true;
            frmSearchString ss;

            if (SearchFor.Length == 0)
            {
                continueAfterSelection = false;

                ss = new frmSearchString();

                // The dialog starts with the previous search text, and OK stores the new text in
                // OldSearchString for the next search.
                ss.SearchString = this.OldSearchString;
                ss.ShowDialog(this);
                if (ss.DialogResult == DialogResult.OK)
                {
                    this.OldSearchString = ss.SearchString;
                    SearchFor = this.OldSearchString;
                }
                else
                {
                    // Cancel ends the search without a message.
                    return;
                }
            }

            // Party mode searches lstPartyMode and normal mode searches lstFiles; the two blocks
            // differ only in the list and in the title column.
            if (Settings.PartyMode)
            {
                #region "Party mode"

                if (lstPartyMode.Items.Count == 0)
                {
                    MessageBox.Show("Not found!", "Search", MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation);
                    return;
                }

                int startIndex;

                // Example: with row 3 selected the scan starts at row 4. With no row or several
                // rows selected, it starts at row 0, because the first item's Index is always 0.
                if (continueAfterSelection)
                {
                    if (lstPartyMode.SelectedItems.Count == 1)
                    {
                        startIndex = lstPartyMode.SelectedItems[0].Index + 1;
                    }
                    else
                    {
                        startIndex = lstPartyMode.Items[0].Index;
                    }
                }
                else
                {
                    startIndex = 0;
                }

                for (int i = startIndex; i < lstPartyMode.Items.Count; i++)
                {
                    if (lstPartyMode.Items[i].SubItems[1].Text.ToLower().IndexOf(SearchFor.ToLower()) > -1)
                    {
                        // The old selection is cleared so that the match becomes the only selected
                        // row, which then sets the starting point for the next continued search.
                        lstPartyMode.SelectedItems.Clear();
                        lstPartyMode.Items[i].Selected = true;
                        lstPartyMode.Items[i].EnsureVisible();

                        return;
                    }
                }

                MessageBox.Show("Not found!", "Search", MessageBoxButtons.OK,
                MessageBoxIcon.Exclamation);
                #endregion
            }
            else
            {
                #region "Normal mode"
                // An empty list gives the same "Not found!" message as a search with no match.
                if (lstFiles.Items.Count == 0)
                {
                    MessageBox.Show("Not found!", "Search", MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation);
                    return;
                }


                int startIndex;

                if (continueAfterSelection)
                {
                    // A single selected row moves the start to the row after it, so repeated calls
                    // step through the matches. Otherwise the scan begins at the top.
                    if (lstFiles.SelectedItems.Count == 1)
                    {
                        startIndex = lstFiles.SelectedItems[0].Index + 1;
                    }
                    else
                    {
                        startIndex = lstFiles.Items[0].Index;
                    }
                }
                else
                {
                    startIndex = 0;
                }

                for (int i = startIndex; i < lstFiles.Items.Count; i++)
                {
                    // Case-insensitive substring match on the title, which is column 0 here
                    // (column 1 holds the row number; party mode has the title in column 1).
                    if (lstFiles.Items[i].SubItems[0].Text.ToLower().IndexOf(SearchFor.ToLower()) > -1)
                    {
                        lstFiles.SelectedItems.Clear();
                        lstFiles.Items[i].Selected = true;
                        lstFiles.Items[i].EnsureVisible();

                        return;
                    }
                }

                MessageBox.Show("Not found!", "Search", MessageBoxButtons.OK,
                MessageBoxIcon.Exclamation);
                #endregion
            }
        }

        #endregion
        #region "Misc"


        #region "Copy track to..."


        /// <summary>
        /// Copies the file last played into the configured copy folder, showing a one-item progress
        /// window while the copy runs. It does nothing when either setting is an empty string.
        /// </summary>
        public void CopyPlayingFile()
        {
            if (Settings.CopyToFolder.Length == 0)
            {
                return;
            }

            if (Settings.LastFilePath.Length == 0)
            {
                return;
            }

            frmCopyFile f = new frmCopyFile();
            f.lbCaption.Text = "Copying file...";
            f.lbCurProgress.Text = "...";
            f.lbOverallProgress.Text = "...";
            f.lbOverallProgress.Text = "1 / 1";
            f.ProgressBar1(1, 1);
            f.Show(this);
            // DoEvents lets the progress window paint before the copy call blocks the UI thread.
            Application.DoEvents();

            // The progress form is passed by reference so that CopyFileTo can update its labels
            // and bar during the copy.
            this.CopyFileTo(Settings.LastFilePath, Settings.CopyToFolder, frmMain.m_FileCopy_BufferSize, ref f, false);

            // The form is closed and disposed after the copy returns, whatever its result.
            f.Close();
            f.Dispose();
        }
        #endregion
        #endregion

        private void lstFiles_MouseUp(object sender, MouseEventArgs e)
        {
        }


        #region "System Folder Event Handlers"


        #region "AddSystemFolderToNewPlaylist()"
        /// <summary>
        /// Creates a playlist through the playlist dialog and fills it with the files of the first
        /// selected system folder. The folder is looked up in the database by the key stored in
        /// that row's Tag.
        /// </summary>
        private void AddSystemFolderToNewPlaylist(object Sender, System.EventArgs e)
        {
            frmPlaylists frmPlaylists1 = new frmPlaylists();
            cFileSystem myFunctions = new cFileSystem();
            int newID = -1;
            // The new playlist's ID is read before the dialog is disposed. Any result other than
            // OK ends the handler without adding tracks.
            DialogResult r = frmPlaylists1.ShowDialog(this);
            if (r == DialogResult.OK)
            {
                newID = frmPlaylists1.NewPlaylistID;
            }
            else
            {
                frmPlaylists1.Dispose();
                return;
            }

            frmPlaylists1.Dispose();

            cFolder myFolder = myFunctions.GetDBFolder((string)this.lstSystemFolders.SelectedItems[0].Tag, this.Con);

            // If the folder is not in the database or has no files, the handler returns before
            // LoadPlaylists, so the playlist list is not refreshed.
            if (myFolder == null)
            {
                return;
            }

            // Files are added in the order set by m_FileListSort, which is the same order the file
            // list uses.
            List<cFile> myFiles = myFolder.GetDBFiles(this.m_FileListSort, false, this.Con);
            if (myFiles.Count == 0)
            {
                return;
            }

            int TrackCounter = 0;
            foreach (cFile myFile in myFiles)
            {
                // Track numbers start at 1 and follow the file order, so three files get 1, 2 and
                // 3.
                TrackCounter++;

                myFunctions.AddTrackToPlayList(newID, myFile.FileName, myFile.FolderPath, TrackCounter, this.Con);
            }

            LoadPlaylists();
        }


        #endregion
        #region "AddSystemFolderToPlaylist()"
        /// <summary>
        /// Adds every file of the selected system folder to an existing playlist. The playlist ID
        /// comes from the Tag of the clicked submenu item, which lstSystemFolders_MouseUp sets.
        /// </summary>
        private void AddSystemFolderToPlaylist(object Sender, System.EventArgs e)
        {
            cFileSystem myFunctions = new cFileSystem();

            cFolder myFolder = myFunctions.GetDBFolder((string)this.lstSystemFolders.SelectedItems[0].Tag, this.Con);

            if (myFolder == null)
            {
                return;
            }

            List<cFile> myFiles = myFolder.GetDBFiles(this.m_FileListSort, false, this.Con);
            if (myFiles.Count == 0)
            {
                return;
            }

            ToolStripItem cMenu = (ToolStripItem)Sender;
            foreach (cFile myFile in myFiles)
            {
                // Passes -1 as the track number, as the other calls that add to an existing
                // playlist also do.
                myFunctions.AddTrackToPlayList((int)cMenu.Tag, myFile.FileName, myFile.FolderPath, -1, this.Con);
            }

            // Reloads the playlists and passes the target ID to LoadPlaylists.
            LoadPlaylists((int)cMenu.Tag);
        }


        #endregion

        #endregion

        #region "PlayList File Event Handlers"
        #region "AddTrackToNewPlaylist()"
        /// <summary>
        /// Creates a playlist through the dialog and adds the selected file-list rows to it,
        /// numbering them 1, 2, 3 in selection order.
        /// </summary>
        public void AddTrackToNewPlaylist(object Sender, System.EventArgs e)
        {
            frmPlaylists frmPlaylists1 = new frmPlaylists();
            cFileSystem myFunctions = new cFileSystem();
            int trackNo = 0;
            int newID = -1;
            DialogResult r = frmPlaylists1.ShowDialog(this);
            if (r == DialogResult.OK)
            {
                newID = frmPlaylists1.NewPlaylistID;
            }
            else
            {
                frmPlaylists1.Dispose();
                return;
            }

            frmPlaylists1.Dispose();

            if (this.lstFiles.SelectedItems.Count > 0)
            {

                for (int i = 0; i < this.lstFiles.SelectedItems.Count; i++)
                {
                    trackNo++;
                    // The Tag is split twice: field 0 gives the folder path and field 1 the file
                    // name.
                    string FolderPath = this.lstFiles.SelectedItems[i].Tag.ToString().Split(';')[0];
                    string FileName = this.lstFiles.SelectedItems[i].Tag.ToString().Split(';')[1];

                    myFunctions.AddTrackToPlayList(newID, FileName, FolderPath, trackNo, this.Con);
                }

                // The playlists are reloaded only when at least one row was selected. The playlist
                // itself has already been created by the dialog.
                LoadPlaylists();
            }
        }


        /// <summary>
        /// Creates a playlist named PlaylistName and adds full file paths to it in list order.
        /// AutoRenameConflict is passed to AddPlaylist, which returns the new playlist's ID.
        /// </summary>
        public void AddTracksToNewPlaylist(string PlaylistName, ArrayList Paths, bool AutoRenameConflict)
        {
            cFileSystem myFunctions = new cFileSystem();
            int trackNo = 0;

            int newID = myFunctions.AddPlaylist(PlaylistName, AutoRenameConflict, this.Con);


            if (Paths.Count > 0)
            {
                for (int i = 0; i < Paths.Count; i++)
                {
                    trackNo++;
                    // Each full path is split into directory and file name, so "C:\Music\a.mp3"
                    // becomes folder "C:\Music" and file "a.mp3".
                    string FolderPath = Path.GetDirectoryName((string)Paths[i]);
                    string FileName = Path.GetFileName((string)Paths[i]);
                    myFunctions.AddTrackToPlayList(newID, FileName, FolderPath, trackNo, this.Con);
                }

                // With an empty Paths list the playlist is still created, but the playlist list is
                // not reloaded.
                LoadPlaylists();
            }
        }

        #endregion
        #region "AddTrackToPlaylist()"
        /// <summary>
        /// Appends the selected file-list rows to the playlist whose ID is stored in the clicked
        /// submenu item's Tag; that Tag is set in ctxFiles_Opening.
        /// </summary>
        public void AddTrackToPlaylist(object Sender, System.EventArgs e)
        {
            if (this.lstFiles.SelectedItems.Count > 0)
            {
                ToolStripItem cMenu = (ToolStripItem)Sender;


                cFileSystem myFunctions = new cFileSystem();
                for (int i = 0; i < this.lstFiles.SelectedItems.Count; i++)
                {
                    string FolderPath = this.lstFiles.SelectedItems[i].Tag.ToString().Split(';')[0];
                    string FileName = this.lstFiles.SelectedItems[i].Tag.ToString().Split(';')[1];

                    myFunctions.AddTrackToPlayList((int)cMenu.Tag, FileName, FolderPath, -1, this.Con);

                }

                this.LoadPlaylists((int)cMenu.Tag);
            }
        }

        /// <summary>
        /// Adds the currently playing track to playlist 1 and gives an audible result: one sound
        /// when playing from playlist 1 itself, a beep when the track is added, and a buzzer when
        /// it is already there.
        /// </summary>
        public void AddPlayingTrackToDefaultPlaylist()
        {
            // While playing from playlist 1, the track is already in it, so only the sound is
            // played and nothing is written.
            if (Settings.PlayingFromPlaylist && Settings.LastPlaylistID == 1)
            {
                // Sound paths are relative, so they resolve against the current working directory.
                // As with the other cues, a sound failure is swallowed.
                try
                {
                    SoundPlayer player = new SoundPlayer(Path.Combine("sounds", "wav_tudtud.wav"));
                    player.Play();
                }
                catch 
                {
                }

                return;
            }

            cFileSystem myFunctions = new cFileSystem();

            // The presence check and the add both use the playing track's file and folder IDs, not
            // its paths. Checking first keeps the same track from being added to playlist 1 twice.
            if (myFunctions.TrackExistsInPlayList(1, this.Settings.LastFileID, this.Settings.LastFolderID, this.Con) == false)
            {
                myFunctions.AddTrackToPlayList(1, this.Settings.LastFileID, this.Settings.LastFolderID, -1, this.Con);
                // LoadPlaylists(1) refreshes the playlist list after the track is added.
                this.LoadPlaylists(1);

                try
                {
                    SoundPlayer player = new SoundPlayer(Path.Combine("sounds", "wav_beep.wav"));
                    player.Play();
                }
                catch 
                {
                }
            }
            else
            {
                try
                {
                    SoundPlayer player = new SoundPlayer(Path.Combine("sounds", "wav_buzzer.wav"));
                    player.Play();
                }
                catch 
                {
                }
            }

        }

        #endregion
        #endregion

        #region "Playlist Event Handlers"

        /// <summary>
        /// Reacts only when exactly one playlist is selected. It clears m_LastFolderID and the
        /// system-folder selection before loading, so the file list shows the playlist rather than
        /// a folder.
        /// </summary>
        private void lstPlayLists_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (lstPlayLists.SelectedItems.Count == 1)
            {
                this.m_LastFolderID = "";
                this.lstSystemFolders.SelectedItems.Clear();
                this.LoadSelectedPlaylist();
            }
        }
        /// <summary>
        /// Releasing Enter resets the flag, so the next press opens a playlist again.
        /// </summary>
        private void lstPlayLists_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Check if the key is the enter key.
            if (e.KeyCode == Keys.Return)
            {
                m_EnterIsDown = false;
            }
        }

        private void lstPlayLists_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Check if the key is the enter key.
            if (e.KeyCode == Keys.Return && !(m_EnterIsDown))
            {
                // m_EnterIsDown ignores key repeat until KeyUp.
                m_EnterIsDown = true;
                this.HandlePlaylistPick();
            }
        }

        /// <summary>
        /// A double-click opens the playlist the same way as Enter.
        /// </summary>
        private void lstPlayLists_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.HandlePlaylistPick();
        }


        /// <summary>
        /// Removes the selected rows of the open playlist from the database and from lstFiles, then
        /// reselects a row near where they were. It needs exactly one selected playlist.
        /// </summary>
        private void removeToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            int oldIndex = -1;
            if (this.lstFiles.SelectedItems.Count > 0 && this.lstPlayLists.SelectedItems.Count == 1)
            {
                cFileSystem myFunctions = new cFileSystem();
                // Each pass takes SelectedItems[0], because removing that row shrinks the
                // selection. The loop ends when the selection is empty.
                while (this.lstFiles.SelectedItems.Count > 0)
                {
                    string[] pathInfo = ((string)this.lstFiles.SelectedItems[0].Tag).Split(';');

                    // Tag field 3 and then field 2 are passed to the delete. On the first failure
                    // the handler stops, and rows already removed stay removed.
                    if (myFunctions.RemovePlaylistTrack(Convert.ToInt32(pathInfo[3]), Convert.ToInt32(pathInfo[2]), this.Con) == false)
                    {
                        MessageBox.Show("Unable to remove track from playlist!");
                        return;
                    }

                    // oldIndex ends as the index of the last removed row. Example: with rows 1 and
                    // 2 of five selected, both passes record 1, and the row originally at 3 is
                    // then selected.
                    oldIndex = this.lstFiles.SelectedItems[0].Index;
                    this.lstFiles.SelectedItems[0].Remove();
                }

                LoadPlaylists((int)this.lstPlayLists.SelectedItems[0].Tag);

                if (this.lstFiles.Items.Count > 0)
                {
                    // If the removed rows were at the end (rows 3 and 4 of five), oldIndex is 3
                    // but only indices 0 to 2 remain, so the last row is selected instead.
                    if (this.lstFiles.Items.Count - 1 >= oldIndex)
                    {
                        this.lstFiles.Items[oldIndex].Selected = true;
                        this.lstFiles.Items[oldIndex].EnsureVisible();
                    }
                    else if (this.lstFiles.Items.Count > 0)
                    {
                        this.lstFiles.Items[this.lstFiles.Items.Count - 1].Selected = true;
                        this.lstFiles.Items[this.lstFiles.Items.Count - 1].EnsureVisible();
                    }
                }
            }
        }

        #endregion

        #region "File list Event Handlers"
        /// <summary>
        /// Moves the selected rows to the row under the drop point, then renumbers every row and
        /// saves each row's new position to the database.
        /// </summary>
        private void lstFiles_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            // A drop needs a selection and a row under the pointer. A drop on empty space changes
            // nothing.
            if (this.lstFiles.SelectedItems.Count == 0)
            {
                return;
            }
            Point cp = this.lstFiles.PointToClient(new Point(e.X, e.Y));
            // Obtain the item that is located at the specified location of the mouse pointer.
            ListViewItem dragToItem = this.lstFiles.GetItemAt(cp.X, cp.Y);
            if (dragToItem == null)
            {
                return;
            }
            // Obtain the index of the item at the mouse pointer.
            int dragIndex = dragToItem.Index;
            // The selection is copied into an array first, because inserting and removing rows
            // changes SelectedItems during the loop.
            ListViewItem[] sel = new ListViewItem[this.lstFiles.SelectedItems.Count];

            for (int i = 0; i <= this.lstFiles.SelectedItems.Count - 1; i++)
            {
                sel[i] = this.lstFiles.SelectedItems[i];
            }

            for (int i = 0; i < sel.GetLength(0); i++)
            {
                // Obtain the ListViewItem to be dragged to the target location.
                ListViewItem dragItem = sel[i];
                int itemIndex = dragIndex;
                // Dropping a row onto itself returns from the whole handler, so no move and no
                // renumbering happen.
                if (itemIndex == dragItem.Index)
                {
                    return;
                }
                // When the dragged row is above the target, the copy goes in one place further
                // down. Removing the original then shifts it back onto the target. Example: row 2
                // dropped on row 5 is inserted at 6, and after the removal it sits at 5.
                if (dragItem.Index < itemIndex)
                {
                    itemIndex++;
                }
                else
                {
                    // When the dragged row is below the target, the i-th dragged row goes to
                    // dragIndex + i, so several dragged rows keep their order. Example: row 5
                    // dropped on row 2 is inserted at 2, and the original, now at 6, is removed.
                    itemIndex = dragIndex + i;
                }
                ListViewItem insertItem = (ListViewItem)dragItem.Clone();
                // Insert a copy of the dragged item at the target index..
                // A copy must be inserted before the original item is removed to preserve item index values.
                this.lstFiles.Items.Insert(itemIndex, insertItem);
                // Remove the original copy of the dragged item.
                this.lstFiles.Items.Remove(dragItem);
            }

            // Renumbering covers every row, not just the moved ones, so the numbers stay 1 to n
            // with no gaps.
            cFileSystem myFunctions = new cFileSystem();
            // After any move, every row's number column is renumbered from 1 with four digits (row
            // 0 becomes "0001"). Tag field 2 is written back as the new sort position, so the
            // database order matches the list.
            for (int i = 0; i < this.lstFiles.Items.Count; i++)
            {
                // Update the row number
                this.lstFiles.Items[i].SubItems[1].Text = (i + 1).ToString("0000");

                // Update DB!
                myFunctions.SetPlaylistTrackSortID(
                    Convert.ToInt32(((string)this.lstFiles.Items[i].Tag).Split(';')[2])
                    , i + 1, this.Con
                    );
            }

        }

        /// <summary>
        /// Offers a Move effect only when the dragged data includes the format of a ListView
        /// selected-items collection, which is what lstFiles_ItemDrag passes. For any other drag,
        /// Effect is left unchanged.
        /// </summary>
        private void lstFiles_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
        {
            for (int i = e.Data.GetFormats().Length - 1; i >= 0; i--)
            {
                if ((e.Data.GetFormats()[i].Equals("System.Windows.Forms.ListView+SelectedListViewItemCollection")))
                {
                    e.Effect = DragDropEffects.Move;
                }
            }
        }

        /// <summary>
        /// The live SelectedItems collection is the drag data, which is why lstFiles_DragDrop reads
        /// the moved rows from the list's selection and not from e.Data.
        /// </summary>
        private void lstFiles_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
        {
            // Set the drag cursor for the move operation.
            this.lstFiles.DoDragDrop(this.lstFiles.SelectedItems, DragDropEffects.Move);
        }
        #endregion

        private void picSpectrum_MouseDoubleClick(object sender, MouseEventArgs e)
        {
        }

        #region "File list context menu"

        /// <summary>
        /// Disables the file-list menu when no row is selected. Otherwise it rebuilds the "add to
        /// playlist" submenu from the database each time the menu opens, so newly created playlists
        /// appear.
        /// </summary>
        private void ctxFiles_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.lstFiles.SelectedItems.Count == 0)
            {
                this.ctxFiles.Enabled = false;
            }
            else
            {
                this.ctxFiles.Enabled = true;
                this.addToPlaylistToolStripMenuItem.DropDownItems.Clear();

                cFileSystem myFunctions = new cFileSystem();
                ToolStripItem cMenu;

                List<cPlaylist> Playlists = myFunctions.GetPlaylists(this.Con, true);

                // The "new playlist" entry is given Tag -1 and calls AddTrackToNewPlaylist; the
                // Tag of each existing playlist's entry holds its PlaylistID for
                // AddTrackToPlaylist.
                cMenu = this.addToPlaylistToolStripMenuItem.DropDownItems.Add("Add to new playlist...", null, new System.EventHandler(AddTrackToNewPlaylist));
                cMenu.Image = Properties.Resources.playlist_new;
                cMenu.Tag = -1;

                // The separator is added only when at least one playlist follows it.
                if (Playlists.Count > 0)
                    this.addToPlaylistToolStripMenuItem.DropDownItems.Add("-");

                foreach (cPlaylist p in Playlists)
                {
                    cMenu = this.addToPlaylistToolStripMenuItem.DropDownItems.Add(p.PlaylistName, null, new System.EventHandler(AddTrackToPlaylist));
                    cMenu.Image = Properties.Resources.playlist_2;
                    cMenu.Tag = p.PlaylistID;
                }
            }

            // Remove is enabled only when exactly one playlist is selected, the same condition
            // removeToolStripMenuItem_Click checks before it does anything.
            this.removeToolStripMenuItem.Enabled = this.lstPlayLists.SelectedItems.Count == 1;
        }

        /// <summary>
        /// Opens the playlist dialog and, after OK, reloads the playlists. The ID of the playlist
        /// selected beforehand is remembered so that it can be reselected.
        /// </summary>
        private void addNewPlaylistToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            int oldID = -1;

            frmPlaylists frmPlaylists1 = new frmPlaylists();

            if (this.lstPlayLists.SelectedItems.Count > 0)
            {
                oldID = (int)this.lstPlayLists.SelectedItems[0].Tag;
            }

            // The result is read before Dispose, because the form cannot be used after it is
            // disposed.
            frmPlaylists1.ShowDialog(this);
            DialogResult r = frmPlaylists1.DialogResult;
            frmPlaylists1.Dispose();

            if (r == DialogResult.OK)
            {
                this.LoadPlaylists();
                // The earlier selection is restored only while playing from a playlist.
                // Reselecting raises lstPlayLists_SelectedIndexChanged, which loads that playlist.
                if (this.Settings.PlayingFromPlaylist)
                {
                    for (int i = 0; i < lstPlayLists.Items.Count; i++)
                    {
                        if ((int)this.lstPlayLists.Items[i].Tag == oldID)
                        {
                            this.lstPlayLists.Items[i].Selected = true;
                            this.lstPlayLists.Items[i].EnsureVisible();
                            return;
                        }
                    }
                }
            }
        }

        private void ctxPlaylist_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.lstPlayLists.SelectedItems.Count > 0)
            {
                // Playlists with ID 1 and 2 can never be deleted. The other three actions need
                // only that some playlist is selected.
                this.deletePlaylistToolStripMenuItem.Enabled = (((int)this.lstPlayLists.SelectedItems[0].Tag) != 1 && ((int)this.lstPlayLists.SelectedItems[0].Tag != 2));
                this.copyToToolStripMenuItem2.Enabled = true;
                this.mnuPlaylistGenerateImportFile.Enabled = true;
                this.writeToCDRomToolStripMenuItem.Enabled = true;
            }
            else
            {
                this.deletePlaylistToolStripMenuItem.Enabled = false;
                this.copyToToolStripMenuItem2.Enabled = false;
                this.mnuPlaylistGenerateImportFile.Enabled = false;
                this.writeToCDRomToolStripMenuItem.Enabled = false;
            }
        }
        #endregion

        #region "System folder context menu"

        /// <summary>
        /// Builds the system-folder "add to playlist" submenu when the right button is released
        /// over a selected folder. With no selection it disables the whole menu.
        /// </summary>
        private void lstSystemFolders_MouseUp(object sender, MouseEventArgs e)
        {
            if (this.lstSystemFolders.SelectedItems.Count == 0)
            {
                this.ctxSystemFolders.Enabled = false;
                return;
            }
            else
            {
                this.ctxSystemFolders.Enabled = true;
            }

            if (e.Button == MouseButtons.Right)
            {
                this.addToPlaylistSysteFolders.DropDownItems.Clear();

                cFileSystem myFunctions = new cFileSystem();
                ToolStripItem cMenuItem;

                List<cPlaylist> Playlists = myFunctions.GetPlaylists(this.Con, true);

                // Same layout as the file-list submenu: a "new playlist" entry with Tag -1, a
                // separator if playlists exist, then one entry per playlist whose Tag holds its
                // ID.
                cMenuItem = this.addToPlaylistSysteFolders.DropDownItems.Add("Add to new playlist...", null, new System.EventHandler(AddSystemFolderToNewPlaylist));
                cMenuItem.Image = Properties.Resources.playlist_new;
                cMenuItem.Tag = -1;

                if (Playlists.Count > 0)
                    this.addToPlaylistSysteFolders.DropDownItems.Add("-");

                foreach (cPlaylist p in Playlists)
                {
                    cMenuItem = this.addToPlaylistSysteFolders.DropDownItems.Add(p.PlaylistName, null, new System.EventHandler(AddSystemFolderToPlaylist));
                    cMenuItem.Image = Properties.Resources.playlist_2;
                    cMenuItem.Tag = p.PlaylistID;
                }
            }
        }

        /// <summary>
        /// Clicks on the spectrum do nothing unless the spectrum is enabled. The left button
        /// switches the visualization and the right button toggles drawing quality.
        /// </summary>
        private void picSpectrum_MouseDown(object sender, MouseEventArgs e)
        {
            if (!this.Settings.EnableSpectrum)
            {
                return;
            }

            if (e.Button == MouseButtons.Left)
            {
                SwitchVisualization();
            }

            if (e.Button == MouseButtons.Right)
            {
                // Any smoothing mode other than HighQuality becomes HighQuality, and HighQuality
                // becomes HighSpeed, so repeated right-clicks alternate between the two.
                if (FMODDisplay.SmoothingMode != System.Drawing.Drawing2D.SmoothingMode.HighQuality)
                {
                    FMODDisplay.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                }
                else
                {
                    FMODDisplay.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
                }
            }
        }


        /// <summary>
        /// Deletes the single selected playlist after an OK/Cancel confirmation. The list row is
        /// removed only if the database delete reports success.
        /// </summary>
        private void deletePlaylistToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            if (this.lstPlayLists.SelectedItems.Count != 1)
            {
                return;
            }

            DialogResult dr = MessageBox.Show("Delete playlist '" + this.lstPlayLists.SelectedItems[0].Text + "' ?", "Delete?", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            if (dr != DialogResult.OK)
            {
                return;
            }

            cFileSystem myFunctions = new cFileSystem();

            if (myFunctions.RemovePlaylist((int)this.lstPlayLists.SelectedItems[0].Tag, this.Con))
            {
                int oldIndex = this.lstPlayLists.SelectedItems[0].Index;
                this.lstPlayLists.SelectedItems[0].Remove();

                // The file list is cleared because it showed the deleted playlist.
                this.lstFiles.Items.Clear();

                if (this.lstPlayLists.Items.Count > 0)
                {
                    // Selects the playlist that moved into the deleted row's place, or the last
                    // one if the deleted row was last. Selecting it raises SelectedIndexChanged,
                    // which loads it into the file list.
                    if (this.lstPlayLists.Items.Count - 1 >= oldIndex)
                    {
                        this.lstPlayLists.Items[oldIndex].Selected = true;
                        this.lstPlayLists.Items[oldIndex].EnsureVisible();
                    }
                    else if (this.lstPlayLists.Items.Count > 0)
                    {
                        this.lstPlayLists.Items[this.lstPlayLists.Items.Count - 1].Selected = true;
                        this.lstPlayLists.Items[this.lstPlayLists.Items.Count - 1].EnsureVisible();
                    }
                }
            }
        }


        /// <summary>
        /// Cancels the menu while its submenu is empty. The submenu is filled only by a
        /// right-button MouseUp with a folder selected, and it stays filled between clicks.
        /// </summary>
        private void ctxSystemFolders_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.addToPlaylistSysteFolders.DropDownItems.Count == 0)
            {
                e.Cancel = true;
            }
        }
        #endregion


        #region "Play modes"
        /// <summary>
        /// Each click moves to the next track mode and refreshes the mode display. The list mode is
        /// not changed here.
        /// </summary>
        private void cmdTrackMode_Click(object sender, System.EventArgs e)
        {
            Settings.TrackMode = this.GetNextTrackMode();
            this.ShowPlayMode();
        }

        private void cmdListMode_Click(object sender, System.EventArgs e)
        {
            Settings.ListMode = this.GetNextListMode();
            this.ShowPlayMode();
        }

        public cSettings.TrackModes GetNextTrackMode()
        {
            // Track modes cycle in enum order, and Stop, the last, wraps to NextTrack. This relies
            // on the enum values being contiguous.
            int Idx = (int)Settings.TrackMode;
            Idx += 1;

            if (Idx > (int)cSettings.TrackModes.Stop)
            {
                Idx = 0;
            }
            return (cSettings.TrackModes)Idx;
        }

        /// <summary>
        /// Returns the current list mode unchanged while the track mode is RandomTrackRandomList,
        /// so clicking the list-mode button does nothing in that mode.
        /// </summary>
        public cSettings.ListModes GetNextListMode()
        {
            if ((Settings.TrackMode == cSettings.TrackModes.RandomTrackRandomList))
            {
                return Settings.ListMode;
            }

            int Idx = (int)Settings.ListMode;
            Idx += 1;

            // List modes cycle in enum order, and Stop, the last, wraps to NextList.
            if (Idx > (int)cSettings.ListModes.Stop)
            {
                Idx = 0;
            }
            return (cSettings.ListModes)Idx;
        }

        #endregion

        #region "Database actions"

        /// <summary>
        /// Compacts the database file into a temporary copy with the connection closed, reports the
        /// result, and reopens the connection. If CloseCon fails, nothing is done.
        /// </summary>
        private void CompactDatabase()
        {
            if(CloseCon() == false)
            {
                return;
            }

            // Get a temp-filename
            string TempPath = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(cFileTools.DatabasePath) + "_cTmp" + Path.GetExtension(cFileTools.DatabasePath));

            // delete temp file if exists
            if (File.Exists(TempPath))
            {
                // A leftover temp file from an earlier run is removed first. If it cannot be
                // deleted, the connection is reopened and nothing is compacted.
                try
                {
                    File.Delete(TempPath);
                }
                catch(Exception error)
                {
                    MessageBox.Show("Unable to delete temp-file before compacting\n" + error.Message);
                    OpenCon();
                    return;
                }
            }


            // The database path and the temp path are passed to CompactAccessDB, whose boolean
            // result selects the success or error message.
            if (cJRONativeLateBind.CompactAccessDB(cFileTools.DatabasePath, TempPath))
            {
                    MessageBox.Show("Database Successfully compacted.", "Compact & Repair database succeded.", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show("There were errors compacting the database.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // The connection is reopened on both the success path and the failure path.
            OpenCon();
        }
        #endregion

        #region Menu events
        private void compactDatabaseToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            this.CompactDatabase();
        }

        /// <summary>
        /// Flips the setting and copies the new value to the menu item's check mark, so the two
        /// stay in step.
        /// </summary>
        private void minimizeToTrayToolStripMenuItem1_Click(object sender, System.EventArgs e)
        {
            Settings.MinimizeToTray = !(Settings.MinimizeToTray);
            this.menuOptionsMinimizeToTray.Checked = Settings.MinimizeToTray;
        }

        /// <summary>
        /// Same toggle pattern for the single-instance setting.
        /// </summary>
        private void menuOptionsAllowOneInstanceOnly_Click(object sender, System.EventArgs e)
        {
            Settings.AllowOneInstanceOnly = !(this.Settings.AllowOneInstanceOnly);
            this.menuOptionsAllowOneInstanceOnly.Checked = Settings.AllowOneInstanceOnly;
        }

        #endregion

        #region "Window events / stuff"
        /// <summary>
        /// Shows and restores the window. Setting TopMost to true and then back to false brings it
        /// in front of other windows without leaving it always on top.
        /// </summary>
        private void RestoreFromTray()
        {
            this.Show();
            this.WindowState = FormWindowState.Normal;
            this.TopMost = true;
            this.Focus();
            this.TopMost = false;
        }

        /// <summary>
        /// With MinimizeToTray on, minimizing hides the window so that it is reached only through
        /// the tray menu. ShowMinimizeWarning is cleared the first time this happens.
        /// </summary>
        private void frmMain_SizeChanged(object sender, System.EventArgs e)
        {
            if (this.Settings.MinimizeToTray && (this.WindowState == FormWindowState.Minimized))
            {
                this.Hide();
                if (this.ShowMinimizeWarning == true)
                {
                   this.ShowMinimizeWarning = false;
                }
            }
            else
            {
                // PosPanel's size is recorded only when the window is not minimized, so a minimize
                // never overwrites PosPanelSize.
                if (this.WindowState != FormWindowState.Minimized)
                {
                    this.PosPanelSize = this.PosPanel.Size;
                }
            }
        }

        private void exitToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }


        private void menuShowJukeBox_Click(object sender, System.EventArgs e)
        {
            this.RestoreFromTray();
        }

        /// <summary>
        /// After the visualization dialog closes, the position bar and the volume bar are redrawn.
        /// </summary>
        private void configureMusicVisualizationToolStripMenuItem1_Click(object sender, System.EventArgs e)
        {
            frmFMODProperties f = new frmFMODProperties();
            f.ShowDialog(this);

            this.DrawPosBar();
            this.UpdateVolumeBar();
        }

        #endregion



        private void lstSystemFolders_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.HandleSystemFolderPick();
        }

        /// <summary>
        /// After confirmation, clears the database through ClearDB and empties all three lists.
        /// Nothing is reloaded afterwards.
        /// </summary>
        private void MenuClearDatabase_Click(object sender, System.EventArgs e)
        {
            if (MessageBox.Show("Clear database?", "Clear database?", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                cFileSystem f = new cFileSystem();
                f.ClearDB(this.Con, true);
                this.lstSystemFolders.Items.Clear();
                this.lstPlayLists.Items.Clear();
                this.lstFiles.Items.Clear();
            }
        }

        private void aboutToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            frmAbout frmAbout = new frmAbout();
            frmAbout.ShowDialog(this);
            frmAbout.Dispose();
        }

        private void mnuAlwaysTrackPlaying_Click(object sender, System.EventArgs e)
        {
            // The check mark is flipped first, and the setting then stores it as the text "True"
            // or "False".
            this.mnuAlwaysTrackPlaying.Checked = !mnuAlwaysTrackPlaying.Checked;
            this.Settings.CustomProperties["AlwaysTrackPlaying", true, true.ToString()].Value = this.mnuAlwaysTrackPlaying.Checked.ToString();
        }


        /// <summary>
        /// Empties the HotKeys collection inherited from HotKeyForm.
        /// </summary>
        private void UnregisterHotkeys()
        {
            this.HotKeys.Clear();
        }


        /// <summary>
        /// Adds each configured hotkey to the form's HotKeys collection. Failures are collected and
        /// shown together in one warning.
        /// </summary>
        private void RegisterHotkeys()
        {

       
            ArrayList ErrorMessage = new ArrayList();

            try
            {
                for (int i = 0; i < Settings.HotKeys.Count; i++)
                {
                    // Each add has its own try, so one hotkey that fails to register does not stop
                    // the others from being added.
                    try
                    {
                        this.HotKeys.Add(Settings.HotKeys[i]);
                    }
                    catch (Exception error)
                    {
                        // Each failure is recorded with the hotkey's name and the exception text,
                        // for example "(...)" after the name.
                        ErrorMessage.Add("Unable to registering HotKey:" + Settings.HotKeys[i].Name + "(" + error.Message + ")");
                    }
                }
    
                if(ErrorMessage.Count > 0)
                {
    
                    string s = "";

                    for(int i = 0; i< ErrorMessage.Count; i++)
                    {
                        // The messages are joined one per line beneath a heading line in the
                        // warning box.
                        s = s + ErrorMessage[i] + System.Environment.NewLine;
                    }
    
                    MessageBox.Show("Unable to register one or more hotkeys:" + System.Environment.NewLine + System.Environment.NewLine + s, "Unable to register hotkeys", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
    
            }
            catch (Exception ex)
            {
                // Any other exception in this method is reported through cErrorHandler with the
                // method's name.
                cErrorHandler.ShowError(ex, "UJ.frmMain::RegisterHotkeys()");
            }
        }
    }
}
