/*
 * Displays a tree filled by an ASP object and opens a picture dialog for the selected node. Load
 * scales the image list to the screen DPI and fills it with four embedded icons. The first
 * Activated event hands the tree view to FASP.Present. Selecting a node enables the Picture menu
 * only when the node has a Tag and DataStore allows pictures. The menu and the Return key then
 * both call ShowPicture, which reads the Tag as the picture number.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace PIC
{
	/// <summary>
	/// Summary description for FormASP.
	/// </summary>
	internal class FormASP : System.Windows.Forms.Form
	{
		private ASP FASP;
		/// <summary>
		/// Scale factors of the current DPI against the 96 DPI design size; 192 DPI gives 2 on each
		/// axis.
		/// </summary>
		private SizeF asf;

		private bool FActivated; //Have we been activated already?
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem MenuPicture;
		private System.Windows.Forms.TreeView TVASP;
		private System.Windows.Forms.ImageList IL;
		private Microsoft.WindowsCE.Forms.InputPanel SIP;

		public FormASP(ASP AASP)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			FASP = AASP;
		}

		private void MenuPicture_Click(object sender, System.EventArgs e)
		{
			ShowPicture();
		}

		private void FormASP_Load(object sender, System.EventArgs e)
		{
			asf = new SizeF(CurrentAutoScaleDimensions.Width/96, CurrentAutoScaleDimensions.Height/96);
			System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
			// The size is set before any image is added, so each icon is drawn at the scaled size;
			// 16x16 becomes 32x32 at a factor of 2.
			IL.ImageSize = new Size((int) (IL.ImageSize.Width*asf.Width), (int) (IL.ImageSize.Height*asf.Height));
			// Images go in at indexes 0 to 3 in this order, so the tree's default ImageIndex of 0
			// is the folder icon.
			IL.Images.Add(new Icon(asm.GetManifestResourceStream(asm.GetName().Name + @".icons.folder.ico"), IL.ImageSize.Width, IL.ImageSize.Height));
			IL.Images.Add(new Icon(asm.GetManifestResourceStream(asm.GetName().Name + @".icons.note.ico"), IL.ImageSize.Width, IL.ImageSize.Height));
			IL.Images.Add(new Icon(asm.GetManifestResourceStream(asm.GetName().Name + @".icons.info.ico"), IL.ImageSize.Width, IL.ImageSize.Height));
			IL.Images.Add(new Icon(asm.GetManifestResourceStream(asm.GetName().Name + @".icons.info2.ico"), IL.ImageSize.Width, IL.ImageSize.Height));
		}

		private void FormASP_Activated(object sender, System.EventArgs e)
		{
			if (FActivated) return; //only once please

			FActivated = true;

			// The menu stays off until a node with a Tag is selected, and Update repaints the form
			// before Present runs.
			MenuPicture.Enabled = false;
			this.Update();

			FASP.Present(TVASP);
		}

		private void ShowPicture()
		{
			// Reached only when MenuPicture is enabled, so SelectedNode and its Tag are not null;
			// the Tag must hold an int.
			int pictureno = (int)TVASP.SelectedNode.Tag;
            string S = Text;
            SIP.Enabled = false;
			try
			{
                using (FormASPPicture f = new FormASPPicture(pictureno))
                    if (f.HasPicture())
                    {
                        // The title is cleared while the dialog is open, and the finally block
                        // restores it even if the dialog throws.
                        Text = "";
                        f.ShowDialog();
                    }
                    else
                    {
                        MessageBox.Show("This item does not have a picture", ICConst.AppTitle);
                    }
			}
			finally
			{
                Text = S;
            }
		}

		private void TVASP_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			MenuPicture.Enabled = (TVASP.SelectedNode != null)
				&& (TVASP.SelectedNode.Tag != null)
                && (DataStore.UseASPPictures());
		}

		private void TVASP_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return && MenuPicture.Enabled)
			{
				ShowPicture();
				e.Handled = true;
			}
		}

		private void TVASP_BeforeCollapse(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			// The first root node cannot be collapsed.
			if (e.Node == TVASP.Nodes[0])
			{
				e.Cancel = true;
			}
		}

		private void FormASP_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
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
			this.MenuPicture = new System.Windows.Forms.MenuItem();
			this.TVASP = new System.Windows.Forms.TreeView();
			this.IL = new System.Windows.Forms.ImageList();
			this.SIP = new Microsoft.WindowsCE.Forms.InputPanel();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.MenuPicture);
			// 
			// MenuPicture
			// 
			this.MenuPicture.Text = "Picture";
			this.MenuPicture.Click += new System.EventHandler(this.MenuPicture_Click);
			// 
			// TVASP
			// 
			this.TVASP.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.TVASP.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.TVASP.ImageIndex = 0;
			this.TVASP.ImageList = this.IL;
			this.TVASP.Location = new System.Drawing.Point(4, 4);
			this.TVASP.Name = "TVASP";
			this.TVASP.SelectedImageIndex = 0;
			this.TVASP.ShowRootLines = false;
			this.TVASP.Size = new System.Drawing.Size(232, 259);
			this.TVASP.TabIndex = 0;
			this.TVASP.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.TVASP_BeforeCollapse);
			this.TVASP.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TVASP_AfterSelect);
			this.TVASP.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TVASP_KeyDown);
			// 
			// IL
			// 
			this.IL.ImageSize = new System.Drawing.Size(16, 16);

			// 
			// Form
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.BackColor = System.Drawing.Color.LightSteelBlue;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.TVASP);
			this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.Menu = this.mainMenu1;
			this.Name = "FormASP";
			this.Text = "Pocket InstaCode";
			this.Activated += new System.EventHandler(this.FormASP_Activated);
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.FormASP_HelpRequested);
			this.Load += new System.EventHandler(this.FormASP_Load);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
