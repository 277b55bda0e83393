/*
 * An options dialog that fills its General tab, key blank list and machine list from
 * Preferences.Singleton and DataStore.Singleton when it loads, and writes the user's choices back
 * when it closes. The Closing handler checks that the two preferred key blank manufacturers
 * differ, then asks Yes/No/Cancel. On Yes it copies every control into the shared Preferences
 * object, calls Save and sets FSaved, which callers read through Saved. Resizes are handled
 * through a 200 ms timer so the list view columns are refitted once after the resize, not on every
 * Resize event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace PIC
{
	public class FormOptions : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TabControl TC;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.TabPage tabPage3;
		private System.Windows.Forms.ComboBox ComboCardMeasurementUnits;
		private System.Windows.Forms.ComboBox ComboKeyBlankManufacturer2;
		private System.Windows.Forms.ComboBox ComboKeyBlankManufacturer1;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.CheckBox cbShowKeyBlanksInResults;
		private System.Windows.Forms.ComboBox ComboCardManufacturer;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ListView LVKeyBlanks;
		private System.Windows.Forms.ColumnHeader ColumnHeaderKeyBlanks;
		private System.Windows.Forms.ListView LVMachines;
		private System.Windows.Forms.ColumnHeader ColumnHeaderMachineName;
		private Microsoft.WindowsCE.Forms.InputPanel SIP;
		private System.Windows.Forms.ContextMenu contextMenuKeys;
		private System.Windows.Forms.MenuItem MenuToggleKeys;
		private System.Windows.Forms.ContextMenu contextMenuMachines;
		private System.Windows.Forms.MenuItem MenuToggleMachines;
		private System.Windows.Forms.CheckBox cbUseSIP;
		#region Members
		private System.Windows.Forms.Timer timerResize;
		/// <summary>
		/// Set only in FormOptions_Closing: true after the Yes branch has saved, false after No.
		/// </summary>
		private bool FSaved;
		#endregion
		/// <summary>
		/// Stays false unless the user answered Yes in the save prompt and Preferences.Save was
		/// called.
		/// </summary>
		public bool Saved
		{
			get
			{
				return(FSaved);
			}
		}
		public FormOptions()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		private void FormOptions_Load(object sender, System.EventArgs e)
		{
			// The soft input panel starts disabled while the dialog opens.
			this.SIP.Enabled = false;
			Preferences p = Preferences.Singleton;
			CardMfg.PopulateCombo(this.ComboCardManufacturer);	
			DataStore.Singleton.PopulateKeyBlankManufacturerCombo(ComboKeyBlankManufacturer1, false);
			DataStore.Singleton.PopulateKeyBlankManufacturerCombo(ComboKeyBlankManufacturer2, false);
			CardUnitMeasurement.PopulateCombo(this.ComboCardMeasurementUnits);
			// Each combo is selected by finding the stored value's display text among its items;
			// if the text is not found, IndexOf gives -1 and the combo has no selection.
			this.ComboCardManufacturer.SelectedIndex = this.ComboCardManufacturer.Items.IndexOf(CardMfg.Descriptions[(int)p.PreferredCardMfg]);
			ComboKeyBlankManufacturer1.SelectedIndex = ComboKeyBlankManufacturer1.Items.IndexOf(DataStore.Singleton.GetKeyBlankManufacturer(p.PreferredKeyBlankManufacturerID1));
			ComboKeyBlankManufacturer2.SelectedIndex = ComboKeyBlankManufacturer2.Items.IndexOf(DataStore.Singleton.GetKeyBlankManufacturer(p.PreferredKeyBlankManufacturerID2));
			ComboCardMeasurementUnits.SelectedIndex = ComboCardMeasurementUnits.Items.IndexOf(CardUnitMeasurement.Descriptions[(int)p.CardUnits]);
			this.cbShowKeyBlanksInResults.Checked = Preferences.Singleton.ShowKeyBlankInResults;
			this.cbUseSIP.Checked = Preferences.Singleton.UseSIP;
			this.Update();
			for(int i=0;i<DataStore.Singleton.KeyBlankManufacturers.Count;i++)
			{
				// Only manufacturers whose Original flag is false are listed; the rest get no row
				// and are not written back in Closing.
				if(!(DataStore.Singleton.KeyBlankManufacturers[i] as KeyBlankManufacturer).Original)
				{
					string name=(DataStore.Singleton.KeyBlankManufacturers[i] as KeyBlankManufacturer).KeyBlankManufacturerName;
					ListViewItem li=new ListViewItem();
					li.Text=name;
					// DisplayKeyBlank is indexed by manufacturer ID, not by list position.
					li.Checked=p.DisplayKeyBlank[(DataStore.Singleton.KeyBlankManufacturers[i] as KeyBlankManufacturer).KeyBlankManufacturerID];
					this.LVKeyBlanks.Items.Add(li);
				}
			}
			// Rows are added in A1..KOJI order, the same order Closing uses when it reads
			// LVMachines.Items[(int)t] back.
			for(MachineMfg.MachineMfgType t=MachineMfg.MachineMfgType.A1;t<=MachineMfg.MachineMfgType.KOJI;t++)
			{
				ListViewItem li=new ListViewItem();
				li.Text=MachineMfg.Descriptions[(int)t];
				li.Checked=p.DisplayMachine[t];
				this.LVMachines.Items.Add(li);			
			}
		}


		private void MenuToggleKeys_Click(object sender, System.EventArgs e)
		{
			// Inverts each row's check rather than checking all, so mixed selections flip item by
			// item.
			for(int i=0;i<LVKeyBlanks.Items.Count;i++)
				LVKeyBlanks.Items[i].Checked=!LVKeyBlanks.Items[i].Checked;
		}

		private void MenuToggleMachines_Click(object sender, System.EventArgs e)
		{
			for(int i=0;i<LVMachines.Items.Count;i++)
				LVMachines.Items[i].Checked=!LVMachines.Items[i].Checked;		
		}

		private void FormOptions_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Validate, because we've closed the form with an OK button click
			if(ComboKeyBlankManufacturer1.SelectedIndex==ComboKeyBlankManufacturer2.SelectedIndex)
			{
				e.Cancel=true;
				MessageBox.Show("First and Second preferred key blank manufacturers must be different", ICConst.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
			}
			else
			{
				// Yes saves and closes, No closes without saving, and Cancel keeps the dialog
				// open.
				DialogResult result=MessageBox.Show("Save options?", ICConst.AppTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
				if(result==DialogResult.Cancel)
				{
					e.Cancel=true;
					return;
				}
				if(result==DialogResult.Yes)
				{
					// Must run before ShowKeyBlankInResults is overwritten below; the warning
					// appears only when the option goes from off to on.
					if(!Preferences.Singleton.ShowKeyBlankInResults)
						if(cbShowKeyBlanksInResults.Checked)
							MessageBox.Show("You have chosen to display key blanks in the search results." 
								+ "  Please note that this will make results take longer to appear"
								, ICConst.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);

					Preferences p=Preferences.Singleton;
					p.PreferredCardMfg=CardMfg.GetTypeFromDescription(this.ComboCardManufacturer.Text);
					p.PreferredKeyBlankManufacturerID1=DataStore.Singleton.GetKeyBlankManufacturerID(this.ComboKeyBlankManufacturer1.Text);
					p.PreferredKeyBlankManufacturerID2=DataStore.Singleton.GetKeyBlankManufacturerID(this.ComboKeyBlankManufacturer2.Text);
					p.CardUnits=CardUnitMeasurement.GetTypeFromDescription(this.ComboCardMeasurementUnits.Text);
					p.ShowKeyBlankInResults=cbShowKeyBlanksInResults.Checked;
					p.UseSIP=this.cbUseSIP.Checked;
					for(int i=0;i<LVKeyBlanks.Items.Count;i++)
					{
						string name=LVKeyBlanks.Items[i].Text;
						// Both preferred manufacturers are always stored as displayed, whatever
						// their checkbox says.
						if(name==ComboKeyBlankManufacturer1.Text 
							|| name==ComboKeyBlankManufacturer2.Text)
							p.DisplayKeyBlank[DataStore.Singleton.GetKeyBlankManufacturerID(name)]=true;
						else
							p.DisplayKeyBlank[DataStore.Singleton.GetKeyBlankManufacturerID(name)]=LVKeyBlanks.Items[i].Checked;
					}	
					for(MachineMfg.MachineMfgType t=MachineMfg.MachineMfgType.A1;t<=MachineMfg.MachineMfgType.KOJI;t++)
						p.DisplayMachine[t]=LVMachines.Items[(int)t].Checked;
					// Save runs only after every field has been copied into the singleton.
					p.Save();
					this.DialogResult=DialogResult.OK;
					this.FSaved=true;
				}
				// No discards the edits; the Preferences object was not touched in this path.
				if(result==DialogResult.No)
				{
					this.DialogResult=DialogResult.Cancel;
					this.FSaved=false;
				}
				// Reached for Yes and No; Cancel returned earlier with the close cancelled.
				e.Cancel=false;
			}
		}

		private void FormOptions_Resize(object sender, System.EventArgs e)
		{
			// Each Resize only enables the timer; the column work happens in timerResize_Tick.
			timerResize.Enabled=true;
		}


		private void timerResize_Tick(object sender, System.EventArgs e)
		{
			// Skips a tick that arrives after the timer has already been switched off.
			if(!timerResize.Enabled)
				return;

			// Disabling first makes each burst of resizes refit the columns only once.
			timerResize.Enabled=false;  
			// A width of -2 asks the list view to size the column to fit the control.
			ColumnHeaderMachineName.Width=-2;
			ColumnHeaderKeyBlanks.Width=-2;
		}

		private void SIP_EnabledChanged(object sender, System.EventArgs e)
		{
		}


		private void FormOptions_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
		{
			ICHelp.ShowHelp(this);
			// Marking the event handled stops it from being passed on after the help has been
			// shown.
			hlpevent.Handled=true;
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are disposed only on an explicit Dispose, not from a finalizer.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
	
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.label1 = new System.Windows.Forms.Label();
			this.TC = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.cbUseSIP = new System.Windows.Forms.CheckBox();
			this.ComboCardMeasurementUnits = new System.Windows.Forms.ComboBox();
			this.ComboKeyBlankManufacturer2 = new System.Windows.Forms.ComboBox();
			this.ComboKeyBlankManufacturer1 = new System.Windows.Forms.ComboBox();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.cbShowKeyBlanksInResults = new System.Windows.Forms.CheckBox();
			this.ComboCardManufacturer = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.LVKeyBlanks = new System.Windows.Forms.ListView();
			this.ColumnHeaderKeyBlanks = new System.Windows.Forms.ColumnHeader();
			this.contextMenuKeys = new System.Windows.Forms.ContextMenu();
			this.MenuToggleKeys = new System.Windows.Forms.MenuItem();
			this.tabPage3 = new System.Windows.Forms.TabPage();
			this.LVMachines = new System.Windows.Forms.ListView();
			this.ColumnHeaderMachineName = new System.Windows.Forms.ColumnHeader();
			this.contextMenuMachines = new System.Windows.Forms.ContextMenu();
			this.MenuToggleMachines = new System.Windows.Forms.MenuItem();
			this.SIP = new Microsoft.WindowsCE.Forms.InputPanel();
			this.timerResize = new System.Windows.Forms.Timer();
			this.TC.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.tabPage3.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			this.label1.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.label1.Location = new System.Drawing.Point(4, 4);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(233, 16);
			this.label1.Text = "Options";
			// 
			// TC
			// 
			this.TC.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			this.TC.Controls.Add(this.tabPage1);
			this.TC.Controls.Add(this.tabPage2);
			this.TC.Controls.Add(this.tabPage3);
			this.TC.Dock = System.Windows.Forms.DockStyle.None;
			this.TC.Location = new System.Drawing.Point(0, 23);
			this.TC.Name = "TC";
			this.TC.SelectedIndex = 0;
			this.TC.Size = new System.Drawing.Size(240, 245);
			this.TC.TabIndex = 2;
			// 
			// tabPage1
			// 
			this.tabPage1.BackColor = System.Drawing.Color.LightSteelBlue;
			this.tabPage1.Controls.Add(this.cbUseSIP);
			this.tabPage1.Controls.Add(this.ComboCardMeasurementUnits);
			this.tabPage1.Controls.Add(this.ComboKeyBlankManufacturer2);
			this.tabPage1.Controls.Add(this.ComboKeyBlankManufacturer1);
			this.tabPage1.Controls.Add(this.label5);
			this.tabPage1.Controls.Add(this.label4);
			this.tabPage1.Controls.Add(this.label3);
			this.tabPage1.Controls.Add(this.cbShowKeyBlanksInResults);
			this.tabPage1.Controls.Add(this.ComboCardManufacturer);
			this.tabPage1.Controls.Add(this.label2);
			this.tabPage1.Location = new System.Drawing.Point(0, 0);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Size = new System.Drawing.Size(240, 222);
			this.tabPage1.Text = "General";
			// 
			// cbUseSIP
			// 
			this.cbUseSIP.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.cbUseSIP.Location = new System.Drawing.Point(4, 121);
			this.cbUseSIP.Name = "cbUseSIP";
			this.cbUseSIP.Size = new System.Drawing.Size(210, 18);
			this.cbUseSIP.TabIndex = 13;
			this.cbUseSIP.Text = "Use Soft Input Panel";
			// 
			// ComboCardMeasurementUnits
			// 
			this.ComboCardMeasurementUnits.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.ComboCardMeasurementUnits.Location = new System.Drawing.Point(122, 98);
			this.ComboCardMeasurementUnits.Name = "ComboCardMeasurementUnits";
			this.ComboCardMeasurementUnits.Size = new System.Drawing.Size(110, 20);
			this.ComboCardMeasurementUnits.TabIndex = 8;
			// 
			// ComboKeyBlankManufacturer2
			// 
			this.ComboKeyBlankManufacturer2.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.ComboKeyBlankManufacturer2.Location = new System.Drawing.Point(122, 76);
			this.ComboKeyBlankManufacturer2.Name = "ComboKeyBlankManufacturer2";
			this.ComboKeyBlankManufacturer2.Size = new System.Drawing.Size(110, 20);
			this.ComboKeyBlankManufacturer2.TabIndex = 7;
			// 
			// ComboKeyBlankManufacturer1
			// 
			this.ComboKeyBlankManufacturer1.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.ComboKeyBlankManufacturer1.Location = new System.Drawing.Point(122, 54);
			this.ComboKeyBlankManufacturer1.Name = "ComboKeyBlankManufacturer1";
			this.ComboKeyBlankManufacturer1.Size = new System.Drawing.Size(110, 20);
			this.ComboKeyBlankManufacturer1.TabIndex = 6;
			// 
			// label5
			// 
			this.label5.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.label5.Location = new System.Drawing.Point(4, 102);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(116, 16);
			this.label5.Text = "Depth && Space Units:";
			// 
			// label4
			// 
			this.label4.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.label4.Location = new System.Drawing.Point(4, 80);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(115, 16);
			this.label4.Text = "Preferred Key Blank 2:";
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.label3.Location = new System.Drawing.Point(4, 58);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(116, 16);
			this.label3.Text = "Preferred Key Blank 1:";
			// 
			// cbShowKeyBlanksInResults
			// 
			this.cbShowKeyBlanksInResults.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.cbShowKeyBlanksInResults.Location = new System.Drawing.Point(4, 30);
			this.cbShowKeyBlanksInResults.Name = "cbShowKeyBlanksInResults";
			this.cbShowKeyBlanksInResults.Size = new System.Drawing.Size(210, 18);
			this.cbShowKeyBlanksInResults.TabIndex = 2;
			this.cbShowKeyBlanksInResults.Text = "Show Key Blanks In Search Results";
			// 
			// ComboCardManufacturer
			// 
			this.ComboCardManufacturer.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.ComboCardManufacturer.Location = new System.Drawing.Point(124, 4);
			this.ComboCardManufacturer.Name = "ComboCardManufacturer";
			this.ComboCardManufacturer.Size = new System.Drawing.Size(110, 20);
			this.ComboCardManufacturer.TabIndex = 1;
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.label2.Location = new System.Drawing.Point(4, 8);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(103, 16);
			this.label2.Text = "Preferred Card No:";
			// 
			// tabPage2
			// 
			this.tabPage2.BackColor = System.Drawing.Color.LightSteelBlue;
			this.tabPage2.Controls.Add(this.LVKeyBlanks);
			this.tabPage2.Location = new System.Drawing.Point(0, 0);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Size = new System.Drawing.Size(240, 222);
			this.tabPage2.Text = "Key Blanks";
			// 
			// LVKeyBlanks
			// 
			this.LVKeyBlanks.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			this.LVKeyBlanks.CheckBoxes = true;
			this.LVKeyBlanks.Columns.Add(this.ColumnHeaderKeyBlanks);
			this.LVKeyBlanks.ContextMenu = this.contextMenuKeys;
			this.LVKeyBlanks.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.LVKeyBlanks.FullRowSelect = true;
			this.LVKeyBlanks.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.LVKeyBlanks.Location = new System.Drawing.Point(4, 4);
			this.LVKeyBlanks.Name = "LVKeyBlanks";
			this.LVKeyBlanks.Size = new System.Drawing.Size(232, 216);
			this.LVKeyBlanks.TabIndex = 0;
			this.LVKeyBlanks.View = System.Windows.Forms.View.Details;
			// 
			// ColumnHeaderKeyBlanks
			// 
			this.ColumnHeaderKeyBlanks.Text = "Select key blanks to display";
			this.ColumnHeaderKeyBlanks.Width = 216;
			// 
			// contextMenuKeys
			// 
			this.contextMenuKeys.MenuItems.Add(this.MenuToggleKeys);
			// 
			// MenuToggleKeys
			// 
			this.MenuToggleKeys.Text = "Toggle";
			this.MenuToggleKeys.Click += new System.EventHandler(this.MenuToggleKeys_Click);
			// 
			// tabPage3
			// 
			this.tabPage3.BackColor = System.Drawing.Color.LightSteelBlue;
			this.tabPage3.Controls.Add(this.LVMachines);
			this.tabPage3.Location = new System.Drawing.Point(0, 0);
			this.tabPage3.Name = "tabPage3";
			this.tabPage3.Size = new System.Drawing.Size(240, 222);
			this.tabPage3.Text = "Machines";
			// 
			// LVMachines
			// 
			this.LVMachines.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			this.LVMachines.CheckBoxes = true;
			this.LVMachines.Columns.Add(this.ColumnHeaderMachineName);
			this.LVMachines.ContextMenu = this.contextMenuMachines;
			this.LVMachines.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.LVMachines.FullRowSelect = true;
			this.LVMachines.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.LVMachines.Location = new System.Drawing.Point(4, 4);
			this.LVMachines.Name = "LVMachines";
			this.LVMachines.Size = new System.Drawing.Size(232, 216);
			this.LVMachines.TabIndex = 1;
			this.LVMachines.View = System.Windows.Forms.View.Details;
			// 
			// ColumnHeaderMachineName
			// 
			this.ColumnHeaderMachineName.Text = "Select machines to display";
			this.ColumnHeaderMachineName.Width = 216;
			// 
			// contextMenuMachines
			// 
			this.contextMenuMachines.MenuItems.Add(this.MenuToggleMachines);
			// 
			// MenuToggleMachines
			// 
			this.MenuToggleMachines.Text = "Toggle";
			this.MenuToggleMachines.Click += new System.EventHandler(this.MenuToggleMachines_Click);
			// 
			// SIP
			// 
			this.SIP.EnabledChanged += new System.EventHandler(this.SIP_EnabledChanged);
			// 
			// timerResize
			// 
			this.timerResize.Interval = 200;
			this.timerResize.Tick += new System.EventHandler(this.timerResize_Tick);
			// 
			// FormOptions
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.BackColor = System.Drawing.Color.LightSteelBlue;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.TC);
			this.Controls.Add(this.label1);
			this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.Menu = this.mainMenu1;
			this.Name = "FormOptions";
			this.Text = "Pocket InstaCode";
			this.Resize += new System.EventHandler(this.FormOptions_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormOptions_Closing);
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.FormOptions_HelpRequested);
			this.Load += new System.EventHandler(this.FormOptions_Load);
			this.TC.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.tabPage3.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion


	}
}
