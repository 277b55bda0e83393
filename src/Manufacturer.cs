/*
 * Holds a manufacturer's name and ID as read-only values; DataStore keeps a list of them that
 * starts with an all-choice entry using ID 0.
 */
namespace PIC
{
    public class Manufacturer
    {
        private string FManufacturerName;
        private int FManufacturerID;

        public Manufacturer(string AManufacturerName, int AManufacturerID)
        {
            FManufacturerName = AManufacturerName;
            FManufacturerID = AManufacturerID;
        }

        public string ManufacturerName { get { return FManufacturerName; } }
        public int ManufacturerID { get { return FManufacturerID; } }
    }
}
