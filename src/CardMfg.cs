/*
 * Ties each card numbering scheme to a display text and an ICCrd2 column by a shared index. A
 * CardMfgType value indexes both FieldNames and Descriptions, so the enum and both arrays must
 * stay in the same order. A combo filled by PopulateCombo maps back through
 * GetTypeFromDescription, and GetCardID queries that scheme's column.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;
using System.Windows.Forms;

namespace PIC
{
    /// <summary>
    /// The card numbering schemes, one per card number column of ICCrd2.
    /// </summary>
    internal sealed class CardMfg
    {
        private CardMfg() { }

        public enum CardMfgType { IC = 0, HPC, Silca, HPCPunch, HPCDSD }

        public static readonly string[] FieldNames = { "ICCardNumber", "HPCCardNumber", "SilcaCardNumber", "HCPunchCardNumber", "HPCDSDCardNumber" };
        public static readonly string[] Descriptions = { "IC", "HPC", "Silca", "HPC Punch", "HPC DSD" };

        public static void PopulateCombo(ComboBox Combo)
        {
            Combo.Items.Clear();
            foreach (string s in Descriptions)
                Combo.Items.Add(s);
        }

        public static CardMfgType GetTypeFromDescription(string ADescription)
        {
            // A text not found in Descriptions gives IndexOf -1, which casts to a value outside
            // the named ones.
            return (CardMfgType)Array.IndexOf(Descriptions, ADescription);
        }

        /// <summary>
        /// The CardID whose column for that scheme holds the number, 0 where none does.
        /// </summary>
        public static int GetCardID(CardMfgType AType, string ACardNumber)
        {
            using (DbCommand comm = DataStore.Singleton.Conn.CreateCommand())
            {
                // The column name comes from the fixed FieldNames table, and the number is bound
                // as a parameter.
                comm.CommandText = "select CardID from ICCrd2 where " + FieldNames[(int)AType] + " = @CardNumber";
                comm.Parameters.Add(new SQLiteParameter("@CardNumber", ACardNumber));
                object id = comm.ExecuteScalar();
                // ExecuteScalar returns null when no row matches; when several rows match, it
                // gives the first row's CardID.
                return id == null ? 0 : Convert.ToInt32(id);
            }
        }
    }
}
