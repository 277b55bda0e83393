namespace PIC
{
    /// <summary>
    /// What a series' lock is used for. ICSer.SeriesType holds the enum's value.
    /// </summary>
    internal sealed class LockApplication
    {
        private LockApplication() { }

        public enum LockType { None = 0, Cylinder, Padlock, Vehicle, Furniture, Combination }

        public static readonly int[] Values = { 0, 1, 2, 3, 4, 5 };
        public static readonly string[] Descriptions = { ICConst.ComboAllChoice, "Cylinder", "Padlock", "Vehicle", "Furniture", "Combination" };

        public static LockType GetTypeFromValue(int AValue)
        {
            return (LockType)System.Array.IndexOf(Values, AValue);
        }
    }
}
