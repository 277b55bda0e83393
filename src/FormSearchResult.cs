/*
 * Shows a search's criteria and results, one list row per result. Series and Code columns are
 * always present. Each other column is added only when the engine marks that field IsResult.
 * AddColumn and AddCell test the same state in the same order, so each row's cells line up with
 * the headers. Choosing a single row opens a modal FormSeries for that result.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PIC
{
    /// <summary>
    /// The search criteria, and a row per result with its series, its code and each column that
    /// the search found rather than was given. Choosing a row opens the series.
    /// </summary>
    internal class FormSearchResult : Form
    {
        private SearchEngine FSearchEngine;
        private MainMenu mainMenu1;
        private MenuItem MenuOpen;
        private Label LblCriteria;
        private ListView LV;

        public FormSearchResult(SearchEngine ASearchEngine)
        {
            InitializeComponent();
            FSearchEngine = ASearchEngine;
            string criteria = "";
            // The separator is added only once text exists, so two keys read "key: value, key:
            // value" and no criteria leaves the label empty.
            foreach (string key in ASearchEngine.Criteria.AllKeys)
                criteria += (criteria == "" ? "" : ", ") + key + ": " + ASearchEngine.Criteria[key];
            LblCriteria.Text = criteria;

            // The key blank column needs both the IsResult state and the preference. The same flag
            // gates the header and every row's cell, so they stay aligned.
            bool keyBlank = ASearchEngine.KeyBlankResultState == SearchEngine.ResultState.IsResult && Preferences.Singleton.ShowKeyBlankInResults;
            // A width of -2 sizes the column to its header text.
            LV.Columns.Add("Series", -2, HorizontalAlignment.Left);
            LV.Columns.Add("Code", -2, HorizontalAlignment.Left);
            // Subitems match columns by position, so this header order must equal the AddCell
            // order in the loop below.
            AddColumn(ASearchEngine.ManufacturerResultState, "Make");
            AddColumn(ASearchEngine.ModelResultState, "Model");
            AddColumn(ASearchEngine.YearResultState, "Year");
            if (keyBlank)
                LV.Columns.Add("Key Blank", -2, HorizontalAlignment.Left);
            AddColumn(ASearchEngine.CardResultState, "Card");
            AddColumn(ASearchEngine.ApplicationResultState, "Type");
            AddColumn(ASearchEngine.CutsDescResultState, "Cuts");
            AddColumn(ASearchEngine.ISNResultState, "ISN");
            foreach (SearchResult SR in ASearchEngine.Results)
            {
                ListViewItem LVI = new ListViewItem(SR.SeriesDescription);
                LVI.SubItems.Add(SR.Code);
                AddCell(LVI, ASearchEngine.ManufacturerResultState, SR.Manufacturer);
                AddCell(LVI, ASearchEngine.ModelResultState, SR.Model);
                AddCell(LVI, ASearchEngine.YearResultState, SR.Year);
                if (keyBlank)
                    LVI.SubItems.Add(SR.KeyBlank);
                AddCell(LVI, ASearchEngine.CardResultState, SR.Card);
                // The result's lock type is used as an index into LockApplication.Descriptions.
                AddCell(LVI, ASearchEngine.ApplicationResultState, LockApplication.Descriptions[(int)SR.Type]);
                AddCell(LVI, ASearchEngine.CutsDescResultState, SR.CutsDesc);
                AddCell(LVI, ASearchEngine.ISNResultState, SR.SeriesID.ToString());
                LV.Items.Add(LVI);
            }
        }

        private void AddColumn(SearchEngine.ResultState AState, string ACaption)
        {
            if (AState == SearchEngine.ResultState.IsResult)
                LV.Columns.Add(ACaption, -2, HorizontalAlignment.Left);
        }

        private void AddCell(ListViewItem ALVI, SearchEngine.ResultState AState, string AText)
        {
            if (AState == SearchEngine.ResultState.IsResult)
                ALVI.SubItems.Add(AText);
        }

        /// <summary>
        /// Open is enabled only for exactly one selected row, which MenuOpen_Click reads as the
        /// first selected index.
        /// </summary>
        private void LV_SelectedIndexChanged(object sender, EventArgs e)
        {
            MenuOpen.Enabled = LV.SelectedIndices.Count == 1;
        }

        private void MenuOpen_Click(object sender, EventArgs e)
        {
            // List rows were added in Results order, so the row index picks the matching result.
            // The series form is disposed when its dialog closes.
            using (FormSeries frm = new FormSeries(FSearchEngine.Results.Item(LV.SelectedIndices[0])))
                frm.ShowDialog();
        }

        private void FormSearchResult_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            ICHelp.ShowHelp(this);
            hlpevent.Handled = true;
        }

        private void InitializeComponent()
        {
            this.mainMenu1 = new MainMenu();
            this.MenuOpen = new MenuItem();
            this.LblCriteria = new Label();
            this.LV = new ListView();
            this.SuspendLayout();
            // mainMenu1
            this.mainMenu1.MenuItems.Add(this.MenuOpen);
            this.MenuOpen.Text = "Open";
            this.MenuOpen.Enabled = false;
            this.MenuOpen.Click += new EventHandler(this.MenuOpen_Click);
            // LblCriteria
            this.LblCriteria.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.LblCriteria.Font = new Font("Tahoma", 8F, FontStyle.Bold);
            this.LblCriteria.Bounds = new Rectangle(4, 4, 232, 30);
            // LV
            this.LV.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.LV.FullRowSelect = true;
            this.LV.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.LV.Bounds = new Rectangle(4, 36, 232, 228);
            this.LV.View = View.Details;
            this.LV.SelectedIndexChanged += new EventHandler(this.LV_SelectedIndexChanged);
            this.LV.ItemActivate += new EventHandler(this.MenuOpen_Click);
            // FormSearchResult
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.LightSteelBlue;
            this.ClientSize = new Size(240, 268);
            this.Controls.Add(this.LV);
            this.Controls.Add(this.LblCriteria);
            this.Font = new Font("Tahoma", 8F, FontStyle.Regular);
            this.Menu = this.mainMenu1;
            this.Name = "FormSearchResult";
            this.Text = ICConst.AppTitle;
            this.HelpRequested += new HelpEventHandler(this.FormSearchResult_HelpRequested);
            this.ResumeLayout(false);
        }
    }
}
