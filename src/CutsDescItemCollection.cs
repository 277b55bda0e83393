using System;
using System.Collections;

namespace PIC
{
    /// <summary>
    /// One cuts description such as "5" or "6-6".
    /// </summary>
    internal class CutsDescItem : IComparable
    {
        private string FCutsDesc;

        public CutsDescItem(string ACutsDesc)
        {
            FCutsDesc = ACutsDesc;
        }

        public string CutsDesc { get { return FCutsDesc; } }

        /// <summary>
        /// Number order part by part: "5" before "10", and "5" before "5-5". A part that is not a
        /// number compares as text.
        /// </summary>
        public int CompareTo(object obj)
        {
            string[] a = FCutsDesc.Split('-');
            string[] b = ((CutsDescItem)obj).FCutsDesc.Split('-');
            for (int i = 0; i < a.Length && i < b.Length; i++)
            {
                int na, nb;
                bool ia = int.TryParse(a[i], out na);
                bool ib = int.TryParse(b[i], out nb);
                int result = (ia && ib) ? na.CompareTo(nb) : string.CompareOrdinal(a[i], b[i]);
                if (result != 0)
                    return result;
            }
            return a.Length.CompareTo(b.Length);
        }
    }

    internal class CutsDescItemCollection : CollectionBase
    {
        public void Add(string ACutsDesc)
        {
            List.Add(new CutsDescItem(ACutsDesc));
        }

        public void Sort()
        {
            InnerList.Sort();
        }
    }
}
