/*
 * Runs the data layer against the sample database, which each test's constructor opens. It checks
 * maker lookups and the data version, and that Series.GetBitting turns a code into cuts for each
 * storage kind in the sample. It also checks that Card exposes its axes, depths, spaces and
 * per-machine fields, and that KeyBlankItemCollection sorts blanks and joins them per maker.
 */
using Xunit;

namespace PIC.Tests
{
    public class DataTests
    {
        public DataTests()
        {
            SampleData.Open();
        }

        [Fact]
        public void InitialiseOpensTheSampleAndLoadsItsMakers()
        {
            // The all-choice combo text maps to ID 0 rather than failing.
            Assert.Equal(0, DataStore.Singleton.GetManufacturerID(ICConst.ComboAllChoice));
            Assert.Equal("Toyota", DataStore.Singleton.GetManufacturer(2));
            Assert.Equal(4, DataStore.Singleton.KeyBlankManufacturers.Count);
            Assert.Equal("1\r\nSample data 2026-12", DataStore.Singleton.GetDataVersion());
        }

        /// <summary>
        /// Each row gives series ID, code and expected bitting; two-table and double-sided results
        /// join their halves with a hyphen, and the Medeco row interleaves a letter after each
        /// digit.
        /// </summary>
        [Theory]
        [InlineData(2, "F010", "56215")]           // one table
        [InlineData(3, "AB13", "1232-4224")]       // two tables
        [InlineData(4, "2B", "4Q6S3K3S1K2M")]      // Medeco, interleaved
        [InlineData(5, "24613", "24613")]          // direct code
        [InlineData(6, "ABCF", "1236")]            // direct lookup
        [InlineData(7, "ABCD", "1313")]            // positional lookup
        [InlineData(8, "ABCD", "1234-2341")]       // double-sided lookup
        [InlineData(9, "1234", "1234")]            // combination padlock
        public void GetBittingReturnsTheCutsPutIn(int seriesID, string code, string bitting)
        {
            Assert.Equal(bitting, new Series(seriesID).GetBitting(code));
        }

        [Fact]
        public void CardReadsItsAxesDepthsAndMachineRows()
        {
            Card card = new Card(1);
            Assert.Equal("S101", card.SilcaCardNumber);
            Assert.Equal(KeyBlankType.KeyType.SingleSided, card.KeyType);
            AxisData axis = card.Axes.Item(0);
            Assert.Equal(5, axis.NoOfCuts);
            Assert.Equal(6, axis.Depths.Count);
            Assert.Equal(310, axis.Depths.Item(1).Depth);
            Assert.Equal(400, axis.Spaces.Item(1).Space);
            Assert.Equal("CW-1011", axis.HPC1200Blitz_HPCCutter);
            Assert.Equal("A", axis.HPC1200Blitz_Jaw);
            Assert.Equal("12", axis.ITL_MfgID);
            Assert.Equal("B", axis.ITL_Insert);
            Assert.True(axis.HasMachineData(MachineMfg.MachineMfgType.KOJI));
            // Card 2's second axis has no ITL data, and a missing punch card number reads as an
            // empty string.
            Assert.False(new Card(2).Axes.Item(1).HasMachineData(MachineMfg.MachineMfgType.ITL));
            Assert.Equal("", new Card(2).HPCPunchCardNumber);
        }

        [Fact]
        public void KeyBlankQueriesGiveTheSampleAnswers()
        {
            Assert.Equal(1, DataStore.Singleton.GetKeyBlankGroupID(2, "FO21"));
            Assert.True(DataStore.Singleton.GetKeyBlankManufacturerOriginal(1));
            Assert.False(DataStore.Singleton.GetKeyBlankManufacturerOriginal(2));
            // An unknown maker ID reads as Original, just as maker 1 does.
            Assert.True(DataStore.Singleton.GetKeyBlankManufacturerOriginal(99));
            KeyBlankItemCollection blanks = new KeyBlankItemCollection();
            blanks.Add(3, "TOY-15");
            blanks.Add(2, "TOY43");
            blanks.Add(3, "FO-6D");
            // Sort puts maker 2's TOY43 first although it was added second; maker 3's names then
            // join as "FO-6D, TOY-15", and a maker with no blanks gives "".
            blanks.Sort();
            Assert.Equal("FO-6D, TOY-15", blanks.GetKeyBlanksForMfg(3));
            Assert.Equal("", blanks.GetKeyBlanksForMfg(1));
            // Only the first element is read before the loop breaks.
            foreach (KeyBlankItem first in blanks)
            {
                Assert.Equal(2, first.KeyBlankManufacturerID);
                break;
            }
        }
    }
}
