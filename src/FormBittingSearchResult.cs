/*
 * Shows the results held by a bitting search engine in a list and hands the user's choice back to
 * the receiver passed to the constructor. On load, the list gets a bitting column and a code
 * column, plus a series column when the engine searched associated series, and the first row is
 * selected. "Use" sends the selected row's series ID and code to the receiver and closes with OK.
 * "Tree" sends the whole result list and closes with Yes. Closing any other way yields No. On
 * first activation a warning appears if the engine reports too many results.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace PIC
{
	internal class FormBittingSearchResult : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label LblHeading;
		private System.Windows.Forms.MenuItem MenuUse;
		private System.Windows.Forms.MenuItem MenuTree;
		private System.Windows.Forms.ListView LV;

		public FormBittingSearchResult( IBittingSearchReceiver ABSR, PIC.BittingSearchEngine Ase )
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			Fse = Ase;
			FBSR = ABSR;
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing && ( components != null ) ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.MenuUse = new System.Windows.Forms.MenuItem();
			this.MenuTree = new System.Windows.Forms.MenuItem();
			this.LblHeading = new System.Windows.Forms.Label();
			this.LV = new System.Windows.Forms.ListView();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add( this.MenuUse );
			this.mainMenu1.MenuItems.Add( this.MenuTree );
			// 
			// MenuUse
			// 
			this.MenuUse.Text = "Use";
			this.MenuUse.Click += new System.EventHandler( this.MenuUse_Click );
			// 
			// MenuTree
			// 
			this.MenuTree.Text = "Tree";
			this.MenuTree.Click += new System.EventHandler( this.MenuTree_Click );
			// 
			// LblHeading
			// 
			this.LblHeading.Anchor = ( ( System.Windows.Forms.AnchorStyles ) ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.LblHeading.Font = new System.Drawing.Font( "Tahoma", 8F, System.Drawing.FontStyle.Bold );
			this.LblHeading.Location = new System.Drawing.Point( 4, 4 );
			this.LblHeading.Name = "LblHeading";
			this.LblHeading.Size = new System.Drawing.Size( 232, 18 );
			this.LblHeading.Text = "Matched bittings";
			// 
			// LV
			// 
			this.LV.Anchor = ( ( System.Windows.Forms.AnchorStyles ) ( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom ) | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.LV.Font = new System.Drawing.Font( "Tahoma", 8F, System.Drawing.FontStyle.Regular );
			this.LV.FullRowSelect = true;
			this.LV.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.LV.Location = new System.Drawing.Point( 4, 22 );
			this.LV.Name = "LV";
			this.LV.Size = new System.Drawing.Size( 232, 242 );
			this.LV.TabIndex = 2;
			this.LV.View = System.Windows.Forms.View.Details;
			this.LV.SelectedIndexChanged += new System.EventHandler( this.LV_SelectedIndexChanged );
			// 
			// FormBittingSearchResult
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 96F, 96F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.BackColor = System.Drawing.Color.LightSteelBlue;
			this.ClientSize = new System.Drawing.Size( 240, 268 );
			this.Controls.Add( this.LV );
			this.Controls.Add( this.LblHeading );
			this.Font = new System.Drawing.Font( "Tahoma", 8F, System.Drawing.FontStyle.Regular );
			this.Menu = this.mainMenu1;
			this.Name = "FormBittingSearchResult";
			this.Text = "Pocket InstaCode";
			this.Activated += new System.EventHandler( this.FormBittingSearchResult_Activated );
			this.Closing += new System.ComponentModel.CancelEventHandler( this.FormBittingSearchResult_Closing );
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler( this.FormBittingSearchResult_HelpRequested );
			this.Load += new System.EventHandler( this.FormBittingSearchResult_Load );
			this.ResumeLayout( false );
		}

		#endregion

		private IBittingSearchReceiver FBSR;
		private PIC.BittingSearchEngine Fse;
		/// <summary>
		/// Set once a menu action has run, even if the receiver threw, so the Closing handler keeps
		/// that action's DialogResult instead of replacing it with No.
		/// </summary>
		private bool FOK = false;

		private BittingSearchResult GetSelectedBSR()
		{
			// Row indices match positions in Fse.Results because Load adds exactly one row per
			// result in enumeration order; Use is enabled only when exactly one row is selected.
			return Fse.Results[ LV.SelectedIndices[ 0 ] ];
		}

		private void MenuTree_Click(object sender, System.EventArgs e)
		{
			try {
				Cursor.Current = Cursors.WaitCursor;
				FBSR.ShowCuttingTree( Fse.Results );
			}
			finally {
				Cursor.Current = Cursors.Default;
				// Runs in finally, so the dialog closes with Yes even if building the tree fails.
				FOK = true;
				DialogResult = DialogResult.Yes;
			}
		}

		private void MenuUse_Click(object sender, System.EventArgs e)
		{
			try {
				FBSR.SetNewBitting( GetSelectedBSR().SeriesID, GetSelectedBSR().Code );
			}
			finally {
				FOK = true;
				DialogResult = DialogResult.OK;
			}
		}

		private void FormBittingSearchResult_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if ( !FOK ) {
				DialogResult = DialogResult.No;
			}
		}

		private void FormBittingSearchResult_Load(object sender, System.EventArgs e)
		{
			MenuUse.Enabled = false;
			MenuTree.Enabled = false;
			try {
				LV.Columns.Add( "Bitting", 20, HorizontalAlignment.Left );
				LV.Columns.Add( "Code", 20, HorizontalAlignment.Left );
				if ( Fse.SearchAssociated ) {
					LV.Columns.Add( "Series", 20, HorizontalAlignment.Left );
				}

				foreach ( PIC.BittingSearchResult BSR in Fse.Results ) {
					ListViewItem LVI = new ListViewItem();
					LVI.Text = BSR.Bitting;
					LVI.SubItems.Add( BSR.Code );
					if ( Fse.SearchAssociated ) {
						LVI.SubItems.Add( BSR.SeriesDescription );
					}
					LV.Items.Add( LVI );
				}

				for ( int i = 0; i < LV.Columns.Count; i++ ) {
					// A width of -1 sizes each column to its widest item.
					LV.Columns[ i ].Width = -1;
				}
			}
			finally {
				MenuUse.Enabled = false;
				// A tree is offered only when there is more than one result.
				MenuTree.Enabled = Fse.Results.Count > 1;
				LV.Focus();
				// The caller opens this form only when there is at least one result, so row 0
				// exists.
				LV.Items[ 0 ].Selected = true;
			}
		}


		private void LV_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			MenuUse.Enabled = ( LV.SelectedIndices.Count == 1 );
		}

		private bool FActivated = false;

		private void FormBittingSearchResult_Activated(object sender, System.EventArgs e)
		{
			// Activated fires every time the form regains focus, including after the warning box
			// closes, so the check runs only once.
			if ( FActivated ) return;
			FActivated = true;

			// Paints the list before the modal warning covers it.
			this.Update();

			if ( Fse.TooManyResults ) {
				// Results.Count is the cap the engine stopped at, so it fills both placeholders.
				MessageBox.Show( String.Format( "More than {0} matches.  The first {0} are displayed.  Refine your search and try again.", Fse.Results.Count ), PIC.ICConst.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1 );
			}
		}

		private void FormBittingSearchResult_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
		{
			ICHelp.ShowHelp( this );
			hlpevent.Handled = true;
		}
	}
}
