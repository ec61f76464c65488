using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace PRINODOR
{
    partial class frmScanMethod
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.rbComplete = new System.Windows.Forms.RadioButton();
            this.rbFolders = new System.Windows.Forms.RadioButton();
            this.rbFiles = new System.Windows.Forms.RadioButton();
            this.chkClearPlaylists = new System.Windows.Forms.CheckBox();
            this.cmdOK = new System.Windows.Forms.Button();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // rbComplete
            // 
            this.rbComplete.AutoSize = true;
            this.rbComplete.Location = new System.Drawing.Point(15, 15);
            this.rbComplete.Name = "rbComplete";
            this.rbComplete.Size = new System.Drawing.Size(250, 17);
            this.rbComplete.TabIndex = 0;
            this.rbComplete.Text = "Complete scan (rebuild the whole database)";
            this.rbComplete.UseVisualStyleBackColor = true;
            // 
            // rbFolders
            // 
            this.rbFolders.AutoSize = true;
            this.rbFolders.Location = new System.Drawing.Point(15, 40);
            this.rbFolders.Name = "rbFolders";
            this.rbFolders.Size = new System.Drawing.Size(250, 17);
            this.rbFolders.TabIndex = 1;
            this.rbFolders.Text = "New folders only";
            this.rbFolders.UseVisualStyleBackColor = true;
            // 
            // rbFiles
            // 
            this.rbFiles.AutoSize = true;
            this.rbFiles.Checked = true;
            this.rbFiles.Location = new System.Drawing.Point(15, 65);
            this.rbFiles.Name = "rbFiles";
            this.rbFiles.Size = new System.Drawing.Size(250, 17);
            this.rbFiles.TabIndex = 2;
            this.rbFiles.TabStop = true;
            this.rbFiles.Text = "New and changed files only";
            this.rbFiles.UseVisualStyleBackColor = true;
            // 
            // chkClearPlaylists
            // 
            this.chkClearPlaylists.AutoSize = true;
            this.chkClearPlaylists.Location = new System.Drawing.Point(15, 100);
            this.chkClearPlaylists.Name = "chkClearPlaylists";
            this.chkClearPlaylists.Size = new System.Drawing.Size(100, 17);
            this.chkClearPlaylists.TabIndex = 3;
            this.chkClearPlaylists.Text = "Clear playlists";
            this.chkClearPlaylists.UseVisualStyleBackColor = true;
            // 
            // cmdOK
            // 
            this.cmdOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.cmdOK.Location = new System.Drawing.Point(149, 132);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Size = new System.Drawing.Size(75, 25);
            this.cmdOK.TabIndex = 4;
            this.cmdOK.Text = "OK";
            this.cmdOK.UseVisualStyleBackColor = true;
            // 
            // cmdCancel
            // 
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancel.Location = new System.Drawing.Point(230, 132);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(75, 25);
            this.cmdCancel.TabIndex = 5;
            this.cmdCancel.Text = "Cancel";
            this.cmdCancel.UseVisualStyleBackColor = true;
            // 
            // frmScanMethod
            // 
            this.AcceptButton = this.cmdOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cmdCancel;
            this.ClientSize = new System.Drawing.Size(320, 169);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdOK);
            this.Controls.Add(this.chkClearPlaylists);
            this.Controls.Add(this.rbFiles);
            this.Controls.Add(this.rbFolders);
            this.Controls.Add(this.rbComplete);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmScanMethod";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Scan Method";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private RadioButton rbComplete;
        private RadioButton rbFolders;
        private RadioButton rbFiles;
        private CheckBox chkClearPlaylists;
        private Button cmdOK;
        private Button cmdCancel;
    }
}
