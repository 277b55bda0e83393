/*
 * Lists the blanks of one manufacturer whose names start with a given prefix, so the user can pick
 * one. The first activation queries and fills the list, and a single selection enables Use, Cross
 * Ref and Picture. Use, or Return, stores the selected name and closes the form with OK. The
 * caller then reads KeyBlank. Closing also copies any single selection, so KeyBlank otherwise
 * keeps the prefix passed in.
 */
using System;
using System.Data.Common;
using System.Drawing;
using System.Windows.Forms;

namespace PIC {
	public class FormKeyBlankHelp : Form {
		private int FKeyBlankManufacturerID;
		private string FKeyBlank;
		private bool FActivated;

		private System.ComponentModel.IContainer components;
		private MainMenu mainMenu1;
		private Label LblCriteria;
		private ListView LV;
		private ColumnHeader columnHeader1;
		private Panel PanelStatus;
		private Label LblStatus;
		private MenuItem MenuUse;
		private MenuItem MenuCrossReference;
		private Microsoft.WindowsCE.Forms.InputPanel SIP;
		private MenuItem MenuMenu;
		private MenuItem MenuPicture;

		/// <summary>
		/// After closing, this holds the selected name, or the original prefix if nothing was
		/// selected.
		/// </summary>
		public string KeyBlank {
			get { return FKeyBlank; }
		}

		public FormKeyBlankHelp(int AKeyBlankManufacturerID, string AKeyBlank) {
			InitializeComponent();
			FKeyBlank = AKeyBlank;
			FKeyBlankManufacturerID = AKeyBlankManufacturerID;
			LblCriteria.Text = String.Format("{0}: like '{1}...'", DataStore.Singleton.GetKeyBlankManufacturer(AKeyBlankManufacturerID), AKeyBlank);
		}

		private void FormKeyBlankHelp_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			// Copying the selection here covers closes that bypass Use.
			if (LV.SelectedIndices.Count == 1) {
				FKeyBlank = LV.Items[LV.SelectedIndices[0]].Text;
			}
		}

		private void FormKeyBlankHelp_Activated(object sender, System.EventArgs e) {
			if (FActivated)
				return;
			PanelStatus.Visible = true;
			LblStatus.Text = "Searching";
			Update();
			Application.DoEvents();
			Cursor.Current = Cursors.WaitCursor;
			try {
				using (DbTransaction Trans=DataStore.Singleton.Conn.BeginTransaction()) {
					using (DbCommand Cmd=DataStore.Singleton.Conn.CreateCommand()) {
						// Matches by prefix, case-insensitively ordered; e.g. prefix "AB" becomes
						// the LIKE parameter "AB%".
						Cmd.CommandText = String.Format("select KeyBlankName from ICKey where KeyBlankManufacturerID = {0} and KeyBlankName like @KeyBlank order by Upper(KeyBlankName)", FKeyBlankManufacturerID);
						DbParameter Param = Cmd.CreateParameter();
						Param.ParameterName = "@KeyBlank";
						Param.Value = FKeyBlank + "%";
						Cmd.Parameters.Add(Param);
						using (DbDataReader Reader=Cmd.ExecuteReader()) {
							bool Start = true;
							while (Reader.Read()) {
								if (Start) {
									Start = false;
									LblStatus.Text = "Loading";
									Update();
								}
								ListViewItem item = new ListViewItem(Reader.GetString(0));
								LV.Items.Add(item);
							}
							Reader.Close();
						}
					}
					Trans.Commit();
				}
			}
			finally {
				Cursor.Current = Cursors.Default;
			}
			// With no matches, the status panel stays visible with the message.
			if (LV.Items.Count == 0) {
				LblStatus.Text = "No matching blanks found";
				Update();
			}
			else {
				PanelStatus.Visible = false;
				LV.Visible = true;
				LV.Focus();
				Update();
			}
			FActivated = true;
		}

		/// <summary>
		/// Relies on exactly one selected item, which is the only state where this menu is enabled.
		/// </summary>
		private void MenuCrossReference_Click(object sender, EventArgs e) {
			Update();
			SIP.Enabled = false;
			string OldText = Text;
			Text = "";
			try {
				using (FormKeyBlankCrossRef frm = new FormKeyBlankCrossRef(FKeyBlankManufacturerID, LV.Items[LV.SelectedIndices[0]].Text))
					frm.ShowDialog();
			}
			finally {
				Text = OldText;
			}
		}

		private void MenuUse_Click(object sender, EventArgs e) {
			FKeyBlank = LV.Items[LV.SelectedIndices[0]].Text;
			// Setting DialogResult on a modal form closes it with OK.
			DialogResult = DialogResult.OK;
		}

		private void LV_SelectedIndexChanged(object sender, EventArgs e) {
			// All three actions need exactly one selected item; Picture also needs key blank
			// pictures to be in use.
			MenuUse.Enabled = LV.SelectedIndices.Count == 1;
			MenuCrossReference.Enabled = LV.SelectedIndices.Count == 1;
			MenuPicture.Enabled = LV.SelectedIndices.Count == 1 && DataStore.UseKeyBlankPictures();
		}

