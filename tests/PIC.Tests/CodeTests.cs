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
    }
}
