/*
 * Shows the blank and profile pictures of a key blank group, each scaled to the screen DPI. The
 * constructor fetches both picture numbers so callers can check HasPicture before showing the
 * form. Load computes the DPI factor and scales the gap. The first Activated event loads and
 * scales each picture whose number is above zero. Panel resizes stack the two boxes vertically
 * when they fit, and side by side otherwise.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PIC {
	public class FormKeyBlankPicture : Form {
		private int FKeyBlankGroupID;
		private int BlankNo;
		private int ProfileNo;
		private bool FActivated;
		private SizeF asf;

		private System.ComponentModel.IContainer components;
		private Panel panel1;
		private PictureBox PBBlank;
		private PictureBox PBProfile;
		private int gap = 4;

		public FormKeyBlankPicture(int AKeyBlankGroupID) {
			InitializeComponent();
			FKeyBlankGroupID = AKeyBlankGroupID;
			// Done in the constructor so HasPicture is valid before the form is shown.
			DataStore.Singleton.GetKeyBlankPictureNumbers(FKeyBlankGroupID, out BlankNo, out ProfileNo);
		}

		public bool HasPicture() {
			return (BlankNo > 0) || (ProfileNo > 0);
		}

		private Bitmap ScaleBitmap(Bitmap src) {
			// Example: a 100x50 source at factor 1.5 gives a 150x75 bitmap, with the whole source
			// stretched into it.
			Bitmap bmp = new Bitmap((int)(src.Width * asf.Width), (int)(src.Height * asf.Height));
			using (Graphics g = Graphics.FromImage(bmp))
			using (System.Drawing.Imaging.ImageAttributes ia = new System.Drawing.Imaging.ImageAttributes()) {
				g.DrawImage(src, new Rectangle(0, 0, bmp.Width, bmp.Height), 0, 0, src.Width, src.Height, GraphicsUnit.Pixel, ia);
			}
			return bmp;
		}

		private void FormKeyBlankPicture_Activated(object sender, System.EventArgs e) {
			// Repaints on every activation; the pictures are loaded only on the first one.
			Update();
			if (FActivated)
				return;
			FActivated = true;
			if (BlankNo > 0) {
				ICKeyPic pic = new ICKeyPic(BlankNo);
				PBBlank.Image = ScaleBitmap(pic.Picture);
			}
			if (ProfileNo > 0) {
				ICKeyPic pic = new ICKeyPic(ProfileNo);
				PBProfile.Image = ScaleBitmap(pic.Picture);
			}
		}

		private void panel1_Resize(object sender, EventArgs e) {
			Control c = (Control)sender;
			int h = c.Height;
			int w = c.Width;
			int n = PBBlank.Height + PBProfile.Height + gap;
			// Example: heights 210 + 37 + gap 4 = 251 in a 294-high panel gives j = 21, so the
			// blank is at top 21 and the profile at top 235.
			if (n <= h) {
				int j = (h - n) / 2;
				PBBlank.Top = j;
				PBProfile.Top = PBBlank.Top + PBBlank.Height + gap;
				PBBlank.Left = (w - PBBlank.Width) / 2;
				PBProfile.Left = PBBlank.Left;
			}
			else {
				// Too short to stack: each box is centred vertically, and the pair is centred
				// horizontally with the gap between.
				int y = (h - PBBlank.Height) / 2;
				int x = (w - PBBlank.Width - PBProfile.Width - gap) / 2;
				PBBlank.Top = y;
				PBProfile.Top = (h - PBProfile.Height) / 2;
				PBBlank.Left = x;
				PBProfile.Left = PBBlank.Left + PBBlank.Width + gap;
			}
		}

		private void FormKeyBlankPicture_Load(object sender, EventArgs e) {
			// ScaleBitmap depends on this factor, so it must be set before the first Activated
			// event loads pictures.
			asf = new SizeF(CurrentAutoScaleDimensions.Width / 96, CurrentAutoScaleDimensions.Height / 96);
			gap = (int)(gap * asf.Height);
		}

		private void FormKeyBlankPicture_KeyDown(object sender, KeyEventArgs e) {
			if (e.KeyCode == Keys.Return) {
				// Return closes the picture view.
				Close();
				e.Handled = true;
			}
		}

		private void FormKeyBlankPicture_HelpRequested(object sender, HelpEventArgs hlpevent) {
			ICHelp.ShowHelp(this);
			hlpevent.Handled = true;
		}

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.panel1 = new Panel();
			this.PBProfile = new PictureBox();
			this.PBBlank = new PictureBox();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// panel1
			this.panel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.panel1.BackColor = Color.White;
			this.panel1.Controls.Add(this.PBProfile);
			this.panel1.Controls.Add(this.PBBlank);
			this.panel1.Location = new Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(240, 294);
			this.panel1.Resize += new System.EventHandler(this.panel1_Resize);
			// PBProfile
			this.PBProfile.BackColor = Color.White;
			this.PBProfile.Location = new Point(3, 219);
			this.PBProfile.Name = "PBProfile";
			this.PBProfile.Size = new Size(110, 37);
			this.PBProfile.SizeMode = PictureBoxSizeMode.CenterImage;
			// PBBlank
			this.PBBlank.BackColor = Color.White;
			this.PBBlank.Location = new Point(3, 3);
			this.PBBlank.Name = "PBBlank";
			this.PBBlank.Size = new Size(110, 210);
			this.PBBlank.SizeMode = PictureBoxSizeMode.CenterImage;
			// FormKeyBlankPicture
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.BackColor = Color.LightSteelBlue;
			this.ClientSize = new Size(240, 294);
			this.Controls.Add(this.panel1);
			this.Font = new Font("Tahoma", 8F, FontStyle.Regular);
			this.KeyPreview = true;
			this.Name = "FormKeyBlankPicture";
			this.Text = "Pocket ObdeRen";
			this.Activated += new System.EventHandler(this.FormKeyBlankPicture_Activated);
			this.HelpRequested += new HelpEventHandler(this.FormKeyBlankPicture_HelpRequested);
			this.KeyDown += new KeyEventHandler(this.FormKeyBlankPicture_KeyDown);
			this.Load += new System.EventHandler(this.FormKeyBlankPicture_Load);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

	}
}
