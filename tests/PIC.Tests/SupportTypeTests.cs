/*
 * xUnit tests of supporting types: saving preferences and reading them back, and the key blank
 * maker defaults after the preferences registry key is deleted. They also cover numeric ordering
 * of cut descriptions, key blank group SQL lists and the mapping of CAM machine codes to machine
 * makers.
 */
using System.Collections.Generic;
using Xunit;

namespace PIC.Tests
{
    public class SupportTypeTests
    {
        [Fact]
        public void PreferencesAreSavedAndReadBack()
        {
            SampleData.Open();
            Preferences saved = Preferences.Singleton;
            bool show = saved.ShowKeyBlankInResults;
            try
            {
                saved.PreferredCardMfg = CardMfg.CardMfgType.Silca;
                saved.CardUnits = CardUnitMeasurement.UnitType.Millimetres;
                saved.ShowKeyBlankInResults = !show;
                saved.DisplayKeyBlank[3] = false;
                saved.DisplayMachine[MachineMfg.MachineMfgType.ITL] = false;
                saved.Save();

                // A fresh Preferences reads back what Save wrote, so each assertion checks one
                // saved value.
                Preferences read = new Preferences();
                Assert.Equal(CardMfg.CardMfgType.Silca, read.PreferredCardMfg);
                Assert.Equal(CardUnitMeasurement.UnitType.Millimetres, read.CardUnits);
                Assert.Equal(!show, read.ShowKeyBlankInResults);
                Assert.False(read.DisplayKeyBlank[3]);
                Assert.True(read.DisplayKeyBlank[2]);
                Assert.False(read.DisplayMachine[MachineMfg.MachineMfgType.ITL]);
                Assert.True(read.DisplayMachine[MachineMfg.MachineMfgType.KOJI]);
            }
            finally
            {
                // The restore writes IC and Inches as fixed values rather than the values held
                // before the test, then saves again.
                saved.PreferredCardMfg = CardMfg.CardMfgType.IC;
                saved.CardUnits = CardUnitMeasurement.UnitType.Inches;
                saved.ShowKeyBlankInResults = show;
                saved.DisplayKeyBlank[3] = true;
                saved.DisplayMachine[MachineMfg.MachineMfgType.ITL] = true;
                saved.Save();
            }
        }

        [Fact]
        public void PreferredKeyBlankMakersDefaultToTheFirstTwoThatAreNotOriginal()
        {
            SampleData.Open();
            // Passing false lets the delete succeed when the key is absent, so the new Preferences
            // falls back to its defaults either way.
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree("Software\\Contoso\\Pic\\3.0\\Preferences", false);
            Preferences p = new Preferences();
            // Sorted by name: JMA (3), Original (1), Silca (2).
            Assert.Equal(3, p.PreferredKeyBlankManufacturerID1);
            Assert.Equal(2, p.PreferredKeyBlankManufacturerID2);
        }

        [Fact]
        public void CutsDescriptionsSortInNumberOrder()
        {
            CutsDescItemCollection cuts = new CutsDescItemCollection();
            foreach (string s in new string[] { "10", "5-5", "6", "5", "4-10", "4-9" })
                cuts.Add(s);
            // Sort compares the numbers, not the text: "4-9" comes before "4-10", "5" before
            // "5-5", and "6" before "10", which plain string order would reverse.
            cuts.Sort();
            List<string> sorted = new List<string>();
            foreach (CutsDescItem item in cuts)
                sorted.Add(item.CutsDesc);
            Assert.Equal(new string[] { "4-9", "4-10", "5", "5-5", "6", "10" }, sorted);
        }

        [Fact]
        public void KeyBlankGroupsGiveTheirKeyTypesForSQL()
        {
            // A group of several key types gives a comma and space separated list; a group of one
            // gives just that number.
            Assert.Equal("1, 2", KeyBlankType.GetStorageTypesForSQL(KeyBlankType.KeyBlankGroupType.Cylinder));
            Assert.Equal("12", KeyBlankType.GetStorageTypesForSQL(KeyBlankType.KeyBlankGroupType.QuadSided));
        }

        [Fact]
        public void MachineCodesMapOnlyForICCAM2Machines()
        {
            MachineMfg.MachineMfgType t;
            // CAM code 5 maps to ITL, while codes 1 and 42 return false.
            Assert.True(MachineMfg.MachineMfgFromCAM(5, out t));
            Assert.Equal(MachineMfg.MachineMfgType.ITL, t);
            Assert.False(MachineMfg.MachineMfgFromCAM(1, out t));
            Assert.False(MachineMfg.MachineMfgFromCAM(42, out t));
        }
    }
}
