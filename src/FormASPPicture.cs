/*
 * Shows one numbered picture, loaded through ICASPPic and shrunk to fit the picture box. Load must
 * set asf before anything is drawn. The first Activated event draws the picture at the box's size.
 * After that, each resize of the box redraws it at the new size. Because KeyPreview is on, Return
 * anywhere on the form closes it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PIC
{
	/// <summary>
	/// Summary description for FormASPPicture.
	/// </summary>
	public class FormASPPicture : System.Windows.Forms.Form
	{
		private int FPictureNo;
		private bool FActivated; //Have we been activated already?
		private System.Drawing.SizeF asf;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.PictureBox PBASP;

		public FormASPPicture(int APictureNo)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			FPictureNo = APictureNo;
		}

		public bool HasPicture()
		{
			// Lets the caller check for a picture before showing the dialog, without loading the
			// picture.
			return ICASPPic.HasPicture(FPictureNo);
		}

		private Bitmap ScaleBitmap(Bitmap src, float scale)
		{
			// The result is the source size times the DPI factor times scale. A 232 pixel wide
			// source at factor 2 and scale 0.5 comes out 232 wide, which fits the 232 pixel box.
			Bitmap newbmp = new Bitmap((int) (src.Width * asf.Width * scale), (int) (src.Height * asf.Height * scale));
			using (Graphics gr = Graphics.FromImage(newbmp))
			using (System.Drawing.Imaging.ImageAttributes ia = new System.Drawing.Imaging.ImageAttributes())
				gr.DrawImage(src, new Rectangle(0, 0, newbmp.Width, newbmp.Height),
					0, 0, src.Width, src.Height,
					GraphicsUnit.Pixel,
					ia);
			return (newbmp);
		}

		private void FormASPPicture_Load(object sender, System.EventArgs e)
		{
			asf = new SizeF(CurrentAutoScaleDimensions.Width/96, CurrentAutoScaleDimensions.Height/96);
		}

		private void FormASPPicture_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				Close();
				e.Handled = true;
			}
		}

		private void FormASPPicture_Activated(object sender, System.EventArgs e)
		{
			// Repaints on every activation, but the picture itself is built only on the first one.
			this.Update();
			if (FActivated) return; //only once please
			ShowPicture(PBASP.Width, PBASP.Height);
			FActivated = true;
		}

		private void ShowPicture(int PBWidth, int PBHeight)
		{
			ICASPPic f = new ICASPPic(FPictureNo);

			// Sizes are compared after DPI scaling, the same way ScaleBitmap sizes its result, so
			// the scaled picture fits the box.
			int pw = (int) (f.Picture.Width * asf.Width);
			int ph = (int) (f.Picture.Height * asf.Height);

			float newscale = 0;
			float scalew = 1;
			float scaleh = 1;

			// The picture is only ever shrunk, never enlarged, e.g. pw 464 and PBWidth 232 give
			// 0.5; ph 200 and PBHeight 286 give 1; the smaller, 0.5, wins.
			if (pw > PBWidth)
				scalew = (float)PBWidth/pw;
			if (ph > PBHeight)
				scaleh = (float)PBHeight/ph;

			newscale = (scalew < scaleh) ? scalew : scaleh;

			// The picture of an earlier size and the source are released once replaced.
			if (PBASP.Image != null)
				PBASP.Image.Dispose();
			PBASP.Image = ScaleBitmap(f.Picture, newscale);
			f.Picture.Dispose();
		}

		private void PBASP_Resize(object sender, System.EventArgs e)
		{
			// Resizes that happen before the first picture is drawn are ignored, so asf is already
			// set when ShowPicture first runs.
			if (!FActivated)
			{
				return;
			}
			Control cnt = (Control)sender;
			ShowPicture(cnt.Width, cnt.Height);
		}

		private void FormASPPicture_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
		{
			ICHelp.ShowHelp(this);
			hlpevent.Handled = true;
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.panel1 = new System.Windows.Forms.Panel();
			this.PBASP = new System.Windows.Forms.PictureBox();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.panel1.BackColor = System.Drawing.Color.White;
			this.panel1.Controls.Add(this.PBASP);
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(240, 294);
			// 
			// PBASP
			// 
			this.PBASP.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.PBASP.BackColor = System.Drawing.Color.White;
			this.PBASP.Location = new System.Drawing.Point(4, 4);
			this.PBASP.Name = "PBASP";
			this.PBASP.Size = new System.Drawing.Size(232, 286);
			this.PBASP.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.PBASP.Resize += new System.EventHandler(this.PBASP_Resize);
			// 
			// Form
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 294);
			this.Controls.Add(this.panel1);
			this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.KeyPreview = true;
			this.Name = "FormASPPicture";
			this.Text = "Pocket InstaCode";
			this.Activated += new System.EventHandler(this.FormASPPicture_Activated);
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.FormASPPicture_HelpRequested);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormASPPicture_KeyDown);
			this.Load += new System.EventHandler(this.FormASPPicture_Load);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
