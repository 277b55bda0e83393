/*
 * Runs the main window: a scrolling criteria panel built in code row by row, plus a menu. Search
 * builds a SearchEngine from the fields and stops there if ParamsValid is false. Otherwise it
 * locks the criteria and menus, shows the progress panel and runs DoSearch on the UI thread, with
 * this form as progress receiver. ProgressStep pumps messages so a Stop click can set
 * FSearchStopped, which the engine polls through SearchStopped. A finally block restores the
 * controls, and the results are then shown unless the search was stopped. Changing the make
 * refills the models, and changing the model refills the years and sets whether the procedures
 * menu is enabled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PIC
{
    /// <summary>
    /// The search criteria. Search runs SearchEngine on the UI thread with a progress panel whose
    /// Stop button the engine polls, then lists the results.
    /// </summary>
    internal class FormMain : Form, ISeriesSearchProgress
    {
        private MainMenu mainMenu1;
        private MenuItem MenuSearch;
        private MenuItem MenuMenu;
        private MenuItem MenuOptions;
        private MenuItem MenuASP;
        private MenuItem MenuAbout;
        private MenuItem MenuExit;
        private Panel PanelCriteria;
        private TextBox TextCode;
        private ComboBox ComboManufacturer;
        private ComboBox ComboModel;
        private ComboBox ComboYear;
        private ComboBox ComboKeyBlankManufacturer;
        private TextBox TextKeyBlank;
        private Button BtnKeyBlankHelp;
        private ComboBox ComboCardMfg;
        private TextBox TextCardNumber;
        private ComboBox ComboLockType;
        private ComboBox ComboKeyType;
        private ComboBox ComboCuts;
        private TextBox TextISN;
        private Panel PanelSearching;
        private ProgressBar Progress;
        private Button BtnStop;
        /// <summary>
        /// Top of the next criteria row in PanelCriteria. AddRow advances it by 22 from 4, giving
        /// rows at 4, 26, 48 and so on, so the call order in InitializeComponent is the order on
        /// screen.
        /// </summary>
        private int FTop = 4;
        /// <summary>
        /// Cleared at the start of each search and set by BtnStop. The engine reads it through
        /// SearchStopped, and MenuSearch_Click reads it after DoSearch to skip showing results.
        /// </summary>
        private bool FSearchStopped;

        public FormMain()
        {
            InitializeComponent();
            DataStore.Singleton.PopulateManufacturerCombo(ComboManufacturer);
            DataStore.Singleton.PopulateKeyBlankManufacturerCombo(ComboKeyBlankManufacturer, true);
            CardMfg.PopulateCombo(ComboCardMfg);
            // The card kind combo lists Descriptions in CardMfgType order, so the enum value
            // serves as the index.
            ComboCardMfg.SelectedIndex = (int)Preferences.Singleton.PreferredCardMfg;
            foreach (string s in LockApplication.Descriptions)
                ComboLockType.Items.Add(s);
            // MakeSearchEngine casts SelectedIndex straight to LockType, so the combo's item order
            // must match that enum.
            ComboLockType.SelectedIndex = 0;
            foreach (string s in KeyBlankType.Descriptions)
                ComboKeyType.Items.Add(s);
            // SelectedIndex is likewise cast to KeyBlankGroupType in MakeSearchEngine.
            ComboKeyType.SelectedIndex = 0;
            DataStore.Singleton.PopulateCutsCombo(ComboCuts);
        }

        private int ManufacturerID
        {
            get { return DataStore.Singleton.GetManufacturerID(ComboManufacturer.Text); }
        }

        private int ModelID
        {
            // Index 0 and no selection (-1) both give 0, which MakeSearchEngine passes on as the
            // model and which disables the procedures menu.
            get { return ComboModel.SelectedIndex > 0 ? DataStore.Singleton.GetModelID(ManufacturerID, ComboModel.Text) : 0; }
        }

        private void ComboManufacturer_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataStore.Singleton.PopulateModelCombo(ComboModel, ManufacturerID);
        }

        private void ComboModel_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataStore.Singleton.PopulateYearCombo(ComboYear, ManufacturerID, ModelID);
            // The procedures window is built from ModelID, so it is offered only when a model
            // resolves to a nonzero ID.
            MenuASP.Enabled = ModelID != 0;
        }

        private void BtnKeyBlankHelp_Click(object sender, EventArgs e)
        {
            using (FormKeyBlankHelp frm = new FormKeyBlankHelp(DataStore.Singleton.GetKeyBlankManufacturerID(ComboKeyBlankManufacturer.Text), TextKeyBlank.Text.Trim()))
            {
                frm.ShowDialog();
                // The key blank text is taken from the dialog whatever button closed it.
                TextKeyBlank.Text = frm.KeyBlank;
            }
        }

        /// <summary>
        /// The engine for the criteria as they stand; "all" and empty fields set nothing.
        /// </summary>
        internal SearchEngine MakeSearchEngine()
        {
            int isn;
            // An empty or non-numeric ISN leaves isn at 0, because TryParse sets its output to 0
            // on failure.
            int.TryParse(TextISN.Text.Trim(), out isn);
            return new SearchEngine(TextCode.Text.Trim(), ManufacturerID, ModelID, ComboYear.SelectedIndex > 0 ? ComboYear.Text : "",
                DataStore.Singleton.GetKeyBlankManufacturerID(ComboKeyBlankManufacturer.Text), TextKeyBlank.Text.Trim(),
                CardMfg.GetTypeFromDescription(ComboCardMfg.Text), TextCardNumber.Text.Trim(),
                (LockApplication.LockType)ComboLockType.SelectedIndex, (KeyBlankType.KeyBlankGroupType)ComboKeyType.SelectedIndex,
                ComboCuts.SelectedIndex > 0 ? ComboCuts.Text : "", isn);
        }

        private void MenuSearch_Click(object sender, EventArgs e)
        {
            SearchEngine se = MakeSearchEngine();
            if (!se.ParamsValid())
                return;
            // The menus and criteria stay locked while DoEvents runs inside the search, so no
            // second search or dialog can start.
            MenuSearch.Enabled = MenuMenu.Enabled = false;
            PanelCriteria.Enabled = false;
            PanelSearching.Visible = true;
            BtnStop.Enabled = true;
            Progress.Value = 0;
            FSearchStopped = false;
            // Paints the progress panel before the search takes over the UI thread.
            Update();
            // The finally block restores the controls even if DoSearch throws.
            try
            {
                se.DoSearch(this);
            }
            finally
            {
                PanelSearching.Visible = false;
                PanelCriteria.Enabled = true;
                MenuSearch.Enabled = MenuMenu.Enabled = true;
            }
            // A stopped search shows nothing, neither the no-match message nor the partial
            // results.
            if (FSearchStopped)
                return;
            if (se.Results.Count == 0)
                MessageBox.Show("No matching series were found", ICConst.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            else
                using (FormSearchResult frm = new FormSearchResult(se))
                    frm.ShowDialog();
        }

        #region ISeriesSearchProgress Members

        public void ProgressStep()
        {
            // The bar cycles rather than showing a fraction. With Maximum 50 the value runs from 0
            // to 49 and then wraps to 0.
            Progress.Value = (Progress.Value + 1) % Progress.Maximum;
            // The search runs on the UI thread; this lets a click on Stop be handled.
            Application.DoEvents();
        }

        public void ProgressSQLFinished()
        {
            Update();
        }

        public bool SearchStopped()
        {
            return FSearchStopped;
        }

        #endregion

        private void BtnStop_Click(object sender, EventArgs e)
        {
            FSearchStopped = true;
            BtnStop.Enabled = false;
        }

        private void MenuOptions_Click(object sender, EventArgs e)
        {
            using (FormOptions frm = new FormOptions())
                if (frm.ShowDialog() == DialogResult.OK)
                    ComboCardMfg.SelectedIndex = (int)Preferences.Singleton.PreferredCardMfg;
        }

        private void MenuASP_Click(object sender, EventArgs e)
        {
            using (FormASP frm = new FormASP(new ASP(ManufacturerID, ModelID)))
                frm.ShowDialog();
        }

        private void MenuAbout_Click(object sender, EventArgs e)
        {
            MessageBox.Show("Data version: " + DataStore.Singleton.GetDataVersion() + "\r\nRegistered to: " + ICReg.Singleton.CompanyName,
                ICConst.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
        }

        private void MenuExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void FormMain_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            ICHelp.ShowHelp(this);
            // Marking the event handled keeps it from being passed on after the help is shown.
            hlpevent.Handled = true;
        }

        private T AddRow<T>(string ACaption, T AControl, int AWidth) where T : Control
        {
            Label label = new Label();
            label.Text = ACaption;
            label.Bounds = new Rectangle(4, FTop + 2, 70, 16);
            AControl.Bounds = new Rectangle(76, FTop, AWidth, 20);
            PanelCriteria.Controls.Add(label);
            PanelCriteria.Controls.Add(AControl);
            FTop += 22;
            return AControl;
        }

        private ComboBox NewCombo(EventHandler AChanged)
        {
            ComboBox combo = new ComboBox();
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            if (AChanged != null)
                combo.SelectedIndexChanged += AChanged;
            return combo;
        }

        /// <summary>
        /// The key blank help button is placed at FTop - 22 right after the key blank row, so it
        /// sits beside that row. PanelSearching is 42 high at y 226, so it covers the bottom of the
        /// 268-high client area, over the criteria panel, when shown.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new MainMenu();
            this.MenuSearch = new MenuItem();
            this.MenuMenu = new MenuItem();
            this.MenuOptions = new MenuItem();
            this.MenuASP = new MenuItem();
            this.MenuAbout = new MenuItem();
            this.MenuExit = new MenuItem();
            this.PanelCriteria = new Panel();
            this.PanelSearching = new Panel();
            this.Progress = new ProgressBar();
            this.BtnStop = new Button();
            this.SuspendLayout();
            // mainMenu1
            this.mainMenu1.MenuItems.Add(this.MenuSearch);
            this.mainMenu1.MenuItems.Add(this.MenuMenu);
            this.MenuSearch.Text = "Search";
            this.MenuSearch.Click += new EventHandler(this.MenuSearch_Click);
            this.MenuMenu.Text = "Menu";
            this.MenuMenu.MenuItems.Add(this.MenuOptions);
            this.MenuMenu.MenuItems.Add(this.MenuASP);
            this.MenuMenu.MenuItems.Add(this.MenuAbout);
            this.MenuMenu.MenuItems.Add(this.MenuExit);
            this.MenuOptions.Text = "Options...";
            this.MenuOptions.Click += new EventHandler(this.MenuOptions_Click);
            this.MenuASP.Text = "Vehicle Procedures...";
            this.MenuASP.Enabled = false;
            this.MenuASP.Click += new EventHandler(this.MenuASP_Click);
            this.MenuAbout.Text = "About...";
            this.MenuAbout.Click += new EventHandler(this.MenuAbout_Click);
            this.MenuExit.Text = "Exit";
            this.MenuExit.Click += new EventHandler(this.MenuExit_Click);
            // PanelCriteria
            this.PanelCriteria.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.PanelCriteria.AutoScroll = true;
            this.PanelCriteria.Bounds = new Rectangle(0, 0, 240, 268);
            this.TextCode = AddRow("Code:", new TextBox(), 100);
            this.TextCode.CharacterCasing = CharacterCasing.Upper;
            this.ComboManufacturer = AddRow("Make:", NewCombo(new EventHandler(this.ComboManufacturer_SelectedIndexChanged)), 140);
            this.ComboModel = AddRow("Model:", NewCombo(new EventHandler(this.ComboModel_SelectedIndexChanged)), 140);
            this.ComboYear = AddRow("Year:", NewCombo(null), 140);
            this.ComboKeyBlankManufacturer = AddRow("Blank make:", NewCombo(null), 140);
            this.TextKeyBlank = AddRow("Key blank:", new TextBox(), 100);
            this.BtnKeyBlankHelp = new Button();
            this.BtnKeyBlankHelp.Text = "?";
            this.BtnKeyBlankHelp.Bounds = new Rectangle(180, FTop - 22, 36, 20);
            this.BtnKeyBlankHelp.Click += new EventHandler(this.BtnKeyBlankHelp_Click);
            this.PanelCriteria.Controls.Add(this.BtnKeyBlankHelp);
            this.ComboCardMfg = AddRow("Card kind:", NewCombo(null), 140);
            this.TextCardNumber = AddRow("Card no:", new TextBox(), 100);
            this.ComboLockType = AddRow("Lock type:", NewCombo(null), 140);
            this.ComboKeyType = AddRow("Key type:", NewCombo(null), 140);
            this.ComboCuts = AddRow("Cuts:", NewCombo(null), 140);
            this.TextISN = AddRow("ISN:", new TextBox(), 100);
            // PanelSearching
            this.PanelSearching.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.PanelSearching.Bounds = new Rectangle(0, 226, 240, 42);
            this.PanelSearching.BackColor = Color.LightSteelBlue;
            this.PanelSearching.Visible = false;
            this.PanelSearching.Controls.Add(this.Progress);
            this.PanelSearching.Controls.Add(this.BtnStop);
            this.Progress.Bounds = new Rectangle(4, 12, 166, 16);
            this.Progress.Maximum = 50;
            this.BtnStop.Bounds = new Rectangle(176, 10, 60, 20);
            this.BtnStop.Text = "Stop";
            this.BtnStop.Click += new EventHandler(this.BtnStop_Click);
            // FormMain
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.LightSteelBlue;
            this.ClientSize = new Size(240, 268);
            this.Controls.Add(this.PanelSearching);
            this.Controls.Add(this.PanelCriteria);
            this.Font = new Font("Tahoma", 8F, FontStyle.Regular);
            this.Menu = this.mainMenu1;
            this.Name = "FormMain";
            this.Text = ICConst.AppTitle;
            this.HelpRequested += new HelpEventHandler(this.FormMain_HelpRequested);
            this.ResumeLayout(false);
        }
    }
}
