/*
 * Holds SeriesKeyBlankItem objects in insertion order, sorts them by the items' own comparison and
 * reports whether any adjacent pair starts a new heading.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace PIC
{
	internal class SeriesKeyBlankItemCollection : System.Collections.CollectionBase
	{

		public void Add(SeriesKeyBlankItem kbi)
		{
			List.Add(kbi);
		}
        public void Add(int AKeyBlankGroupID, int AKeyBlankManufacturerID,
        string AKeyBlank, bool ATransponder, bool APlastic, bool AHasPicture,
        string ATransponderNote, string AKeyGroupNote, string AKeyGroupUseNote, string ASKBNote)
		{
			Add(new SeriesKeyBlankItem(AKeyBlankGroupID, AKeyBlankManufacturerID,
			AKeyBlank, ATransponder, APlastic, AHasPicture,
			ATransponderNote, AKeyGroupNote, AKeyGroupUseNote, ASKBNote));
		}
		public SeriesKeyBlankItem Item(int Index)
		{
			return (SeriesKeyBlankItem)List[Index];
		}

		/// <summary>
		/// Sorts in place with the default comparer, so every item must be comparable.
		/// </summary>
		public void Sort()
		{
			InnerList.Sort();
		}
        public Boolean HasMultipleHeadings()
        {
            // Starts at 1 because each item is compared with the one before it; lists of zero or
            // one item return false.
            for (int i = 1; i < this.Count; i++) //Note, we start at 1
            {
                if (this.Item(i).StartNewHeading(this.Item(i - 1)))
                    return true;
            }
            return false;
        }
	}
}
