/*
 * xUnit tests that open FormSeries windows on search rows and read their private controls through
 * SearchTests.Field to check the code text, the cutting tree, the key blank tree and the card
 * text. xUnit builds a new instance for each test, so the constructor reopens SampleData before
 * every test. Tests that switch off Preferences.Singleton display flags set them back to true in a
 * finally block, so a failed assertion does not leave later tests with hidden entries.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace PIC.Tests
{
    public class SeriesFormTests
    {
        public SeriesFormTests()
        {
            SampleData.Open();
        }

        private static FormSeries Open(int seriesID, int seriesManufacturerID, string code)
        {
            // Only the series ID, the manufacturer ID, the lock type, "Ford" and the code vary or
            // matter here; the fixed 1 and the empty strings fill the other SearchResult fields.
            return new FormSeries(new SearchResult(seriesID, 1, seriesManufacturerID, LockApplication.LockType.Vehicle, "", "Ford", "", "", "", "", "", "", code, "", ""));
        }

        private static string[] Texts(TreeNodeCollection nodes)
        {
            // Flattens one level of a tree into its node captions so a whole level can be compared
            // with one array.
            return nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
        }

        [Fact]
        public void SetNewBittingShowsThatSeriesAndCode()
        {
            FormSeries form = Open(3, 0, "AB13");
            // The form was opened on series 3, so this checks that the code box follows the new
            // series and code passed in, not the opening row.
            form.SetNewBitting(4, "2B");
            string shown = SearchTests.Field<TextBox>(form, "TextCode").Text;
            // The expected axis line is built through the same BittingSplitter and series path,
            // and the next check pins the literal text as well.
            BittingSplitter expected = new BittingSplitter(new Series(4).GetBitting("2B"));
            Assert.Contains("Code: 2B", shown);
            Assert.Contains("1: " + expected.AxisPadded(0, true), shown);
            Assert.Contains("1: 4Q 6S 3K 3S 1K 2M", shown);

            // Each note once; the search row's notes only while its own series is shown.
            form = new FormSeries(SearchTests.Search(mfg: 1, model: 1).Results.Item(0));
            string[] lines = SearchTests.Field<TextBox>(form, "TextCode").Lines;
            // The text box ends with a line break, so Lines ends with an empty entry and the notes
            // are the three entries before it.
            Assert.Equal(new[] { "Ford vans and cars", "Cut from the tip", "Transit from 2000", "" }, lines.Skip(lines.Length - 4));
            form.SetNewBitting(10, "G007");
            shown = SearchTests.Field<TextBox>(form, "TextCode").Text;
            Assert.Contains("Code: G007", shown);
            // After switching to series 10, neither the search row's notes nor its maker note may
            // remain.
            Assert.DoesNotContain("Transit from 2000", shown);
            Assert.DoesNotContain("Ford vans and cars", shown);
        }

        [Fact]
        public void CuttingTreeGroupsKeysLargestFirst()
        {
            FormSeries form = Open(2, 0, "F001");
            BittingSearchResultCollection results = new BittingSearchResultCollection();
            // The bittings are added unsorted; each result's code is "C" plus its bitting.
            foreach (string b in new[] { "122", "211", "111", "333", "112" })
                results.Add(new BittingSearchResult(2, "", "C" + b, b, b));
            form.ShowCuttingTree(results);
            TreeView tree = SearchTests.Field<TreeView>(form, "TVTree");
            // The heading counts show four keys grouped under key 1 and one under key 2.
            Assert.Equal(new[] { "Key 1 (4)", "Key 2 (1)" }, Texts(tree.Nodes));
            // Children are ordered by bitting and show the bitting, two spaces, then the code.
            Assert.Equal(new[] { "111  C111", "112  C112", "122  C122", "333  C333" }, Texts(tree.Nodes[0].Nodes));

            results = new BittingSearchResultCollection { IsMedeco = true };
            foreach (string b in new[] { "2A2B", "1B2B", "1A3B", "1A2B" })
                results.Add(new BittingSearchResult(2, "", b, b, b));
            results.Sort();
            // For a Medeco collection, Sort orders by bitting text. Key numbers then run 1, 1, 2,
            // 3, so "1A2B" and "1A3B" share key 1.
            Assert.Equal(new[] { "1A2B", "1A3B", "1B2B", "2A2B" }, results.Cast<BittingSearchResult>().Select(r => r.Bitting).ToArray());
            Assert.Equal(new[] { 1, 1, 2, 3 }, results.Cast<BittingSearchResult>().Select(r => r.KeyNumber).ToArray());
        }

        [Fact]
        public void KeyBlanksStandUnderTheirHeadingsForShownMakers()
        {
            TreeView tree = SearchTests.Field<TreeView>(Open(2, 2, "F001"), "TVKeyBlanks");
            Assert.Equal(new[] { "Ford cylinder; Door and ignition", "Toyota cylinder; Transponder Texas 4C chip; Plastic head; Ignition; Late Focus" }, Texts(tree.Nodes));
            // With manufacturer ID 2, each heading joins the lock type and the blank's features
            // with semicolons. Its children list the blanks of each maker shown.
            Assert.Equal(new[] { "Original F-STD", "Silca FO21", "JMA FO-6D", "Taylor TF6" }, Texts(tree.Nodes[0].Nodes));

            // Hiding maker 3 removes the "JMA FO-6D" row; manufacturer ID 1 leaves a single
            // heading.
            Preferences.Singleton.DisplayKeyBlank[3] = false;
            try
            {
                tree = SearchTests.Field<TreeView>(Open(2, 1, "F001"), "TVKeyBlanks");
                Assert.Equal(new[] { "Original F-STD", "Silca FO21", "Taylor TF6" }, Texts(Assert.Single(tree.Nodes.Cast<TreeNode>()).Nodes));
            }
            finally
            {
                Preferences.Singleton.DisplayKeyBlank[3] = true;
            }
        }

        [Fact]
        public void CardShowsDepthsAndRotationsOnlyWhereTheyVary()
        {
            // Series 9 has no varying depths, so its card has no depths line. Medeco series 4
            // lists each depth with its rotation in degrees, for example "K=.000 -20°".
            Assert.DoesNotContain("depths:", SearchTests.Field<TextBox>(Open(9, 0, "1234"), "TextCard").Text);
            string medeco = SearchTests.Field<TextBox>(Open(4, 0, "1A"), "TextCard").Text;
            Assert.Contains("1=.272 0\u00b0", medeco);
            Assert.Contains("K=.000 -20\u00b0", medeco);
        }

        [Fact]
        public void MachineLinesFollowTheDisplayPreference()
        {
            string card = SearchTests.Field<TextBox>(Open(2, 0, "F001"), "TextCard").Text;
            Assert.Contains("A1: Kit QC-4, Punch 8", card);
            Assert.Contains("HPC 1200 Blitz: CW-1011, 01, A, 2", card);
            Assert.Contains("ITL: 12, B", card);
            Assert.Contains("KOJI: supported", card);

            // Hiding three machine makers drops their lines, while ITL, still shown, keeps its
            // line.
            Preferences.Singleton.DisplayMachine[MachineMfg.MachineMfgType.A1] = false;
            Preferences.Singleton.DisplayMachine[MachineMfg.MachineMfgType.HPC1200Blitz] = false;
            Preferences.Singleton.DisplayMachine[MachineMfg.MachineMfgType.KOJI] = false;
            try
            {
                card = SearchTests.Field<TextBox>(Open(2, 0, "F001"), "TextCard").Text;
                Assert.DoesNotContain("A1:", card);
                Assert.DoesNotContain("HPC 1200 Blitz", card);
                Assert.DoesNotContain("KOJI", card);
                Assert.Contains("ITL: 12, B", card);
            }
            finally
            {
                Preferences.Singleton.DisplayMachine[MachineMfg.MachineMfgType.A1] = true;
                Preferences.Singleton.DisplayMachine[MachineMfg.MachineMfgType.HPC1200Blitz] = true;
                Preferences.Singleton.DisplayMachine[MachineMfg.MachineMfgType.KOJI] = true;
            }
        }
    }
}
