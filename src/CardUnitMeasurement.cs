using System;
using System.Windows.Forms;

namespace PIC
{
    /// <summary>
    /// The units in which card spaces and depths are shown. ICCAx2 stores them in thousandths of
    /// an inch.
    /// </summary>
    internal sealed class CardUnitMeasurement
    {
        private CardUnitMeasurement() { }

        public enum UnitType { Inches = 0, Millimetres }

        public static readonly string[] Descriptions = { "Inches", "Millimetres" };

        public static void PopulateCombo(ComboBox Combo)
        {
            Combo.Items.Clear();
            foreach (string s in Descriptions)
                Combo.Items.Add(s);
        }

        public static UnitType GetTypeFromDescription(string ADescription)
        {
            return (UnitType)Array.IndexOf(Descriptions, ADescription);
        }

        /// <summary>
        /// 335 thousandths give ".335" in inches and "8.51" in millimetres.
        /// </summary>
        public static string Format(int AThousandths, UnitType AUnits)
        {
            if (AUnits == UnitType.Millimetres)
                return (AThousandths * 0.0254).ToString("0.00");
            return (AThousandths / 1000.0).ToString(".000");
        }
    }
}
