/*
 * Shows one code of a series on four tabs: code text, card text, key blanks and cutting tree.
 * SetNewBitting is where the shown code changes. The constructor, Next and the bitting search all
 * reach it. It reloads the Series only for a new series ID, then refreshes both text tabs and the
 * Next and Find menus. ShowCuttingTree fills the Tree tab from a bitting search. Key blanks are
 * read once, in the constructor, for the search row the form opened with, so they stay as they are
 * when Next or Find changes the code.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace PIC
{
    /// <summary>
    /// One code of a series: its bitting, card, machines, notes and key blanks, and the cutting
    /// tree of a bitting search. Find opens FormFindBitting, which hands its pick back through
    /// IBittingSearchReceiver.
    /// </summary>
    internal class FormSeries : Form, IBittingSearchReceiver
    {
        /// <summary>
        /// The search row this form opened with. It is never reassigned, while FSeries and FCode
        /// follow Next and Find.
        /// </summary>
        private SearchResult FResult;
        private Series FSeries;
        private string FCode;

        private MainMenu mainMenu1;
        private MenuItem MenuNext;
        private MenuItem MenuMenu;
        private MenuItem MenuFind;
        private MenuItem MenuPicture;
        private MenuItem MenuCrossRef;
        private TabControl TC;
        private TextBox TextCode;
        private TextBox TextCard;
        private TreeView TVKeyBlanks;
        private TreeView TVTree;

        public FormSeries(SearchResult AResult)
        {
            InitializeComponent();
            // FResult must be set before SetNewBitting, because CodeText reads it.
            FResult = AResult;
            SetNewBitting(AResult.SeriesID, AResult.Code);
            ShowKeyBlanks();
        }

        #region IBittingSearchReceiver Members

        public void SetNewBitting(int ASeriesID, string ACode)
        {
            // An unchanged series ID keeps the loaded Series, so stepping with Next does not
            // reload it.
            if (FSeries == null || FSeries.SeriesID != ASeriesID)
                FSeries = new Series(ASeriesID);
            FCode = ACode;
            // Next is disabled at the series' last code. Find is enabled only when the series has
            // a card.
            MenuNext.Enabled = ACode != new Code(FSeries).SeriesEnd;
            MenuFind.Enabled = FSeries.Card2 != null;
            TextCode.Text = CodeText();
            TextCard.Text = CardText();
            TC.SelectedIndex = 0;
        }

        /// <summary>
        /// A node per key group, largest first, holding its bittings and codes.
        /// </summary>
        public void ShowCuttingTree(BittingSearchResultCollection ABSRC)
        {
            // The loop starts a new heading whenever KeyNumber differs from the previous entry, so
            // it relies on Sort leaving each key number's entries adjacent.
            ABSRC.Sort();
            TVTree.BeginUpdate();
            TVTree.Nodes.Clear();
            TreeNode group = null;
            foreach (BittingSearchResult BSR in ABSRC)
            {
                // group.Tag holds the current heading's key number. The first entry finds group
                // null and always opens a heading.
                if (group == null || (int)group.Tag != BSR.KeyNumber)
                {
                    // Headings are numbered 1, 2, 3 by display order, not by KeyNumber. FKeyCount
                    // is zero-based, so key number 1 reads FKeyCount[0].
                    group = TVTree.Nodes.Add(string.Format("Key {0} ({1})", TVTree.Nodes.Count + 1, ABSRC.FKeyCount[BSR.KeyNumber - 1]));
                    group.Tag = BSR.KeyNumber;
                }
                // The series description is appended only for bittings from a different series.
                group.Nodes.Add(BSR.Bitting + "  " + BSR.Code + (BSR.SeriesID != FSeries.SeriesID ? "  " + BSR.SeriesDescription : ""));
            }
            TVTree.ExpandAll();
            TVTree.EndUpdate();
            // Index 3 is the Tree page, the fourth AddPage call.
            TC.SelectedIndex = 3;
        }

        #endregion

        private string CodeText()
        {
            StringBuilder s = new StringBuilder();
            s.AppendLine(FSeries.SeriesDescription);
            s.AppendLine("Code: " + FCode);
            // Each axis of the bitting goes on its own numbered line, padded according to whether
            // the series is Medeco.
            BittingSplitter splitter = new BittingSplitter(FSeries.GetBitting(FCode));
            s.AppendLine(FSeries.IsCombinationPadlock() ? "Combination:" : "Bitting:");
            for (int i = 0; i < splitter.Count; i++)
                s.AppendLine("  " + (i + 1) + ": " + splitter.AxisPadded(i, FSeries.IsMedeco()));
            // The search row's notes belong to its own series only.
            bool ownSeries = FSeries.SeriesID == FResult.SeriesID;
            // Distinct drops repeated notes, for example equal series and manufacturing notes. The
            // check below drops the empty ones, including the blanks used for another series.
            foreach (string note in new string[] { FSeries.Notes, FSeries.ManufacturingNotes, ownSeries ? FResult.NotesExt : "", ownSeries ? FResult.Notes : "" }.Distinct())
                if (note != "")
                    s.AppendLine(note);
            return s.ToString();
        }

        private string CardText()
        {
            // With no card the Card tab stays empty.
            Card card = FSeries.Card2;
            if (card == null)
                return "";
            StringBuilder s = new StringBuilder();
            // Each number pairs with CardMfg.Descriptions by position, so an empty number also
            // skips its maker name.
            string[] numbers = { card.ICCardNumber, card.HPCCardNumber, card.SilcaCardNumber, card.HPCPunchCardNumber, card.HPCDSDCardNumber };
            for (int i = 0; i < numbers.Length; i++)
                if (numbers[i] != "")
                    s.AppendLine("Card " + CardMfg.Descriptions[i] + ": " + numbers[i]);
            s.AppendLine(card.KeyAlignmentDesc + ", symmetry " + card.Symmetry);
            CardUnitMeasurement.UnitType units = Preferences.Singleton.CardUnits;
            for (int ax = 0; ax < card.Axes.Count; ax++)
            {
                AxisData axis = card.Axes.Item(ax);
                // These flags are set per axis, so flat and fixed-depth values appear only on axes
                // that have any.
                bool flats = axis.Spaces.HasFlatValues(), fixedCuts = axis.Spaces.HasFixedValues();
                bool depths = axis.Depths.HasDepthValues(), rotations = axis.Depths.HasRotationalValues();
                s.Append("Axis " + (ax + 1) + " spaces:");
                // Each space prints as code=space. Its flat follows when the axis has flats. Its
                // cut type and fixed depth follow when the axis has fixed values and this space's
                // cut type is not CutTypeDepth.
                foreach (SpaceData sp in axis.Spaces)
                    s.Append(" " + sp.SpacingCode + "=" + CardUnitMeasurement.Format(sp.Space, units)
                        + (flats ? " flat " + CardUnitMeasurement.Format(sp.Flat, units) : "")
                        + (fixedCuts && sp.CutType != SpaceData.CutTypeDepth ? " " + sp.CutType + " " + CardUnitMeasurement.Format(sp.FixedDepth, units) : ""));
                s.AppendLine();
                // The depths line is written only when the axis has depth or rotation values. Each
                // symbol then shows its depth, its rotation in degrees, or both.
                if (depths || rotations)
                {
                    s.Append("Axis " + (ax + 1) + " depths:");
                    foreach (DepthData dp in axis.Depths)
                        s.Append(" " + dp.Symbol + "=" + (depths ? CardUnitMeasurement.Format(dp.Depth, units) : "")
                            + (rotations ? " " + dp.Rotation + "\u00b0" : ""));
                    s.AppendLine();
                }
            }
            s.Append(MachineText(card));
            if (card.Notes != "")
                s.AppendLine(card.Notes);
            return s.ToString();
        }

        /// <summary>
        /// A line for each machine that the preferences display and that has data: A1, Curtis
        /// and Framon from the series, the others from each axis.
        /// </summary>
        private string MachineText(Card ACard)
        {
            StringBuilder s = new StringBuilder();
            AppendMachine(s, MachineMfg.MachineMfgType.A1, "", FSeries.A1QuickChangeKit, FSeries.A1PunchAndDie);
            AppendMachine(s, MachineMfg.MachineMfgType.Curtis, "", FSeries.CurtisCamSet, FSeries.CurtisCarriage, FSeries.CurtisCutter);
            AppendMachine(s, MachineMfg.MachineMfgType.Framon, "", FSeries.FramonBlock, FSeries.FramonCutter);
            // Walks the types from HPC1200Blitz through KOJI in enum order, and within each type
            // every axis with data. The lines are therefore grouped by machine, not by axis.
            for (MachineMfg.MachineMfgType t = MachineMfg.MachineMfgType.HPC1200Blitz; t <= MachineMfg.MachineMfgType.KOJI; t++)
                for (int ax = 0; ax < ACard.Axes.Count; ax++)
                {
                    AxisData a = ACard.Axes.Item(ax);
                    if (!a.HasMachineData(t))
                        continue;
                    // The axis number is added only on cards with more than one axis.
                    string axis = ACard.Axes.Count > 1 ? " axis " + (ax + 1) : "";
                    // Types with no fields listed here still get a line, reading "supported", when
                    // the axis has data for them.
                    if (t == MachineMfg.MachineMfgType.HPC1200Blitz)
                        AppendMachine(s, t, axis, a.HPC1200Blitz_HPCCutter, a.HPC1200Blitz_SilcaCutter, a.HPC1200Blitz_Jaw, a.HPC1200Blitz_Stop);
                    else if (t == MachineMfg.MachineMfgType.HPCCodeMax)
                        AppendMachine(s, t, axis, a.HPCCodeMax_HPCCutter, a.HPCCodeMax_SilcaCutter, a.HPCCodeMax_Jaw, a.HPCCodeMax_Stop);
                    else if (t == MachineMfg.MachineMfgType.ITL)
                        AppendMachine(s, t, axis, a.ITL_MfgID, a.ITL_Insert);
                    else if (t == MachineMfg.MachineMfgType.HPC1200Punch)
                        AppendMachine(s, t, axis, a.HPC1200Punch_Cutter);
                    else
                        AppendMachine(s, t, axis, "supported");
                }
            return s.ToString();
        }

        private void AppendMachine(StringBuilder s, MachineMfg.MachineMfgType t, string AAxis, params string[] AValues)
        {
            // Empty values are dropped before joining. A machine whose values are all empty, or
            // that the preferences hide, adds no line.
            string values = string.Join(", ", Array.FindAll(AValues, v => v != ""));
            if (Preferences.Singleton.DisplayMachine[t] && values != "")
                s.AppendLine(MachineMfg.Descriptions[(int)t] + AAxis + ": " + values);
        }

        /// <summary>
        /// The result's key blanks under their headings, keeping the makers that the preferences
        /// display and the Original ones.
        /// </summary>
        private void ShowKeyBlanks()
        {
            SeriesKeyBlankItemCollection items = new SeriesKeyBlankItemCollection();
            using (DbCommand comm = DataStore.Singleton.Conn.CreateCommand())
            {
                // Joins each of the series' key blank groups to its blanks and its group details.
                // A SeriesManufacturerID of 0 turns the maker filter off, and distinct removes
                // repeated rows.
                comm.CommandText = "select distinct ICKey.KeyBlankGroupID, ICKey.KeyBlankManufacturerID, ICKey.KeyBlankName, ICKgr.Transponder, " +
                    "ICKgr.Plastic, ICKgr.BlankPictureNo, ICKgr.ProfilePictureNo, ICKgr.TransponderNote, ICKgr.KeyGroupNote, ICKgr.KeyGroupUseNote, ICSkb.Notes " +
                    "from ICSkb join ICKey on ICKey.KeyBlankGroupID = ICSkb.KeyBlankGroupID join ICKgr on ICKgr.KeyBlankGroupID = ICSkb.KeyBlankGroupID " +
                    "where ICSkb.SeriesID = @SeriesID and (@SeriesManufacturerID = 0 or ICSkb.SeriesManufacturerID = @SeriesManufacturerID)";
                comm.Parameters.Add(new SQLiteParameter("@SeriesID", FResult.SeriesID));
                comm.Parameters.Add(new SQLiteParameter("@SeriesManufacturerID", FResult.SeriesManufacturerID));
                using (DbDataReader r = comm.ExecuteReader())
                    while (r.Read())
                    {
                        // Column 1 is the blank's maker. A row is kept when the preferences show
                        // that maker or the maker is Original.
                        int id = r.GetInt32(1);
                        // Transponder and plastic count only as the text "T". A blank has a
                        // picture when either picture number column is non-null.
                        if (Preferences.Singleton.DisplayKeyBlank[id] || DataStore.Singleton.GetKeyBlankManufacturerOriginal(id))
                            items.Add(r.GetInt32(0), id, r.GetString(2), Column(r, 3) == "T", Column(r, 4) == "T",
                                !r.IsDBNull(5) || !r.IsDBNull(6), Column(r, 7), Column(r, 8), Column(r, 9), Column(r, 10));
                    }
            }
            // After sorting, each item is compared with the one before it to decide whether it
            // opens a new heading. The first item always does.
            items.Sort();
            TreeNode heading = null;
            for (int i = 0; i < items.Count; i++)
            {
                SeriesKeyBlankItem item = items.Item(i);
                if (i == 0 || item.StartNewHeading(items.Item(i - 1)))
                {
                    // The heading joins the group note and the non-blank trimmed notes with "; ".
                    // A group note X on a plastic blank gives "X; Plastic head".
                    string text = item.KeyGroupNote;
                    foreach (string note in new string[] { item.Transponder ? "Transponder " + item.TransponderNote : "", item.Plastic ? "Plastic head" : "", item.KeyGroupUseNote, item.SKBNote })
                        if (note.Trim() != "")
                            text += (text == "" ? "" : "; ") + note.Trim();
                    heading = TVKeyBlanks.Nodes.Add(text);
                }
                // The item goes in Tag so SelectedKeyBlank can find it. Heading nodes carry no
                // Tag.
                heading.Nodes.Add(DataStore.Singleton.GetKeyBlankManufacturer(item.KeyBlankManufacturerID) + " " + item.KeyBlank).Tag = item;
            }
            TVKeyBlanks.ExpandAll();
        }

        /// <summary>
        /// A null column reads as "", which the callers compare against.
        /// </summary>
        private static string Column(DbDataReader r, int i)
        {
            return r.IsDBNull(i) ? "" : r.GetString(i);
        }

        private SeriesKeyBlankItem SelectedKeyBlank
        {
            // Null when nothing is selected or when a heading node is selected.
            get { return TVKeyBlanks.SelectedNode == null ? null : TVKeyBlanks.SelectedNode.Tag as SeriesKeyBlankItem; }
        }

        private void TVKeyBlanks_AfterSelect(object sender, TreeViewEventArgs e)
        {
            MenuCrossRef.Enabled = SelectedKeyBlank != null;
            // Picture also needs the blank to have a picture and DataStore to allow key blank
            // pictures.
            MenuPicture.Enabled = SelectedKeyBlank != null && SelectedKeyBlank.HasPicture && DataStore.UseKeyBlankPictures();
        }

        private void MenuNext_Click(object sender, EventArgs e)
        {
            // Advances from the current code within the same series. SetNewBitting disables Next
            // at the series end.
            SetNewBitting(FSeries.SeriesID, new Code(FSeries).NextCode(FCode));
        }

        private void MenuFind_Click(object sender, EventArgs e)
        {
            // FormFindBitting gets this form as its IBittingSearchReceiver and hands its pick back
            // through the methods above.
            using (FormFindBitting frm = new FormFindBitting(this, FSeries))
                frm.ShowDialog();
        }

        private void MenuPicture_Click(object sender, EventArgs e)
        {
            using (FormKeyBlankPicture frm = new FormKeyBlankPicture(SelectedKeyBlank.KeyBlankGroupID))
                frm.ShowDialog();
        }

        private void MenuCrossRef_Click(object sender, EventArgs e)
        {
            using (FormKeyBlankCrossRef frm = new FormKeyBlankCrossRef(SelectedKeyBlank.KeyBlankManufacturerID, SelectedKeyBlank.KeyBlank))
                frm.ShowDialog();
        }

        private void FormSeries_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            ICHelp.ShowHelp(this);
            hlpevent.Handled = true;
        }

        /// <summary>
        /// Pages are added in call order, which fixes the tab indexes that SetNewBitting and
        /// ShowCuttingTree select. Each page's control fills the page and takes the caption as its
        /// Name.
        /// </summary>
        private TabPage AddPage(string ACaption, Control AControl)
        {
            TabPage page = new TabPage(ACaption);
            page.BackColor = Color.LightSteelBlue;
            AControl.Dock = DockStyle.Fill;
            AControl.Name = ACaption;
            page.Controls.Add(AControl);
            TC.TabPages.Add(page);
            return page;
        }

        private static TextBox NewText()
        {
            TextBox box = new TextBox();
            box.Multiline = true;
            box.ReadOnly = true;
            box.ScrollBars = ScrollBars.Vertical;
            return box;
        }

        private void InitializeComponent()
        {
            this.mainMenu1 = new MainMenu();
            this.MenuNext = new MenuItem();
            this.MenuMenu = new MenuItem();
            this.MenuFind = new MenuItem();
            this.MenuPicture = new MenuItem();
            this.MenuCrossRef = new MenuItem();
            this.TC = new TabControl();
            this.TextCode = NewText();
            this.TextCard = NewText();
            this.TVKeyBlanks = new TreeView();
            this.TVTree = new TreeView();
            this.SuspendLayout();
            // mainMenu1
            this.mainMenu1.MenuItems.Add(this.MenuNext);
            this.mainMenu1.MenuItems.Add(this.MenuMenu);
            this.MenuNext.Text = "Next";
            this.MenuNext.Click += new EventHandler(this.MenuNext_Click);
            this.MenuMenu.Text = "Menu";
            this.MenuMenu.MenuItems.Add(this.MenuFind);
            this.MenuMenu.MenuItems.Add(this.MenuPicture);
            this.MenuMenu.MenuItems.Add(this.MenuCrossRef);
            this.MenuFind.Text = "Find...";
            this.MenuFind.Click += new EventHandler(this.MenuFind_Click);
            this.MenuPicture.Text = "Picture...";
            this.MenuPicture.Enabled = false;
            this.MenuPicture.Click += new EventHandler(this.MenuPicture_Click);
            this.MenuCrossRef.Text = "Cross Ref...";
            this.MenuCrossRef.Enabled = false;
            this.MenuCrossRef.Click += new EventHandler(this.MenuCrossRef_Click);
            // TC
            this.TC.Dock = DockStyle.Fill;
            AddPage("Code", this.TextCode);
            AddPage("Card", this.TextCard);
            AddPage("Blanks", this.TVKeyBlanks);
            AddPage("Tree", this.TVTree);
            this.TVKeyBlanks.AfterSelect += new TreeViewEventHandler(this.TVKeyBlanks_AfterSelect);
            // FormSeries
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.LightSteelBlue;
            this.ClientSize = new Size(240, 268);
            this.Controls.Add(this.TC);
            this.Font = new Font("Tahoma", 8F, FontStyle.Regular);
            this.Menu = this.mainMenu1;
            this.Name = "FormSeries";
            this.Text = ICConst.AppTitle;
            this.HelpRequested += new HelpEventHandler(this.FormSeries_HelpRequested);
            this.ResumeLayout(false);
        }
    }
}
