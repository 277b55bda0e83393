/*
 * Holds one key blank row of a series as read-only values, and gives the order and grouping rule
 * for listing such rows. CompareTo sorts by group, then maker, then blank name, so items of one
 * group sit together. StartNewHeading compares an item with a previous one, so in that sorted
 * order it marks where the group or one of the three notes changes.
 */
using System;

namespace PIC
{
    /// <summary>
    /// One key blank of a series, with the notes of its key blank group and of its ICSkb link.
    /// </summary>
    internal class SeriesKeyBlankItem : IComparable
    {
        private int FKeyBlankGroupID;
        private int FKeyBlankManufacturerID;
        private string FKeyBlank;
        private bool FTransponder;
        private bool FPlastic;
        private bool FHasPicture;
        private string FTransponderNote;
        private string FKeyGroupNote;
        private string FKeyGroupUseNote;
        private string FSKBNote;

        public SeriesKeyBlankItem(int AKeyBlankGroupID, int AKeyBlankManufacturerID,
            string AKeyBlank, bool ATransponder, bool APlastic, bool AHasPicture,
            string ATransponderNote, string AKeyGroupNote, string AKeyGroupUseNote, string ASKBNote)
        {
            FKeyBlankGroupID = AKeyBlankGroupID;
            FKeyBlankManufacturerID = AKeyBlankManufacturerID;
            FKeyBlank = AKeyBlank;
            FTransponder = ATransponder;
            FPlastic = APlastic;
            FHasPicture = AHasPicture;
            FTransponderNote = ATransponderNote;
            FKeyGroupNote = AKeyGroupNote;
            FKeyGroupUseNote = AKeyGroupUseNote;
            FSKBNote = ASKBNote;
        }

        public int KeyBlankGroupID { get { return FKeyBlankGroupID; } }
        public int KeyBlankManufacturerID { get { return FKeyBlankManufacturerID; } }
        public string KeyBlank { get { return FKeyBlank; } }
        public bool Transponder { get { return FTransponder; } }
        public bool Plastic { get { return FPlastic; } }
        public bool HasPicture { get { return FHasPicture; } }
        public string TransponderNote { get { return FTransponderNote; } }
        public string KeyGroupNote { get { return FKeyGroupNote; } }
        public string KeyGroupUseNote { get { return FKeyGroupUseNote; } }
        public string SKBNote { get { return FSKBNote; } }

        /// <summary>
        /// Key blank group, then maker, then blank name.
        /// </summary>
        public int CompareTo(object obj)
        {
            // Any other type throws InvalidCastException; a null obj passes the cast and then
            // throws NullReferenceException on the field read.
            SeriesKeyBlankItem other = (SeriesKeyBlankItem)obj;
            int result = FKeyBlankGroupID.CompareTo(other.FKeyBlankGroupID);
            if (result == 0)
                result = FKeyBlankManufacturerID.CompareTo(other.FKeyBlankManufacturerID);
            // Names compare ordinally and ignore case, so "fo-6d" and "FO-6D" tie, and "FO-6D"
            // sorts before "TOY-15".
            return result != 0 ? result : string.Compare(FKeyBlank, other.FKeyBlank, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True where the group or any of its notes differ from the previous item.
        /// </summary>
        public bool StartNewHeading(SeriesKeyBlankItem APrevious)
        {
            // Maker and blank name play no part, so items that differ only there share a heading.
            // Notes are compared with string !=, so null and empty differ and case matters: in one
            // group, SKB notes "A" and "a" start a new heading.
            return FKeyBlankGroupID != APrevious.FKeyBlankGroupID || FTransponderNote != APrevious.FTransponderNote
                || FKeyGroupNote != APrevious.FKeyGroupNote || FKeyGroupUseNote != APrevious.FKeyGroupUseNote
                || FSKBNote != APrevious.FSKBNote;
        }
    }
}
