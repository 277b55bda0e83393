/*
 * Orders bitting search results and groups them into keys. Callers add BittingSearchResult items
 * to the collection, set IsMedeco, then call Sort. The comparer first orders the results by
 * bitting. Sort then walks that order, gives each ungrouped result a new key number and chains on
 * later results whose every character is not lower, counting group sizes in FKeyCount. A second
 * comparer pass puts larger groups first. KeyNumber 0 marks an ungrouped result, and in Medeco
 * mode each bitting is read as character pairs.
 */
using System;
using System.Collections;
using System.Globalization;

namespace PIC
{
    public class BittingSearchResult
    {
        private int FSeriesID;
        private string FCode, FBitting, FSeriesDescription, FMaskedBitting;
        private int FKeyNumber;

        public BittingSearchResult(int ASeriesID, string ASeriesDescription, string ACode, string ABitting, string AMaskedBitting)
        {
            FSeriesID = ASeriesID;
            FSeriesDescription = ASeriesDescription;
            FCode = ACode;
            FBitting = ABitting;
            FMaskedBitting = AMaskedBitting;
            // KeyNumber starts at 0, meaning not yet grouped; the collection's Sort assigns
            // numbers from 1.
            FKeyNumber = 0;
        }

        public int SeriesID { get { return FSeriesID; } }
        public string SeriesDescription { get { return FSeriesDescription; } }
        public string Code { get { return FCode; } }
        public string Bitting { get { return FBitting; } }
        public string MaskedBitting { get { return FMaskedBitting; } }
        /// <summary>
        /// Written by the collection's Sort; once set it is a 1-based index into FKeyCount.
        /// </summary>
        public int KeyNumber
        {
            get { return FKeyNumber; }
            set { FKeyNumber = value; }
        }
    }

    /// <summary>
    /// Pass 1 orders by bitting alone; any other pass value orders by group size, then key number,
    /// then bitting, reading group sizes from the collection's FKeyCount.
    /// </summary>
    class BittingSearchResultComparer : IComparer
    {
        private BittingSearchResultCollection FBsr;
        private Comparer FComparer;
        private int FPass = 1;

