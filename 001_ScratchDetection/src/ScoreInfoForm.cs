/*
 * A fixed dialog shows four coloured bands, from green to red, each naming a score range. The
 * captions are filled in on Load, so they appear only once the form is shown.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ScratchDetection
{
    public class ScoreInfoForm : Form
    {
        private IContainer components = null;
        private Label lblLow;
        private Label lblAvg;
        private Label lblMedium;
        private Label lblHigh;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblLow = new System.Windows.Forms.Label();
            this.lblAvg = new System.Windows.Forms.Label();
            this.lblMedium = new System.Windows.Forms.Label();
            this.lblHigh = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblLow
            // 
            this.lblLow.BackColor = System.Drawing.Color.Lime;
            this.lblLow.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblLow.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLow.Location = new System.Drawing.Point(87, 21);
            this.lblLow.Name = "lblLow";
            this.lblLow.Size = new System.Drawing.Size(421, 73);
            this.lblLow.TabIndex = 0;
            this.lblLow.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblAvg
            // 
            this.lblAvg.BackColor = System.Drawing.Color.Yellow;
            this.lblAvg.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblAvg.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAvg.Location = new System.Drawing.Point(87, 123);
            this.lblAvg.Name = "lblAvg";
            this.lblAvg.Size = new System.Drawing.Size(421, 73);
            this.lblAvg.TabIndex = 1;
            this.lblAvg.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblMedium
            // 
            this.lblMedium.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(0)))));
            this.lblMedium.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblMedium.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMedium.Location = new System.Drawing.Point(87, 227);
            this.lblMedium.Name = "lblMedium";
            this.lblMedium.Size = new System.Drawing.Size(421, 73);
            this.lblMedium.TabIndex = 2;
            this.lblMedium.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHigh
            // 
            this.lblHigh.BackColor = System.Drawing.Color.Red;
            this.lblHigh.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblHigh.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHigh.Location = new System.Drawing.Point(87, 330);
            this.lblHigh.Name = "lblHigh";
            this.lblHigh.Size = new System.Drawing.Size(421, 73);
            this.lblHigh.TabIndex = 3;
            this.lblHigh.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ScoreInfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(617, 449);
            this.Controls.Add(this.lblHigh);
            this.Controls.Add(this.lblMedium);
            this.Controls.Add(this.lblAvg);
            this.Controls.Add(this.lblLow);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ScoreInfoForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Score Information";
            this.Load += new System.EventHandler(this.ScoreInfoForm_Load);
            this.ResumeLayout(false);

        }

        public ScoreInfoForm()
        {
            InitializeComponent();
        }

        private void ScoreInfoForm_Load(object sender, EventArgs e)
        {
            // Adjacent ranges share their end values; for example, 250 appears in both Good and
            // Average.
            lblLow.Text = "Good\n0 - 250";
            lblAvg.Text = "Average\n250 - 1000";
            lblMedium.Text = "Monitor\n1000 - 3000";
            lblHigh.Text = "Replace\n> 3000";
        }
    }
}
