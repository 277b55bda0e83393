/*
 * Loads the settings of one card axis into read-only fields. One ICCAx2 row supplies the counts,
 * symmetries and blank rule, plus the raw strings that the space and depth collections parse.
 * ICCAM2 rows joined to ICCut2 then supply per-machine cutter, jaw, stop and ITL values, and mark
 * which machine types have data. AxisDataCollection.BuildFromCard lists a card's axis IDs in
 * AxisNo order and builds one AxisData per ID. Each AxisData runs its own two queries on the
 * shared DataStore connection.
 */
using System;
using System.Collections;
using System.Text;
using System.Data;
using System.Data.Common;

namespace PIC
{
    // Note: This is no longer related to the "Axis" table in the DB,
    // but rather all 4 axes (i.e. single-part, head/head, tail/tail, and smoothie);
    internal class AxisData
    {
        private SpaceDataCollection FSpaces;
        private DepthDataCollection FDepths;

        /// <summary>
        /// The enum value is used directly as an index, so FHasMachineData needs one slot per
        /// MachineMfgType value.
        /// </summary>
        public bool HasMachineData(MachineMfg.MachineMfgType m) => FHasMachineData[(int)m];
        /// <summary>
        /// The initializer builds a fresh array for each instance, so flags set by one axis's
        /// constructor never show up on another axis. Only the first three types start true; the
        /// rest turn true only when a CAM row maps to them.
        /// </summary>
        private bool[] FHasMachineData = new bool[] { true, true, true, false /* Silca */, false /* HPC */,
            false /* Zeltex */, false /* Silca Punch */, false /* Manual */ , false /* UNO */ , false /* Silca UNO */ };

