/*
 * Exercises BittingSearchEngine, which takes a series and per-cut match, ignore and one-up
 * strings, returns the codes whose bitting fits, and reports progress to a receiver. The Receiver
 * here sums the maxima and steps it is given and can stop the search at a chosen step. Tests cover
 * one- and two-table series, Medeco, the direct lookup kinds, linked series, stopping, the result
 * cap, and the BittingFindEntry controls that build the three strings.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace PIC.Tests
{
    public class FindBittingTests
    {
        /// <summary>
        /// Counts the progress calls, and stops the search after StopAfter steps.
        /// </summary>
        class Receiver : IBittingSearchProgressReceiver
        {
            public int Steps;
            public long Maximum;
            public int StopAfter = -1;
            /// <summary>
            /// Maxima are summed, so a search over several series would report their total.
            /// </summary>
            public void ProgressStart(long AProgressMaximum, string ASearchDescription) { Maximum += AProgressMaximum; }
            public void ProgressStep() { Steps++; }
            public void ProgressStep(long Step) { Steps += (int)Step; }
            public void ProgressFinished() { }
            /// <summary>
            /// The test is equality, so the default of -1 never stops, and a count that a long step
            /// jumps past never stops either.
            /// </summary>
            public bool SearchStopped() { return Steps == StopAfter; }
        }

        public FindBittingTests()
        {
            SampleData.Open();
        }

        private static BittingSearchEngine Find(int seriesID, string match, string ignore = null, string oneUp = null, bool associated = false, Receiver receiver = null)
        {
            // A run of spaces as long as match sets no ignore or one-up rule for any cut.
            string blank = new string(' ', match.Length);
            return new BittingSearchEngine(new Series(seriesID), associated, match, ignore ?? blank, oneUp ?? blank, receiver ?? new Receiver());
        }

        private static string[] Codes(BittingSearchEngine se)
        {
            // Codes are sorted so that the assertions do not depend on result order.
            return se.Results.Cast<BittingSearchResult>().Select(r => r.Code).OrderBy(c => c).ToArray();
        }

        [Fact]
        public void OneTableSeriesGivesTheCodesWhoseBittingFits()
        {
            Receiver receiver = new Receiver();
            BittingSearchEngine se = Find(2, "15   ", receiver: receiver);
            Assert.Equal(new[] { "F002", "F003", "F008" }, Codes(se));
            Assert.Equal("15135", se.Results[0].Bitting);
            // Both counts are 24: one step for each code of series 2, whose codes run from F001 to
            // F024.
            Assert.Equal(24, receiver.Maximum);
            Assert.Equal(24, receiver.Steps);
            Assert.False(se.Results.IsMedeco);
        }

        [Fact]
        public void IgnoreRulesACutOutAndOneUpTakesTheNextSymbol()
        {
            // Match 151 fixes cut 3 at 1, so only F002 fits. Marking cut 3 one-up also accepts the
            // next symbol there, adding F003 and F008, and an ignore of 5 at cut 5 then drops
            // F002.
            Assert.Equal(new[] { "F002" }, Codes(Find(2, "151  ")));
            Assert.Equal(new[] { "F002", "F003", "F008" }, Codes(Find(2, "151  ", oneUp: "  X  ")));
            Assert.Equal(new[] { "F003", "F008" }, Codes(Find(2, "151  ", ignore: "    5", oneUp: "  X  ")));
        }

        [Fact]
        public void TwoTableSeriesJoinEachPairOfCodes()
        {
            // Series 3 results join the two halves with a hyphen, so AB13 gives 1232-4224.
            BittingSearchEngine se = Find(3, "1232 2  ");
            Assert.Equal(new[] { "AB11", "AB12", "AB13" }, Codes(se));
            Assert.Contains(se.Results.Cast<BittingSearchResult>(), r => r.Code == "AB13" && r.Bitting == "1232-4224");

            // The Medeco bitting interleaves digits and letters, so this 12-character match spans
            // six digit-letter pairs.
            se = Find(4, "4Q          ");
            Assert.True(se.Results.IsMedeco);
            Assert.Equal(new[] { "1B", "2B" }, Codes(se));
            Assert.Contains(se.Results.Cast<BittingSearchResult>(), r => r.Code == "2B" && r.Bitting == "4Q6S3K3S1K2M");
        }

        [Theory]
        [InlineData(5, "24613", "24613")]
        [InlineData(6, "1236", "ABCF")]
        [InlineData(7, "1313", "ABCD")]
        [InlineData(8, "12342341", "ABCD")]
        public void DirectCodeSeriesFindTheCodeExactlyAndByStepping(int seriesID, string match, string code)
        {
            Receiver exact = new Receiver();
            // With no ignore rule, a direct series resolves the code straight from the bitting, so
            // no progress step is taken.
            Assert.Equal(new[] { code }, Codes(Find(seriesID, match, receiver: exact)));
            Assert.Equal(0, exact.Steps);

            Receiver stepping = new Receiver();
            // One ignore rule forces a pass over every code, one step each, so Steps ends equal to
            // the series' CodeCount.
            string ignore = "5" + new string(' ', match.Length - 1);
            Assert.Equal(new[] { code }, Codes(Find(seriesID, match, ignore: ignore, receiver: stepping)));
            Assert.Equal(new Series(seriesID).CodeCount(), stepping.Steps);
        }

        [Fact]
        public void LinkedSeriesAreSearchedOnlyWhenAsked()
        {
            // Without associated, every result comes from series 2; with it, linked series 10 adds
            // G001.
            Assert.All(Find(2, "5    ").Results.Cast<BittingSearchResult>(), r => Assert.Equal(2, r.SeriesID));
            BittingSearchEngine se = Find(2, "5    ", associated: true);
            Assert.True(se.SearchAssociated);
            Assert.Contains(se.Results.Cast<BittingSearchResult>(), r => r.SeriesID == 10 && r.Code == "G001");
        }

        [Fact]
        public void SearchStoppedEndsTheSearch()
        {
            Receiver receiver = new Receiver { StopAfter = 3 };
            // The search ends at the third step, and Maximum is still 24, so only series 2 had
            // started even with associated on.
            Find(2, "     ", associated: true, receiver: receiver);
            Assert.Equal(3, receiver.Steps);
            Assert.Equal(24, receiver.Maximum);
        }

        [Fact]
        public void PassingTheCapSetsTooManyResults()
        {
            // In direct code series 5, an all-blank match fits every code, so results stop at
            // MaxResults and TooManyResults is set.
            BittingSearchEngine se = Find(5, "     ");
            Assert.True(se.TooManyResults);
            Assert.Equal(BittingSearchEngine.MaxResults, se.Results.Count);
        }

        [Fact]
        public void EntryGivesOneCharacterPerCutAndItsAdvancedRows()
        {
            Panel panel = new Panel();
            BittingFindEntry entry = new BittingFindEntry(new Series(2), 0, panel, 10, 4, 1);
            List<TextBox> match = panel.Controls.OfType<TextBox>().Where(b => b.Top == 10).ToList();
            List<TextBox> ignore = panel.Controls.OfType<TextBox>().Where(b => b.Top > 10).ToList();
            Assert.Equal(5, match.Count);
            match[1].Text = "5";
            ignore[1].Text = "3";
            // The fourth check box marks cut 4 one-up, which shows as X at index 3.
            panel.Controls.OfType<CheckBox>().ElementAt(3).Checked = true;
            int height = entry.Height;
            Assert.Equal(" 5   ", entry.GetCodeToMatch());
            // Before SetAdvanced(true), ignore and one-up read blank even though their boxes hold
            // values; the match string is unaffected.
            Assert.Equal("     ", entry.GetCodeToIgnore());
            Assert.Equal("     ", entry.GetCodeOneUp());

            entry.SetAdvanced(true);
            // Advanced mode triples the height, one row each for match, ignore and one-up.
            Assert.Equal(3 * height, entry.Height);
            Assert.Equal(" 3   ", entry.GetCodeToIgnore());
            Assert.Equal(" 5   ", entry.GetCodeToMatch());
            Assert.Equal("   X ", entry.GetCodeOneUp());
        }
    }
}
