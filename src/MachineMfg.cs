namespace PIC
{
    /// <summary>
    /// The key cutting machines. AxisData indexes its flags by this enum, so it keeps exactly
    /// these ten members in this order. A1, Curtis and Framon take their data from the series
    /// row; the rest from ICCAM2 rows, whose Machine column holds the enum's value.
    /// </summary>
    internal sealed class MachineMfg
    {
        private MachineMfg() { }

        public enum MachineMfgType { A1 = 0, Curtis, Framon, HPC1200Blitz, HPCCodeMax, ITL, HPC1200Punch, UnoCode, SilcaUnoCode, KOJI }

        public static readonly string[] Descriptions = { "A1", "Curtis", "Framon", "HPC 1200 Blitz", "HPC CodeMax", "ITL",
            "HPC 1200 Punch", "UnoCode", "Silca UnoCode", "KOJI" };

        /// <summary>
        /// Maps an ICCAM2.Machine code; false for a code that names no ICCAM2 machine.
        /// </summary>
        public static bool MachineMfgFromCAM(int AMachine, out MachineMfgType AType)
        {
            AType = (MachineMfgType)AMachine;
            return AMachine >= (int)MachineMfgType.HPC1200Blitz && AMachine <= (int)MachineMfgType.KOJI;
        }
    }
}
