/*
 * Shows every key blank that shares a cross-reference group with one manufacturer's blank, as a
 * tree grouped by manufacturer. The constructor scales the node icons to the screen DPI and loads
 * two embedded icons: index 0 for manufacturer nodes and index 1 for blank nodes. The first
 * Activated event looks up the group ID, reads the group's rows, and filters them by preferences.
 * It then sorts them and builds the tree. That group ID is kept in a field so the Picture menu and
 * the Return key can open the picture form for the same group.
 */
using System;
using System.Data.Common;
using System.Drawing;
using System.Windows.Forms;

namespace PIC {
	public class FormKeyBlankCrossRef : Form {
		private int FKeyBlankManufacturerID;
		private string FKeyBlank;
		private bool FActivated;
		/// <summary>
		/// Set on first activation; the picture dialog needs it later.
		/// </summary>
		private int KeyBlankGroupID;
		private const int KeysPerRow = 2;

		private System.ComponentModel.IContainer components;
		private MainMenu mainMenu1;
		private Label LblCriteria;
		private Panel PanelStatus;
		private Label LblStatus;
		private TreeView TV;
		private ImageList imageList1;
		private MenuItem MenuPicture;
		private Microsoft.WindowsCE.Forms.InputPanel SIP;

		public FormKeyBlankCrossRef(int AKeyBlankManufacturerID, string AKeyBlank) {
			InitializeComponent();
			FKeyBlank = AKeyBlank;
			FKeyBlankManufacturerID = AKeyBlankManufacturerID;
			LblCriteria.Text = String.Format("Cross ref {0} '{1}'", DataStore.Singleton.GetKeyBlankManufacturer(AKeyBlankManufacturerID), AKeyBlank);
			// Factor relative to 96 DPI, e.g. at 192 DPI both axes give 2, so 16x16 icons become
			// 32x32 before the icons are created at that size.
			SizeF asf = new SizeF(CurrentAutoScaleDimensions.Width / 96, CurrentAutoScaleDimensions.Height / 96);
			imageList1.ImageSize = new Size((int)(imageList1.ImageSize.Width * asf.Width), (int)(imageList1.ImageSize.Height * asf.Height));
			System.Reflection.Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
			// The add order fixes the image indexes used below: 0 is the manufacturer icon and 1
			// is the blank icon.
			imageList1.Images.Add(new Icon(executingAssembly.GetManifestResourceStream(executingAssembly.GetName().Name + ".icons.keys.ico"), imageList1.ImageSize.Width, imageList1.ImageSize.Height));
			imageList1.Images.Add(new Icon(executingAssembly.GetManifestResourceStream(executingAssembly.GetName().Name + ".icons.key.ico"), imageList1.ImageSize.Width, imageList1.ImageSize.Height));
		}

		private void FormKeyBlankCrossRef_Activated(object sender, System.EventArgs e) {
			// Activated fires again each time the form regains focus, for example after the
			// picture dialog closes; loading only once prevents duplicate nodes.
			if (FActivated)
				return;
			PanelStatus.Visible = true;
			LblStatus.Text = "Searching";
			// Update and DoEvents let the status text paint before the blocking query runs.
			Update();
			Application.DoEvents();
			Cursor.Current = Cursors.WaitCursor;
			try {
				KeyBlankItemCollection KeyBlanks = new KeyBlankItemCollection();
				KeyBlankGroupID = DataStore.Singleton.GetKeyBlankGroupID(FKeyBlankManufacturerID, FKeyBlank);
				int BlankPictureNo = 0;
				int ProfilePictureNo = 0;
				DataStore.Singleton.GetKeyBlankPictureNumbers(KeyBlankGroupID, out BlankPictureNo, out ProfilePictureNo);
				// Picture is offered only if pictures are in use and the group has a blank or a
				// profile picture number above zero.
				MenuPicture.Enabled = DataStore.UseKeyBlankPictures() && (BlankPictureNo > 0 || ProfilePictureNo > 0);
				int KeyBlankManufacturerID;
				bool Start = true;
				using (DbTransaction Trans=DataStore.Singleton.Conn.BeginTransaction()) {
					using (DbCommand Cmd=DataStore.Singleton.Conn.CreateCommand()) {
						Cmd.CommandText = "select KeyBlankManufacturerID, KeyBlankName from ICKey where KeyBlankGroupID = " + KeyBlankGroupID.ToString();
						using (DbDataReader Reader=Cmd.ExecuteReader()) {
							while (Reader.Read()) {
								// The status switches to "Loading" once, when the first row
								// arrives.
								if (Start) {
									Start = false;
									LblStatus.Text = "Loading";
									Update();
								}
								KeyBlankManufacturerID = Reader.GetInt32(0);
								// A blank is listed if its manufacturer is enabled in preferences
								// or is marked as an original manufacturer.
								if (Preferences.Singleton.DisplayKeyBlank[KeyBlankManufacturerID] || DataStore.Singleton.GetKeyBlankManufacturerOriginal(KeyBlankManufacturerID)) {
									KeyBlanks.Add(KeyBlankManufacturerID, Reader.GetString(1));
								}
							}
							Reader.Close();
						}
					}
					Trans.Commit();
				}
				// The grouping loop opens a manufacturer node whenever the ID differs from the
				// previous item's, so each manufacturer's items must be adjacent after sorting.
				KeyBlanks.Sort();
				int LastKeyBlankManufacturerID = 0;
				TreeNode MfrNode=null;
				TreeNode node=null;
				foreach (KeyBlankItem KeyBlank in KeyBlanks) {
					if (KeyBlank.KeyBlankManufacturerID != LastKeyBlankManufacturerID) {
						LastKeyBlankManufacturerID = KeyBlank.KeyBlankManufacturerID;
						MfrNode = new TreeNode(DataStore.Singleton.GetKeyBlankManufacturer(KeyBlank.KeyBlankManufacturerID));
						MfrNode.ImageIndex = 0;
						MfrNode.SelectedImageIndex = 0;
						TV.Nodes.Add(MfrNode);
					}
					node = new TreeNode(KeyBlank.KeyBlank);
					node.ImageIndex = 1;
					node.SelectedImageIndex = 1;
					MfrNode.Nodes.Add(node);
				}
				TV.ExpandAll();
				if (TV.Nodes.Count > 0)
					TV.SelectedNode = TV.Nodes[0];
			}
			finally {
				Cursor.Current = Cursors.Default;
			}
			// With no results, the status panel stays up and shows the message instead of the
			// tree.
			if (TV.Nodes.Count == 0) {
				LblStatus.Text = "No cross references found";
				Update();
			}
			else {
				PanelStatus.Visible = false;
				TV.Focus();
				Update();
			}
			FActivated = true;
		}

