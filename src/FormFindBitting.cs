/*
 * Builds a bitting-search form for one series: a row of cut-position labels, then one entry row
 * per axis of the series' card, and runs a search when Find is chosen or Enter is pressed. The
 * form is also the engine's progress receiver. It shows a progress panel, pumps messages so Stop
 * can be clicked, and answers SearchStopped. If matches are found they go to
 * FormBittingSearchResult; the form closes unless that dialog returns No. The soft input panel is
 * shown only when no hardware keyboard is detected, and the form panel shrinks to fit above it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace PIC
{
	internal class FormFindBitting : System.Windows.Forms.Form, IBittingSearchProgressReceiver
	{
		private Series FSeries;

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.MainMenu mainMenu1;
		private Microsoft.WindowsCE.Forms.InputPanel SIP;
		private System.Windows.Forms.Panel PanelForm;
		private System.Windows.Forms.Panel PanelSearching;
		private System.Windows.Forms.Label LblSearchDescription;
		private System.Windows.Forms.Button BtnStop;
		private System.Windows.Forms.ProgressBar Progress;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label LblHeading;
		private System.Windows.Forms.Panel PanelCriteria;
		private System.Windows.Forms.Panel PanelLabel;
		private System.Windows.Forms.MenuItem MenuFind;
		private System.Windows.Forms.MenuItem MenuMenu;
		private System.Windows.Forms.MenuItem MenuAssociated;
		private System.Windows.Forms.MenuItem MenuAdvanced;

		public FormFindBitting( IBittingSearchReceiver ABSR, Series ASeries )
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			FBSR = ABSR;
			FSeries = ASeries;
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
			this.MenuFind = new System.Windows.Forms.MenuItem();
			this.MenuMenu = new System.Windows.Forms.MenuItem();
			this.MenuAssociated = new System.Windows.Forms.MenuItem();
			this.MenuAdvanced = new System.Windows.Forms.MenuItem();
			this.SIP = new Microsoft.WindowsCE.Forms.InputPanel();
			this.PanelForm = new System.Windows.Forms.Panel();
			this.PanelSearching = new System.Windows.Forms.Panel();
			this.LblSearchDescription = new System.Windows.Forms.Label();
			this.BtnStop = new System.Windows.Forms.Button();
			this.Progress = new System.Windows.Forms.ProgressBar();
			this.label11 = new System.Windows.Forms.Label();
			this.PanelCriteria = new System.Windows.Forms.Panel();
			this.PanelLabel = new System.Windows.Forms.Panel();
			this.LblHeading = new System.Windows.Forms.Label();
			this.PanelForm.SuspendLayout();
			this.PanelSearching.SuspendLayout();
			this.PanelCriteria.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add( this.MenuFind );
			this.mainMenu1.MenuItems.Add( this.MenuMenu );
			// 
			// MenuFind
			// 
			this.MenuFind.Text = "Find";
			this.MenuFind.Click += new System.EventHandler( this.MenuFind_Click );
			// 
			// MenuMenu
			// 
			this.MenuMenu.MenuItems.Add( this.MenuAssociated );
			this.MenuMenu.MenuItems.Add( this.MenuAdvanced );
			this.MenuMenu.Text = "Menu";
			// 
			// MenuAssociated
			// 
			this.MenuAssociated.Checked = true;
			this.MenuAssociated.Text = "Search In Associated Series";
			this.MenuAssociated.Click += new System.EventHandler( this.MenuAssociated_Click );
			// 
			// MenuAdvanced
			// 
			this.MenuAdvanced.Text = "Enable Advanced Search";
			this.MenuAdvanced.Click += new System.EventHandler( this.MenuAdvanced_Click );
			// 
			// SIP
			// 
			this.SIP.EnabledChanged += new System.EventHandler( this.SIP_EnabledChanged );
			// 
			// PanelForm
			// 
			this.PanelForm.Anchor = ( ( System.Windows.Forms.AnchorStyles ) ( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom ) | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.PanelForm.BackColor = System.Drawing.Color.LightSteelBlue;
			this.PanelForm.Controls.Add( this.PanelSearching );
			this.PanelForm.Controls.Add( this.PanelCriteria );
			this.PanelForm.Controls.Add( this.LblHeading );
			this.PanelForm.Location = new System.Drawing.Point( 0, 0 );
			this.PanelForm.Name = "PanelForm";
			this.PanelForm.Size = new System.Drawing.Size( 240, 268 );
			// 
			// PanelSearching
			// 
			this.PanelSearching.Anchor = ( ( System.Windows.Forms.AnchorStyles ) ( ( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.PanelSearching.BackColor = System.Drawing.Color.LightSteelBlue;
			this.PanelSearching.Controls.Add( this.LblSearchDescription );
			this.PanelSearching.Controls.Add( this.BtnStop );
			this.PanelSearching.Controls.Add( this.Progress );
			this.PanelSearching.Controls.Add( this.label11 );
			this.PanelSearching.Location = new System.Drawing.Point( 0, 210 );
			this.PanelSearching.Name = "PanelSearching";
			this.PanelSearching.Size = new System.Drawing.Size( 240, 58 );
			this.PanelSearching.Visible = false;
			// 
			// LblSearchDescription
			// 
			this.LblSearchDescription.Anchor = ( ( System.Windows.Forms.AnchorStyles ) ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.LblSearchDescription.Font = new System.Drawing.Font( "Tahoma", 8F, System.Drawing.FontStyle.Regular );
			this.LblSearchDescription.Location = new System.Drawing.Point( 81, 6 );
			this.LblSearchDescription.Name = "LblSearchDescription";
			this.LblSearchDescription.Size = new System.Drawing.Size( 89, 16 );
			// 
			// BtnStop
			// 
			this.BtnStop.Anchor = ( ( System.Windows.Forms.AnchorStyles ) ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.BtnStop.Enabled = false;
			this.BtnStop.Location = new System.Drawing.Point( 176, 6 );
			this.BtnStop.Name = "BtnStop";
			this.BtnStop.Size = new System.Drawing.Size( 60, 20 );
			this.BtnStop.TabIndex = 2;
			this.BtnStop.Text = "Stop";
			this.BtnStop.Click += new System.EventHandler( this.BtnStop_Click );
			// 
			// Progress
			// 
			this.Progress.Anchor = ( ( System.Windows.Forms.AnchorStyles ) ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.Progress.Location = new System.Drawing.Point( 4, 32 );
			this.Progress.Name = "Progress";
			this.Progress.Size = new System.Drawing.Size( 232, 16 );
			// 
			// label11
			// 
			this.label11.Font = new System.Drawing.Font( "Tahoma", 8F, System.Drawing.FontStyle.Bold );
			this.label11.Location = new System.Drawing.Point( 4, 6 );
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size( 79, 16 );
			this.label11.Text = "Searching...";
			// 
			// PanelCriteria
			// 
			this.PanelCriteria.Anchor = ( ( System.Windows.Forms.AnchorStyles ) ( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom ) | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.PanelCriteria.AutoScroll = true;
			this.PanelCriteria.BackColor = System.Drawing.Color.LightSteelBlue;
			this.PanelCriteria.Controls.Add( this.PanelLabel );
			this.PanelCriteria.Location = new System.Drawing.Point( 0, 22 );
			this.PanelCriteria.Name = "PanelCriteria";
			this.PanelCriteria.Size = new System.Drawing.Size( 240, 246 );
			// 
			// PanelLabel
			// 
			this.PanelLabel.Location = new System.Drawing.Point( 4, 0 );
			this.PanelLabel.Name = "PanelLabel";
			this.PanelLabel.Size = new System.Drawing.Size( 232, 16 );
			// 
			// LblHeading
			// 
			this.LblHeading.Anchor = ( ( System.Windows.Forms.AnchorStyles ) ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.LblHeading.Font = new System.Drawing.Font( "Tahoma", 8F, System.Drawing.FontStyle.Bold );
			this.LblHeading.Location = new System.Drawing.Point( 4, 4 );
			this.LblHeading.Name = "LblHeading";
			this.LblHeading.Size = new System.Drawing.Size( 232, 18 );
			this.LblHeading.Text = "Find bitting";
			// 
			// FormFindBitting
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 96F, 96F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.LightSteelBlue;
			this.ClientSize = new System.Drawing.Size( 240, 268 );
			this.Controls.Add( this.PanelForm );
			this.Font = new System.Drawing.Font( "Tahoma", 8F, System.Drawing.FontStyle.Regular );
			this.KeyPreview = true;
			this.Menu = this.mainMenu1;
			this.Name = "FormFindBitting";
			this.Text = "Pocket InstaCode";
			this.Closed += new System.EventHandler( this.FormFindBitting_Closed );
			this.Activated += new System.EventHandler( this.FormFindBitting_Activated );
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler( this.FormFindBitting_HelpRequested );
			this.KeyDown += new System.Windows.Forms.KeyEventHandler( this.FormFindBitting_KeyDown );
			this.Load += new System.EventHandler( this.FormFindBitting_Load );
			this.PanelForm.ResumeLayout( false );
			this.PanelSearching.ResumeLayout( false );
			this.PanelCriteria.ResumeLayout( false );
			this.ResumeLayout( false );
		}

		#endregion

		/// <summary>
		/// Set by Stop, cleared by ProgressStart, and read through SearchStopped.
		/// </summary>
		private bool FSearchStopped;
		private long FProgressCount;
		private long FProgressMaximum;
		/// <summary>
		/// Repaint granularity for the single-step overload: the maximum divided by 50, at least 1.
		/// For example, a maximum of 1000 gives a step of 20, so the bar repaints about 50 times; a
		/// maximum of 30 gives 0, which becomes 1.
		/// </summary>
		private long FProgressStep;

		#region IBittingSearchProgressReceiver Members

		public void ProgressStart( long AProgressMaximum, string ASearchDescription )
		{
			BtnStop.Enabled = true;
			FProgressCount = 0;
			Progress.Value = 0;
			FProgressMaximum = AProgressMaximum;
			Progress.Maximum = (int) FProgressMaximum;
			FProgressStep = FProgressMaximum / 50;
			if ( FProgressStep == 0 ) FProgressStep = 1;

			LblSearchDescription.Text = ASearchDescription;
			PanelSearching.Visible = true;
			// Criteria are locked during the search; Stop stays usable because it sits in
			// PanelSearching.
			PanelCriteria.Enabled = false;
			FSearchStopped = false;
			this.Update();
		}

		public void ProgressStep()
		{
			FProgressCount += 1;

			// The search runs on the UI thread inside MenuFind_Click, so DoEvents is what lets a
			// Stop click be handled mid-search.
			if ( ( FProgressCount % FProgressStep ) == 0 ) {
				Progress.Value = (int) FProgressCount;
				Application.DoEvents();
			}
		}

		/// <summary>
		/// Unlike the single-step overload, this one repaints and pumps messages on every call.
		/// </summary>
		public void ProgressStep( long Step )
		{
			FProgressCount += Step;
			Progress.Value = (int) FProgressCount;
			Application.DoEvents();
		}

		public void ProgressFinished()
		{
			PanelCriteria.Enabled = true;
			PanelSearching.Visible = false;
			Progress.Value = 0;
			this.Update();
		}

		public bool SearchStopped()
		{
			return FSearchStopped;
		}

		#endregion

		private void BtnStop_Click(object sender, System.EventArgs e)
		{
			FSearchStopped = true;
			BtnStop.Enabled = false;
			this.Update();
			SIP.Enabled = !( Keyboard.HasKeyboard( Keyboard.DefaultCheckMethod ) );
		}

		private void FormFindBitting_Load(object sender, EventArgs e)
		{
			// All dimensions are based on 96 DPI
			scale = (int)(this.CurrentAutoScaleDimensions.Width / 96f);
		}

		private PIC.BittingFindEntry[] be;
		private System.Windows.Forms.Label[] FLabel;

		int scale = 1;

		private bool FActivated = false;

		private void FormFindBitting_Activated(object sender, System.EventArgs e)
		{
			// Controls are built on the first activation only; later activations, such as
			// returning from the results dialog or a message box, must not rebuild them.
			if ( FActivated ) return;
			FActivated = true;

			// Removes Search in Associated Series when not available
			if (FSeries.LinkedSeries.Count == 0)
			{
				// Unchecked before removal, so searches pass false for associated series.
				MenuAssociated.Checked = false;
				this.MenuMenu.MenuItems.Remove(this.MenuAssociated);
			}

			int Top = 0;
			int maxbittinglength = 0;
			// The label row needs as many labels as the longest axis bitting.
			for ( int i = 0; i < FSeries.Card2.Axes.Count; i++ ) {
				if ( FSeries.BittingLength[ i ] > maxbittinglength ) {
					maxbittinglength = FSeries.BittingLength[ i ];
				}
			}

			PanelLabel.Top = Top;
			// For example, a longest bitting of 6 at scale 1 gives 4 + 7*16 + 6 + 4 = 126 pixels.
			PanelLabel.Width = ( 4 + ( maxbittinglength + 1 ) * 16 + maxbittinglength + 4 ) * scale;
			FLabel = new Label[ maxbittinglength ];

			int Left = (21*scale);
			for ( int i = 0; i < maxbittinglength; i++ ) {
				FLabel[ i ] = new Label();
				FLabel[ i ].Font = new Font( "Tahoma", 8, FontStyle.Regular );
				FLabel[ i ].TextAlign = ContentAlignment.TopCenter;
				FLabel[ i ].Size = new Size( 16*scale, 12*scale );
				FLabel[ i ].Location = new Point( Left, 2*scale );

				// When IsMedeco is true, only even positions get text, numbered i/2+1, so indices
				// 0, 2 and 4 read 1, 2 and 3.
				if ( FSeries.IsMedeco() ) {
					if ( ( i % 2 ) == 0 ) {
						FLabel[ i ].Text = ( ( i / 2 ) + 1 ).ToString();
					}
				}
				else {
					FLabel[ i ].Text = ( i + 1 ).ToString();
				}
				PanelLabel.Controls.Add( FLabel[ i ] );
				// Each label is 16*scale wide with a 1*scale gap.
				Left = FLabel[ i ].Left + FLabel[ i ].Width + 1 * scale;
			}
			Top += PanelLabel.Top + PanelLabel.Height + 3*scale;

			this.Update();

			be = new BittingFindEntry[ FSeries.Card2.Axes.Count ];
			for ( int i = 0; i < FSeries.Card2.Axes.Count; i++ ) {
				// Each entry row is stacked below the previous one with a 3*scale gap; rows are
				// children of PanelCriteria, which scrolls.
				be[ i ] = new BittingFindEntry( FSeries, i, PanelCriteria, Top, LblHeading.Left, scale );
				Top += be[ i ].Height + 3*scale;
				this.Update();
			}
			this.Update();
			// Assumes the card has at least one axis.
			be[ 0 ].Focus();
			Cursor.Current = Cursors.Default;

			SIP.Enabled = !( Keyboard.HasKeyboard( Keyboard.DefaultCheckMethod ) );
		}

		private void SIP_EnabledChanged(object sender, System.EventArgs e)
		{
			if ( SIP.Enabled ) {
				// While the input panel is up, the form panel is cut to the visible desktop
				// height, so the criteria scroll instead of hiding behind it.
				PanelForm.Height = SIP.VisibleDesktop.Height;
			}
			else {
				PanelForm.Height = this.ClientSize.Height;
			}
		}

		private void FormFindBitting_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// KeyPreview lets the form see keys first. Up and Down move between entry rows and are
			// consumed even at the first or last row.
			if ( e.KeyCode == Keys.Up ) {
				for ( int i = 0; i < FSeries.Card2.Axes.Count; i++ ) {
					if ( be[ i ].HasFocus() ) {
						if ( i > 0 ) {
							be[ i - 1 ].Focus();
						}
						e.Handled = true;
						return;
					}
				}
			}

			if ( e.KeyCode == Keys.Down ) {
				for ( int i = 0; i < FSeries.Card2.Axes.Count; i++ ) {
					if ( be[ i ].HasFocus() ) {
						if ( i < FSeries.Card2.Axes.Count - 1 ) {
							be[ i + 1 ].Focus();
						}
						e.Handled = true;
						return;
					}
				}
			}

			if ( e.KeyCode == Keys.Enter ) {
				// Enter runs the same path as the Find menu.
				MenuFind_Click( null, null );
				e.Handled = true;
			}
		}

		private IBittingSearchReceiver FBSR;

		private void MenuFind_Click(object sender, System.EventArgs e)
		{
			// We *must* catch any exception, since otherwise we'll be closed down
			BittingSearchEngine Se = null;
			try {
				MenuFind.Enabled = false;
				MenuMenu.Enabled = false;

				// Let the PC refresh itself so the button gets unhilited
				Application.DoEvents();

				// The search runs only if at least one axis has a non-blank match code.
				bool Found = false;
				for ( int i = 0; i < FSeries.Card2.Axes.Count; i++ ) {
					if ( be[ i ].GetCodeToMatch().Trim() != "" ) {
						Found = true;
						break;
					}
				}
				if ( !Found ) {
					MessageBox.Show( "No cuts specified", PIC.ICConst.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1 );
					return;
				}

				SIP.Enabled = false;
				try {
					try {
						string MatchCode = "";
						string IgnoreCode = "";
						string OneUpCode = "";
						// Each code kind is concatenated across axes in axis order into one
						// string.
						for ( int i = 0; i < FSeries.Card2.Axes.Count; i++ ) {
							MatchCode += be[ i ].GetCodeToMatch();
							IgnoreCode += be[ i ].GetCodeToIgnore();
							OneUpCode += be[ i ].GetCodeOneUp();
						}
						Se = new BittingSearchEngine( FSeries, MenuAssociated.Checked, MatchCode, IgnoreCode, OneUpCode, this );
					}
					catch ( Exception E ) {
						MessageBox.Show( "Fatal search error: " + E.Message, ICConst.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1 );
						SIP.Enabled = !( Keyboard.HasKeyboard( Keyboard.DefaultCheckMethod ) );
						return;
					}
				}
				finally {
					// Hides the progress panel and unlocks the criteria after a search or a
					// construction error.
					this.ProgressFinished();
				}
			}
			finally {
				// Menus come back on every path, including the "No cuts" return.
				MenuFind.Enabled = true;
				MenuMenu.Enabled = true;
			}

			// Se is non-null here, because every path where it stays null has already returned.
			if ( !this.SearchStopped() ) {
				if ( Se.Results.Count > 0 ) {
					// The caption is blanked while the results dialog is open and restored in
					// finally.
					string OldCaption = this.Text;
					this.Text = "";
					try {
						FormBittingSearchResult FormBSR = new FormBittingSearchResult( FBSR, Se );
						DialogResult DR = FormBSR.ShowDialog();
						// No means the result form closed without Use or Tree, so this form stays
						// open for refinement; any other result means the receiver got a choice.
						if ( DR == DialogResult.No ) {
							SIP.Enabled = !( Keyboard.HasKeyboard( Keyboard.DefaultCheckMethod ) );
						}
						else {
							this.Close();
						}
					}
					finally {
						this.Text = OldCaption;
					}
				}
				else {
					MessageBox.Show( "No matching bittings were found", PIC.ICConst.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1 );
					SIP.Enabled = !( Keyboard.HasKeyboard( Keyboard.DefaultCheckMethod ) );
				}
			}
			else {
				SIP.Enabled = !( Keyboard.HasKeyboard( Keyboard.DefaultCheckMethod ) );
			}
		}

		private void MenuAdvanced_Click(object sender, System.EventArgs e)
		{
			MenuAdvanced.Checked = !MenuAdvanced.Checked;
			for ( int i = 0; i < FSeries.Card2.Axes.Count; i++ ) {
				be[i].SetAdvanced(MenuAdvanced.Checked);
			}
		}
		private void MenuAssociated_Click(object sender, System.EventArgs e)
		{
			MenuAssociated.Checked = !MenuAssociated.Checked;
		}

		private void FormFindBitting_Closed(object sender, System.EventArgs e)
		{
			// Hides the soft input panel once the form is gone.
			SIP.Enabled = false;
		}

		private void FormFindBitting_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
		{
			ICHelp.ShowHelp( this );
			hlpevent.Handled = true;
		}
	}
}
