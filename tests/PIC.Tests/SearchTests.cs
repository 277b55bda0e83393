/*
 * Runs SearchEngine on the sample database through a helper that gives every criterion a neutral
 * default, asserts ParamsValid and then calls DoSearch. Tests check which series each criterion
 * finds, the fields of a result, and stopping through the receiver. They also check that
 * FormMain's combos chain into MakeSearchEngine, that FormSearchResult shows the expected columns,
 * and that ICReg refuses wrong codes. Field reads private form fields by reflection.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace PIC.Tests
{
    public class SearchTests
    {
        /// <summary>
        /// SearchStopped returns Stop on every call, and Steps counts ProgressStep calls.
        /// </summary>
        internal class Receiver : ISeriesSearchProgress
        {
            public int Steps;
            public bool Stop;
            public void ProgressStep() { Steps++; }
            public void ProgressSQLFinished() { }
            public bool SearchStopped() { return Stop; }
        }

        public SearchTests()
        {
            SampleData.Open();
        }

        internal static SearchEngine Search(string code = "", int mfg = 0, int model = 0, string year = "", int kbm = 0, string keyBlank = "",
            string card = "", LockApplication.LockType lockType = LockApplication.LockType.None, string cuts = "", Receiver receiver = null)
        {
            // Card maker is fixed to IC and key blank group to None, so only the named arguments
            // vary between tests.
            SearchEngine se = new SearchEngine(code, mfg, model, year, kbm, keyBlank, CardMfg.CardMfgType.IC, card, lockType,
                KeyBlankType.KeyBlankGroupType.None, cuts, 0);
            // Criteria that ParamsValid rejects fail the test here, before any search runs.
            Assert.True(se.ParamsValid());
            se.DoSearch(receiver ?? new Receiver());
            return se;
        }

        private static string[] Series(SearchEngine se)
        {
            return se.Results.Cast<SearchResult>().Select(r => r.SeriesDescription).ToArray();
        }

        internal static T Field<T>(object o, string name)
        {
            // Looks up a non-public instance field by exact name; for a wrong name GetField
            // returns null and the GetValue call throws NullReferenceException.
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        [Fact]
        public void ACodeAloneFindsTheSeriesItFitsWithMakerAndKeyBlank()
        {
            SearchEngine se = Search(code: "F005");
            // A code alone fits one series only, and that result carries the maker, the joined key
            // blank text and the card; Criteria records the code.
            SearchResult r = Assert.Single(se.Results.Cast<SearchResult>());
            Assert.Equal("Ford F001-F024", r.SeriesDescription);
            Assert.Equal("F005", r.Code);
            Assert.Equal("Ford", r.Manufacturer);
            Assert.Equal("JMA FO-6D, TOY-15", r.KeyBlank);
            Assert.Equal("IC101", r.Card);
            Assert.Equal(SearchEngine.ResultState.IsResult, se.ManufacturerResultState);
            Assert.Equal("F005", se.Criteria["Code"]);
        }

        [Fact]
        public void MakerModelAndYearNarrowTheSeries()
        {
            SearchEngine se = Search(mfg: 1, model: 1);
            // Maker 1 with model 1 gives two series, one for each year range; adding a year
            // narrows the result to one.
            Assert.Equal(new[] { "Ford F001-F024", "Ford G001-G024" }, Series(se));
            Assert.Equal(new[] { "2000 to 2006", "2007 to 2012" }, se.Results.Cast<SearchResult>().Select(r => r.Year).ToArray());
            Assert.Equal("Ford vans and cars", se.Results.Item(0).NotesExt);
            Assert.Equal("Transit from 2000", se.Results.Item(0).Notes);
            Assert.Equal(new[] { "Ford G001-G024" }, Series(Search(mfg: 1, model: 1, year: "2007 to 2012")));
        }

        [Fact]
        public void KeyBlankCardCutsAndLockTypeEachFindTheirSeries()
        {
            // A key blank finds every series that lists it, across makers.
            Assert.Equal(new[] { "Ford F001-F024", "Toyota AA11-AC14", "Toyota double AAAA-DDDD", "Toyota lookup AAAA-FFFF" }, Series(Search(kbm: 2, keyBlank: "TOY43")));
            Assert.Equal(new[] { "Toyota AA11-AC14", "Toyota double AAAA-DDDD" }, Series(Search(card: "IC102")));
            Assert.Equal(new[] { "Toyota AA11-AC14", "Toyota double AAAA-DDDD" }, Series(Search(cuts: "4-4")));
            // A code under the Combination lock type finds only the combination series, which has
            // no key blank, so KeyBlank is empty.
            SearchEngine se = Search(code: "1234", lockType: LockApplication.LockType.Combination);
            SearchResult r = Assert.Single(se.Results.Cast<SearchResult>());
            Assert.Equal("Yale combination 0000-9999", r.SeriesDescription);
            Assert.Equal("", r.KeyBlank);
        }

        [Fact]
        public void AStopFromTheReceiverEndsTheSearch()
        {
            Receiver receiver = new Receiver { Stop = true };
            // With Stop set, the search takes one step and ends before any result is added.
            SearchEngine se = Search(cuts: "5", receiver: receiver);
            Assert.Equal(1, receiver.Steps);
            Assert.Empty(se.Results);
        }

        [Fact]
        public void MainFormChainsItsCriteriaIntoTheSearchAndItsResults()
        {
            FormMain main = new FormMain();
            // Choosing a maker enables the model combo, and choosing a model fills the year combo
            // with the all-choice text first.
            Field<ComboBox>(main, "ComboManufacturer").SelectedItem = "Ford";
            ComboBox model = Field<ComboBox>(main, "ComboModel");
            Assert.True(model.Enabled);
            model.SelectedItem = "Transit";
            Assert.Equal(new object[] { ICConst.ComboAllChoice, "2000 to 2006", "2007 to 2012" }, Field<ComboBox>(main, "ComboYear").Items.Cast<object>().ToArray());
            Field<ComboBox>(main, "ComboYear").SelectedItem = "2000 to 2006";
            SearchEngine se = main.MakeSearchEngine();
            // The form itself serves as the progress receiver.
            se.DoSearch(main);
            Assert.Equal(new[] { "Ford F001-F024" }, Series(se));

            ListView list = Field<ListView>(new FormSearchResult(se), "LV");
            Assert.Equal(new[] { "Series", "Code", "Key Blank", "Card", "Type", "Cuts", "ISN" }, list.Columns.Cast<ColumnHeader>().Select(c => c.Text).ToArray());
            // The first row lists the series, its first code, blank, card, lock type and cut
            // count, then the ISN column.
            Assert.Equal(new[] { "Ford F001-F024", "F001", "JMA FO-6D", "IC101", "Vehicle", "5", "2" }, list.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray());
        }

        [Fact]
        public void RegistrationRefusesWrongCodes()
        {
            // Wrong codes make TryRegistration and TryActivation return false and leave both flags
            // false.
            Assert.False(ICReg.Singleton.TryRegistration("Sample Locksmiths", "", "0123456789abcdef0123456789abcdef"));
            Assert.False(ICReg.Singleton.IsRegistered);
            Assert.False(ICReg.Singleton.TryActivation("01234567"));
            Assert.False(ICReg.Singleton.IsActivated);
        }
    }
}
