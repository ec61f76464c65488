using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace PRINODOR
{
    partial class frmCopyFile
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
            this.lbCaption = new System.Windows.Forms.Label();
            this.lbCurProgress = new System.Windows.Forms.Label();
            this.pgsCur = new System.Windows.Forms.ProgressBar();
            this.lbOverallProgress = new System.Windows.Forms.Label();
            this.pgsAll = new System.Windows.Forms.ProgressBar();
            this.cmdAbort = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lbCaption
            // 
            this.lbCaption.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbCaption.Location = new System.Drawing.Point(12, 12);
            this.lbCaption.Name = "lbCaption";
            this.lbCaption.Size = new System.Drawing.Size(400, 18);
            this.lbCaption.TabIndex = 0;
            // 
            // lbCurProgress
            // 
            this.lbCurProgress.AutoEllipsis = true;
            this.lbCurProgress.Location = new System.Drawing.Point(12, 40);
            this.lbCurProgress.Name = "lbCurProgress";
            this.lbCurProgress.Size = new System.Drawing.Size(400, 16);
            this.lbCurProgress.TabIndex = 1;
            // 
            // pgsCur
            // 
            this.pgsCur.Location = new System.Drawing.Point(15, 58);
            this.pgsCur.Name = "pgsCur";
            this.pgsCur.Size = new System.Drawing.Size(397, 20);
            this.pgsCur.TabIndex = 2;
            // 
            // lbOverallProgress
            // 
            this.lbOverallProgress.Location = new System.Drawing.Point(12, 88);
            this.lbOverallProgress.Name = "lbOverallProgress";
            this.lbOverallProgress.Size = new System.Drawing.Size(400, 16);
            this.lbOverallProgress.TabIndex = 3;
            // 
            // pgsAll
            // 
            this.pgsAll.Location = new System.Drawing.Point(15, 106);
            this.pgsAll.Name = "pgsAll";
            this.pgsAll.Size = new System.Drawing.Size(397, 20);
            this.pgsAll.TabIndex = 4;
            // 
            // cmdAbort
            // 
            this.cmdAbort.Location = new System.Drawing.Point(337, 138);
            this.cmdAbort.Name = "cmdAbort";
            this.cmdAbort.Size = new System.Drawing.Size(75, 25);
            this.cmdAbort.TabIndex = 5;
            this.cmdAbort.Text = "Abort";
            this.cmdAbort.UseVisualStyleBackColor = true;
            this.cmdAbort.Click += new System.EventHandler(this.cmdAbort_Click);
            // 
            // frmCopyFile
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(426, 175);
            this.ControlBox = false;
            this.Controls.Add(this.cmdAbort);
            this.Controls.Add(this.pgsAll);
            this.Controls.Add(this.lbOverallProgress);
            this.Controls.Add(this.pgsCur);
            this.Controls.Add(this.lbCurProgress);
            this.Controls.Add(this.lbCaption);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmCopyFile";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Copy";
            this.ResumeLayout(false);

        }

        #endregion

        public Label lbCaption;
        public Label lbCurProgress;
        private ProgressBar pgsCur;
        public Label lbOverallProgress;
        private ProgressBar pgsAll;
        private Button cmdAbort;
    }
}
