using System;
using System.Drawing;
using System.Windows.Forms;

namespace PRINODOR
{
    partial class frmRadioSchemes
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.label1 = new System.Windows.Forms.Label();
            this.lstStations = new System.Windows.Forms.ListBox();
            this.cmdAdd = new System.Windows.Forms.Button();
            this.cmdRemove = new System.Windows.Forms.Button();
            this.pnlStation = new System.Windows.Forms.Panel();
            this.lbName = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lbGenres = new System.Windows.Forms.Label();
            this.txtGenres = new System.Windows.Forms.TextBox();
            this.lbYears = new System.Windows.Forms.Label();
            this.txtYears = new System.Windows.Forms.TextBox();
            this.lbSearch = new System.Windows.Forms.Label();
            this.txtSearch = new System.Windows.Forms.TextBox();
            this.lbNoWords = new System.Windows.Forms.Label();
            this.txtNoWords = new System.Windows.Forms.TextBox();
            this.lbLogo = new System.Windows.Forms.Label();
            this.picLogo = new System.Windows.Forms.PictureBox();
            this.cmdLogo = new System.Windows.Forms.Button();
            this.cmdNoLogo = new System.Windows.Forms.Button();
            this.lbHint = new System.Windows.Forms.Label();
            this.cmdOK = new System.Windows.Forms.Button();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.dlgLogo = new System.Windows.Forms.OpenFileDialog();
            this.pnlStation.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.TabIndex = 0;
            this.label1.Text = "Radio stations:";
            // 
            // lstStations
            // 
            this.lstStations.IntegralHeight = false;
            this.lstStations.Location = new System.Drawing.Point(12, 27);
            this.lstStations.Name = "lstStations";
            this.lstStations.Size = new System.Drawing.Size(180, 244);
            this.lstStations.TabIndex = 1;
            this.lstStations.SelectedIndexChanged += new System.EventHandler(this.lstStations_SelectedIndexChanged);
            // 
            // cmdAdd
            // 
            this.cmdAdd.Location = new System.Drawing.Point(12, 280);
            this.cmdAdd.Name = "cmdAdd";
            this.cmdAdd.Size = new System.Drawing.Size(86, 25);
            this.cmdAdd.TabIndex = 2;
            this.cmdAdd.Text = "Add";
            this.cmdAdd.UseVisualStyleBackColor = true;
            this.cmdAdd.Click += new System.EventHandler(this.cmdAdd_Click);
            // 
            // cmdRemove
            // 
            this.cmdRemove.Location = new System.Drawing.Point(106, 280);
            this.cmdRemove.Name = "cmdRemove";
            this.cmdRemove.Size = new System.Drawing.Size(86, 25);
            this.cmdRemove.TabIndex = 3;
            this.cmdRemove.Text = "Remove";
            this.cmdRemove.UseVisualStyleBackColor = true;
            this.cmdRemove.Click += new System.EventHandler(this.cmdRemove_Click);
            // 
            // pnlStation
            // 
            this.pnlStation.Controls.Add(this.lbName);
            this.pnlStation.Controls.Add(this.txtName);
            this.pnlStation.Controls.Add(this.lbGenres);
            this.pnlStation.Controls.Add(this.txtGenres);
            this.pnlStation.Controls.Add(this.lbYears);
            this.pnlStation.Controls.Add(this.txtYears);
            this.pnlStation.Controls.Add(this.lbSearch);
            this.pnlStation.Controls.Add(this.txtSearch);
            this.pnlStation.Controls.Add(this.lbNoWords);
            this.pnlStation.Controls.Add(this.txtNoWords);
            this.pnlStation.Controls.Add(this.lbLogo);
            this.pnlStation.Controls.Add(this.picLogo);
            this.pnlStation.Controls.Add(this.cmdLogo);
            this.pnlStation.Controls.Add(this.cmdNoLogo);
            this.pnlStation.Controls.Add(this.lbHint);
            this.pnlStation.Location = new System.Drawing.Point(204, 19);
            this.pnlStation.Name = "pnlStation";
            this.pnlStation.Size = new System.Drawing.Size(364, 252);
            this.pnlStation.TabIndex = 4;
            // 
            // lbName
            // 
            this.lbName.AutoSize = true;
            this.lbName.Location = new System.Drawing.Point(0, 11);
            this.lbName.Name = "lbName";
            this.lbName.TabIndex = 0;
            this.lbName.Text = "Name:";
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(96, 8);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(264, 21);
            this.txtName.TabIndex = 1;
            this.txtName.TextChanged += new System.EventHandler(this.Editor_TextChanged);
            // 
            // lbGenres
            // 
            this.lbGenres.AutoSize = true;
            this.lbGenres.Location = new System.Drawing.Point(0, 39);
            this.lbGenres.Name = "lbGenres";
            this.lbGenres.TabIndex = 2;
            this.lbGenres.Text = "Genres:";
            // 
            // txtGenres
            // 
            this.txtGenres.Location = new System.Drawing.Point(96, 36);
            this.txtGenres.Name = "txtGenres";
            this.txtGenres.Size = new System.Drawing.Size(264, 21);
            this.txtGenres.TabIndex = 3;
            this.txtGenres.TextChanged += new System.EventHandler(this.Editor_TextChanged);
            // 
            // lbYears
            // 
            this.lbYears.AutoSize = true;
            this.lbYears.Location = new System.Drawing.Point(0, 67);
            this.lbYears.Name = "lbYears";
            this.lbYears.TabIndex = 4;
            this.lbYears.Text = "Years:";
            // 
            // txtYears
            // 
            this.txtYears.Location = new System.Drawing.Point(96, 64);
            this.txtYears.Name = "txtYears";
            this.txtYears.Size = new System.Drawing.Size(264, 21);
            this.txtYears.TabIndex = 5;
            this.txtYears.TextChanged += new System.EventHandler(this.Editor_TextChanged);
            // 
            // lbSearch
            // 
            this.lbSearch.AutoSize = true;
            this.lbSearch.Location = new System.Drawing.Point(0, 95);
            this.lbSearch.Name = "lbSearch";
            this.lbSearch.TabIndex = 6;
            this.lbSearch.Text = "Search words:";
            // 
            // txtSearch
            // 
            this.txtSearch.Location = new System.Drawing.Point(96, 92);
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Size = new System.Drawing.Size(264, 21);
            this.txtSearch.TabIndex = 7;
            this.txtSearch.TextChanged += new System.EventHandler(this.Editor_TextChanged);
            // 
            // lbNoWords
            // 
            this.lbNoWords.AutoSize = true;
            this.lbNoWords.Location = new System.Drawing.Point(0, 123);
            this.lbNoWords.Name = "lbNoWords";
            this.lbNoWords.TabIndex = 8;
            this.lbNoWords.Text = "Excluded words:";
            // 
            // txtNoWords
            // 
            this.txtNoWords.Location = new System.Drawing.Point(96, 120);
            this.txtNoWords.Name = "txtNoWords";
            this.txtNoWords.Size = new System.Drawing.Size(264, 21);
            this.txtNoWords.TabIndex = 9;
            this.txtNoWords.TextChanged += new System.EventHandler(this.Editor_TextChanged);
            // 
            // lbLogo
            // 
            this.lbLogo.AutoSize = true;
            this.lbLogo.Location = new System.Drawing.Point(0, 151);
            this.lbLogo.Name = "lbLogo";
            this.lbLogo.TabIndex = 10;
            this.lbLogo.Text = "Logo:";
            // 
            // picLogo
            // 
            this.picLogo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picLogo.Location = new System.Drawing.Point(96, 148);
            this.picLogo.Name = "picLogo";
            this.picLogo.Size = new System.Drawing.Size(64, 64);
            this.picLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picLogo.TabIndex = 11;
            this.picLogo.TabStop = false;
            // 
            // cmdLogo
            // 
            this.cmdLogo.Location = new System.Drawing.Point(168, 148);
            this.cmdLogo.Name = "cmdLogo";
            this.cmdLogo.Size = new System.Drawing.Size(86, 25);
            this.cmdLogo.TabIndex = 12;
            this.cmdLogo.Text = "Pick...";
            this.cmdLogo.UseVisualStyleBackColor = true;
            this.cmdLogo.Click += new System.EventHandler(this.cmdLogo_Click);
            // 
            // cmdNoLogo
            // 
            this.cmdNoLogo.Location = new System.Drawing.Point(168, 179);
            this.cmdNoLogo.Name = "cmdNoLogo";
            this.cmdNoLogo.Size = new System.Drawing.Size(86, 25);
            this.cmdNoLogo.TabIndex = 13;
            this.cmdNoLogo.Text = "None";
            this.cmdNoLogo.UseVisualStyleBackColor = true;
            this.cmdNoLogo.Click += new System.EventHandler(this.cmdNoLogo_Click);
            // 
            // lbHint
            // 
            this.lbHint.ForeColor = System.Drawing.SystemColors.GrayText;
            this.lbHint.Location = new System.Drawing.Point(0, 218);
            this.lbHint.Name = "lbHint";
            this.lbHint.Size = new System.Drawing.Size(364, 34);
            this.lbHint.TabIndex = 14;
            this.lbHint.Text = "Lists are comma separated. Years: 1994, 199% (decade), 19%% (century). Words: +word must match, -word must not.";
            // 
            // cmdOK
            // 
            this.cmdOK.Location = new System.Drawing.Point(398, 280);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Size = new System.Drawing.Size(82, 25);
            this.cmdOK.TabIndex = 5;
            this.cmdOK.Text = "OK";
            this.cmdOK.UseVisualStyleBackColor = true;
            this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            // 
            // cmdCancel
            // 
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancel.Location = new System.Drawing.Point(486, 280);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(82, 25);
            this.cmdCancel.TabIndex = 6;
            this.cmdCancel.Text = "Cancel";
            this.cmdCancel.UseVisualStyleBackColor = true;
            // 
            // dlgLogo
            // 
            this.dlgLogo.Filter = "Images|*.bmp;*.gif;*.jpg;*.jpeg;*.png;*.ico|All files|*.*";
            // 
            // frmRadioSchemes
            // 
            this.AcceptButton = this.cmdOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cmdCancel;
            this.ClientSize = new System.Drawing.Size(580, 317);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdOK);
            this.Controls.Add(this.pnlStation);
            this.Controls.Add(this.cmdRemove);
            this.Controls.Add(this.cmdAdd);
            this.Controls.Add(this.lstStations);
            this.Controls.Add(this.label1);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmRadioSchemes";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Edit Radio Stations";
            this.Load += new System.EventHandler(this.frmRadioSchemes_Load);
            this.pnlStation.ResumeLayout(false);
            this.pnlStation.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picLogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Label label1;
        private ListBox lstStations;
        private Button cmdAdd;
        private Button cmdRemove;
        private Panel pnlStation;
        private Label lbName;
        private TextBox txtName;
        private Label lbGenres;
        private TextBox txtGenres;
        private Label lbYears;
        private TextBox txtYears;
        private Label lbSearch;
        private TextBox txtSearch;
        private Label lbNoWords;
        private TextBox txtNoWords;
        private Label lbLogo;
        private PictureBox picLogo;
        private Button cmdLogo;
        private Button cmdNoLogo;
        private Label lbHint;
        private Button cmdOK;
        private Button cmdCancel;
        private OpenFileDialog dlgLogo;
    }
}
