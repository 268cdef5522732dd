using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using Microsoft.WindowsMobile.Samples.Location;

namespace GpsTracer
{
    partial class Form1 : Form
    {
        private IContainer components;


        private Label label1;

        private PictureBox picRG;

        private PictureBox exit;
        private PictureBox info;

        private System.Windows.Forms.Timer timer1;
     

        #region Windows Form Designer generated code




        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent(int r)
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label1.Location=new Point(0,0);
            this.label1.Size = new Size(240*r,240*r);
            this.label1.Text = "Ждем достоверных данных со спутников";
            this.label1.Visible = false;

            this.picRG = new PictureBox();
            this.picRG.Location = new Point(0, 240*r);
            this.picRG.Name = "pic9";
            this.picRG.Size = new Size(80*r, 80*r);
            this.picRG.SizeMode = PictureBoxSizeMode.StretchImage;
            this.picRG.Click += new System.EventHandler(this.config_b);
            this.picRG.Visible = true;


            this.info =new PictureBox();
            this.info.Location = new Point(88*r, 248*r);
            this.info.Name = "11";
            this.info.Visible = true;
            this.info.Size = new Size(64*r, 64*r);
            this.info.SizeMode = PictureBoxSizeMode.StretchImage;


            this.exit = new PictureBox();
            this.exit.Location = new Point(160*r, 240*r);
            this.exit.Name = "exit";
            this.exit.Size = new Size(80*r, 80*r);
            this.exit.SizeMode = PictureBoxSizeMode.StretchImage;
            this.exit.Click += new System.EventHandler(this.exit_Click);



            this.SuspendLayout();


            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoScroll = false;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ControlBox = true;
            this.Controls.Add(this.picRG);

            WindowState = FormWindowState.Maximized;
            FormBorderStyle = FormBorderStyle.None;
            ControlBox = true;

            this.Menu = null;

            this.Controls.Add(this.label1);

            this.Controls.Add(this.exit);
            this.Controls.Add(this.info);
            this.Font = new System.Drawing.Font("Tahoma", 8.0F, System.Drawing.FontStyle.Regular);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Form1";
            this.Text = "HD";
            this.Load += new System.EventHandler(this.Form1_Load);

            ResumeLayout(false);
            WinPOI = new SelectPOI(TSC, Res);
            WinPOI.Visible = false;

            WinZas = new SelectZas(Res);
            this.Controls.Add(WinZas);
            WinZas.Visible = false;


        }
#endregion

       
    }
}
