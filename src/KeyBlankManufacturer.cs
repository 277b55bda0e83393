/*
 * Holds one key blank manufacturer row, its name, ID and original flag, all read-only after
 * construction.
 */
namespace PIC
{
    public class KeyBlankManufacturer
    {
        private string FKeyBlankManufacturerName;
        private int FKeyBlankManufacturerID;
        private bool FOriginal;

        public KeyBlankManufacturer(string AKeyBlankManufacturerName, int AKeyBlankManufacturerID, bool AOriginal)
        {
            FKeyBlankManufacturerName = AKeyBlankManufacturerName;
            FKeyBlankManufacturerID = AKeyBlankManufacturerID;
            FOriginal = AOriginal;
        }

        public string KeyBlankManufacturerName { get { return FKeyBlankManufacturerName; } }
        public int KeyBlankManufacturerID { get { return FKeyBlankManufacturerID; } }
        /// <summary>
        /// DataStore sets this from a "T" value and leaves such entries out of its combo when
        /// originals are excluded.
        /// </summary>
        public bool Original { get { return FOriginal; } }    
    }
}
