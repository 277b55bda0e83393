/*
 * Holds one shared SQLite connection to the bitting database and the manufacturer lists read from
 * it, and fills Windows Forms combo boxes from the database. Callers take the Singleton, locate
 * the database with GetDataBaseName, and call Initialise. After that, Conn hands out the open
 * connection, and the query methods each run their reads inside a transaction they commit once
 * reading ends. The connection and the initialised flag are static. Manufacturer combo positions
 * line up with the cached list, whose first entry is the all-choice with ID 0.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.Data.Common;
using System.Data.SQLite;

namespace PIC
{
    /// <summary>
    /// Stores all the data for a given Bitting Database
    /// </summary>
    public class DataStore
    {
        #region Fields

        /// <summary>
        /// Created lazily by Singleton; the finaliser sets it back to null.
        /// </summary>
        private static DataStore FDataStore;
        private static SQLiteConnection FConn = new SQLiteConnection();
        /// <summary>
        /// Set only after both lists have loaded, so an Initialise that fails can be called again;
        /// once set, later calls return true without reopening.
        /// </summary>
        private static bool FInitialised = false;

        // Lists of Manufacturers
        private ArrayList FManufacturers;
        // List of KeyBlankManufacturers
        private ArrayList FKeyBlankManufacturers;

        #endregion

        #region Properties
        public ArrayList KeyBlankManufacturers { get { return FKeyBlankManufacturers; } }
        #endregion

        private DataStore() { }

        ~DataStore()
        {
            FConn.Dispose();
            FDataStore = null;
        }

        #region Public Methods
        /// <summary>
        /// Singleton accessor
        /// </summary>
        public static DataStore Singleton
        {
            get
            {
                if (FDataStore == null)
                    FDataStore = new DataStore();

                return FDataStore;
            }
        }

        /// <summary>
        /// Returns false without touching the connection when the file is missing, and an empty
        /// password leaves the Password key out of the connection string. Exceptions from opening
        /// or querying propagate and leave FInitialised false.
        /// </summary>
        public bool Initialise(string ADatabaseName, string APassword)
        {
            if (FInitialised)
                return true;
            
            if (!File.Exists(ADatabaseName))
                return false;

            string connStr = string.Format("Data Source={0}", ADatabaseName);
            if (APassword != "")
                connStr += string.Format("; Password={0}", APassword);

            // Closes a connection left open by an earlier call that failed after Open.
            FConn.Close();
            FConn.ConnectionString = connStr;
            FConn.Open();
            
            // Get list of Manufacturers
            using (DbTransaction trans = FConn.BeginTransaction())
            {            
                using (DbCommand comm = FConn.CreateCommand())
                {
                    comm.CommandText = "select ManufacturerID, Manufacturer from ICMfg order by Upper(Manufacturer)";
                    using (DbDataReader reader = comm.ExecuteReader())
                    {
                        FManufacturers = new ArrayList();
                        // The all-choice entry with ID 0 comes first, so combo index 0 and
                        // GetManufacturer(0) both map to it.
                        FManufacturers.Add(new Manufacturer(ICConst.ComboAllChoice, 0));
                        while (reader.Read())
                            FManufacturers.Add(new Manufacturer(reader.GetString(1), reader.GetInt32(0)));
                        reader.Close();
                    }
                }
                trans.Commit();
            }
            
            // Get list of KeyBlankManufacturers
            using (DbTransaction trans = FConn.BeginTransaction())
            {
                using (DbCommand comm = FConn.CreateCommand())
                {
                    comm.CommandText = "select KeyBlankManufacturerID, Manufacturer, Original from ICKmf order by upper(Manufacturer)";
                    using (DbDataReader reader = comm.ExecuteReader())
                    {
                        FKeyBlankManufacturers = new ArrayList();
                        // Original is true only when the third column holds exactly "T".
                        while (reader.Read())
                            FKeyBlankManufacturers.Add(new KeyBlankManufacturer(
                                reader.GetString(1), reader.GetInt32(0), reader.GetString(2) == "T"));

                        reader.Close();
                    }
                }
                trans.Commit();
            }
            FInitialised = true;
            return true;
        }

        public SQLiteConnection Conn
        {
            get
            {
                // Throws rather than returning an unopened connection, so each method that uses
                // Conn fails before Initialise has succeeded.
                if (FInitialised)
                    return FConn;
                else
                    throw new Exception("IC DataStore not initialised");
            }
        }

        /// <summary>
        /// Zero means an open end: (0,0) gives "", (1990,1990) gives "1990", (0,1995) gives "Up to
        /// 1995", (1990,0) gives "From 1990", and (1990,1995) gives "1990 to 1995". Negative values
        /// match no branch and give "".
        /// </summary>
        public static string MakeYearStr(int YearStart, int YearFinish)
        {
            string s = "";
            if ((YearStart == 0) && (YearFinish == 0))
                s = "";
            else if (YearStart == YearFinish)
                s = YearStart.ToString();
            else if ((YearStart == 0) && (YearFinish > 0))
                s = "Up to " + YearFinish.ToString();
            else if ((YearStart > 0) && (YearFinish == 0))
                s = "From " + YearStart.ToString();
            else if ((YearStart > 0) && (YearFinish > 0))
                s = YearStart.ToString() + " to " + YearFinish.ToString();
            return s;
        }

        /// <summary>
        /// Items are added in list order, so combo index i names FManufacturers[i], and index 0
        /// selects the all-choice.
        /// </summary>
        public void PopulateManufacturerCombo(ComboBox Combo)
        {
            Combo.Items.Clear();
            for (int I = 0; I < FManufacturers.Count; I++ )
                Combo.Items.Add(((Manufacturer)FManufacturers[I]).ManufacturerName);
            Combo.SelectedIndex = 0;
        }

        public void ClearModelCombo(ComboBox Combo)
        {
            Combo.Items.Clear();
            Combo.Items.Add(ICConst.ComboAllChoice);
            Combo.SelectedIndex = 0;
            Combo.Enabled = false;
        }

        /// <summary>
        /// ID 0, the all-choice, stops after clearing. The combo is enabled only when at least one
        /// model was added besides the all entry.
        /// </summary>
        public void PopulateModelCombo(ComboBox Combo, int ManufacturerID)
        {
            ClearModelCombo(Combo);

            if (ManufacturerID == 0)
                return;

            using (DbTransaction trans = Conn.BeginTransaction())
            {
                using (DbCommand comm = Conn.CreateCommand())
                {
                    comm.CommandText = string.Format("select Model, ModelID from ICMod where ManufacturerID = {0} " +
                        "order by Upper(Model)", ManufacturerID);
                    using (DbDataReader reader = comm.ExecuteReader())
                    {
                        while (reader.Read())
                            Combo.Items.Add(reader.GetString(0));
                        reader.Close();
                    }
                }
                trans.Commit();
            }

            Combo.SelectedIndex = 0;
            Combo.Enabled = Combo.Items.Count > 1;
        }

        public void ClearYearCombo(ComboBox Combo)
        {
            Combo.Items.Clear();
            Combo.Items.Add(ICConst.ComboAllChoice);
            Combo.SelectedIndex = 0;
            Combo.Enabled = false;
        }

        /// <summary>
        /// ModelID 0 stops after clearing. The SQL drops rows where both years are null, and rows
        /// whose text from MakeYearStr is empty are skipped.
        /// </summary>
        public void PopulateYearCombo(ComboBox Combo, int ManufacturerID, int ModelID)
        {
            ClearYearCombo(Combo);
            if (ModelID == 0)
                return;

            using (DbTransaction trans = Conn.BeginTransaction())
            {
                using (DbCommand comm = Conn.CreateCommand())
                {
                    comm.CommandText = string.Format("select distinct YearStart, YearFinish from ICSmf " + 
                        "where ManufacturerID = {0} and ModelID = '{1}' and ((YearStart is not null) " +
                        "or (YearFinish is not null)) order by YearStart, YearFinish",
                        ManufacturerID, ModelID);
                    using (DbDataReader reader = comm.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Null years become 0 so MakeYearStr renders open ranges: a null start
                            // with a 1995 finish gives "Up to 1995".
                            string s = MakeYearStr(reader.IsDBNull(0) ? 0 : reader.GetInt32(0), reader.IsDBNull(1) ? 0 : reader.GetInt32(1));
                            if (s != "")
                                Combo.Items.Add(s);
                        }
                        reader.Close();
                    }
                }
                trans.Commit();
            }

            Combo.SelectedIndex = 0;
            Combo.Enabled = Combo.Items.Count > 1;
        }

        /// <summary>
        /// Unlike the model and year combos, this one is never disabled. Descriptions go through a
        /// CutsDescItemCollection, and that collection's Sort sets the final display order after
        /// the SQL ordering.
        /// </summary>
        public void PopulateCutsCombo(ComboBox Combo)
        {
            Combo.Items.Clear();
            Combo.Items.Add(ICConst.ComboAllChoice);

            CutsDescItemCollection CDs = new CutsDescItemCollection();
            using (DbTransaction trans = Conn.BeginTransaction())
            {
                using (DbCommand comm = Conn.CreateCommand())
                {
                    comm.CommandText = "select distinct CutsDesc from ICSer where " + 
                        "CutsDesc is not null and CutsDesc <> '' order by CutsDesc";
                    using (DbDataReader reader = comm.ExecuteReader())
                    {
                        while (reader.Read()) 
                            CDs.Add(reader.GetString(0));
                        reader.Close();
                    }
                }
                trans.Commit();
            }

            CDs.Sort();
            foreach (CutsDescItem CD in CDs)
                Combo.Items.Add(CD.CutsDesc);

            Combo.SelectedIndex = 0;
        }


        /// <summary>
        /// Linear search of the cached list, where ID 0 returns the all-choice text. An ID that
        /// matches no entry runs the index past the end, and the ArrayList indexer throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public string GetManufacturer(int AManufacturerID)
        {
            int I = 0;
            while (((Manufacturer)FManufacturers[I]).ManufacturerID != AManufacturerID)
                I++;
            return ((Manufacturer)FManufacturers[I]).ManufacturerName;
        }

        /// <summary>
        /// Inverse of GetManufacturer by exact, case-sensitive name; the all-choice text returns 0,
        /// and a name that matches nothing throws from the list indexer.
        /// </summary>
        public int GetManufacturerID(string AManufacturer)
        {
            int I = 0;
            while (((Manufacturer)FManufacturers[I]).ManufacturerName != AManufacturer)
                I++;
            return ((Manufacturer)FManufacturers[I]).ManufacturerID;
        }

        /// <summary>
        /// Model is bound as a parameter, while ManufacturerID is formatted into the text. Read's
        /// result is not checked; the finally closes the reader and commits whether GetInt32
        /// returns or throws.
        /// </summary>
        public int GetModelID(int ManufacturerID, string Model)
        {
            using (DbTransaction trans = Conn.BeginTransaction())
            {
                using (DbCommand comm = Conn.CreateCommand())
                {
                    comm.CommandText = string.Format("select ModelID from ICMod where ManufacturerID = {0} and Model = @Model", ManufacturerID);
                    comm.Parameters.Add(new SQLiteParameter("@Model", Model));
                    using (DbDataReader reader = comm.ExecuteReader())
                    {
                        try
                        {
                            reader.Read();
                            return reader.GetInt32(0);
                        }
                        finally
                        {
                            reader.Close();
                            trans.Commit();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same single-row pattern as GetModelID, keyed by ModelID alone.
        /// </summary>
        public string GetModel(int ModelID)
        {
            using (DbTransaction trans = Conn.BeginTransaction())
            {
                using (DbCommand comm = Conn.CreateCommand())
                {
                    comm.CommandText = string.Format("select Model from ICMod where ModelID = {0}", ModelID);
                    using (DbDataReader reader = comm.ExecuteReader())
                    {
                        try
                        {
                            reader.Read();
                            return reader.GetString(0);
                        }
                        finally
                        {
                            reader.Close();
                            trans.Commit();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the group of the first matching blank; KeyBlank is bound as a parameter, and the
        /// reader and transaction close in the finally as in GetModelID.
        /// </summary>
        public int GetKeyBlankGroupID(int KeyBlankManufacturerID, string KeyBlank)
        {
            using (DbTransaction trans = Conn.BeginTransaction())
            {
                using (DbCommand comm = Conn.CreateCommand())
                {
                    comm.CommandText = string.Format("select KeyBlankGroupID from ICKey where KeyBlankManufacturerID = {0} and " +
                        "KeyBlankName = @KeyBlank", KeyBlankManufacturerID);
                    comm.Parameters.Add(new SQLiteParameter("@KeyBlank", KeyBlank));
                    using (DbDataReader reader = comm.ExecuteReader())
                    {
                        try
                        {
                            reader.Read();
                            return reader.GetInt32(0);
                        }
                        finally
                        {
                            reader.Close();
                            trans.Commit();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Null picture numbers come back as 0. The out values are assigned inside the try, so an
        /// exception there leaves the method without returning them.
        /// </summary>
        public void GetKeyBlankPictureNumbers(int KeyBlankGroupID, out int BlankPictureNo, out int ProfilePictureNo)
        {
            using (DbTransaction trans = Conn.BeginTransaction())
            {
                using (DbCommand comm = Conn.CreateCommand())
                {
                    comm.CommandText = string.Format("select BlankPictureNo, ProfilePictureNo from ICKgr where " +
                        "KeyBlankGroupID = {0}", KeyBlankGroupID);
                    using (DbDataReader reader = comm.ExecuteReader())
                    {
                        try
                        {
                            reader.Read();
                            BlankPictureNo = reader.IsDBNull(0) ? 0 : reader.GetInt32(0);
                            ProfilePictureNo = reader.IsDBNull(1) ? 0 : reader.GetInt32(1);
                        }
                        finally
                        {
                            reader.Close();
                            trans.Commit();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Conn throws before Initialise. A closed connection returns 0, as does a database with no
        /// StorageType '0' row; otherwise the first such row's SeriesID is the version.
        /// </summary>
        public int GetDataVersionValue()
        {
            if (!Conn.State.Equals(System.Data.ConnectionState.Open))
                return 0;

            using (DbTransaction trans = Conn.BeginTransaction())
            {
                using (DbCommand comm = Conn.CreateCommand())
                {
                    comm.CommandText = "select SeriesID from ICSer where StorageType = '0'";
                    using (DbDataReader reader = comm.ExecuteReader())
                    {
                        try 
                        { 
                            if (reader.Read()) 
                                return reader.GetInt32(0); 
                            else
                                return 0;
                        }
                        finally
                        {
                            reader.Close();
                            trans.Commit();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns "Not Available" before Initialise has succeeded or when closed, and "Not Found"
        /// when there is no row. Otherwise returns the ID and description on two lines.
        /// </summary>
        public string GetDataVersion()
        {
            // FInitialised is tested first so that short-circuit evaluation keeps Conn from
            // throwing before initialisation.
            if (!FInitialised || !Conn.State.Equals(System.Data.ConnectionState.Open))
                return "Not Available";
            
            using (DbTransaction trans = Conn.BeginTransaction())
            {
                using (DbCommand comm = Conn.CreateCommand())
                {
                    comm.CommandText = "select SeriesID, SeriesDescription from ICSer where StorageType = '0'";
                    using (DbDataReader reader = comm.ExecuteReader())
                    {
                        try
                        {
                            if (reader.Read())
                                return reader.GetInt32(0) + "\r\n" + reader.GetString(1); 
                            else
                                return "Not Found";
                        }
                        finally
                        {
                            reader.Close();
                            trans.Commit();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns "" unless the .bit file is found; only then is the .db3 path looked up, and that
        /// path may itself be "".
        /// </summary>
        public static string GetDataBaseName()
        {
            if (GetBittingFileName() == "")
                return "";
            else
                // Just substitute the .db3 file extension & make sure it exists
                return FindFileWithExt(".db3");
        }

        public static string GetBittingFileName()
        {
            // Just substitute the .bit file extension & make sure it exists
            return FindFileWithExt(".bit");
        }

        public static string GetKeyBlankPictureFileName()
        {
            return FindFileWithExt(".kb");
        }

        public static bool UseKeyBlankPictures()
        { return GetKeyBlankPictureFileName() != ""; }

        public static string GetASPPicturesFileName()
        {
            return FindFileWithExt(".ap");
        }

        public static bool UseASPPictures()
        { return GetASPPicturesFileName() != ""; }

        /// <summary>
        /// First tries the executing assembly's own path with the extension swapped, so app.exe
        /// looks for app.bit beside it. Otherwise it scans root entries whose attributes include
        /// both Directory and Temporary and tries &lt;entry&gt;\PIC\&lt;same file name&gt;. Returns
        /// the first full path that exists, or "" when none does.
        /// </summary>
        public static string FindFileWithExt(string extension)
        {
            string FilePathName = new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath;
            FileInfo FI = new FileInfo(System.IO.Path.ChangeExtension(FilePathName, extension));
            if (FI.Exists) return FI.FullName;
            // Keeps only the file name so it can be rebuilt under each candidate folder.
            string FilePath = FI.Name;

            // Now look for volumes in ROM - they're usually called something like "Application Storage", but we'll only check the attributes
            DirectoryInfo RootDir = new DirectoryInfo("\\");
            // Both flags must be set; an entry with only one of them is skipped.
            FileAttributes ConstAttr = (FileAttributes.Directory | FileAttributes.Temporary);
            foreach (FileSystemInfo SubDir in RootDir.GetFileSystemInfos())
                if ((SubDir.Attributes & ConstAttr) == ConstAttr)
                {
                    FI = new FileInfo(SubDir.FullName + "\\PIC\\" + System.IO.Path.ChangeExtension(FilePath, extension));
                    if (FI.Exists)
                        return FI.FullName;
                }
            return "";
        }

        /// <summary>
        /// When originals are excluded, combo positions no longer match FKeyBlankManufacturers
        /// indexes, so a selection has to be converted by name with GetKeyBlankManufacturerID.
        /// </summary>
        public void PopulateKeyBlankManufacturerCombo(ComboBox Combo, bool IncludeOriginal)
        {
            Combo.Items.Clear();
            for (int I = 0; I < FKeyBlankManufacturers.Count; I++)
            {
                if (IncludeOriginal || !((KeyBlankManufacturer)FKeyBlankManufacturers[I]).Original)
                    Combo.Items.Add(((KeyBlankManufacturer)FKeyBlankManufacturers[I]).KeyBlankManufacturerName);
            }
            Combo.SelectedIndex = 0;
        }

        public string GetKeyBlankManufacturer(int AKeyBlankManufacturerID)
        {
            int I = 0;
            while (((KeyBlankManufacturer)FKeyBlankManufacturers[I]).KeyBlankManufacturerID != AKeyBlankManufacturerID)
                I++;
            return ((KeyBlankManufacturer)FKeyBlankManufacturers[I]).KeyBlankManufacturerName;
        }

        /// <summary>
        /// Unlike the other lookups, an unmatched ID returns true once the index reaches the end of
        /// a non-empty list.
        /// </summary>
        public bool GetKeyBlankManufacturerOriginal(int AKeyBlankManufacturerID)
        {
            int I = 0;
            while (((KeyBlankManufacturer)FKeyBlankManufacturers[I]).KeyBlankManufacturerID != AKeyBlankManufacturerID)
            {
                I++;
                if (I >= FKeyBlankManufacturers.Count)
                    return true;
            }
            return ((KeyBlankManufacturer)FKeyBlankManufacturers[I]).Original;
        }

        /// <summary>
        /// Exact, case-sensitive name match; a name that matches nothing throws from the list
        /// indexer.
        /// </summary>
        public int GetKeyBlankManufacturerID(string AManufacturer)
        {
            int I = 0;
            while (((KeyBlankManufacturer)FKeyBlankManufacturers[I]).KeyBlankManufacturerName != AManufacturer)
                I++;
            return ((KeyBlankManufacturer)FKeyBlankManufacturers[I]).KeyBlankManufacturerID;
        }
        #endregion Methods

    }
}
