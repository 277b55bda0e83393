/*
 * Loads the user's options once from a per-user registry key and writes them back on Save. The
 * first read of Singleton runs the constructor, which needs DataStore.Singleton already
 * initialised because the default blank makers come from its KeyBlankManufacturers. Plain options
 * are stored as integer values. Each display table is stored one value per key, named by a prefix
 * plus the key's number, and only keys that were set get written.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace PIC
{
    /// <summary>
    /// The user's options, kept in the registry beside ICReg's keys.
    /// </summary>
    internal class Preferences
    {
        private const string PreferencesRegistryKeyName = "Software\\Contoso\\Pic\\3.0\\Preferences";

        /// <summary>
        /// Built on the first read of Singleton and kept from then on.
        /// </summary>
        private static Preferences FPreferences;

        public CardMfg.CardMfgType PreferredCardMfg;
        public int PreferredKeyBlankManufacturerID1;
        public int PreferredKeyBlankManufacturerID2;
        public CardUnitMeasurement.UnitType CardUnits;
        public bool ShowKeyBlankInResults;
        public bool UseSIP;
        /// <summary>
        /// Indexed by KeyBlankManufacturerID; a maker never set is displayed.
        /// </summary>
        public readonly DisplayFlags<int> DisplayKeyBlank = new DisplayFlags<int>();
        public readonly DisplayFlags<MachineMfg.MachineMfgType> DisplayMachine = new DisplayFlags<MachineMfg.MachineMfgType>();

        public class DisplayFlags<T>
        {
            /// <summary>
            /// Only keys that were set explicitly live here, and Save writes just these.
            /// </summary>
            internal readonly Dictionary<T, bool> Values = new Dictionary<T, bool>();

            public bool this[T AKey]
            {
                // A missing key reads as true, so with an empty table this[7] is true; only after
                // this[7] = false does it read false.
                get { bool b; return !Values.TryGetValue(AKey, out b) || b; }
                set { Values[AKey] = value; }
            }
        }

        public static Preferences Singleton
        {
            get
            {
                if (FPreferences == null)
                    FPreferences = new Preferences();
                return FPreferences;
            }
        }

        /// <summary>
        /// Reads the saved options. The preferred blank makers default to the first two makers
        /// that are not Original.
        /// </summary>
        internal Preferences()
        {
            // Makers whose Original flag is false, in the order KeyBlankManufacturers yields them,
            // supply the defaults below.
            List<int> makers = new List<int>();
            foreach (KeyBlankManufacturer kbm in DataStore.Singleton.KeyBlankManufacturers)
                if (!kbm.Original)
                    makers.Add(kbm.KeyBlankManufacturerID);

            // CreateSubKey creates the key on first run, so every GetValue below falls back to its
            // default when nothing is saved yet.
            RegistryKey Reg = Registry.CurrentUser.CreateSubKey(PreferencesRegistryKeyName);
            // The (int) unbox expects DWORD values, which is how Save writes them.
            PreferredCardMfg = (CardMfg.CardMfgType)(int)Reg.GetValue("PreferredCardMfg", 0);
            PreferredKeyBlankManufacturerID1 = (int)Reg.GetValue("PreferredKeyBlankManufacturerID1", makers.Count > 0 ? makers[0] : 0);
            // With non-Original makers [3, 4] the defaults are 3 and 4; with just [3] both are 3;
            // with none both are 0.
            PreferredKeyBlankManufacturerID2 = (int)Reg.GetValue("PreferredKeyBlankManufacturerID2", makers.Count > 1 ? makers[1] : PreferredKeyBlankManufacturerID1);
            CardUnits = (CardUnitMeasurement.UnitType)(int)Reg.GetValue("CardUnits", 0);
            ShowKeyBlankInResults = (int)Reg.GetValue("ShowKeyBlankInResults", 1) != 0;
            UseSIP = (int)Reg.GetValue("UseSIP", 0) != 0;
            foreach (string name in Reg.GetValueNames())
            {
                // The number follows the prefix: "DisplayKeyBlank" is 15 characters, so
                // DisplayKeyBlank12 sets key 12; "DisplayMachine" is 14, so DisplayMachine9 sets
                // KOJI.
                if (name.StartsWith("DisplayKeyBlank"))
                    DisplayKeyBlank[int.Parse(name.Substring(15))] = (int)Reg.GetValue(name) != 0;
                else if (name.StartsWith("DisplayMachine"))
                    DisplayMachine[(MachineMfg.MachineMfgType)int.Parse(name.Substring(14))] = (int)Reg.GetValue(name) != 0;
            }
            Reg.Close();
        }

        /// <summary>
        /// Flags that were never set stay absent from the registry, so they read as displayed again
        /// on the next load.
        /// </summary>
        public void Save()
        {
            RegistryKey Reg = Registry.CurrentUser.CreateSubKey(PreferencesRegistryKeyName);
            Reg.SetValue("PreferredCardMfg", (int)PreferredCardMfg);
            Reg.SetValue("PreferredKeyBlankManufacturerID1", PreferredKeyBlankManufacturerID1);
            Reg.SetValue("PreferredKeyBlankManufacturerID2", PreferredKeyBlankManufacturerID2);
            Reg.SetValue("CardUnits", (int)CardUnits);
            Reg.SetValue("ShowKeyBlankInResults", ShowKeyBlankInResults ? 1 : 0);
            Reg.SetValue("UseSIP", UseSIP ? 1 : 0);
            foreach (KeyValuePair<int, bool> kv in DisplayKeyBlank.Values)
                Reg.SetValue("DisplayKeyBlank" + kv.Key, kv.Value ? 1 : 0);
            foreach (KeyValuePair<MachineMfg.MachineMfgType, bool> kv in DisplayMachine.Values)
                Reg.SetValue("DisplayMachine" + (int)kv.Key, kv.Value ? 1 : 0);
            Reg.Close();
        }
    }
}