        public BittingSearchResultComparer(BittingSearchResultCollection ABsr, int APass)
        {
            FBsr = ABsr;
            FPass = APass;
            FComparer = new Comparer(System.Globalization.CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Returns the first character difference, or 0 when the strings match over b1's length. In
        /// Medeco mode it compares the first character of every pair before any second character,
        /// so "1B2A" sorts before "1A3A" because '2' &lt; '3' decides first. b2 must be at least as
        /// long as b1, and Medeco bittings need an even length.
        /// </summary>
        private int CompareBitting(string b1, string b2)
        {
            int result = 0;
            if (FBsr.IsMedeco)
            {
                for (int i = 0; i < b1.Length; i += 2)
                {
                    result = FComparer.Compare(b1[i], b2[i]);
                    if (result != 0)
                        return result;
                }
                for (int i = 0; i < b1.Length; i += 2)
                {
                    result = FComparer.Compare(b1[i + 1], b2[i + 1]);
                    if (result != 0)
                        return result;
                }
            }
            else
            {
                for (int i = 0; i < b1.Length; i++)
                {
                    result = FComparer.Compare(b1[i], b2[i]);
                    if (result != 0)
                        return result;
                }
            }
            return result;
        }

        public int Compare(Object x, Object y)
        {
            if (FPass == 1)
                return CompareBitting((x as BittingSearchResult).Bitting, (y as BittingSearchResult).Bitting);

            // Pass 2: sort by KeyNumber
            int XKeyNo = (x as BittingSearchResult).KeyNumber;
            int YKeyNo = (y as BittingSearchResult).KeyNumber;
            // Both results must already hold key numbers from 1 upward, since a 0 would index -1;
            // this pass only fits after Sort has numbered every result.
            int XKeyCount = FBsr.FKeyCount[XKeyNo - 1];
            int YKeyCount = FBsr.FKeyCount[YKeyNo - 1];
            int compareResult;

            // Put the keys with the highest match first
            compareResult = YKeyCount - XKeyCount;
            if (compareResult != 0)
                return compareResult;

            // Group matching keys together - keep the groups in the same order as previously found
            compareResult = XKeyNo - YKeyNo;
            if (compareResult != 0)
                return compareResult;

            // Return the keys in each group in Bitting order
            return CompareBitting((x as BittingSearchResult).Bitting, (y as BittingSearchResult).Bitting);
       }
    }
      
    public class BittingSearchResultCollection : System.Collections.CollectionBase
    {
        public BittingSearchResultCollection()
        {
        }

        #region Fields
        private bool FIsMedeco;
        /// <summary>
        /// Size of each key group, indexed by KeyNumber - 1. Its fixed length caps how many groups
        /// Sort can create, and it is public because the comparer reads it.
        /// </summary>
        public int[] FKeyCount = new int[BittingSearchEngine.MaxResults];
        #endregion

        #region Properties
        public bool IsMedeco { get { return FIsMedeco; } set { FIsMedeco = value; } }
        #endregion

        #region Methods

        /// <summary>
        /// Example with "123", "124", "213", "224": "123" opens key 1 and pulls in "124", then
        /// "224", giving a size of 3; "213" opens key 2. The final order is 123, 124, 224, 213. Key
        /// numbers and counts are only assigned where KeyNumber is still 0.
        /// </summary>
        public void Sort()
        {
            InnerList.Sort(new BittingSearchResultComparer(this, 1));

            int nextKeyNo = 0;
            for (int i = 0; i < Count; i++)
            {
                if (Item(i).KeyNumber == 0)
                {
                    nextKeyNo++;
                    Item(i).KeyNumber = nextKeyNo;
                    // A new group starts with its opening member already counted.
                    FKeyCount[nextKeyNo - 1] = 1;

                    // The search starts after i because every earlier position already holds a key
                    // number.
                    FindKeysForGroup(nextKeyNo, Item(i).Bitting, i + 1);
                }
            }
            InnerList.Sort(new BittingSearchResultComparer(this, 2));
        }

        /// <summary>
        /// Greedy chain: takes the first later ungrouped result that fits below the current
        /// bitting, then recurses from there with that result's bitting as the new lower bound. The
        /// return ends this level's scan, so each level adds at most one member and recursion depth
        /// grows with group size.
        /// </summary>
        private void FindKeysForGroup(int ANextKeyNo, string Bitting, int AStart)
        {
            for (int i = AStart; i < Count; i++)
            {
                if ((Item(i).KeyNumber == 0) && FitsBelow(Bitting, Item(i).Bitting))
                {
                    Item(i).KeyNumber = ANextKeyNo;
                    FKeyCount[ANextKeyNo - 1]++;
                    FindKeysForGroup(ANextKeyNo, Item(i).Bitting, i + 1);
                    return;
                }
            }
        }

        /// <summary>
        /// True when b2 is not lower than b1 at each compared position. In Medeco mode the second
        /// character of every pair must match and only first characters may rise: "1A2B" fits below
        /// "2A2B" but not below "2B2B".
        /// </summary>
        private bool FitsBelow(string b1, string b2)
        {
            if (FIsMedeco)
            {
                for (int i = 0; i < b1.Length; i+=2)
                    if (b1[i + 1] != b2[i + 1])
                        return false;
                for (int i = 0; i < b1.Length; i+=2)
                {
                    if (b1[i] > b2[i])
                        return false;
                }
            }
            else
            {
                for (int i = 0; i < b1.Length; i++)
                    if (b1[i] > b2[i])
                        return false;
            }
            return true;
        }

        /// <summary>
        /// Adding through List rather than InnerList runs CollectionBase's insert hooks.
        /// </summary>
        public void Add(BittingSearchResult sr)
        {
            this.List.Add(sr);
        }

        public BittingSearchResult Item(int Index)	 
        {
            return (BittingSearchResult)this.List[Index];
        }

        // Named apart from the Item method, which already takes the default indexer name.
        [System.Runtime.CompilerServices.IndexerName("Result")]
        public BittingSearchResult this[int Index]
        {
            get { return Item(Index); }
        }
        
        public int IndexOfMaskedBitting(string AMaskedBitting)
        {
            int I = List.Count - 1;
            while (I >= 0)
            {
                if (((BittingSearchResult)List[I]).MaskedBitting == AMaskedBitting)
                    break;
                I--;
            }
            return I;
        }
        #endregion
    }
}
