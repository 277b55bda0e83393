using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PIC.Tests
{
    /// <summary>
    /// Opens the sample database beside PIC.exe once, as Program.Main does.
    /// </summary>
    static class SampleData
    {
        public static void Open()
        {
            Assert.True(DataStore.Singleton.Initialise(DataStore.GetDataBaseName(), ""));
        }
    }
}