		private void TV_BeforeCollapse(object sender, TreeViewCancelEventArgs e) {
			// Collapse is always refused, so the tree stays fully expanded.
			e.Cancel = true;
		}

		/// <summary>
		/// The caption is blanked while the dialog is shown and restored in finally. The SIP is
		/// disabled first.
		/// </summary>
		private void MenuPicture_Click(object sender, System.EventArgs e) {
			string OldText = Text;
			SIP.Enabled = false;
			try {
				using (FormKeyBlankPicture frm = new FormKeyBlankPicture(KeyBlankGroupID))
					if (frm.HasPicture()) {
						Text = "";
						frm.ShowDialog();
					}
			}
			finally {
				Text = OldText;
			}
		}

		private void FormKeyBlankCrossRef_KeyDown(object sender, KeyEventArgs e) {
			// Return opens the picture only when the menu item is enabled.
			if (e.KeyCode == Keys.Return) {
				if (MenuPicture.Enabled)
					MenuPicture_Click(null, null);
			}
		}

		private void FormKeyBlankCrossRef_HelpRequested(object sender, HelpEventArgs hlpevent) {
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
			this.mainMenu1 = new MainMenu();
			this.MenuPicture = new MenuItem();
			this.LblCriteria = new Label();
			this.PanelStatus = new Panel();
			this.LblStatus = new Label();
			this.TV = new TreeView();
			this.imageList1 = new ImageList();
			this.SIP = new Microsoft.WindowsCE.Forms.InputPanel();
			this.PanelStatus.SuspendLayout();
			this.SuspendLayout();
			// mainMenu1
			this.mainMenu1.MenuItems.Add(this.MenuPicture);
			// MenuPicture
			this.MenuPicture.Text = "Picture";
			this.MenuPicture.Click += new System.EventHandler(this.MenuPicture_Click);
			// LblCriteria
			this.LblCriteria.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.LblCriteria.Font = new Font("Tahoma", 8F, FontStyle.Bold);
			this.LblCriteria.Location = new Point(4, 4);
			this.LblCriteria.Name = "LblCriteria";
			this.LblCriteria.Size = new Size(233, 16);
			this.LblCriteria.Text = ".";
			// PanelStatus
			this.PanelStatus.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.PanelStatus.Controls.Add(this.LblStatus);
			this.PanelStatus.Location = new Point(20, 39);
			this.PanelStatus.Name = "PanelStatus";
			this.PanelStatus.Size = new Size(200, 40);
			// LblStatus
			this.LblStatus.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.LblStatus.Font = new Font("Tahoma", 8F, FontStyle.Regular);
			this.LblStatus.Location = new Point(3, 11);
			this.LblStatus.Name = "LblStatus";
			this.LblStatus.Size = new Size(194, 20);
			this.LblStatus.TextAlign = ContentAlignment.TopCenter;
			// TV
			this.TV.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.TV.Font = new Font("Tahoma", 8F, FontStyle.Regular);
			this.TV.ImageIndex = 0;
			this.TV.ImageList = this.imageList1;
			this.TV.Location = new Point(4, 23);
			this.TV.Name = "TV";
			this.TV.SelectedImageIndex = 0;
			this.TV.ShowPlusMinus = false;
			this.TV.ShowRootLines = false;
			this.TV.Size = new Size(233, 242);
			this.TV.TabIndex = 5;
			this.TV.BeforeCollapse += new TreeViewCancelEventHandler(this.TV_BeforeCollapse);
			// imageList1
			this.imageList1.ImageSize = new Size(16, 16);
			// FormKeyBlankCrossRef
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.BackColor = Color.LightSteelBlue;
			this.ClientSize = new Size(240, 268);
			this.Controls.Add(this.PanelStatus);
			this.Controls.Add(this.TV);
			this.Controls.Add(this.LblCriteria);
			this.Font = new Font("Tahoma", 8F, FontStyle.Regular);
			this.KeyPreview = true;
			this.Menu = this.mainMenu1;
			this.Name = "FormKeyBlankCrossRef";
			this.Text = "Pocket ObdeRen";
			this.Activated += new System.EventHandler(this.FormKeyBlankCrossRef_Activated);
			this.HelpRequested += new HelpEventHandler(this.FormKeyBlankCrossRef_HelpRequested);
			this.KeyDown += new KeyEventHandler(this.FormKeyBlankCrossRef_KeyDown);
			this.PanelStatus.ResumeLayout(false);
			this.ResumeLayout(false);
		}

	}
}
