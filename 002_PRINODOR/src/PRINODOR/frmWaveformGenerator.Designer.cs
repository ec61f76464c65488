using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace PRINODOR
{
    partial class frmWaveformGenerator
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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PRINODOR.frmWaveformGenerator));
            this.picW = new System.Windows.Forms.PictureBox();
            this.pgsCur = new System.Windows.Forms.ProgressBar();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.pgsAll = new System.Windows.Forms.ProgressBar();
            this.label3 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.lbLast = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.picW)).BeginInit();
            this.SuspendLayout();
            // 
            // picW
            // 
            this.picW.Location = new System.Drawing.Point(26, 194);
            this.picW.Name = "picW";
            this.picW.Size = new System.Drawing.Size(531, 51);
            this.picW.TabIndex = 0;
            this.picW.TabStop = false;
            // 
            // pgsCur
            // 
            this.pgsCur.Location = new System.Drawing.Point(26, 134);
            this.pgsCur.Name = "pgsCur";
            this.pgsCur.Size = new System.Drawing.Size(531, 23);
            this.pgsCur.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(27, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(530, 41);
            this.label1.TabIndex = 2;
            this.label1.Text = "Generating waveform cache files...\r\nThis process might take some time.";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(27, 118);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(67, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Current File:";
            // 
            // pgsAll
            // 
            this.pgsAll.Location = new System.Drawing.Point(26, 76);
            this.pgsAll.Name = "pgsAll";
            this.pgsAll.Size = new System.Drawing.Size(531, 23);
            this.pgsAll.TabIndex = 4;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(27, 60);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(45, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Overall:";
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(474, 264);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(83, 27);
            this.button1.TabIndex = 6;
            this.button1.Text = "Cancel";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(27, 175);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(31, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "Last:";
            // 
            // lbLast
            // 
            this.lbLast.AutoSize = true;
            this.lbLast.Location = new System.Drawing.Point(54, 175);
            this.lbLast.Name = "lbLast";
            this.lbLast.Size = new System.Drawing.Size(59, 13);
            this.lbLast.TabIndex = 8;
            this.lbLast.Text = "[None yet]";
            // 
            // frmWaveformGenerator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(588, 313);
            this.Controls.Add(this.lbLast);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.pgsAll);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pgsCur);
            this.Controls.Add(this.picW);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmWaveformGenerator";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Generating Waveforms - Universal JukeBox";
            this.Load += new System.EventHandler(this.frmWaveformGenerator_Load);
            ((System.ComponentModel.ISupportInitialize)(this.picW)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private PictureBox picW;
        private ProgressBar pgsCur;
        private Label label1;
        private Label label2;
        private ProgressBar pgsAll;
        private Label label3;
        private Button button1;
        private Label label4;
        private Label lbLast;
    }
}
