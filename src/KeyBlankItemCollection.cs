/*
 * Holds pairs of maker ID and key blank name in a CollectionBase list. Sort uses
 * KeyBlankItem.CompareTo, which orders by maker ID and then by name ignoring case, so afterwards
 * one maker's blanks are adjacent and alphabetical. GetKeyBlanksForMfg scans the whole list and
 * joins one maker's names in list order. Its output is therefore alphabetical only when Sort ran
 * first.
 */
using System;
using System.Collections;
using System.Text;

namespace PIC
{
    /// <summary>
    /// One key blank of one maker.
    /// </summary>
    internal class KeyBlankItem : IComparable
    {
        private int FKeyBlankManufacturerID;
        private string FKeyBlank;

        public KeyBlankItem(int AKeyBlankManufacturerID, string AKeyBlank)
        {
            FKeyBlankManufacturerID = AKeyBlankManufacturerID;
            FKeyBlank = AKeyBlank;
        }

        public int KeyBlankManufacturerID { get { return FKeyBlankManufacturerID; } }
        public string KeyBlank { get { return FKeyBlank; } }

        /// <summary>
        /// Maker first, then blank name, so one maker's blanks stand together.
        /// </summary>
        public int CompareTo(object obj)
        {
            // Comparing with any other type throws InvalidCastException. Add puts only
            // KeyBlankItem objects in the list.
            KeyBlankItem other = (KeyBlankItem)obj;
            int result = FKeyBlankManufacturerID.CompareTo(other.FKeyBlankManufacturerID);
            return result != 0 ? result : string.Compare(FKeyBlank, other.FKeyBlank, StringComparison.OrdinalIgnoreCase);
        }
    }

    internal class KeyBlankItemCollection : CollectionBase
    {
        public void Add(int AKeyBlankManufacturerID, string AKeyBlank)
        {
            List.Add(new KeyBlankItem(AKeyBlankManufacturerID, AKeyBlank));
        }

        public void Sort()
        {
            InnerList.Sort();
        }

        /// <summary>
        /// That maker's blank names in list order, joined by ", "; "" where it has none.
        /// </summary>
        public string GetKeyBlanksForMfg(int AKeyBlankManufacturerID)
        {
            StringBuilder s = new StringBuilder();
            foreach (KeyBlankItem item in this)
            {
                if (item.KeyBlankManufacturerID != AKeyBlankManufacturerID)
                    continue;
                // The separator goes before every name but the first, so a single blank gives just
                // its name.
                if (s.Length > 0)
                    s.Append(", ");
                s.Append(item.KeyBlank);
            }
            return s.ToString();
        }
    }
}
