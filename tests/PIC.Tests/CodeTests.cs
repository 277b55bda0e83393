using Xunit;

namespace PIC.Tests
{
    public class CodeTests
    {
        // A series built from strings, as SearchEngine builds one per row: F001 to F024 with the
        // last three positions counting in decimal.
        private static Code NaturalSeries()
        {
            return new Code("F001", "F024", "0PPP", "", "1111", Code.BittingSplitAction.NoSplit, false, "", "1");
        }

        [Fact]
        public void StepsCountsAndFitsCodesOfASeries()
        {
            Code code = NaturalSeries();
            Assert.Equal(24, code.CodeCount());
            Assert.Equal("F001", code.NextCode(""));
            Assert.Equal("F010", code.NextCode("F009"));
            string fitted;
            Assert.True(code.MakeCodeFitSeries("F5", out fitted));
            Assert.Equal("F005", fitted);
            Assert.False(code.MakeCodeFitSeries("F025", out fitted));
            Assert.False(code.MakeCodeFitSeries("G005", out fitted));
        }

        [Fact]
        public void APositionRunningDownwardCountsEachOfItsCharacters()
        {
            // The last position runs down from 9 to 5, so the series holds 2 x 5 codes.
            Assert.Equal(10, new Code("19", "25", "00", "", "11", Code.BittingSplitAction.NoSplit, false, "", "1").CodeCount());
        }

        [Fact]
        public void DirectLookupsSkipEmptyEntriesAndNeedBothSides()
        {
            // Lookup data with a space before a line break, read by a code built from strings.
            Code lookup = new Code("AB", "BA", "11", "AB", "", Code.BittingSplitAction.NoSplit, true, "A=1 \r\nB=2", ICConst.StorageTypeDirectCodeLookup);
            Assert.Equal("21", lookup.MakeDirectCodeBitting("BA", false, ""));

            Code doubleSided = new Code("AB", "BA", "11", "AB", "", Code.BittingSplitAction.NoSplit, true, "A=12 B=21", ICConst.StorageTypeDirectCodeLookupDoubleSided);
            Assert.Equal("BA", doubleSided.MakeDirectCodeCode("21-12", false));
            Assert.Equal("", doubleSided.MakeDirectCodeCode("21-1", false));
            Assert.Equal("", doubleSided.MakeDirectCodeCode("2112", false));
        }
    }
}