		private void FormKeyBlankHelp_KeyDown(object sender, KeyEventArgs e) {
			// Return acts as Use when enabled, and is always marked handled.
			if (e.KeyCode == Keys.Return) {
				if (MenuUse.Enabled)
					MenuUse_Click(null, null);
				e.Handled = true;
			}
		}

		private void MenuPicture_Click(object sender, EventArgs e) {
			string OldText = Text;
			// The picture group is resolved from the selected blank's name under this form's
			// manufacturer.
			int KeyBlankGroupID = DataStore.Singleton.GetKeyBlankGroupID(FKeyBlankManufacturerID, LV.Items[LV.SelectedIndices[0]].Text);
			SIP.Enabled = false;
			try {
				using (FormKeyBlankPicture frm = new FormKeyBlankPicture(KeyBlankGroupID))
					if (frm.HasPicture()) {
						Text = "";
						frm.ShowDialog();
					}
					else {
						// Unlike the cross-reference form, a missing picture is reported instead
						// of ignored.
						MessageBox.Show("This key does not have a picture", ICConst.AppTitle);
					}
			}
			finally {
				Text = OldText;
			}
		}

		private void FormKeyBlankHelp_HelpRequested(object sender, HelpEventArgs hlpevent) {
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
			this.MenuUse = new MenuItem();
			this.MenuMenu = new MenuItem();
			this.MenuCrossReference = new MenuItem();
			this.MenuPicture = new MenuItem();
			this.LblCriteria = new Label();
			this.LV = new ListView();
			this.columnHeader1 = new ColumnHeader();
			this.PanelStatus = new Panel();
			this.LblStatus = new Label();
			this.SIP = new Microsoft.WindowsCE.Forms.InputPanel();
			this.PanelStatus.SuspendLayout();
			this.SuspendLayout();
			// mainMenu1
			this.mainMenu1.MenuItems.Add(this.MenuUse);
			this.mainMenu1.MenuItems.Add(this.MenuMenu);
			// MenuUse
			this.MenuUse.Enabled = false;
			this.MenuUse.Text = "Use";
			this.MenuUse.Click += new System.EventHandler(this.MenuUse_Click);
			// MenuMenu
			this.MenuMenu.MenuItems.Add(this.MenuCrossReference);
			this.MenuMenu.MenuItems.Add(this.MenuPicture);
			this.MenuMenu.Text = "Menu";
			// MenuCrossReference
			this.MenuCrossReference.Enabled = false;
			this.MenuCrossReference.Text = "Cross Ref...";
			this.MenuCrossReference.Click += new System.EventHandler(this.MenuCrossReference_Click);
			// MenuPicture
			this.MenuPicture.Enabled = false;
			this.MenuPicture.Text = "Picture...";
			this.MenuPicture.Click += new System.EventHandler(this.MenuPicture_Click);
			// LblCriteria
			this.LblCriteria.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.LblCriteria.Font = new Font("Tahoma", 8F, FontStyle.Bold);
			this.LblCriteria.Location = new Point(4, 4);
			this.LblCriteria.Name = "LblCriteria";
			this.LblCriteria.Size = new Size(233, 16);
			this.LblCriteria.Text = ".";
			// LV
			this.LV.Activation = ItemActivation.OneClick;
			this.LV.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.LV.Columns.Add(this.columnHeader1);
			this.LV.Font = new Font("Tahoma", 8F, FontStyle.Regular);
			this.LV.FullRowSelect = true;
			this.LV.Location = new Point(4, 23);
			this.LV.Name = "LV";
			this.LV.Size = new Size(233, 242);
			this.LV.TabIndex = 1;
			this.LV.View = View.SmallIcon;
			this.LV.SelectedIndexChanged += new System.EventHandler(this.LV_SelectedIndexChanged);
			// columnHeader1
			this.columnHeader1.Text = "ColumnHeader";
			this.columnHeader1.Width = 76;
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
			// FormKeyBlankHelp
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.BackColor = Color.LightSteelBlue;
			this.ClientSize = new Size(240, 268);
			this.Controls.Add(this.PanelStatus);
			this.Controls.Add(this.LV);
			this.Controls.Add(this.LblCriteria);
			this.Font = new Font("Tahoma", 8F, FontStyle.Regular);
			this.KeyPreview = true;
			this.Menu = this.mainMenu1;
			this.Name = "FormKeyBlankHelp";
			this.Text = "Pocket ObdeRen";
			this.Activated += new System.EventHandler(this.FormKeyBlankHelp_Activated);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormKeyBlankHelp_Closing);
			this.HelpRequested += new HelpEventHandler(this.FormKeyBlankHelp_HelpRequested);
			this.KeyDown += new KeyEventHandler(this.FormKeyBlankHelp_KeyDown);
			this.PanelStatus.ResumeLayout(false);
			this.ResumeLayout(false);
		}

	}
}