        /// <summary>
        /// Runs two queries in order: the axis row first, then its machine rows. All the readonly
        /// fields are assigned here, and any that no row touches keep their "" defaults.
        /// </summary>
        public AxisData(int ACardAxisID)
        {
            FSpaces = new SpaceDataCollection();
            FDepths = new DepthDataCollection();
            using (DbCommand cmd = DataStore.Singleton.Conn.CreateCommand())
            {
                // The int ID is formatted straight into the SQL text, so no quoting is involved.
                cmd.CommandText = string.Format("select * from ICCAx2 where CardAxisID = {0}", ACardAxisID);
                using (DbDataReader rd = cmd.ExecuteReader())
                {
                    // The result of Read is not checked, so only the first matching row is used.
                    // If there is no row, the Get calls below throw.
                    rd.Read();
                    int I;
                    I = rd.GetOrdinal("AxisNo");
                    AxisNo = rd.GetInt32(I);
                    I = rd.GetOrdinal("NoOfCuts");
                    NoOfCuts = rd.GetInt32(I);
                    I = rd.GetOrdinal("NoOfSymmetries");
                    NoOfSymmetries = rd.GetInt32(I);
                    I = rd.GetOrdinal("AllowBlanks");
                    // Only an exact "T" counts as true. Any other text, such as "t" or "Y", gives
                    // false.
                    AllowBlanks = rd.GetString(I) == "T";
                    // This instantiates all the values for Symmetries;
                    I = rd.GetOrdinal("Symmetries");
                    String sSym = rd.GetString(I);
                    // The trailing separator is removed so Split yields no empty last entry. For
                    // example, "1;2;3;" gives ["1","2","3"] and Symmetries of length 3. An empty
                    // string gives [""], and Int32.Parse then throws.
                    String[] sList = sSym.TrimEnd(';').Split(';');
                    Symmetries = new int[sList.Length];
                    for (int i = 0; i < Symmetries.Length; i++)
                    {
                        Symmetries[i] = Int32.Parse(sList[i]);
                    }
                    // Space data;
                    I = rd.GetOrdinal("SpaceSymbols");
                    // Null columns become "" so the BuildFromCard calls always receive non-null
                    // strings.
                    String SpaceSymbols = rd.IsDBNull(I) ? "" : rd.GetString(I);
                    I = rd.GetOrdinal("Spaces");
                    String Spaces = rd.IsDBNull(I) ? "" : rd.GetString(I);
                    I = rd.GetOrdinal("Flats");
                    String Flats = rd.IsDBNull(I) ? "" : rd.GetString(I);
                    I = rd.GetOrdinal("CutModes");
                    String CutModes = rd.IsDBNull(I) ? "" : rd.GetString(I);
                    I = rd.GetOrdinal("CutTypes");
                    String CutTypes = rd.IsDBNull(I) ? "" : rd.GetString(I);
                    I = rd.GetOrdinal("FixedDepths");
                    String FixedDepths = rd.IsDBNull(I) ? "" : rd.GetString(I);
                    // The six strings are handed over together, so their entries are parsed as a
                    // set by SpaceDataCollection.
                    FSpaces.BuildFromCard(SpaceSymbols, Spaces, Flats, CutModes, CutTypes, FixedDepths);
                    // Real depth data;
                    I = rd.GetOrdinal("Symbols");
                    String Symbols = rd.IsDBNull(I) ? "" : rd.GetString(I);
                    I = rd.GetOrdinal("Depths");
                    String Depths = rd.IsDBNull(I) ? "" : rd.GetString(I);
                    I = rd.GetOrdinal("Rotations");
                    String Rotations = rd.IsDBNull(I) ? "" : rd.GetString(I);
                    // Symbols, depths and rotations go to the depth collection the same way, apart
                    // from the space data.
                    FDepths.BuildFromCard(Symbols, Depths, Rotations);

                    rd.Close();
                }

            }
            // Beware: Since ICCAM2 is in "hybrid" format, not all entries have corresponding entries;
            using (DbCommand cmd = DataStore.Singleton.Conn.CreateCommand())
            {
                // Left joins keep CAM rows whose cutter IDs match nothing in ICCut2. Those rows
                // return null Cutter or AlternateCutter, which the code below maps to "".
                cmd.CommandText = string.Format("select ICCAM2.Machine, ICCAM2.JawSide, ICCAM2.JawPosition, ICCut2A.Cutter as Cutter, ICCut2b.Cutter as AlternateCutter, ICCAM2.Params from ICCAM2 " +
                                                "left join ICCut2 ICCut2A on ICCut2A.CutterID = ICCAM2.CutterID " +
                                                "left join ICCut2 ICCut2B on ICCut2B.CutterID = ICCAM2.AlternateCutterID " +
                                                "where ICCAM2.CardAxisID = {0}", ACardAxisID);
                using (DbDataReader rd = cmd.ExecuteReader())
                {
                    // Column ordinals are looked up once, before the loop, and reused for every
                    // row.
                    int iMachine = rd.GetOrdinal("Machine");
                    int iJawSide = rd.GetOrdinal("JawSide");
                    int iJawPosition = rd.GetOrdinal("JawPosition");
                    int iCutter = rd.GetOrdinal("Cutter");
                    int iAlternateCutter = rd.GetOrdinal("AlternateCutter");
                    int iParams = rd.GetOrdinal("Params");
                    while (rd.Read())
                    {
                        int nMachine = rd.GetInt32(iMachine);
                        MachineMfg.MachineMfgType mmt;
                        // Rows whose machine code does not map to a MachineMfgType are skipped
                        // entirely, flag included.
                        if (MachineMfg.MachineMfgFromCAM(nMachine, out mmt))
                        {
                            FHasMachineData[(int)mmt] = true;
                            // Data for the Silca UNO machine also counts as data for the UNO
                            // machine.
                            if (mmt == MachineMfg.MachineMfgType.SilcaUnoCode) FHasMachineData[(int)MachineMfg.MachineMfgType.UnoCode] = true;
                            // Only four machine types copy values into fields. Any other mapped
                            // type just sets its flag. If several rows map to the same type, the
                            // last row's values win.
                            switch (mmt)
                            {
                                case MachineMfg.MachineMfgType.HPC1200Blitz:
                                    HPC1200Blitz_HPCCutter = rd.IsDBNull(iCutter) ? "" : rd.GetString(iCutter);
                                    try
                                    {
                                        // Silca cutters are numeric, and probably abuse Access in this respect;
                                        HPC1200Blitz_SilcaCutter = rd.IsDBNull(iAlternateCutter) ? "" : rd.GetInt32(iAlternateCutter).ToString();
                                    }
                                    catch
                                    {
                                        // If the string read also throws, the exception is
                                        // swallowed and the field keeps its "" default.
                                        try
                                        {
                                            HPC1200Blitz_SilcaCutter = rd.IsDBNull(iAlternateCutter) ? "" : rd.GetString(iAlternateCutter);
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    HPC1200Blitz_Jaw = rd.IsDBNull(iJawSide) ? "" : rd.GetString(iJawSide);
                                    HPC1200Blitz_Stop = rd.IsDBNull(iJawPosition) ? "" : rd.GetString(iJawPosition);
                                    break;
                                case MachineMfg.MachineMfgType.HPC1200Punch:
                                    HPC1200Punch_Cutter = rd.IsDBNull(iCutter) ? "" : rd.GetString(iCutter);
                                    break;
                                case MachineMfg.MachineMfgType.HPCCodeMax:
                                    HPCCodeMax_HPCCutter = rd.IsDBNull(iCutter) ? "" : rd.GetString(iCutter);
                                    try
                                    {
                                        // Silca cutters are numeric, and probably abuse Access in this respect;
                                        HPCCodeMax_SilcaCutter = rd.IsDBNull(iAlternateCutter) ? "" : rd.GetInt32(iAlternateCutter).ToString();
                                    }
                                    catch
                                    {
                                        try
                                        {
                                            HPCCodeMax_SilcaCutter = rd.IsDBNull(iAlternateCutter) ? "" : rd.GetString(iAlternateCutter);
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    HPCCodeMax_Jaw = rd.IsDBNull(iJawSide) ? "" : rd.GetString(iJawSide);
                                    HPCCodeMax_Stop = rd.IsDBNull(iJawPosition) ? "" : rd.GetString(iJawPosition);
                                    break;
                                case MachineMfg.MachineMfgType.ITL:
                                    String Params = rd.IsDBNull(iParams) ? "" : rd.GetString(iParams);
                                    // Split with no arguments splits on whitespace. For example,
                                    // "ITLMfgID=7 ITLInsert=A" gives ITL_MfgID "7" and ITL_Insert
                                    // "A".
                                    String[] PP = Params.Split();
                                    // There are different model numbers;
                                    for (int i = 0; i < PP.Length; i++)
                                    {
                                        // This is a prefix match, so any token beginning with
                                        // ITLMfgID is taken. A later matching token overwrites an
                                        // earlier one.
                                        if (PP[i].StartsWith("ITLMfgID"))
                                        {
                                            String[] K = PP[i].Split('=');
                                            // A matching token with no '=' has no K[1], and this
                                            // index throws.
                                            ITL_MfgID = K[1];
                                        }
                                        if (PP[i].StartsWith("ITLInsert"))
                                        {
                                            String[] K = PP[i].Split('=');
                                            ITL_Insert = K[1];
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                    rd.Close();

                }
            }
        }

        /// <summary>
        /// These readonly values are set only by the constructor and cannot change after it
        /// returns.
        /// </summary>
        public readonly int AxisNo;
        public readonly int NoOfCuts;
        public readonly int NoOfSymmetries;
        /// <summary>
        /// The length of this array comes from the Symmetries string, not from NoOfSymmetries. The
        /// two are never compared.
        /// </summary>
        public readonly int[] Symmetries;
        public readonly bool AllowBlanks;
        /// <summary>
        /// Returns the collection built in the constructor, not a copy made per call.
        /// </summary>
        public SpaceDataCollection Spaces { get { return FSpaces; } }
        public DepthDataCollection Depths { get { return FDepths; } }

        // Silca machine data for the 150B or HPC 1200 Blitz;
        public readonly String HPC1200Blitz_HPCCutter = "";
        /// <summary>
        /// Stays "" when no Blitz row exists, or when both alternate-cutter reads fail.
        /// </summary>
        public readonly String HPC1200Blitz_SilcaCutter = "";
        public readonly String HPC1200Blitz_Jaw = "";
        public readonly String HPC1200Blitz_Stop = "";
        // Silca machine data for the 150B or HPC 1200 Punch;
        public readonly String HPC1200Punch_Cutter = "";
        // Silca machine data for the Limus 130 HP or HPC CODE/MAX;
        public readonly String HPCCodeMax_HPCCutter = "";
        /// <summary>
        /// Same rule as the Blitz Silca cutter, filled from the CODE/MAX row.
        /// </summary>
        public readonly String HPCCodeMax_SilcaCutter = "";
        public readonly String HPCCodeMax_Jaw = "";
        public readonly String HPCCodeMax_Stop = "";
        // ITL machine data: manufacturer ID and insert;
        public readonly String ITL_MfgID = "";
        /// <summary>
        /// Stays "" unless an ITL row's Params contains an ITLInsert token.
        /// </summary>
        public readonly String ITL_Insert = "";

    }

    /// <summary>
    /// A typed wrapper over CollectionBase that holds only AxisData objects added through Add.
    /// </summary>
    internal class AxisDataCollection : CollectionBase
    {
        public void Add(AxisData ad)
        {
            List.Add(ad);
        }

        /// <summary>
        /// The cast relies on Add being the only way items get in. An index outside the list throws
        /// an ArgumentOutOfRangeException.
        /// </summary>
        public AxisData Item(int Index)
        {
            return (AxisData)List[Index];
        }

        public AxisDataCollection()
        {
        }

        /// <summary>
        /// Rebuilds the list from scratch for the given card, so calling it again replaces the old
        /// contents rather than appending to them.
        /// </summary>
        public void BuildFromCard(int CardID)
        {
            // Clearing first means a failed query partway through leaves only the axes read so
            // far.
            Clear();
            using (DbCommand cmd = DataStore.Singleton.Conn.CreateCommand())
            {
                // Ordering by AxisNo makes the list index follow AxisNo order, so Item(0) is the
                // lowest-numbered axis.
                cmd.CommandText = string.Format("select CardAxisID from ICCAx2 where CardID = {0} order by AxisNo", CardID);
                using (DbDataReader rd = cmd.ExecuteReader())
                {
                    while (rd.Read())
                    {
                        // Each AxisData runs its own queries while this reader is still open on
                        // the same connection.
                        Add(new AxisData(rd.GetInt32(0)));
                    }
                    rd.Close();
                }
            }
        }
    }
}
