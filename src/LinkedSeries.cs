/*
 * Pairs a series ID with its description as read-only values, and keeps such pairs in a typed list
 * over CollectionBase whose Add and indexer cast to and from object.
 */
using System.Collections;

namespace PICBase
{
    /// <summary>
    /// A series that ICLnk links to another.
    /// </summary>
    internal class LinkedSeries
    {
        private int FSeriesID;
        private string FSeriesDescription;

        public LinkedSeries(int ASeriesID, string ASeriesDescription)
        {
            FSeriesID = ASeriesID;
            FSeriesDescription = ASeriesDescription;
        }

        public int SeriesID { get { return FSeriesID; } }
        public string SeriesDescription { get { return FSeriesDescription; } }
    }

    internal class LinkedSeriesCollection : CollectionBase
    {
        public void Add(LinkedSeries ls)
        {
            List.Add(ls);
        }

        public LinkedSeries this[int Index]
        {
            // An index outside the list throws ArgumentOutOfRangeException from the inner list.
            get { return (LinkedSeries)List[Index]; }
        }
    }
}
