/*
 * Searches key series from a fixed set of criteria given at construction and collects each match
 * as a SearchResult in Results. DoSearch runs the steps in order: StoreState marks each field as
 * criteria or result, StoreCriteria fills the display list, BuildSQL assembles the main query from
 * fragments, BuildQueries prepares the helper commands for manufacturers and key blanks, and
 * RunQuery reads and filters the rows. The three commands exist only during DoSearch, so BuildSQL,
 * BuildQueries, RunQuery and GetKeyBlanks only work inside that call. Progress and cancellation go
 * through ISeriesSearchProgress. ParamsValid is a separate pre-check that shows a message box and
 * returns false for empty or unknown criteria.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Windows.Forms;

namespace PIC
{
	/// <summary>
	/// RunQuery calls ProgressSQLFinished once after the main query executes, then ProgressStep
	/// once per counted row, and checks SearchStopped after each step so it can break out of the
	/// loop.
	/// </summary>
	internal interface ISeriesSearchProgress
	{
		void ProgressStep();
		void ProgressSQLFinished();
		bool SearchStopped();
	}

	internal class SearchEngine
	{
		/// <summary>
		/// Tells callers whether a field was a search input (IsCriteria) or varies across results
		/// (IsResult); NA is used only for model and year when a level above them is missing.
		/// </summary>
		public enum ResultState{NA, IsCriteria, IsResult}
		private ResultState FManufacturerResultState;
		public ResultState ManufacturerResultState{get{return FManufacturerResultState;}}
		private ResultState FModelResultState;
		public ResultState ModelResultState{get{return FModelResultState;}}
		private ResultState FYearResultState;
		public ResultState YearResultState{get{return FYearResultState;}}
		private ResultState FKeyBlankResultState;
		public ResultState KeyBlankResultState{get{return FKeyBlankResultState;}}
		private ResultState FCardResultState;
		public ResultState CardResultState{get{return FCardResultState;}}
		private ResultState FApplicationResultState;
		public ResultState ApplicationResultState{get{return FApplicationResultState;}}
		private ResultState FKeyTypeResultState;
		public ResultState KeyTypeResultState{get{return FKeyTypeResultState;}}
		private ResultState FCutsDescResultState;
		public ResultState CutsDescResultState{get{return FCutsDescResultState;}}
		private ResultState FISNResultState;
		public ResultState ISNResultState{get{return FISNResultState;}}


		/// <summary>
		/// Filled by RunQuery in the order the main query returns rows; without a manufacturer
		/// criterion, one entry is added per manufacturer of a series.
		/// </summary>
		public SearchResultCollection Results = new SearchResultCollection();
		/// <summary>
		/// Label and text pairs rebuilt by StoreCriteria, such as "Mfg" paired with a manufacturer
		/// name.
		/// </summary>
		public NameValueCollection Criteria = new NameValueCollection(8);
		/// <summary>
		/// One-entry cache for key blank text; the key is either a SeriesManufacturerID or
		/// seriesID*65536+manufacturerID, set by the callers of GetKeyBlanks.
		/// </summary>
		private string LastGetKeyBlanks = "";
		int LastGetKeyBlanksID;
		
		/// <summary>
		/// Cmd runs the main query, CmdSMF lists the manufacturers of one series, and CmdKeyBlanks
		/// lists key blanks; DoSearch creates and disposes all three.
		/// </summary>
		DbCommand CmdKeyBlanks;
		DbCommand Cmd;
		DbCommand CmdSMF;


		private string FCode;
		private int FManufacturerID;
		private int FModelID;
		private string FYear;
		private int FKeyBlankManufacturerID;
		private string FKeyBlank;
		private CardMfg.CardMfgType FCardMfgType;
		private string FCardNumber;
		private LockApplication.LockType FLockApplicationType;
		private KeyBlankType.KeyBlankGroupType FKeyBlankType;
		private string FCutsDesc;
		private int FISN;
		private ISeriesSearchProgress FProgress;

		/// <summary>
		/// Built by BuildSQL and joined in order by BuildQueries into Cmd's text.
		/// </summary>
		private StringBuilder sqlFields = new StringBuilder();
		private StringBuilder sqlFrom = new StringBuilder();
		private StringBuilder sqlWhere = new StringBuilder();
		private StringBuilder sqlOrderBy = new StringBuilder();

		/// <summary>
		/// An empty string, a zero ID or a None enum value means the field was not given, and every
		/// later step tests for these values.
		/// </summary>
		public SearchEngine(string ACode, int AManufacturerID, int AModelID, string AYear, int AKeyBlankManufacturerID, string AKeyBlank, CardMfg.CardMfgType ACardMfgType, string ACardNumber, LockApplication.LockType ALockApplicationType, KeyBlankType.KeyBlankGroupType AKeyBlankType, string ACutsDesc, int AISN)
		{
			FCode = ACode;
			FManufacturerID = AManufacturerID;
			FModelID = AModelID;
			FYear = AYear;
			FKeyBlankManufacturerID = AKeyBlankManufacturerID;
			FKeyBlank = AKeyBlank;
			FCardMfgType = ACardMfgType;
			FCardNumber = ACardNumber;
			FLockApplicationType = ALockApplicationType;
			FKeyBlankType = AKeyBlankType;
			FCutsDesc = ACutsDesc;
			FISN = AISN;
		}

		/// <summary>
		/// The commands must exist before BuildSQL because it adds the CutsDesc parameter to Cmd.
		/// The inner finally disposes them even when the query throws, and the outer finally
		/// restores the cursor.
		/// </summary>
		public void DoSearch(ISeriesSearchProgress AProgress)
		{
			FProgress = AProgress;
			// RunQuery resets the cursor as soon as the SQL has executed, so the wait cursor
			// mainly covers query execution.
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				StoreState();
				StoreCriteria();

				Cmd = DataStore.Singleton.Conn.CreateCommand();
				CmdSMF = DataStore.Singleton.Conn.CreateCommand();
				CmdKeyBlanks = DataStore.Singleton.Conn.CreateCommand();
				try
				{
					BuildSQL();
					BuildQueries();
					RunQuery();
				}
				finally
				{
					Cmd.Dispose();
					CmdSMF.Dispose();
					CmdKeyBlanks.Dispose();
					Cmd = null;
					CmdSMF = null;
					CmdKeyBlanks = null;
				}
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		public bool ParamsValid()
		{
			// At least one of these must be set; a lock application type, or a model or year
			// without a manufacturer, does not count as a criterion on its own.
			bool Result = (FCode != "" || FManufacturerID != 0 || FKeyBlank != "" || FCardNumber != "" || FCutsDesc != "" || FKeyBlankType != KeyBlankType.KeyBlankGroupType.None || FISN != 0);
			if(!Result)MessageBox.Show("No search criteria was specified", ICConst.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);

			if(!Result)return Result;

			if(FKeyBlank != ""){
				using (DbCommand Cmd = DataStore.Singleton.Conn.CreateCommand()){
					// Counts ICKey rows with the chosen blank manufacturer and name, and the name
					// is bound as a positional parameter.
					Cmd.CommandText = string.Format("select Count(*) from ICKey where KeyBlankManufacturerID = {0} and KeyBlankName = ?",FKeyBlankManufacturerID);
					System.Data.SQLite.SQLiteParameter ParamKeyBlank = new System.Data.SQLite.SQLiteParameter();
					ParamKeyBlank.Value = FKeyBlank;
					Cmd.Parameters.Add(ParamKeyBlank);
					// SQLite returns Count(*) as a 64-bit integer, hence the cast to long.
					long Count = (long)Cmd.ExecuteScalar();
					Result = (Count != 0);
					if(!Result)MessageBox.Show("Key Blank does not exist", ICConst.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
				}
			}
			if(!Result)return Result;

			if(FCardNumber != ""){
				// A card ID of 0 is treated as not found.
				Result = (CardMfg.GetCardID(FCardMfgType, FCardNumber) != 0);
				if(!Result)MessageBox.Show("Card does not exist", ICConst.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
			}

			return Result;
		}

		/// <summary>
		/// Manufacturer, model and year form a chain in which a level is read only when the one
		/// above is given. For example, manufacturer 5 with model 0 gives Manufacturer IsCriteria
		/// and Model and Year NA, while a model without a year makes Year IsResult.
		/// </summary>
		private void StoreState()
		{
			if(FManufacturerID == 0){
				FManufacturerResultState = ResultState.IsResult;
				FModelResultState = ResultState.NA;
				FYearResultState = ResultState.NA;
			}
			else if (FModelID == 0)
			{
				FManufacturerResultState = ResultState.IsCriteria;
				FModelResultState = ResultState.NA;
				FYearResultState = ResultState.NA;
			}
			else if (FYear == "")
			{
				FManufacturerResultState = ResultState.IsCriteria;
				FModelResultState = ResultState.IsCriteria;
				FYearResultState = ResultState.IsResult;
			}
			else
			{
				FManufacturerResultState = ResultState.IsCriteria;
				FModelResultState = ResultState.IsCriteria;
				FYearResultState = ResultState.IsCriteria;
			}
			// Each remaining field is IsCriteria when given and IsResult otherwise.
			FKeyBlankResultState = (FKeyBlank != "")?ResultState.IsCriteria:ResultState.IsResult;
			FCardResultState = (FCardNumber != "")?ResultState.IsCriteria:ResultState.IsResult;
			FApplicationResultState = (FLockApplicationType != LockApplication.LockType.None)?ResultState.IsCriteria:ResultState.IsResult;
			FKeyTypeResultState = (FKeyBlankType != KeyBlankType.KeyBlankGroupType.None)?ResultState.IsCriteria:ResultState.IsResult;
			FCutsDescResultState = (FCutsDesc != "")?ResultState.IsCriteria:ResultState.IsResult;
			FISNResultState = (FISN != 0)?ResultState.IsCriteria:ResultState.IsResult;
		}

		/// <summary>
		/// Mirrors the chain in StoreState: Model is listed only under a manufacturer, and the year
		/// is appended to it, as in model name + " " + year.
		/// </summary>
		private void StoreCriteria()
		{
			Criteria.Clear();
			if(FCode != "") Criteria.Add("Code",FCode);
			if(FManufacturerID != 0){
				Criteria.Add("Mfg",DataStore.Singleton.GetManufacturer(FManufacturerID));
				if(FModelID != 0){
					if(FYear == "")
						Criteria.Add("Model",DataStore.Singleton.GetModel(FModelID));
					else
						Criteria.Add("Model",DataStore.Singleton.GetModel(FModelID) + " " + FYear);
				}
			}
			if(FKeyBlank != "") Criteria.Add("Blank",DataStore.Singleton.GetKeyBlankManufacturer(FKeyBlankManufacturerID) + " " + FKeyBlank);
			// The Descriptions arrays are indexed by the enum's numeric value.
			if(FCardNumber != "") Criteria.Add("Card",CardMfg.Descriptions[(int)FCardMfgType] + " " + FCardNumber);
			if(FLockApplicationType != LockApplication.LockType.None) Criteria.Add("Type",LockApplication.Descriptions[(int)FLockApplicationType]);
			if(FKeyBlankType != KeyBlankType.KeyBlankGroupType.None) Criteria.Add("K Type", KeyBlankType.Descriptions[(int)FKeyBlankType]);
			if(FCutsDesc != "") Criteria.Add("Cuts",FCutsDesc);
			if(FISN != 0) Criteria.Add("ISN",FISN.ToString());
		}

		private void BuildSQL()
		{
			// The card number column is picked from the preferred card manufacturer and aliased
			// CardNo. distinct is needed because the joins through ICSmf can repeat a series.
			sqlFields.Append("select distinct ICSer.SeriesID, ICSer.SeriesType, ICSer.SeriesDescription, ICSer.SeriesStart, ICSer.SeriesEnd, ICSer.Mask, ICSer.ValidCharacters, ICSnt.Notes as SERNotes, ICSer.StorageType, ICSer.BittingSplit, ICSer.CutsDesc, ICSer.StorageIcon, ICCrd2." + CardMfg.FieldNames[(int)Preferences.Singleton.PreferredCardMfg] + " as CardNo ");
			if(FManufacturerID != 0) sqlFields.Append(", ICMfg.Manufacturer, ICMfg.ManufacturerID");
			// These columns exist only when ICMod and ICSmn are joined below, so RunQuery reads
			// them only under the same condition.
			if(FManufacturerID != 0 && FModelID !=0 ) sqlFields.Append(", ICSmf.SeriesManufacturerID, ICMod.Model, ICSmf.YearStart, ICSmf.YearFinish, ICSmn.Notes as SMFNotes");
			sqlFrom.Append(" from ICSer");
			if(FManufacturerID != 0) {
				sqlFrom.Append(" join ICSmf on ICSer.SeriesID = ICSmf.SeriesID join ICMfg on ICMfg.ManufacturerID = ICSmf.ManufacturerID");
				if(FModelID != 0) {
					sqlFrom.Append(" join ICMod on ICMod.ModelID = ICSmf.ModelID");
					sqlFrom.Append(" left join ICSmn on ICSmn.SeriesManufacturerNoteID = ICSmf.SeriesManufacturerNoteID");
				}
			}
			// The key blank group ID is resolved first. ICSkb is joined on SeriesManufacturerID
			// when ICSmf is present, and otherwise on SeriesID.
			if(FKeyBlank != ""){
				int keyBlankGroupID = DataStore.Singleton.GetKeyBlankGroupID(FKeyBlankManufacturerID,FKeyBlank);
				if(FManufacturerID != 0) sqlFrom.Append(" join ICSkb on ICSkb.SeriesManufacturerID = ICSmf.SeriesManufacturerID and ICSkb.KeyBlankGroupID = " + keyBlankGroupID.ToString());
				else sqlFrom.Append(" join ICSkb on ICSkb.SeriesID = ICSer.SeriesID and ICSkb.KeyBlankGroupID = " + keyBlankGroupID.ToString());
			}
			sqlFrom.Append(" left join ICCrd2 on ICCrd2.CardID = ICSer.CardIDA");
			sqlFrom.Append(" left join ICSnt on ICSnt.SeriesNoteID = ICSer.SeriesNoteID");

			// The constant "1=1" lets every later condition start with " and".
			sqlWhere.Append(" where 1=1");
			if(FISN != 0) sqlWhere.Append(" and ICSer.SeriesID = " + FISN.ToString());
			if(FCutsDesc != ""){
				// The cuts description is bound as a parameter on Cmd, so Cmd must already exist
				// when BuildSQL runs.
				sqlWhere.Append(" and ICSer.CutsDesc = ?");
				System.Data.SQLite.SQLiteParameter ParamCutsDesc = new System.Data.SQLite.SQLiteParameter();
				ParamCutsDesc.Value = FCutsDesc;
				Cmd.Parameters.Add(ParamCutsDesc);
			}
			// Filters on the key type of the series' card, using an IN list built from the key
			// blank group type.
			if(FKeyBlankType != KeyBlankType.KeyBlankGroupType.None) sqlWhere.Append(string.Format(" and (ICCrd2.KeyType in ({0}))", KeyBlankType.GetStorageTypesForSQL(FKeyBlankType)));
			if(FManufacturerID != 0) {
				sqlWhere.Append(" and ICSmf.ManufacturerID = " + FManufacturerID.ToString());
				if(FModelID != 0) sqlWhere.Append(" and ICSmf.ModelID = " + FModelID.ToString());
			}
			if(FCardNumber != "") {
				int cardID = CardMfg.GetCardID(FCardMfgType,FCardNumber);
				sqlWhere.Append(string.Format(" and (ICSer.CardIDA = {0})",cardID));
			}
			// LockApplication.Values maps the enum to the stored SeriesType value.
			if(FLockApplicationType != LockApplication.LockType.None) sqlWhere.Append(" and ICSer.SeriesType = " + LockApplication.Values[(int)FLockApplicationType]);

			// Ordering by description and then SeriesID keeps rows of one series next to each
			// other, which the lastFail skip in RunQuery relies on.
			sqlOrderBy.Append(" order by ICSer.SeriesDescription, ICSer.SeriesID");
			if(FManufacturerID != 0) sqlOrderBy.Append(", Upper(ICMfg.Manufacturer)");
		}

		/// <summary>
		/// CmdSMF takes a series ID. CmdKeyBlanks has two forms: without a model it takes a series
		/// ID and a manufacturer ID, and with a model it takes one SeriesManufacturerID.
		/// GetKeyBlanks fills the parameters to match. The preferred blank manufacturer IDs are
		/// written into the IN list, and both commands are prepared once and executed per row.
		/// </summary>
		private void BuildQueries()
		{
			Cmd.CommandText = sqlFields.ToString() + sqlFrom.ToString() + sqlWhere.ToString() + sqlOrderBy.ToString();
			CmdSMF.CommandText = "select distinct ICMfg.ManufacturerID, ICMfg.Manufacturer from ICSmf join ICMfg on ICMfg.ManufacturerID = ICSmf.ManufacturerID where ICSmf.SeriesID = ? order by Upper(Manufacturer)";
			System.Data.SQLite.SQLiteParameter Param0 = new System.Data.SQLite.SQLiteParameter();
			Param0.DbType = DbType.Int32;
			CmdSMF.Parameters.Add(Param0);
			CmdSMF.Prepare();
			System.Data.SQLite.SQLiteParameter Param1 = new System.Data.SQLite.SQLiteParameter();
			System.Data.SQLite.SQLiteParameter Param2 = new System.Data.SQLite.SQLiteParameter();
			if(FModelID == 0){
				CmdKeyBlanks.CommandText = string.Format("select distinct ICKey.KeyBlankName, ICKey.KeyBlankManufacturerID from ICKey join ICSkb on ICKey.KeyBlankGroupID = ICSkb.KeyBlankGroupID join ICSmf on ICSkb.SeriesManufacturerID = ICSmf.SeriesManufacturerID where ICSmf.SeriesID = ? and ICSmf.ManufacturerID = ? and ICKey.KeyBlankManufacturerID in ({0}, {1})",Preferences.Singleton.PreferredKeyBlankManufacturerID1,Preferences.Singleton.PreferredKeyBlankManufacturerID2);
				Param1.DbType = DbType.Int32;
				CmdKeyBlanks.Parameters.Add(Param1);
				Param2.DbType = DbType.Int32;
				CmdKeyBlanks.Parameters.Add(Param2);
			}
			else
			{
				CmdKeyBlanks.CommandText = string.Format("select distinct ICKey.KeyBlankName, ICKey.KeyBlankManufacturerID from ICKey join ICSkb on ICKey.KeyBlankGroupID = ICSkb.KeyBlankGroupID where ICSkb.SeriesManufacturerID = ? and ICKey.KeyBlankManufacturerID in ({0}, {1})",Preferences.Singleton.PreferredKeyBlankManufacturerID1,Preferences.Singleton.PreferredKeyBlankManufacturerID2);
				Param1.DbType = DbType.Int32;
				CmdKeyBlanks.Parameters.Add(Param1);
			}
			CmdKeyBlanks.Prepare();
		}

		private void RunQuery()
		{
			// Runs the main query, then hands over to progress reporting for the row loop.
			DbDataReader dr = Cmd.ExecuteReader();
			FProgress.ProgressSQLFinished();
			Cursor.Current = Cursors.Default;
			try
			{
				// Ordinals are looked up once. The manufacturer and model ordinals stay -1 when
				// BuildSQL did not select those columns.
				int fldSeriesID = dr.GetOrdinal("SeriesID");
				int fldSeriesType = dr.GetOrdinal("SeriesType");
				int fldSeriesDescription = dr.GetOrdinal("SeriesDescription");
				int fldStart = dr.GetOrdinal("SeriesStart");
				int fldEnd = dr.GetOrdinal("SeriesEnd");
				int fldMask = dr.GetOrdinal("Mask");
				int fldValid = dr.GetOrdinal("ValidCharacters");
				int fldStorage = dr.GetOrdinal("StorageType");
				int fldSERNotes = dr.GetOrdinal("SERNotes");
				int fldCardNo = dr.GetOrdinal("CardNo");
				int fldBitting = dr.GetOrdinal("BittingSplit");
				int fldCuts = dr.GetOrdinal("CutsDesc");
				int fldStorageIcon = dr.GetOrdinal("StorageIcon");
				int fldManufacturer = -1;
				int fldManufacturerID = -1;
				int fldSeriesManufacturerID = -1;
				int fldModel = -1;
				int fldYearStart = -1;
				int fldYearFinish = -1;
				int fldSMFNotes = -1;

				if(FManufacturerID != 0)
				{
					fldManufacturer = dr.GetOrdinal("Manufacturer");
					fldManufacturerID = dr.GetOrdinal("ManufacturerID");
				}
				if(FManufacturerID != 0 && FModelID != 0)
				{
					fldSeriesManufacturerID = dr.GetOrdinal("SeriesManufacturerID");
					fldModel = dr.GetOrdinal("Model");
					fldYearStart = dr.GetOrdinal("YearStart");
					fldYearFinish = dr.GetOrdinal("YearFinish");
					fldSMFNotes = dr.GetOrdinal("SMFNotes");
				}

				string YearStr = "";
				string FitCode = "";
				int lastFail = 0;
				Code SeriesCode = new Code();
				while(dr.Read()){
					// Rows whose StorageType is the string "0" are skipped before counting
					// progress.
					if(dr.GetString(fldStorage) == "0")
						continue;
					FProgress.ProgressStep();
					if(FProgress.SearchStopped())break;
					
					// Once a series has failed the bitting test, its later rows (other
					// manufacturers or models) are skipped without retesting.
					if(dr.GetInt32(fldSeriesID) == lastFail)continue;
					
					//Test year if required
					bool CodeOK = true;
					// The row's year range is formatted by MakeYearStr and must equal FYear
					// exactly; a null year bound becomes 0.
					if (CodeOK && FManufacturerID != 0 && FModelID !=0 && FYear != ""){
						int YearStart = (dr.IsDBNull(fldYearStart))?0:dr.GetInt32(fldYearStart);
						int YearEnd = (dr.IsDBNull(fldYearFinish))?0:dr.GetInt32(fldYearFinish);
						YearStr =  DataStore.MakeYearStr(YearStart, YearEnd);
						CodeOK = FYear == YearStr;
					}

					//Test bitting if required
					if(CodeOK && FCode != ""){
						// The three direct-code-lookup storage types need the series'
						// SpecialBittingData, fetched with a separate query per row. The
						// direct-code flag passed to SetParams is true for those three types and
						// for StorageTypeDirectCode.
						string Valid = (dr.IsDBNull(fldValid))?"":dr.GetString(fldValid);
						string BittingSplit = (dr.IsDBNull(fldBitting))?"":dr.GetString(fldBitting);
						string storageType = dr.GetString(fldStorage);
						string specialBittingData = "";
						if(storageType == ICConst.StorageTypeDirectCodeLookup || storageType == ICConst.StorageTypeDirectCodeLookupPositional || storageType == ICConst.StorageTypeDirectCodeLookupDoubleSided)
						{
							using (DbCommand cmdSpecialBittingDataLookup = DataStore.Singleton.Conn.CreateCommand())
							{
								cmdSpecialBittingDataLookup.CommandText = string.Format("select SpecialBittingData from ICSer where SeriesID = {0}",dr.GetInt32(fldSeriesID));
								using(DbDataReader drSpecialBittingDataLookup = cmdSpecialBittingDataLookup.ExecuteReader())
								{
									drSpecialBittingDataLookup.Read();
									specialBittingData = drSpecialBittingDataLookup.GetString(0);
									drSpecialBittingDataLookup.Close();
								}
							}
						}
						SeriesCode.SetParams(dr.GetString(fldStart),dr.GetString(fldEnd),dr.GetString(fldMask), Valid,BittingSplit, Code.BittingSplitAction.NoSplit, (storageType == ICConst.StorageTypeDirectCode || storageType == ICConst.StorageTypeDirectCodeLookup || storageType == ICConst.StorageTypeDirectCodeLookupPositional || storageType == ICConst.StorageTypeDirectCodeLookupDoubleSided), specialBittingData, dr.GetString(fldStorage));
						// MakeCodeFitSeries reports whether the entered code fits this series and
						// returns the adjusted code in FitCode.
						CodeOK = SeriesCode.MakeCodeFitSeries(FCode, out FitCode);
						if(!CodeOK)lastFail = dr.GetInt32(fldSeriesID);
					}

					//Code OK: add the result
					if(CodeOK){
						// Without a bitting criterion, the series start code is shown as the
						// result code.
						if(FCode == "") FitCode = dr.GetString(fldStart);
						int SeriesManufacturerID;
						string Model;
						string Notes;
						// Model, year and manufacturer notes exist only when a model was given;
						// otherwise they are blank and SeriesManufacturerID is 0.
						if(FManufacturerID != 0 && FModelID !=0 ){
							SeriesManufacturerID = dr.GetInt32(fldSeriesManufacturerID);
							Model = (dr.IsDBNull(fldModel))?"":dr.GetString(fldModel);
							int YearStart = (dr.IsDBNull(fldYearStart))?0:dr.GetInt32(fldYearStart);
							int YearEnd = (dr.IsDBNull(fldYearFinish))?0:dr.GetInt32(fldYearFinish);
							YearStr =  DataStore.MakeYearStr(YearStart, YearEnd);
							Notes = (dr.IsDBNull(fldSMFNotes))?"":dr.GetString(fldSMFNotes).Trim();
						}
						else
						{
							SeriesManufacturerID = 0;
							Model = "";
							YearStr = "";
							Notes = "";
						}
						string NotesExt = (dr.IsDBNull(fldSERNotes))?"":dr.GetString(fldSERNotes).Trim();
						// Duplicate notes are shown once, and lone manufacturer notes move into
						// NotesExt. For example, Notes "A" with NotesExt "" becomes NotesExt "A"
						// and Notes "".
						if(Notes == NotesExt)Notes = "";
						if(Notes != "" && NotesExt == ""){
							NotesExt = Notes;
							Notes = "";
						}
						string Card = (dr.IsDBNull(fldCardNo))?"":dr.GetString(fldCardNo);
						string CutsDesc = dr.IsDBNull(fldCuts)?"":dr.GetString(fldCuts);
						string StorageIcon = dr.IsDBNull(fldStorageIcon)?"":dr.GetString(fldStorageIcon);

						SearchResult SR;
						// Without a manufacturer criterion the main row has no manufacturer
						// columns, so CmdSMF lists every manufacturer of the series and one result
						// is added per manufacturer. The manufacturer ordinals are reused for
						// drSMF here.
						if(FManufacturerID == 0)//Find and add manufacturers & key blanks
						{
							//Read manufacturers from database and create result items
							CmdSMF.Parameters[0].Value = dr.GetInt32(fldSeriesID);
							using (DbDataReader drSMF = CmdSMF.ExecuteReader()){
								try
								{
									fldManufacturer = drSMF.GetOrdinal("Manufacturer");
									fldManufacturerID = drSMF.GetOrdinal("ManufacturerID");
									while(drSMF.Read())
									{
										string KeyBlank;
										// Combination locks get no key blank text.
										if(LockApplication.GetTypeFromValue(dr.GetInt32(fldSeriesType)) == LockApplication.LockType.Combination)
											KeyBlank = "";
										else{
											KeyBlank = GetKeyBlanks(dr.GetInt32(fldSeriesID),drSMF.GetInt32(fldManufacturerID),0);
											// Combined cache key, for example series 3 and
											// manufacturer 7 give 3*65536+7 = 196615.
											LastGetKeyBlanksID = dr.GetInt32(fldSeriesID) * 65536 + drSMF.GetInt32(fldManufacturerID);
											LastGetKeyBlanks = KeyBlank;
										}
										SR = new SearchResult(dr.GetInt32(fldSeriesID), drSMF.GetInt32(fldManufacturerID), 0, LockApplication.GetTypeFromValue(dr.GetInt32(fldSeriesType)), dr.GetString(fldSeriesDescription), drSMF.GetString(fldManufacturer), Model, YearStr, Card, Notes, NotesExt, KeyBlank, FitCode, CutsDesc, StorageIcon);
										Results.Add(SR);
									}
								}
								finally
								{
									drSMF.Close();
								}
								// Skips the single-result code below; the using block still
								// disposes drSMF on the way out.
								continue;
							}
						}
						string KeyBlankExt;
						// A SeriesManufacturerID of 0 means no model was given, so key blanks are
						// looked up by series and manufacturer, matching the two-parameter form of
						// CmdKeyBlanks.
						if(SeriesManufacturerID == 0){
							if(LockApplication.GetTypeFromValue(dr.GetInt32(fldSeriesType)) == LockApplication.LockType.Combination)
								KeyBlankExt = "";
							else{
								KeyBlankExt = GetKeyBlanks(dr.GetInt32(fldSeriesID),dr.GetInt32(fldManufacturerID),0);
								LastGetKeyBlanksID = dr.GetInt32(fldSeriesID) * 65536 + dr.GetInt32(fldManufacturerID);
								LastGetKeyBlanks = KeyBlankExt;
							}
						}
						else
						{
							if(LockApplication.GetTypeFromValue(dr.GetInt32(fldSeriesType)) == LockApplication.LockType.Combination)
								KeyBlankExt = "";
							else{
								KeyBlankExt = GetKeyBlanks(0,0,SeriesManufacturerID);
								LastGetKeyBlanksID = SeriesManufacturerID;
								LastGetKeyBlanks = KeyBlankExt;
							}
						}
						SR = new SearchResult(dr.GetInt32(fldSeriesID), dr.GetInt32(fldManufacturerID), SeriesManufacturerID, LockApplication.GetTypeFromValue(dr.GetInt32(fldSeriesType)), dr.GetString(fldSeriesDescription), dr.GetString(fldManufacturer), Model, YearStr, Card, Notes, NotesExt, KeyBlankExt, FitCode, CutsDesc, StorageIcon);
						Results.Add(SR);
					}
				}
			}
			finally
			{
				dr.Close();
			}
		}

		/// <summary>
		/// Returns "" when the preference hides key blanks or a key blank was a search criterion.
		/// Otherwise it returns the cached text if the key matches, or runs CmdKeyBlanks. The
		/// result lists the blanks of preferred manufacturer 1 prefixed by its name and a space,
		/// falls back to manufacturer 2 only when manufacturer 1 yields nothing, and is "" when
		/// neither has any.
		/// </summary>
		private string GetKeyBlanks(int ASeriesID, int AManufacturerID, int ASeriesManufacturerID)
		{
			if(!Preferences.Singleton.ShowKeyBlankInResults)return "";
			if(this.KeyBlankResultState == ResultState.IsCriteria)
				return ""; //Key blank is already known -> nothing to find
			// A SeriesManufacturerID of 0 never hits the first cache form, so those calls fall
			// through to the combined-key check.
			if(ASeriesManufacturerID == LastGetKeyBlanksID && ASeriesManufacturerID != 0)
				return LastGetKeyBlanks;
			if((ASeriesID * 65536 + AManufacturerID) == LastGetKeyBlanksID && ASeriesManufacturerID == 0)
				return LastGetKeyBlanks;

			// Parameter positions follow the CommandText chosen in BuildQueries.
			if(ASeriesManufacturerID == 0)
			{
				CmdKeyBlanks.Parameters[0].Value = ASeriesID;
				CmdKeyBlanks.Parameters[1].Value = AManufacturerID;
			}
			else
			{
				CmdKeyBlanks.Parameters[0].Value = ASeriesManufacturerID;
			}
			StringBuilder Res = new StringBuilder();
			KeyBlankItemCollection KBItemCollection = new KeyBlankItemCollection();
			using (DbDataReader dr = CmdKeyBlanks.ExecuteReader())
			{
				try
				{
					while(dr.Read())
					{
						string KeyBlank = dr.GetString(0);
						int KeyBlankManufacturerID = dr.GetInt32(1);
						KBItemCollection.Add(KeyBlankManufacturerID, KeyBlank);
					}
				}
				finally
				{
					dr.Close();
				}
			}
			// Sorting happens before any manufacturer's text is taken from the collection.
			KBItemCollection.Sort();
			Res.Append(KBItemCollection.GetKeyBlanksForMfg(Preferences.Singleton.PreferredKeyBlankManufacturerID1));
			if(Res.Length != 0)
			{
				Res.Insert(0, DataStore.Singleton.GetKeyBlankManufacturer(Preferences.Singleton.PreferredKeyBlankManufacturerID1) + " ");
			}
			else
			{
				Res.Append(KBItemCollection.GetKeyBlanksForMfg(Preferences.Singleton.PreferredKeyBlankManufacturerID2));
				if(Res.Length != 0)
				{
					Res.Insert(0, DataStore.Singleton.GetKeyBlankManufacturer(Preferences.Singleton.PreferredKeyBlankManufacturerID2) + " ");
				}
			}
			return Res.ToString();
		}
	}
	/// <summary>
	/// Read-only record of one result row. SeriesManufacturerID is 0 when no model was given, and
	/// Code holds either the fitted code or the series start code.
	/// </summary>
	class SearchResult
	{
		private int FSeriesID;
		public int SeriesID{get{return FSeriesID;}}
		private int FManufacturerID;
		public int ManufacturerID{get{return FManufacturerID;}}
		private int FSeriesManufacturerID;
		public int SeriesManufacturerID{get{return FSeriesManufacturerID;}}
		private LockApplication.LockType FType;
		public LockApplication.LockType Type{get{return FType;}}
		private string FSeriesDescription;
		public string SeriesDescription{get{return FSeriesDescription;}}
		private string FManufacturer;
		public string Manufacturer{get{return FManufacturer;}}
		private string FModel;
		public string Model{get{return FModel;}}
		private string FYear;
		public string Year{get{return FYear;}}
		private string FCard;
		public string Card{get{return FCard;}}
		private string FNotes;
		public string Notes{get{return FNotes;}}
		private string FNotesExt;
		public string NotesExt{get{return FNotesExt;}}
		private string FKeyBlank;
		public string KeyBlank{get{return FKeyBlank;}}
		private string FCode;
		public string Code{get{return FCode;}}
		private string FCutsDesc;
		public string CutsDesc{get{return FCutsDesc;}}
		private string FStorageIcon;
		public string StorageIcon{get{return FStorageIcon;}}

		public SearchResult(int ASeriesID, int AManufacturerID, int ASeriesManufacturerID, LockApplication.LockType AType, string ASeriesDescription, string AManufacturer, string AModel, string AYear, string ACard, string ANotes, string ANotesExt, string AKeyBlank, string ACode, string ACutsDesc, string AStorageIcon)
		{
			FSeriesID = ASeriesID;
			FManufacturerID = AManufacturerID;
			FSeriesManufacturerID=	ASeriesManufacturerID;
			FType = AType;
			FSeriesDescription = ASeriesDescription;
			FManufacturer = AManufacturer;
			FModel = AModel;
			FYear = AYear;
			FCard = ACard;
			FNotes = ANotes;
			FNotesExt = ANotesExt;
			FKeyBlank = AKeyBlank;
			FCode = ACode;
			FCutsDesc = ACutsDesc;
			FStorageIcon = AStorageIcon;
		}
	}
	/// <summary>
	/// Typed wrapper over CollectionBase. Item casts the stored entry, and an index outside the
	/// list throws.
	/// </summary>
	class SearchResultCollection : System.Collections.CollectionBase
	{
		public void Add(SearchResult sr)
		{
			this.List.Add(sr);
		}

		public SearchResult Item(int Index)
		{
			return (SearchResult)this.List[Index];
		}
	}
}
